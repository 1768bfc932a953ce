/*
 * Tests for rewarded and interstitial video ads. Each test tells the stubbed ad network to fill
 * its next request, loads the game through ShopScene.Load with a paid-purchase count and an
 * unlocked level, then watches ads and checks the completion event, the shown counter and
 * availability. The tests change the purchase count in PlayerPrefs and the last unlocked level
 * between availability checks, so availability is read from those two values when it is asked.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    /// <summary>
    /// Counts the raises of AdMobController.OnAdVideoCompleted; LoadWithAds subscribes the counter.
    /// </summary>
    int completed;

    // MainScene for a player past level 12; the ad network fills the first video request (5 s after the ads start).
    void LoadWithAds(int paidPurchases)
    {
        PlayerPrefs.SetInt("TotalInAppCount", paidPurchases);
        RewardBasedVideoAd.TestFillNextLoad();
        ShopScene.Load();
        UserProfile.SetLastUnlokedLevel(20);
        AdMobController.OnAdVideoCompleted += () => completed++;
        EngineHost.RunSeconds(5);
    }

    // A screen's watch button: the ad plays in front of the game, which comes back when it closes.
    void WatchAd(AdMobController.AdPlacement placement)
    {
        AdMobController.Instance.ShowRewardedVideo(placement);
        // A pause followed by a resume is the app going to the background while the ad plays and
        // coming back. The following second lets the game handle the close.
        EngineHost.SetApplicationPaused(true);
        EngineHost.SetApplicationPaused(false);
        EngineHost.RunSeconds(1);
    }

    [Fact]
    public void ARewardedVideoWatchedToItsEndIsReportedAndCounted()
    {
        LoadWithAds(0);
        Assert.True(AdMobController.Instance.IsAdAvailable(AdMobController.AdPlacement.LifeScreen));

        WatchAd(AdMobController.AdPlacement.LifeScreen);

        Assert.Equal(1, completed);
        Assert.Equal(1, AdMobController.Instance.GetTotalAdsShown());
    }

    [Theory]
    [InlineData(AdMobController.AdPlacement.LifeScreen, 5)]
    [InlineData(AdMobController.AdPlacement.BoostScreen, 3)]
    [InlineData(AdMobController.AdPlacement.Rescue, 1)]
    public void APayingPlayerSeesAtMostTheSessionCapOfVideosOnEachScreen(AdMobController.AdPlacement placement, int cap)
    {
        LoadWithAds(1);
        for (int i = 0; i < cap; i++)
        {
            Assert.True(AdMobController.Instance.IsAdAvailable(placement));
            WatchAd(placement);
            // Each pass refills the network and runs 10 s, so a fresh video is loaded before the
            // next availability check.
            RewardBasedVideoAd.TestFillNextLoad();
            EngineHost.RunSeconds(10);
        }
        Assert.Equal(cap, completed);
        Assert.False(AdMobController.Instance.IsAdAvailable(placement));

        // With the cap reached, a purchase count of 0 makes the same placement available again,
        // and level 12 then turns it off.
        PlayerPrefs.SetInt("TotalInAppCount", 0);
        Assert.True(AdMobController.Instance.IsAdAvailable(placement), "the cap is lifted for players who never paid");
        UserProfile.SetLastUnlokedLevel(12);
        Assert.False(AdMobController.Instance.IsAdAvailable(placement), "no ads up to level 12");
    }

    [Fact]
    public void InterstitialsAreShownOnlyToPlayersWhoNeverPaid()
    {
        // This is seeded before LoadWithAds, so the first interstitial request made during loading
        // is filled.
        InterstitialAd.TestFillNextLoad();
        LoadWithAds(0);

        PlayerPrefs.SetInt("TotalInAppCount", 1);
        Assert.False(AdMobController_Interstitial.Instance.IsAdAvailable());
        PlayerPrefs.SetInt("TotalInAppCount", 0);
        Assert.True(AdMobController_Interstitial.Instance.IsAdAvailable());
        Assert.True(AdMobController_Interstitial.Instance.ShowInterstitial());
    }
}
