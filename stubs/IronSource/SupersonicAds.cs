// Stand-in for the Supersonic (IronSource) rewarded-video ad network as the game reaches it (SupersonicAds): only the members the game calls.
// No video is ever available, so neither event is raised unless a test calls TestFinishVideo.
using System;

public class SupersonicAds
{
    public static SupersonicAds Instance { get; } = new SupersonicAds();
    public static event Action OnAdVideoCompleted;
    public static event Action OnAdVideoFailed;

    public int AdsShownInSession { get; private set; }

    // Test hook: a rewarded video ends, watched to the end (completed) or not.
    public static void TestFinishVideo(bool completed)
    {
        if (completed) { Instance.AdsShownInSession++; OnAdVideoCompleted?.Invoke(); }
        else OnAdVideoFailed?.Invoke();
    }

    public void ResetAdsSessionCount() => AdsShownInSession = 0;
}
