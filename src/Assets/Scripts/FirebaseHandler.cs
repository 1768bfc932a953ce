using Firebase.Analytics;
using UnityEngine;

/// <summary>
/// Sends the game's analytics events and the user id to Firebase Analytics (users above 13 only: Init is called then).
/// </summary>
public class FirebaseHandler : Singleton<FirebaseHandler>
{
    public void Init()
    {
        // Analytics is off whenever GamePlayUI.withCreator is set. Every method below checks this
        // flag and drops the call while it is false.
        Constants.isFirebaseEnable = !GamePlayUI.withCreator;
    }

    public void LogFirebaseEvents(string eventName)
    {
        if (Constants.isFirebaseEnable)
        {
            FirebaseAnalytics.LogEvent(eventName);
        }
    }

    public void LogFirebaseEvents(string eventName, string keyparam, string valueparam)
    {
        if (Constants.isFirebaseEnable)
        {
            FirebaseAnalytics.LogEvent(eventName, keyparam, valueparam);
        }
    }

    public void Firebase_setUserId(string userId)
    {
        if (Constants.isFirebaseEnable)
        {
            FirebaseAnalytics.SetUserId(userId);
        }
    }
}
