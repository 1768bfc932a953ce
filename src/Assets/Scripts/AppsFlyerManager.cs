using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

/// <summary>
/// AppsFlyer attribution: starts the SDK, tracks purchases and keeps the install's conversion data
/// (organic or not, media source, campaign) that the SDK sends back to this object.
/// </summary>
public class AppsFlyerManager : Singleton<AppsFlyerManager>
{
    public string DevKey = string.Empty;

    [HideInInspector]
    public string af_status = string.Empty;

    [HideInInspector]
    public string MediaSource = string.Empty;

    [HideInInspector]
    public string CampaignId = string.Empty;

    [HideInInspector]
    public string CampaignName = string.Empty;

    /// <summary>
    /// In creator mode this returns before isAppFlyerEnable is set true, so the methods guarded by
    /// that flag do nothing unless it was already true.
    /// </summary>
    public void Init()
    {
        if (GamePlayUI.withCreator)
        {
            return;
        }
        Constants.isAppFlyerEnable = true;
        // The object name is where the SDK sends its callbacks by name, such as
        // didReceiveConversionData. Renaming this GameObject stops them.
        AppsFlyer.init(DevKey, gameObject.name);
    }

    public void SetCustomerId(string uniqueId)
    {
        if (Constants.isAppFlyerEnable)
        {
            AppsFlyer.setCustomerUserID(uniqueId);
        }
    }

    public void TrackPurchaseEventEvent(SkuData skuData)
    {
        if (Constants.isAppFlyerEnable)
        {
            Dictionary<string, string> purchaseEvent = new Dictionary<string, string>();
            purchaseEvent.Add("af_content_id", skuData.sku);
            // Revenue is sent as the SKU's base price string; the quantity is always "1".
            purchaseEvent.Add("af_revenue", skuData.baseprice);
            // Falls back to the store-wide currency code when the SKU has none.
            purchaseEvent.Add("af_currency", string.IsNullOrEmpty(skuData.currencycode) ? Singleton<InAppDataManager>.Instance.CurrancyCode : skuData.currencycode);
            purchaseEvent.Add("af_quantity", "1");
            AppsFlyer.trackRichEvent("af_purchase", purchaseEvent);
        }
    }

    // Sent by the SDK (by name, to the callback object given to AppsFlyer.init) with the install's conversion data as JSON.
    public void didReceiveConversionData(string conversionData)
    {
        // Input that does not parse to a JSON object leaves all four fields unchanged.
        Dictionary<string, object> data = Json.Deserialize(conversionData) as Dictionary<string, object>;
        if (data == null)
        {
            return;
        }
        af_status = GetValue(data, "af_status");
        MediaSource = GetValue(data, "media_source");
        CampaignId = GetValue(data, "campaign_id");
        CampaignName = GetValue(data, "campaign");
    }

    string GetValue(Dictionary<string, object> data, string key)
    {
        // A missing or null key gives an empty string, never null.
        return data.ContainsKey(key) && data[key] != null ? data[key].ToString() : string.Empty;
    }
}
