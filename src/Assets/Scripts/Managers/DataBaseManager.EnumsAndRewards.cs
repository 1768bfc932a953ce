/*
 * Declares the enums shared across DataBaseManager and the DynamoDB and PHP-backed reads and
 * writes for fairy-mode rewards, cage mode, anti-cheat, notifications, episode rewards, quests and
 * level gift events. Each table read is a paged scan: a helper sends ScanAsync with
 * ExclusiveStartKey, turns each returned item into a data object stored in a shared list
 * (DailyRewardManager.CageModeAllRewards, UserProfile.QuestDetails or lstEpisodeLevelEvents), and
 * calls itself again while LastEvaluatedKey is non-empty. Writes run only when internet is
 * available and Constants.AWSSync is set, go through Context.SaveAsync or UpdateItemAsync, and
 * report failures through DebugLogs only for non-Live users. When gameUserType is still None,
 * several writers start CheckForLocalUser and call themselves again once a non-None type comes
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Facebook.MiniJSON;
using GoogleMobileAds.Api;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
	public static bool allowTouch = true;

	// Global Constants DC Column IDs
	public enum GPConstants
	{
		/// <summary>
		/// Members have implicit values counting up from 0, so inserting or reordering a member
		/// shifts the integer value of every member after it.
		/// </summary>
		Google_Update_Version,
		Amazon_Update_Version,
		Samsung_Update_Version,
		IOS_Update_Version,

		BigBanner_Name,
		SmallBanner_Name,
		Ads_Min_Last_Unlocked_Level,
		AvgRetry_LevelUpto_20,
		AvgRetry_LevelUpto_30,
		AvgRetry_LevelUpto_40,
		AvgRetry_LevelUpto_60,
		AvgRetry_LevelUpto_80,
		AvgRetry_LevelUpto_100,
		AvgRetry_LevelUpto_120,
		AvgRetry_LevelUpto_140,
		AvgRetry_LevelUpto_160,
		AvgRetry_LevelUpto_180,
		AvgRetry_LevelUpto_200,

		AvgRetry_AlternateLevel,
		Session_Duration,

		Star_1_Reward_Range,
		Star_2_Reward_Range,
		Star_3_Reward_Range,

		Check_Level_Difficulty

	};

	/// <summary>
	/// None is 0, so a default-initialized PurchaseType reads as None.
	/// </summary>
	public enum PurchaseType {
		None,
		Bundle,
		Offer,
		Gems
	}

	public enum UserCustomLoginResponse
	{
		LoginSuccessfull,
		SignupSuccessfull,
		RequestSuccessfullyDone,
		UserNotExists,
		UserExists,
		VerificationNotDone,
		WrongPassword,
		ConnectionError
	}

	/// <summary>
	/// Success starts at 1, so default(RequestStatus), which is 0, matches no named member;
	/// Exception is 2.
	/// </summary>
	public enum RequestStatus
	{
		Success = 1,
		Exception
	}

	public enum RequestStages
	{
		Sending,
		Updating,
		Cancelled,
		Successful,
		Exception,
		NotDefined

	}

	/// <summary>
	/// Values are Completed 1, Failed 2, None 3; a default AdResponse is 0 and is not None.
	/// </summary>
	public enum AdResponse
	{
		Completed = 1,
		Failed,
		None
	}

	public enum OfferPurchasedFrom
	{
		OfferPopup = 1,
		LevelFailBanner,
		ShopScreen,
		ShopScreenCoins
	}

	public enum LevelLoadCondition
	{
		/// <summary>
		/// Each member's value is set explicitly, so reordering the lines does not change what they
		/// are worth.
		/// </summary>
		Paying_Level_LQ_50 = 1,
		Level_23 = 2,
		Non_Paying_Level_GT_50 = 3,
		Non_Paying_Level_Retry_GQ_70 = 4
	}

	/// <summary>
	/// Non_Paying is 1 and each later member is one higher, so Paying_79_99 is 6.
	/// </summary>
	public enum ThemeSaleConditions
	{
		Non_Paying = 1,
		Paying_4_99,
		Paying_9_99,
		Paying_19_99,
		Paying_49_99,
		Paying_79_99
	}


	/// <summary>
	/// Pass null to start at the first page. Each page's items go to FillFairyModeRewardsData. If a
	/// page fails, the scan stops there without any callback, and entries already written stay in
	/// place.
	/// </summary>
	public void GetFairyModeRewardsHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
	{
		ScanRequest request = new ScanRequest
		{
			TableName = "gp_fairy_mode_rewards",
			ExclusiveStartKey = lastKeyEvaluated
		};

		_client.ScanAsync(request, (result) =>
		{
			if (result.Exception == null) {
				foreach (Dictionary<string, AttributeValue> item in result.Response.Items) {
					FillFairyModeRewardsData (item);
				}
					
				// A non-empty LastEvaluatedKey means more pages remain, so the helper calls itself
				// from inside the async callback. The scan ends when the key is null or empty.
				lastKeyEvaluated = result.Response.LastEvaluatedKey;
				if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
				{
					GetFairyModeRewardsHelper (result.Response.LastEvaluatedKey);

				}
			}
		});
	}

	/// <summary>
	/// Builds a fresh record from one scanned item. Keys not in the switch are ignored, and fields
	/// whose attribute is missing keep the record's defaults. TryParseInt gets 1 for SequenceId, 10
	/// for CoinVariation and 0 for every other numeric field.
	/// </summary>
	public void FillFairyModeRewardsData(Dictionary<string, AttributeValue> attributeList)
	{
		FairyModeRewardsData data = new FairyModeRewardsData ();
		foreach (KeyValuePair<string, AttributeValue> pair in attributeList)
		{
			AttributeValue value = pair.Value;
			switch (pair.Key)
			{
			case "Difficulty":
				// Enum.Parse is case-sensitive and throws if the string names no LevelDifficulty
				// member. That would abandon the rest of the current page inside the scan
				// callback.
				data.Difficulty=(LevelDifficulty)(Enum.Parse (typeof(LevelDifficulty), value.S));
				break;
			case "SequenceId":
				data.SequenceId=value.N.TryParseInt (1);
				break;
			case "Bomb":
				data.Bomb = value.N.TryParseInt (0);
				break;
			case "Coin":
				data.Coin = value.N.TryParseInt (0);
				break;
			case "Gems":
				data.Gems = value.N.TryParseInt (0);
				break;
			case "Hammer":
				data.Hammer = value.N.TryParseInt (0);
				break;
			case "Horizontal_Stripe":
				data.Horizontal_Stripe = value.N.TryParseInt (0);
				break;
			case "InfiniteLife":
				data.InfiniteLife = value.N.TryParseInt (0);
				break;
			case "MovesPlus":
				data.MovesPlus = value.N.TryParseInt (0);
				break;
			case "OnFire":
				data.OnFire = value.N.TryParseInt (0);
				break;
			case "Rainbow":
				data.Rainbow = value.N.TryParseInt (0);
				break;
			case "Swap":
				data.Swap = value.N.TryParseInt (0);
				break;
			case "Vertical_Stripe":
				data.Vertical_Stripe=value.N.TryParseInt (0);
				break;
			case "CoinVariation":
				data.CoinVariation=value.N.TryParseInt (10);
				break;
			}
		}
		// The record only replaces an existing entry with the same Difficulty; this never adds to
		// the list. A row whose difficulty has no entry is dropped, and if two rows share a
		// difficulty, the one processed last wins.
		int index= Singleton<DailyRewardManager>.Instance.CageModeAllRewards.FindIndex (f => f.Difficulty == data.Difficulty);
		if (index > -1) {
			Singleton<DailyRewardManager>.Instance.CageModeAllRewards [index] = data;
		}

	}

	/// <summary>
	/// Coroutine alternative to the DynamoDB scan that posts an empty form to the PHP endpoint. It
	/// expects a MiniJSON object whose "data" value is a list of objects, and each field in those
	/// objects must map to a nested dictionary. On an HTTP error nothing is updated.
	/// </summary>
	IEnumerator FBGetFairyModeRewards()
	{
		string postURL = FBDatabaseURL + "get_gp_fairy_mode_rewards.php";

		WWWForm form = new WWWForm();

		WWW hs_get = new WWW(postURL, form);
		yield return hs_get;
		if (hs_get.error == null)
		{
			Dictionary<string,object> Data=(Dictionary<string,object>)Json.Deserialize (hs_get.text);
			if(Data.ContainsKey("data"))
			{
				var modNoDataList=(List<object>)Data["data"];
				foreach (Dictionary<string,object> item in modNoDataList) {
					FairyModeRewardsData data = new FairyModeRewardsData ();
					foreach (KeyValuePair<string,object> pair in item) {
						// Each field value is cast to a dictionary. A plain scalar here throws
						// InvalidCastException and stops the coroutine.
						Dictionary<string,object> dataFetch=(Dictionary<string,object>)pair.Value;
						foreach (KeyValuePair<string,object> pair1 in dataFetch) {
							// The switch uses the outer key as the field name and takes the value
							// from each entry of the inner dictionary. If the inner dictionary has
							// several entries, the last one processed sets the field.
							switch (pair.Key)
							{
							case "Difficulty":
								data.Difficulty=(LevelDifficulty)(Enum.Parse (typeof(LevelDifficulty), pair1.Value.ToString()));
								break;
							case "SequenceId":
								data.SequenceId=pair1.Value.ToString().TryParseInt (1);
								break;
							case "Bomb":
								data.Bomb = pair1.Value.ToString().TryParseInt (0);
								break;
							case "Coin":
								data.Coin = pair1.Value.ToString().TryParseInt (0);
								break;
							case "Gems":
								data.Gems = pair1.Value.ToString().TryParseInt (0);
								break;
							case "Hammer":
								data.Hammer = pair1.Value.ToString().TryParseInt (0);
								break;
							case "Horizontal_Stripe":
								data.Horizontal_Stripe = pair1.Value.ToString().TryParseInt (0);
								break;
							case "InfiniteLife":
								data.InfiniteLife = pair1.Value.ToString().TryParseInt (0);
								break;
							case "MovesPlus":
								data.MovesPlus = pair1.Value.ToString().TryParseInt (0);
								break;
							case "OnFire":
								data.OnFire = pair1.Value.ToString().TryParseInt (0);
								break;
							case "Rainbow":
								data.Rainbow = pair1.Value.ToString().TryParseInt (0);
								break;
							case "Swap":
								data.Swap = pair1.Value.ToString().TryParseInt (0);
								break;
							case "Vertical_Stripe":
								data.Vertical_Stripe=pair1.Value.ToString().TryParseInt (0);
								break;
							case "CoinVariation":
								data.CoinVariation=pair1.Value.ToString().TryParseInt (10);
								break;
							}
						}
						// This lookup and write sit inside the per-field loop, so the matching
						// entry is replaced with the same data object after each field. The match
						// uses whatever Difficulty has been parsed so far, which is the type's
						// default until the Difficulty field is read.
						int index= Singleton<DailyRewardManager>.Instance.CageModeAllRewards.FindIndex (f => f.Difficulty == data.Difficulty);
						if (index > -1) {
							Singleton<DailyRewardManager>.Instance.CageModeAllRewards [index] = data;
						}
					}
				}
			}
		}
	}

	//	-------------------- CAGE MODE --------------------

	// call to save cage mode user data to aws
	public void InsertCageModeLevelData(string startingdate)
	{
		// Fire-and-forget: the record comes from UserProfile for the given start date, and a
		// failed save is only logged for non-Live users.
		if (UserProfile.instance.isInternetAvailable () && Constants.AWSSync)
		{
			CageModeLevelData data=UserProfile.instance.GetCageModeLeveldata (startingdate);
			Context.SaveAsync (data, result =>
				{
					if (result.Exception != null && Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
					{
						DebugLogs ("InsertCageModeLevelData", result.Exception.Message);
					}
				});
		}
	}

	//	-------------------- ANTI-HACK --------------------

	// call to save detected hack to aws
	public void InsertAntiCheatData(string detectedCheat)
	{
		if (UserProfile.instance.isInternetAvailable () && Constants.AWSSync) {
			// None means the user type is not known yet. The coroutine resolves it and calls this
			// method again; if it still resolves to None, the cheat report is dropped.
			if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None) {
				// In the time format the colons are quoted so they stay literal ':' and are not
				// replaced by the culture's time separator.
				AntiCheatToolKitData data = new AntiCheatToolKitData () {
					UniqueId = UserProfile.uniqueId,
					CheatingDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime ().ToString("yyyy-MM-dd HH':'mm':'ss"),
					CheatingType = detectedCheat
				};
				Context.SaveAsync (data, result => {
					if (result.Exception != null && Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
						DebugLogs ("InsertAntiCheatData SaveAsync", result.Exception.Message);
					}
				});
			} else {
				StartCoroutine (Singleton<IpAddressManager>.Instance.CheckForLocalUser ((obj) => {
					if(obj!=IpAddressManager.GameUser.None){
						this.InsertAntiCheatData(detectedCheat);
					}
				}));
			}
		}
	}

	//	-------------------- NOTIFICATIONS --------------------

	// call to save notificationData to aws
	public void InsertNotificationData(string notificationId, bool isRewardGiven)
	{
		if (UserProfile.instance.isInternetAvailable () && Constants.AWSSync) {
			if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None) {
				// With no uniqueId yet, FetchUserCognitoId runs first and the insert is retried
				// only on RequestStatus.Success; any other status drops the record.
				if (!string.IsNullOrEmpty (UserProfile.uniqueId)) {
					// The stored NotificationId is the given id, a hyphen and the server date in
					// yyyy-MM-dd form, so the same notification gets one record per day.
					UserNotificationData data = new UserNotificationData () {
						UniqueId = UserProfile.uniqueId,
						NotificationId = notificationId + "-" + Singleton<IpAddressManager>.Instance.GetCurrentServerTime ().ToString ("yyyy-MM-dd"),
						ClickedTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime ().ToString ("yyyy-MM-dd HH':'mm':'ss"),
						RewardGiven = isRewardGiven == true ? "True" : "False",
						UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime ().ToString ("yyyy-MM-dd")
					};
					Context.SaveAsync (data, result => {
						if (result.Exception != null && Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
							DebugLogs ("InsertNotificationData SaveAsync", result.Exception.Message);
						}
					});
				} else {
					FetchUserCognitoId ((RequestStatus obj) => {
						if (obj == RequestStatus.Success) {
							this.InsertNotificationData (notificationId, isRewardGiven);
						}
					});
				}
			}
			else {
				StartCoroutine (Singleton<IpAddressManager>.Instance.CheckForLocalUser ((obj) => {
					if(obj!=IpAddressManager.GameUser.None){
						this.InsertNotificationData(notificationId,isRewardGiven);
					}
				}));
			}
		}
	}

	// call to update notificationData once Notification is clicked or received reward
	public void UpdateNotificationData(string notificationId,bool isRewardGiven=false)
	{
		// The load uses (UserProfile.uniqueId, notificationId) as given, but
		// InsertNotificationData stores ids with a "-date" suffix. The caller's id must match the
		// stored form, or no record is found.
		if (UserProfile.instance.isInternetAvailable () && Constants.AWSSync) {
			if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None) {
				Context.LoadAsync (UserProfile.uniqueId, notificationId, (AmazonDynamoDBResult<UserNotificationData> result) => {
					if (result.Exception != null) {
						if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
							DebugLogs ("UpdateNotificationData LoadAsync", result.Exception.Message);
						}
					} else {
						UserNotificationData notData = result.Result;
						// If no record matches, nothing is saved and no new record is made on this
						// path.
						if (notData != null) {
							notData.RewardGiven = isRewardGiven == true ? "True" : "False";
							notData.ClickedTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime ().ToString ("yyyy-MM-dd HH':'mm':'ss");
							notData.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime ().ToString ("yyyy-MM-dd");
							Context.SaveAsync (notData, saveResult => {
								if (saveResult.Exception != null && Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
									DebugLogs ("UpdateNotificationData SaveAsync", saveResult.Exception.Message);
								}
							});
						}						
					}
				});
			}
			else {
				// Once the user type resolves to non-None, this path calls InsertNotificationData,
				// not this method, so it writes a new record keyed with the current date suffix.
				StartCoroutine (Singleton<IpAddressManager>.Instance.CheckForLocalUser ((obj) => {
					if(obj!=IpAddressManager.GameUser.None){
						this.InsertNotificationData(notificationId,isRewardGiven);
					}
				}));
			}
		}
	}

	//	-------------------- EPISODE REWARDS --------------------

	// once player completes an episode

	public void InsertEpisodeCompletedData(EpisodeRewardData data)
	{
		// Saves the caller's object unchanged; the caller must fill in every key field.
		if (UserProfile.instance.isInternetAvailable () && Constants.AWSSync) {
			Context.SaveAsync (data, result => {
				if (result.Exception != null && Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
					DebugLogs ("InsertEpisodeCompletedData SaveAsync", result.Exception.Message);
				}
			});
		}
	}

	//	-------------------- QUEST --------------------

	public void GetQuestData()
	{
		// Starts the paged quest scan from the first page by passing a null key.
		if (UserProfile.instance.isInternetAvailable () && Constants.AWSSync) {
			GetQuestDataHelper (null);
		}
	}

	/// <summary>
	/// UpdateQuestDetails runs once, after the last page is filled. If any page fails, it never
	/// runs and the entries filled so far stay updated.
	/// </summary>
	public void GetQuestDataHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
	{
		ScanRequest request = new ScanRequest
		{
			TableName = "gp_quest_details",
			ExclusiveStartKey = lastKeyEvaluated
		};

		_client.ScanAsync(request, (result) =>
		{
			if (result.Exception == null)
			{
				foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
				{
					FillQuestDetails(item);
				}
				
				lastKeyEvaluated = result.Response.LastEvaluatedKey;
				if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
				{
					GetQuestDataHelper(result.Response.LastEvaluatedKey);
				}
				else
				{
					UserProfile.instance.UpdateQuestDetails();
				}
			}
		});

	}

	/// <summary>
	/// Only reward amounts greater than 0 become RewardDetails entries, in the order the item's
	/// attributes are listed. For example, Coin 50 and Bomb 0 give a single entry: Coin with value
	/// 50. This switch reads no Gems or InfiniteLife attributes.
	/// </summary>
	public void FillQuestDetails(Dictionary<string, AttributeValue> attributeList)
	{
		List<RewardDetails> tempList = new List<RewardDetails> ();
		AWSQuestDetails data = new AWSQuestDetails ();
		foreach (KeyValuePair<string, AttributeValue> pair in attributeList)
		{
			AttributeValue value = pair.Value;
			switch (pair.Key)
			{
			case "QuestId":
				data.QuestId=value.N.TryParseInt (0);
				break;
			case "Count":
				data.Count=value.N.TryParseInt (0);
				break;
			case "Bomb":
				data.Bomb=value.N.TryParseInt(0);
				if (data.Bomb > 0) {
					tempList.Add (new RewardDetails () {
						Id = GameRewardType.Bomb,
						Value = data.Bomb
					});
				}
				break;
			case "Coin":
				data.Coin=value.N.TryParseInt(0);
				if (data.Coin > 0) {
					tempList.Add (new RewardDetails () {
						Id = GameRewardType.Coin,
						Value = data.Coin
					});
				}
				break;
			case "Hammer":
				data.Hammer=value.N.TryParseInt(0);
				if (data.Hammer > 0) {
					tempList.Add (new RewardDetails () {
						Id = GameRewardType.Hammer,
						Value = data.Hammer
					});
				}
				break;
			case "Horizontal_Stripe":
				data.Horizontal_Stripe=value.N.TryParseInt(0);
				if (data.Horizontal_Stripe > 0) {
					tempList.Add (new RewardDetails () {
						Id = GameRewardType.Horizontal_Stripe,
						Value = data.Horizontal_Stripe
					});
				}
				break;
			case "MovesPlus":
				data.MovesPlus=value.N.TryParseInt(0);
				if (data.MovesPlus > 0) {
					tempList.Add (new RewardDetails () {
						Id = GameRewardType.MovesPlus,
						Value = data.MovesPlus
					});
				}
				break;
			case "OnFire":
				data.OnFire=value.N.TryParseInt(0);
				if (data.OnFire > 0) {
					tempList.Add (new RewardDetails () {
						Id = GameRewardType.OnFire,
						Value = data.OnFire
					});
				}
				break;
			case "Rainbow":
				data.Rainbow=value.N.TryParseInt(0);
				if (data.Rainbow > 0) {
					tempList.Add (new RewardDetails () {
						Id = GameRewardType.Rainbow,
						Value = data.Rainbow
					});
				}
				break;
			case "Swap":
				data.Swap=value.N.TryParseInt(0);
				if (data.Swap > 0) {
					tempList.Add (new RewardDetails () {
						Id = GameRewardType.Swap,
						Value = data.Swap
					});
				}
				break;
			case "Vertical_Stripe":
				data.Vertical_Stripe=value.N.TryParseInt(0);
				if (data.Vertical_Stripe > 0) {
					tempList.Add (new RewardDetails () {
						Id = GameRewardType.Vertical_Stripe,
						Value = data.Vertical_Stripe
					});
				}
				break;
			}
		}
		// Quests are matched on id. A scanned quest with no matching local entry is ignored, and a
		// matched one has its count and reward list replaced outright.
		int index= UserProfile.QuestDetails.FindIndex (f => f.id == data.QuestId);
		if (index > -1) {
			UserProfile.QuestDetails [index].count = data.Count;
			UserProfile.QuestDetails [index].rewardData = tempList;
		}
	}

	//	-------------------- LEVEL GIFT EVENTS --------------------

	public void GetEpisodeLevelEventDetails()
	{
		// The event list is reset before any scan so that entries from an earlier fetch do not
		// count. If PlayerPrefs already holds "GiftEventLevels", no scan runs and
		// InitLevelGiftEvent is called instead.
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable ()) {
			lstEpisodeLevelEvents = null;
			lstEpisodeLevelEvents = new List<EpisodeLevelEventDetails> ();
			if (string.IsNullOrEmpty (PlayerPrefs.GetString ("GiftEventLevels", string.Empty))) {
				DebugLogs ("GetEpisodeLevelEventDetails", " Fetching data");
				GetEpisodeLevelEventDetailsHelper (null);
			} else {
				Singleton<LevelGiftEventController>.Instance.InitLevelGiftEvent ();
			}
		}
	}

	public void GetEpisodeLevelEventDetailsHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
	{
		// StartDate and EndDate are compared as strings against the server time. This orders
		// correctly only because the fixed-width yyyy-MM-dd HH:mm:ss form sorts the same way as
		// time, so stored dates must use the same format. DynamoDB applies FilterExpression after
		// reading each page, so a page can return no items and still have a LastEvaluatedKey.
		ScanRequest request = new ScanRequest { 
			TableName = "gp_episode_level_event_details",
			ExclusiveStartKey = lastKeyEvaluated,
			ExpressionAttributeValues = new Dictionary<string, AttributeValue> {
				{ ":val", new AttributeValue { S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss") } }
			},
			FilterExpression = "StartDate <= :val AND EndDate > :val",
		};
		// Logged at error level whatever the user type, unlike DebugLogs, which skips Live users.
		Debug.LogError (Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString ("yyyy-MM-dd HH':'mm':'ss"));
		_client.ScanAsync(request, (result) =>
			{
				if (result.Exception == null) {
					DebugLogs ("GetEpisodeLevelEventDetails"," result.Response.Items "+result.Response.Items.Count);
					foreach (Dictionary<string, AttributeValue> item in result.Response.Items) {
						FillEpisodeLevelEventData (item);
					}
					lastKeyEvaluated = result.Response.LastEvaluatedKey;
					if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0) {
						GetEpisodeLevelEventDetailsHelper (result.Response.LastEvaluatedKey);

					} else {
						DebugLogs ("GetEpisodeLevelEventDetails"," lstEpisodeLevelEvents "+lstEpisodeLevelEvents.Count);
						// An event is assigned only when exactly one active event was found; zero
						// or several leave gift events unassigned. An event is full when
						// TotalUsers is at least UserLimit, for example 100 of 100.
						if (lstEpisodeLevelEvents.Count == 1) {
							if (lstEpisodeLevelEvents [0].TotalUsers < lstEpisodeLevelEvents [0].UserLimit) {
								Singleton<LevelGiftEventController>.Instance.GiftEventRewards = lstEpisodeLevelEvents [0].Rewards;
								Singleton<LevelGiftEventController>.Instance.GiftEventCompletionTime = lstEpisodeLevelEvents [0].EndDate;
								Singleton<LevelGiftEventController>.Instance.AssignLevelGiftEvent (lstEpisodeLevelEvents [0].Level_CapLimit_1,lstEpisodeLevelEvents [0].Level_CapLimit_2,lstEpisodeLevelEvents [0].Level_CapLimit_3,lstEpisodeLevelEvents [0].Id);
							} else {
								DebugLogs ("Slot full");
							}
						} 
					}
				}
			});

	}

	/// <summary>
	/// The Id, TotalUsers and UserLimit fields get 1 as their TryParseInt argument. A row whose Id
	/// is already in lstEpisodeLevelEvents is skipped, so the first row with a given Id is kept.
	/// </summary>
	public void FillEpisodeLevelEventData(Dictionary<string, AttributeValue> attributeList)
	{
		EpisodeLevelEventDetails data = new EpisodeLevelEventDetails ();
		foreach (KeyValuePair<string, AttributeValue> pair in attributeList) {
			AttributeValue value = pair.Value;
			switch (pair.Key) {
			case "Id":
				data.Id = value.N.TryParseInt (1);
				break;
			case "StartDate":
				data.StartDate = value.S;
				break;
			case "EndDate":
				data.EndDate = value.S;
				break;
			case "Level_CapLimit_1":
				data.Level_CapLimit_1 = value.S;
				break;
			case "Level_CapLimit_2":
				data.Level_CapLimit_2 = value.S;
				break;
			case "Level_CapLimit_3":
				data.Level_CapLimit_3 = value.S;
				break;
			case "Rewards":
				data.Rewards = value.S;
				break;
			case "TotalUsers":
				data.TotalUsers = value.N.TryParseInt (1);
				break;
			case "UserLimit":
				data.UserLimit = value.N.TryParseInt (1);
				break;
			}
		}
		int index = lstEpisodeLevelEvents.FindIndex (f => f.Id == data.Id);	
		if (index == -1) {
			lstEpisodeLevelEvents.Add (data);
		}
	}

	/// <summary>
	/// The increment happens server-side through the UpdateExpression. Concurrent clients each add
	/// 1 to the stored TotalUsers, and none of them writes back a count it read earlier.
	/// </summary>
	public void UpdateGiftEventUserCount( int eventId)
	{
		if (UserProfile.instance.isInternetAvailable () && Constants.AWSSync) {
			var request = new UpdateItemRequest {
				TableName = "gp_episode_level_event_details",
				Key = new Dictionary<string, AttributeValue> () {
					{ "Id", new AttributeValue { N = eventId.ToString () } }
				},
				UpdateExpression = "SET #a = #a + :val",
				ExpressionAttributeNames = new Dictionary<string, string>() {
					{ "#a", "TotalUsers" }
				},
				ExpressionAttributeValues = new Dictionary<string, AttributeValue>() {
					{ ":val", new AttributeValue { N = "1" } },
				}
			};
			_client.UpdateItemAsync(request, (result) =>
				{
					if (result.Exception != null) {
						if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
							DebugLogs ("UpdateGiftEventUserCount", result.Exception.Message);
						}
					}
				});
		}
	}

	/// <summary>
	/// Logs only for non-Live users. The string.Empty join adds no separator, so functionName "X"
	/// with message "y" logs "GUMMY Xy". A message containing "signature" in any letter case starts
	/// CheckForLocalUser with no callback, but only while internet is available. A null message
	/// skips that check.
	/// </summary>
	public void DebugLogs(string functionName,string message=null)
	{
		if(Singleton<IpAddressManager>.Instance.gameUserType!=IpAddressManager.GameUser.Live)
		{
			Debug.Log("GUMMY "+functionName+string.Empty+message);
		}
		if (message != null &&message.ToLower().Contains("signature") && UserProfile.instance.isInternetAvailable ()) {
			StartCoroutine (Singleton<IpAddressManager>.Instance.CheckForLocalUser (null));
		}
	}
}
