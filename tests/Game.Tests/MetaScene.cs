using System;
using System.Collections.Generic;
using UnityEngine;

// The plain objects that the meta jobs look up, as MainScene would hold them.
public static class MetaScene
{
    // A profile at the given last unlocked level, with episodes of 40 levels; its object stays inactive, so its data files are not loaded.
    public static UserProfile Profile(int lastLevel)
    {
        var go = new GameObject("UserProfile");
        // On an inactive object, AddComponent runs no Awake, so instance is set by hand and no
        // data files are read.
        go.SetActive(false);
        UserProfile.instance = go.AddComponent<UserProfile>();
        UserProfile.instance.AllEpisodeLastLevelDetails = new List<EpisodeLevels>();
        // Episode e ends at level e × 40, giving 40, 80, 120 and 160, which matches the total of
        // 160.
        for (int e = 1; e <= 4; e++) UserProfile.instance.AllEpisodeLastLevelDetails.Add(new EpisodeLevels(e, 40, e * 40));
        UserProfile.SetTotalLevel(160);
        UserProfile.SetLastUnlokedLevel(lastLevel);
        return UserProfile.instance;
    }

    // The episode map's manager, showing the given episode (its object stays inactive: the map's scene content is not built).
    public static EpisodeScreenManager EpisodeMap(int episode)
    {
        var go = new GameObject("EpisodeScreen");
        // The object stays inactive so the manager's start-up never runs; EpisodeData and
        // TreasureBoxTimer are set directly.
        go.SetActive(false);
        EpisodeScreenManager.instance = go.AddComponent<EpisodeScreenManager>();
        EpisodeScreenManager.instance.EpisodeData = new EpisodeLevelData { _currentEpisodeNumber = episode };
        EpisodeScreenManager.instance.TreasureBoxTimer = Child("TreasureBoxTimer", go.transform).gameObject.AddComponent<UnityEngine.UI.Text>();
        return EpisodeScreenManager.instance;
    }

    public static Transform Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.transform;
    }
}

// Tests that need the game's web API: its stand-in serves on 127.0.0.1 and the named hosts are mapped to it.
public abstract class GameApiTest : GameTest, IDisposable
{
    /// <summary>
    /// Read once at construction, so Dispose can put back the map as it was before Serve appended
    /// to it.
    /// </summary>
    readonly string hostMap = Environment.GetEnvironmentVariable("GAME_HOST_MAP");
    protected TournamentServer server;

    protected void Serve(int slotSeconds, params string[] hosts)
    {
        server = new TournamentServer(TimeSpan.FromSeconds(slotSeconds));
        foreach (string host in hosts)
            Environment.SetEnvironmentVariable("GAME_HOST_MAP", Environment.GetEnvironmentVariable("GAME_HOST_MAP") + "," + host + "=http://127.0.0.1:" + server.Port);
    }

    /// <summary>
    /// Because this class lists IDisposable itself, the interface call lands here. It calls the
    /// base Dispose last.
    /// </summary>
    public new void Dispose()
    {
        // The unique ID is cleared so the next test does not start with it set.
        UserProfile.uniqueId = string.Empty;
        Environment.SetEnvironmentVariable("GAME_HOST_MAP", hostMap);
        // The server is null when Serve was never called.
        server?.Dispose();
        base.Dispose();
    }
}
