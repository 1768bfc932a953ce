/*
 * Global settings shared across the game: feature toggles for analytics and ad services, match
 * sizes, version values and text keys, mostly static so any script reads them without a reference.
 * Many are mutable at runtime; for example AdMobController.Init sets isAdMobAdsEnable. The
 * component also keeps the first instance in a static field.
 */
using UnityEngine;

public class Constants : MonoBehaviour
{
	public static Constants instance;

    public static bool toggle;
    public const string DefaultServerUserId = "1111111";
    public static bool showQuest;
    public const string serverPath = "http://192.168.0.242/Test-Levels/DragMatch/";

    public static bool isFirebaseEnable = false;
    public static bool isFlurryEnable = false;
    public static bool isFacebookAvaiable = false;
    public static bool isOneSignalEnable = false;
    public static bool isGoogleAnalyticsEnable = false;
    public static bool isGameAnalyticsEnable = false;
    public static bool isSupersonicAdsEnable = false;
    /// <summary>
    /// Starts false; AdMobController.Init sets it true unless GamePlayUI.withCreator is set, and
    /// every AdMob method checks it before loading or showing ads.
    /// </summary>
    public static bool isAdMobAdsEnable = false;
    public static bool isAppFlyerEnable = false;
    public static bool isAgeAbove13 = false;

    public static int NoOfMatchCandy = 3;
    public static int NoOfMatchStripe = 5;
    public static int NoOfMatchBomb = 8;
    public static int NoOfMatchRainbow = 10;
    public static int RowDiffrenceOfGhost = 2;
    public static int HowManyRowShowOfGhost = 9;
    public static int LastXMLVersion = 3;
    public static string BundleVersionCode = "28";
    public static string LevelNo = "1";
    public static bool showHelp = true;
    public static bool AWSSync = true;
    public static string currentUser = "DemoUser";
    public static string packageName = "T2G2Kc+pUNxP64u4bZnPOKv46iamc0EXKjVmZTiBM9SI8X3LQPaBCutDVDZNcPmQ";
    /// <summary>
    /// When true, the AdMob controllers add a birthday built from the stored "userage" value to
    /// each ad request and tag it child-directed if that age is 13 or below.
    /// </summary>
    public static bool isFamilyApp = true;
    public static float inputDisableDelay = 0.5f;
    public static string ErrorText = "txt_error";
    public static string NoInternetMessage_text = "msg_internet";

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Destroy(this) removes only the duplicate Constants component and leaves its
            // GameObject in place.
            Destroy(this);
        }
    }
}
