/*
 * These tests drive the game's Facebook, email, game-services, Twitter, analytics and anti-cheat
 * code. Each test loads a scene through the test host and queues scripted SDK answers with the
 * Test* calls. It then advances engine time with EngineHost.RunSeconds or RunFrames and checks
 * PlayerPrefs, balances, recorded events or table files. A queued answer only affects the call
 * made after it, so each Test* line must come before the Login, dialog or connect it answers.
 * Static events subscribed with a list's Add are removed at the end of the test so later tests
 * don't append to the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Facebook.Unity;
using Firebase.Analytics;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
    // MainScene starts Facebook 5 s after a player older than 13 is known.
    void LoadWithFacebook()
    {
        // Logging out first makes every test start as a guest, so a session left by an earlier
        // test cannot make a login look successful.
        FB.LogOut();
        ShopScene.Load();
        // Five seconds of engine time covers the delay described above, so Facebook is initialized
        // by the time the assertion runs.
        EngineHost.RunSeconds(5);
        Assert.True(FacebookManager.Instance.isFBInitialized);
    }

    [Fact]
    public void FacebookLoginTakesTheNameAndIdOfTheAcceptedAccountAndGivesTheFirstLoginGems()
    {
        LoadWithFacebook();
        // The balance is read before the login so the check is on the change. For example, a
        // balance of 40 must become 55.
        int gems = UserProfile.GemsBalance;
        var results = new List<bool>();
        // Each completed login appends its outcome, so the list shows both how many times the
        // event fired and with what result.
        FacebookManager.OnLoginCompleted += results.Add;

        // The acceptance is queued before Login because it only answers the next login request.
        FB.TestAcceptNextLogin("1001", "Ann", "ann@example.com");
        FacebookManager.Instance.Login();
        EngineHost.RunSeconds(1);

        Assert.True(FacebookManager.Instance.isUserLoggedIn());
        Assert.Equal(new[] { true }, results);
        Assert.Equal("1001", PlayerPrefs.GetString("FacebookId"));
        Assert.Equal("Ann", PlayerPrefs.GetString("FacebookName"));
        Assert.Equal(1, PlayerPrefs.GetInt("isFacebookLoginDone"));
        Assert.Equal(gems + 15, UserProfile.GemsBalance);
        FacebookManager.OnLoginCompleted -= results.Add;
    }

    [Fact]
    public void ACancelledFacebookLoginLeavesTheGuest()
    {
        LoadWithFacebook();
        var results = new List<bool>();
        FacebookManager.OnLoginCompleted += results.Add;

        // No acceptance is queued, so the login is answered as cancelled.
        FacebookManager.Instance.Login();
        EngineHost.RunSeconds(1);

        Assert.False(FacebookManager.Instance.isUserLoggedIn());
        Assert.Equal(new[] { false }, results);
        // The stored id keeps the guest value "1", which shows that nothing from the failed login
        // was written.
        Assert.Equal("1", PlayerPrefs.GetString("FacebookId"));
        Assert.Equal(0, PlayerPrefs.GetInt("isFacebookLoginDone"));
        FacebookManager.OnLoginCompleted -= results.Add;
    }

    [Fact]
    public void AProfileAnswerWithoutAnIdEndsTheLoginAsFailedAndGivesNoGems()
    {
        LoadWithFacebook();
        int gems = UserProfile.GemsBalance;
        var results = new List<bool>();
        FacebookManager.OnLoginCompleted += results.Add;

        // The account is accepted, but the profile answer has a name and a null id, which is
        // enough to fail the login.
        FB.TestAcceptNextLogin(null, "Cy");
        FacebookManager.Instance.Login();
        EngineHost.RunSeconds(1);

        Assert.Equal(new[] { false }, results);
        Assert.Equal("1", PlayerPrefs.GetString("FacebookId"));
        Assert.Equal(gems, UserProfile.GemsBalance);
        FacebookManager.OnLoginCompleted -= results.Add;
    }

    /// <summary>
    /// Builds a named child under the parent, with an optional inactive state so a template can sit
    /// in the hierarchy without showing.
    /// </summary>
    static GameObject Child(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    // The inbox popup as its prefab holds it, under the side panel whose badge counts the messages.
    static FacebookInbox BuildInbox()
    {
        // The panel is built inactive so the components added below don't wake up until every
        // reference is assigned and the panel is switched on.
        var panel = new GameObject("RightSidePanel");
        panel.SetActive(false);
        var side = panel.AddComponent<RightSide_Panel>();
        side.go_Background = Child("Background", panel.transform);
        side.FBBadge = Child("FBBadge", panel.transform);
        Child("txt-badge", side.FBBadge.transform).AddComponent<UnityEngine.UI.Text>();
        var go = Child("Facebook-Inbox", panel.transform);
        var inbox = go.AddComponent<FacebookInbox>();
        inbox.LoginDialog = Child("Login", go.transform);
        inbox.InboxDialog = Child("Inbox", go.transform);
        inbox.SendLivesDialog = Child("SendLives", go.transform);
        inbox.btnInvite = Child("btnInvite", go.transform);
        inbox.btnSendLives = Child("btnSendLives", go.transform);
        inbox.MessagesPanel = Child("Messages", inbox.InboxDialog.transform).transform;
        inbox.ToggleSelectAll = Child("SelectAll", inbox.InboxDialog.transform).AddComponent<UnityEngine.UI.Toggle>();
        inbox.BtnAccept = Child("btnAccept", inbox.InboxDialog.transform).AddComponent<UnityEngine.UI.Button>();
        // The message row template stays inactive, and its Toggle starts on, so rows cloned from
        // it begin selected.
        var template = Child("Message", go.transform, false);
        template.AddComponent<UnityEngine.UI.Toggle>().isOn = true;
        Child("Image-message", template.transform).AddComponent<UnityEngine.UI.Image>();
        Child("Text-messgae", template.transform).AddComponent<UnityEngine.UI.Text>();
        Child("Image-Profilepic", Child("Friend-image", template.transform).transform).AddComponent<UnityEngine.UI.Image>();
        inbox.MessagesDataPanelTemplate = template.transform;
        // Activating the panel now starts the inbox and side panel with all of their fields
        // already filled in.
        panel.SetActive(true);
        return inbox;
    }

    [Fact]
    public void AcceptingTheInboxTakesTheLivesFriendsSentAndSendsTheLivesTheyAsked()
    {
        // The stored lives count is set before the scene loads so LifeController starts from it.
        PlayerPrefs.SetInt("StoredLivesCount", 2);
        LoadWithFacebook();
        FB.TestAcceptNextLogin("1001", "Ann Lee", "ann@example.com");
        // Two pending requests are queued, one sending a life and one asking for a life, so both
        // kinds of row are built.
        FB.TestReceiveRequest("2002", "Bob", "send_life");
        FB.TestReceiveRequest("2003", "Cat", "ask_life");
        FacebookManager.Instance.Login();
        // Sixteen seconds of engine time lets the login finish and the pending requests reach
        // lstAppRequestsData before the inbox is built.
        EngineHost.RunSeconds(16);
        int lives = LifeController.Instance.livesCount;

        var inbox = BuildInbox();
        // Two frames let the inbox open its dialog and build one text row per request, in the
        // order the requests arrived.
        EngineHost.RunFrames(2);
        Assert.True(inbox.InboxDialog.activeSelf);
        Assert.Equal(new[] { "Bob sent you a life!", "Cat is asking for a life." },
            inbox.MessagesPanel.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));

        // Requests sent earlier in the test are cleared, so the assertion below sees only what
        // accepting the inbox sends.
        FB.SentRequests.Clear();
        // Sending a life back goes through a dialog, so that dialog must be accepted in advance.
        FB.TestAcceptNextDialog();
        inbox.OnAcceptButtonPressed(inbox.BtnAccept);
        EngineHost.RunSeconds(1);

        // Accepting takes one life from the gift, sends one life back to the friend who asked, in
        // the form "type|recipient id", and clears the pending list.
        Assert.Equal(lives + 1, LifeController.Instance.livesCount);
        Assert.Equal(new[] { "send_life|2003" }, FB.SentRequests);
        Assert.Empty(FacebookManager.Instance.lstAppRequestsData);
    }

    [Fact]
    public void AnEmailLoginNeedsTheStoredPasswordAndAVerifiedAddress()
    {
        ShopScene.Load();
        // Both accounts share a password and differ only in the last argument. The expected
        // answers below show that 0 gives VerificationNotDone. Two frames let both saves finish.
        DataBaseManager.Instance.Context.SaveAsync(new UserEmailData("ann@example.com", "secret", "us-west-2:ann", 1), r => { });
        DataBaseManager.Instance.Context.SaveAsync(new UserEmailData("bob@example.com", "secret", "us-west-2:bob", 0), r => { });
        EngineHost.RunFrames(2);
        var answers = new List<DataBaseManager.UserCustomLoginResponse>();
        DataBaseManager.OnRVLoginResponse += answers.Add;

        // The four attempts are an unknown address, a wrong password, an unverified account and a
        // valid one. Each gets two frames, so the answers arrive in this order.
        foreach (var (email, password) in new[] { ("cat@example.com", "secret"), ("ann@example.com", "guess"), ("bob@example.com", "secret"), ("ann@example.com", "secret") })
        {
            DataBaseManager.Instance.GetUserDataWithEmail(email, password);
            EngineHost.RunFrames(2);
        }

        DataBaseManager.OnRVLoginResponse -= answers.Add;
        Assert.Equal(new[] { DataBaseManager.UserCustomLoginResponse.UserNotExists, DataBaseManager.UserCustomLoginResponse.WrongPassword,
            DataBaseManager.UserCustomLoginResponse.VerificationNotDone, DataBaseManager.UserCustomLoginResponse.LoginSuccessfull }, answers);
        // Only the successful login stores its address.
        Assert.Equal("ann@example.com", PlayerPrefs.GetString("UserEmailId"));
    }

    [Fact]
    public void AchievementsCountOnlyOnceThePlayerSignedInToGameServices()
    {
        // Disconnecting first means the first authentication attempt has no queued connect and
        // fails.
        UM_GameServiceManager.Instance.Disconnect();
        var services = GameServices.Instance;
        var results = new List<bool>();
        GameServices.AuthenticationResult += results.Add;

        // This increment comes before sign-in. The expected results show false and then true, and
        // the test expects a progress of 1 on that achievement after the second increment.
        services.AuthenticateGameServices();
        services.IncreamentAchievements(3);
        GooglePlayConnection.TestAcceptNextConnect();
        services.AuthenticateGameServices();
        services.IncreamentAchievements(3);

        Assert.Equal(new[] { false, true }, results);
        Assert.Equal(1, PlayerPrefs.GetInt("isGPGSSucessfully"));
        Assert.Equal(1f, UM_GameServiceManager.Instance.GetAchievementProgress("level_50_complete"));
        // The game-services state is a shared instance, so it is signed out for later tests.
        services.LogOutFromGameServices();
        GameServices.AuthenticationResult -= results.Add;
    }

    [Fact]
    public void TwitterLoginSucceedsOnlyForAnAcceptedAccount()
    {
        var twitter = new TWManager();
        twitter.Init();
        var results = new List<bool>();

        // The first login runs before any acceptance is queued and reports false. The second runs
        // after TestAcceptNextLogin and reports true.
        twitter.Login(results.Add);
        Prime31.TwitterCombo.TestAcceptNextLogin("ann");
        twitter.Login(results.Add);

        Assert.Equal(new[] { false, true }, results);
        twitter.Logout();
    }

    [Theory]
    [InlineData(20, true)]
    [InlineData(10, false)]
    public void AnalyticsAndAttributionRunOnlyForPlayersOlderThan13(int age, bool sent)
    {
        // AppsFlyer records its init while the scene loads, so it is cleared before loading.
        // Firebase is cleared after loading so that only the screen event below is counted.
        AppsFlyer.Events.Clear();
        ShopScene.Load(age);
        FirebaseAnalytics.Events.Clear();

        FlurryController.Instance.LogFlurryScreen("Level_1_Start");

        // An age of 20 sends both the Firebase event and the AppsFlyer init; an age of 10 sends
        // neither.
        Assert.Equal(sent, FirebaseAnalytics.Events.Contains("LogEvent|Level_1_Start"));
        Assert.Equal(sent, AppsFlyer.Events.Exists(e => e.StartsWith("init|")));
    }

    [Fact]
    public void ASpeedHackIsReportedToTheCheatTable()
    {
        ShopScene.Load();
        // The user type is set to Local because, as noted in SyncTests, offline play leaves it at
        // None and the game skips server writes.
        IpAddressManager.Instance.gameUserType = IpAddressManager.GameUser.Local;

        new GameObject("AntiCheat").AddComponent<CheatDetector>().OnSpeedHackDetected();
        EngineHost.RunFrames(2);

        // The anti-cheat table is read as a JSON file under the data path, and the test expects
        // both the reason text and the player's id in it.
        string table = File.ReadAllText(Path.Combine(dataPath, "aws", "dynamodb", "gp_anticheat_toolkit_data.json"));
        Assert.Contains("Speed Hack Detected", table);
        Assert.Contains(UserProfile.uniqueId, table);
    }
}
