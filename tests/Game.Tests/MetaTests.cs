/*
 * Tests the meta-game jobs: the daily bonus calendar, gift-level events, quests, episode treasure
 * chests, runtime episode downloads, the daily challenge, the map's level button and the life
 * refill screen. Each test seeds PlayerPrefs and a minimal profile or map through MetaScene, then
 * drives a controller singleton and lets the engine run. Server data comes from JSON table files
 * written under dataPath/aws/dynamodb and from level files under dataPath/aws/s3.
 * Constants.AWSSync is a static shared with later tests, so tests that turn it off set it back to
 * true at their end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using LannoLin.Controllers;

// J9: the 15-day daily bonus calendar, run by DayManager_DailyBonus when it wakes (game start) and on resume.
public class DailyBonusTests : GameTest
{
    /// <summary>
    /// Puts the last reward and the last opening daysAgo in the past, with the install 40 days
    /// back, the stored reward day set to day and server sync off.
    /// </summary>
    static void LastOpened(int daysAgo, int day)
    {
        MetaScene.Profile(10);
        Constants.AWSSync = false;
        // Both dates are kept as DateTime.ToString text in the current culture, the form the bonus
        // code is expected to parse back.
        string last = DateTime.Now.AddDays(-daysAgo).ToString();
        PlayerPrefs.SetString("lastRewardTakenDate", last);
        PlayerPrefs.SetString("LastOpenedDate", last);
        PlayerPrefs.SetString("InstalledDateString", DateTime.Now.AddDays(-40).ToString());
        PlayerPrefs.SetInt("currentRewardDay", day);
    }

    [Fact]
    public void TheNextDaysBonusIsGivenOnceThatDay()
    {
        LastOpened(1, 3);
        var bonus = DayManager_DailyBonus.Instance;
        Assert.True(bonus.isRewardAvailableForDay());
        // Opened yesterday on day 3, the bonus moves on by one to day 4.
        Assert.Equal(4, bonus.GetRewardDay());
        Assert.Equal(GameRewardType.Swap, bonus.GetRewardDetails().Find(o => o.day == 4).rewards[0].Id);

        bonus.OnRewardGiven();
        // A pause and resume makes the bonus check again; having just given the reward, it must
        // report none left for today.
        EngineHost.SetApplicationPaused(true);
        EngineHost.SetApplicationPaused(false);
        EngineHost.RunSeconds(1);

        Assert.False(bonus.isRewardAvailableForDay());
        Assert.Equal(4, PlayerPrefs.GetInt("currentRewardDay"));
        Assert.Equal(DateTime.Now.Date, Convert.ToDateTime(PlayerPrefs.GetString("lastRewardTakenDate")).Date);
        Assert.Equal(GameRewardType.Bomb, bonus.GetRewardDetails().Find(o => o.day == 8).rewards[0].Id);
        // The static sync switch is set back so later tests keep the server path.
        Constants.AWSSync = true;
    }

    /// <summary>
    /// Worked cases: one day after day 7 gives day 8; a three-day gap after day 5 starts over at
    /// day 1; one day after day 15 also starts over at day 1. Each case expects
    /// currentRewardSequence to read 2 (default 1).
    /// </summary>
    [Theory]
    [InlineData(1, 7, 8, 2)]
    [InlineData(3, 5, 1, 2)]
    [InlineData(1, 15, 1, 2)]
    public void TheDayMovesOnByOneAndStartsOverAfterAGapOrDay15(int daysAgo, int storedDay, int day, int sequence)
    {
        LastOpened(daysAgo, storedDay);
        var bonus = DayManager_DailyBonus.Instance;
        Assert.Equal(day, bonus.GetRewardDay());
        Assert.Equal(sequence, PlayerPrefs.GetInt("currentRewardSequence", 1));
        Constants.AWSSync = true;
    }

    [Fact]
    public void TheServersRewardsReplaceTheDaysRewardOnTheNextCheck()
    {
        LastOpened(1, 3);
        Constants.AWSSync = true;
        string tables = Path.Combine(dataPath, "aws", "dynamodb");
        Directory.CreateDirectory(tables);
        // The server table holds one row for day 4 with 3 gems, which must replace the default day
        // 4 reward.
        File.WriteAllText(Path.Combine(tables, "gp_daily_rewards_data.json"), "{\"HashKey\":\"Day\",\"Items\":[{\"Day\":{\"N\":\"4\"},\"Gems\":{\"N\":\"3\"}}]}");
        var bonus = DayManager_DailyBonus.Instance;
        // The fetched rows first land in PlayerPrefs as a flag and a packed string; the day's
        // reward list is not rebuilt yet.
        Assert.True(EngineHost.RunUntil(() => PlayerPrefs.GetInt("dailyBonusRewards_AWS_Updated") == 1, 120));
        Assert.Equal("4-5_3", PlayerPrefs.GetString("DailyBonusRewards_AWS"));

        // Only the check after the pause and resume applies the stored server rewards to day 4.
        EngineHost.SetApplicationPaused(true);
        EngineHost.SetApplicationPaused(false);
        EngineHost.RunSeconds(1);

        var reward = bonus.GetRewardDetails().Find(o => o.day == 4).rewards.Single();
        Assert.Equal((GameRewardType.Gems, 3), (reward.Id, reward.Value));
    }

    [Fact]
    public void AFraudUserGetsNoBonus()
    {
        LastOpened(1, 3);
        // A user typed FRAUD gets no reward even though the day has moved on.
        IpAddressManager.Instance.gameUserType = IpAddressManager.GameUser.FRAUD;
        Assert.False(DayManager_DailyBonus.Instance.isRewardAvailableForDay());
        Constants.AWSSync = true;
    }
}

// J12: a server gift event puts wood, silver and gold gift levels ahead of the player.
public class LevelGiftEventTests : GameTest
{
    /// <summary>
    /// The events table the gift controller reads; the test writes one event into it and later
    /// checks that the event's player count went up.
    /// </summary>
    string TableFile => Path.Combine(dataPath, "aws", "dynamodb", "gp_episode_level_event_details.json");

    [Fact]
    public void AServerEventPlacesThreeGiftLevelsAndItsGiftIsClaimed()
    {
        var profile = new GameObject("UserProfile").AddComponent<UserProfile>();
        EngineHost.RunSeconds(0.2f); // the profile is read; its loader starts the events 0.5 s later
        // Episodes 2 to 4 of 40 levels each are appended, giving the 160 levels set just after.
        for (int e = 2; e <= 4; e++) profile.AllEpisodeLastLevelDetails.Add(new EpisodeLevels(e, 40, e * 40));
        UserProfile.SetTotalLevel(160);
        UserProfile.SetLastUnlokedLevel(45);
        Constants.AWSSync = true;
        // Stored gift levels are cleared so the event is placed afresh.
        PlayerPrefs.SetString("GiftEventLevels", "");
        Directory.CreateDirectory(Path.GetDirectoryName(TableFile));
        string end = DateTime.UtcNow.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
        // The event's caps are offset ranges past the last unlocked level, one per gift, and
        // Rewards holds three ';'-separated groups: wood, silver, gold.
        File.WriteAllText(TableFile, "{\"HashKey\":\"Id\",\"Items\":[{\"Id\":{\"N\":\"7\"},\"StartDate\":{\"S\":\"2000-01-01 00:00:00\"},\"EndDate\":{\"S\":\"" + end +
            "\"},\"Level_CapLimit_1\":{\"S\":\"2_4\"},\"Level_CapLimit_2\":{\"S\":\"7_10\"},\"Level_CapLimit_3\":{\"S\":\"15_18\"},\"Rewards\":{\"S\":\"Bomb_1;Rainbow_1,OnFire_1;Bomb_2,MovesPlus_1,Hammer_1\"},\"TotalUsers\":{\"N\":\"3\"},\"UserLimit\":{\"N\":\"100\"}}]}");
        var gifts = LevelGiftEventController.Instance;

        Assert.True(EngineHost.RunUntil(() => gifts.lstLevelGiftDetails.Count == 3, 120));

        var levels = gifts.lstLevelGiftDetails;
        // Worked example: from level 45, the caps 2_4, 7_10 and 15_18 are expected to give 47–48,
        // 52–54 and 60–62, i.e. from the low offset up to one below the high one.
        Assert.InRange(levels[0].Level, 47, 48);
        Assert.InRange(levels[1].Level, 52, 54);
        Assert.InRange(levels[2].Level, 60, 62);
        Assert.Equal(new[] { LevelGiftEventController.GiftboxType.Wood, LevelGiftEventController.GiftboxType.Silver, LevelGiftEventController.GiftboxType.Gold }, levels.Select(o => o.GiftType));
        // The gold gift takes the third reward group, whose Bomb has value 2.
        Assert.Equal(2, levels[2].Rewards.Find(o => o.Id == GameRewardType.Bomb).Value);
        Assert.True(gifts.doShowStartScreen);
        // Joining the event raises TotalUsers in the table from 3 to 4.
        Assert.True(EngineHost.RunUntil(() => File.ReadAllText(TableFile).Contains("\"N\": \"4\""), 120), "the event counts one more player");

        var placed = levels.Select(o => o.Level).ToArray();
        int rainbows = profile.GetPowerCount((int)PowerType.Rainbow);
        // Finishing the silver level shows the reward screen; the claim adds the group's
        // Rainbow_1.
        gifts.CheckIfGiftLevelCompleted(placed[1]);
        Assert.True(gifts.doShowRewardScreen);
        gifts.ClaimLevelGift();

        Assert.Equal(rainbows + 1, profile.GetPowerCount((int)PowerType.Rainbow));
        Assert.Equal(2, gifts.lstLevelGiftDetails.Count);
        // The claimed slot is written as 0 in the comma list of stored gift levels, while the
        // other two levels stay in place.
        Assert.Equal(placed[0] + ",0," + placed[2], PlayerPrefs.GetString("GiftEventLevels"));
    }

    /// <summary>
    /// Worked cases: at level 40 no event is placed at all; at level 70 (episode 2 ends at 80) the
    /// gold gift at 85–87 would fall outside the episode, so none of the three is placed.
    /// </summary>
    [Theory]
    [InlineData(40)]
    [InlineData(70)]
    public void NoEventUpToLevel40NorWhenTheGoldGiftWouldLeaveTheEpisode(int lastLevel)
    {
        MetaScene.Profile(lastLevel);
        PlayerPrefs.SetString("GiftEventLevels", "");
        var gifts = LevelGiftEventController.Instance;
        // A completion time a day ahead keeps the event live, so only the level rules can keep it
        // out.
        gifts.GiftEventCompletionTime = DateTime.UtcNow.AddDays(1).ToString();

        gifts.AssignLevelGiftEvent("2_4", "7_10", "15_18", 1);

        Assert.Empty(gifts.lstLevelGiftDetails);
        Assert.Equal("", gifts.GiftEventLevels);
    }
}

// J11: quests read from QuestDetails.xml, their first-launch statuses by progress, and their counts.
public class QuestTests : GameTest
{
    [Fact]
    public void FirstLaunchSetsQuestsByProgressAndCountsAreKeptInTheXml()
    {
        // The profile sits at level 85 and gets twelve quests, each set to Deactive, with a count
        // of 100 and a Coin reward of 50.
        var profile = MetaScene.Profile(85);
        Constants.showQuest = true;
        profile.xdoc_QuestDetails = new XDocument(new XElement("QuestDetails", Enumerable.Range(1, 12).Select(id =>
            new XElement("Quest", new XAttribute("Id", id), new XAttribute("Count", 100), new XAttribute("Completed_Count", 0), new XAttribute("EpisodeNo", 1),
                new XAttribute("Status", "Deactive"), new XElement("Reward", new XAttribute("rewardtype", "Coin"), new XAttribute("rewardvalue", 50))))));

        profile.LoadQuestDetails();
        // Worked example: passing 4 with the level key sets the fifth quest's Completed_Count to
        // the unlocked level 85; passing 7 alone adds 1 to the eighth quest's count.
        profile.questDetails_completed_count(4, "LastUnlokedLevel");
        profile.questDetails_completed_count(7);

        var quests = UserProfile.QuestDetails;
        // On first launch, statuses are expected to follow the player's progress: the sixth quest
        // finished, the seventh active, the tenth still deactive.
        Assert.Equal(QuestStatus.Finished, quests[5].status);
        Assert.Equal(QuestStatus.Active, quests[6].status);
        Assert.Equal(QuestStatus.Deactive, quests[9].status);
        Assert.Equal(GameRewardType.Coin, quests[0].rewardData[0].Id);
        var xml = profile.xdoc_QuestDetails.Root.Elements("Quest").ToList();
        Assert.Equal("85", xml[4].Attribute("Completed_Count").Value);
        Assert.Equal("1", xml[7].Attribute("Completed_Count").Value);
        Assert.Equal("Active", xml[8].Attribute("Status").Value);
        Assert.Equal(1, PlayerPrefs.GetInt("QuestLaunchCount"));
        // The static quest switch is turned back off for later tests.
        Constants.showQuest = false;
    }
}

// J7: the map's treasure chest shows gold, silver or wood by the hours since the episode started.
public class TreasureTests : GameTest
{
    /// <summary>
    /// Worked cases: 10 hours since the episode started is inside 72, so gold; 100 is past 72 but
    /// inside 120, so silver; 130 is past both, so wood.
    /// </summary>
    [Theory]
    [InlineData(10, treasureType.gold)]
    [InlineData(100, treasureType.silver)]
    [InlineData(130, treasureType.wood)]
    public void TheChestIsGoldWithin72HoursSilverWithin120ThenWood(int hoursAgo, treasureType chest)
    {
        MetaScene.Profile(45);
        var map = MetaScene.EpisodeMap(2);
        // The episode start is kept as DateTime.ToBinary text.
        PlayerPrefs.SetString("Episode_2_StartTime", DateTime.Now.AddHours(-hoursAgo).ToBinary().ToString());

        var box = new GameObject("TreasureBox");
        // The box stays inactive until its chest children and fields are set, so its start-up code
        // finds them all.
        box.SetActive(false);
        foreach (string name in new[] { "Gold", "Silver", "Wood" })
            MetaScene.Child("btn-Claim", MetaScene.Child(name, box.transform));
        var treasure = box.AddComponent<EpisodeTreasureDetails>();
        treasure.Gold_TimerBadge = new GameObject("Gold_TimerBadge").transform;
        treasure.Silver_TimerBadge = new GameObject("Silver_TimerBadge").transform;
        treasure.Gold_TimerText = new GameObject("Timer").AddComponent<Text>();
        treasure.Gold_TimerText.transform.SetParent(treasure.Gold_TimerBadge);
        treasure.Silver_TimerText = new GameObject("Timer").AddComponent<Text>();
        treasure.Silver_TimerText.transform.SetParent(treasure.Silver_TimerBadge);
        treasure.AllRewardsForEpisodes = ScriptableObject.CreateInstance<EpisodeCompleteReward>();
        treasure.AllRewardsForEpisodes.RewardData.Add(new EpisodeCompleteRewardData(2, new List<RewardTimerDetails> {
            new RewardTimerDetails(0, treasureType.gold, new List<RewardDetails>()),
            new RewardTimerDetails(0, treasureType.silver, new List<RewardDetails>()),
            new RewardTimerDetails(0, treasureType.wood, new List<RewardDetails>()) }));
        box.SetActive(true);

        Assert.Equal(chest, treasure.CurrentRewardType);
        // The active child is found by the enum name with its first letter upper-cased, e.g. gold
        // becomes "Gold".
        Assert.True(box.transform.Find(chest.ToString().Substring(0, 1).ToUpper() + chest.ToString().Substring(1)).gameObject.activeSelf);
        // The hour limits 72 and 120 are expected in PlayerPrefs even though every reward entry
        // here has 0 hours.
        Assert.Equal(72, PlayerPrefs.GetInt("Episode_2_UnlockRewards_Gold"));
        Assert.Equal(120, PlayerPrefs.GetInt("Episode_2_UnlockRewards_Silver"));
    }
}

// J8: a server episode update (gp_episodeupdate) makes the game fetch the new episode's files from S3 and add the episode.
public class EpisodeUpdateTests : GameTest
{
    [Fact]
    public void ANewServerEpisodeIsDownloadedFromS3AndAddedToTheMap()
    {
        var profile = new GameObject("UserProfile").AddComponent<UserProfile>();
        MainScene.isGameLoaded = true;
        Constants.AWSSync = true;
        var updates = UpdateManager.Instance;
        // One step lets the profile and update manager start before the episode count and total
        // levels are read.
        EngineHost.Step();
        // The new episode follows the static ones, and its levels follow the current total.
        int episode = profile.staticEpisodes + 1, last = UserProfile.TotalLevels;
        string tables = Path.Combine(dataPath, "aws", "dynamodb"), folder = Path.Combine(dataPath, "aws", "s3", "game-content-bucket-test", "runtime-episodes", "episode-" + episode + "-xmls");
        Directory.CreateDirectory(tables);
        Directory.CreateDirectory(folder);
        // The row must match the profile's app version and platform, and it raises the total by 40
        // levels.
        File.WriteAllText(Path.Combine(tables, "gp_episodeupdate.json"), "{\"Items\":[{\"AppVersion\":{\"S\":\"" + profile.AppVersion + "\"},\"Platform\":{\"S\":\"" + profile.PlatForm + "\"},\"TotalLevels\":{\"N\":\"" + (last + 40) + "\"}}]}");
        // Each of the 40 new levels gets a level file in the episode's folder.
        for (int level = last + 1; level <= last + 40; level++) File.WriteAllText(Path.Combine(folder, "Level-" + level + ".xml"), "<Puzzle/>");
        File.WriteAllText(Path.Combine(folder, "Episode-" + episode + ".xml"), "<Episode><TotalLevels value=\"40\"/><EpisodeNumber value=\"" + episode + "\"/><EpisodeName value=\"Meadow\"/>" +
            "<UnlockReward><RewardDetails hours=\"48\" type=\"gold\"><Reward id=\"5\" value=\"10\"/></RewardDetails><RewardDetails hours=\"24\" type=\"silver\"><Reward id=\"0\" value=\"200\"/></RewardDetails>" +
            "<RewardDetails hours=\"0\" type=\"wood\"><Reward id=\"0\" value=\"50\"/></RewardDetails></UnlockReward><LevelSymbols/><LoadingTip><Tip id=\"3\" levels=\"" + (last + 1) + "," + (last + 2) + "\"/></LoadingTip>" +
            "<LevelDifficulties/><Frequencies><RateButton value=\"0\"/><RatePopup value=\"" + (last + 5) + "\"/><FbLogin value=\"0\"/></Frequencies></Episode>");

        // Starting the sync makes the game see the higher total, fetch the episode's files and add
        // the episode.
        DataBaseManager.Instance.CheckForUnlockedLevelAndEpsiodeSync();
        Assert.True(EngineHost.RunUntil(() => UserProfile.TotalLevels == last + 40, 600));

        Assert.Equal(episode, profile.InGameEpisodes);
        Assert.Equal(1, PlayerPrefs.GetInt("RuntimeEpisode_" + episode + "_xmlDownloaded"));
        Assert.Equal(last + 40, PlayerPrefs.GetInt("LevelUpdateForVersion_" + profile.AppVersion));
        var chests = updates.RuntimeEpisodeRewardData.Find(o => o.episodeID == episode).rewardDetails;
        Assert.Equal(72, chests.Find(o => o.rewardType == treasureType.silver).hours);
        // The loading tip lists two levels, last+1 and last+2, so two hint entries are expected.
        Assert.Equal(2, updates.LevelHintDetails.Count);
        Assert.NotNull(profile.CheckIfLevelExists("Level-" + (last + 40), XMLParser.PersistantDirectory.Episodelevels.ToString()));
        MainScene.isGameLoaded = false;
    }
}

// J10: the daily challenge ("fairy"/cage mode) picks one level a server day among those not played yet.
public class DailyChallengeTests : GameApiTest
{
    [Fact]
    public void ANewServerDayPicksAnUnplayedLevelAndRewardsOfItsDifficulty()
    {
        // Serves a 60-second slot and maps game-api.example to the local port, so the user-type
        // check can complete.
        Serve(60, "game-api.example");
        MetaScene.Profile(20);
        IpAddressManager.Instance.CheckForAllUser();
        Assert.True(EngineHost.RunUntil(() => IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live, 600));
        // A save time of yesterday makes the challenge see a new day.
        PlayerPrefs.SetString("Dailyreward_savedtime", DateTime.Now.AddDays(-1).ToBinary().ToString());
        // Levels 1 and 12 count as already played.
        PlayerPrefs.SetString("Dailyreward_AlreadyPlayedLevels", "1_12");
        var go = new GameObject("DailyRewardManager");
        // The manager stays inactive until its difficulty and reward lists are filled.
        go.SetActive(false);
        var challenge = go.AddComponent<DailyRewardManager>();
        // Of the levels listed, 13 is the only one not yet played, so it is the expected pick, and
        // Hard sets its rewards.
        challenge.levelDifficultyDetails.Add(new LevelDifficultiesData("12,13", LevelDifficulty.Hard));
        challenge.levelDifficultyDetails.Add(new LevelDifficultiesData("1", LevelDifficulty.Easy));
        challenge.CageModeAllRewards.Add(new FairyModeRewardsData { Difficulty = LevelDifficulty.Easy, Coin = 10, CoinVariation = 5 });
        challenge.CageModeAllRewards.Add(new FairyModeRewardsData { Difficulty = LevelDifficulty.Hard, Coin = 300, CoinVariation = 50, Hammer = 1 });
        string table = Path.Combine(dataPath, "aws", "dynamodb", "gp_fairy_mode_rewards.json");
        Directory.CreateDirectory(Path.GetDirectoryName(table));
        // The server's Hard row (500 coins, 2 hammers) must replace the local Hard rewards of 300
        // coins and 1 hammer.
        File.WriteAllText(table, "{\"HashKey\":\"Difficulty\",\"RangeKey\":\"SequenceId\",\"Items\":[{\"Difficulty\":{\"S\":\"Hard\"},\"SequenceId\":{\"N\":\"2\"},\"Coin\":{\"N\":\"500\"},\"CoinVariation\":{\"N\":\"1\"},\"Hammer\":{\"N\":\"2\"}}]}");

        go.SetActive(true);
        EngineHost.RunSeconds(1);

        Assert.True(challenge.isDayChanged());
        Assert.Equal(13, challenge.getSelectedLevel());
        // The picked level is appended to the played list with an underscore.
        Assert.Equal("1_12_13", PlayerPrefs.GetString("Dailyreward_AlreadyPlayedLevels"));
        Assert.Equal(DateTime.Now.DayOfYear, PlayerPrefs.GetInt("Dailyreward_currentRewardDayOfyear"));
        var rewards = challenge.GetRewardsForCurrentDay(false);
        Assert.Equal(2, rewards.Hammer);
        Assert.Equal(500, rewards.Coin);
    }

    [Theory]
    [InlineData(true, "DailyRewardIntro")]
    [InlineData(false, null)]
    public void TheMapsButtonOpensTheIntroOnlyWhileADayLevelWaits(bool waiting, string screen)
    {
        MetaScene.Profile(20);
        // When waiting is true, a day level is marked as pending before the button is tapped.
        if (waiting) DailyRewardManager.Instance.ShowCageModeForFirstTime(true);
        InputController.Instance.EnableInput();
        var go = new GameObject("EpisodeScreen");
        go.SetActive(false);

        go.AddComponent<EpisodeScreen>().OnDailyRewardButtonTap();
        EngineHost.RunSeconds(1);

        // With no day level pending, no screen is pushed, so the peeked name is null.
        Assert.Equal(screen, StackManager.Instance.PeekScreen()?.name);
    }
}

// J6: a level button on the episode map opens the boost screen for that level while lives last, else the life screen.
public class EpisodeMapTests : GameTest
{
    /// <summary>
    /// Worked cases: with 3 lives, the "Level-5" button on episode 2's map opens the boost screen
    /// for level 40 + 5 = 45; with 0 lives it opens the life screen and the current level stays 0.
    /// </summary>
    [Theory]
    [InlineData(3, "BoostScreen", 45)]
    [InlineData(0, "Life-Refill", 0)]
    public void ALevelButtonOpensTheBoostScreenWhileLivesLast(int lives, string screen, int level)
    {
        MetaScene.Profile(50);
        MetaScene.EpisodeMap(2);
        // Facebook is turned off before the tap.
        Constants.isFacebookAvaiable = false;
        UserProfile.SetCurrentLevel(0);
        PlayerPrefs.SetInt("StoredLivesCount", lives);
        // A refill time of now means Init refills nothing, so the stored count is what the button
        // sees.
        PlayerPrefs.SetString("LastLifeRefillTime", DateTime.Now.ToBinary().ToString());
        LifeController.Instance.Init();
        InputController.Instance.EnableInput();
        var go = new GameObject("EpisodeScreen");
        go.SetActive(false);

        go.AddComponent<EpisodeScreen>().OnLevelButtonPressed(MetaScene.Child("Level-5", null));

        Assert.Equal(screen, StackManager.Instance.PeekScreen().name);
        Assert.Equal(level, UserProfile.CurrentLevel);
    }
}

// J13: the life screen refills all lives for 15 gems (the server sync off: Constants.AWSSync false).
public class LifeScreenTests : GameTest
{
    [Fact]
    public void RefillingForGemsFillsTheLivesAndChargesTheLevel()
    {
        var profile = new GameObject("UserProfile").AddComponent<UserProfile>();
        // Two frames let the profile load its data before its balances and level data are read.
        EngineHost.RunFrames(2);
        Constants.AWSSync = false;
        UserProfile.SetCurrentLevel(1);
        // Twenty free gems cover the 15-gem refill.
        UserProfile.AddGems(20, false, "Free");
        // The gem balance and level 1's LifeRefillCoins are taken before the refill, so the
        // expected changes can be checked against them.
        int gems = UserProfile.GemsBalance, charged = profile.GetLevelData(1).LifeRefillCoins;
        PlayerPrefs.SetInt("StoredLivesCount", 0);
        PlayerPrefs.SetString("LastLifeRefillTime", DateTime.Now.ToBinary().ToString());
        LifeController.Instance.Init();
        InputController.Instance.EnableInput();

        var go = new GameObject("Life-Refill-Zero");
        go.SetActive(false);
        var screen = go.AddComponent<LifeScreen>();
        var hearts = MetaScene.Child("Image-Hearts", MetaScene.Child("Content", MetaScene.Child("MainContent", go.transform)));
        for (int i = 0; i < 5; i++) MetaScene.Child("Heart", hearts);
        var buttons = MetaScene.Child("Buttons", go.transform);
        buttons.gameObject.AddComponent<VerticalLayoutGroup>();
        screen.btnReload = MetaScene.Child("btn-Reload", buttons).gameObject;
        screen.btnAskFriends = MetaScene.Child("btn-AskFriends", buttons).gameObject;
        screen.lifeRefillInstruction = MetaScene.Child("txt-Refill", go.transform).gameObject;
        go.SetActive(true);
        // The screen is pushed onto the stack and run for a second before the reload button is
        // clicked.
        StackManager.Instance.PushScreen(go);
        EngineHost.RunSeconds(1);

        screen.OnReloadClick(screen.btnReload.AddComponent<Button>());
        EngineHost.RunSeconds(1);

        Assert.Equal(5, LifeController.Instance.livesCount);
        Assert.Equal(gems - 15, UserProfile.GemsBalance);
        // The gems spent are also added to level 1's LifeRefillCoins.
        Assert.Equal(charged + 15, profile.GetLevelData(1).LifeRefillCoins);
        Constants.AWSSync = true;
    }
}
