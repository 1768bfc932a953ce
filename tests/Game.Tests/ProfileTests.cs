/*
 * Checks the saved player profile across simulated launches. Boot.ToMainMenu starts the game, and
 * Relaunch resets the host, reconfigures and boots again, so anything asserted after it was read
 * back from the XML files in the persistent data path. The tests cover first-launch defaults, a
 * damaged file being rewritten, a missing level entry being filled, the rules for adding and
 * deducting currency, keeping the best result, and mapping a reward type to its power id.
 */
using System.IO;
using UnityEngine;
using Xunit;

// J23: the profile XML files, created from the defaults in Resources on the first launch and read back on the next.
public class ProfileTests : GameTest
{
    /// <summary>
    /// The host is reset before configuring and booting, so only what reached disk can carry into
    /// the next launch.
    /// </summary>
    static void Relaunch()
    {
        EngineHost.Reset();
        Program.Configure();
        Boot.ToMainMenu();
    }

    [Fact]
    public void FirstLaunchCreatesDefaultProfileThatSecondLaunchReadsBack()
    {
        Boot.ToMainMenu();
        Assert.Empty(EngineHost.Exceptions);
        // The file name is the assertion message, so a failure names the missing file.
        foreach (var file in new[] { "LevelData.xml", "UserData.xml", "SessionDetails.xml", "PurchaseDetails.xml" })
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, file)), file);
        Assert.Equal(0, UserProfile.CurrencyBalance);
        Assert.Equal(1, UserProfile.LastUnlokedLevel);
        // In the defaults, power 1 starts with a count of 2.
        Assert.Equal(2, UserProfile.instance.GetPowerCount(1));

        UserProfile.AddCurrency(250, false, "Free");
        UserProfile.instance.SetPowerCount(1, 5, true);

        Relaunch();
        // The raw Gold attribute is checked as well as the property, showing that the 250 reached
        // the file and not just memory.
        Assert.Equal("250", UserProfile.instance.xdoc_userData.Root.Element("Gold").Attribute("value").Value);
        Assert.Equal(250, UserProfile.CurrencyBalance);
        // All 250 came in under the "Free" tag, so the free-gold total equals the whole balance.
        Assert.Equal(250, UserProfile.GetFreeGold());
        Assert.Equal(5, UserProfile.instance.GetPowerCount(1));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ADamagedProfileFileIsWrittenAgainFromItsDefaultsOnTheNextLaunch()
    {
        Boot.ToMainMenu();
        UserProfile.AddCurrency(250, false, "Free");
        // The file is overwritten with text that is not XML; the next launch must load without
        // exceptions and with Gold back at "0" and power 1 back at 2.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "UserData.xml"), "#not a profile#");

        Relaunch();
        Assert.Empty(EngineHost.Exceptions);
        Assert.Equal("0", UserProfile.instance.xdoc_userData.Root.Element("Gold").Attribute("value").Value);
        Assert.Equal(2, UserProfile.instance.GetPowerCount(1));
    }

    // A theme level saved past a gap: the gap's level is filled in for the theme and read back on later launches.
    [Fact]
    public void AGapInTheThemesLevelsIsFilledForThatTheme()
    {
        Boot.ToMainMenu();
        // The second argument true creates level 3 on the theme side while level 2 has no entry;
        // two relaunches show the filled entry for 2 is read back, not only created.
        UserProfile.instance.CreatenodeWithDefaultValue(3, true);

        Relaunch();
        Relaunch();
        Assert.Empty(EngineHost.Exceptions);
        Assert.NotNull(UserProfile.instance.GetLevelData(2, true));
    }

    [Fact]
    public void CurrencyIsAddedAndDeductedOnlyWhenEnough()
    {
        Boot.ToMainMenu();
        UserProfile.SetCurrentLevel(1);
        UserProfile.AddCurrency(100, false, "Purchased");
        Assert.Equal(100, UserProfile.GetPurchasedGold());

        // 150 is more than the balance of 100, so the deduction fails and nothing changes; 60 then
        // succeeds (100 - 60 = 40), and the spend is also charged to current level 1.
        Assert.False(UserProfile.DeductCurrency(150, false));
        Assert.Equal(100, UserProfile.CurrencyBalance);
        Assert.True(UserProfile.DeductCurrency(60, false));
        Assert.Equal(40, UserProfile.CurrencyBalance);
        Assert.Equal(60, UserProfile.GetSpentGold());
        Assert.Equal(60, UserProfile.instance.GetLevelData(1).TotalSpentCoin);
    }

    [Fact]
    public void LevelUpdateKeepsTheBestScoreAndStars()
    {
        Boot.ToMainMenu();
        var level = UserProfile.instance.GetLevelData(1);
        level.LevelScore = 900; level.LevelStar = 2;
        UserProfile.instance.UpdateLevelData(level);
        // The later, lower update (300 and 1 star) must not overwrite the stored 900 and 2 stars.
        UserProfile.instance.UpdateLevelData(new LevelData { LevelNo = 1, LevelScore = 300, LevelStar = 1 });

        Relaunch();
        Assert.Equal(900, UserProfile.instance.GetLevelData(1).LevelScore);
        Assert.Equal(2, UserProfile.instance.GetLevelData(1).LevelStar);
    }

    /// <summary>
    /// Each case sets power id n to n * 10, so the expected count is power * 10 + 2: BombGameplay
    /// gives power 6 (62) and Vertical_Stripe gives power 3 (32). Any other power receiving the
    /// reward would show a different value.
    /// </summary>
    [Theory]
    [InlineData(GameRewardType.BombGameplay, 6)]
    [InlineData(GameRewardType.Vertical_Stripe, 3)]
    public void ACollectedPowerRewardAddsToThatPowersOwnCount(GameRewardType reward, int power)
    {
        Boot.ToMainMenu();
        for (int id = 1; id <= 12; id++) UserProfile.instance.SetPowerCount(id, id * 10);

        UserProfile.instance.UpdateCollectedRewards(reward, 2);

        Assert.Equal(power * 10 + 2, UserProfile.instance.GetPowerCount(power));
    }
}
