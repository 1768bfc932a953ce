// Stand-in for the AppsFlyer SDK for Unity (AppsFlyer): only the members the game calls.
// The AppsFlyer id is made on the device at first use, as the SDK does, and kept in PlayerPrefs.
// Calls are kept in AppsFlyer.Events ("method|arg|..."); nothing is sent and no conversion data comes back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppsFlyer
{
    public static readonly List<string> Events = new List<string>();

    public static void init(string devKey, string callbackObjectName) => Events.Add("init|" + devKey + "|" + callbackObjectName);

    public static void setCustomerUserID(string id) => Events.Add("setCustomerUserID|" + id);

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) =>
        Events.Add("trackRichEvent|" + eventName + "|" + string.Join(",", eventValues.Select(kv => kv.Key + "=" + kv.Value)));

    public static string getAppsFlyerId()
    {
        string id = PlayerPrefs.GetString("AppsFlyerId", string.Empty);
        if (id.Length == 0)
        {
            id = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "-" + new System.Random().NextInt64(1000000000000000000L, long.MaxValue);
            PlayerPrefs.SetString("AppsFlyerId", id);
        }
        return id;
    }
}
