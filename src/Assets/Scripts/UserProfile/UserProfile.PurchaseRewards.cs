using System.Xml;
using System.Xml.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Linq;
using System.Media;
using Stopwatch = System.Diagnostics.Stopwatch;

public class PowerData {
  public int _powerId;
  public int _powerCount;
  public string _powerDesc;

  public PowerData() {

  }
  public PowerData(int powerId, int powerCount, string powerDesc) {
    _powerId = powerId;
    _powerCount = powerCount;
    _powerDesc = powerDesc;
  }
}

public partial class UserProfile : MonoBehaviour {

  private static string _currentTheme = "Valentine2017";
  private static bool _isRuntimeEpisode = false;
  public static bool _SpecialModeTesting = false;
  public static bool isGetUserAgeFromPopup = false;

  public enum LevelMode
  {
    Regular = 1,
    Special,
    Cage
  };

  public enum UserType
  {
    Poor,
    Average,
    Good,
    Expert,
    NotDefined
  }

  public enum XmlToSave
  {
    UserXml = 1, /*Save only user data*/
    LevelXml, /*Save only level data*/
    UserAndLevelXml, /*Save only user and level data*/
    AllXml /*Save all data*/
  }

  public static int EpisodeTotalLevels = 40;
  private static List<SessionData> _sessionDetails = new List<SessionData>();
  private static List<QuestData> _questDetails = new List<QuestData>();

  public static string uniqueId = string.Empty;
  public static int Me_Age = 0;
  public static bool allowToUseGoldDirectly = false;

  public static string LevelName = "1";
  private static int _CurrentLevel = 1;
  private static int _TotalLevels = 160;
  private static int _TotalThemeLevles = 25;
  public static int UnlockLevelForTheme = 5;
  private static int _CurrencyBalance = 0;

  public static DateTime firstPlayingDay = System.DateTime.UtcNow;

  private static int _GemsBalance = 0;

  public static bool fromTop = false;
  public static float DefaultThresoldTime = 10.0f;

  public static string UserEmailId = "NA";
  public static int UserPasswordMinLength = 4;
  public static string previousFacebookId = "1";

  [HideInInspector]
  public static string UserName = "Guest User";

  #region Misc
  public static void ProcessInAppReward(SkuData skuData)
  {
    Singleton<StartupOfferController>.Instance.isStartupOfferAvailable = false;
    if(skuData.sku.Contains("spuseroffer"))
    {
      Singleton<OfferController>.Instance.UpdateOfferPurchaseCount();
    }
    List<PurchaseRewards> purchaseRewards = skuData.purchaserewardsdata;
    foreach (PurchaseRewards reward in purchaseRewards)
    {
      string rewardid = reward.rewardtype;
      int rewardValue = reward.rewardvalue;
      switch (rewardid)
      {
        case "coin":
          AddCurrency(rewardValue, goldType: "Purchased");
          SetPurchasedGold(rewardValue, true);
          break;
        case "gems":
          break;
        case "power-1":
          instance.SetPowerCount(1, instance.GetPowerCount(1) + rewardValue);
          break;
        case "power-2":
          instance.SetPowerCount(2, instance.GetPowerCount(2) + rewardValue);
          break;
        case "power-3":
          instance.SetPowerCount(3, instance.GetPowerCount(3) + rewardValue);
          break;
        case "power-4":
          instance.SetPowerCount(4, instance.GetPowerCount(4) + rewardValue);
          break;
        case "power-5":
          instance.SetPowerCount(5, instance.GetPowerCount(5) + rewardValue);
          break;
        case "power-6":
          instance.SetPowerCount(6, instance.GetPowerCount(6) + rewardValue);
          break;
        case "power-7":
          instance.SetPowerCount(7, instance.GetPowerCount(7) + rewardValue);
          break;
        case "power-8":
          instance.SetPowerCount(8, instance.GetPowerCount(8) + rewardValue);
          break;
        case "power-9":
          instance.SetPowerCount(9, instance.GetPowerCount(9) + rewardValue);
          break;
        case "power-10":
          instance.SetPowerCount(10, instance.GetPowerCount(10) + rewardValue);
          break;
        case "power-11":
          instance.SetPowerCount(11, instance.GetPowerCount(11) + rewardValue);
          break;
        case "power-12":
          instance.SetPowerCount(12, instance.GetPowerCount(12) + rewardValue);
          break;
        case "power-20":
          Singleton<LifeController>.Instance.StartInfiniteTimer(reward.rewardvalue * 3600);
          break;
      }
    }

    if (skuData.sku.Contains("bundle"))
    {
      if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
      {
        UserProfile.instance.HasPurchasedPowerBundle = true;
        GamePlayUI.instance.SetPowerCounts();
      }
      else
      {
        GameObject boostScreenRef = GameObject.Find("BoostScreen");
        if (boostScreenRef != null && boostScreenRef.activeInHierarchy)
        {
          UserProfile.instance.HasPurchasedPowerBundle = true;
          boostScreenRef.GetComponent<BoostScreen>().UpdatePowerData();
        }
      }
    }

    float total = PlayerPrefs.GetFloat("TotalSpentAmount", 0.0f);
    total += (skuData.baseprice).TryParseFloat();

    UpdateSpentAmount(total, true);

    Singleton<SessionManager>.Instance.UpdateSpentAmount((skuData.baseprice).TryParseFloat(0.99f));
    Singleton<SessionManager>.Instance.UpdatePurchaseCount();

    //To remove specialoffers after purcahse
    if (skuData.sku == "com.icecream.match.3.puzzle.specialoffer01" || skuData.sku == "com.icecream.match.3.puzzle.specialoffer02")
    {
      if (Singleton<InAppoffersManager>.Instance != null)
      {
        Singleton<InAppoffersManager>.Instance.OnOfferinappDone();
      }
      else
      {
        PlayerPrefs.SetInt("offerFinishedFor", 1);
      }
    }
    instance.UpdatePurchaseStatus(skuData);
    instance.CreatePurchaseDetailsNode(skuData.sku, skuData.price, CurrencyBalance);
  }

  public void UpdateLevelCompleteRewards(LevelData ld, int reward)
  {
    ld.CoinRewards = reward;
  }

  public void UpdatePurchaseStatus(SkuData skuData)
  {
    bool purchaseStatus = false;
    if (PlatForm == "Google")
    {
      if (Singleton<InAppDataManager>.Instance.OrderReceiptId.Contains("GPA"))
      {
        purchaseStatus = true;
      }
    }
    else if (PlatForm == "Samsung")
    {
      purchaseStatus = true;
    }
    else if (PlatForm == "Amazon")
    {
      purchaseStatus = true;
    }
    else if (PlatForm == "Ios")
    {
      purchaseStatus = Singleton<InAppDataManager>.Instance.OrderReceiptId.All(char.IsDigit);
    }
    if (purchaseStatus || Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Local)
    {
      UpdateTotalInAppCount();
      if (purchaseStatus)
      {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("ProductSku", skuData.sku);
        parameters.Add("InAppCount", GetTotalInAppCount());
        parameters.Add("UserType", (GetTotalInAppCount() <= 1 ? "NonPaying" : "Paying"));
        parameters.Add("UniqueId", uniqueId);
        parameters.Add("CampaignSource",Singleton<CampaignManager>.Instance.CampaignSource);
        Singleton<FacebookManager>.Instance.LogInAppEvents(skuData.priceamountmicros, parameters, Singleton<InAppDataManager>.Instance.CurrancyCode);

        Singleton<AppsFlyerManager>.Instance.TrackPurchaseEventEvent(skuData);

        float price = ((skuData.baseprice).TryParseFloat(0.99f)) * 100;

        #region Analytics
        if (Constants.isAgeAbove13)
        {
          Singleton<GameAnalyticsController>.Instance.InAppTracking("Gems", skuData.inappdescription, "ShopScreen", price.ToString(), Singleton<InAppDataManager>.Instance.PurchaseReceipt, Singleton<InAppDataManager>.Instance.Signature);
          Singleton<DataBaseManager>.Instance.GA_InappUserType();
        }
        #endregion

      }
      ReadPurchaseDetails(true);
    }
  }

  /// <summary>
  /// Function will Open rating url
  /// </summary>
  public void OpenApplicationReviewPage()
  {
    PlayerPrefs.SetInt("RateUsDone", 1);
    Application.OpenURL(RateUsURL);
  }

  /// <summary>
  /// API for Post comment
  /// </summary>
  /// <param name="Comment">Comment.</param>
  /// <param name="PurchaseStatus">Purchase status.</param>
  public void CallCommnetFunc(string Comment, int PurchaseStatus)
  {
    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Local)
    {
      StartCoroutine(SendComment(Comment, PurchaseStatus));
    }
  }

  /// <summary>
  /// Sends the comment.
  /// </summary>
  /// <param name="Comment">Comment.</param>
  /// <param name="PurchaseStatus">Purchase status.</param>
  IEnumerator SendComment(string Comment, int PurchaseStatus)
  {
    string ServerUrl = "http://comments.example/serverdata/icecreamparadise/usercomments.php";

    string Version = AppVersion;
    string OperatingSystem = SystemInfo.operatingSystem;
    string DeviceModel = SystemInfo.deviceModel;

    int purchaseStatus = (GetTotalInAppCount() > 0) ? 1 : 0;
    WWWForm form = new WWWForm();
    form.AddField("AppVersion", Version);
    form.AddField("OS", OperatingSystem);
    form.AddField("platform", PlatForm);
    form.AddField("Model", DeviceModel);
    form.AddField("isPaying", purchaseStatus);
    form.AddField("Comment", Comment);

    WWW www = new WWW(ServerUrl, form);
    yield return www;

    if (www.error != null)
    {
#if UNITY_STANDALONE_WIN || UNITY_EDITOR
      Debug.Log("WWW Error: " + www.error);
#endif
    }
  }

  /// <summary>
  /// Determines whether this instance check if level exists the specified levelName.
  /// </summary>
  /// <returns>The check if level exists.</returns>
  /// <param name="levelName">Level name.</param>
  public XDocument CheckIfLevelExists(string levelName, string directoryName)
  {
    XDocument levelXDoc = null;
    string encryptedLevelName = DataEncryptor.Encrypt(levelName + ".xml").Replace('/', '#');
    if (XMLParser.FileExistsInDirectory(encryptedLevelName, directoryName, true))
    {
      levelXDoc = XMLParser.ParseXML(encryptedLevelName, XMLParser.FileLocation.PersistantResource, true, directoryName);
    }
    return levelXDoc;
  }

  public string GetEncryptedString(string FileName)
  {
    return DataEncryptor.GetEncryptedString(FileName);
  }
  #endregion

  #region Flurry
  public void FlurryForInapp_Old(string ProductId, string lastScreen, int FlurryInappreasonId)
  {
    if (ProductId != string.Empty)
    {
      SkuData skuData = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(ProductId);
      if (skuData != null)
      {
        PlayerPrefs.SetInt("PurchaseStatus", 1);

        LevelData levelData = GetLevelData(LastUnlokedLevel);

        if (GetTotalInAppCount() == 1)
        {
          if (levelData != null)
          {
            string firstPurchaseInfo = skuData.baseprice + "_" + FlurryInappreasonId + "_"
              + ("LN-" + LastUnlokedLevel) + "_" + ("Retry-" + levelData.EasyLevelRetry);

            PlayerPrefs.SetString("FirstInAppDetails", firstPurchaseInfo);
          }
        }

        else if (GetTotalInAppCount() == 2)
        {
          int checkValFlag = 0;

          string secondInappFlurryEventOfProduct = string.Empty;

          string firstInappInfo = PlayerPrefs.GetString("FirstInAppDetails", string.Empty);
          if (firstInappInfo != string.Empty)
          {
            float firstInappCost = 0;
            float.TryParse(firstInappInfo.Split(new[] { "_" }, System.StringSplitOptions.None)[0], out firstInappCost);

            if (float.Parse(skuData.baseprice) < firstInappCost)
              checkValFlag = -1;

            else if (float.Parse(skuData.baseprice) > firstInappCost)
              checkValFlag = 1;

            if (checkValFlag == 0)
            {
              secondInappFlurryEventOfProduct = "3_Second_In_App_Purchase_" + "Same_Value";
            }
            else if (checkValFlag == -1)
            {
              secondInappFlurryEventOfProduct = "2_Second_In_App_Purchase_" + "Less_Value";
            }
            else if (checkValFlag == 1)
            {
              secondInappFlurryEventOfProduct = "1_Second_In_App_Purchase_" + "More_Value";
            }
          }
        }
      }
    }
  }
  #endregion

  #region Life
  public void InFinteLife(int seconds = 60 * 60)
  {
  }
  #endregion

  public float CheckForThemeSaleTimer()
  {
    return -1;
  }

  public bool CheckForAppInstalled(string packageName = "com.lannolin.match3_balloon_puzzle_game")
  {
    AndroidJavaClass plugin = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
    AndroidJavaObject unityActivity;
    var UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

    unityActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    bool appInstalledOrNot = plugin.CallStatic<bool>("appInstalledOrNot", unityActivity, packageName);
    return appInstalledOrNot;
  }

  #region NetX AB

  public void SetUserAvgData()
  {
    UserAverageData userAvgData = new UserAverageData();
    int day = GetPlayingDay();
    int activeday = GetActivePlayingDay();
    userAvgData.AvgSpendingCoins = LevelDetails.Sum(f => f.TotalSpentCoin) / day;
    userAvgData.AvgSpendingGems = LevelDetails.Sum(f => f.TotalSpentGems) / day;
    userAvgData.AvgDailyCompletedLevels = (LevelDetails.Count - 1) / day;
    userAvgData.AvgDailySessions = SessionDetails.Count / day;
    userAvgData.AvgTotalTimeSpent = GetTotalSessionDuration(day, true);
    userAvgData.AvgTotalRetries = LevelDetails.Sum(f => f.TotalLevelRetry) / day;
    userAvgData.AvgDailyPurchase = SessionDetails.Sum(f => f.TotalPurchase) / day;
    userAvgData.AvgDiffNoOfLevelsBW2Purchase = GetDiffOfLevelsBwPurchase(day);
    userAvgData.AvgRetryInHardLevels = LevelDetails.Sum(f => f.HardLevelRetry) / day;
    userAvgData.AvgRetryInMediumPlusLevels = LevelDetails.Sum(f => f.MediumPlusLevelRetry) / day;
    userAvgData.ActiveDaysAvgSpendingCoins = LevelDetails.Sum(f => f.TotalSpentCoin) / activeday;
    userAvgData.ActiveDaysAvgSpendingGems = LevelDetails.Sum(f => f.TotalSpentGems) / activeday;
    userAvgData.ActiveDaysAvgDailyCompletedLevels = (LevelDetails.Count - 1) / activeday;
    userAvgData.ActiveDaysAvgDailySessions = SessionDetails.Count / activeday;
    userAvgData.ActiveDaysAvgTotalTimeSpent = GetTotalSessionDuration(activeday, true);
    userAvgData.ActiveDaysAvgTotalRetries = LevelDetails.Sum(f => f.TotalLevelRetry) / activeday;
    userAvgData.ActiveDaysAvgDailyPurchase = SessionDetails.Sum(f => f.TotalPurchase) / activeday;
    userAvgData.ActiveDaysAvgDiffNoOfLevelsBW2Purchase = GetDiffOfLevelsBwPurchase(activeday);
    userAvgData.ActiveDaysAvgRetryInHardLevels = LevelDetails.Sum(f => f.HardLevelRetry) / activeday;
    userAvgData.ActiveDaysAvgRetryInMediumPlusLevels = LevelDetails.Sum(f => f.MediumPlusLevelRetry) / activeday;
    userAvgData.UserType = currentUserType.ToString();
    Singleton<DataBaseManager>.Instance.UpdateUserAverageData(userAvgData);
  }

  public float GetDiffOfLevelsBwPurchase(int day)
  {
    float levelDiff = 0f;
    if (PurchaseDetails.Count > 1)
    {
      for (int i = 0; i < PurchaseDetails.Count - 1; i++)
      {
        levelDiff = levelDiff + (PurchaseDetails[i + 1].LastUnlockedLevel - PurchaseDetails[i].LastUnlockedLevel);
      }
    }
    else
    {
      levelDiff = 0;
    }
    return (levelDiff / day);
  }
  #endregion
  public void UpdateCollectedRewards(GameRewardType RewardId, int rewardvalue)
  {
    switch (RewardId)
    {
      case GameRewardType.Hammer://hammer
        instance.SetPowerCount(1, instance.GetPowerCount(1) + rewardvalue);
        break;

      case GameRewardType.Swap://swap
        instance.SetPowerCount(2, instance.GetPowerCount(2) + rewardvalue);
        break;

      case GameRewardType.BombGameplay://wrapped
        instance.SetPowerCount(6, instance.GetPowerCount(6) + rewardvalue);
        break;

      case GameRewardType.Rainbow://rainbow
        instance.SetPowerCount(7, instance.GetPowerCount(7) + rewardvalue);
        break;

      case GameRewardType.Horizontal_Stripe://hstripe
        instance.SetPowerCount(4, instance.GetPowerCount(4) + rewardvalue);
        break;

      case GameRewardType.Bomb://vBomb
        instance.SetPowerCount(9, instance.GetPowerCount(9) + rewardvalue);
        break;

      case GameRewardType.Vertical_Stripe://vstripe
        instance.SetPowerCount(3, instance.GetPowerCount(3) + rewardvalue);
        break;

      case GameRewardType.OnFire:
        instance.SetPowerCount(11, instance.GetPowerCount(11) + rewardvalue);
        break;

      case GameRewardType.MovesPlus:
        instance.SetPowerCount(12, instance.GetPowerCount(12) + rewardvalue);
        break;

      case GameRewardType.Coin:
        AddCurrency(rewardvalue, false, "Free");
        break;

      case GameRewardType.Gems:
        AddGems(rewardvalue, false, "Free");
        break;

      case GameRewardType.InfiniteLife:
        Singleton<LifeController>.Instance.StartInfiniteTimer(rewardvalue * 3600);
        break;
    }
  }

  public void FlurryForGemsPurchase(string descreption, bool purchaesSuccess = false)
  {
    if (descreption == "Stack Of Gems")
    {
      if (!purchaesSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_Stack_of_Gems", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_SOG", true);
      }
    }
    else if (descreption == "Chest Of Gems")
    {
      if (!purchaesSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_Chest_of_Gems", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_COG", true);
      }
    }
    else if (descreption == "Piles Of Gems")
    {
      if (!purchaesSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_Piles_of_Gems", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_POG", true);
      }
    }
    else if (descreption == "Vault Of Gems")
    {
      if (!purchaesSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_Vault_of_Gems", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_VOG", true);
      }
    }
    else if (descreption == "Bag Of Gems")
    {
      if (!purchaesSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_Bag_of_Gems", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_BOG", true);
      }
    }
    else if (descreption == "Ultimate Gems Pack")
    {
      if (!purchaesSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_Ultimate_Gems_Pack", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_UGOP", true);
      }
    }
  }

  public void FlurryForOfferPurchase(string offerDescreption, bool purchaseSuccess = false)
  {
    if (offerDescreption == "gems_1.99")
    {
      if (!purchaseSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_LTO_1_99", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_LTO_1_99", true);
      }
    }
    else if (offerDescreption == "gems_4.99")
    {
      if (!purchaseSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_LTO_4_99", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_LTO_4_99", true);
      }
    }
    else if (offerDescreption == "gems_9.99")
    {
      if (!purchaseSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_LTO_9_99", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_LTO_9_99", true);
      }
    }
    else if (offerDescreption == "bundle_1.99")
    {
      if (!purchaseSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_LTO_Bundle_1_99", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_LTO_Bundle_1_99", true);
      }
    }
    else if (offerDescreption == "bundle_4.99")
    {
      if (!purchaseSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_LTO_Bundle_4_99", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_LTO_Bundle_4_99", true);
      }
    }
    else if (offerDescreption == "bundle_9.99")
    {
      if (!purchaseSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_LTO_Bundle_9_99", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_LTO_Bundle_9_99", true);
      }
    }
    else if (offerDescreption == "bundle_14.99")
    {
      if (!purchaseSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_LTO_Bundle_14_99", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_LTO_Bundle_14_99", true);
      }
    }
    else if (offerDescreption == "bundle_24.99")
    {
      if (!purchaseSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_LTO_Bundle_24_99", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_LTO_Bundle_24_99", true);
      }
    }
    else if (offerDescreption == "bundle_34.99")
    {
      if (!purchaseSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_LTO_Bundle_34_99", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_LTO_Bundle_34_99", true);
      }
    }
    else if (offerDescreption == "bundle_49.99")
    {
      if (!purchaseSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_LTO_Bundle_49_99", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_LTO_Bundle_49_99", true);
      }
    }
    else if (offerDescreption == "bundle_74.99")
    {
      if (!purchaseSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_LTO_Bundle_74_99", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_LTO_Bundle_74_99", true);
      }
    }
    else if (offerDescreption == "bundle_84.99")
    {
      if (!purchaseSuccess)
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Click_on_LTO_Bundle_84_99", true);
      }
      else
      {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Successful_LTO_Bundle_84_99", true);
      }
    }
  }
}
