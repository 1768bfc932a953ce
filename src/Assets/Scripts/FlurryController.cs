/*
 * Routes analytics events and screen views to the services named in a semicolon-separated platform
 * list. Each name is matched without regard to case and forwarded only where that service is
 * ready, which here means Facebook and Firebase for events and Firebase for screens. Screen
 * logging also records the screen in SessionManager's flow during early sessions.
 */
using System;
using UnityEngine;
using System.Linq;
using GameAnalyticsSDK;

public class FlurryController : Singleton<FlurryController>
{
    private string FlurryKey = string.Empty;
    public FlurryController()
    {
    }

    public void Init()
    {
        // Init always switches the Flurry flag off.
        Constants.isFlurryEnable = false;
    }

    void EnableFlurry()
    {
        if (Constants.isFlurryEnable)
        {
        }
    }

    void InitFlurry()
    {
    }

    void OnGameLoaded()
    {
        // The PlayerPrefs flag makes Game_Load a once-per-install screen event.
        if (PlayerPrefs.GetInt("Flurry_Game_Load", 0) == 0)
        {
            PlayerPrefs.SetInt("Flurry_Game_Load", 1);
            LogFlurryScreen("Game_Load", true, true, "Flurry;GoogleAnalytics;Firebase");
        }
    }

    public void LogFlurryEvent(string eventName, string keyparam, string valueparam, string PlatformList = "Facebook;Flurry;GameAnalytics;GoogleAnalytics;Firebase;Amazon")
    {
        // Names without a case, and matched names with no call, send nothing; Facebook needs an
        // initialized SDK and Firebase needs Constants.isFirebaseEnable.
        var exactArray = PlatformList.Split(';').ToArray().ToList();
        foreach (var exactPlatform in exactArray)
        {
            switch (exactPlatform.ToLower())
            {
                case "flurry":
                    break;
                case "facebook":
                    if (FacebookManager.Instance.isFBInitialized)
                    {
                        FacebookManager.Instance.LogOtherEvents(eventName, keyparam, valueparam);
                    }
                    break;
                case "gameanalytics":
                    break;
                case "googleanalytics":
                    break;
                case "firebase":
                    if (Constants.isFirebaseEnable)
                    {
                        FirebaseHandler.Instance.LogFirebaseEvents(eventName, keyparam, valueparam);
                    }
                    break;
                case "amazon":
                    if (eventName.Length <= 50 && keyparam.Length <= 50)
                    {
                    }
                    break;
            }

        }
    }
    public void LogFlurryScreen(string eventName, bool isSendAnalytics = true, bool isSessionCountCheck = true, string PlatformList = "Flurry;GoogleAnalytics;Firebase")
    {
        var exactArray = PlatformList.Split(';').ToArray().ToList();
        bool isValid = true;
        // Past the seventh session, with the check on, the screen is neither sent nor recorded:
        // SessionCount 8 with isSessionCountCheck true sends nothing, while passing false always
        // sends to Firebase but skips the screen flow.
        if (isSessionCountCheck && SessionManager.Instance.SessionCount > 7)
        {
            isValid = false;
        }
        if (isSendAnalytics)
        {
            foreach (var exactPlatform in exactArray)
            {
                switch (exactPlatform.ToLower())
                {
                    case "flurry":
                        break;
                    case "googleanalytics":
                        if (isValid)
                        {
                        }
                        break;
                    case "firebase":
                        if (isValid && Constants.isFirebaseEnable)
                        {
                            FirebaseHandler.Instance.LogFirebaseEvents(eventName);
                        }
                        break;
                }

            }
        }
        // The screen flow is only updated when the session check is on and passes.
        if (isSessionCountCheck)
        {
            if (isValid)
            {
                SessionManager.Instance.UpdateScreenFlow(eventName);
            }
        }
    }

    public void LogFlurryUserID(string Userid)
    {
    }
}
