// Stand-in for Stan's Assets Android Native / Ultimate Mobile game services (GooglePlayConnection, UM_GameServiceManager): only the members the game calls.
// Nobody is signed in: Connect reports failure, unless a test calls GooglePlayConnection.TestAcceptNextConnect first.
using System;
using System.Collections.Generic;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public class GooglePlayConnectionResult
{
    public bool IsSuccess;
}

public class GooglePlayConnection
{
    public static GooglePlayConnection Instance { get; } = new GooglePlayConnection();
    public static GPConnectionState State { get; internal set; }
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
    static bool acceptNext;

    // Test hook: the player signs in at the next Connect.
    public static void TestAcceptNextConnect() => acceptNext = true;

    public void Connect()
    {
        if (acceptNext) State = GPConnectionState.STATE_CONNECTED;
        acceptNext = false;
        ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = State == GPConnectionState.STATE_CONNECTED });
    }
}

public class UM_GameServiceManager
{
    public static UM_GameServiceManager Instance { get; } = new UM_GameServiceManager();
    readonly Dictionary<string, float> achievements = new Dictionary<string, float>();
    readonly HashSet<string> unlocked = new HashSet<string>();

    public void Disconnect() => GooglePlayConnection.State = GPConnectionState.STATE_DISCONNECTED;

    public void IncrementAchievement(string id, float steps)
    {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) achievements[id] = GetAchievementProgress(id) + steps;
    }

    public void UnlockAchievement(string id)
    {
        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) unlocked.Add(id);
    }

    public float GetAchievementProgress(string id) => achievements.TryGetValue(id, out float p) ? p : 0f;

    // The platform's own screens: nothing to read back.
    public void ShowAchievementsUI() { }
    public void ShowLeaderBoardsUI() { }
}
