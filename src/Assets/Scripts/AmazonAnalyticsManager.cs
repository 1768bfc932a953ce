using UnityEngine;


/// <summary>
/// Every method here has an empty body, so logging and monetize calls have no effect.
/// </summary>
public class AmazonAnalyticsManager : Singleton<AmazonAnalyticsManager> {

    // Set this to your app's Amazon Pool Identity and app Id.
    public string IdentityPoolId = "YOUR_IDENTITY_POOL_ID";
    public string appId = "YOUR_APP_ID";

    void Awake()
    {
    }

    void Start() {
    }
    void OnApplicationFocus(bool focus)
    {
    }

    public void LogeventForAmazon(string Eventname,string Parameter,string ParameterValue) {
    }

    public void MonetizeEvent(SkuData skudata,string orderId)
    {
    }
}
