// Stand-in for the AppsFlyer SDK for Unity (AppsFlyer): only the members the game calls.
// The AppsFlyer id is made on the device at first use, as the SDK does, and kept in PlayerPrefs.
using System;
using UnityEngine;

public class AppsFlyer
{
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
