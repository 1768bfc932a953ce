/*
 * Drives a rewarded video ad through the Google Mobile Ads plugin. Init decides whether ads are
 * on, and EnableAdMob picks a unit id, hooks the plugin's events and schedules the first load.
 * RequestVideo starts each load, and a CheckVideoFailed watchdog retries after failures.
 * IsAdAvailable gates showing by a level threshold and per-session caps for each placement, while
 * ShowRewardedVideo records the placement and shows the ad. The reward event only sets a flag; the
 * next resume from pause or focus loss runs SuccessfullyAdDisplay, which counts the ad, raises
 * OnAdVideoCompleted and requests the next video.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;
public class AdMobController_Old : Singleton<AdMobController_Old>
{
    #region Private Declarations
    //ads initialisation
    private string adUnitId = "unexpected_platform";
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Set by every ShowRewardedVideo call and read by UpdateAdShownCount, so a view is counted
    /// against the placement of the most recent show request.
    /// </summary>
    private AdPlacement lastAdPlacement = AdPlacement.Other;
    /// <summary>
    /// Per-session counters for the three capped placements; ResetAdsSessionCount zeroes them and
    /// only UpdateAdShownCount raises them.
    /// </summary>
    private int powerAdShownCount = 0;
    private int lifeAdShownCount = 0;
    private int rescueAdShownCount = 0;
    private bool doShowAds = false;
    private bool PauseCalled = false;
    [HideInInspector]
    public bool IsAdvertEnabledFromServer = false; // to be used as a condition remotly 
    //
    private bool isWatchSuccessfully = false;
    /// <summary>
    /// isWatchfailed is raised by a load failure or a close and makes the watchdog schedule a new
    /// load; isVideoDownload marks a finished load so the watchdog stops polling.
    /// </summary>
    private bool isWatchfailed = false;
    private bool isVideoDownload = false;
    //Tweak these Ads sessions for Ad threshold condition
    private int MaxLifeAdsInSession = 5;
    /// <summary>
    /// Session caps compared in IsAdAvailable; a cap is bypassed whenever
    /// UserProfile.GetTotalInAppCount() is 0.
    /// </summary>
    private int MaxBoostAdsInSession = 3;
    private int MaxRescueAdsInSession = 1;
    /// <summary>
    /// These three defaults are overridden in Start by saved PlayerPrefs values and can be changed
    /// through the Update* methods; only MinLastUnlockedLevel is read by the gating here.
    /// </summary>
    private int MinLastUnlockedLevel = 12;
    private int MaxGemsCount = 25;
    private int MinSessionCount = 4;
    #endregion

    #region Events
    public static event Action OnAdVideoCompleted;
    public static event Action OnAdVideoFailed;
    #endregion

    #region Core

    void Start()
    {
        IsAdvertEnabledFromServer = true;
        // A saved value wins over the field default, e.g. with no "AdLastUnlockedLevel" key the
        // threshold stays 12.
        MinLastUnlockedLevel = PlayerPrefs.GetInt("AdLastUnlockedLevel", MinLastUnlockedLevel);
        MaxGemsCount = PlayerPrefs.GetInt("AdGemsCount", MaxGemsCount);
        MinSessionCount = PlayerPrefs.GetInt("AdSessionCount", MinSessionCount);

    }

    void OnEnable()
    {
    }

    public void Init()
    {
        // Ads are switched on by default and then off when GamePlayUI.withCreator is set;
        // AdMobController_Rescue reads this same static flag.
        Constants.isAdMobAdsEnable = true;
        if (GamePlayUI.withCreator)
            Constants.isAdMobAdsEnable = false;

        if (Constants.isAdMobAdsEnable)
        {
            EnableAdMob();
            // The other placement controllers are initialised only when ads are enabled.
            AdMobController_BoostScreen.Instance.Init();
            AdMobController_Rescue.Instance.Init();
        }
    }

    /// <summary>
    /// Enables the ad mob.
    /// </summary>
    void EnableAdMob()
    {
        if (Constants.isAdMobAdsEnable)
        {

            // Live unit id when the user type is Live, when the "GameUserLive" pref is 1, or in a
            // non-debug build with that pref unset (-1); e.g. a release build with the pref saved
            // as 0 gets the other id unless the user type is Live.
            if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live || PlayerPrefs.GetInt("GameUserLive", -1) == 1 || (!Debug.isDebugBuild && (PlayerPrefs.GetInt("GameUserLive", -1) == -1)))
            {
                adUnitId = "YOUR_ADMOB_REWARD_UNIT_ID";
            }
            else
            {
                adUnitId = "ca-app-pub-3940256099942544/5224354917";
            }

            // RewardBasedVideoAd.Instance is the plugin's shared object, so these handlers fire
            // for loads and shows on it from any caller.
            rewardBasedVideo = RewardBasedVideoAd.Instance;

            //Listners Added
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

            // The first load runs five seconds later and is looked up by name, so renaming
            // RequestVideo or the other Invoke targets breaks these string calls.
            Invoke("RequestVideo",5f);
        }
    }

    void OnDisable()
    {
        // Handlers are attached only in EnableAdMob, so after a disable they stay detached until
        // Init runs again.
        if (rewardBasedVideo != null)
        {
            //Listners Removed
            rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        }
    }

    #endregion

    #region Admob External Logic Functions
    public void ResetAdsSessionCount()
    {
        // Clears only the per-session caps; the persisted "TotalAdsShown" total is left as it is.
        lifeAdShownCount = 0;
        powerAdShownCount = 0;
        rescueAdShownCount = 0;
    }
    public void UpdateAdSessionCount(int updatedCount)
    {
        // Each Update* method changes the live field and saves it, so the value is picked up again
        // by the next Start.
        MinSessionCount = updatedCount;
        PlayerPrefs.SetInt("AdSessionCount", updatedCount);
    }

    public void UpdateAdLastUnlockedLevel(int updatedCount)
    {
        MinLastUnlockedLevel = updatedCount;
        PlayerPrefs.SetInt("AdLastUnlockedLevel", updatedCount);
    }

    public void UpdateAdGemsCount(int updatedCount)
    {
        MaxGemsCount = updatedCount;
        PlayerPrefs.SetInt("AdGemsCount", updatedCount);
    }

    public bool CheckIfAdsToBeServed()
    {
        // The result is also kept in doShowAds. The saved threshold is read first, falling back to
        // the field; e.g. with threshold 12, a last unlocked level of 11 gives false and 12 gives
        // true.
        doShowAds = false;
        if (Constants.isAdMobAdsEnable && (UserProfile.LastUnlokedLevel >= PlayerPrefs.GetInt("AdLastUnlockedLevel", MinLastUnlockedLevel)))
        {
            doShowAds = true;
        }
        
        return doShowAds;
    }

    public bool IsAdAvailable(AdPlacement adFrom, AdType type = AdType.Video)
    {
        bool isAvailable = false;

        // All four gates must pass: ads enabled, internet reachable, level threshold met and a
        // video type; AdPlacement.Other and AdType.Banner always give false.
        if (Constants.isAdMobAdsEnable && UserProfile.instance.isInternetAvailable() && CheckIfAdsToBeServed() && type == AdType.Video)
        {
            if (adFrom == AdPlacement.BoostScreen)
            {
                // Example: after three counted boost ads powerAdShownCount is 3, which is not
                // below MaxBoostAdsInSession, so boost stays unavailable unless the total in-app
                // count is 0.
                if (powerAdShownCount < MaxBoostAdsInSession || UserProfile.GetTotalInAppCount() == 0)
                {
                    if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
                    {
                        isAvailable = true;
                    }
                }
            }
            else if (adFrom == AdPlacement.Rescue)
            {
                if (rescueAdShownCount < MaxRescueAdsInSession || UserProfile.GetTotalInAppCount() == 0)
                {
                    if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
                    {
                      isAvailable = true;
                    }
                }
            }
            else if (adFrom == AdPlacement.LifeScreen)
            {
                if (lifeAdShownCount < MaxLifeAdsInSession || UserProfile.GetTotalInAppCount() == 0)
                {
                    if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
                    {
                       isAvailable = true;
                    }
                }
            }
        }

        return isAvailable;
    }


    private void UpdateAdShownCount()
    {
        // Raises the counter for the placement saved by the last ShowRewardedVideo; Other raises
        // none of them but still adds to the persisted total.
        if (lastAdPlacement == AdPlacement.LifeScreen)
        {
            lifeAdShownCount += 1;
        }
        else if (lastAdPlacement == AdPlacement.Rescue)
        {
            rescueAdShownCount += 1;
        }
        else if (lastAdPlacement == AdPlacement.BoostScreen)
        {
            powerAdShownCount += 1;
        }

        // Lifetime count kept in PlayerPrefs across sessions and read back by GetTotalAdsShown.
        int totalAdShwn = PlayerPrefs.GetInt("TotalAdsShown", 0);
        totalAdShwn++;
        PlayerPrefs.SetInt("TotalAdsShown", totalAdShwn);
    }

    public int GetTotalAdsShown()
    {
        return PlayerPrefs.GetInt("TotalAdsShown", 0);
    }

    public float GetAvgAdsPerSession()
    {
        // Example: 12 ads over 4 sessions gives 3.0; with a SessionCount of 0 the float division
        // yields Infinity, or NaN when no ads were shown, instead of throwing.
        return ((float)GetTotalAdsShown() / (float)SessionManager.Instance.SessionCount);
    }

    public bool ShowRewardedVideo(AdPlacement placement = AdPlacement.Other)
    {
        // The placement is recorded even when nothing is shown, so a later count uses the latest
        // request.
        lastAdPlacement = placement;

        // Returns false without showing when ads are off or no video is loaded; the placement caps
        // are applied only by IsAdAvailable, not here.
        if (Constants.isAdMobAdsEnable && rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            return true;
        }
        return false;
    }
    #endregion

    #region Admob Video Ad functions
    private void RequestVideo()
    {
        if (Constants.isAdMobAdsEnable)
        {
            // Clearing both flags starts a fresh watch for this load.
            isVideoDownload = false;
            isWatchfailed = false;

            // Cancelling first keeps a single pending watchdog, and the new one runs 60 seconds
            // after this load starts.
            if (IsInvoking("CheckVideoFailed"))
                CancelInvoke("CheckVideoFailed");

            //then 60sec we need to check again for ad behavior
            Invoke("CheckVideoFailed", 60f);

            rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
        }
    }

    void CheckVideoFailed()
    {
        // After a failure the watchdog schedules a new load in 60 seconds; while the load has
        // neither failed nor finished, it checks again in 60 seconds; once the video is loaded, it
        // stops.
        CancelInvoke("CheckVideoFailed");
        //if ad fail then wait for 60 seconds an try again.
        if (isWatchfailed)
        {
            isWatchfailed = false;
            Invoke("RequestVideo", 60f);
        }
        else if(!isVideoDownload)
        {
            Invoke("CheckVideoFailed", 60f);
        }
       
    }

    private AdRequest CreateAdRequest()
    {
        // Gender defaults to male and becomes female only if the MeGender text contains lowercase
        // "female".
        Gender gender = Gender.Male;
        bool isAdChildDirected = false;
        {
            if (FacebookManager.Instance!= null && FacebookManager.Instance.MeGender.Contains("female"))
                gender = Gender.Female;

            if (Constants.isFamilyApp)
            {
                // The age defaults to 1 when unsaved, so family builds tag an unknown age as
                // child-directed; the birthday year is the current year minus the age, e.g. ten
                // years back for age 10.
                int userAge = PlayerPrefs.GetInt("userage", 1);
                if (userAge <= 13)
                {
                    isAdChildDirected = true;
                }

                return new AdRequest.Builder().SetGender(gender).SetBirthday
                  (new DateTime(DateTime.Now.Year - userAge, 12, 28)).TagForChildDirectedTreatment(isAdChildDirected).Build();
            }
            else
            {
                // Outside family builds no birthday is sent and the child-directed tag is always
                // false.
                return new AdRequest.Builder().SetGender(gender).TagForChildDirectedTreatment(isAdChildDirected).Build();
            }
        }
    }

    /// <summary>
    /// Shows only if a video is loaded, and records no placement.
    /// </summary>
    private void ShowRewardBasedVideo()
    {
        if (rewardBasedVideo != null)
        {
            if (rewardBasedVideo.IsLoaded())
            {
                rewardBasedVideo.Show();
            }
        }
    }

    #endregion

    #region Video ADs Events
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Only flags the reward; counting and OnAdVideoCompleted wait until SuccessfullyAdDisplay
        // runs after the app resumes.
        isWatchSuccessfully = true;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Set on every close, rewarded or not. Without a reward the watchdog runs at once and
        // schedules a reload in 60 seconds; with a reward, SuccessfullyAdDisplay clears the flag
        // instead.
        isWatchfailed = true;
        if (!isWatchSuccessfully)
            CheckVideoFailed();
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        // Stops the watchdog's polling branch.
        isVideoDownload = true;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // The next watchdog check turns this into a reload 60 seconds later.
        isWatchfailed = true;
    }
    #endregion

    #region ADs Helping Functions
    void SuccessfullyAdDisplay()
    {
        // Only a rewarded view is counted, cancels the watchdog and raises the event; in every
        // case the flag is cleared and a new video is requested ten seconds later.
        if (isWatchSuccessfully)
        {
            UpdateAdShownCount();
            isVideoDownload = true;
            isWatchfailed = false;
            CancelInvoke("CheckVideoFailed");
        }

        if (OnAdVideoCompleted != null && isWatchSuccessfully)
        {
            OnAdVideoCompleted();
        }
        isWatchSuccessfully = false;
        Invoke("RequestVideo", 10f);
    }
    #endregion

    #region Advertisement Logical Functions

    public enum AdType
    {
        Banner = 1,
        Video = 2
    }

    public enum AdPlacement
    {
        Rescue = 1,
        LifeScreen = 2,
        BoostScreen = 3,
        Other = 4
    }
    #endregion

    #region Pause Methods

    void OnApplicationFocus(bool focus)
    {

        if (focus)
        {
            // PauseCalled turns focus and pause callbacks, which can both fire for one switch,
            // into one paused and one resumed call: pause(true) sets it and calls, focus(false) is
            // skipped, focus(true) clears it and calls, and pause(false) is skipped.
            if (PauseCalled)
            {
                PauseCalled = false;
                CallFromPause(!focus);
            }
        }
        else
        {
            if (!PauseCalled)
            {
                PauseCalled = true;
                CallFromPause(!focus);
            }
        }
    }
    void OnApplicationPause(bool ispaused)
    {
        if (!ispaused)
        {
            if (PauseCalled)
            {
                PauseCalled = false;
                CallFromPause(ispaused);
            }

        }
        else
        {
            if (!PauseCalled)
            {
                PauseCalled = true;
                CallFromPause(ispaused);
            }
        }
    }

    void CallFromPause(bool IsPaused)
    {
        // Only the resume side acts: a rewarded view is processed by name half a second later.
        if (!IsPaused)
        {
            if (isWatchSuccessfully)
            {
                Invoke("SuccessfullyAdDisplay", 0.5f);
            }
        }
    }

   

    #endregion
}
