/*
 * Turns GameAnalytics on or off once when the component is enabled and wraps its SDK calls. Init
 * sets Constants.isGameAnalyticsEnable from age, live-user status and build type. Each public
 * method forwards to the SDK only while that flag is true, so calls made while it is off are
 * dropped.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class GameAnalyticsController : Singleton<GameAnalyticsController>
{
    public GameAnalyticsController()
    {
    }

    void OnEnable()
    {
        Init();
    }

    void OnDisable()
    {
    }

    void Init()
    {
        if (Constants.isAgeAbove13)
        {
            // Enables it for users over 13 who are live by IpAddressManager or by a stored
            // GameUserLive of 1, or in a release build with no stored value (-1); in a release
            // build a stored 0 does not enable it unless the user type is Live.
            if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live || PlayerPrefs.GetInt("GameUserLive", -1) == 1 || ((!UnityEngine.Debug.isDebugBuild) && PlayerPrefs.GetInt("GameUserLive", -1) == -1))
            {
                Constants.isGameAnalyticsEnable = true;
            }
        }
        // Creator mode and debug builds always end disabled, whatever the checks above set.
        if (GamePlayUI.withCreator || Debug.isDebugBuild)
        {
            Constants.isGameAnalyticsEnable = false;
        }
        if (Constants.isGameAnalyticsEnable)
        {
            EnableGameAnalytics();
        }
    }

    void EnableGameAnalytics()
    {
        if (Constants.isGameAnalyticsEnable)
        {
            // Silences info logging in the editor and in builds while keeping error submission on.
            GameAnalyticsSDK.GameAnalytics.SettingsGA.InfoLogEditor = false;
            GameAnalyticsSDK.GameAnalytics.SettingsGA.InfoLogBuild = false;
            GameAnalyticsSDK.GameAnalytics.SettingsGA.SubmitErrors = true;
        }
        else
        {
            GameAnalyticsSDK.GameAnalytics.SettingsGA.SubmitErrors = false;
        }
    }

    void Start()
    {
    }


    public void SetUserID(string UserId)
    {
        if (Constants.isGameAnalyticsEnable)
        {
            GameAnalyticsSDK.GameAnalytics.SetCustomId(UserId);
        }
    }
    public void SetUserFBID(string UserId)
    {
       
        if (Constants.isGameAnalyticsEnable)
        {
           
            GameAnalyticsSDK.GameAnalytics.SetFacebookId(UserId);
        }
    }

    public void InAppTracking(string itemType, string itemId, string cardType, string basePrice,string receipt= null,string signature= null)
    {
        if (Constants.isGameAnalyticsEnable)
        {
            // The price string is converted with TryParseInt(99) and sent as a USD amount, with
            // the receipt and signature when they are given.
            GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay("USD", basePrice.TryParseInt(99), itemType, itemId, cardType, receipt, signature);
        }
    }

    public void UserProgressDetails(GameAnalyticsSDK.GAProgressionStatus status, int levelNo, int score)
    {
        if (Constants.isGameAnalyticsEnable)
        {
            // Progression events use 'Level' as the first tier and the level number as the second.
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(status, "Level", levelNo.ToString(), score);
        }
    }

    public void UserResourceDetails(GameAnalyticsSDK.GAResourceFlowType flowtype, string resourceCurrency, int currency, string resourceType, string resourceId)
    {
        if (Constants.isGameAnalyticsEnable)
        {

            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(flowtype, resourceCurrency, currency, resourceType, resourceId);
        }
    }

    public void UserCustomDimension(int id, string value)
    {
        if (Constants.isGameAnalyticsEnable)
        {
            // Only ids 1 to 3 map to a custom dimension; other ids are ignored.
            if (id == 1)
            {
                GameAnalyticsSDK.GameAnalytics.SetCustomDimension01(value);
            }
            else if (id == 2)
            {
                GameAnalyticsSDK.GameAnalytics.SetCustomDimension02(value);
            }
            else if (id == 3)
            {
                GameAnalyticsSDK.GameAnalytics.SetCustomDimension03(value);
            }
        }
    }
}
