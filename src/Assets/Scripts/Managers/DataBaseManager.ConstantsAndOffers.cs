using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;
using System;
using System.Linq;
using UnityEngine.UI;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.CognitoIdentity;
using Amazon;
using Amazon.DynamoDBv2.DataModel;
using Amazon.S3;
using Amazon.S3.Model;
using System.IO;
using Facebook.MiniJSON;

/// <summary>
/// Data base manager.
/// </summary>
public partial class DataBaseManager : Singleton<DataBaseManager>
{
	/// <summary>
	/// Updates the ad view data.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="adFromScreen">Ad from screen number. 0-Gift, 1-Coins, 2-Lives, 3-Booster, 4-Piggy</param>
	public void UpdateAdViewData(AdResponse type, AdMobController.AdPlacement adFromScreen)
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
			{
				UpdateItemRequest updateItemRequest = new UpdateItemRequest
				{
					TableName = AdsTableName,
					Key = new Dictionary<string, AttributeValue>() { 
					{ "ConditionTitle", new AttributeValue { S = adtablehashkey } }
					},
				};
				if (type == AdResponse.Completed)
				{
					updateItemRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
					updateItemRequest.ExpressionAttributeNames = new Dictionary<string, string>()
					{
						{"#a", "TotalButtonClicked"},
						{"#b", "TotalAdCompleted"},
						{"#c", adFromScreen.ToString()}
					};
				}
				else if (type == AdResponse.Failed)
				{
					updateItemRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val";
					updateItemRequest.ExpressionAttributeNames = new Dictionary<string, string>()
					{
						{"#a", "TotalButtonClicked"},
						{"#b", "TotalAdFailed"}
					};
				}

				updateItemRequest.ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
				{
					{":val", new AttributeValue{ N = "1" } }
				};
				_client.UpdateItemAsync(updateItemRequest, (result) =>
				{
					if (result.Exception != null)
					{
						if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
						{
							DebugLogs("UpdateAdViewData", result.Exception.Message);
						}
					}
				});

				//update average ads per session having the ads watched
				UpdateUserAdsData();
			}
			else
			{
				this.StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((delegate(IpAddressManager.GameUser obj)
				{
					if (obj != IpAddressManager.GameUser.None)
					{
						UpdateAdViewData(type, adFromScreen);
					}
				})));
			}
		}
	}

	/// <summary>
	/// Updates the user ads data.
	/// </summary>
	public void UpdateUserAdsData()
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			UpdateItemRequest updateItemRequest = new UpdateItemRequest
			{
				TableName = UserProfileTableName,
				Key = new Dictionary<string, AttributeValue>() { 
				{ "Unique_Id", new AttributeValue { S = UserProfile.uniqueId } }
				},

				UpdateExpression = "SET #a = #a + :val, #b = :val1",
				ExpressionAttributeNames = new Dictionary<string, string>()
				{
					{"#a", "TotalAdsShown"},
					{"#b", "AvgAdsPerSession"}
				},
				ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
				{
					{":val", new AttributeValue{ N = "1" } },
					{":val1", new AttributeValue{ N = Singleton<AdMobController>.Instance.GetAvgAdsPerSession().ToString() } },
				}
			};

			_client.UpdateItemAsync(updateItemRequest, (result) =>
			{
				if (result.Exception != null)
				{
					if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
					{
						DebugLogs("UpdateUserAdsData", result.Exception.Message);
					}
				}
			});
		}
	}


	public void GetAllConstantsValues()
	{
		if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
		{
			GetAllConstantsValuesHelper(null);
		}
		else
		{
			StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((delegate (IpAddressManager.GameUser obj)
			{
				if (obj != IpAddressManager.GameUser.None)
				{
					GetAllConstantsValues();
				}
			})));
		}
	}

	public void GetAllConstantsValuesHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
	{
		ScanRequest scanRequest = new ScanRequest
		{
			TableName = "gp_constants",
			ExclusiveStartKey = lastKeyEvaluated
		};

		_client.ScanAsync(scanRequest, (result) =>
		{
			if (result.Exception == null)
			{
				foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
				{
					// Process the result.
					FillGPConstantsData(item);
				}

				lastKeyEvaluated = result.Response.LastEvaluatedKey;

				if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
				{
					GetAllConstantsValuesHelper(result.Response.LastEvaluatedKey);
				}
			}
		},null);
	}

	public void FillGPConstantsData(Dictionary<string, AttributeValue> attributeList)
	{
		GPConstantsData newGpConstantItem = new GPConstantsData();
		foreach (var keyValuePair in attributeList)
		{
			string attributeName = keyValuePair.Key;
			AttributeValue value = keyValuePair.Value;

			switch (attributeName)
			{
				case "ConstantName":
					newGpConstantItem.ConstantName = value.S;
					break;
				case "ConstantValue":
					newGpConstantItem.Value = value.S;
					break;
			}
		}

		if (newGpConstantItem.ConstantName == GPConstants.Google_Update_Version.ToString() && UserProfile.instance.PlatForm == "Google")
		{
			CheckForGameUpdate(newGpConstantItem.Value);
		}
		else if (newGpConstantItem.ConstantName == GPConstants.Amazon_Update_Version.ToString() && UserProfile.instance.PlatForm == "Amazon")
		{
			CheckForGameUpdate(newGpConstantItem.Value);
		}
		else if (newGpConstantItem.ConstantName == GPConstants.Samsung_Update_Version.ToString() && UserProfile.instance.PlatForm == "Samsung")
		{
			CheckForGameUpdate(newGpConstantItem.Value);
		}
		else if (newGpConstantItem.ConstantName == GPConstants.IOS_Update_Version.ToString() && UserProfile.instance.PlatForm == "Ios")
		{
			CheckForGameUpdate(newGpConstantItem.Value);
		}
		else if(newGpConstantItem.ConstantName == GPConstants.Session_Duration.ToString())
		{
			PlayerPrefs.SetInt("SessionDuration", newGpConstantItem.Value.TryParseInt(5));
		}
		else if(newGpConstantItem.ConstantName == GPConstants.BigBanner_Name.ToString())
		{
			if (!string.IsNullOrEmpty(newGpConstantItem.Value) && newGpConstantItem.Value != "NA")
			{
				DownloadBanner(newGpConstantItem.Value + ".png");
			}
		}
		else if(newGpConstantItem.ConstantName == GPConstants.SmallBanner_Name.ToString())
		{
			if (!string.IsNullOrEmpty(newGpConstantItem.Value) && newGpConstantItem.Value != "NA")
			{
				DownloadBanner(newGpConstantItem.Value + ".png");
			}
		}
		else if(newGpConstantItem.ConstantName == GPConstants.Ads_Min_Last_Unlocked_Level.ToString())
		{
			Singleton<AdMobController>.Instance.UpdateAdLastUnlockedLevel(newGpConstantItem.Value.TryParseInt(0));
		}
		
		//Avg attempts for level upto 20
		else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_20.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_20", newGpConstantItem.Value.TryParseInt(1));

		}
		else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_30.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_30", newGpConstantItem.Value.TryParseInt(2));
		}
		else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_40.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_40", newGpConstantItem.Value.TryParseInt(3));
		}
		else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_60.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_60", newGpConstantItem.Value.TryParseInt(4));
		}
		else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_80.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_80", newGpConstantItem.Value.TryParseInt(4));
		}
		else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_100.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_100", newGpConstantItem.Value.TryParseInt(6));
		}
		else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_120.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_120", newGpConstantItem.Value.TryParseInt(6));
		}
		else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_140.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_140", newGpConstantItem.Value.TryParseInt(6));
		}
		else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_160.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_160", newGpConstantItem.Value.TryParseInt(6));
		}
		else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_180.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_180", newGpConstantItem.Value.TryParseInt(6));
		}
		else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_200.ToString())
		{
			PlayerPrefs.SetInt("AvgRetry_LevelUpto_200", newGpConstantItem.Value.TryParseInt(6));
		}

		//star rewards
		else if(newGpConstantItem.ConstantName == GPConstants.Star_1_Reward_Range.ToString())
		{
			PlayerPrefs.SetString("Star_1_Reward_Range", newGpConstantItem.Value);
		}
		else if(newGpConstantItem.ConstantName == GPConstants.Star_2_Reward_Range.ToString())
		{
			PlayerPrefs.SetString("Star_2_Reward_Range", newGpConstantItem.Value);
		}
		else if(newGpConstantItem.ConstantName == GPConstants.Star_3_Reward_Range.ToString())
		{
			PlayerPrefs.SetString("Star_3_Reward_Range", newGpConstantItem.Value);
		}
		else if(newGpConstantItem.ConstantName == GPConstants.Check_Level_Difficulty.ToString())
		{
			PlayerPrefs.SetInt("Check_Level_Difficulty", newGpConstantItem.Value.TryParseInt(1));
		}
	}

	IEnumerator FBGetAllConstantsValuesHelper()
	{
		string url = FBDatabaseURL + "get_gp_constants.php";

		WWW www = new WWW(url);
		yield return www;
		if (www.error == null)
		{
			Dictionary<string, object> dic = (Dictionary<string, object>)Json.Deserialize(www.text);
			if (dic.ContainsKey("data"))
			{
				List<object> dataList = (List<object>)dic["data"];

				foreach (Dictionary<string, object> entry in dataList)
				{
					GPConstantsData newGpConstantItem = new GPConstantsData();
					foreach (KeyValuePair<string, object> row in entry)
					{
						Dictionary<string, object> dic1 = (Dictionary<string, object>)row.Value;
						foreach (KeyValuePair<string, object> row_ in dic1)
						{
							switch (row.Key)
							{
								case "ConstantName":
									newGpConstantItem.ConstantName = row_.Value.ToString();
									break;
								case "ConstantValue":
									newGpConstantItem.Value = row_.Value.ToString();
									break;
							}
						}
					}
					if(newGpConstantItem.ConstantName == GPConstants.Session_Duration.ToString())
					{
						PlayerPrefs.SetInt("SessionDuration", newGpConstantItem.Value.TryParseInt(5));
					}
					else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_20.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_20", newGpConstantItem.Value.TryParseInt(3));
					
					}
					else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_30.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_30", newGpConstantItem.Value.TryParseInt(5));
					}
					else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_40.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_40", newGpConstantItem.Value.TryParseInt(7));
					}
					else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_60.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_60", newGpConstantItem.Value.TryParseInt(4));
					}
					else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_80.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_80", newGpConstantItem.Value.TryParseInt(4));
					}
					else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_100.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_100", newGpConstantItem.Value.TryParseInt(6));
					}
					else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_120.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_120", newGpConstantItem.Value.TryParseInt(6));
					}
					else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_140.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_140", newGpConstantItem.Value.TryParseInt(6));
					}
					else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_160.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_160", newGpConstantItem.Value.TryParseInt(6));
					}
					else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_180.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_180", newGpConstantItem.Value.TryParseInt(6));
					}
					else if(newGpConstantItem.ConstantName == GPConstants.AvgRetry_LevelUpto_200.ToString())
					{
						PlayerPrefs.SetInt("AvgRetry_LevelUpto_200", newGpConstantItem.Value.TryParseInt(6));
					}
					//star rewards
					else if(newGpConstantItem.ConstantName == GPConstants.Star_1_Reward_Range.ToString())
					{
						PlayerPrefs.SetString("Star_1_Reward_Range", newGpConstantItem.Value);
					}
					else if(newGpConstantItem.ConstantName == GPConstants.Star_2_Reward_Range.ToString())
					{
						PlayerPrefs.SetString("Star_2_Reward_Range", newGpConstantItem.Value);
					}
					else if(newGpConstantItem.ConstantName == GPConstants.Star_3_Reward_Range.ToString())
					{
						PlayerPrefs.SetString("Star_3_Reward_Range", newGpConstantItem.Value);
					}
					else if(newGpConstantItem.ConstantName == GPConstants.Check_Level_Difficulty.ToString())
					{
						PlayerPrefs.SetInt("Check_Level_Difficulty", newGpConstantItem.Value.TryParseInt(1));
					}
					
				}
			}
		}
		else
		{
			Debug.LogError("get constant data error = " + www.error);
		}
	}

	void CheckForGameUpdate(string retrievedVersion)
	{
		if (retrievedVersion != null)
		{
			int retrivedInt;
			int.TryParse(retrievedVersion.Replace(".", string.Empty), out retrivedInt);
			if (retrivedInt < 10)
			{
				retrivedInt *= 100;
			}
			else if (retrivedInt < 100)
			{
				retrivedInt *= 10;
			}

			int availableInt;
			int.TryParse(UserProfile.instance.AppVersion.Replace(".", string.Empty), out availableInt);
			if (availableInt < 10)
			{
				availableInt *= 100;
			}
			else if (availableInt < 100)
			{
				availableInt *= 10;
			}

			if (availableInt < retrivedInt)
			{
				PlayerPrefs.SetString("AvailableAppVersion", retrievedVersion);
				PlayerPrefs.SetInt("UpdateAvailable", 1);
				UserProfile.instance.doShowUpdateScreen = true;
			}
		}
	}

	void DownloadBanner(string bannerName)
	{
		if (!Singleton<CrossPromotionBannerManager>.Instance.CheckIfBannerExists(bannerName))
		{
			string bucketName = "gummyparadise/other-games-banners";
			if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
			{
				bucketName = "gummyparadise-test/other-games-banners";
			}

			Amazon.S3.Model.GetObjectRequest getObjectRequest = new Amazon.S3.Model.GetObjectRequest
			{
				BucketName = bucketName,
				Key = bannerName
			};

			S3Client.GetObjectAsync(getObjectRequest, (responseObj) =>
			{
				if (responseObj.Exception != null)
				{
					if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
					{
						DebugLogs("DownloadBanner ", responseObj.Exception.ToString());
					}
				}
				else
				{
					var bytes = (byte[])null;
					var response = responseObj.Response;
					var file = response.ResponseStream;
					if (file != null)
					{
						using (var streamReader = new StreamReader(response.ResponseStream))
						{
							using (var memStream = new MemoryStream())
							{
								byte[] buffer = new byte[512];
								var bytesRead = default(int);

								while ((bytesRead = streamReader.BaseStream.Read(buffer, 0, buffer.Length)) > 0)
									memStream.Write(buffer, 0, bytesRead);
								bytes = memStream.ToArray();
							}
						}
						Singleton<CrossPromotionBannerManager>.Instance.SaveBannerToPath(bytesToTexture2D(bytes), bannerName);
					}
				}
			});

		}
	}
	public Texture2D bytesToTexture2D(byte[] imageBytes)
	{
		Texture2D tex = new Texture2D(2, 2);
		tex.LoadImage(imageBytes);
		return tex;
	}

	/// <summary>
	/// Sets the user offer identifier.
	/// </summary>
	/// <param name="offerId">Offer identifier.</param>
	public void SetUserOfferId(int offerId)
	{
		if (Constants.AWSSync)
		{
			if (offerId > 0)
			{
				UserOfferId = offerId;
				isFetchingOfferData = true;
				DateForOfferTableRangeKey = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
				GetUserOfferData();
			}
			else
			{
				UserOfferId = offerId;
			}
		}
	}

	public void GetUserOfferData()
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
			{
				DynamicOfferDetails dynamicOfferData = new DynamicOfferDetails();
				this.Context.LoadAsync<DynamicOfferDetails>(UserOfferId, (result) =>
				{
					if (result.Exception == null)
					{
						dynamicOfferData = result.Result;
						if (dynamicOfferData != null)
						{

							Singleton<OfferController>.Instance.OfferTitle = dynamicOfferData.Title;
							Singleton<OfferController>.Instance.OfferDynamoDBName = dynamicOfferData.DynamoDBName;
							Singleton<OfferController>.Instance.OfferPurchaseType = dynamicOfferData.Type;
							Singleton<OfferController>.Instance.OfferInAppSkus = dynamicOfferData.Sku.Split(',');
							Singleton<OfferController>.Instance.OfferDiscount = dynamicOfferData.DiscountValue;

							foreach (string sku in Singleton<OfferController>.Instance.OfferInAppSkus)
							{
								List<PurchaseRewards> purchaseRewardList = new List<PurchaseRewards>();
								int coins = 0;
								int discountval = 0;
								if (sku.Contains("bundle"))
								{
									if (dynamicOfferData.BundleCoins > 0)
									{
										coins = dynamicOfferData.BundleCoins;
										purchaseRewardList.Add(new PurchaseRewards("coin", dynamicOfferData.BundleCoins));
									}
									if (dynamicOfferData.BundleGems > 0)
									{
										coins = dynamicOfferData.BundleGems;
										purchaseRewardList.Add(new PurchaseRewards("gems", dynamicOfferData.BundleGems));
									}
									if (dynamicOfferData.VerticalStripe > 0)
									{
										purchaseRewardList.Add(new PurchaseRewards("power-3", dynamicOfferData.VerticalStripe));
									}
									if (dynamicOfferData.HammerPower > 0)
									{
										purchaseRewardList.Add(new PurchaseRewards("power-1", dynamicOfferData.HammerPower));
									}
									if (dynamicOfferData.ExtraMoves > 0)
									{
										purchaseRewardList.Add(new PurchaseRewards("power-12", dynamicOfferData.ExtraMoves));
									}
									if (dynamicOfferData.BombPower > 0)
									{
										purchaseRewardList.Add(new PurchaseRewards("power-9", dynamicOfferData.BombPower));
									}
									if (dynamicOfferData.RainbowPower > 0)
									{
										purchaseRewardList.Add(new PurchaseRewards("power-7", dynamicOfferData.RainbowPower));
									}
									if (dynamicOfferData.OnfirePower > 0)
									{
										purchaseRewardList.Add(new PurchaseRewards("power-11", dynamicOfferData.OnfirePower));
									}
									if (dynamicOfferData.SwapPower > 0)
									{
										purchaseRewardList.Add(new PurchaseRewards("power-2", dynamicOfferData.SwapPower));
									}
									if (dynamicOfferData.HorizontalStripe > 0)
									{
										purchaseRewardList.Add(new PurchaseRewards("power-4", dynamicOfferData.HorizontalStripe));
									}
									if (dynamicOfferData.InfiniteLife > 0)
									{
										purchaseRewardList.Add(new PurchaseRewards("power-20", dynamicOfferData.InfiniteLife));
									}
									discountval = dynamicOfferData.DiscountValue;
								}
								else
								{
									if (dynamicOfferData.Coins > 0)
									{
										coins = dynamicOfferData.Coins;
										purchaseRewardList.Add(new PurchaseRewards("coin", dynamicOfferData.Coins));
									}
									if (dynamicOfferData.Gems > 0)
									{
										coins = dynamicOfferData.Gems;
										purchaseRewardList.Add(new PurchaseRewards("gems", dynamicOfferData.Gems));
									}
									Singleton<OfferController>.Instance.GemsOfferDiscount = dynamicOfferData.GemsDiscountValue;
									discountval = dynamicOfferData.GemsDiscountValue;
								}

								// Find the index to update reward text according to retrieved data for coins or gems
								int indexToUpdate = Singleton<InAppDataManager>.Instance.InAppData.FindIndex(f => f.sku == sku);
								if (indexToUpdate > -1)
								{
									Singleton<InAppDataManager>.Instance.InAppData[indexToUpdate].rewardtext = coins.ToString();
									Singleton<InAppDataManager>.Instance.InAppData[indexToUpdate].purchaserewardsdata = purchaseRewardList;
									Singleton<InAppDataManager>.Instance.InAppData[indexToUpdate].discount = dynamicOfferData.DiscountValue;
									Singleton<InAppDataManager>.Instance.InAppData[indexToUpdate].actualprice = Singleton<InAppDataManager>.Instance.RemoveCurrenncySymbol(Singleton<InAppDataManager>.Instance.InAppData[indexToUpdate].price, discountval.ToString());
								}
								purchaseRewardList = null;
							}
							Singleton<OfferController>.Instance.OfferHours = dynamicOfferData.Hours;
							LoadUserOfferData(dynamicOfferData.Hours, dynamicOfferData.CountdownHours);
						}
					}
					else
					{
						if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
						{
							DebugLogs("GetUserOfferData LoadAsync", result.Exception.Message);
						}
					}
				});
			}
			else
			{
				this.StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((delegate(IpAddressManager.GameUser obj)
				{
					if (obj != IpAddressManager.GameUser.None)
					{
						GetUserOfferData();
					}
				})));
			}
		}
	}

	IEnumerator CheckOfferTime(Action<string> callback)
	{
		string url = "https://game-api.example/games/icecreameparadise/icp_api/GetServerTime.php";
		if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
		{
			url = "https://game-api.example/games2/icecreameparadise/icp_api/GetServerTime.php";
		}

		WWW www = new WWW(url);
		yield return www;
		if (www.error == null)
		{
			DateTime offerStartDate = DateTime.MinValue;
			DateTime.TryParse(www.text, out offerStartDate);
			if (offerStartDate != DateTime.MinValue)
			{
				callback.Invoke(offerStartDate.ToString());
			}
			else
			{
				callback.Invoke(string.Empty);
			}
		}
		else
		{
			callback.Invoke(string.Empty);
			if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
			{
				DebugLogs("OfferTag CheckOfferTime www.error: " + www.error, null);
			}
		}
	}

	void SetOfferCountdown(string offerStartDate, string serverTime, float hours, bool doAddHours, Action<RequestStatus> callback)
	{
		TimerController tempTimerController = FindObjectOfType(typeof(TimerController)) as TimerController;
		if (tempTimerController != null)
		{
			DateTime offerStartDateTime = DateTime.MinValue;
			DateTime.TryParse(offerStartDate, out offerStartDateTime);
			if (offerStartDateTime != DateTime.MinValue)
			{
				if (doAddHours)
				{
					offerStartDateTime = offerStartDateTime.AddHours(hours);
				}
				DateTime serverTimeTemp = DateTime.Parse(serverTime);
				TimeSpan difference = offerStartDateTime - serverTimeTemp;
				if (difference.TotalSeconds > 0)
				{
					tempTimerController.OfferRemainingTime = difference.TotalSeconds;
					tempTimerController.StartTimer();
					if (callback != null)
					{
						callback.Invoke(RequestStatus.Success);
					}
				}
				else
				{
					ResetOfferData();
				}
			}
			else
			{
				ResetOfferData();
			}
		}
		else
		{
			DateTime offerStartDateTime = DateTime.MinValue;
			DateTime.TryParse(offerStartDate, out offerStartDateTime);
			if (offerStartDateTime != DateTime.MinValue)
			{
				if (doAddHours)
				{
					offerStartDateTime = offerStartDateTime.AddHours(hours);
				}
				DateTime serverTimeTemp = DateTime.Parse(serverTime);
				TimeSpan difference = offerStartDateTime - serverTimeTemp;
				if (difference.TotalSeconds > 0)
				{
					GameObject newObj = new GameObject("OfferTimerController");
					TimerController tempComp = newObj.AddComponent<TimerController>();
					tempComp.OfferRemainingTime = difference.TotalSeconds;
					newObj.GetComponent<TimerController>().StartTimer();
					if (callback != null)
					{
						callback.Invoke(RequestStatus.Success);
					}
				}
				else
				{
					ResetOfferData();
				}
			}
			else
			{
				ResetOfferData();
			}
		}
	}

	public void ResetOfferData()
	{
		if (Singleton<OfferController>.Instance.isOfferCountDownStarted)
		{
			Singleton<OfferController>.Instance.CallOfferCountDownCompletedEvent();
			StartCoroutine(SetOfferTimeWithDelay());
		}
		else
		{
			Singleton<OfferController>.Instance.CallOfferCompletedEvent();
			isFetchingOfferData = false;
		}
	}
}
