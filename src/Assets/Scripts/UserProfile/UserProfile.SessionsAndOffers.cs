/*
 * Keeps the player's profile data for sessions, purchases, levels and activity days, held in XML
 * documents and PlayerPrefs, and writes each document back through XMLParser with encryption on.
 * Session rows and level rows are kept twice, in an XDocument and in an in-memory list, and the
 * methods here change both together before saving. Purchase history is sorted into a payer type,
 * and the prices of the user's past in-app items pick an offer id for DataBaseManager. DataLoader
 * is the start-up coroutine that loads every store in a fixed order, then sets the playing day,
 * device kind and user type.
 */
using Firebase.Analytics;
using LannoLin;
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UnityEngine;

public partial class UserProfile : MonoBehaviour
{
	/// <summary>
	/// Adds a session row for sessionId only if no row with that id exists yet; a duplicate id
	/// changes nothing and saves nothing. Counters start at zero and StartTime is taken from the
	/// server clock.
	/// </summary>
	public void CreateSessionNode(int sessionId, TimeSpan timeSpan)
	{
		string empty = string.Empty;
		// The gap since the last session is written as HH:mm:ss, with a day field in front only
		// when Days is above zero. For example, 1 day 2 h 3 m 4 s becomes "01:02:03:04", and 2 h 3
		// m 4 s becomes "02:03:04".
		empty = ((timeSpan.Days <= 0) ? (timeSpan.Hours.ToString("D2") + ":" + timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2")) : (timeSpan.Days.ToString("D2") + ":" + timeSpan.Hours.ToString("D2") + ":" + timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2")));
		SessionData sessionData = new SessionData
		{
			SessionId = sessionId,
			StartTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
			CompTime = "0",
			SpentAmount = 0f,
			TotalPurchase = 0,
			InterSessionTime = empty,
			SessionDuration = "00:00:00",
			PlayedTotalLevels = 0,
			TimeChanged = 0,
			CompletedLevels = 0,
			TotalRetries = 0,
			TotalSpentCoins = 0,
			TotalSpentGems = 0,
			GameLoadingTime = GameLoadingTime,
			ScreenFlow = "NA"
		};
		int num = _sessionDetails.FindIndex((SessionData o) => o.SessionId == sessionId);
		if (num == -1)
		{
			// The XML node and the list entry are added together so that _sessionDetails and
			// xdoc_sessionDetails stay in step, and the file is saved at once.
			xdoc_sessionDetails.Root.Add(new XElement("Session", new XAttribute("id", sessionData.SessionId + string.Empty), new XAttribute("StartTime", sessionData.StartTime), new XAttribute("CompTime", sessionData.CompTime), new XAttribute("SpentAmount", sessionData.SpentAmount), new XAttribute("TotalPurchase", sessionData.TotalPurchase), new XAttribute("InterSessionTime", sessionData.InterSessionTime), new XAttribute("SessionDuration", sessionData.SessionDuration), new XAttribute("PlayedTotalLevels", sessionData.PlayedTotalLevels), new XAttribute("TimeChanged", sessionData.TimeChanged), new XAttribute("CompletedLevels", sessionData.CompletedLevels), new XAttribute("TotalRetries", sessionData.TotalRetries), new XAttribute("TotalSpentCoins", sessionData.TotalSpentCoins), new XAttribute("TotalSpentGems", sessionData.TotalSpentCoins), new XAttribute("GameLoadingTime", sessionData.GameLoadingTime), new XAttribute("ScreenFlow", sessionData.ScreenFlow)));
			_sessionDetails.Add(sessionData);
			CommitSessionDataXML();
		}
	}

	/// <summary>
	/// Rebuilds the session document from its bundled template and saves it before reloading, so
	/// that LoadSessionData reads the emptied file and not the old rows.
	/// </summary>
	public void DeleteSessionData()
	{
		xdoc_sessionDetails = CreateXMl(xdoc_sessionDetails, session_XML_Name, "DataFiles/SessionDetails");
		CommitSessionDataXML();
		LoadSessionData();
	}

	public void CommitSessionDataXML()
	{
		// Writes the in-memory session document to session_XML_Name with encryption on; changes to
		// xdoc_sessionDetails are kept only after this call.
		XMLParser.SaveXML(xdoc_sessionDetails, session_XML_Name, isEncrypted: true);
	}

	/// <summary>
	/// Sets PayingUserType from the purchase history. flag means a big spender: one item at 9.99 or
	/// more, or a total at 9.99 or more. flag2 means three or more purchases. flag3 means one or
	/// two purchases.
	/// </summary>
	private void ReadPurchaseDetails(bool shouldUpdateData = true)
	{
		List<XElement> list = xdoc_purchaseDetails.Root.Descendants("PurchasedProduct").ToList();
		bool flag = false;
		bool flag2 = false;
		bool flag3 = false;
		if (list.Count >= 3)
		{
			flag2 = true;
		}
		else if (list.Count > 0)
		{
			flag3 = true;
		}
		float num = 0f;
		foreach (XElement item in list)
		{
			string value = item.Attribute("sku").Value;
			SkuData skuDataForKey = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(value);
			if (skuDataForKey != null)
			{
				// Prices come from the SKU base price text through TryParseFloat, with 0.99 as the
				// default argument. SKUs that InAppDataManager doesn't know add nothing to the
				// total.
				num += skuDataForKey.baseprice.TryParseFloat(0.99f);
				if (skuDataForKey.baseprice.TryParseFloat(0.99f) >= 9.99f)
				{
					flag = true;
				}
			}
		}
		if (num >= 9.99f)
		{
			flag = true;
		}
		// Both flags set gives "Both", then "Whale", then "Frequent". One or two cheap buys give
		// "BabyFish", and no purchases give "NonPayer". Example: two items at 4.99 add up to 9.98,
		// which is under 9.99, so the result is "BabyFish".
		PayingUserType = ((flag && flag2) ? "Both" : ((flag) ? "Whale" : ((flag2) ? "Frequent" : ((!flag3) ? "NonPayer" : "BabyFish"))));
	}

	/// <summary>
	/// Picks an offer id from the prices of the user's past in-app types, in list order, and stores
	/// it through SetUserOfferId. It then reports the inputs and the chosen branch (logGroup) to
	/// UpdateConditionalOfferData. If the most expensive item is among the latest purchases, the
	/// next higher price tier is offered; otherwise the max price tier itself is offered.
	/// </summary>
	public void CheckForOffer()
	{
		List<float> list = new List<float>();
		foreach (string lstUserInAppType in Singleton<DataBaseManager>.Instance.lstUserInAppTypes)
		{
			SkuData skuDataForDescriptions = Singleton<InAppDataManager>.Instance.GetSkuDataForDescriptions(lstUserInAppType);
			if (skuDataForDescriptions != null)
			{
				list.Add(skuDataForDescriptions.baseprice.TryParseFloat(0.99f));
			}
		}
		int num = 0;
		float conditionalPercentage = 0f;
		// list.Max throws InvalidOperationException on an empty list, so at least one known SKU
		// must be present.
		float num2 = list.Max();
		int count = list.Count;
		int num3 = 0;
		bool isHigherPriceShown = false;
		string logGroup = "1";
		// With one or two purchases under 9.99, the next higher tier is always offered;
		// isHigherPriceShown only records whether the last purchase was the max. At 9.99 or more,
		// the next tier is offered only when the last purchase was the max.
		if (list.Count <= 2)
		{
			num = count;
			conditionalPercentage = 0f;
			if (num2 <= 9.99f)
			{
				logGroup = "1-1";
				num3 = GetOfferIdFromPrice(GetNextHigherIAP(num2));
				Singleton<DataBaseManager>.Instance.SetUserOfferId(num3);
				if (list[count - 1] == num2)
				{
					isHigherPriceShown = true;
				}
			}
			else if (list[count - 1] == num2)
			{
				logGroup = "1-2-1";
				isHigherPriceShown = true;
				num3 = GetOfferIdFromPrice(GetNextHigherIAP(num2));
				Singleton<DataBaseManager>.Instance.SetUserOfferId(num3);
			}
			else
			{
				logGroup = "1-2-2";
				isHigherPriceShown = false;
				num3 = GetOfferIdFromPrice(num2);
				Singleton<DataBaseManager>.Instance.SetUserOfferId(num3);
			}
		}
		else
		{
			num = count;
			conditionalPercentage = 0f;
			if (num2 <= 9.99f)
			{
				// With three or more purchases and a max of 9.99 or less, only the last two
				// purchases are checked for the max price.
				if (list[count - 1] == num2 || list[count - 2] == num2)
				{
					logGroup = "2-1-1";
					num3 = GetOfferIdFromPrice(GetNextHigherIAP(num2));
					Singleton<DataBaseManager>.Instance.SetUserOfferId(num3);
					isHigherPriceShown = true;
				}
				else
				{
					logGroup = "2-1-2";
					num3 = GetOfferIdFromPrice(num2);
					Singleton<DataBaseManager>.Instance.SetUserOfferId(num3);
					isHigherPriceShown = false;
				}
			}
			else
			{
				// For bigger spenders, the number of recent purchases checked shrinks as a share
				// of the history. Example: 10 purchases is more than 6, so 33% applies,
				// RoundToInt(3.3) is 3, and indices 7 to 9 are scanned. With 5 purchases, 50%
				// gives 2.5, and Mathf rounds that to the even number 2.
				if (count > 30)
				{
					logGroup = "2-2-1";
					conditionalPercentage = 15f;
					num = Mathf.RoundToInt((float)count * 15f / 100f);
				}
				else if (count > 15)
				{
					logGroup = "2-2-2";
					conditionalPercentage = 25f;
					num = Mathf.RoundToInt((float)count * 25f / 100f);
				}
				else if (count > 6)
				{
					logGroup = "2-2-3";
					conditionalPercentage = 33f;
					num = Mathf.RoundToInt((float)count * 33f / 100f);
				}
				else
				{
					logGroup = "2-2-4";
					conditionalPercentage = 50f;
					num = Mathf.RoundToInt((float)count * 50f / 100f);
				}
				// num4 is the first index of the recent window; the loop sets flag if any price in
				// the window equals the overall max.
				int num4 = count - num;
				bool flag = false;
				for (int i = num4; i < count; i++)
				{
					if (list[i] == num2)
					{
						flag = true;
					}
				}
				if (flag)
				{
					isHigherPriceShown = true;
					num3 = GetOfferIdFromPrice(GetNextHigherIAP(num2));
					Singleton<DataBaseManager>.Instance.SetUserOfferId(num3);
				}
				else
				{
					logGroup = "2-2-5";
					isHigherPriceShown = false;
					num3 = GetOfferIdFromPrice(num2);
					Singleton<DataBaseManager>.Instance.SetUserOfferId(num3);
				}
			}
		}
		// The offer flag is "Yes" only for a positive id; GetOfferIdFromPrice returns -1 above
		// 84.99.
		Singleton<DataBaseManager>.Instance.UpdateConditionalOfferData(num3, count, conditionalPercentage, num2, num, isHigherPriceShown, logGroup, (num3 > 0) ? "Yes" : "No");
	}

	/// <summary>
	/// Maps a price to the next price step up. Anything above 84.99 caps at 99.99, and anything
	/// under 1.99 gives 1.99. Example: 9.99 gives 14.99, and 12.00 also gives 14.99.
	/// </summary>
	private float GetNextHigherIAP(float lastIAP)
	{
		if (lastIAP > 84.99f)
		{
			return 99.99f;
		}
		if (lastIAP >= 74.99f)
		{
			return 84.99f;
		}
		if (lastIAP >= 49.99f)
		{
			return 74.99f;
		}
		if (lastIAP >= 34.99f)
		{
			return 49.99f;
		}
		if (lastIAP >= 24.99f)
		{
			return 34.99f;
		}
		if (lastIAP >= 14.99f)
		{
			return 24.99f;
		}
		if (lastIAP >= 9.99f)
		{
			return 14.99f;
		}
		if (lastIAP >= 4.99f)
		{
			return 9.99f;
		}
		if (lastIAP >= 1.99f)
		{
			return 4.99f;
		}
		return 1.99f;
	}

	/// <summary>
	/// Maps a price to the offer id of the smallest tier whose upper bound is at or above it.
	/// Example: 14.99 gives 4. Prices above 84.99, including the 99.99 cap from GetNextHigherIAP,
	/// give -1.
	/// </summary>
	private int GetOfferIdFromPrice(float price)
	{
		if (price <= 1.99f)
		{
			return 13;
		}
		if (price <= 4.99f)
		{
			return 14;
		}
		if (price <= 9.99f)
		{
			return 15;
		}
		if (price <= 14.99f)
		{
			return 4;
		}
		if (price <= 24.99f)
		{
			return 5;
		}
		if (price <= 34.99f)
		{
			return 6;
		}
		if (price <= 49.99f)
		{
			return 7;
		}
		if (price <= 74.99f)
		{
			return 8;
		}
		if (price <= 84.99f)
		{
			return 9;
		}
		return -1;
	}

	/// <summary>
	/// Reads the base price of one SKU through the same TryParseFloat default as the other price
	/// lookups.
	/// </summary>
	private float GetBasePriceFromSku(string sku)
	{
		SkuData skuDataForKey = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(sku);
		return skuDataForKey.baseprice.TryParseFloat(0.99f);
	}

	public void ShowGameUpdateScreen()
	{
		// Input is paused for a second while the update screen is spawned, so that taps don't
		// reach the screen below it.
		Singleton<InputController>.Instance.DisableInputForDelay(1f);
		Singleton<StackManager>.Instance.SpawnUIScreen("GameUpdateScreen", startCachingPool: false, isScreenFlow: true);
	}

	/// <summary>
	/// Drops every character except digits and '.' and then parses the rest with the current
	/// culture. Example: "$4.99" becomes 4.99. If no digits are left, Single.Parse throws
	/// FormatException.
	/// </summary>
	public float Parse1(string input)
	{
		return Single.Parse(Regex.Replace(input, "[^\\d.]", string.Empty));
	}

	private void ConnectThemeLevelmanagerXml()
	{
	}

	public void CommitThemeLevelDataXML()
	{
		// Each Commit method saves one in-memory document to its own file with encryption on, and
		// must be called after edits for them to persist.
		XMLParser.SaveXML(Theme_xdoc_levelData, Theme_level_XML_Name, isEncrypted: true);
	}

	private void ConnectlevelmanagerXml()
	{
	}

	public void CommitLevelDataXML()
	{
		XMLParser.SaveXML(xdoc_levelData, level_XML_Name, isEncrypted: true);
	}

	private void ConnectCageModeXML()
	{
	}

	public void CommitCageModeXML()
	{
		XMLParser.SaveXML(xdoc_CageModeLevelData, cagemode_XML_Name, isEncrypted: true);
	}

	private void ConnectSessionDataXML()
	{
	}

	private void ConnectQuestDetailXML()
	{
	}

	public void CommitQuestDetailsXML()
	{
		XMLParser.SaveXML(xdoc_QuestDetails, quest_XML_Name, isEncrypted: true);
	}

	private void ConnectUserXml()
	{
	}

	public void CommitUserDataXML()
	{
		XMLParser.SaveXML(xdoc_userData, userData_XML_Name, isEncrypted: true);
	}

	private void ConnectPurchaseDetailsXML()
	{
	}

	public void CommitPurchaseDataXML()
	{
		XMLParser.SaveXML(xdoc_purchaseDetails, purchaseDetails_XML_Name, isEncrypted: true);
	}

	/// <summary>
	/// All four storyboard flags are first reset to 0 and then turned on by how far the player has
	/// unlocked. Example: LastUnlokedLevel 70 turns on storyBoard4 and storyBoard5 only.
	/// </summary>
	public void SetStoryBoardPrefs()
	{
		PlayerPrefs.SetInt("storyBoard2_display", 0);
		PlayerPrefs.SetInt("storyBoard3_display", 0);
		PlayerPrefs.SetInt("storyBoard4_display", 0);
		PlayerPrefs.SetInt("storyBoard5_display", 0);
		if (LastUnlokedLevel > 31)
		{
			PlayerPrefs.SetInt("storyBoard4_display", 1);
		}
		if (LastUnlokedLevel > 61)
		{
			PlayerPrefs.SetInt("storyBoard5_display", 1);
		}
		if (LastUnlokedLevel > 81)
		{
			PlayerPrefs.SetInt("storyBoard2_display", 1);
		}
		if (LastUnlokedLevel > 161)
		{
			PlayerPrefs.SetInt("storyBoard3_display", 1);
		}
	}

	/// <summary>
	/// Deletes the saved user, level and purchase files from persistentDataPath and then calls
	/// ParseDataFiles.
	/// </summary>
	private void DeleteAllFiles()
	{
		File.Delete(Application.persistentDataPath + "/" + userData_XML_Name);
		File.Delete(Application.persistentDataPath + "/" + level_XML_Name);
		File.Delete(Application.persistentDataPath + "/" + purchaseDetails_XML_Name);
		ParseDataFiles();
	}

	public void DeleteUserData()
	{
		// Replaces the user document with the bundled UserData resource and saves it, which
		// overwrites the stored user values.
		xdoc_userData = XMLParser.ParseXML("DataFiles/UserData", XMLParser.FileLocation.ApplicationResource, false, "None");
		CommitUserDataXML();
	}

	/// <summary>
	/// Resets level progress to level 1 in both the XML and _levelDetails. The new single entry
	/// takes the current coin and gem balances, so currencies are kept.
	/// </summary>
	public void DeleteLevelData()
	{
		xdoc_levelData.Descendants("level").Remove();
		CreatenodeWithDefaultValue(1, false);
		CommitLevelDataXML();
		_levelDetails = null;
		List<LevelData> list = new List<LevelData>();
		LevelData item = new LevelData
		{
			EpisodeNumber = 1,
			Unique_Id = uniqueId,
			FB_Id = Singleton<FacebookManager>.Instance.MeId,
			LevelNo = 1,
			TotalCoins = CurrencyBalance,
			TotalGems = GemsBalance
		};
		list.Add(item);
		_levelDetails = list.OrderBy((LevelData o) => o.LevelNo).ToList();
		int num = _levelDetails.Max((LevelData o) => o.LevelNo);
		// The highest level is clamped to TotalLevels before SetLastUnlokedLevel is called.
		num = ((num >= TotalLevels) ? TotalLevels : num);
		SetLastUnlokedLevel(num);
		// Story-step prefs are only ever set to 1 here, never cleared, and only when the highest
		// level passes each threshold.
		if (num > 3)
		{
			if (PlayerPrefs.GetInt("StoryStep1Completed", 0) == 0)
			{
				PlayerPrefs.SetInt("StoryStep1Completed", 1);
			}
			if (num > 8 && PlayerPrefs.GetInt("StoryStep6Completed", 0) == 0)
			{
				PlayerPrefs.SetInt("StoryStep6Completed", 1);
			}
			if (num > 502 && PlayerPrefs.GetInt("StoryStep7Completed", 0) == 0)
			{
				PlayerPrefs.SetInt("StoryStep7Completed", 1);
			}
		}
	}

	/// <summary>
	/// The load order matters. Temporary levels are unlocked first, session, level, cage, purchase
	/// and quest data load before the level XML updates run, and user data loads only after the
	/// power-elements coroutine has finished.
	/// </summary>
	private IEnumerator DataLoader()
	{
		yield return UnlockTemporaryLevels();
		LoadSessionData();
		LoadLevelData();
		LoadCageModeLevelData();
		LoadPurchaseDetails();
		LoadQuestDetails();
		if (Constants.showQuest) Singleton<DataBaseManager>.Instance.GetQuestData();
		UpdateLevelIfCompelteAll();
		UpdateLevelXmlIfNeeded(true);
		UpdateThemeLevelXmlIfNeeded(true);
		yield return StartCoroutine("AddNewPowerElements");
		LoadUserData();
		UserEmailId = PlayerPrefs.GetString("UserEmailId", UserEmailId);
		Singleton<DataBaseManager>.Instance.FillListOnStartUp();
		// A PlayingDay value of "0" means it isn't set yet, so the first playing day becomes the
		// current UTC time and is saved.
		if (xdoc_userData.Root.Element("PlayingDay").Attribute("value").Value == "0")
		{
			SetPlayingDay(DateTime.UtcNow.ToString("yyyy-MM-dd HH':'mm':'ss"));
		}
		firstPlayingDay = xdoc_userData.Root.Element("PlayingDay").Attribute("value").Value.TryParseDateTime(DateTime.UtcNow);
		DeviceInfo = (Singleton<GameUIController>.Instance.isPhone ? "Phone" : "Tablet");
		UpdateCurrentUserType();
		// The half-second wait puts the install check and the event, tournament and gift setup
		// after the rest of start-up.
		yield return new WaitForSeconds(0.5f);
		CheckIfOtherGameInstalled();
		Singleton<LevelGiftEventController>.Instance.InitLevelGiftEvent();
		Singleton<DataBaseManager>.Instance.GetEpisodeLevelEventDetails();
		Singleton<TournamentController>.Instance.InitTournament();
	}

	/// <summary>
	/// Sorts the user by the retries they needed, but only while they are in their second episode
	/// and the saved type is still the default 4. Otherwise the saved type is reused. The result is
	/// written into the user XML but not committed here.
	/// </summary>
	public void UpdateCurrentUserType()
	{
		int num = GetEpisodeNumberFromLevelNumber(LastUnlokedLevel, false) - 1;
		if (num > 0 && num < 2 && PlayerPrefs.GetInt("CurrentUserType", 4) == 4)
		{
			// With num equal to 1, the window is levels 1 to 40. Example: 30 total retries is over
			// the Expert limit of 20 and within the Good limit of 34, so the user becomes Good.
			// The limits can be changed through PlayerPrefs.
			int endLevel = num * 40;
			int startLevel = endLevel - 40;
			int num2 = LevelDetails.FindAll((LevelData f) => f.LevelNo > startLevel && f.LevelNo <= endLevel).Sum((LevelData f) => f.TotalLevelRetry);
			if (num2 <= PlayerPrefs.GetInt("ExpertUserRetries", 20))
			{
				currentUserType = UserType.Expert;
			}
			else if (num2 <= PlayerPrefs.GetInt("GoodUserRetries", 34))
			{
				currentUserType = UserType.Good;
			}
			else if (num2 <= PlayerPrefs.GetInt("AverageUserRetries", 50))
			{
				currentUserType = UserType.Average;
			}
			else
			{
				currentUserType = UserType.Poor;
			}
			PlayerPrefs.SetInt("CurrentUserType", (int)currentUserType);
		}
		else
		{
			currentUserType = (UserType)PlayerPrefs.GetInt("CurrentUserType", 4);
		}
		xdoc_userData.Root.Element("UserType").Attribute("value").SetValue(currentUserType.ToString());
	}

	/// <summary>
	/// Records which of three sister apps are installed. When updateStatus is true, it also reports
	/// each installed app that the user had clicked earlier.
	/// </summary>
	public void CheckIfOtherGameInstalled(bool updateStatus = false)
	{
		if (CheckForAppInstalled("com.lannolin.match3_balloon_puzzle_game"))
		{
			AddInstalledGames("BP");
			if (PlayerPrefs.GetInt("Clicked_BP", 0) == 1 && updateStatus)
			{
				Singleton<DataBaseManager>.Instance.UpdateCrossPlatformAdsStatus("BP");
			}
		}
		if (CheckForAppInstalled("com.lannolin.christmascookie"))
		{
			AddInstalledGames("CC");
			if (PlayerPrefs.GetInt("Clicked_CC", 0) == 1 && updateStatus)
			{
				Singleton<DataBaseManager>.Instance.UpdateCrossPlatformAdsStatus("CC");
			}
		}
		if (CheckForAppInstalled("com.lannolin.ice.cream.paradise.match3"))
		{
			AddInstalledGames("ICP");
			if (PlayerPrefs.GetInt("Clicked_ICP", 0) == 1 && updateStatus)
			{
				Singleton<DataBaseManager>.Instance.UpdateCrossPlatformAdsStatus("ICP");
			}
		}
	}

	/// <summary>
	/// Contains checks for a substring in the comma list. A value of "NA", or one that is one
	/// character or shorter, is replaced rather than appended to. Example: "NA" plus "BP" gives
	/// "BP", and then adding "CC" gives "BP,CC".
	/// </summary>
	public void AddInstalledGames(string gameName)
	{
		if (!OtherInstalledGames.Contains(gameName))
		{
			OtherInstalledGames = ((OtherInstalledGames.Length <= 1 || !(OtherInstalledGames != "NA")) ? gameName : (OtherInstalledGames + "," + gameName));
		}
	}

	public void SendCampaignData(bool updateUniqueId = false)
	{
		StartCoroutine(SendCampaignDataWithDelay(updateUniqueId));
	}

	/// <summary>
	/// Posts the stored ad-campaign referral fields after a 1.5 s delay, only for live users with
	/// an advertising id. FetchDeferredAppLinkData becomes 1 after a "true" reply to the first post
	/// without an id, and 2 after any other reply. On a network error it stays unchanged.
	/// </summary>
	private IEnumerator SendCampaignDataWithDelay(bool updateUniqueId)
	{
		yield return new WaitForSeconds(1.5f);
		if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live && !string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId))
		{
			string ServerUrl = "http://campaign.example/gp_api/insertfbcampaign.php";
			WWWForm form = new WWWForm();
			form.AddField("advertisingid", Singleton<AdvertIdController>.Instance.AdvertisingId);
			form.AddField("targeturl", PlayerPrefs.GetString("Facebook_TargetUrl", "NA"));
			form.AddField("ref", PlayerPrefs.GetString("Facebook_Ref", "NA"));
			form.AddField("url", PlayerPrefs.GetString("Facebook_Url", "NA"));
			form.AddField("version", AppVersion);
			form.AddField("platform", PlatForm);
			if (!updateUniqueId)
			{
				form.AddField("uniqueid", "NA");
			}
			else
			{
				form.AddField("uniqueid", uniqueId);
			}
			WWW www = new WWW(ServerUrl, form);
			yield return www;
			if (www.error == null)
			{
				if (www.text == "true")
				{
					if (!updateUniqueId)
					{
						PlayerPrefs.SetInt("FetchDeferredAppLinkData", 1);
					}
					else
					{
						PlayerPrefs.SetInt("FetchDeferredAppLinkData", 2);
					}
				}
				else
				{
					PlayerPrefs.SetInt("FetchDeferredAppLinkData", 2);
				}
			}
		}
	}

	/// <summary>
	/// Builds a short id from the last two '-' parts of the text after the first ':' in uniqueId.
	/// Example: "device:1111-2222-3333" gives "2222-3333". An empty id, one shorter than 15
	/// characters, or one without ':' gives an empty string.
	/// </summary>
	public string GetShortUniqueId()
	{
		string result = string.Empty;
		if (!(uniqueId != string.Empty) || !(uniqueId != string.Empty))
		{
			return string.Empty;
		}
		if (uniqueId.Length >= 15)
		{
			string[] array = uniqueId.Split(':');
			if (array.Length > 1)
			{
				array = array[1].Split('-');
				result = array[array.Length - 2] + "-" + array[array.Length - 1];
			}
			else
			{
				result = string.Empty;
			}
		}
		else
		{
			result = string.Empty;
		}
		return result;
	}

	public void SetUserName(string name)
	{
		UserName = name;
		PlayerPrefs.SetString("UserName", UserName);
	}

	/// <summary>
	/// Moves the active-day counter forward at most once per calendar day by comparing the date
	/// part of LastPlayedDate with the server date. Example: a stored count of 3, last played on an
	/// earlier day, becomes 4. The activeDayPrefsSetManually flag stops the daily step for the rest
	/// of the session once the correction in the first branch has run.
	/// </summary>
	public void SetPlayingDaysPrefs()
	{
		int num = xdoc_userData.Root.Element("ActivePlayingDay").Attribute("value").Value.TryParseInt(1);
		int num2 = xdoc_userData.Root.Element("PlayingDay").Attribute("value").Value.TryParseInt(1);
		if (num > num2 && !activeDayPrefsSetManually)
		{
			activeDayPrefsSetManually = true;
			UpdateActiveDaysPrefs(Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"), num2, true);
		}
		// An ActivePlayingDay of "0" means it has never been set, so it starts at day 1.
		if (xdoc_userData.Root.Element("ActivePlayingDay").Attribute("value").Value == "0")
		{
			UpdateActiveDaysPrefs(Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"), 1, true);
		}
		else
		{
			if (activeDayPrefsSetManually)
			{
				return;
			}
			string[] array = xdoc_userData.Root.Element("LastPlayedDate").Attribute("value").Value.Split(' ');
			if (array[0] != Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"))
			{
				int num3 = xdoc_userData.Root.Element("ActivePlayingDay").Attribute("value").Value.TryParseInt(1);
				num3++;
				UpdateActiveDaysPrefs(Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"), num3, true);
			}
		}
	}

	/// <summary>
	/// Keeps the XML value and the cached firstPlayingDay in step, then saves the user document.
	/// </summary>
	public void SetPlayingDay(string time)
	{
		xdoc_userData.Root.Element("PlayingDay").Attribute("value").SetValue(time);
		firstPlayingDay = time.TryParseDateTime(DateTime.UtcNow);
		CommitUserDataXML();
	}

	/// <summary>
	/// Counts calendar days since the first playing day, rounded up. The first day is cut back to
	/// midnight, and the part-day left over up to server time counts as a whole day. Example: two
	/// days and ten hours after that midnight gives 3.
	/// </summary>
	public int GetPlayingDay()
	{
		string s = firstPlayingDay.ToString("yyyy-MM-dd");
		DateTime result = DateTime.UtcNow;
		DateTime.TryParse(s, out result);
		TimeSpan timeSpan = Singleton<IpAddressManager>.Instance.GetCurrentServerTime() - result;
		timeSpan = TimeSpan.FromDays(timeSpan.TotalDays);
		return Mathf.CeilToInt((float)timeSpan.TotalDays);
	}

	public int GetActivePlayingDay()
	{
		int result = xdoc_userData.Root.Element("ActivePlayingDay").Attribute("value").Value.TryParseInt(0);
		return result;
	}

	/// <summary>
	/// Finds the longest run of sessions sharing one start date, starting from the first playing
	/// day's date. This gives the true daily maximum only if SessionDetails is in start-time order.
	/// Example: two sessions on one day and then one on the next gives 2.
	/// </summary>
	public int GetMaxSessionPerDay()
	{
		int result = 0;
		int num = 0;
		string text = firstPlayingDay.ToString("yyyy-MM-dd");
		foreach (SessionData sessionDetail in SessionDetails)
		{
			if (sessionDetail.StartTime.Contains(text))
			{
				num++;
			}
			else
			{
				text = sessionDetail.StartTime.Split(' ')[0];
				if (num > result)
				{
					result = num;
				}
				num = 1;
			}
		}
		return Math.Max(result, num);
	}

	/// <summary>
	/// Counts a shop open in three places: a global pref, the ShopOpenCount of the current level
	/// (saved through UpdateLevelData), and the count since the last purchase.
	/// </summary>
	public void UpdateShopOpenCount()
	{
		int num = PlayerPrefs.GetInt("ShopOpenCount", 0);
		num++;
		PlayerPrefs.SetInt("ShopOpenCount", num);
		LevelData levelData = GetLevelData(LastUnlokedLevel, false);
		levelData.ShopOpenCount++;
		UpdateLevelData(levelData, true, false);
		UpdatePurchaseShopOpen();
	}

	/// <summary>
	/// Sums shop opens over all levels in the static _levelDetails list, so the level data must be
	/// loaded first.
	/// </summary>
	public static int GetShopOpenCount()
	{
		return _levelDetails.Sum((LevelData o) => o.ShopOpenCount);
	}

	public void UpdatePurchaseShopOpen()
	{
		int num = PlayerPrefs.GetInt("ShopCountBeforePurchase", 0);
		num++;
		PlayerPrefs.SetInt("ShopCountBeforePurchase", num);
	}

	public int GetShopCountBeforePurchase()
	{
		return PlayerPrefs.GetInt("ShopCountBeforePurchase", 0);
	}

	public void ResetShopCountOnPurchase()
	{
		PlayerPrefs.SetInt("ShopCountBeforePurchase", 0);
	}

	/// <summary>
	/// Increments the lifetime purchase count and adds one to the current level's PurchaseCount. It
	/// also sends the new total as a OneSignal tag when that is turned on in Constants.
	/// </summary>
	public void UpdateTotalInAppCount()
	{
		int num = PlayerPrefs.GetInt("TotalInAppCount", 0);
		num++;
		PlayerPrefs.SetInt("TotalInAppCount", num);
		if (GetTotalInAppCount() > 0)
		{
			LevelData levelData = GetLevelData(LastUnlokedLevel, false);
			levelData.PurchaseCount++;
			UpdateLevelData(levelData, true, false);
		}
		if (Constants.isOneSignalEnable)
		{
			Singleton<OneSignalController>.Instance.SetTag("TotalInAppCount", num.ToString());
		}
	}

	public void ResetLevelPurchaseCount()
	{
		PlayerPrefs.SetInt("LevelPurchaseCount", 0);
	}

	public static int GetTotalInAppCount()
	{
		return PlayerPrefs.GetInt("TotalInAppCount", 0);
	}

	public static int GetTotalGoldCount()
	{
		return PlayerPrefs.GetInt("TotalGoldCount", 0);
	}

	/// <summary>
	/// Keeps the highest session number seen; a lower or equal value leaves the pref unchanged.
	/// </summary>
	public void CheckMaxSessionCount(int currentSession)
	{
		int num = PlayerPrefs.GetInt("MaxSessionCount", 0);
		if (currentSession > num)
		{
			PlayerPrefs.SetInt("MaxSessionCount", currentSession);
		}
	}

	public void ReleaseAllMemeory()
	{
		// Runs a managed collection first, so that objects freed by it can then be released by
		// UnloadUnusedAssets.
		GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// After a content update, a player who had finished the old last level gets the next level
	/// unlocked, with its node created if it is missing. Example: the old total is 40, the player
	/// is on 40 with a score above 0, so level 41 opens.
	/// </summary>
	public void UpdateLevelIfCompelteAll()
	{
		if (LastUnlokedLevel == PlayerPrefs.GetInt("TotalLevelBeforeUpdate", 40) && PlayerPrefs.GetInt("NewVersionWith" + TotalLevels + "Levels", 0) == 0)
		{
			LevelData levelData = GetLevelData(LastUnlokedLevel, false);
			if (levelData != null && levelData.LevelScore > 0)
			{
				int num = PlayerPrefs.GetInt("TotalLevelBeforeUpdate", 40);
				num++;
				if (GetLevelData(num, false) == null)
				{
					CreatenodeWithDefaultValue(num, false);
				}
				SetLastUnlokedLevel(num);
			}
		}
		// The current level count and a flag for this count are saved every time, so the unlock
		// runs at most once for each TotalLevels value.
		PlayerPrefs.SetInt("TotalLevelBeforeUpdate", TotalLevels);
		PlayerPrefs.SetInt("NewVersionWith" + TotalLevels + "Levels", 1);
	}

	/// <summary>
	/// Checks for a file given by a path relative to Application.persistentDataPath.
	/// </summary>
	public static bool FileExists(string path)
	{
		return File.Exists(Application.persistentDataPath + "/" + path) ? true : false;
	}
}
