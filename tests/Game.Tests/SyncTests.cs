using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// J21: the profile and level data saved to the AWS replacement (tables under GAME_DATA_PATH/aws) and read back.
// Offline, IpAddressManager leaves the user type None and the game skips every sync; the tests set the type that the
// server check sets on the test network (Local), through the game's own field.
public class SyncTests : GameTest
{
    // A player who gave an age over 13 and saw the language prompt on an earlier launch: the boot starts analytics and,
    // 5 s later, Facebook, whose init (not logged in) asks DataBaseManager for the profile.
    static void ToMainMenuOnTestNetwork()
    {
        IpAddressManager.Instance.gameUserType = IpAddressManager.GameUser.Local;
        PlayerPrefs.SetInt("userage", 20);
        PlayerPrefs.SetInt("systemLanguageOnLaunch", 1);
        PlayerPrefs.SetInt("systemLanguageOnLaunchPopup", 1);
        Boot.ToMainMenu();
    }

    // A first install on the test network, at the main menu once its first sync has fetched a Cognito identity.
    static void ToMainMenuWithAnIdentity()
    {
        UserProfile.uniqueId = string.Empty;
        ToMainMenuOnTestNetwork();
        Assert.True(EngineHost.RunUntil(() => !string.IsNullOrEmpty(UserProfile.uniqueId), 900), "a Cognito identity is fetched");
        EngineHost.RunSeconds(2);
    }

    // First install: the first sync gets an identity and inserts the profile; then level 1 is won (1200, 2 stars),
    // level 2 unlocked and 300 coins earned, saved as GameProcess saves a win.
    static string PlayFirstInstall()
    {
        ToMainMenuWithAnIdentity();
        var level = UserProfile.instance.GetLevelData(1);
        level.LevelScore = 1200; level.LevelStar = 2;
        UserProfile.instance.UpdateLevelData(level, true, false);
        UserProfile.AddCurrency(300, false, "Free");
        UserProfile.SetLastUnlokedLevel(2);
        UserProfile.instance.CreatenodeWithDefaultValue(2);
        DataBaseManager.Instance.UpdateUserLevelData(level);
        DataBaseManager.Instance.UpdateUserProfileData();
        EngineHost.RunSeconds(2);
        Assert.Empty(EngineHost.Exceptions);
        return UserProfile.uniqueId;
    }

    // A fresh install on the same identity: local files and prefs gone, the AWS tables kept.
    void FreshInstall()
    {
        EngineHost.Reset();
        Directory.Delete(Path.Combine(dataPath, "persistent"), true);
        File.Delete(Path.Combine(dataPath, "PlayerPrefs.json"));
        UserProfile.uniqueId = string.Empty;
        Program.Configure();
        ToMainMenuOnTestNetwork();
        Assert.Equal(1, UserProfile.LastUnlokedLevel);
    }

    [Fact]
    public void ProgressSavedToAwsIsReadBackOnAFreshInstall()
    {
        string id = PlayFirstInstall();
        FreshInstall();
        Assert.True(EngineHost.RunUntil(() => UserProfile.LastUnlokedLevel == 2, 900), "the server profile is read back");
        EngineHost.RunSeconds(3);
        Assert.Equal(id, UserProfile.uniqueId);
        Assert.Equal(300, UserProfile.CurrencyBalance);
        Assert.Equal(1200, UserProfile.instance.GetLevelData(1).LevelScore);
        Assert.Equal(2, UserProfile.instance.GetLevelData(1).LevelStar);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SyncKeepsALocalScoreThatBeatsTheServer()
    {
        PlayFirstInstall();
        FreshInstall();
        var level = UserProfile.instance.GetLevelData(1);
        level.LevelScore = 1500; level.LevelStar = 3;
        UserProfile.instance.UpdateLevelData(level, true, false);
        Assert.True(EngineHost.RunUntil(() => UserProfile.LastUnlokedLevel == 2, 900), "the sync runs");
        EngineHost.RunSeconds(3);
        Assert.Equal(1500, UserProfile.instance.GetLevelData(1).LevelScore);
        Assert.Equal(3, UserProfile.instance.GetLevelData(1).LevelStar);
        Assert.Empty(EngineHost.Exceptions);
    }

    // A profile update for an id the server holds no profile for inserts the profile, and its caller hears the outcome.
    [Fact]
    public void AnUpdateOfAProfileNotSavedYetInsertsItAndAnswersTheCaller()
    {
        ToMainMenuWithAnIdentity();
        UserProfile.uniqueId = "eu-west-1:new-player";
        DataBaseManager.RequestStatus? answer = null;

        DataBaseManager.Instance.UpdateUserProfileData(false, status => answer = status);

        Assert.True(EngineHost.RunUntil(() => answer != null, 300), "the caller is answered");
        Assert.Equal(DataBaseManager.RequestStatus.Success, answer);
        Assert.Empty(EngineHost.Exceptions);
    }

    // J7's episode reward claimed with the server slower than the threshold: the threshold takes the gems back, and the
    // server's late confirmation gives them again as it records the reward.
    [Fact]
    public void AnEpisodeRewardConfirmedAfterTheThresholdKeepsItsGems()
    {
        ToMainMenuWithAnIdentity();
        MetaScene.EpisodeMap(2);
        var screen = new GameObject("EpisodeComplete");
        screen.SetActive(false);
        var buttons = MetaScene.Child("Bottom-Panel", MetaScene.Child("MainContent", screen.transform));
        foreach (string name in new[] { "btn-claim", "btn-TW", "btn-FB", "btn-great" }) MetaScene.Child(name, buttons);
        var collect = screen.AddComponent<EpisodeRewardsCollect>();
        collect.TreasureImgContainer = MetaScene.Child("TreasureImg", screen.transform);
        foreach (string name in new[] { "reward-gold", "reward-silver", "reward-wood" }) MetaScene.Child(name, collect.TreasureImgContainer);
        collect.RewardDataToDisplay = new RewardTimerDetails(0, treasureType.gold, new List<RewardDetails> { new RewardDetails(GameRewardType.Gems, 10) });
        var popup = new GameObject("CommonPopup");  // the message that the threshold shows (a blank prefab here)
        popup.SetActive(false);
        var message = popup.AddComponent<CommonPopup>();
        message.txtTitle = MetaScene.Child("txtTitle", popup.transform).gameObject.AddComponent<UnityEngine.UI.Text>();
        message.txtContent = MetaScene.Child("txtContent", popup.transform).gameObject.AddComponent<UnityEngine.UI.Text>();
        Resources.TestSetPrefab("CommonPopup", popup);
        int gems = UserProfile.GemsBalance;

        collect.ClaimbuttonClick();
        typeof(EpisodeRewardsCollect).GetMethod("StartThresholdTimerForDeductGems", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(collect, null);
        Assert.Equal(gems, UserProfile.GemsBalance);
        EngineHost.RunSeconds(2);

        Assert.Equal(1, PlayerPrefs.GetInt("EpisdoeCompleteReward_2"));
        Assert.Equal(gems + 10, UserProfile.GemsBalance);
        Assert.Empty(EngineHost.Exceptions);
    }
}
