using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Facebook.MiniJSON;

#if UNITY_IOS
#endif

public partial class DataBaseManager : Singleton<DataBaseManager>
{
	// Update session table
	public void UpdateSessionData(SessionData updatedSession)
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Test)
			{
				if (updatedSession != null && !string.IsNullOrEmpty(UserProfile.uniqueId))
				{
					Context.LoadAsync<SessionData>(UserProfile.uniqueId, updatedSession.SessionId,
					(AmazonDynamoDBResult<SessionData> result) =>
					{
						if (result.Exception == null)
						{

							var session = result.Result;

							if (session != null) { 
								session.CompletedLevels = updatedSession.CompletedLevels;
								session.CompTime = updatedSession.CompTime;
								session.GameLoadingTime = updatedSession.GameLoadingTime;
								session.InterSessionTime = updatedSession.InterSessionTime;
								session.PlayedTotalLevels = updatedSession.PlayedTotalLevels;
								session.ScreenFlow = updatedSession.ScreenFlow;
								session.SessionDuration = updatedSession.SessionDuration;
								session.SpentAmount = updatedSession.SpentAmount;
								session.StartTime = updatedSession.StartTime;
								session.TimeChanged = updatedSession.TimeChanged;
								session.TotalPurchase = updatedSession.TotalPurchase;
								session.TotalRetries = updatedSession.TotalRetries;
								session.TotalSpentCoins = updatedSession.TotalSpentCoins;
								session.TotalSpentGems = updatedSession.TotalSpentGems;
								session.UpdatedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
								session.UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
								Context.SaveAsync(session, (res) =>
								{
									if (res.Exception != null)
									{
										DebugLogs("UpdateSessionData SaveAsync", res.Exception.Message);
									}
								}, null);

							}
							else
							{
								InsertSessionData(updatedSession.SessionId); 
							}
						}
						else
						{
							if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
							{
								DebugLogs("UpdateSessionData LoadAsync", result.Exception.Message);
							}
						}
					}, null);
				}
			}
			else
			{
				StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
				{
					if (obj != IpAddressManager.GameUser.Test)
					{
						UpdateSessionData(updatedSession);
					}
				}));
			}
		}
	}
	public void GetFirstEpisodeLevelsAvgRetry()
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			GetFirstEpisodeLevelsAvgRetryHelper(null);
		}
	}

	public void GetFirstEpisodeLevelsAvgRetryHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
	{
		var request = new ScanRequest
		{
			TableName = "gp_episode1_avg_level_data",
			ExclusiveStartKey = lastKeyEvaluated,
		};
		_client.ScanAsync(request, (result) =>
		{
			if (result.Exception == null)
			{
				foreach (var attributeList in result.Response.Items)
				{
					FillLevelAverageRetryData(attributeList);
				}

				lastKeyEvaluated = result.Response.LastEvaluatedKey;
				if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
				{
					GetFirstEpisodeLevelsAvgRetryHelper(result.Response.LastEvaluatedKey);
				}
				else
				{
					GetLevelAvgData(UserProfile.LastUnlokedLevel);
				}
			}
			else
			{
				if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
				{
					DebugLogs("GetFirstEpisodeLevelsAvgRetryHelper", result.Exception.Message);
				}
			}
		});
	}
	public void FillLevelAverageRetryData(Dictionary<string, AttributeValue> attributeList)
	{
		Episode1AverageLevelData levelAverageRetryData = new Episode1AverageLevelData();
		foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
		{
			string attributeName = kvp.Key;
			AttributeValue value = kvp.Value;
			switch (attributeName)
			{
				case "LevelType":
					if (Enum.IsDefined(typeof(LevelDifficulty), value.S))
					{
						levelAverageRetryData.LevelType = (LevelDifficulty)Enum.Parse(typeof(LevelDifficulty), value.S);
					}
					else
					{
						levelAverageRetryData.LevelType = LevelDifficulty.NotDefined;
					}
					break;
				case "ObjectiveMode":
					if (Enum.IsDefined(typeof(ObjectiveMode), value.S))
					{
						levelAverageRetryData.ObjectiveMode = (ObjectiveMode)Enum.Parse(typeof(ObjectiveMode), value.S);
					}
					else
					{
						levelAverageRetryData.ObjectiveMode = ObjectiveMode.Regular;
					}
					break;
				case "AverageRetry":
					levelAverageRetryData.AverageRetry = value.N.TryParseInt();
					break;
				case "CheckForAverageRetryAfterRetryCount":
					levelAverageRetryData.CheckForAverageRetryAfterRetryCount = value.N.TryParseInt();
					break;
				case "AverageRetryPercentage":
					levelAverageRetryData.AverageRetryPercentage = value.N.TryParseFloat();
					break;
				case "AverageRemainingObjective":
					levelAverageRetryData.AverageRemainingObjective = value.N.TryParseInt();
					break;
				case "CheckForAverageObjectiveAfterRetryCount":
					levelAverageRetryData.CheckForAverageObjectiveAfterRetryCount = value.N.TryParseInt();
					break;
				case "AverageObjectivePercentage":
					levelAverageRetryData.AverageObjectivePercentage = value.N.TryParseFloat();
					break;
			}
		}

		levelAverageRetryData.Id = 1;
		if (levelAverageRetryData.LevelType != LevelDifficulty.NotDefined)
		{
			var objectiveIndex = LevelAverageRetryController.Instance.lstObjectiveModes.FindIndex(f => f.objectiveMode == levelAverageRetryData.ObjectiveMode);

			if (objectiveIndex < 0)
			{
				AverageLevelDataByObjective objectiveAverageData = new AverageLevelDataByObjective();
				objectiveAverageData.objectiveMode = levelAverageRetryData.ObjectiveMode;
				objectiveAverageData.lstAvgLevelRetry = new List<Episode1AverageLevelData>();
				objectiveAverageData.lstAvgLevelRetry.Add(levelAverageRetryData);
				LevelAverageRetryController.Instance.lstObjectiveModes.Add(objectiveAverageData);
			}
			else
			{
				var index = LevelAverageRetryController.Instance.lstObjectiveModes[objectiveIndex].lstAvgLevelRetry.FindIndex(f => f.LevelType == levelAverageRetryData.LevelType && f.ObjectiveMode == levelAverageRetryData.ObjectiveMode);
				if (index < 0)
				{
					LevelAverageRetryController.Instance.lstObjectiveModes[objectiveIndex].lstAvgLevelRetry.Add(levelAverageRetryData);
				}
				else
				{
					LevelAverageRetryController.Instance.lstObjectiveModes[objectiveIndex].lstAvgLevelRetry[index] = levelAverageRetryData;
				}
			}

		}
	}

	public void GetLevelAvgData(int levelNo)
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			var index = LevelAverageRetryController.Instance.lstLevelsAverageData.FindIndex(f => f.LevelNo == levelNo);
			if (index == -1)
			{
				GetLevelAvgDataHelper(levelNo);
			}
		}
	}

	public void GetLevelAvgDataHelper(int levelNo)
	{
		if (UserProfile.instance.isInternetAvailable())
		{
			Context.LoadAsync<AllLevelsAverageData>(levelNo, UserProfile.instance.currentUserType.ToString(),
		(AmazonDynamoDBResult<AllLevelsAverageData> result) =>
		{
			if (result.Exception == null)
			{
				var data = result.Result;
				if (data != null)
				{
					data.isFetchedFromServer = 1;
					var index = LevelAverageRetryController.Instance.lstLevelsAverageData.FindIndex(f => f.LevelNo == levelNo);
					if (index == -1)
					{
						LevelAverageRetryController.Instance.lstLevelsAverageData.Add(data);
					}
					else
					{
						LevelAverageRetryController.Instance.lstLevelsAverageData[index] = data;
					}
				}
			}
			else
			{
				if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
				{
					DebugLogs("GetLevelAvgDataHelper LoadAsync", result.Exception.Message);
				}
			}
		}, null);
		}
	}

	private IEnumerator FBGetLevelAvgDataHelper(int levelNo)
	{
		string url = FBDatabaseURL + "get_gp_all_levels_avg_data.php";

		WWWForm form = new WWWForm();
		form.AddField("levelno", levelNo);
		WWW www = new WWW(url, form);
		yield return www;
		if (www.error == null)
		{
			Dictionary<string, object> parsedData = (Dictionary<string, object>)Json.Deserialize(www.text);
			if (parsedData.ContainsKey("data"))
			{
				List<object> lstData = (List<object>)parsedData["data"];

				foreach (Dictionary<string, object> episodeData in lstData)
				{
					AllLevelsAverageData levelData = new AllLevelsAverageData();
					foreach (KeyValuePair<string, object> levelInfo in episodeData)
					{
						Dictionary<string, object> info = (Dictionary<string, object>)levelInfo.Value;
						foreach (KeyValuePair<string, object> kv in info)
						{
							switch (levelInfo.Key)
							{
								case "LevelNo":
									levelData.LevelNo = kv.Value.ToString().TryParseInt();
									break;
								case "UserType":
									levelData.UserType = kv.Value.ToString();
									break;
								case "H_AverageRetry":
									levelData.H_AverageRetry = kv.Value.ToString().TryParseInt();
									break;
								case "H_AverageRetryPercentage":
									levelData.H_AverageRetryPercentage = kv.Value.ToString().TryParseFloat();
									break;
								case "H_CheckAverageRetryAfterRetryCount":
									levelData.H_CheckAverageRetryAfterRetryCount = kv.Value.ToString().TryParseInt();
									break;
								case "H_AverageObjective":
									levelData.H_AverageObjective = kv.Value.ToString();
									break;
								case "H_CheckAverageObjectiveAfterLevelRetry":
									levelData.H_CheckAverageObjectiveAfterLevelRetry = kv.Value.ToString().TryParseInt();
									break;
								case "H_AverageObjectivePercentage":
									levelData.H_AverageObjectivePercentage = kv.Value.ToString().TryParseFloat();
									break;

								case "MP_AverageRetry":
									levelData.MP_AverageRetry = kv.Value.ToString().TryParseInt();
									break;
								case "MP_AverageRetryPercentage":
									levelData.MP_AverageRetryPercentage = kv.Value.ToString().TryParseFloat();
									break;
								case "MP_CheckAverageRetryAfterRetryCount":
									levelData.MP_CheckAverageRetryAfterRetryCount = kv.Value.ToString().TryParseInt();
									break;
								case "MP_AverageObjective":
									levelData.MP_AverageObjective = kv.Value.ToString();
									break;
								case "MP_CheckAverageObjectiveAfterLevelRetry":
									levelData.MP_CheckAverageObjectiveAfterLevelRetry = kv.Value.ToString().TryParseInt();
									break;
								case "MP_AverageObjectivePercentage":
									levelData.MP_AverageObjectivePercentage = kv.Value.ToString().TryParseFloat();
									break;

								case "M_AverageRetry":
									levelData.M_AverageRetry = kv.Value.ToString().TryParseInt();
									break;
								case "M_AverageRetryPercentage":
									levelData.M_AverageRetryPercentage = kv.Value.ToString().TryParseFloat();
									break;
								case "M_CheckAverageRetryAfterRetryCount":
									levelData.M_CheckAverageRetryAfterRetryCount = kv.Value.ToString().TryParseInt();
									break;
								case "M_AverageObjective":
									levelData.M_AverageObjective = kv.Value.ToString();
									break;
								case "M_CheckAverageObjectiveAfterLevelRetry":
									levelData.M_CheckAverageObjectiveAfterLevelRetry = kv.Value.ToString().TryParseInt();
									break;
								case "M_AverageObjectivePercentage":
									levelData.M_AverageObjectivePercentage = kv.Value.ToString().TryParseFloat();
									break;

								case "EM_AverageRetry":
									levelData.EM_AverageRetry = kv.Value.ToString().TryParseInt();
									break;
								case "EM_AverageRetryPercentage":
									levelData.EM_AverageRetryPercentage = kv.Value.ToString().TryParseFloat();
									break;
								case "EM_CheckAverageRetryAfterRetryCount":
									levelData.EM_CheckAverageRetryAfterRetryCount = kv.Value.ToString().TryParseInt();
									break;
								case "EM_AverageObjective":
									levelData.EM_AverageObjective = kv.Value.ToString();
									break;
								case "EM_CheckAverageObjectiveAfterLevelRetry":
									levelData.EM_CheckAverageObjectiveAfterLevelRetry = kv.Value.ToString().TryParseInt();
									break;
								case "EM_AverageObjectivePercentage":
									levelData.EM_AverageObjectivePercentage = kv.Value.ToString().TryParseFloat();
									break;

								case "E_AverageRetry":
									levelData.E_AverageRetry = kv.Value.ToString().TryParseInt();
									break;
								case "E_AverageRetryPercentage":
									levelData.E_AverageRetryPercentage = kv.Value.ToString().TryParseFloat();
									break;
								case "E_CheckAverageRetryAfterRetryCount":
									levelData.E_CheckAverageRetryAfterRetryCount = kv.Value.ToString().TryParseInt();
									break;
								case "E_AverageObjective":
									levelData.E_AverageObjective = kv.Value.ToString();
									break;
								case "E_CheckAverageObjectiveAfterLevelRetry":
									levelData.E_CheckAverageObjectiveAfterLevelRetry = kv.Value.ToString().TryParseInt();
									break;
								case "E_AverageObjectivePercentage":
									levelData.E_AverageObjectivePercentage = kv.Value.ToString().TryParseFloat();
									break;

								case "isFetchedFromServer":
									levelData.isFetchedFromServer = kv.Value.ToString().TryParseInt();
									break;
							}
						}
					}
					levelData.isFetchedFromServer = 1;
					var index = LevelAverageRetryController.Instance.lstLevelsAverageData.FindIndex(f => f.LevelNo == levelNo);
					if (index == -1)
					{
						LevelAverageRetryController.Instance.lstLevelsAverageData.Add(levelData);
					}
					else
					{
						LevelAverageRetryController.Instance.lstLevelsAverageData[index] = levelData;
					}
				}
			}
		}
	}

	public void UpdateAssignedLevelData(int levelNo)
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Test)
			{
				LevelData ld = UserProfile.instance.GetLevelData(levelNo);
				if (ld != null && ld.LevelScore > 0)
				{
					Context.LoadAsync<AssignLevelsData>(UserProfile.uniqueId, levelNo,
					(AmazonDynamoDBResult<AssignLevelsData> result) =>
					{
						if (result.Exception == null)
						{
							var assignedLevelData = result.Result;
							if (assignedLevelData != null && assignedLevelData.LevelStatus == 0)
							{
								assignedLevelData.LevelStatus = 1;
								assignedLevelData.LevelCompleteDate = ld.CompTime;
								assignedLevelData.LevelType = ld.LevelType;
								Context.SaveAsync(assignedLevelData, (res) =>
								{
									if (res.Exception != null)
									{
										if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
										{
											DebugLogs("UpdateAssignedLevelData SaveAsync", res.Exception.Message);
										}
									}
									else
									{
										PlayerPrefs.SetInt("AssignedLevel_" + levelNo + "_Status", 0);
									}
								}, null);
							}
						}
						else
						{
							if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
							{
								DebugLogs("UpdateAssignedLevelData LoadAsync", result.Exception.Message);
							}
						}
					}, null);
				}
			}
			else
			{
				StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
				{
					if (obj != IpAddressManager.GameUser.Test)
					{
						UpdateAssignedLevelData(levelNo);
					}
				}));
			}
		}
	}

	public void GetDailyRewardData()
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Test)
			{
				if (PlayerPrefs.GetString("DailyBonusRewards_AWS", string.Empty) == string.Empty)
				{
					GetDailyRewardDataHelper(null);
				}
			}
			else
			{
				StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
				{
					if (obj != IpAddressManager.GameUser.Test)
					{
						GetDailyRewardData();
					}
				}));
			}
		}
	}
	public void GetDailyRewardDataHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
	{
		var request = new ScanRequest
		{
			TableName = "gp_daily_rewards_data",
			ExclusiveStartKey = lastKeyEvaluated,
		};
		_client.ScanAsync(request, (result) =>
		{
			if (result.Exception == null)
			{
				foreach (var attributeList in result.Response.Items)
				{
					FillDailyRewardsData(attributeList);
				}

				lastKeyEvaluated = result.Response.LastEvaluatedKey;
				if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
				{
					GetDailyRewardDataHelper(result.Response.LastEvaluatedKey);
				}
				else
				{
					Singleton<DayManager_DailyBonus>.Instance.SetPrefsForServerData(lstDailyBonusDetails);
				}
			}
		});
	}

	public void FillDailyRewardsData(Dictionary<string, AttributeValue> attributeList)
	{
		List<RewardDetails> lstRewardDetails = new List<RewardDetails>();
		DailyRewardsData dailyRewardsData = new DailyRewardsData();
		foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
		{
			string attributeName = kvp.Key;
			AttributeValue value = kvp.Value;
			switch (attributeName)
			{
				case "Day":
					dailyRewardsData.Day = value.N.TryParseInt();
					break;

				case "Bomb":
					dailyRewardsData.Bomb = value.N.TryParseInt();
					if (dailyRewardsData.Bomb > 0)
					{
						lstRewardDetails.Add(new RewardDetails
						{
							Id = GameRewardType.Bomb,
							Value = dailyRewardsData.Bomb
						});
					}
					break;

				case "Coin":
					dailyRewardsData.Coin = value.N.TryParseInt();
					if (dailyRewardsData.Coin > 0)
					{
						lstRewardDetails.Add(new RewardDetails
						{
							Id = GameRewardType.Coin,
							Value = dailyRewardsData.Coin
						});
					}
					break;

				case "Gems":
					dailyRewardsData.Gems = value.N.TryParseInt();
					if (dailyRewardsData.Gems > 0)
					{
						lstRewardDetails.Add(new RewardDetails
						{
							Id = GameRewardType.Gems,
							Value = dailyRewardsData.Gems
						});
					}
					break;
				case "Hammer":
					dailyRewardsData.Hammer = value.N.TryParseInt();
					if (dailyRewardsData.Hammer > 0)
					{
						lstRewardDetails.Add(new RewardDetails
						{
							Id = GameRewardType.Hammer,
							Value = dailyRewardsData.Hammer
						});
					}
					break;
				case "Horizontal_Stripe":
					dailyRewardsData.Horizontal_Stripe = value.N.TryParseInt();
					if (dailyRewardsData.Horizontal_Stripe > 0)
					{
						lstRewardDetails.Add(new RewardDetails
						{
							Id = GameRewardType.Horizontal_Stripe,
							Value = dailyRewardsData.Horizontal_Stripe
						});
					}
					break;
				case "InfiniteLife":
					dailyRewardsData.InfiniteLife = value.N.TryParseInt();
					if (dailyRewardsData.InfiniteLife > 0)
					{
						lstRewardDetails.Add(new RewardDetails
						{
							Id = GameRewardType.InfiniteLife,
							Value = dailyRewardsData.InfiniteLife
						});
					}
					break;
				case "MovesPlus":
					dailyRewardsData.MovesPlus = value.N.TryParseInt();
					if (dailyRewardsData.MovesPlus > 0)
					{
						lstRewardDetails.Add(new RewardDetails
						{
							Id = GameRewardType.MovesPlus,
							Value = dailyRewardsData.MovesPlus
						});
					}
					break;

				case "OnFire":
					dailyRewardsData.OnFire = value.N.TryParseInt();
					if (dailyRewardsData.OnFire > 0)
					{
						lstRewardDetails.Add(new RewardDetails
						{
							Id = GameRewardType.OnFire,
							Value = dailyRewardsData.OnFire
						});
					}
					break;
				case "Rainbow":
					dailyRewardsData.Rainbow = value.N.TryParseInt();
					if (dailyRewardsData.Rainbow > 0)
					{
						lstRewardDetails.Add(new RewardDetails
						{
							Id = GameRewardType.Rainbow,
							Value = dailyRewardsData.Rainbow
						});
					}
					break;
				case "Swap":
					dailyRewardsData.Swap = value.N.TryParseInt();
					if (dailyRewardsData.Swap > 0)
					{
						lstRewardDetails.Add(new RewardDetails
						{
							Id = GameRewardType.Swap,
							Value = dailyRewardsData.Swap
						});
					}
					break;
				case "Vertical_Stripe":
					dailyRewardsData.Vertical_Stripe = value.N.TryParseInt();
					if (dailyRewardsData.Vertical_Stripe > 0)
					{
						lstRewardDetails.Add(new RewardDetails
						{
							Id = GameRewardType.Vertical_Stripe,
							Value = dailyRewardsData.Vertical_Stripe
						});
					}
					break;
			}
		}
		if (dailyRewardsData.Day > 0)
		{
			lstDailyBonusDetails.Add(new Dailyrewards_sequence(dailyRewardsData.Day, lstRewardDetails));
		}
	}

	private IEnumerator FBGetDailyRewardDataHelper()
	{
		List<RewardDetails> lstRewardDetails = new List<RewardDetails>();
		string url = FBDatabaseURL + "get_gp_daily_rewards.php";
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null)
		{
			Dictionary<string, object> parsedData = (Dictionary<string, object>)Json.Deserialize(www.text);
			if (parsedData.ContainsKey("data"))
			{
				List<object> lstData = (List<object>)parsedData["data"];

				foreach (Dictionary<string, object> episodeData in lstData)
				{
					lstRewardDetails = new List<RewardDetails>();
					DailyRewardsData dailyRewardsData = new DailyRewardsData();
					foreach (KeyValuePair<string, object> rewardInfo in episodeData)
					{
						Dictionary<string, object> info = (Dictionary<string, object>)rewardInfo.Value;
						foreach (KeyValuePair<string, object> kv in info)
						{

							switch (rewardInfo.Key)
							{
								case "Day":
									dailyRewardsData.Day = kv.Value.ToString().TryParseInt();
									break;
								case "Bomb":
									dailyRewardsData.Bomb = kv.Value.ToString().TryParseInt();
									if (dailyRewardsData.Bomb > 0)
									{
										lstRewardDetails.Add(new RewardDetails
										{
											Id = GameRewardType.Bomb,
											Value = dailyRewardsData.Bomb
										});
									}
									break;

								case "Coin":
									dailyRewardsData.Coin = kv.Value.ToString().TryParseInt();
									if (dailyRewardsData.Coin > 0)
									{
										lstRewardDetails.Add(new RewardDetails
										{
											Id = GameRewardType.Coin,
											Value = dailyRewardsData.Coin
										});
									}
									break;

								case "Gems":
									dailyRewardsData.Gems = kv.Value.ToString().TryParseInt();
									if (dailyRewardsData.Gems > 0)
									{
										lstRewardDetails.Add(new RewardDetails
										{
											Id = GameRewardType.Gems,
											Value = dailyRewardsData.Gems
										});
									}
									break;
								case "Hammer":
									dailyRewardsData.Hammer = kv.Value.ToString().TryParseInt();
									if (dailyRewardsData.Hammer > 0)
									{
										lstRewardDetails.Add(new RewardDetails
										{
											Id = GameRewardType.Hammer,
											Value = dailyRewardsData.Hammer
										});
									}
									break;
								case "Horizontal_Stripe":
									dailyRewardsData.Horizontal_Stripe = kv.Value.ToString().TryParseInt();
									if (dailyRewardsData.Horizontal_Stripe > 0)
									{
										lstRewardDetails.Add(new RewardDetails
										{
											Id = GameRewardType.Horizontal_Stripe,
											Value = dailyRewardsData.Horizontal_Stripe
										});
									}
									break;
								case "InfiniteLife":
									dailyRewardsData.InfiniteLife = kv.Value.ToString().TryParseInt();
									if (dailyRewardsData.InfiniteLife > 0)
									{
										lstRewardDetails.Add(new RewardDetails
										{
											Id = GameRewardType.InfiniteLife,
											Value = dailyRewardsData.InfiniteLife
										});
									}
									break;
								case "MovesPlus":
									dailyRewardsData.MovesPlus = kv.Value.ToString().TryParseInt();
									if (dailyRewardsData.MovesPlus > 0)
									{
										lstRewardDetails.Add(new RewardDetails
										{
											Id = GameRewardType.MovesPlus,
											Value = dailyRewardsData.MovesPlus
										});
									}
									break;

								case "OnFire":
									dailyRewardsData.OnFire = kv.Value.ToString().TryParseInt();
									if (dailyRewardsData.OnFire > 0)
									{
										lstRewardDetails.Add(new RewardDetails
										{
											Id = GameRewardType.OnFire,
											Value = dailyRewardsData.OnFire
										});
									}
									break;
								case "Rainbow":
									dailyRewardsData.Rainbow = kv.Value.ToString().TryParseInt();
									if (dailyRewardsData.Rainbow > 0)
									{
										lstRewardDetails.Add(new RewardDetails
										{
											Id = GameRewardType.Rainbow,
											Value = dailyRewardsData.Rainbow
										});
									}
									break;
								case "Swap":
									dailyRewardsData.Swap = kv.Value.ToString().TryParseInt();
									if (dailyRewardsData.Swap > 0)
									{
										lstRewardDetails.Add(new RewardDetails
										{
											Id = GameRewardType.Swap,
											Value = dailyRewardsData.Swap
										});
									}
									break;
								case "Vertical_Stripe":
									dailyRewardsData.Vertical_Stripe = kv.Value.ToString().TryParseInt();
									if (dailyRewardsData.Vertical_Stripe > 0)
									{
										lstRewardDetails.Add(new RewardDetails
										{
											Id = GameRewardType.Vertical_Stripe,
											Value = dailyRewardsData.Vertical_Stripe
										});
									}
									break;
							}
						}
					}
					Debug.LogError(dailyRewardsData.Day);
					if (dailyRewardsData.Day > 0)
					{
						Debug.LogError(lstDailyBonusDetails.Count);
						lstDailyBonusDetails.Add(new Dailyrewards_sequence(dailyRewardsData.Day, lstRewardDetails));
					}
				}
			}
			Singleton<DayManager_DailyBonus>.Instance.SetPrefsForServerData(lstDailyBonusDetails);
		}
		else
		{
			Debug.LogError("get daily reward error = " + www.error);
		}
	}

	public void GetFairyModeRewards()
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
		{
			GetFairyModeRewardsHelper(null);
		}
	}
}
