using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdMobController : Singleton<AdMobController>
{
#if UNITY_ANDROID
    private string adUnitId                 = "unexpected_platform";

#else
    private string adUnitId = "unexpected_platform";
#endif
    private RewardBasedVideoAd rewardBasedVideo;
    private AdPlacement lastAdPlacement;
    private int powerAdShownCount = 0;
    private int lifeAdShownCount = 0;
    private int rescueAdShownCount = 0;

    bool PauseCalled;
    bool isAdClicked;

    [HideInInspector]
    public bool IsAdvertEnabledFromServer = false;

    private int MaxLifeAdsInSession = 5;
    private int MaxBoostAdsInSession = 3;
    private int MaxRescueAdsInSession = 1;

    private int MinLastUnlockedLevel = 12;
    private int MaxGemsCount = 25;
    private int MinSessionCount = 4;


    private bool isWatchSuccessfully;
    private bool isWatchfailed;

    private bool isVideoDownload;

    public enum AdPlacement
    {
        Rescue = 1,
    
        LifeScreen,

        BoostScreen,

        Other,
    }
    public enum AdType
    {
        Banner=1,
    
        Video,
    }
    public static event System.Action OnAdVideoCompleted;
    public static event System.Action OnAdVideoFailed;
    // Use this for initialization

    void Start()
    {
        IsAdvertEnabledFromServer = true;
        MinLastUnlockedLevel = PlayerPrefs.GetInt("AdLastUnlockedLevel",MinLastUnlockedLevel);
        MaxGemsCount = PlayerPrefs.GetInt("AdGemsCount",MaxGemsCount);
        MinSessionCount = PlayerPrefs.GetInt("AdSessionCount",MinSessionCount);
    }

    void OnEnable()
    {
       
    }

    public void Init()
    {
        Constants.isAdMobAdsEnable = true;
        if (GamePlayUI.withCreator)
        {
            Constants.isAdMobAdsEnable = false;
        }
        if (Constants.isAdMobAdsEnable == true)
        {
            EnableAdMob();
            Singleton<AdMobController_BoostScreen>.Instance.Init();
            Singleton<AdMobController_Rescue>.Instance.Init();
            Singleton<AdMobController_Interstitial>.Instance.Init();
            
        }
    }

    void EnableAdMob()
    {
        if (Constants.isAdMobAdsEnable == true)
        {
            if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live || PlayerPrefs.GetInt("GameUserLive", -1) == 1 || (!Debug.isDebugBuild && PlayerPrefs.GetInt("GameUserLive", -1) == -1))
            {
                adUnitId = "YOUR_ADMOB_LIFE_REWARDED_AD_UNIT_ID";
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
    public void ResetAdsSessionCount()
    {
        lifeAdShownCount = 0;
        powerAdShownCount = 0;
        rescueAdShownCount = 0;
    }

    public void UpdateAdSessionCount(int updatedCount)
    {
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
        bool IsAdsTobeserved = false;
       
        if (Constants.isAdMobAdsEnable == true && UserProfile.LastUnlokedLevel > PlayerPrefs.GetInt("AdLastUnlockedLevel", MinLastUnlockedLevel)) {
            IsAdsTobeserved = true;
        }
        return IsAdsTobeserved;
    }
    public bool IsAdAvailable(AdPlacement adFrom, AdType type = AdType.Video)
    {
        bool isAdAvailable = false;
        if (Constants.isAdMobAdsEnable == true && UserProfile.instance.isInternetAvailable() && CheckIfAdsToBeServed() && type == AdType.Video) {
            if (adFrom == AdPlacement.BoostScreen)
            {
                if ((powerAdShownCount < MaxBoostAdsInSession) || UserProfile.GetTotalInAppCount() == 0) {
                    isAdAvailable = Singleton<AdMobController_BoostScreen>.Instance.IsAdAvailable();
                }
            }
            else if (adFrom == AdPlacement.Rescue) {
                if ((rescueAdShownCount < MaxRescueAdsInSession) || UserProfile.GetTotalInAppCount() == 0) {
                    isAdAvailable = Singleton<AdMobController_Rescue>.Instance.IsAdAvailable();
                }
            }
            else if (adFrom == AdPlacement.LifeScreen)
            {
                if ((lifeAdShownCount < MaxLifeAdsInSession) || UserProfile.GetTotalInAppCount() == 0)
                {
                    if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded()) {
                        isAdAvailable = true;
                    }
                }
            }
        }
        return isAdAvailable;
    }

    private void UpdateAdShownCount()
    {
        if (lastAdPlacement == AdPlacement.LifeScreen)
        {
            lifeAdShownCount++;
        }
        else if (lastAdPlacement == AdPlacement.Rescue)
        {
            rescueAdShownCount++;
        }
        else if (lastAdPlacement == AdPlacement.BoostScreen)
        {
            powerAdShownCount++;
        }
        
        int shownAdcount = PlayerPrefs.GetInt("TotalAdsShown",0);
        shownAdcount++;
        PlayerPrefs.SetInt("TotalAdsShown", shownAdcount);
        PlayerPrefs.SetInt("WatchVideoSession", SessionManager.Instance.SessionCount);
    }
    public int GetTotalAdsShown()
    {
        return PlayerPrefs.GetInt("TotalAdsShown", 0);
    }
    public float GetAvgAdsPerSession()
    {
        return ((float)GetTotalAdsShown() / (float)SessionManager.Instance.SessionCount);
    }
    public bool ShowRewardedVideo(AdPlacement placement = AdPlacement.Other)
    {
        lastAdPlacement = placement;

        if (Constants.isAdMobAdsEnable == true)
        {
            
            if (lastAdPlacement == AdPlacement.LifeScreen) {
              
                if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded()) {
                    isAdClicked = true;
                    rewardBasedVideo.Show();
                    return true;
                }
            }
            else if (lastAdPlacement == AdPlacement.Rescue) {
                Singleton<AdMobController_Rescue>.Instance.ShowRewardedVideo();
            }
            else if (lastAdPlacement == AdPlacement.BoostScreen)
            {
                Singleton<AdMobController_BoostScreen>.Instance.ShowRewardedVideo();
            }
            
        }
        
        return false;
    }

    private void RequestVideo()
    {
        if (Constants.isAdMobAdsEnable == true)
        {
            isVideoDownload = false;
            isWatchfailed = false;
            isWatchSuccessfully = false;
            if (IsInvoking("CheckVideoFailed")) {
                CancelInvoke("CheckVideoFailed");
            }
            Invoke("CheckVideoFailed", 60);
            rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
        }
    }

    void CheckVideoFailed()
    {
        CancelInvoke("CheckVideoFailed");
        if (isWatchfailed) {
            isWatchfailed = false;
            Invoke("RequestVideo", 60);
        }
        else if (!isVideoDownload) {
            Invoke("CheckVideoFailed", 60);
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

    void SuccessfullyAdDisplay() {
        if (isWatchSuccessfully)
        {
            AdsSuccessfullyCallback();
        }
        else if (isWatchfailed)
        {
            AdsfailedCallback();
        }
        isAdClicked = false;
        isVideoDownload = false;
        isWatchfailed = false;
        CancelInvoke("CheckVideoFailed");
        isWatchSuccessfully = false;
        Invoke("RequestVideo", 10);
    }

    public void AdsSuccessfullyCallback()
    {
        UpdateAdShownCount();
        if (OnAdVideoCompleted != null)
        {
            OnAdVideoCompleted();
        }
    }
    public void AdsfailedCallback()
    {
        if (OnAdVideoFailed != null) {
            OnAdVideoFailed();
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
        else {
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
    void CallFromPause(bool IsPaused)
    {
        if (!IsPaused && isAdClicked)
        {
            Invoke("SuccessfullyAdDisplay", 0.5f);
        }
    }
}
