/*
 * Wraps the Google Play connection and a UM_GameServiceManager instance into one singleton for
 * sign-in, sign-out, achievements and the achievement and leaderboard screens. While the object is
 * enabled, it listens for connection results. Each result is saved in PlayerPrefs as
 * isGPGSSucessfully and is passed on through AuthenticationResult after an authentication attempt.
 * Every achievement or UI call first checks IsuserSignedIn, which needs both network reachability
 * and a connected state. As a result, these calls do nothing while offline or when
 * GamePlayUI.withCreator is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameServices : Singleton<GameServices>
{

    public GameObject GoogleLoginSuccessful;

    /// <summary>
    /// Set to true by both authenticate methods before they connect, and never cleared in this
    /// class. Once any attempt has been made, every later connection result is forwarded to
    /// AuthenticationResult.
    /// </summary>
    [HideInInspector]
    public bool AuthenticationCalled;

    [HideInInspector]
    public string GPGSName = string.Empty;
    
    /// <summary>
    /// Raised with the success flag of a connection result, but only when AuthenticationCalled is
    /// true.
    /// </summary>
    public static event Action<bool> AuthenticationResult;

    /// <summary>
    /// Only the Count of this list is read, as the upper bound for achievement ids. With five
    /// entries, ids 1 to 5 pass the check in IncreamentAchievements and UnlockAchievements.
    /// </summary>
    private List<string> AchievementsIds = new List<string>() { "YOUR_ACHIEVEMENT_ID_1", "YOUR_ACHIEVEMENT_ID_2", "YOUR_ACHIEVEMENT_ID_3", "YOUR_ACHIEVEMENT_ID_4", "YOUR_ACHIEVEMENT_ID_5" };

    /// <summary>
    /// Raised by OnUserSignedOut, always with true.
    /// </summary>
    public static event Action<bool> onSignOut;

    /// <summary>
    /// Subscribes before InitializeGameServices so that a connection result arriving after enabling
    /// reaches the handler. OnDisable removes the same handler.
    /// </summary>
    void OnEnable()
    {
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        InitializeGameServices();
    }

    void Start()
    {
    }

    void InitializeGameServices()
    {
    }

    /// <summary>
    /// Creator mode counts as offline whatever the real network state is. Any other reachability
    /// apart from LAN or carrier data also returns false.
    /// </summary>
    public bool isInternetAvailable()
    {
        if (GamePlayUI.withCreator)
        {
            return false;
        }

        return (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
                Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) ? true : false;
    }

    void AuthenticateGameServicesStart()
    {
        if (isInternetAvailable())
        {
            // The first-run flag is saved before Connect, so this branch runs once per install
            // even if that first connection fails. Later calls reconnect only when the last
            // recorded result was a success and the user is not signed in now.
            if (PlayerPrefs.GetInt("AuthenticateGameServicesCalled", 0) == 0)
            {
                PlayerPrefs.SetInt("AuthenticateGameServicesCalled", 1);
                AuthenticationCalled = true;
                var GPM = GooglePlayConnection.Instance;
                GPM.Connect();
            }
            else if (!IsuserSignedIn() &&
                     PlayerPrefs.GetInt("isGPGSSucessfully", 0) == 1)
            {
                AuthenticateGameServices();
            }
        }
    }

    public void AuthenticateGameServices()
    {
        if (isInternetAvailable())
        {
            AuthenticationCalled = true;
            var GPM = GooglePlayConnection.Instance;
            GPM.Connect();
        }
    }

    public void LogOutFromGameServices()
    {
        // Clearing the success flag first stops AuthenticateGameServicesStart from reconnecting
        // automatically after a deliberate logout.
        PlayerPrefs.SetInt("isGPGSSucessfully", 0);
        if (IsuserSignedIn())
        {
            UM_GameServiceManager.Instance.Disconnect();
        }
    }

    /// <summary>
    /// Saves the outcome so later launches know whether to reconnect, then reports it to listeners
    /// if an authentication attempt was made.
    /// </summary>
    void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            PlayerPrefs.SetInt("isGPGSSucessfully", 1);
            if (AuthenticationCalled)
            {
                if (AuthenticationResult != null)
                {
                    AuthenticationResult(true);
                }
            }
        }
        else
        {
            PlayerPrefs.SetInt("isGPGSSucessfully", 0);
            if (AuthenticationCalled)
            {
                if (AuthenticationResult != null)
                {
                    AuthenticationResult(false);
                }
            }
        }
    }

    void OnUserSignedOut()
    {
        ShowLog("inside signOut");
        if (IsuserSignedIn())
        {
            UM_GameServiceManager.Instance.Disconnect();
        }
        if (onSignOut != null)
        {
            onSignOut(true);
        }
    }

    /// <summary>
    /// Returns false while offline or in creator mode, even when the connection state is still
    /// STATE_CONNECTED.
    /// </summary>
    public bool IsuserSignedIn()
    {
        if (isInternetAvailable() && GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    string AchievementsName(int id)
    {
        // Ids 1 to 4 map to their own names. Any other id, including 5, falls to the default name.
        switch (id)
        {
            case 1:
                return "unlock_episode_holiday_delight";
            case 2:
                return "unlock_christmas_carnival";
            case 3:
                return "level_50_complete";
            case 4:
                return "collect_100_red_cookies";
            default:
                return "break_50_walnuts";
        }
    }

    public void IncreamentAchievements(int ach_id, int stepToIncrease = 1)
    {
        // Example: ach_id 3 passes because 5 >= 3 and 3 is nonzero, and when signed in it
        // increments the id-3 achievement by stepToIncrease. ach_id 6 fails the count check and
        // nothing happens.
        if (AchievementsIds.Count >= ach_id && ach_id != 0 && IsuserSignedIn())
        {
            UM_GameServiceManager.Instance.IncrementAchievement(AchievementsName(ach_id), stepToIncrease);
        }
    }

    public void UnlockAchievements(int ach_id)
    {
        // Uses the same id bounds and sign-in check as IncreamentAchievements, but unlocks the
        // achievement instead of stepping it.
        if (AchievementsIds.Count >= ach_id && ach_id != 0 && IsuserSignedIn())
        {
            UM_GameServiceManager.Instance.UnlockAchievement(AchievementsName(ach_id));
        }
    }

    public void ShowAchievementsScreen()
    {
        // When not signed in, nothing is shown and the caller gets no feedback.
        if (IsuserSignedIn())
        {
            UM_GameServiceManager.Instance.ShowAchievementsUI();
        }
    }

    public void ShowLeaderBoardScreen()
    {
        if (IsuserSignedIn())
        {
            UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
        }
    }

    public void ShowSingleLeaderboard(int ach_id)
    {
    }

    public void UpdateLeaderBoardScore(int ldr_id, int score)
    {
    }

    void ShowLog(string message)
    {
        if (Debug.isDebugBuild)
        {
        }
    }

    void OnDisable()
    {
        // The event is static, so without this removal it would keep calling a disabled instance.
        GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
    }
}
