/*
 * Declares the record shapes the game exchanges with Amazon DynamoDB through the AWS SDK's object
 * persistence model. Each class marked DynamoDBTable maps onto the named table. Its
 * DynamoDBHashKey member is the partition key, and any DynamoDBRangeKey member is the sort key.
 * The classes only hold data and have no logic beyond two constructors, so calling code does all
 * reading, saving and counting. None of the attributes give an explicit name, so each member's C#
 * name is the stored attribute name. Renaming a member therefore changes what is written, and
 * existing items no longer map onto it.
 */
using System;
using Amazon.DynamoDBv2.DataModel;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// There is one item per Unique_Id and RegisterDate pair. Saving an object with the same pair
/// replaces the stored item, while a new RegisterDate for the same Unique_Id adds a separate item.
/// </summary>
[DynamoDBTable("gp_supportdata")]
public class SupportData
    {
    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    [DynamoDBRangeKey]
    public string RegisterDate { get; set; }

    [DynamoDBProperty]
    public string Email { get; set; }

    [DynamoDBProperty]
    public string AppVersion { get; set; }

    [DynamoDBProperty]
    public string OS { get; set; }

    [DynamoDBProperty]
    public string Platform { get; set; }

    [DynamoDBProperty]
    public string Model { get; set; }

    /// <summary>
    /// IsPaying is a string here and in FeedbackData but an int in SharingUserData, UserShopDetails
    /// and other tables, so the same flag is stored with different DynamoDB types across tables.
    /// </summary>
    [DynamoDBProperty]
    public string IsPaying { get; set; }
    [DynamoDBProperty]
    public string Comment{ get; set; }
    [DynamoDBProperty]
    public string AppsflyerId { get; set; }

    [DynamoDBProperty]
    public string FacebookId { get; set; }

    [DynamoDBProperty]
    public string LastUnlockedLevel { get; set; }

    /// <summary>
    /// The gold counters are strings while the gem counters below are ints, so callers must format
    /// and parse gold values themselves.
    /// </summary>
    [DynamoDBProperty]
    public string Gold { get; set; }

    [DynamoDBProperty]
    public string PurchasedGold { get; set; }

    [DynamoDBProperty]
    public string SpentGold { get; set; }

    [DynamoDBProperty]
    public string FreeGold { get; set; }

    [DynamoDBProperty]
    public int Gems { get; set; }

    [DynamoDBProperty]
    public int FreeGems { get; set; }

    [DynamoDBProperty]
    public int PurchasedGems { get; set; }

    [DynamoDBProperty]
    public int SpentGems { get; set; }

    [DynamoDBProperty]
    public string UserName { get; set; }

    [DynamoDBProperty]
    public string AdvertisingId { get; set; }
    /// <summary>
    /// QueryType exists only in this table; FeedbackData has no counterpart.
    /// </summary>
    [DynamoDBProperty]
    public string QueryType { get; set; }
    /// <summary>
    /// Both update stamps are plain strings, so any ordering or comparison on them in DynamoDB is
    /// by text and depends on callers writing one consistent format.
    /// </summary>
    [DynamoDBProperty]
    public string UpdatedDate { get; set; }
    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }
    }

/// <summary>
/// Has the same key scheme and most of the same fields as SupportData, but no Email or QueryType,
/// and it is written to its own table.
/// </summary>
[DynamoDBTable("gp_feedbackdata")]
public class FeedbackData
    {
    [DynamoDBHashKey]
    public string Unique_Id { get; set; }
    [DynamoDBRangeKey]
    public string RegisterDate { get; set; }
    [DynamoDBProperty]
    public string AppVersion { get; set; }
    [DynamoDBProperty]
    public string OS { get; set; }
    [DynamoDBProperty]
    public string Platform { get; set; }
    [DynamoDBProperty]
    public string Model { get; set; }
    [DynamoDBProperty]
    public string IsPaying { get; set; }
    [DynamoDBProperty]
    public string Comment { get; set; }
    [DynamoDBProperty]
    public string AppsflyerId { get; set; }
    [DynamoDBProperty]
    public string FacebookId { get; set; }
    [DynamoDBProperty]
    public string LastUnlockedLevel { get; set; }
    [DynamoDBProperty]
    public string Gold { get; set; }
    [DynamoDBProperty]
    public string PurchasedGold { get; set; }
    [DynamoDBProperty]
    public string SpentGold { get; set; }
    [DynamoDBProperty]
    public string FreeGold { get; set; }
    [DynamoDBProperty]
    public int Gems { get; set; }
    [DynamoDBProperty]
    public int FreeGems { get; set; }
    [DynamoDBProperty]
    public int PurchasedGems { get; set; }
    [DynamoDBProperty]
    public int SpentGems { get; set; }
    [DynamoDBProperty]
    public string UserName { get; set; }
    [DynamoDBProperty]
    public string AdvertisingId { get; set; }
    [DynamoDBProperty]
    public string UpdatedDate { get; set; }
    [DynamoDBProperty]
    public string UpdatedDateTime { get; set; }
    }

/// <summary>
/// Keyed by AppVersion plus Platform, so one app version on two platforms gives two items, each
/// with its own TotalLevels.
/// </summary>
[DynamoDBTable("gp_episodeupdate")]
public class EpisodeUpdateData
    {
    [DynamoDBHashKey]
    public string AppVersion;

    [DynamoDBRangeKey]
    public string Platform;

    [DynamoDBProperty]
    public int TotalLevels;
    }

/// <summary>
/// The range key, SharingDate, is declared near the end. Member order has no effect on the key, so
/// each Unique_Id and SharingDate pair is one item.
/// </summary>
[DynamoDBTable("gp_sharing_data")]
public class SharingUserData
    {
    [DynamoDBHashKey]
    public string Unique_Id;

    /// <summary>
    /// These "= 0" initializers match the C# default for int, so new instances start every counter
    /// at zero either way.
    /// </summary>
    [DynamoDBProperty]
    public int LastUnlockedLevel = 0;

    [DynamoDBProperty]
    public int PlayingDay = 0;

    [DynamoDBProperty]
    public int IsPaying = 0;

    [DynamoDBProperty]
    public int RewardGiven = 0;

    [DynamoDBProperty]
    public int TotalPlayingFriends = 0;

    [DynamoDBProperty]
    public string Platform;

    [DynamoDBProperty]
    public string DeviceInfo;

    [DynamoDBProperty]
    public string AppVersion;

    [DynamoDBProperty]
    public string SharingFrom;

    [DynamoDBProperty]
    public string SharingTo;

    [DynamoDBProperty]
    public int ShareDone = 0;

    [DynamoDBProperty]
    public string AdvertisingId;

    [DynamoDBRangeKey]
    public string SharingDate;

    [DynamoDBProperty]
    public string UpdatedDate;
    [DynamoDBProperty]
    public string UpdatedDateTime;
    }

/// <summary>
/// The range key is an int count, so each distinct TotalShopOpenCount gives its own item. For
/// example, counts 1, 2 and 3 make three items under one Unique_Id, and reusing a count overwrites
/// that item.
/// </summary>
[DynamoDBTable("gp_shop_details")]
public class UserShopDetails
    {
    [DynamoDBHashKey]
    public string Unique_Id;

    [DynamoDBRangeKey]
    public int TotalShopOpenCount;

    [DynamoDBProperty]
    public float SpentTime = 0;

    [DynamoDBProperty]
    public string ClickedInApp;

    [DynamoDBProperty]
    public int IsPaying = 0;

    [DynamoDBProperty]
    public int TotalInApp = 0;

    [DynamoDBProperty]
    public string OpenFrom;

    [DynamoDBProperty]
    public int OpenBeforePurchase = 0;

    [DynamoDBProperty]
    public int LastUnlockedLevel = 0;

    [DynamoDBProperty]
    public string OpenDate;

    [DynamoDBProperty]
    public string ScreenName;

    [DynamoDBProperty]
    public string UpdatedDate;
    [DynamoDBProperty]
    public string UpdatedDateTime;
    }

/// <summary>
/// There is only a hash key, so each Unique_Id holds a single attribution record and a later save
/// replaces it.
/// </summary>
[DynamoDBTable("gp_appsflyer_nonorganic_data")]
public class AppsflyerPayingDetails
    {
    [DynamoDBHashKey]
    public string Unique_Id;

    [DynamoDBProperty]
    public string MediaSource;
    [DynamoDBProperty]
    public string CampaignId;
    [DynamoDBProperty]
    public string CampaignName;
    [DynamoDBProperty]
    public int TotalInApp = 0;
    [DynamoDBProperty]
    public int LastUnlockedLevel = 0;
    }

/// <summary>
/// Keyed by Unique_Id plus GameTitle, so a user gets one counter row per game title. Banner1 to
/// Banner4 are fixed slots, so another banner needs a new member and therefore a new attribute.
/// </summary>
[DynamoDBTable("gp_crossplatform_banner_data")]
public class CrossPlatformBannersData
    {
    [DynamoDBHashKey]
    public string Unique_Id;
    [DynamoDBRangeKey]
    public string GameTitle;
    /// <summary>
    /// All counters are ints that start at zero, and nothing here increments them; callers must
    /// load, change and save the item.
    /// </summary>
    [DynamoDBProperty]
    public int Banner1 = 0;
    [DynamoDBProperty]
    public int Banner2 = 0;
    [DynamoDBProperty]
    public int Banner3 = 0;
    [DynamoDBProperty]
    public int Banner4 = 0;
    [DynamoDBProperty]
    public int EpisodeClick = 0;
    [DynamoDBProperty]
    public int LevelCompleteClick = 0;
    [DynamoDBProperty]
    public int LifeControllerClick = 0;
    [DynamoDBProperty]
    public int ClickDownload = 0;
    [DynamoDBProperty]
    public int DownloadStatus = 0;
    [DynamoDBProperty]
    public int IsPaying = 0;
    [DynamoDBProperty]
    public int FacebookLogin = 0;

    [DynamoDBProperty]
    public string UpdatedDate;
    [DynamoDBProperty]
    public string UpdatedDateTime;
    }

/// <summary>
/// Keyed only by ConditionTitle, so each condition has one aggregate row of user counts rather than
/// a row per user.
/// </summary>
[DynamoDBTable("gp_level_conditions_data")]
public class LevelLoadConditionDetails
    {
    [DynamoDBHashKey]
    public string ConditionTitle;

    [DynamoDBProperty]
    public int AffectedUsers;

    [DynamoDBProperty]
    public int NonAffectedUsers;
    }

/// <summary>
/// One aggregate row per ConditionTitle, with separate tallies for the sale button and the popup.
/// </summary>
[DynamoDBTable("gp_theme_sale_conditions_data")]
public class ThemeSaleConditionsData
    {
    [DynamoDBHashKey]
    public string ConditionTitle;

    [DynamoDBProperty]
    public int TotalAffectedUsers;

    [DynamoDBProperty]
    public int SaleButtonClicked;

    [DynamoDBProperty]
    public int PurchasedUsersFromButton;

    [DynamoDBProperty]
    public int GemsPurchasedFromButton;

    [DynamoDBProperty]
    public int BundlesPurchasedFromButton;

    [DynamoDBProperty]
    public int PopupViewed;

    [DynamoDBProperty]
    public int PurchasedUsersFromPopup;

    [DynamoDBProperty]
    public int GemsPurchasedFromPopup;

    [DynamoDBProperty]
    public int BundlesPurchasedFromPopup;

    /// <summary>
    /// These are per-store tallies, held in one fixed member per store name.
    /// </summary>
    [DynamoDBProperty]
    public int Amazon = 0;

    [DynamoDBProperty]
    public int Google = 0;

    [DynamoDBProperty]
    public int Ios = 0;

    [DynamoDBProperty]
    public int Samsung = 0;

    [DynamoDBProperty]
    public int Facebook = 0;
    }

/// <summary>
/// One aggregate row per ConditionTitle, tracking ad availability and outcomes across users.
/// </summary>
[DynamoDBTable("gp_ads_data")]
public class AdsData
    {
    [DynamoDBHashKey]
    public string ConditionTitle;

    [DynamoDBProperty]
    public int TotalAffectedUsers;

    [DynamoDBProperty]
    public int UsersAvailableForAds;

    [DynamoDBProperty]
    public int TotalAdCompleted;

    [DynamoDBProperty]
    public int TotalAdFailed; 

    [DynamoDBProperty]
    public int TotalAdClicked;

    [DynamoDBProperty]
    public int TotalButtonClicked;
    }

/// <summary>
/// Has no DynamoDB mapping; it only pairs a version number with a name.
/// </summary>
public class XmlVersionData
    {
    /// <summary>
    /// XmlSerializer, whose namespace is imported here, needs a public parameterless constructor to
    /// create instances.
    /// </summary>
    public XmlVersionData() { }
    public XmlVersionData(int _version, string _xmlname)
        {
        version = _version;
        xmlname = _xmlname;
        }

    /// <summary>
    /// XmlSerializer uses member names as element names by default, so renaming these lowercase
    /// properties changes the XML they read and write.
    /// </summary>
    public int version { get; set; }
    public string xmlname { get; set; }
    }


/// <summary>
/// Name and value pairs, one item per ConstantName. Value is always a string, so numeric constants
/// must be parsed by the reader.
/// </summary>
[DynamoDBTable("gp_constants")]
public class GPConstantsData
    {
    [DynamoDBHashKey]
    public string ConstantName;

    [DynamoDBProperty]
    public string Value;
    }

[DynamoDBTable("gp_dynamic_offers")]
public class DynamicOfferDetails
    {
    /// <summary>
    /// The partition key is an int, so offers are looked up by number rather than by title.
    /// </summary>
    [DynamoDBHashKey]
    public int OfferId;

    [DynamoDBProperty]
    public string Type;

    [DynamoDBProperty]
    public string Sku;

    [DynamoDBProperty]
    public string Title;

    [DynamoDBProperty]
    public string Description;

    [DynamoDBProperty]
    public int DiscountValue;

    [DynamoDBProperty]
    public int GemsDiscountValue;

    [DynamoDBProperty]
    public int Coins;

    [DynamoDBProperty]
    public int BundleCoins;

    [DynamoDBProperty]
    public int Gems;

    [DynamoDBProperty]
    public int BundleGems;

    [DynamoDBProperty]
    public int OnfirePower;

    [DynamoDBProperty]
    public int ExtraMoves;

    [DynamoDBProperty]
    public int InfiniteLife;

    [DynamoDBProperty]
    public int BombPower;

    [DynamoDBProperty]
    public int RainbowPower;

    [DynamoDBProperty]
    public int SwapPower;

    [DynamoDBProperty]
    public int HammerPower;

    [DynamoDBProperty]
    public int HorizontalStripe;

    [DynamoDBProperty]
    public int VerticalStripe;

    /// <summary>
    /// Hours and CountdownHours are floats, so fractional durations such as 1.5 can be stored.
    /// </summary>
    [DynamoDBProperty]
    public float Hours;

    [DynamoDBProperty]
    public string DynamoDBName;

    [DynamoDBProperty]
    public float CountdownHours;
    }

/// <summary>
/// One item per UniqueId and OfferDate pair, so a user can hold a separate record for each offer
/// date.
/// </summary>
[DynamoDBTable("gp_dynamic_offers_individuals_data")]
public class IndividualUserOfferData
    {
    [DynamoDBHashKey]
    public string UniqueId;

    [DynamoDBRangeKey]
    public string OfferDate;

    /// <summary>
    /// OfferId is a plain attribute here, not a key, so finding rows by offer alone needs a scan or
    /// a secondary index.
    /// </summary>
    [DynamoDBProperty]
    public int OfferId;

    [DynamoDBProperty]
    public string OfferStartDate;

    [DynamoDBProperty]
    public int GemsPurchasedFromShop;

    [DynamoDBProperty]
    public int BundlesPurchasedFromShop;

    [DynamoDBProperty]
    public int GemsPurchasedFromCoinShop;

    [DynamoDBProperty]
    public int BundlesPurchasedFromCoinShop;

    [DynamoDBProperty]
    public int GemsPurchasedFromLFBanner;

    [DynamoDBProperty]
    public int BundlesPurchasedFromLFBanner;

    [DynamoDBProperty]
    public int PopupViewed;

    [DynamoDBProperty]
    public int PopupClicked;

    [DynamoDBProperty]
    public int GemsPurchasedFromPopup;

    [DynamoDBProperty]
    public int BundlesPurchasedFromPopup;

    [DynamoDBProperty]
    public int TotalSalePurchases;

    [DynamoDBProperty]
    public int OfferByModule;

    [DynamoDBProperty]
    public int CountDownButtonClick;

    [DynamoDBProperty]
    public int ShopVisit;

    [DynamoDBProperty]
    public int CoinShopVisit;

    [DynamoDBProperty]
    public int OfferStarted;
    [DynamoDBProperty]
    public string UpdatedDate;
    [DynamoDBProperty]
    public string UpdatedDateTime;
    }

/// <summary>
/// Keyed by the string OfferTitle rather than the int OfferId used by DynamicOfferDetails, so these
/// aggregates are matched to offers by title.
/// </summary>
[DynamoDBTable("gp_dynamic_offers_all_data")]
public class OfferDataForAllUsers
    {
    [DynamoDBHashKey]
    public string OfferTitle;

    [DynamoDBProperty]
    public int TotalAffectedUsers;

    [DynamoDBProperty]
    public int TotalPurchaseFromCoinShop;

    [DynamoDBProperty]
    public int GemsPurchasedFromCoinShop;

    [DynamoDBProperty]
    public int BundlesPurchasedFromCoinShop;

    [DynamoDBProperty]
    public int TotalPurchaseFromShop;

    [DynamoDBProperty]
    public int GemsPurchasedFromShop;

    [DynamoDBProperty]
    public int BundlesPurchasedFromShop;

    [DynamoDBProperty]
    public int TotalPurchaseFromLFBanner;

    [DynamoDBProperty]
    public int GemsPurchasedFromLFBanner;

    [DynamoDBProperty]
    public int BundlesPurchasedFromLFBanner;

    [DynamoDBProperty]
    public int PopupViewed;

    [DynamoDBProperty]
    public int PopupClicked;

    [DynamoDBProperty]
    public int TotalPurchaseFromPopup;

    [DynamoDBProperty]
    public int GemsPurchasedFromPopup;

    [DynamoDBProperty]
    public int BundlesPurchasedFromPopup;

    [DynamoDBProperty]
    public int Amazon;

    [DynamoDBProperty]
    public int Google;

    [DynamoDBProperty]
    public int Ios;

    [DynamoDBProperty]
    public int Samsung;

    [DynamoDBProperty]
    public int Facebook;

    [DynamoDBProperty]
    public int ShopVisit;

    [DynamoDBProperty]
    public int CoinShopVisit;

    [DynamoDBProperty]
    public int CountDownButtonClick;
    }

/// <summary>
/// Mixes fields and auto-properties; both carry the same attributes.
/// </summary>
[DynamoDBTable("gp_starter_offers_data")]
public class StarterOfferData
    {
    [DynamoDBHashKey]
    public string UniqueId;

    /// <summary>
    /// PopupViewed is the range key, so each distinct view count for a UniqueId is its own item,
    /// and saving with a count already used overwrites it.
    /// </summary>
    [DynamoDBRangeKey]
    public int PopupViewed { get; set; }

    [DynamoDBProperty]
    public string OfferType;

    [DynamoDBProperty]
    public string OfferShownDate;

    [DynamoDBProperty]
    public string AppVersion;

    [DynamoDBProperty]
    public string Plateform { get; set; }

    [DynamoDBProperty]
    public int SessionCount { get; set; }

    [DynamoDBProperty]
    public int LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public int LastLevelRetry { get; set; }

    [DynamoDBProperty]
    public int PlayingDay { get; set; }

    [DynamoDBProperty]
    public int PurchaseStatus;
    [DynamoDBProperty]
    public string UpdatedDate;
    [DynamoDBProperty]
    public string UpdatedDateTime;
   }

/// <summary>
/// Each session is one item under UniqueId plus the int SessionId, so callers must keep SessionId
/// distinct per user to avoid overwriting an earlier session.
/// </summary>
[DynamoDBTable("gp_session_data")]
public class SessionData
    {
    [DynamoDBHashKey]
    public string UniqueId;

    [DynamoDBRangeKey]
    public int SessionId;

    [DynamoDBProperty]
    public string StartTime;

    [DynamoDBProperty]
    public string CompTime;

    /// <summary>
    /// SpentAmount is a float while TotalPurchase is an int count, so the amount can hold
    /// fractional values.
    /// </summary>
    [DynamoDBProperty]
    public float SpentAmount;

    [DynamoDBProperty]
    public int TotalPurchase;

    [DynamoDBProperty]
    public string InterSessionTime;

    [DynamoDBProperty]
    public string SessionDuration;

    [DynamoDBProperty]
    public int PlayedTotalLevels;

    [DynamoDBProperty]
    public int TimeChanged;

    [DynamoDBProperty]
    public int CompletedLevels;

    [DynamoDBProperty]
    public int TotalRetries;

    [DynamoDBProperty]
    public int TotalSpentCoins;

    [DynamoDBProperty]
    public int TotalSpentGems;

    [DynamoDBProperty]
    public string UpdatedDate;
    [DynamoDBProperty]
    public string UpdatedDateTime;

    [DynamoDBProperty]
    public float GameLoadingTime;

    [DynamoDBProperty]
    public string ScreenFlow;

    /// <summary>
    /// Every new instance starts with ScreenFlow set to "NA" instead of null, and keeps that value
    /// until a caller assigns it.
    /// </summary>
    public SessionData()
        {
        ScreenFlow = "NA";
        }

    }

///<summary>
///DynamoDB entity class for having all the average informations needed for created levels
///</summary>
[System.Serializable]
[DynamoDBTable("gp_episode1_avg_level_data")]
public class Episode1AverageLevelData
{
    /// <summary>
    /// The hash key is the ObjectiveMode enum and the range key is the LevelDifficulty enum, so
    /// there is one averages row per mode and difficulty pair.
    /// </summary>
    [DynamoDBHashKey]
    public ObjectiveMode ObjectiveMode;

    [DynamoDBRangeKey]
    public LevelDifficulty LevelType;

    [DynamoDBProperty]
    public int AverageRetry;

    /// <summary>
    /// Holds a retry count that is stored next to AverageRetry; nothing in this class uses it.
    /// </summary>
    [DynamoDBProperty]
    public int CheckForAverageRetryAfterRetryCount;

    [DynamoDBProperty]
    public float AverageRetryPercentage;

    [DynamoDBProperty]
    public int AverageRemainingObjective;

    [DynamoDBProperty]
    public int CheckForAverageObjectiveAfterRetryCount;

    [DynamoDBProperty]
    public float AverageObjectivePercentage;

    /// <summary>
    /// Id is an ordinary attribute and not part of the key, so two rows may share an Id.
    /// </summary>
    [DynamoDBProperty]
    public int Id;
}
