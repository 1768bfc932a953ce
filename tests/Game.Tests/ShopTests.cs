/*
 * Tests purchases, offers and cross-promotion on the loaded MainScene. ShopScene.Load sets a
 * returning player's preferences, loads the scene until the main menu is up and saves the player's
 * cloud profile row. Purchase listens to InAppDataManager.OnPurchaseCompleted, starts a purchase,
 * runs the clock and returns every (sku, success) pair reported. Store approval is scripted with
 * TestApproveNextPurchase, and each test sets IpAddressManager's user type to choose how a
 * purchase is checked. OfferTests serves a game time endpoint so the player becomes Live and offer
 * timers follow server time.
 */
using LannoLin.Controllers;
using System.Collections.Generic;
using System.IO;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// MainScene as the start builds it, for a returning player who gave an age above 13 (analytics, ads and Facebook on) and whose
// profile row the cloud holds from an earlier session. No server decides the user type here: it stays undecided (neither live nor test).
public static class ShopScene
{
    /// <summary>
    /// The default age of 20 is above 13. The current level, language flag and user id are set
    /// before the scene loads, and RunUntil must see the main menu within its limit of 600.
    /// </summary>
    public static void Load(int age = 20)
    {
        UserProfile.SetCurrentLevel(1);
        PlayerPrefs.SetInt("systemLanguageOnLaunch", 1);
        PlayerPrefs.SetString("UserUniqueId", "us-west-2:returning-player");
        PlayerPrefs.SetInt("userage", age);
        SceneManager.LoadScene("MainScene");
        Assert.True(EngineHost.RunUntil(() => MainScene.isGameLoaded, 600), "the main menu is up");
        // A row under the player's id is saved so the cloud holds this profile; the empty callback
        // ignores the result, and two frames let the save complete.
        DataBaseManager.Instance.Context.SaveAsync(new UsersProfileData { Unique_Id = UserProfile.uniqueId }, r => { });
        EngineHost.RunFrames(2);
    }

    // Buys a product the way the shop screens do, then lets the store, the verification and the cloud save answer.
    public static List<(string sku, bool ok)> Purchase(string sku, float seconds = 12f)
    {
        var results = new List<(string, bool)>();
        // Each completion reported during the run is kept in order; the handler is removed
        // afterwards so later purchases do not add to this list.
        System.Action<string, bool> record = (s, ok) => results.Add((s, ok));
        InAppDataManager.OnPurchaseCompleted += record;
        InAppDataManager.Instance.PurchaseProduct(sku);
        EngineHost.RunSeconds(seconds);
        InAppDataManager.OnPurchaseCompleted -= record;
        return results;
    }
}

public class ShopTests : GameTest
{
    // A row of gp_constants as the game reads it (ConstantName, ConstantValue).
    [DynamoDBTable("gp_constants")]
    public class ConstantRow
    {
        [DynamoDBHashKey] public string ConstantName;
        public string ConstantValue;
    }

    // The shop prefab's rows: a StoreSKU row with its reward text and a "btn-buy" button with its price text.
    static ShopScreen BuildShop(int rows)
    {
        // The shop object stays inactive until every row is in lstShopTransforms, so ShopScreen's
        // start-up sees the full list when it is activated.
        var go = new GameObject("ShopScreen");
        go.SetActive(false);
        var shop = go.AddComponent<ShopScreen>();
        shop.ShopContentRoot = new GameObject("Content").transform;
        shop.ShopContentRoot.SetParent(go.transform);
        for (int i = 1; i <= rows; i++)
        {
            var row = new GameObject("Coin-" + i);
            row.transform.SetParent(shop.ShopContentRoot);
            row.AddComponent<StoreSKU>();
            new GameObject("Text").AddComponent<Text>().transform.SetParent(row.transform);
            var buy = new GameObject("btn-buy");
            buy.transform.SetParent(row.transform);
            buy.AddComponent<Button>();
            buy.AddComponent<ButtonUIState>();
            new GameObject("Text").AddComponent<Text>().transform.SetParent(buy.transform);
            foreach (var n in new[] { "Image-Discount-Eng", "Image-Discount-Other" })
                new GameObject(n).transform.SetParent(row.transform);
            shop.lstShopTransforms.Add(row.transform);
        }
        go.SetActive(true);
        return shop;
    }

    [Fact]
    public void BuyingGemsInTheShopGrantsTheCataloguePackOnceTheStorePays()
    {
        ShopScene.Load();
        // A Test user's approved purchase is granted directly, while a Live user's purchase goes
        // to the verification server, as the next test shows.
        IpAddressManager.Instance.gameUserType = IpAddressManager.GameUser.Test;
        var shop = BuildShop(6);
        // The second row is set up as gems_bag at $4.99 for 55 gems, the catalogue's "Bag Of
        // Gems".
        var row = shop.lstShopTransforms[1];
        Assert.Equal("gems_bag", row.GetComponent<StoreSKU>().sku);
        Assert.Equal("$4.99", row.Find("btn-buy/Text").GetComponent<Text>().text);
        Assert.Equal("55", row.Find("Text").GetComponent<Text>().text);
        int gems = UserProfile.GemsBalance;

        // The store approves only a purchase scripted in advance; 12 s covers the store,
        // verification and cloud save answers.
        UM_InAppPurchaseManager.TestApproveNextPurchase("gems_bag");
        shop.OnPurchaseButtonPressed(row.Find("btn-buy").GetComponent<Button>());
        EngineHost.RunSeconds(12);

        Assert.Equal(gems + 55, UserProfile.GemsBalance);
    }

    [Fact]
    public void APurchaseTheStoreRefusesOrTheServerDoesNotVerifyGrantsNothing()
    {
        ShopScene.Load();
        int gems = UserProfile.GemsBalance;

        // Without scripted approval the store refuses, and gems_chest is reported once as failed.
        Assert.Equal(new[] { ("gems_chest", false) }, ShopScene.Purchase("gems_chest"));
        Assert.Equal(gems, UserProfile.GemsBalance);

        // An undecided (offline) player's paid gems can't be saved to the cloud: after the threshold they are taken back.
        UM_InAppPurchaseManager.TestApproveNextPurchase("gems_bag");
        ShopScene.Purchase("gems_bag");
        Assert.Equal(gems, UserProfile.GemsBalance);
        // "(Clone)" is stripped because the support screen on the stack is an instantiated copy.
        Assert.Equal("IAPSupportScreen", StackManager.Instance.PeekScreen().name.Replace("(Clone)", ""));

        // A live player's paid purchase goes to the game's verification server, which does not verify it here.
        IpAddressManager.Instance.gameUserType = IpAddressManager.GameUser.Live;
        UM_InAppPurchaseManager.TestApproveNextPurchase("gems_piles");
        Assert.Equal(new[] { ("gems_piles", false) }, ShopScene.Purchase("gems_piles"));
        Assert.Equal(gems, UserProfile.GemsBalance);
    }

    [Fact]
    public void ABundleGrantsEachOfItsRewardsAndCountsTowardsTheOfferLimit()
    {
        ShopScene.Load();
        IpAddressManager.Instance.gameUserType = IpAddressManager.GameUser.Test;
        var profile = UserProfile.instance;
        int gems = UserProfile.GemsBalance, coins = UserProfile.CurrencyBalance, hammers = profile.GetPowerCount(1), bombs = profile.GetPowerCount(9);
        // The purchase count is reset so the bundle is shown to raise it from 0 to 1.
        OfferController.Instance.CurrentPurchaseCount = 0;

        UM_InAppPurchaseManager.TestApproveNextPurchase("spuseroffer_bundle");
        Assert.Equal(new[] { ("spuseroffer_bundle", true) }, ShopScene.Purchase("spuseroffer_bundle"));

        // The bundle gives 60 gems, 3 of power 1, 3 of power 9 and an infinite-life timer, and no
        // coins.
        Assert.Equal(gems + 60, UserProfile.GemsBalance);
        Assert.Equal(hammers + 3, profile.GetPowerCount(1));
        Assert.Equal(bombs + 3, profile.GetPowerCount(9));
        Assert.Equal(coins, UserProfile.CurrencyBalance);
        Assert.True(LifeController.Instance.isInfiniteTimer);
        Assert.Equal(1, OfferController.Instance.CurrentPurchaseCount);
    }

    [Fact]
    public void TheCatalogueListsThePacksInShopOrderAndPricesDiscountsFromTheLocalPrice()
    {
        var iap = InAppDataManager.Instance;
        Assert.Equal(new[] { "Stack Of Gems", "Bag Of Gems", "Chest Of Gems", "Piles Of Gems", "Vault Of Gems", "Ultimate Gems Pack" },
            iap.InAppData.GetRange(0, 6).ConvertAll(s => s.inappdescription));
        Assert.Equal("$49.99", iap.GetSkuDataForKey("gems_vault").price);
        // The list price is worked back from the discounted price: 49.99 / (1 - 0.20) = 62.4875,
        // shown as $62.49.
        Assert.Equal("$62.49", iap.GetActualPriceFromDiscount("$49.99", "20"));
        // The first reward of gold_2 is worth 2500.
        Assert.Equal(2500, iap.GetSkuDataForKey1("gold_2").purchaserewardsdata[0].rewardvalue);
    }

    [Fact]
    public void SpendingGemsOrCoinsNeedsTheFullAmount()
    {
        ShopScene.Load();
        UserProfile.ResetGems(30);
        UserProfile.ResetCurrency(100);

        // One over the balance fails and changes nothing, while exactly the balance succeeds and
        // leaves 0.
        Assert.False(UserProfile.DeductGems(31, false));
        Assert.False(UserProfile.DeductCurrency(101, false));
        Assert.Equal((30, 100), (UserProfile.GemsBalance, UserProfile.CurrencyBalance));
        Assert.True(UserProfile.DeductGems(30, false));
        Assert.True(UserProfile.DeductCurrency(100, false));
        Assert.Equal((0, 0), (UserProfile.GemsBalance, UserProfile.CurrencyBalance));
    }

    [Fact]
    public void TheOfferTheCloudAssignsGivesItsProductsTheOfferRewardsAndPrices()
    {
        ShopScene.Load();
        // The offer row is saved first so that assigning id 3 can find it.
        IpAddressManager.Instance.gameUserType = IpAddressManager.GameUser.Local;
        DataBaseManager.Instance.Context.SaveAsync(new DynamicOfferDetails
        {
            OfferId = 3, Type = "Both", Sku = "spuseroffer_bundle,spuseroffer_gems", Title = "Weekend Sale", DiscountValue = 50,
            GemsDiscountValue = 40, Gems = 75, BundleGems = 90, HammerPower = 4, InfiniteLife = 3, Hours = 24
        }, r => { });
        EngineHost.RunFrames(2);

        // Assigning id 3 makes the row's two skus the offer list and rewrites their rewards and
        // prices from the row.
        DataBaseManager.Instance.SetUserOfferId(3);
        EngineHost.RunFrames(3);

        var iap = InAppDataManager.Instance;
        Assert.Equal(new[] { "spuseroffer_bundle", "spuseroffer_gems" }, OfferController.Instance.OfferInAppSkus);
        var gems = iap.GetSkuDataForKey("spuseroffer_gems");
        Assert.Equal(new[] { ("gems", 75) }, gems.purchaserewardsdata.ConvertAll(r => (r.rewardtype, r.rewardvalue)));
        // The gems product's reward is replaced by the row's Gems value of 75, and its actual
        // price becomes $3.32.
        Assert.Equal("$3.32", gems.actualprice);
        // The bundle takes BundleGems 90, HammerPower 4 as power-1 and InfiniteLife 3 as power-20,
        // in that order.
        Assert.Equal(new[] { ("gems", 90), ("power-1", 4), ("power-20", 3) },
            iap.GetSkuDataForKey("spuseroffer_bundle").purchaserewardsdata.ConvertAll(r => (r.rewardtype, r.rewardvalue)));
    }

    [Fact]
    public void TheShopShowsTheStarterOfferOnceASessionTwiceAtMostAndNeverToPayers()
    {
        ShopScene.Load();
        var offer = StartupOfferController.Instance;
        // Each loop counts as one session. Two shop openings within a session raise the show count
        // only once, and the count stops at 2, giving 1, 2, 2.
        for (int session = 1; session <= 3; session++)
        {
            offer.CheckforStartupOffer();
            for (int open = 0; open < 2; open++)
            {
                var shop = BuildShop(6);
                EngineHost.RunSeconds(1.5f);
                Object.Destroy(shop.gameObject);
                EngineHost.RunFrames(1);
            }
            Assert.Equal(System.Math.Min(session, 2), offer.GetOfferShowCount());
        }

        // Any in-app purchase on record makes the starter offer unavailable, even with the show
        // count back at 0.
        PlayerPrefs.SetInt("StartupOfferShowCount", 0);
        PlayerPrefs.SetInt("TotalInAppCount", 1);
        offer.CheckforStartupOffer();
        Assert.False(offer.isStartupOfferAvailable);
    }

    [Fact]
    public void TheSpotBannerPromotesTheDownloadedGameUntilItIsClicked()
    {
        // The cloud names this week's banners; the test bucket holds them. A banner of a game already clicked sits on the device.
        var bucket = Directory.CreateDirectory(Path.Combine(dataPath, "aws", "s3", "gummyparadise-test", "other-games-banners")).FullName;
        var local = Directory.CreateDirectory(Path.Combine(dataPath, "persistent", "Banners")).FullName;
        foreach (var name in new[] { "BP-spot-big-1.png", "BP-spot-small-1.png" })
            File.WriteAllBytes(Path.Combine(bucket, name), new Texture2D(4, 2).EncodeToPNG());
        foreach (var name in new[] { "CC-spot-big-2.png", "CC-spot-small-2.png" })
            File.WriteAllBytes(Path.Combine(local, name), new Texture2D(4, 2).EncodeToPNG());
        // The CC game is marked as clicked, so its banners on the device are passed over and the
        // BP banner from the bucket is shown.
        PlayerPrefs.SetInt("Clicked_CC", 1);
        ShopScene.Load();
        IpAddressManager.Instance.gameUserType = IpAddressManager.GameUser.Local;
        DataBaseManager.Instance.Context.SaveAsync(new ConstantRow { ConstantName = "BigBanner_Name", ConstantValue = "BP-spot-big-1" }, r => { });
        DataBaseManager.Instance.Context.SaveAsync(new ConstantRow { ConstantName = "SmallBanner_Name", ConstantValue = "BP-spot-small-1" }, r => { });
        EngineHost.RunFrames(2);

        // The constants are read again to pick up the saved banner names before the local banners
        // are shuffled.
        DataBaseManager.Instance.GetAllConstantsValues();
        EngineHost.RunFrames(3);
        CrossPromotionBannerManager.Instance.ShuffleLocalBanner();
        Assert.Equal("BP", CrossPromotionBannerManager.Instance.LastShowedBanner.GameTitle);

        var screen = new GameObject("TryOtherGameScreen").AddComponent<TryOtherGameScreen>();
        EngineHost.RunFrames(1);
        // Download opens the BP game's store page, records Clicked_BP and clears the last shown
        // banner.
        screen.OnDownloadPressed(screen.transform);
        EngineHost.RunSeconds(1);

        Assert.Contains(EngineHost.OpenedUrls, u => u.StartsWith("market://details?id=com.lannolin.match3_balloon_puzzle_game"));
        Assert.Equal(1, PlayerPrefs.GetInt("Clicked_BP"));
        Assert.Null(CrossPromotionBannerManager.Instance.LastShowedBanner);
    }
}

// J15 with the game's time server answering (the stand-in on 127.0.0.1, game-api.example mapped to it): the player is then a live player.
public class OfferTests : GameApiTest
{
    void LoadWithOffer(int countdownHours)
    {
        // The time endpoint is served before loading, and the test waits for the player to become
        // Live before saving offer 3 with the given countdown.
        Serve(3600, "game-api.example");
        ShopScene.Load();
        Assert.True(EngineHost.RunUntil(() => IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live, 600));
        DataBaseManager.Instance.Context.SaveAsync(new DynamicOfferDetails
        {
            OfferId = 3, Type = "Gems", Sku = "spuseroffer_gems", Title = "Weekend Sale", DynamoDBName = "weekend_sale", GemsDiscountValue = 40, Gems = 75,
            Hours = 24, CountdownHours = countdownHours
        }, r => { });
        EngineHost.RunFrames(2);
    }

    [Fact]
    public void ANewOfferCountsDownFromTheServerTimeOnTheOfferTimer()
    {
        // With a 2-hour countdown, the timer reads 01:59:xx two seconds after it starts, and the
        // offer is not yet available.
        LoadWithOffer(2);
        var timer = new GameObject("OfferTimer").AddComponent<Text>().gameObject.AddComponent<OfferTimer>();

        DataBaseManager.Instance.SetUserOfferId(3);
        Assert.True(EngineHost.RunUntil(() => OfferController.Instance.isOfferCountDownStarted, 600));
        EngineHost.RunSeconds(2);

        Assert.False(OfferController.Instance.isOfferAvailable);
        Assert.StartsWith("01:59:", timer.txtTimer.text);
    }

    [Fact]
    public void AnOfferWhoseCountdownEndedStartsTheSaleForItsHours()
    {
        LoadWithOffer(2);
        var now = IpAddressManager.Instance.GetCurrentServerTime();
        // The user's offer is dated today on server time and started an hour ago, so the 2-hour
        // countdown no longer applies and the sale is live.
        DataBaseManager.Instance.Context.SaveAsync(new IndividualUserOfferData
        {
            UniqueId = UserProfile.uniqueId, OfferDate = now.ToString("yyyy-MM-dd"), OfferId = 3,
            OfferStartDate = now.AddHours(-1).ToString("yyyy-MM-dd HH':'mm':'ss")
        }, r => { });
        EngineHost.RunFrames(2);

        DataBaseManager.Instance.SetUserOfferId(3);
        Assert.True(EngineHost.RunUntil(() => OfferController.Instance.isOfferAvailable, 600));

        // A 24-hour sale that started an hour ago has about 23 hours left; the range allows up to
        // a minute of run time below and one second above.
        Assert.InRange(Object.FindObjectOfType<TimerController>().OfferRemainingTime, 23 * 3600 - 60, 23 * 3600 + 1);
    }
}
