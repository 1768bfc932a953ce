/*
 * Tracks one user's time-limited sale offer in DynamoDB: a per-user record keyed by user id and
 * offer date, and a shared per-offer record keyed by offer title. LoadUserOfferData reads or
 * creates the user record, sets the offer start time from server time plus a countdown, and calls
 * SetOfferCountdown to raise OfferController events. The Update methods add 1 to counters on that
 * same record key, so DateForOfferTableRangeKey must already be set. CheckOfferConditionsTable
 * then either inserts the shared offer row or adds 1 to its affected-user count. Each remote call
 * is skipped unless internet is available, and most also need Constants.AWSSync.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2;
using Amazon.Runtime;
using Amazon.DynamoDBv2.Model;
public partial class DataBaseManager : Singleton<DataBaseManager> {

	/// <summary>
	/// Waits half a second before starting the offer. OfferStartDate is passed as both the target
	/// time and the server time, and the flag is true as in the other offer-start calls, so success
	/// raises the offer-started event rather than the countdown event.
	/// </summary>
	IEnumerator SetOfferTimeWithDelay(){
		yield return new WaitForSeconds (0.5f);
		SetOfferCountdown (Singleton<OfferController>.Instance.OfferStartDate, Singleton<OfferController>.Instance.OfferStartDate, Singleton<OfferController>.Instance.OfferHours, true, (obj) => {
			if(obj == RequestStatus.Success)
			{
				Singleton<OfferController>.Instance.CallOfferStartedEvent ();
			}
		});
	}

	/// <summary>
	/// countdownhours sets how far past server time the offer starts, and offerhours is passed to
	/// SetOfferCountdown for the running offer; the value used depends on which branch runs.
	/// </summary>
	void LoadUserOfferData(float offerhours, float countdownhours){
		if (Constants.AWSSync == true && UserProfile.instance.isInternetAvailable()) {
			// An empty or "NA" range key falls back to today's server date, so all later update
			// requests target the row for that day.
			if(string.IsNullOrEmpty(DateForOfferTableRangeKey) || DateForOfferTableRangeKey == "NA")
			{
				DateForOfferTableRangeKey = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
			}

			// The item is looked up by the composite key (uniqueId, DateForOfferTableRangeKey); a
			// null Result means no row exists yet and leads to creating one below.
			Context.LoadAsync<IndividualUserOfferData>(UserProfile.uniqueId, DateForOfferTableRangeKey, delegate (AmazonDynamoDBResult<IndividualUserOfferData> result) {
				if (result.Exception == null) {
					IndividualUserOfferData data = result.Result;						// IndividualUserOfferData data contains all the data you need from the table.
					if (data != null) {
						
						// A row with an empty or "0" start date exists but has no countdown yet,
						// so a start time is computed and saved.
						if(string.IsNullOrEmpty(data.OfferStartDate) || data.OfferStartDate == "0")
						{
							StartCoroutine(CheckOfferTime((string servertime) => {
								if(!string.IsNullOrEmpty(servertime))
								{
									// Example: server time 10:00 with countdownhours 24 gives a
									// start time of 10:00 the next day. This value uses the
									// default ToString format, unlike the explicit pattern used
									// when a new row is created.
									DateTime datenextpurchase = DateTime.Parse(servertime);
									datenextpurchase = datenextpurchase.AddHours(countdownhours);
									data.OfferStartDate = datenextpurchase.ToString();
									Singleton<OfferController>.Instance.OfferStartDate = data.OfferStartDate;
									Context.SaveAsync(data, delegate (AmazonDynamoDBResult result1) {  // You should execute your code here. The SaveAsync method handles saving automatically
										if (result1.Exception != null) {
											if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
											{
												DebugLogs("LoadUserOfferData SaveAsync", result1.Exception.Message);
											}
										} else {
											// The countdown starts only after the save succeeds,
											// so the stored start date and the shown countdown
											// match.
											SetOfferCountdown(datenextpurchase.ToString(), servertime, offerhours, false, (obj) => {
												if(obj == RequestStatus.Success)
												{
													Singleton<OfferController>.Instance.CallOfferCountDownStartedEvent ();
												}
											});
											// Adds this user to the shared offer row, or creates
											// that row if it does not exist yet.
											CheckOfferConditionsTable(Singleton<OfferController>.Instance.OfferDynamoDBName);
										}
									});
								}
								else
								{
									if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
									{
										// Errors are logged only for non-Live users; Live users
										// get no log output, the same as in every other failure
										// branch here.
										DebugLogs("GetServerTime Error", null);
									}
								}
							}));
	
						}
						else
						{
							// Check if countdown is finished.
							Singleton<OfferController>.Instance.OfferStartDate = data.OfferStartDate;
							StartCoroutine(CheckOfferTime((string servertime) => {
								if(!string.IsNullOrEmpty(servertime))
								{
									// Seconds left until the offer starts. Example: start 12:00
									// and server 10:00 give 7200, which is positive, so the
									// countdown is still running.
									Double duration = (DateTime.Parse(data.OfferStartDate) - DateTime.Parse(servertime)).TotalSeconds;
									if(duration > 0)
									{
										// The countdown runs toward the stored start date with
										// countdownhours, and the flag is false, as in the other
										// countdown calls.
										SetOfferCountdown(data.OfferStartDate, servertime, countdownhours, false, (obj) => {
											if(obj == RequestStatus.Success)
											{
												Singleton<OfferController>.Instance.CallOfferCountDownStartedEvent ();
											}
										});
									}
									else
									{
										// Flag this variable to make sure countdown is completed.
										Singleton<OfferController>.Instance.OfferCountdownCompleted = true;
										// Reaching zero or below means the countdown is over: the
										// completed event fires and the purchase count is copied
										// from the stored TotalSalePurchases.
										Singleton<OfferController>.Instance.CallOfferCountDownCompletedEvent ();
										Singleton<OfferController>.Instance.CurrentPurchaseCount = data.TotalSalePurchases;
										// If completed then then check if total purchases completed or not.
										if(Singleton<OfferController>.Instance.CurrentPurchaseCount < Singleton<OfferController>.Instance.MaxOfferPurchaseCount)
										{
											// The offer only starts while purchases are below
											// MaxOfferPurchaseCount. After a successful start,
											// OfferStarted is set to 1 and saved, and the callback
											// ignores any save error.
											SetOfferCountdown(data.OfferStartDate, servertime, offerhours, true, (obj) => {
												if(obj == RequestStatus.Success)
												{
													Singleton<OfferController>.Instance.CallOfferStartedEvent ();
													data.OfferStarted = 1;
													Context.SaveAsync(data, delegate (AmazonDynamoDBResult result2) {});
												}
											});
										}
										else
										{
											// Once the purchase cap is reached, ResetOfferData
											// runs instead of a new offer.
											ResetOfferData();
										}
									}
								}
							}));
						}
					} else {
						// No row exists for this key, so a new one is built with every counter at
						// 0. The update expressions elsewhere add to these attributes, and
						// DynamoDB rejects an addition on an attribute that does not exist.
						StartCoroutine(CheckOfferTime((string servertime) => {
							if(!string.IsNullOrEmpty(servertime)){
								DateTime datenextpurchase = DateTime.Parse(servertime);
								datenextpurchase = datenextpurchase.AddHours(countdownhours);
								
								// OfferDate takes the server date in yyyy-MM-dd, which is the same
								// format used for DateForOfferTableRangeKey.
								IndividualUserOfferData newData = new IndividualUserOfferData (){
									UniqueId = UserProfile.uniqueId, 
									OfferDate = DateTime.Parse(servertime).ToString("yyyy-MM-dd"),
									OfferStartDate = datenextpurchase.ToString("yyyy-MM-dd HH':'mm':'ss"),
									BundlesPurchasedFromCoinShop = 0, 
									BundlesPurchasedFromLFBanner = 0,
									BundlesPurchasedFromPopup = 0,
									BundlesPurchasedFromShop = 0,
									GemsPurchasedFromCoinShop = 0,
									GemsPurchasedFromLFBanner = 0,
									GemsPurchasedFromPopup = 0,
									GemsPurchasedFromShop = 0,
									OfferId = UserOfferId,
									PopupClicked = 0,
									PopupViewed = 0,
									TotalSalePurchases = 0,
									OfferByModule = 1,
									CountDownButtonClick = 0,
									OfferStarted = 0,
									ShopVisit = 0,
									CoinShopVisit = 0,
									UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
									UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")
								};
								// OfferStartDate in OfferController is set and the countdown
								// starts only when this insert succeeds.
								Context.SaveAsync(newData, delegate (AmazonDynamoDBResult result2) {  // You should execute your code here. The SaveAsync method handles saving automatically
									if (result2.Exception != null) {
										if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
										{
											DebugLogs("InsertOfferConditionData SaveAsync", result2.Exception.Message);
										}
									} else {
										Singleton<OfferController>.Instance.OfferStartDate = newData.OfferStartDate;
										SetOfferCountdown(datenextpurchase.ToString(), servertime, offerhours, false, (obj) => {
											if(obj == RequestStatus.Success)
											{
												Singleton<OfferController>.Instance.CallOfferCountDownStartedEvent ();
											}
										});
										// After a new user row is saved, the user profile is
										// updated and the user is added to the shared offer row.
										UpdateUserProfileData(false, null, false);
										CheckOfferConditionsTable(Singleton<OfferController>.Instance.OfferDynamoDBName);
									}
								});
							}
						}));
					}
				}
				else
				{
					if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
					{
						DebugLogs("LoadUserOfferData LoadAsync", result.Exception.Message);
					}
				}
			});
		}
	}



	/// <summary>
	/// Builds a single UpdateItem request that adds 1 to counters chosen by screen and purchase
	/// type, then stamps the update date and time. A screen/type pair with nothing to count sends
	/// no request.
	/// </summary>
	public void UpdateIndividualOfferTable(PurchaseType type, OfferPurchasedFrom screen, bool isPopupClicked = false){
		if(UserProfile.instance.isInternetAvailable() && Constants.AWSSync){
			// Set to false for combinations that have no counter, so the request is never sent
			// with an empty expression.
			bool update = true;

			var request = new UpdateItemRequest
			{
				TableName = IndividualOfferTableName,
				Key = new Dictionary<string, AttributeValue>() { 
					{ "UniqueId", new AttributeValue { S = UserProfile.uniqueId } },
					{ "OfferDate", new AttributeValue { S = DateForOfferTableRangeKey } }
				},
			};
			
			// On the popup, PopupViewed always goes up. A Gems or Bundle purchase also adds to its
			// own counter and to TotalSalePurchases.
			if(screen == OfferPurchasedFrom.OfferPopup)
			{
				if(type == PurchaseType.Gems)
				{
					request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
					request.ExpressionAttributeNames = new Dictionary<string, string> () { { "#a", "PopupViewed" }, { "#b", "GemsPurchasedFromPopup" }, { "#c", "TotalSalePurchases" } };
				}
				else if(type == PurchaseType.Bundle)
				{
					request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
					request.ExpressionAttributeNames = new Dictionary<string, string> () { { "#a", "PopupViewed" }, { "#b", "BundlesPurchasedFromPopup" }, { "#c", "TotalSalePurchases" } };
				}
				else
				{
					request.UpdateExpression = "SET #a = #a + :val";
					request.ExpressionAttributeNames = new Dictionary<string, string> () { { "#a", "PopupViewed" } };
				}

				// Appends a clause to the expression already chosen, so "#z" does not clash with
				// the names #a, #b or #c.
				if(isPopupClicked == true)
				{
					request.UpdateExpression = request.UpdateExpression + ", #z = #z + :val";
					request.ExpressionAttributeNames.Add ("#z", "PopupClicked");
				}
			}
			else if(screen == OfferPurchasedFrom.ShopScreen)
			{
				// On the shop screen, ShopVisit always goes up, together with the purchase
				// counters when a purchase was made.
				if(type == PurchaseType.Gems)
				{
					request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
					request.ExpressionAttributeNames = new Dictionary<string, string> () { { "#a", "GemsPurchasedFromShop" }, { "#b", "TotalSalePurchases" }, { "#c", "ShopVisit" } };
				}
				else if(type == PurchaseType.Bundle)
				{
					request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
					request.ExpressionAttributeNames = new Dictionary<string, string> () { { "#a", "BundlesPurchasedFromShop" }, { "#b", "TotalSalePurchases" }, { "#c", "ShopVisit" } };
				}
				else
				{
					request.UpdateExpression = "SET #c = #c + :val";
					request.ExpressionAttributeNames = new Dictionary<string, string> () { { "#c", "ShopVisit" } };
				}
			}
			else if(screen == OfferPurchasedFrom.LevelFailBanner)
			{
				// The level-fail banner has no visit counter, so a type that is neither Gems nor
				// Bundle sends nothing.
				if(type == PurchaseType.Gems)
				{
					request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val";
					request.ExpressionAttributeNames = new Dictionary<string, string> () { { "#a", "GemsPurchasedFromLFBanner" }, { "#b", "TotalSalePurchases" } };
				}
				else if(type == PurchaseType.Bundle)
				{
					request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val";
					request.ExpressionAttributeNames = new Dictionary<string, string> () { { "#a", "BundlesPurchasedFromLFBanner" }, { "#b", "TotalSalePurchases" } };
				}
				else
				{
					update = false;
				}
			}
			else if(screen == OfferPurchasedFrom.ShopScreenCoins)
			{
				// Works like the shop screen, but the visit counter is CoinShopVisit.
				if(type == PurchaseType.Gems)
				{
					request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
					request.ExpressionAttributeNames = new Dictionary<string, string> () { { "#a", "GemsPurchasedFromCoinShop" }, { "#b", "TotalSalePurchases" }, { "#c", "CoinShopVisit" } };
				}
				else if(type == PurchaseType.Bundle)
				{
					request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
					request.ExpressionAttributeNames = new Dictionary<string, string> () { { "#a", "BundlesPurchasedFromCoinShop" }, { "#b", "TotalSalePurchases" }, { "#c", "CoinShopVisit" } };
				}
				else
				{
					request.UpdateExpression = "SET #c = #c + :val";
					request.ExpressionAttributeNames = new Dictionary<string, string> () { { "#c", "CoinShopVisit" } };
				}
			}
			else
			{
				update = false;
			}

			// Example: ShopScreen with Gems gives "SET #a = #a + :val, #b = #b + :val, #c = #c +
			// :val, #aa = :val1, #bb = :val2". Here :val is the number 1 and the dates come from
			// server time.
			if(update == true)
			{
				request.UpdateExpression = request.UpdateExpression + ", #aa = :val1, #bb = :val2";
				request.ExpressionAttributeNames.Add("#aa", "UpdatedDate");
				request.ExpressionAttributeNames.Add("#bb", "UpdatedDateTime");

				request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>() { 
					{ ":val", new AttributeValue { N = "1" } },
					{ ":val1", new AttributeValue { S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd") } },
					{ ":val2", new AttributeValue { S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss") } },
				};
				// Fire-and-forget request: success needs no follow-up, and a failure is only
				// logged.
				_client.UpdateItemAsync(request, delegate(AmazonServiceResult<UpdateItemRequest, UpdateItemResponse> result) {
					if (result.Exception != null) {
						if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
						{
							DebugLogs("UpdateIndividualOfferTable", result.Exception.Message);
						}
					}
				});
			}
		}
	}

	/// <summary>
	/// Adds 1 to CountDownButtonClick on the user's row for the current offer date.
	/// </summary>
	public void UpdateIndividualOfferCountdownClick(){
		if(UserProfile.instance.isInternetAvailable() && Constants.AWSSync){
			var request = new UpdateItemRequest
			{
				TableName = IndividualOfferTableName,
				Key = new Dictionary<string, AttributeValue>() { 
					{ "UniqueId", new AttributeValue { S = UserProfile.uniqueId } },
					{ "OfferDate", new AttributeValue { S = DateForOfferTableRangeKey } }
				},
				UpdateExpression = "SET #a = #a + :val",
				ExpressionAttributeNames = new Dictionary<string, string> () { { "#a", "CountDownButtonClick" } },
				ExpressionAttributeValues = new Dictionary<string, AttributeValue>() { 
					{ ":val", new AttributeValue { N = "1" } },
				}
			};

			_client.UpdateItemAsync(request, delegate(AmazonServiceResult<UpdateItemRequest, UpdateItemResponse> result) {
				if (result.Exception != null) {
					if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
					{
						DebugLogs("UpdateIndividualOfferCountdownClick", result.Exception.Message);
					}
				} else {
					// UpdateAllOfferCountdownClick is called only after the per-user increment
					// succeeds.
					UpdateAllOfferCountdownClick();
				}
			});
		}
	}

	/// <summary>
	/// Sends the same countdown-click update as a form POST to a PHP endpoint under FBDatabaseURL,
	/// with the same key fields as the DynamoDB request. Only a failure is acted on, and it is
	/// logged.
	/// </summary>
	IEnumerator FBUpdateIndividualOfferCountdownClick(){

		string url = FBDatabaseURL + "UpdateIndividualOfferCountdownClick.php";
		
		WWWForm form = new WWWForm ();
		form.AddField ("uniqueid", UserProfile.uniqueId);
		form.AddField ("offerdate", DateForOfferTableRangeKey);
		
		WWW www = new WWW(url, form);
		yield return www;
		
		if (www.error == null)
		{

		}
		else
		{
			DebugLogs("FBUpdateIndividualOfferCountdownClick: " + www.error, null);
		}
	}

	/// <summary>
	/// condition is the offer title, the hash key of the shared offer table.
	/// </summary>
	public void CheckOfferConditionsTable(string condition){
		if (Constants.AWSSync == true && UserProfile.instance.isInternetAvailable()) {					
			Context.LoadAsync<OfferDataForAllUsers>(condition.ToString(), delegate (AmazonDynamoDBResult<OfferDataForAllUsers> result) {
				if (result.Exception == null) {
					OfferDataForAllUsers data = result.Result;						// OfferDataForAllUsers data contains all the data you need from the table.
					
					if(data == null){												// If no all user data found in the table.
						InsertOfferConditionData(condition.ToString());					// Add all users data in the table.
					}
					else{															// If user data is found in the table.
						UpdateOfferAffectedUsers(condition.ToString());					// Increase TotalAffectedUsers of this offer by 1.
					}
				}
				else
				{
					if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
					{
						DebugLogs("CheckOfferConditionsTable LoadAsync", result.Exception.Message);
					}
				}
			});
		}
	}
	
	/// <summary>
	/// The new row starts with TotalAffectedUsers at 0. The user whose call inserts the row is not
	/// counted here; only later calls that find the row add 1.
	/// </summary>
	void InsertOfferConditionData(string condition){
		if(UserProfile.instance.isInternetAvailable() && Constants.AWSSync){
			OfferDataForAllUsers newData = new OfferDataForAllUsers (){
				OfferTitle = condition, 
				TotalAffectedUsers = 0,
				TotalPurchaseFromCoinShop = 0,
				GemsPurchasedFromCoinShop = 0,
				BundlesPurchasedFromCoinShop = 0,
				TotalPurchaseFromShop = 0,
				GemsPurchasedFromShop = 0,
				BundlesPurchasedFromShop = 0,
				TotalPurchaseFromLFBanner = 0,
				GemsPurchasedFromLFBanner = 0,
				BundlesPurchasedFromLFBanner = 0,
				PopupViewed = 0,
				PopupClicked = 0,
				TotalPurchaseFromPopup = 0,
				GemsPurchasedFromPopup = 0,
				BundlesPurchasedFromPopup = 0,
				Amazon = 0, 
				Google = 0, 
				Ios = 0, 
				Samsung = 0, 
				Facebook = 0,
				CountDownButtonClick = 0,
				ShopVisit = 0,
				CoinShopVisit = 0
			};

			// The PlayerPrefs flag is keyed by the offer title and set to 1 only when the save
			// succeeds.
			Context.SaveAsync(newData, delegate (AmazonDynamoDBResult result) {  // You should execute your code here. The SaveAsync method handles saving automatically
				if (result.Exception != null) {
					if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
					{
						DebugLogs("InsertOfferConditionData SaveAsync", result.Exception.Message);
					}
				} else {
					// To make sure once insert query done only.
					PlayerPrefs.SetInt(condition, 1);
				}
			});
		}
	}

	/// <summary>
	/// Needs the shared row to exist already, because the expression adds 1 to the current
	/// TotalAffectedUsers. Unlike the other methods, this one checks only internet availability and
	/// not Constants.AWSSync.
	/// </summary>
	void UpdateOfferAffectedUsers(string condition){
		if (UserProfile.instance.isInternetAvailable()) {
			var request = new UpdateItemRequest
			{
				TableName = AllUsersOfferTableName,
				Key = new Dictionary<string, AttributeValue>() { 
					{ "OfferTitle", new AttributeValue { S = condition } }
				},
				UpdateExpression = "SET #a = #a + :val",
				ExpressionAttributeNames = new Dictionary<string, string> () { { "#a", "TotalAffectedUsers" } },
				ExpressionAttributeValues = new Dictionary<string, AttributeValue>() { 
					{ ":val", new AttributeValue { N = "1" } }
				}
			};
			
			// On success, the same PlayerPrefs flag as after an insert is set, so it ends up set
			// whether the row was created or updated.
			_client.UpdateItemAsync(request, delegate(AmazonServiceResult<UpdateItemRequest, UpdateItemResponse> result) {
				if (result.Exception != null) {
					if(Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
					{
						DebugLogs("UpdateOfferAffectedUsers", result.Exception.Message);
					}
				} else {
					// To make sure once insert query done only.
					PlayerPrefs.SetInt(condition, 1);
				}
			});
		}
	}
}
