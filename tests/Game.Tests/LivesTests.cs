/*
 * Tests LifeController's lives and refill timer as the game resumes from the counts and times
 * stored in PlayerPrefs. Each test seeds the stored count or last refill time, calls Init, then
 * checks the count and how far away refillTimer lies. The expectations are one life per 1800 s up
 * to 5, a timer set when a life is spent from full, no spending under an infinite timer, and a
 * second Init that neither resets the period nor adds lives twice.
 */
using System;
using UnityEngine;
using Xunit;

public class LivesTests : GameTest
{
    [Fact]
    public void LivesRefillOneEvery1800SecondsWhileTheGameWasAway()
    {
        PlayerPrefs.SetInt("StoredLivesCount", 1);
        // Worked example: 3700 s ago with 1 life gives two full periods of 1800 s, so 3 lives, and
        // 100 s of the third period already waited, so the next refill is about 1700 s off (±5 s
        // for test time).
        PlayerPrefs.SetString("LastLifeRefillTime", DateTime.Now.AddSeconds(-3700).ToBinary().ToString());

        LifeController.Instance.Init();

        Assert.Equal(3, LifeController.Instance.livesCount);
        var wait = LifeController.Instance.refillTimer - DateTime.Now;
        Assert.InRange(wait.TotalSeconds, 1800 - 100 - 5, 1800 - 100 + 5);
    }

    [Fact]
    public void PlayingFromFullLivesStartsTheRefillTimerAndStoresTheCount()
    {
        LifeController.Instance.Init();
        // With no stored count, Init is expected to start from a full 5 lives.
        Assert.Equal(5, LifeController.Instance.livesCount);

        LifeController.Instance.ReduceLife();

        Assert.Equal(4, LifeController.Instance.livesCount);
        Assert.Equal(4, PlayerPrefs.GetInt("StoredLivesCount"));
        // The timer starts at the moment the life is spent, so a whole 1800 s period remains, less
        // a few seconds of test time.
        Assert.InRange((LifeController.Instance.refillTimer - DateTime.Now).TotalSeconds, 1795, 1800);
    }

    [Fact]
    public void InfiniteLivesFillTheLivesAndDoNotSpendThem()
    {
        PlayerPrefs.SetInt("StoredLivesCount", 2);
        LifeController.Instance.Init();

        // An infinite timer of 3600 s is started before the life is spent, so ReduceLife must
        // leave the count full.
        LifeController.Instance.StartInfiniteTimer(3600);
        LifeController.Instance.ReduceLife();

        Assert.True(LifeController.Instance.isInfiniteTimer);
        Assert.Equal(5, LifeController.Instance.livesCount);
    }

    [Fact]
    public void ASecondLoadKeepsThePartOfTheRefillPeriodAlreadyWaited()
    {
        PlayerPrefs.SetInt("StoredLivesCount", 1);
        PlayerPrefs.SetString("LastLifeRefillTime", DateTime.Now.AddSeconds(-3700).ToBinary().ToString());

        LifeController.Instance.Init();
        // Running Init a second time on the same stored values must keep the 100 s already waited
        // and must not add the two refilled lives again.
        LifeController.Instance.Init();

        Assert.Equal(3, LifeController.Instance.livesCount);
        Assert.InRange((LifeController.Instance.refillTimer - DateTime.Now).TotalSeconds, 1800 - 100 - 5, 1800 - 100 + 5);
    }
}
