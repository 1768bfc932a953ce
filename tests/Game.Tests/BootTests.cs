/*
 * Tests of start-up. Boot drives a launch from LoadingScene into MainScene until the main menu
 * reports it is loaded, and other test classes can reuse it. The tests check that the loading
 * screen outlives the scene change and then destroys itself, and that the menu raises its
 * initialised event, shows Play, sits on the screen stack and runs ten more seconds without
 * exceptions.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Starts the game as the start does: LoadingScene, then MainScene, until the main menu is up.
static class Boot
{
    public static MainScene ToMainMenu()
    {
        // Clearing isGameLoaded and logging out of Facebook make the menu run its full first-load
        // path again.
        MainScene.isGameLoaded = false;
        Constants.isFamilyApp = Constants.AWSSync = true;
        GamePlayUI.withCreator = UserProfile.isGetUserAgeFromPopup = false;
        Facebook.Unity.FB.LogOut();
        SceneManager.LoadScene("LoadingScene");
        // The assertion fails if the menu hasn't loaded within the bound of 1200.
        Assert.True(EngineHost.RunUntil(() => MainScene.isGameLoaded, 1200), "the main menu starts up");
        return Object.FindObjectOfType<MainScene>();
    }
}

public class BootTests : GameTest
{
    [Fact]
    public void LoadingSceneLoadsMainSceneThenRemovesItself()
    {
        SceneManager.LoadScene("LoadingScene");
        // One step lets LoadingScene come in and its LoadingScreen exist.
        EngineHost.Step();
        var loading = Object.FindObjectOfType<LoadingScreen>();
        Assert.NotNull(loading);

        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 600));
        Assert.True(loading != null, "the loading screen survives the scene change (DontDestroyOnLoad)");
        Assert.True(EngineHost.RunUntil(() => loading == null, 1200), "the loading screen destroys itself once MainScene is in");
    }

    [Fact]
    public void BootReachesMainMenuWithPlayShown()
    {
        bool raised = false;
        System.Action onShown = () => raised = true;
        // The event is static, so the handler is removed in finally to keep it from firing in
        // later tests.
        MainScene.OnMainMenuInitiazed += onShown;
        try
        {
            var menu = Boot.ToMainMenu();
            Assert.True(raised);
            Assert.True(menu.DataLoadDone);
            Assert.True(menu.btnPlay.gameObject.activeInHierarchy);
            Assert.Contains(menu.gameObject, StackManager.Instance.GameWindowStack);
            EngineHost.RunSeconds(10);
            Assert.Empty(EngineHost.Exceptions);
        }
        finally { MainScene.OnMainMenuInitiazed -= onShown; }
    }
}
