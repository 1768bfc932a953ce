using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void LoadingSceneLoadsMainSceneThenRemovesItself()
    {
        SceneManager.LoadScene("LoadingScene");
        EngineHost.Step();
        var loading = Object.FindObjectOfType<LoadingScreen>();
        Assert.NotNull(loading);

        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 600));
        Assert.True(loading != null, "the loading screen survives the scene change (DontDestroyOnLoad)");
        Assert.True(EngineHost.RunUntil(() => loading == null, 1200), "the loading screen destroys itself once MainScene is in");
    }
}
