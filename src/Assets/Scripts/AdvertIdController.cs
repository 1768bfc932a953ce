/*
 * Reads a device advertising identifier through an Android native plugin when the component is
 * enabled, falls back to a device id, and keeps the result in AdvertisingId for other code.
 */
using UnityEngine;

public class AdvertIdController : Singleton<AdvertIdController>
{
    private AndroidJavaClass pluginPermission;
    private AndroidJavaObject activityPermission;
    [HideInInspector]
    public string AdvertisingId = string.Empty;

    void OnEnable()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            pluginPermission = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activityPermission = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        }
        AdvertisingId = GetAdIdFunction();
    }

    /// <summary>
    /// Gets the ad id function.
    /// </summary>
    /// <returns>The ad id function.</returns>
    public string GetAdIdFunction()
    {
        // Off Android the plugin is never created, so the stored value is returned unchanged.
        if (pluginPermission == null)
            return AdvertisingId;

        AdvertisingId = pluginPermission.CallStatic<string>("GetDeviceAdvertisingID",activityPermission);
        // A null or empty advertising id falls back to the plugin's GetDeviceID result.
        if (string.IsNullOrEmpty(AdvertisingId))
        {
            AdvertisingId = pluginPermission.CallStatic<string>("GetDeviceID", activityPermission);
        }

        return AdvertisingId;
    }
}
