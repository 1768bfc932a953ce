using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdMobController_Interstitial : Singleton<AdMobController_Interstitial>
{
#if UNITY_ANDROID
    private string adUnitId = "unexpected_platform";
#else
    private string adUnitId = "unexpected_platform";
#endif

    private InterstitialAd interstitial;

    bool PauseCalled;

    private bool isinterstitialSuccessfully;
    private bool isinterstitialfailed;

    private bool isinterstitialDownload;

    void Start()
    {
        
    }

    public void Init()
    {
        EnableAdMob();
    }

    void EnableAdMob()
    {
        if (Constants.isAdMobAdsEnable == true) {
            if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live || PlayerPrefs.GetInt("GameUserLive", -1) == 1 || (!Debug.isDebugBuild && PlayerPrefs.GetInt("GameUserLive", -1) == -1))
            {
                adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
            }
            else {
                adUnitId = "ca-app-pub-3940256099942544/1033173712";
            }
            Invoke("RequestInterstitial", 5);
        }
    }

    void RequestInterstitial()
    {
        if (IsInvoking("CheckVideoFailed")) {
            CancelInvoke("CheckVideoFailed");
        }
        isinterstitialfailed = false;
        isinterstitialSuccessfully = false;
        if (interstitial != null) {
            interstitial.Destroy();
        }
        if (UserProfile.GetTotalInAppCount() == 0)
        {
            interstitial = new InterstitialAd(adUnitId);
            interstitial.OnAdLoaded += HandleInterstitialLoaded;
            interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
            interstitial.OnAdOpening += HandleInterstitialOpened;
            interstitial.OnAdClosed += HandleInterstitialClosed;
            interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
            Invoke("CheckVideoFailed", 60);
            interstitial.LoadAd(CreateAdRequest());
        }
    }
    void CheckVideoFailed()
    {
        CancelInvoke("CheckVideoFailed");
        if (isinterstitialfailed)
        {
            isinterstitialfailed = false;
            Invoke("RequestInterstitial", 30);
        }
        else if (!isinterstitialDownload)
        {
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
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        isinterstitialDownload = true;
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        isinterstitialfailed = true;
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {

    }
    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        isinterstitialSuccessfully = true;
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {

    }
    public bool IsAdAvailable()
    {
        bool isAvailable = false;
        if (UserProfile.GetTotalInAppCount() == 0) {
            if (interstitial != null && interstitial.IsLoaded())
            {
                isAvailable = true;
            }
            else if (!IsInvoking("RequestInterstitial") && !IsInvoking("CheckVideoFailed")) {
                Invoke("RequestInterstitial", 5);
            }
        }
        return isAvailable;
    }
    public bool ShowInterstitial()
    {
        
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
            Invoke("SuccessfullyAdDisplay", 10);
            return true;
        }
        return false;
    }

    void SuccessfullyAdDisplay()
    {
        isinterstitialSuccessfully = false;
        isinterstitialDownload = false;
        isinterstitialfailed = false;
        CancelInvoke("CheckVideoFailed");
        Invoke("RequestInterstitial", 10);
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
    void CallFromPause(bool IsPaused)
    {
        if (!IsPaused && isinterstitialSuccessfully)
        {
            Invoke("SuccessfullyAdDisplay", 0.5f);
        }
    }
}
