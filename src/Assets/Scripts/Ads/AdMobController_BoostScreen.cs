using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdMobController_BoostScreen : Singleton<AdMobController_BoostScreen>
{
#if UNITY_ANDROID
    private string adUnitId = "unexpected_platform";
#else
    private string adUnitId = "unexpected_platform";
#endif

    private RewardBasedVideoAd rewardBasedVideo;

    bool PauseCalled;
    bool isAdClicked;

    private bool isWatchSuccessfully;
    private bool isWatchfailed;

    private bool isVideoDownload;
    // Use this for initialization
    void Start()
    {
      
    }

    public void Init()
    {
        EnableAdMob();
    }

    void EnableAdMob()
    {
        if (Constants.isAdMobAdsEnable == true)
        {
            if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live || PlayerPrefs.GetInt("GameUserLive", -1) == 1 || (!Debug.isDebugBuild && PlayerPrefs.GetInt("GameUserLive", -1) == -1))
            {
                adUnitId = "YOUR_ADMOB_BOOST_REWARDED_AD_UNIT_ID";
            }
            else {
                adUnitId = "ca-app-pub-3940256099942544/5224354917";
            }
            rewardBasedVideo = RewardBasedVideoAd.Instance;
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            Invoke("RequestVideo", 5);

        }
    }


    void OnDisable()
    {
        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        }
    }
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (isAdClicked)
        {
            isWatchSuccessfully = true;
        }
    }
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        if (isAdClicked)
        {
            isWatchfailed = true;
        }
    }
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        isVideoDownload = true;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        isWatchfailed = true;
    }

    void RequestVideo()
    {
        if (Constants.isAdMobAdsEnable == true)
        {
            isVideoDownload = false;
            isWatchfailed = false;
            isWatchSuccessfully = false;
            if (IsInvoking("CheckVideoFailed"))
            {
                CancelInvoke("CheckVideoFailed");
            }
            Invoke("CheckVideoFailed", 60);
            rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
        }
    }
    AdRequest CreateAdRequest()
    {
        
        Gender g = Gender.Male;
        bool isChildTag = false;
        if (FacebookManager.Instance != null && FacebookManager.Instance.MeGender.Contains("female"))
        {
            g = Gender.Female;
        }
        if (Constants.isFamilyApp) {
            int age = PlayerPrefs.GetInt("userage", 1);
            if (age <= 13)
            {
                isChildTag = true;
            }
            return new AdRequest.Builder()
                .SetGender(g)
                .SetBirthday(new DateTime((DateTime.Now.Year - age), 12, 28))
                .TagForChildDirectedTreatment(isChildTag)
                .Build();
        }
        return new AdRequest.Builder()
            .SetGender(g)
            .TagForChildDirectedTreatment(isChildTag)
            .Build();
    }
    public bool IsAdAvailable()
    {
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            return true;
        }
        return false;
    }
    public bool ShowRewardedVideo()
    {
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            isAdClicked = true;
            rewardBasedVideo.Show();
            return true;
        }
        return false;
    }
    void CheckVideoFailed()
    {
        CancelInvoke("CheckVideoFailed");
        if (isWatchfailed)
        {
            isWatchfailed = false;
            Invoke("RequestVideo", 60);
        }
        else if (!isVideoDownload)
        {
            Invoke("CheckVideoFailed", 60);
        }
    }
    void SuccessfullyAdDisplay()
    {
        if (isWatchSuccessfully)
        {
            Singleton<AdMobController>.Instance.AdsSuccessfullyCallback();
        }
        else if (isWatchfailed)
        {
            Singleton<AdMobController>.Instance.AdsfailedCallback();
        }
        isAdClicked = false;
        isVideoDownload = false;
        isWatchfailed = false;
        CancelInvoke("CheckVideoFailed");
        isWatchSuccessfully = false;
        Invoke("RequestVideo", 10);
    }
    void CallFromPause(bool IsPaused)
    {
        if (!IsPaused && isAdClicked)
        {
            Invoke("SuccessfullyAdDisplay", 0.5f);
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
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

    private void OnApplicationPause(bool ispaused)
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
}
