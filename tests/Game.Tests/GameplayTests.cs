using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LannoLin.Controllers;
using Xunit;

public class GameplayTests : GameTest
{
    // The finger on a cell of the board: the screen point (one to one with the world in the engine stand-in) of its block.
    static Vector2 Touch(int r, int c)
    {
        Vector3 p = GamePlay.instance._BlockList[r][c]._Block.position;
        Input.mousePosition = new Vector3(p.x, p.y, 0f);
        return new Vector2(p.x, p.y);
    }

    static void Drag(IList<(int r, int c)> cells)
    {
        IT_Gesture.OnTouchDown(Touch(cells[0].r, cells[0].c));
        for (int i = 1; i < cells.Count; i++) IT_Gesture.OnDragging(new DragInfo(Touch(cells[i].r, cells[i].c)));
        IT_Gesture.OnTouchUp(Touch(cells[cells.Count - 1].r, cells[cells.Count - 1].c));
    }

    // The longest chain of plain candies of one colour, neighbours including diagonals.
    static List<(int r, int c)> LongestChain(int max)
    {
        var list = GamePlay.instance._BlockList;
        List<(int, int)> best = new List<(int, int)>();
        var path = new List<(int r, int c)>();
        void Walk(int r, int c, string name)
        {
            path.Add((r, c));
            if (path.Count > best.Count) best = new List<(int, int)>(path);
            if (path.Count < max)
                for (int dr = -1; dr <= 1; dr++)
                    for (int dc = -1; dc <= 1; dc++)
                    {
                        int nr = r + dr, nc = c + dc;
                        if (nr < 0 || nc < 0 || nr >= list.Count || nc >= list[nr].Count || path.Contains((nr, nc))) continue;
                        var candy = list[nr][nc]._Candy;
                        if (candy != null && candy.tag == "0" && candy.name == name) Walk(nr, nc, name);
                    }
            path.RemoveAt(path.Count - 1);
        }
        for (int r = 0; r < list.Count; r++)
            for (int c = 0; c < list[r].Count; c++)
            {
                var candy = list[r][c]._Candy;
                if (candy != null && candy.tag == "0") Walk(r, c, candy.name);
            }
        return best;
    }

    void Start(int level)
    {
        GamePlayScreen.BuildScene();
        EngineHost.Step();
        if (UserProfile.instance.GetLevelData(level) == null)
        {
            UserProfile.instance.UpdateLevelData(new LevelData { LevelNo = level });  // the player has reached this level
            UserProfile.SetLastUnlokedLevel(level);
        }
        GamePlayScreen.Build();
        GamePlayScreen.StartLevel(level);
        EngineHost.RunSeconds(1.2f);
        GamePlayScreen.ShowObjectivePopup();
        Assert.True(EngineHost.RunUntil(() => InputController.canInput && GamePlayUI.instance.isGameLoadedSuccessfully, 600));
    }

    void PlayUntilTheEnd(int maxChain)
    {
        for (int i = 0; i < 40 && !GamePlay.instance.gameComplete && !GamePlay.instance.gameOver; i++)
        {
            Drag(LongestChain(maxChain));
            EngineHost.RunUntil(() => InputController.canInput || GamePlay.instance.gameComplete || GamePlay.instance.gameOver, 1200);
            EngineHost.RunSeconds(0.5f);
        }
    }

    static List<(int r, int c)> Cells(string cells) =>
        cells.Split(';').Select(p => p.Split(',')).Select(p => (int.Parse(p[0]), int.Parse(p[1]))).ToList();

    [Fact]
    public void DraggedChainsScoreUntilTheTargetAndTheResultIsKeptInTheProfile()
    {
        Constants.showHelp = false;
        Start(4);
        Assert.Equal(12, GamePlayUI.instance.moveCount);

        PlayUntilTheEnd(4);

        var gp = GamePlay.instance;
        Assert.True(gp.gameComplete && !gp.gameOver);
        Assert.InRange(GamePlayUI.instance.moveCount, 1, 11);
        Assert.True(EngineHost.RunUntil(() => UserProfile.instance.GetLevelData(4)?.LevelScore > 0, 1200));
        var data = UserProfile.instance.GetLevelData(4);
        Assert.True(gp.levelScore >= 800);
        Assert.Equal(gp.levelScore, data.LevelScore);
        Assert.Equal(gp.starsInLevel, data.LevelStar);
    }

    [Fact]
    public void AChainOfTwoIsNotMatchedAndAChainOfThreeSpendsAMove()
    {
        Constants.showHelp = false;
        Start(1);
        var row = GamePlay.instance._BlockList[2];
        var before = row.Select(b => b._Candy).ToList();

        Drag(Cells("2,2;2,3"));
        EngineHost.RunSeconds(2);
        Assert.Equal(15, GamePlayUI.instance.moveCount);
        Assert.Equal(0, GamePlay.instance.levelScore);
        Assert.Equal(before, row.Select(b => b._Candy).ToList());

        Drag(Cells("2,2;2,3;2,4"));
        Assert.True(EngineHost.RunUntil(() => InputController.canInput, 600));
        Assert.Equal(14, GamePlayUI.instance.moveCount);
        Assert.True(GamePlay.instance.levelScore > 0);
        Assert.DoesNotContain(row[3]._Candy, before);
    }

    // Five candies leave a stripe (its direction from the last step: here vertical, tag 1), eight a bomb (3), ten a rainbow (4).
    [Theory]
    [InlineData(2, "0,4;1,4;2,5;3,4;4,4", "1")]
    [InlineData(2, "0,0;0,1;0,2;0,3;1,3;2,3;3,3;4,3", "3")]
    [InlineData(3, "1,2;2,2;3,2;4,2;5,2;5,3;5,4;4,4;3,4;2,4", "4")]
    public void TheLengthOfTheChainDecidesTheSpecialCandyItLeaves(int level, string chain, string specialTag)
    {
        Constants.showHelp = false;
        Start(level);
        Drag(Cells(chain));
        Assert.True(EngineHost.RunUntil(() => InputController.canInput, 600));

        var specials = GamePlay.instance._BlockList.SelectMany(r => r).Where(b => b._Candy != null && b._Candy.tag != "0").Select(b => b._Candy.tag);
        Assert.Equal(new[] { specialTag }, specials);
        Assert.Equal(GamePlayUI.instance.totalMoves - 1, GamePlayUI.instance.moveCount);
    }

    // A level of two boards: clearing the first board's jelly moves play to the second board, a copy built with its own rows.
    [Fact]
    public void ClearingTheFirstBoardsJellyMovesPlayToTheSecondBoard()
    {
        Constants.showHelp = false;
        Start(5);
        Assert.Equal(6, GamePlay.instance.jellyCounter);

        Drag(Cells("8,3;8,4;8,5"));
        Assert.True(EngineHost.RunUntil(() => GamePlayUI.instance.CurrentBoard == 2 && InputController.canInput, 900));
        Assert.Equal("Board_2", GameProcess.instance.gameBoard.name);
        Assert.Same(GameProcess.instance._BlockRoot, GamePlay.instance._BlockList[17][4]._Block.parent);
        Assert.NotEmpty(GamePlay.instance._GarbageList);
        Assert.All(GamePlay.instance._GarbageList, o => Assert.Same(GameProcess.instance._GarbaseRoot, o.transform.parent));
        Assert.Equal(3, GamePlay.instance.jellyCounter);
    }

    // The same two boards, seven columns wide (a server special level): play moves to the second board.
    [Fact]
    public void ATwoBoardLevelNarrowerThanItsNineRowsMovesPlayToTheSecondBoard()
    {
        Constants.showHelp = false;
        var level = System.Xml.Linq.XDocument.Parse(((TextAsset)Resources.Load("Xmls/Levels/Level-5")).ToString());
        foreach (var row in level.Root.Descendants().Where(e => e.Name == "BlockTag" || e.Name == "CandyTag"))
            row.Value = string.Join(",", row.Value.Split(',').Take(7));
        XMLParser.SaveXMLToPath(level, DataEncryptor.Encrypt("Level-5_SPL.xml").Replace('/', '#'), XMLParser.PersistantDirectory.SpecialLevels.ToString(), true);
        Start(5);
        Assert.Equal(7, GamePlay.instance.TotalColumnCount);

        Drag(Cells("8,3;8,4;8,5"));
        Assert.True(EngineHost.RunUntil(() => GamePlayUI.instance.CurrentBoard == 2 && InputController.canInput, 900));
        Assert.NotEmpty(GamePlay.instance.totalBlockList);
        Assert.All(GamePlay.instance.totalBlockList, b => Assert.True(b._RowID >= 9));
    }

    // The fire button tapped again while its first run waits for the bar: the second tap is turned away, the first run
    // keeps its guard, and the guard is cleared when that run ends.
    [Fact]
    public void ASecondFireTapWhileTheFirstRunWaitsLeavesTheFirstRunGuarded()
    {
        Constants.showHelp = false;
        Start(4);
        var gp = GamePlay.instance;
        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        var guard = typeof(GamePlay).GetField("onFireClickFlag", flags);
        typeof(GamePlay).GetField("onFireCounter", flags).SetValue(gp, (int)gp.barFillValue);

        gp.StartCoroutine("onFireClick", false);
        EngineHost.RunSeconds(0.5f);
        gp.StartCoroutine("onFireClick", false);

        Assert.True((bool)guard.GetValue(gp));
        Assert.True(EngineHost.RunUntil(() => !(bool)guard.GetValue(gp), 1200));
    }

    // A jam spreading up-left stops at a wall between a block and its upper-left cell, also when the cell to its left is blocked.
    [Fact]
    public void AJamDoesNotSpreadUpLeftThroughAWallBesideABlockedCell()
    {
        Constants.showHelp = false;
        Start(4);
        var list = GamePlay.instance._BlockList;
        list[3][2]._BlockType = 9;
        list[3][3]._LeftStick = true;
        list[2][2]._RightStick = true;
        var canGoUpLeft = typeof(GamePlay).GetMethod("StoneJamcanGoUpLeft", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        Assert.False((bool)canGoUpLeft.Invoke(GamePlay.instance, new object[] { list[3][3] }));
    }

    // The daily challenge (cage mode, as DailyRewardIntro starts it) loads the level's _FM board with its ghost at the bottom middle.
    [Fact]
    public void ACageModeLevelStartsWithItsGhostAtTheMiddleOfTheBottomRow()
    {
        Constants.showHelp = false;
        GamePlayScreen.BuildScene();
        EngineHost.Step();
        UserProfile.instance.levelmode = UserProfile.LevelMode.Cage;
        GamePlayScreen.Build();
        GamePlayScreen.StartLevel(1);
        Assert.True(EngineHost.RunUntil(() => GamePlay.instance.Ghost != null, 300));
        EngineHost.Step();

        var ghost = GamePlay.instance.GetGhost.ghost;
        Assert.True(LevelReader.instance.CheckQuestMode);
        Assert.Same(GamePlay.instance._BlockList[11][3], ghost);
        Assert.True(ghost._Candy == null);
        Assert.Same(GameProcess.instance._CandyRoot, GamePlay.instance.Ghost.transform.parent);
    }

    [Fact]
    public void StarsFollowTheLevelsScoreThresholds()
    {
        Constants.showHelp = false;
        Start(4);
        var gp = GamePlay.instance;
        gp.AddScore(499);
        Assert.Equal(0, gp.starsInLevel);
        gp.AddScore(1);
        Assert.Equal(1, gp.starsInLevel);
        gp.AddScore(299);
        Assert.Equal(1, gp.starsInLevel);
        gp.AddScore(1);
        Assert.Equal(2, gp.starsInLevel);
        gp.AddScore(700);
        Assert.Equal(3, gp.starsInLevel);
    }

    [Fact]
    public void TheHammerIsGivenBackWhenDeselectedAndSpentOnTheCandyTapped()
    {
        Constants.showHelp = false;
        Start(18);
        var ui = GamePlayUI.instance;
        var hammer = ui.PowerPanel.transform.Find("Power-1");
        Assert.Equal(2, UserProfile.instance.GetPowerCount(1));

        ui.OnPowerSelected(hammer);
        Assert.True(GameProcess.instance.hammerPower && ui.isPowerInUse);
        Assert.Equal(1, UserProfile.instance.GetPowerCount(1));
        Assert.True(EngineHost.RunUntil(() => InputController.canInput, 300));
        ui.OnPowerSelected(hammer);
        Assert.False(GameProcess.instance.hammerPower || ui.isPowerInUse);
        Assert.Equal(2, UserProfile.instance.GetPowerCount(1));

        Assert.True(EngineHost.RunUntil(() => InputController.canInput, 300));
        ui.OnPowerSelected(hammer);
        Assert.True(EngineHost.RunUntil(() => InputController.canInput, 300));
        var hit = GamePlay.instance._BlockList[3][3]._Candy;
        IT_Gesture.OnTouchDown(Touch(3, 3));
        IT_Gesture.OnTouchUp(Touch(3, 3));
        Assert.True(EngineHost.RunUntil(() => !ui.isPowerInUse && InputController.canInput, 600));

        Assert.Equal(1, UserProfile.instance.GetPowerCount(1));
        Assert.NotSame(hit, GamePlay.instance._BlockList[3][3]._Candy);
        Assert.True(GamePlay.instance.levelScore >= 3000);
        Assert.Equal(20, ui.moveCount);
        Assert.Equal("1_1", UserProfile.instance.GetLevelData(18).HammerPower);
    }

    [Fact]
    public void OutOfMovesTheRescueSellsFiveMoreForGems()
    {
        Constants.showHelp = false;
        Constants.AWSSync = false;  // offline: the gems are checked on the device
        Start(1);
        GamePlayScreen.SetRescuePrefab(ObjectiveMode.Regular);
        PlayUntilTheEnd(3);
        var gp = GamePlay.instance;
        Assert.True(gp.gameOver && !gp.gameComplete);
        Assert.True(gp.levelScore < 3000);
        Assert.True(EngineHost.RunUntil(() => StackManager.Instance.PeekScreen().name == "Rescue", 300));
        var rescue = StackManager.Instance.PeekScreen().GetComponent<RescueScreen>();
        Assert.Equal(0, UserProfile.instance.GetLevelData(1).LevelScore);

        int gems = UserProfile.GemsBalance;
        UserProfile.AddGems(20);
        Assert.True(EngineHost.RunUntil(() => InputController.canInput, 300));
        rescue.OnPlayOnButtonPress(rescue.transform);
        Assert.True(EngineHost.RunUntil(() => GamePlayUI.instance.moveCount == 5, 600));
        Assert.Equal(gems + 20 - 15, UserProfile.GemsBalance);
        Assert.False(gp.gameOver || GamePlayUI.instance.isGamePaused);
        Assert.Equal("GamePlay", StackManager.Instance.PeekScreen().name);
    }

    // A gem balance fetched for another screen while the rescue is open buys nothing: only the player's own Play On does.
    [Fact]
    public void AGemFetchTheRescueDidNotAskForBuysNoMoves()
    {
        Constants.showHelp = false;
        Start(1);
        GamePlayScreen.SetRescuePrefab(ObjectiveMode.Regular);
        PlayUntilTheEnd(3);
        Assert.True(EngineHost.RunUntil(() => StackManager.Instance.PeekScreen().name == "Rescue", 300));
        IpAddressManager.Instance.gameUserType = IpAddressManager.GameUser.Local;
        Constants.AWSSync = true;
        UserProfile.uniqueId = "rescue-player";
        UserProfile.AddGems(20);
        DataBaseManager.Instance.UpdateUserProfileData();
        EngineHost.RunSeconds(2);
        int gems = UserProfile.GemsBalance;

        DataBaseManager.Instance.GetUserGems();
        EngineHost.RunSeconds(3);

        Assert.Equal(0, GamePlayUI.instance.moveCount);
        Assert.Equal(gems, UserProfile.GemsBalance);
        Assert.Equal("Rescue", StackManager.Instance.PeekScreen().name);
    }

    [Fact]
    public void DecliningTheRescueShowsTheFailScreen()
    {
        Constants.showHelp = false;
        Constants.AWSSync = false;
        Start(1);
        GamePlayScreen.SetRescuePrefab(ObjectiveMode.Regular);
        GamePlayScreen.SetLevelFailPrefab();
        PlayUntilTheEnd(3);
        Assert.True(EngineHost.RunUntil(() => StackManager.Instance.PeekScreen().name == "Rescue", 300));
        var rescue = StackManager.Instance.PeekScreen().GetComponent<RescueScreen>();
        Assert.True(EngineHost.RunUntil(() => InputController.canInput, 300));

        rescue.OnCloseButtonPress(rescue.transform);

        Assert.True(EngineHost.RunUntil(() => StackManager.Instance.PeekScreen().name == "LevelFail", 300));
        Assert.True(GamePlayUI.instance.isRescueDone);
    }

    [Fact]
    public void TheCompleteScreenRewardsCoinsForTheStarsWon()
    {
        Constants.showHelp = false;
        Constants.AWSSync = false;  // offline: the reward ranges are the game's defaults
        Start(4);
        GamePlayScreen.SetLevelCompletePrefab();
        int coins = UserProfile.CurrencyBalance;
        PlayUntilTheEnd(4);
        Assert.True(EngineHost.RunUntil(() => StackManager.Instance.PeekScreen().name == "LevelComplete", 2400));
        EngineHost.RunSeconds(2);

        var data = UserProfile.instance.GetLevelData(4);
        Assert.Equal(3, data.LevelStar);
        Assert.Equal(15, data.CoinRewards);
        Assert.Equal(coins + 15, UserProfile.CurrencyBalance);
        Assert.Equal(5, UserProfile.LastUnlokedLevel);
    }

    [Fact]
    public void TheFirstLevelsHelpLetsOnlyTheShownChainsBePlayedThenEnds()
    {
        Constants.showHelp = true;
        Start(1);
        var help = GamePlay.instance.GetComponent<HelpMatch3>();
        Assert.NotNull(help);
        Assert.True(GamePlayUI.instance.isHelpOnScreen);

        Drag(Cells("5,0;5,1;5,2"));
        EngineHost.RunSeconds(2);
        Assert.Equal(15, GamePlayUI.instance.moveCount);

        Drag(Cells("2,2;2,3;2,4"));
        var next = GamePlay.instance._BlockList[4][2];
        Assert.True(EngineHost.RunUntil(() => GamePlayUI.instance.HelpMatchCandyCount.Contains(next) && InputController.canInput, 600));
        Assert.Equal(14, GamePlayUI.instance.moveCount);
        Drag(Cells("4,2;4,3;4,4"));
        Assert.True(EngineHost.RunUntil(() => help == null && !GamePlayUI.instance.isHelpOnScreen, 900));
        Assert.Equal(13, GamePlayUI.instance.moveCount);
    }

    // Each step of the help shows its chain's cells (HelpMatchCandyCount); the player drags them in that order.
    [Fact]
    public void TheThirdLevelsHelpEndsAfterItsShownChains()
    {
        Constants.showHelp = true;
        Start(3);
        var help = GamePlay.instance.GetComponent<HelpMatch5>();
        Assert.NotNull(help);
        for (int chain = 0; chain < 4 && help != null; chain++)
        {
            Assert.True(EngineHost.RunUntil(() => help == null || GamePlayUI.instance.HelpMatchCandyCount.Count > 0 && InputController.canInput, 900));
            if (help == null) break;
            Drag(GamePlayUI.instance.HelpMatchCandyCount.Select(b => (b._RowID, b._ColumnID)).ToList());
            EngineHost.RunUntil(() => help == null || GamePlayUI.instance.HelpMatchCandyCount.Count == 0, 300);
        }
        Assert.True(EngineHost.RunUntil(() => help == null && !GamePlayUI.instance.isHelpOnScreen, 900));
    }

    // The server may ask for a level's hard variant (gp_userprofile.NextLevelWithDifficulty → "NextLevelDifficulty"):
    // it is loaded once for that level; a hint for another level is dropped and the default variant loads.
    [Theory]
    [InlineData("2_Hard", 12, "Hard", 2)]
    [InlineData("3_Hard", 20, "Medium", 0)]
    public void TheServersHintChoosesTheVariantOfTheLevelItNames(string hint, int moves, string levelType, int difficultyBy)
    {
        Constants.showHelp = true;
        PlayerPrefs.SetInt("Check_Level_Difficulty", 1);
        PlayerPrefs.SetString("NextLevelDifficulty", hint);
        Start(2);

        Assert.Equal(moves, GamePlayUI.instance.totalMoves);
        Assert.Equal(levelType, GamePlayUI.instance.levelType);
        Assert.Equal(difficultyBy, UserProfile.instance.GetLevelData(2).DifficultyBy);
        Assert.Equal(string.Empty, PlayerPrefs.GetString("NextLevelDifficulty"));
    }

    [Fact]
    public void QuittingALevelShowsTheFailScreenAndCountsARetryOfItsVariant()
    {
        Constants.showHelp = false;
        Constants.AWSSync = false;
        Start(4);
        GamePlayScreen.SetLevelFailPrefab();
        Drag(LongestChain(3));
        Assert.True(EngineHost.RunUntil(() => InputController.canInput, 600));

        GamePlayUI.instance.OnLevelQuit(0f);
        Assert.True(EngineHost.RunUntil(() => StackManager.Instance.PeekScreen().name == "LevelFail", 300));
        EngineHost.RunSeconds(1);

        var data = UserProfile.instance.GetLevelData(4);
        Assert.Equal(1, data.MediumLevelRetry);
        Assert.Equal(1, data.TotalLevelRetry);
        Assert.Equal("Medium", data.LevelType);
        Assert.Equal(0, data.LevelScore);
    }
}
