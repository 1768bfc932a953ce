using System;
using System.Collections.Generic;
using System.IO;
using Amazon.DynamoDBv2.Model;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

public class SessionTests : GameTest
{
    const string Format = "yyyy-MM-dd HH':'mm':'ss";

    // Rows of the remote configuration table gp_constants (ConstantName -> ConstantValue), as the server would hold them.
    void SeedConstants(params (string name, string value)[] rows)
    {
        string dir = Path.Combine(dataPath, "aws", "dynamodb");
        Directory.CreateDirectory(dir);
        var items = new List<object>();
        foreach (var (name, value) in rows) items.Add(new { ConstantName = new { S = name }, ConstantValue = new { S = value } });
        File.WriteAllText(Path.Combine(dir, "gp_constants.json"), Newtonsoft.Json.JsonConvert.SerializeObject(new { HashKey = "ConstantName", Items = items }));
    }

    [Fact]
    public void RemoteConfigurationIsReadAtStartAndANewerVersionIsOffered()
    {
        Constants.AWSSync = true;
        SeedConstants(("Google_Update_Version", "1.2.0"), ("Session_Duration", "3"), ("Star_2_Reward_Range", "10-20"), ("Check_Level_Difficulty", "0"));
        var canvas = MainMenuObjects.Build();
        var update = MainMenuObjects.Screen("GameUpdateScreen", canvas).AddComponent<GameUpdateScreen>();
        EngineHost.RunFrames(5);

        Assert.Equal(1, PlayerPrefs.GetInt("UpdateAvailable"));
        Assert.Equal("1.2.0", PlayerPrefs.GetString("AvailableAppVersion"));
        Assert.Equal(3, PlayerPrefs.GetInt("SessionDuration"));
        Assert.Equal("10-20", PlayerPrefs.GetString("Star_2_Reward_Range"));
        Assert.Equal(0, PlayerPrefs.GetInt("Check_Level_Difficulty", 1));
        Assert.True(UserProfile.instance.doShowUpdateScreen);

        UserProfile.instance.ShowGameUpdateScreen();
        Assert.False(UserProfile.instance.doShowUpdateScreen);
        EngineHost.RunSeconds(1.1f);
        update.OnUpdatePressed(update.transform);
        EngineHost.RunSeconds(1);

        Assert.Equal(2, PlayerPrefs.GetInt("UpdateAvailable"));
        Assert.Equal(UserProfile.instance.RateUsURL, Assert.Single(EngineHost.OpenedUrls));
        Assert.False(update.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    static Dictionary<string, AttributeValue> Row(string name, string value) =>
        new Dictionary<string, AttributeValue> { ["ConstantName"] = new AttributeValue { S = name }, ["ConstantValue"] = new AttributeValue { S = value } };

    [Fact]
    public void OnlyAHigherVersionThanTheApps115IsOfferedAndItIsForgottenOnceInstalled()
    {
        MainMenuObjects.Build();
        Assert.Equal("1.1.5", UserProfile.instance.AppVersion);
        foreach (var (version, offered) in new[] { ("1.1.5", false), ("1.1", false), ("1.0.9", false), ("1.1.6", true), ("1.2", true), ("2", true), ("1.1.10", true) })
        {
            PlayerPrefs.SetInt("UpdateAvailable", 0);
            DataBaseManager.Instance.FillGPConstantsData(Row("Google_Update_Version", version));
            Assert.True(offered == (PlayerPrefs.GetInt("UpdateAvailable") == 1), version);
        }
        // the app is the Google Play build: another store's newer version is not offered
        PlayerPrefs.SetInt("UpdateAvailable", 0);
        foreach (var store in new[] { "Amazon", "Samsung", "IOS" })
            DataBaseManager.Instance.FillGPConstantsData(Row(store + "_Update_Version", "2"));
        Assert.Equal(0, PlayerPrefs.GetInt("UpdateAvailable"));

        PlayerPrefs.SetString("AvailableAppVersion", "1.1.5");
        PlayerPrefs.SetInt("UpdateAvailable", 1);
        EngineHost.Reset();
        Program.Configure();
        MainMenuObjects.Build();
        Assert.Equal(0, PlayerPrefs.GetInt("UpdateAvailable"));
    }

    // The game as launched: profile, session manager (its session opens 1.5 s after start).
    static void Launch()
    {
        MainMenuObjects.Build();
        var sessions = SessionManager.Instance;
        EngineHost.RunSeconds(2);
    }

    static void Relaunch()
    {
        EngineHost.Reset();
        Program.Configure();
        Launch();
    }

    [Fact]
    public void ASessionIsClosedOnTheNextLaunchWithItsDurationAndTheTimeAway()
    {
        Constants.isAgeAbove13 = false;
        Constants.AWSSync = true;
        PlayerPrefs.SetString("UserUniqueId", "us-west-2:5f0c2a1e-0000-4000-8000-00000000c0de");
        Launch();
        Assert.Equal(1, PlayerPrefs.GetInt("SessionCount"));
        FlurryController.Instance.LogFlurryScreen("Main_Screen");
        FlurryController.Instance.LogFlurryScreen("Settings_Screen");
        EngineHost.RunFrames(3);
        Assert.Equal("Main_Screen,Settings_Screen", UserProfile.instance.GetSessionData(1).ScreenFlow);
        string uploaded = File.ReadAllText(Path.Combine(dataPath, "aws", "dynamodb", "gp_session_data.json"));
        Assert.Contains("Main_Screen,Settings_Screen", uploaded);
        Assert.Contains(UserProfile.uniqueId, uploaded);

        // played ten minutes, left two hours ago
        var now = DateTime.Now;
        var first = UserProfile.instance.GetSessionData(1);
        first.StartTime = now.AddMinutes(-130).ToString(Format);
        UserProfile.instance.SetSessionData(first);
        EngineHost.SetApplicationPaused(true);
        PlayerPrefs.SetString("LastActiveTime", now.AddMinutes(-120).ToString(Format));
        PlayerPrefs.Save();

        Relaunch();

        Assert.Equal(2, PlayerPrefs.GetInt("SessionCount"));
        first = UserProfile.instance.GetSessionData(1);
        Assert.Equal("00:10:00", first.SessionDuration);
        Assert.Equal(now.AddMinutes(-120).ToString(Format), first.CompTime);
        Assert.Equal(0, first.TimeChanged);
        Assert.StartsWith("02:00:0", UserProfile.instance.GetSessionData(2).InterSessionTime);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AClockSetBackMarksTheSessionAndLeavesItOutOfThePlayingTime()
    {
        Constants.isAgeAbove13 = false;
        Launch();
        var first = UserProfile.instance.GetSessionData(1);
        PlayerPrefs.SetString("LastActiveTime", DateTime.Parse(first.StartTime).AddHours(-1).ToString(Format));
        PlayerPrefs.Save();

        Relaunch();

        Assert.Equal(1, UserProfile.instance.GetSessionData(1).TimeChanged);
        Assert.StartsWith("00:00:0", UserProfile.instance.GetTotalSessionDuration());
    }

    [Fact]
    public void ResumingAfterTheSessionDurationOpensANewSessionAndAShortBreakDoesNot()
    {
        Constants.isAgeAbove13 = false;
        PlayerPrefs.SetInt("SessionDuration", 1);
        Launch();
        EngineHost.SetApplicationPaused(true);
        EngineHost.Step(30f);
        EngineHost.SetApplicationPaused(false);
        Assert.Equal(1, SessionManager.Instance.SessionCount);

        EngineHost.SetApplicationPaused(true);
        EngineHost.Step(61f);
        EngineHost.SetApplicationPaused(false);
        Assert.Equal(2, SessionManager.Instance.SessionCount);
        Assert.NotNull(UserProfile.instance.GetSessionData(2));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PlayersAreSegmentedByTheirSessionsInTheLastEightDays()
    {
        Constants.isAgeAbove13 = true;
        Constants.isGameAnalyticsEnable = true;
        GameAnalyticsSDK.GameAnalytics.Events.Clear();
        PlayerPrefs.SetInt("GAUserSessionCount", 13);
        PlayerPrefs.SetString("GAUserStartDate", DateTime.Now.AddDays(-3).ToString());
        Launch();
        Assert.Contains("SetCustomDimension02|Highly_Engaged", GameAnalyticsSDK.GameAnalytics.Events);
        Assert.Equal(14, PlayerPrefs.GetInt("GAUserSessionCount"));

        GameAnalyticsSDK.GameAnalytics.Events.Clear();
        PlayerPrefs.SetInt("GAUserSessionCount", 5);
        PlayerPrefs.SetString("GAUserStartDate", DateTime.Now.AddDays(-9).ToString());
        PlayerPrefs.Save();
        Relaunch();
        Assert.Contains("SetCustomDimension02|Moderatly_Engaged", GameAnalyticsSDK.GameAnalytics.Events);
        Assert.Equal(0, PlayerPrefs.GetInt("GAUserSessionCount"));
        Assert.Empty(EngineHost.Exceptions);
        Constants.isGameAnalyticsEnable = false;
    }

    [Fact]
    public void PlayersReachingTheSecondEpisodeAreTypedOnceByTheirRetriesInTheFirst()
    {
        MainMenuObjects.Build();
        EngineHost.RunSeconds(1);
        var profile = UserProfile.instance;
        if (profile.AllEpisodeLastLevelDetails.Count < 2) profile.AllEpisodeLastLevelDetails.Add(new EpisodeLevels(2, 40, 80));
        for (int n = 1; n <= 41; n++) if (profile.GetLevelData(n) == null) profile.CreatenodeWithDefaultValue(n);
        UserProfile.SetLastUnlokedLevel(41);
        foreach (var (retries, type) in new[] { (20, UserProfile.UserType.Expert), (21, UserProfile.UserType.Good), (34, UserProfile.UserType.Good), (50, UserProfile.UserType.Average), (51, UserProfile.UserType.Poor) })
        {
            PlayerPrefs.SetInt("CurrentUserType", 4);
            UserProfile.LevelDetails.ForEach(l => l.TotalLevelRetry = 0);
            profile.GetLevelData(7).TotalLevelRetry = retries - 1;
            profile.GetLevelData(41).TotalLevelRetry = 100;
            profile.GetLevelData(40).TotalLevelRetry = 1;
            profile.UpdateCurrentUserType();
            Assert.Equal(type, profile.currentUserType);
        }

        profile.GetLevelData(7).TotalLevelRetry = 0;
        profile.UpdateCurrentUserType();
        Assert.Equal(UserProfile.UserType.Poor, profile.currentUserType);
    }
}
