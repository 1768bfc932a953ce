/*
 * Determines the install campaign source and name on Android by reading referrer data from a
 * native plugin and parsing its utm_source and utm_campaign pairs; the values default to "Google"
 * and "Organic".
 */
using UnityEngine;

public class CampaignManager : Singleton<CampaignManager> {

    AndroidJavaClass pluginReferral;
    AndroidJavaObject activityReferral;

    [HideInInspector]
    public string CampaignSource = "Google";
    [HideInInspector]
    public string CampaignName = "Organic";

    /// <summary>
    /// Static; "0" is the value meaning no referrer data.
    /// </summary>
    public static string refferalValues = "0";


	void Awake () {
        CampaignSource = "Google";
        CampaignName = "Organic";
	}
	void Start () 
	{
        // Defaults are reapplied so that a missing or partial referrer leaves them in place.
        CampaignSource = "Google";
        CampaignName = "Organic";

        if (Application.platform == RuntimePlatform.Android)
        {
            pluginReferral = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activityReferral = playerClass.GetStatic<AndroidJavaObject>("currentActivity");

            refferalValues = pluginReferral.CallStatic<string>("getReferrerData", activityReferral);
            // Doubled separators collapse to one, so "a=1 && b=2" becomes "a=1 & b=2" before
            // splitting.
            refferalValues = refferalValues.Trim().Replace("&&", "&");

            if (refferalValues != "0")
            {
                ExtractReferrerData(refferalValues);
            }
            else
            {
                // Debug builds without a referrer parse a fixed sample string, giving CampaignName
                // "ICP_dev" and CampaignSource "webi_252".
                if (Debug.isDebugBuild)
                {
                    refferalValues = "utm_content=displayAd && utm_medium=email1 && utm_campaign=ICP_dev && utm_source=webi_252";
                    refferalValues = refferalValues.Trim().Replace("&&", "&");
                    ExtractReferrerData(refferalValues);
                }
            }
        }
    }



    void ExtractReferrerData(string referrerString)
    {
        string[] tmpStr = referrerString.Split('&');

        foreach (var item in tmpStr)
        {
            // Each pair is trimmed and split on '='; only the first two pieces are read, a later
            // duplicate key overwrites an earlier one, and other keys are ignored.
            string[] finalstr = item.Trim().Split('=');

            switch (finalstr[0])
            {
                case "utm_source":
                    CampaignSource = finalstr[1];
                    break;
                case "utm_campaign":
                    CampaignName = finalstr[1];
                    break;
            }
        }
    }
}
