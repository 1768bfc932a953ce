// Stand-in for the Google Mobile Ads SDK for Unity (GoogleMobileAds.Api): only the members the game calls.
// No ad is ever filled: LoadAd raises OnAdFailedToLoad at once, unless a test has called TestFillNextLoad first.
using System;

namespace GoogleMobileAds.Api
{
    public enum Gender { Unknown, Male, Female }

    public class AdRequest
    {
        internal Gender gender;
        internal DateTime? birthday;
        internal bool? childDirected;

        public class Builder
        {
            readonly AdRequest request = new AdRequest();
            public Builder SetGender(Gender gender) { request.gender = gender; return this; }
            public Builder SetBirthday(DateTime birthday) { request.birthday = birthday; return this; }
            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) { request.childDirected = tagForChildDirectedTreatment; return this; }
            public AdRequest Build() => request;
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }
    public class Reward : EventArgs { }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        static int fills;
        bool loaded;

        // Test hook: the next LoadAd call gets an ad.
        public static void TestFillNextLoad() => fills++;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded() => loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (fills > 0) { fills--; loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
        }

        // A filled ad is watched to its end: rewarded, then closed.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd
    {
        static int fills;
        bool loaded;

        // Test hook: the next LoadAd call (of any interstitial) gets an ad.
        public static void TestFillNextLoad() => fills++;

        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public bool IsLoaded() => loaded;

        public void LoadAd(AdRequest request)
        {
            if (fills > 0) { fills--; loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() => loaded = false;
    }
}
