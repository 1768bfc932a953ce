/*
 * Tests local and push notifications. Scheduled reads the calls recorded by AndroidJavaClass and
 * keeps the plugin's SetLocalNotification calls as a delay and a tag. NotificationTests pauses the
 * game to schedule the lives and day reminders, then checks how times in quiet hours are moved.
 * NotificationRewardTests loads MainScene as a returning player, then opens a push with a gift, or
 * returns after a long absence, and expects the DailyRewardSuccess popup and the matching reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

public class NotificationTests : GameTest
{
    const string Plugin = "com.lannolin.androidunityplugin.LocalNotification";

    /// <summary>
    /// The first argument of each call is the delay in seconds and the fourth is the tag.
    /// </summary>
    static (float time, string tag)[] Scheduled() =>
        AndroidJavaClass.Calls.Where(c => c.className == Plugin && c.methodName == "SetLocalNotification")
            .Select(c => ((float)c.args[0], (string)c.args[3])).ToArray();

    [Fact]
    public void GoingToTheBackgroundSchedulesTheLivesAndDayNotifications()
    {
        // withCreator is turned off before the lives are seeded.
        GamePlayUI.withCreator = false;
        PlayerPrefs.SetInt("StoredLivesCount", 2);
        LifeController.Instance.Init();
        new GameObject("GameUIController").AddComponent<GameUIController>();
        // Eleven seconds of running let the UI controller start before the pause triggers
        // scheduling.
        EngineHost.RunSeconds(11);

        EngineHost.SetApplicationPaused(true);

        var scheduled = Scheduled();
        Assert.Contains(AndroidJavaClass.Calls, c => c.className == Plugin && c.methodName == "initialize");
        // Pausing initializes the plugin and schedules the tags in exactly this order.
        Assert.Equal(new[] { "ENERGY", "Day1", "Day3", "Day7", "Day15", "Day30", "Day5" }, scheduled.Select(s => s.tag));
        // lives full: the running refill plus 2 more refills of 1800 s
        Assert.InRange(scheduled[0].time, 1800 * 3 - 100 - 20, 1800 * 3 + 15 * 3600);
        // Scheduling also stores a DayChangeNotification date.
        Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("DayChangeNotification")));
        Assert.Empty(EngineHost.Exceptions);
    }

    // Seconds from now to the next hh:30 at least an hour away.
    static int SecondsTo(int hour)
    {
        var now = DateTime.Now;
        var at = now.Date.AddHours(hour).AddMinutes(30);
        while (at < now.AddHours(1)) at = at.AddDays(1);
        // Worked example: at 23:00, SecondsTo(23) gives next day's 23:30, because 23:30 today is
        // less than an hour away.
        return (int)(at - now).TotalSeconds;
    }

    [Fact]
    public void QuietHoursMoveNotificationsIntoTheDay()
    {
        GamePlayUI.withCreator = false;
        NotificationController.Instance.InitNotification();
        // Each case is a local hour, a tag and the shift in hours that is expected. Quiet-hour
        // times are moved into the day: 22:30 back 2 to 20:30; 23:30 +10, 22:30 +11 and 21:30 +12
        // all to 09:30; 05:30 +4 to 09:30; 14:30 and 09:30 stay.
        var cases = new[] { (22, "Day1", -2), (23, "Day3", 10), (22, "Day7", 11), (21, "ENERGY", 12), (5, "Day1", 4), (14, "Day1", 0), (9, "Day30", 0) };
        foreach (var (hour, tag, _) in cases)
            NotificationController.Instance.setNotification(SecondsTo(hour), "Gummy Paradise", "text", tag, "1", "L-" + tag);

        var scheduled = Scheduled();
        for (int i = 0; i < cases.Length; i++)
        {
            var (hour, tag, shift) = cases[i];
            Assert.Equal(tag, scheduled[i].tag);
            // Five seconds of slack cover the time between the call and SecondsTo.
            Assert.InRange(scheduled[i].time - SecondsTo(hour), shift * 3600 - 5, shift * 3600 + 5);
        }
    }
}

public class NotificationRewardTests : GameTest
{
    static GameObject Ui(string path, Transform root)
    {
        // Walks the slash path, reusing any child that exists and creating the missing ones as UI
        // objects.
        foreach (var name in path.Split('/'))
        {
            var child = root.Find(name);
            root = child != null ? child : MainMenuObjects.Ui(name, root).transform;
        }
        return root.gameObject;
    }

    // The "DailyRewardSuccess" prefab (blank here) that shows a gift.
    static DailyBonusSuccess RewardPopup()
    {
        // The popup is registered with StackManager, so it is shown by its name.
        var popup = MainMenuObjects.Screen("DailyRewardSuccess", StackManager.Instance.UICanvas);
        var success = popup.AddComponent<DailyBonusSuccess>();
        // The share buttons, panels and particle effects exist but stay hidden.
        foreach (var p in new[] { "MainContent/Bottom-Panel/btn-TW-share", "MainContent/Bottom-Panel/btn-share", "MainContent/Bottom-Panel-great", "MainContent/Content/Gold-Gems_particles/gold_coins", "MainContent/Content/Gold-Gems_particles/gold_gems" })
            Ui(p, popup.transform).SetActive(false);
        success.rewardImage = Ui("MainContent/Content/img-reward", popup.transform).AddComponent<Image>();
        success.powerCount = Ui("MainContent/Content/txt-count", popup.transform).AddComponent<Text>();
        success.contenttext = Ui("MainContent/Content/txt-content", popup.transform).AddComponent<Text>();
        return success;
    }

    static void LaunchReturningPlayer()
    {
        // The language and age popups are marked as done, so the launch goes straight to the main
        // menu.
        GamePlayUI.withCreator = UserProfile.isGetUserAgeFromPopup = false;
        PlayerPrefs.SetInt("systemLanguageOnLaunch", 1);
        PlayerPrefs.SetInt("systemLanguageOnLaunchPopup", 1);
        PlayerPrefs.SetInt("userage", 20);
        MainScene.isGameLoaded = false;
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainScene");
    }

    [Fact]
    public void APushWithAStripeGiftAddsItOnTheMainMenu()
    {
        IpAddressManager.Instance.gameUserType = IpAddressManager.GameUser.Live;
        LaunchReturningPlayer();
        // Waits until the scene is loaded and the OneSignal builder is initialized, so its open
        // delegate can be called.
        Assert.True(EngineHost.RunUntil(() => MainScene.isGameLoaded && OneSignal.Builder != null && OneSignal.Builder.initialized, 900));
        Assert.Equal("NA", PlayerPrefs.GetString("OneSignalUserId", "NA"));

        // the profile's reward images and the "DailyRewardSuccess" prefab (blank here)
        UserProfile.instance.rewardimageslist = ScriptableObject.CreateInstance<RewardImagesScriptable>();
        UserProfile.instance.rewardimageslist.rewardImages.Add(new RewardImageManager(GameRewardType.Horizontal_Stripe, Resources.Load<Sprite>("hstripe")));
        var success = RewardPopup();
        // The player starts with 3 horizontal stripes, so the gift must bring it to 4.
        UserProfile.instance.SetPowerCount((int)PowerType.Horizontal_Stripe, 3);

        // Opening a push whose extra data holds GummyStripeH gives one stripe and records the
        // notification ID.
        OneSignal.Builder.notificationOpenedDelegate(new OSNotificationOpenedResult
        {
            notification = new OSNotification { payload = new OSNotificationPayload { notificationID = "n-1", additionalData = new Dictionary<string, object> { ["GummyStripeH"] = "1" } } }
        });
        EngineHost.RunSeconds(5.5f);

        Assert.Equal("DailyRewardSuccess", StackManager.Instance.PeekScreen().name);
        Assert.Equal(GameRewardType.Horizontal_Stripe, success.rewards[0].Id);
        Assert.Equal(4, UserProfile.instance.GetPowerCount((int)PowerType.Horizontal_Stripe));
        Assert.Equal("n-1", OneSignalController.Instance.OneSignalNotificationId);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ComingBackAfterFifteenDaysGivesFifteenCoins()
    {
        LaunchReturningPlayer();
        Assert.True(EngineHost.RunUntil(() => MainScene.isGameLoaded, 900));
        var success = RewardPopup();
        EngineHost.RunSeconds(10);
        EngineHost.SetApplicationPaused(true);
        // While paused, the last day-change notification is set 16 days back, so the resume counts
        // a long absence.
        PlayerPrefs.SetString("DayChangeNotification", DateTime.Now.AddDays(-16).ToString());
        int coins = UserProfile.CurrencyBalance;

        EngineHost.SetApplicationPaused(false);
        EngineHost.RunSeconds(4);

        Assert.Equal("DailyRewardSuccess", StackManager.Instance.PeekScreen().name);
        Assert.Equal(GameRewardType.Coin, success.rewards[0].Id);
        // The absence gives 15 coins, and the local notification reward flag is cleared once it is
        // given.
        Assert.Equal(coins + 15, UserProfile.CurrencyBalance);
        Assert.False(GameUIController.Instance.isGetLocalnotificationReward);
        Assert.Empty(EngineHost.Exceptions);
    }
}
