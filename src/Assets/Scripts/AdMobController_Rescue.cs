/*
 * Runs a separate rewarded video for the rescue popup on the same plugin object and reports the
 * outcome to AdMobController instead of through events. Init loads with a five-second delay, and a
 * 60-second CheckVideoFailed watchdog retries after failures. ShowRewardedVideo sets isAdClicked,
 * so only reward and close events after this controller's own show are taken into account. When
 * the app comes back from pause or focus loss after such a show, SuccessfullyAdDisplay calls the
 * success or failure callback, resets the state and requests the next video.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMobController_Rescue : Singleton<AdMobController_Rescue>
{
    #region Private Declarations
    private string adUnitId = "unexpected_platform";
    private RewardBasedVideoAd rewardBasedVideo;
    private bool PauseCalled = false;
    /// <summary>
    /// Set only by ShowRewardedVideo and cleared by SuccessfullyAdDisplay; it filters the reward
    /// and close events and triggers the handling on resume.
    /// </summary>
    private bool isAdClicked = false;
    private bool isWatchSuccessfully = false;
    private bool isWatchfailed = false;
    private bool isVideoDownload = false;
    #endregion

    #region Core

    void Start()
    {
    }

    /// <summary>
    /// Loads the ad for Rescue Popup
    /// </summary>
    public void Init()
    {
        EnableAdMob();
    }

    /// <summary>
    /// Enables the ad mob.
    /// </summary>
    void EnableAdMob()
    {

        if (Constants.isAdMobAdsEnable)
        {
            // Same live-user rule as AdMobController_Old: Live user type, the "GameUserLive" pref
            // set to 1, or a non-debug build with that pref unset.
            if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live || PlayerPrefs.GetInt("GameUserLive", -1) == 1 || (!Debug.isDebugBuild && (PlayerPrefs.GetInt("GameUserLive", -1) == -1)))
            {
                adUnitId = "YOUR_ADMOB_RESCUE_UNIT_ID";
            }
            else
            {
                adUnitId = "ca-app-pub-3940256099942544/5224354917";
            }

           

            rewardBasedVideo = RewardBasedVideoAd.Instance;

            //Listners Added
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

            // RequestVideo is looked up by name, so the string must match the method.
            Invoke("RequestVideo", 5f);
        }
    }

    void OnDisable()
    {
        // Handlers are attached only in EnableAdMob, so nothing reattaches them on a later enable
        // unless Init runs again.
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

    #region Admob Video Events
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Rewards during a show started elsewhere on the shared plugin object are ignored here.
        if(isAdClicked)
        {
            isWatchSuccessfully = true;
        }
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        if(isAdClicked)
        {
            // A close after this controller's show sets the failure flag even when a reward came
            // first; SuccessfullyAdDisplay checks the reward flag first, so rewarded-then-closed
            // still reports success.
            isWatchfailed = true;
        }
        
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        isVideoDownload = true;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Not filtered by isAdClicked: any load failure makes the watchdog reschedule.
        isWatchfailed = true;
    }

    private void RequestVideo()
    {
        if (Constants.isAdMobAdsEnable)
        {
            isVideoDownload = false;
            isWatchfailed = false;
            // Clearing the reward flag as well means each new load starts with no outcome pending.
            isWatchSuccessfully = false;

            // Keeps a single pending watchdog; the new one runs 60 seconds after this load starts.
            if (IsInvoking("CheckVideoFailed"))
                CancelInvoke("CheckVideoFailed");

            //then 60sec we need to check again for ad behavior
            Invoke("CheckVideoFailed", 60f);

            rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
        }
    }

    private AdRequest CreateAdRequest()
    {
        Gender gender = Gender.Male;
        bool isAdChildDirected = false;
        {
            // Female only when MeGender contains lowercase "female"; family builds send a birthday
            // year of the current year minus the saved age (default 1) and tag ages up to 13 as
            // child-directed.
            if (FacebookManager.Instance != null && FacebookManager.Instance.MeGender.Contains("female"))
                gender = Gender.Female;

            if (Constants.isFamilyApp)
            {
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
                return new AdRequest.Builder().SetGender(gender).TagForChildDirectedTreatment(isAdChildDirected).Build();
            }
        }
    }

    #endregion

    #region Rescue Get Coins Admob

    /// <summary>
    /// Determines whether this instance is rescue ad available.
    /// </summary>
    /// <returns><c>true</c> if this instance is rescue ad available; otherwise, <c>false</c>.</returns>
    public bool IsAdAvailable()
    {
        bool isAvailable = false;

        // No placement caps or level gate here; availability means only that a video is loaded.
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
           isAvailable = true;
        }


        return isAvailable;
    }

    /// <summary>
    /// Shows the rewarded video.
    /// </summary>
    public bool ShowRewardedVideo()
    {
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            // The flag is set before Show so that the reward and close events raised during the
            // show are accepted.
            isAdClicked = true;
            rewardBasedVideo.Show();
            return true;
        }
        return false;
    }

    #endregion

    #region Admob Video Ad functions

    void CheckVideoFailed()
    {
        // After a failure a reload is scheduled in 60 seconds; while the load has neither failed
        // nor finished, it polls again in 60 seconds.
        CancelInvoke("CheckVideoFailed");
        //if ad fail then wait for 60 seconds an try again.
        if (isWatchfailed)
        {
            isWatchfailed = false;
            Invoke("RequestVideo", 60f);
        }
        else if (!isVideoDownload)
        {
            Invoke("CheckVideoFailed", 60f);
        }
    }

    void SuccessfullyAdDisplay()
    {
        // If the reward flag is set, the success callback runs; otherwise, if the failure flag is
        // set, the failed callback runs. If neither is set, e.g. when the app resumed before the
        // ad closed, no callback runs, but the state is still reset and the next load comes ten
        // seconds later.
        if (isWatchSuccessfully)
        {
            AdMobController.Instance.AdsSuccessfullyCallback();
        }
        else if (isWatchfailed)
        {
            AdMobController.Instance.AdsfailedCallback();
        }

        isAdClicked = false;

        isVideoDownload = false;
        isWatchfailed = false;

        CancelInvoke("CheckVideoFailed");

        isWatchSuccessfully = false;
        Invoke("RequestVideo", 10f);
    }

    /// <summary>
    /// Calls from pause.
    /// </summary>
    /// <param name="IsPaused">If set to <c>true</c> is paused.</param>
    void CallFromPause(bool IsPaused)
    {
        // Resuming after this controller started a show processes the outcome half a second later;
        // the paused side does nothing.
        if (!IsPaused)
        {
            if (isAdClicked)
            {
                Invoke("SuccessfullyAdDisplay", 0.5f);
            }
        }
    }
    #endregion

    #region Pause Methods

    void OnApplicationFocus(bool focus)
    {

        if (focus)
        {
            // PauseCalled keeps focus and pause callbacks for one switch from both running
            // CallFromPause.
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
    #endregion
}
