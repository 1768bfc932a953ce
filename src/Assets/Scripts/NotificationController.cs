/*
 * Wraps an Android Java local-notification plugin: InitNotification binds the plugin class and the
 * current Unity activity once, setNotification schedules a notification, and two queries read
 * plugin state. All calls are skipped when GamePlayUI.withCreator is set. Off Android the plugin
 * stays null, so scheduling does nothing and getRewardData returns "0".
 */
using UnityEngine;
using System;

public class NotificationController : Singleton<NotificationController>
{ 
    AndroidJavaClass pluginNotification;
    AndroidJavaObject activityNotification;

    bool isInitOver;

    void Start()
    {
    }
	
    public void InitNotification() {

        if (!GamePlayUI.withCreator && !isInitOver) {
            if (UnityEngine.Application.platform == RuntimePlatform.Android) {
                string bundleId = "com.unity3d.player.UnityPlayerActivity"; // your app's bundle identifier
                pluginNotification = new UnityEngine.AndroidJavaClass("com.lannolin.androidunityplugin.LocalNotification");
                AndroidJavaClass playerClass = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
                activityNotification = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
                pluginNotification.CallStatic("initialize", activityNotification, bundleId);
            }
            // Set even off Android, so init is never retried there.
            isInitOver = true;
        }
    }

    public void setNotification(float timeInSeconds, string title, string message,string tag,string reward,string rewardType,bool allowBadge = false)
    {
        if (!GamePlayUI.withCreator && pluginNotification != null) {
            bool isChangeTime = false;
            // Only tags other than Day7, Day15, Day30 and ENERGY may be moved earlier into the
            // evening by setTime.
            if (tag != "Day7" && tag != "Day15" && tag != "Day30" && tag != "ENERGY")
            {
                isChangeTime = true;
            }
            pluginNotification.CallStatic("SetLocalNotification", setTime((int)timeInSeconds, isChangeTime), title, message, tag,reward,rewardType);
        }
    }

    /// <summary>
    /// Shifts the delay by whole hours so that the device-local fire time lands between 09:00 and
    /// 20:59. Hours 10 to 20 are unchanged and hour 7 gets +2. Hour 21 gets -1 when isChangeTime is
    /// set and +12 otherwise. Hour 23 always gets +10.
    /// </summary>
    float setTime(int timeToRun, bool isChangeTime=false)
    {
        DateTime testTime = System.DateTime.Now.AddSeconds((int)timeToRun);
        int hour = testTime.Hour;
        int extraTime = 0;
        if (hour > 20)
        {
            if (isChangeTime)
            {
                if (hour < 23)
                {
                    extraTime = (20 - hour);
                }
                else
                {
                    extraTime = (24 - hour) + 9;
                }
            }
            else
            {
                extraTime = (24 - hour) + 9;
            }
                
        }
        else if (hour < 10)
        {
            extraTime = 9 - hour;
        }
        timeToRun = timeToRun + (3600 * extraTime);
        return timeToRun;
    }
    public string getRewardData() {
        string str = "0";

        if (!GamePlayUI.withCreator && pluginNotification != null) {
            str = pluginNotification.CallStatic<string>("getRewardData");
            return str;
        }
        else {
            return str;
        }
    }

    public bool checkStartedFromNotification()
    {
        if (!GamePlayUI.withCreator) {
            if (UnityEngine.Application.platform == RuntimePlatform.Android) {
                // Uses the plugin without a null check, so on Android InitNotification must
                // already have run.
                bool str = pluginNotification.CallStatic<bool>("onStart");
                return str;
            }
            else {
                return false;
            }
        }
        else {
            return false;
        }
    }

    public void resetNotification()
    {
        if (!GamePlayUI.withCreator) {
        }
    }
}
