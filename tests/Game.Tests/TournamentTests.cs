/*
 * These tests run the tournament controller and timer against a local HTTP server. Serve starts
 * that server, sets the player id and records every screen status the controller raises. Post lets
 * a test act as a rival or write the player's own rows directly on the server. Dispose removes the
 * status handler before the base teardown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using Xunit;

// J18: the tournament API answers from the stand-in server on 127.0.0.1 (api.example is mapped to it).
public class TournamentTests : GameApiTest, IDisposable
{
    /// <summary>
    /// Screen statuses in the order they were raised; each test instance gets its own list.
    /// </summary>
    readonly List<TournamentController.TournamentScreen> screens = new List<TournamentController.TournamentScreen>();

    const string Player = "us-west-2:0a1b2c3d-1111-2222-3333-444455556666";

    /// <summary>
    /// The slot length goes to the server. The fixed player id must be set before the controller
    /// asks the server for anything.
    /// </summary>
    void Serve(int slotSeconds)
    {
        Serve(slotSeconds, "api.example");
        UserProfile.uniqueId = Player;
        TournamentController.OnTournamentScreenStatus += screens.Add;
    }

    string Post(string page, string form)
    {
        using var http = new HttpClient();
        var content = new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
        // The request blocks on .Result, so the server row exists before the next game call runs.
        return http.PostAsync("http://127.0.0.1:" + server.Port + "/games2/gummyparadise/gp_api/" + page, content).Result.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// The class lists IDisposable itself, so this hiding method is the one called on teardown.
    /// Removing a handler that was never added does nothing.
    /// </summary>
    public new void Dispose()
    {
        TournamentController.OnTournamentScreenStatus -= screens.Add;
        base.Dispose();
    }

    // Sent to the background, the app gets both focus and pause callbacks: the time away counts once.
    [Fact]
    public void TimeInTheBackgroundIsTakenOffTheTournamentOnce()
    {
        var timer = TournamentTimerController.Instance;
        EngineHost.Step();
        // One step first lets the timer set itself up, so the 100 seconds is not overwritten.
        timer.TournamentRemainingTime = 100;

        EngineHost.SetApplicationPaused(true);
        EngineHost.Step(30f);
        EngineHost.SetApplicationPaused(false);

        // Thirty seconds away leaves about 70, with one second allowed either way. Counting the
        // time twice would leave about 40.
        Assert.InRange(timer.TournamentRemainingTime, 69, 71);
    }

    [Fact]
    public void ThePlayerJoinsWhenTheProfileLoadsScoresWinsTheSlotAndClaims()
    {
        Serve(4);
        PlayerPrefs.SetString("UserUniqueId", Player);
        // Adding UserProfile with the stored id loads the profile, and that load is what joins the
        // tournament.
        new GameObject("UserProfile").AddComponent<UserProfile>();
        var t = TournamentController.Instance;
        Assert.True(EngineHost.RunUntil(() => t.isTournamentStarted, 600));
        Assert.Equal(new[] { TournamentController.TournamentScreen.Start }, screens);
        Assert.InRange(TournamentTimerController.Instance.TournamentRemainingTime, 1, 4);

        Post("tournamentchk.php", "uid=rival&username=Rival");
        Post("tournament_scoreudp.php", "uid=rival&tournamentid=" + t.TournamentId + "&score=5");
        // A score of 12 beats the rival's 5, so the second status is a win at rank 1, with the
        // players ordered 12 and then 5.
        t.IncreamentTournamentScore(12);
        Assert.True(EngineHost.RunUntil(() => screens.Count == 2, 1200));

        Assert.Equal(TournamentController.TournamentScreen.Win, screens[1]);
        Assert.Equal(1, t.UserRank);
        Assert.Equal(new[] { 12, 5 }, t.lstTournamentPlayersDetails.ConvertAll(o => o.Score));
        // The test waits until five seconds after the stored start, which is past the four-second
        // slot, because the claim is made after the slot ends.
        var ends = DateTime.Parse(PlayerPrefs.GetString("TournamentStartTime")).AddSeconds(5);
        Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, (ends - DateTime.UtcNow).TotalSeconds)));
        var claimed = default(DataBaseManager.RequestStatus);
        t.CallClaim(s => claimed = s);
        Assert.True(EngineHost.RunUntil(() => claimed != default(DataBaseManager.RequestStatus), 600));
        Assert.Equal(DataBaseManager.RequestStatus.Success, claimed);
        // A successful claim resets the stored tournament id to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("TournamentId"));
    }

    [Fact]
    public void RejoiningAfterTheSlotEndedShowsTheResultWithoutATimer()
    {
        Serve(1);
        MetaScene.Profile(10);
        Post("tournamentchk.php", "uid=" + UserProfile.uniqueId + "&username=me");
        Post("tournament_scoreudp.php", "uid=" + UserProfile.uniqueId + "&tournamentid=1&score=7");
        // Sleeping past the one-second slot makes the tournament end before InitTournament runs.
        // The stored id 1 matches the row written above.
        Thread.Sleep(1100);
        PlayerPrefs.SetInt("TournamentId", 1);

        var t = TournamentController.Instance;
        // Starting with an ended slot raises Win at once, marks the tournament completed and not
        // started, and takes the total score of 7 from the server.
        t.InitTournament();
        Assert.True(EngineHost.RunUntil(() => screens.Count == 1, 600));

        Assert.Equal(TournamentController.TournamentScreen.Win, screens[0]);
        Assert.True(t.isTournamentCompleted);
        Assert.False(t.isTournamentStarted);
        Assert.Equal(7, t.TournamentTotalScore);
    }
}
