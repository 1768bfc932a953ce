using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Facebook.Unity;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;


public partial class DataBaseManager : Singleton<DataBaseManager>
{
    /// <summary>
    /// Updates the user profile data.
    /// </summary>
    /// <param name="shouldUpdateRequest">If set to <c>true</c> should update request.</param>
    /// <param name="callback">Callback.</param>
    /// <param name="updateLastUnlockedLevelForcefully">If set to <c>true</c> update last unlocked level forcefully.</param>
    public void UpdateUserProfileData(bool shouldUpdateRequest = false, Action<RequestStatus> callback = null, bool updateLastUnlockedLevelForcefully = false)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
            {

                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.NoAccess)
                {

                    UsersProfileData usersProfileDataRetrieved = new UsersProfileData();

                    Context.LoadAsync<UsersProfileData>(UserProfile.uniqueId, (AmazonDynamoDBResult<UsersProfileData> result) =>
                    {
                        if (result.Exception == null)
                        {
                            usersProfileDataRetrieved = result.Result;

                            if (usersProfileDataRetrieved == null)
                            {
                                InsertUserProfileData(shouldUpdateRequest, callback);
                            }
                            else
                            {
                                // To update the last level failed removed when youll retry to do any level play.
                                LevelData currentLevelData = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel);

                                if (currentLevelData != null)
                                {
                                    usersProfileDataRetrieved.LastLevelRetry = currentLevelData.TotalLevelRetry;

                                    // Check to fixed the issue of user to get level 1 as new level from level 2. Issue of SQLite that in some cases it is not working with first level.
                                    if (currentLevelData.TotalLevelRetry == 0 && currentLevelData.LevelScore == 0 && UserProfile.LastUnlokedLevel == 1)
                                    {
                                        usersProfileDataRetrieved.LastUnlockedLevel = 0;
                                    }
                                }
                                else
                                {
                                    // Every try to play an old level if unlocked and do not completed than the retry count will be removed.
                                    usersProfileDataRetrieved.LastLevelRetry = 0;

                                    // Check to fixed the issue of user to get level 1 as new level from level 2. Issue of SQLite that in some cases it is not working with first level.
                                    if (UserProfile.LastUnlokedLevel == 1)
                                    {
                                        usersProfileDataRetrieved.LastUnlockedLevel = 0;
                                    }
                                }

                                if (!string.IsNullOrEmpty(usersProfileDataRetrieved.NextLevelWithDifficulty) && usersProfileDataRetrieved.NextLevelWithDifficulty != "NA")
                                {
                                    var nextLevelData = usersProfileDataRetrieved.NextLevelWithDifficulty.Split('_');

                                    if (ExtentionMenthods.TryParseInt(nextLevelData[0]) > UserProfile.LastUnlokedLevel)
                                    {
                                        PlayerPrefs.SetString("NextLevelDifficulty", usersProfileDataRetrieved.NextLevelWithDifficulty);
                                    }
                                    else if (ExtentionMenthods.TryParseInt(nextLevelData[0]) == UserProfile.LastUnlokedLevel)
                                    {
                                        if (currentLevelData != null && currentLevelData.LevelType == "M")
                                        {
                                            PlayerPrefs.SetString("NextLevelDifficulty", usersProfileDataRetrieved.NextLevelWithDifficulty);
                                        }
                                        else
                                        {
                                            PlayerPrefs.SetString("NextLevelDifficulty", string.Empty);
                                        }
                                    }
                                    else
                                    {
                                        PlayerPrefs.SetString("NextLevelDifficulty", string.Empty);
                                    }
                                }

                                if (!string.IsNullOrEmpty(usersProfileDataRetrieved.XmlName) && usersProfileDataRetrieved.XmlName != "NA")
                                {
                                    payingusersLevelXmls = usersProfileDataRetrieved.XmlName.Trim().Split(',');

                                    if (payingusersLevelXmls != null && payingusersLevelXmls.Length > 0)
                                    {

                                        foreach (string file in payingusersLevelXmls)
                                        {
                                            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                            {
                                                DownloadPayingUserLevelXML(file, "gummyparadise-test/special-levels");
                                            }
                                            else
                                            {
                                                DownloadPayingUserLevelXML(file, "gummyparadise/special-levels");
                                            }
                                        }
                                    }
                                }

                                if (string.IsNullOrEmpty(usersProfileDataRetrieved.InstalledVersion))
                                    usersProfileDataRetrieved.InstalledVersion = UserProfile.instance.AppVersion;

                                if (updateLastUnlockedLevelForcefully)
                                {
                                    usersProfileDataRetrieved.LastUnlockedLevel = UserProfile.LastUnlokedLevel + 1;
                                }
                                else
                                {
                                    usersProfileDataRetrieved.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
                                }

                                usersProfileDataRetrieved.FreeGold = UserProfile.GetFreeGold();
                                usersProfileDataRetrieved.PurchasedGold = UserProfile.GetPurchasedGold();
                                usersProfileDataRetrieved.SpentGold = UserProfile.GetSpentGold();

                                usersProfileDataRetrieved.FreeGems = UserProfile.GetFreeGems();
                                usersProfileDataRetrieved.PurchasedGems = UserProfile.GetPurchasedGems();
                                usersProfileDataRetrieved.SpentGems = UserProfile.GetSpentGems();

                                usersProfileDataRetrieved.SellType = "0";
                                usersProfileDataRetrieved.FB_Id = Singleton<FacebookManager>.Instance.MeId;
                                usersProfileDataRetrieved.FirstPlayingDay = UserProfile.firstPlayingDay.ToString("yyyy-MM-dd HH':'mm':'ss");
                                usersProfileDataRetrieved.ShopOpenCount = UserProfile.GetShopOpenCount();
                                usersProfileDataRetrieved.UserName = Singleton<FacebookManager>.Instance.MeName;
                                usersProfileDataRetrieved.AdvertisingId = string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId) ? "NA" : Singleton<AdvertIdController>.Instance.AdvertisingId;
                                usersProfileDataRetrieved.TotalInAppCount = UserProfile.GetTotalInAppCount();
                                usersProfileDataRetrieved.Version = UserProfile.instance.AppVersion;
                                usersProfileDataRetrieved.PlatForm = UserProfile.instance.PlatForm;
                                usersProfileDataRetrieved.EmailId = PlayerPrefs.GetString("UserEmailId", UserProfile.UserEmailId);
                                usersProfileDataRetrieved.TotalPlayingDays = UserProfile.instance.GetPlayingDay();
                                usersProfileDataRetrieved.ActivePlayingDays = ExtentionMenthods.TryParseInt(UserProfile.instance.xdoc_userData.Root.Element("ActivePlayingDay").Attribute("value").Value);
                                usersProfileDataRetrieved.MaxSessionPerDay = UserProfile.instance.GetMaxSessionPerDay();

                                usersProfileDataRetrieved.HammerPower = UserProfile.instance.GetPowerCount(PowerUpType.RemoveACandyPower) + "_" + PlayerPrefs.GetInt("TotalPower1Used", 0);
                                usersProfileDataRetrieved.SwapPower = UserProfile.instance.GetPowerCount(PowerUpType.TwoWayCandySwapPower) + "_" + PlayerPrefs.GetInt("TotalPower2Used", 0);
                                usersProfileDataRetrieved.VerticleStripe = UserProfile.instance.GetPowerCount(PowerUpType.VerticleStripe) + "_" + PlayerPrefs.GetInt("TotalPower3Used", 0);
                                usersProfileDataRetrieved.HorizontalStripe = UserProfile.instance.GetPowerCount(PowerUpType.HorizontalStripe) + "_" + PlayerPrefs.GetInt("TotalPower4Used", 0);
                                usersProfileDataRetrieved.RainbowPower = UserProfile.instance.GetPowerCount(PowerUpType.RainbowCandy) + "_" + PlayerPrefs.GetInt("TotalPower7Used", 0);
                                usersProfileDataRetrieved.BombPower = UserProfile.instance.GetPowerCount(PowerUpType.Bomb) + "_" + PlayerPrefs.GetInt("TotalPower9Used", 0);
                                usersProfileDataRetrieved.MovesPlusPower = UserProfile.instance.GetPowerCount(PowerUpType.MovesPlus) + "_" + PlayerPrefs.GetInt("TotalPower12Used", 0);
                                usersProfileDataRetrieved.OnFirePower = UserProfile.instance.GetPowerCount(PowerUpType.HotCandy) + "_" + PlayerPrefs.GetInt("TotalPower11Used", 0);

                                usersProfileDataRetrieved.TotalMultiRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalMultiRescueCount);
                                usersProfileDataRetrieved.TotalRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalRescueCount);
                                usersProfileDataRetrieved.LastPlayedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                                usersProfileDataRetrieved.DeviceInfo = UserProfile.instance.DeviceInfo;
                                usersProfileDataRetrieved.LanguageCode = Singleton<LocaleManager>.Instance.GetCurrentLocale().languageLocale;
                                usersProfileDataRetrieved.InstalledGames = UserProfile.instance.OtherInstalledGames;
                                usersProfileDataRetrieved.ShowAds = Singleton<AdMobController>.Instance.CheckIfAdsToBeServed() ? 1 : 0;
                                usersProfileDataRetrieved.AvgAdsPerSession = Singleton<AdMobController>.Instance.GetAvgAdsPerSession();
                                usersProfileDataRetrieved.TotalSessions = Singleton<SessionManager>.Instance.SessionCount;
                                usersProfileDataRetrieved.TotalAdsShown = Singleton<AdMobController>.Instance.GetTotalAdsShown();

                                usersProfileDataRetrieved.FBGender = Singleton<FacebookManager>.Instance.MeGender;
                                usersProfileDataRetrieved.FBAge_Range = Singleton<FacebookManager>.Instance.MeAge_Range;
                                usersProfileDataRetrieved.CountryCode = Singleton<InAppDataManager>.Instance.CurrancyCode;
                                usersProfileDataRetrieved.FBEmailId = string.IsNullOrEmpty(Singleton<FacebookManager>.Instance.FBEmailId) ? "NA" : Singleton<FacebookManager>.Instance.FBEmailId;
                                usersProfileDataRetrieved.IpAddress = Singleton<IpAddressManager>.Instance.IpAddress;

                                usersProfileDataRetrieved.GeneratePower = UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowersCreated);
                                usersProfileDataRetrieved.PowerComb = UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowerCombinationsWithRainbow) +
                                                                      UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowerCombinationsWithoutRainbow);
                                usersProfileDataRetrieved.TwoRainbow = UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.TwoRainbowCombined);
                                usersProfileDataRetrieved.RainbowTapCounts = UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.RainbowTapCounts);

                                usersProfileDataRetrieved.HelpGeneratePower = UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowersCreated);
                                usersProfileDataRetrieved.HelpPowerComb = UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowerCombinationsWithRainbow) +
                                                                          UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowerCombinationsWithoutRainbow);
                                usersProfileDataRetrieved.HelpTwoRainbow = UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.TwoRainbowCombined);
                                usersProfileDataRetrieved.HelpRainbowTapCounts = UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.RainbowTapCounts);

                                usersProfileDataRetrieved.DeviceRam = SystemInfo.systemMemorySize;
                                usersProfileDataRetrieved.DeviceModel = SystemInfo.deviceModel;
                                usersProfileDataRetrieved.DeviceOS = SystemInfo.operatingSystem;

                                usersProfileDataRetrieved.GameLoadingTime = UserProfile.instance.GameLoadingTime;
                                usersProfileDataRetrieved.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                                usersProfileDataRetrieved.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                                usersProfileDataRetrieved.TotalPlayingTime = UserProfile.instance.GetTotalSessionDuration();
                                usersProfileDataRetrieved.EpisodeStartTime = UserProfile.instance.GetEpisodeStartTime();
                                if (UserProfile.LastUnlokedLevel >= 40)
                                    usersProfileDataRetrieved.EpisodeRewardStatus = UserProfile.instance.GetEpisodeRewardStatus();

                                usersProfileDataRetrieved.TotalSpentAmount = ExtentionMenthods.TryParseInt(UserProfile.instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").Value);

                                if (usersProfileDataRetrieved.OneSignalUserId != Singleton<OneSignalController>.Instance.Userid)
                                {
                                    usersProfileDataRetrieved.OneSignalUserId = Singleton<OneSignalController>.Instance.Userid;
                                }

                                usersProfileDataRetrieved.UserType = UserProfile.instance.currentUserType.ToString();

                                if (!Singleton<OfferController>.Instance.isOfferAvailable && !isFetchingOfferData && usersProfileDataRetrieved.UserOfferId < 100)
                                {
                                    int noOfferTolerance = 0;

                                    if (UserOfferId > 0)
                                        noOfferTolerance = 100;

                                    usersProfileDataRetrieved.UserOfferId = UserOfferId + noOfferTolerance;
                                }
                                else
                                {
                                    usersProfileDataRetrieved.UserOfferId = UserOfferId;
                                }

                                usersProfileDataRetrieved.UserOfferStartDate = DateForOfferTableRangeKey;

                                extraGemsToAdd = usersProfileDataRetrieved.GemsToAdd;

                                if (isExtraGemsAdded)
                                {
                                    extraGemsToAdd = 0;
                                    usersProfileDataRetrieved.GemsToAdd = 0;
                                }
                                else if (extraGemsToAdd != 0 && !isExtraGemsAdded)
                                {
                                    if (extraGemsToAdd > 0)
                                    {
                                        UserProfile.AddGems(extraGemsToAdd, false, "Purchased");
                                        extraGemsToAdd = 0;
                                        isExtraGemsAdded = true;

                                        UserProfile.instance.UpdateTotalInAppCount();
                                    }
                                    else if (extraGemsToAdd < 0)
                                    {
                                        UserProfile.AddGems(extraGemsToAdd, false, "Purchased");
                                        extraGemsToAdd = 0;
                                        isExtraGemsAdded = true;
                                    }

                                    usersProfileDataRetrieved.GemsToAdd = 0;
                                }

                                usersProfileDataRetrieved.Gems = UserProfile.GemsBalance;
                                usersProfileDataRetrieved.Gold = UserProfile.CurrencyBalance;

                                Context.SaveAsync(usersProfileDataRetrieved, (res) =>
                                {
                                    if (res.Exception != null)
                                    {
                                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                        {
                                            DebugLogs("UpdateUserProfileData SaveAsync", res.Exception.Message);
                                        }

                                        if (callback != null)
                                        {
                                            callback(RequestStatus.Exception);
                                        }
                                    }
                                    else
                                    {
                                        UpdateLastLevelDetails();
                                        UserProfile.instance.SetUserAvgData();

                                        if (UserProfile.GetTotalInAppCount() > 0)
                                        UpdatePayingUserData();
                                        isExtraGemsAdded = false;

                                        if (shouldUpdateRequest)
                                        {
                                            DecreaseRequestCounter();
                                            DisableCommonSync(false);
                                        }
                                        if (callback != null)
                                        {
                                            callback(RequestStatus.Success);
                                        }
                                    }
                                });
                            }
                        }
                        else
                        {
                            if (shouldUpdateRequest)
                            {
                                DecreaseRequestCounter();
                                Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
                            }

                            if (callback != null)
                            {
                                callback(RequestStatus.Exception);
                            }

                            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            {
                                DebugLogs("UpdateUserProfileData LoadAsync", result.Exception.Message);
                            }
                        }
                    });
                }
                else
                {
                    StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
                    {
                        if (obj != IpAddressManager.GameUser.NoAccess)
                        {
                            UpdateUserProfileData(shouldUpdateRequest, callback, updateLastUnlockedLevelForcefully);
                        }
                    }));
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(RequestStatus.Exception);
                }
            }

            if (Constants.isOneSignalEnable)
            {
                Singleton<OneSignalController>.Instance.SetTag("TotalInAppCount", UserProfile.GetTotalInAppCount().ToString());

                if (UserProfile.PurchaseDetails != null && UserProfile.PurchaseDetails.Count > 0)
                {
                    Singleton<OneSignalController>.Instance.SetTag("HighestInApp", UserProfile.PurchaseDetails.Max(f => f.Baseprice).ToString());
                }
            }
        }
    }

    IEnumerator ThresholdTimerForServerResponse()
    {
        yield return new WaitForSeconds(UserProfile.DefaultThresoldTime);
        DisableCommonSync(false);
    }

    #region Getting the frinds data from AWS based on their level number
    /// <summary>
    /// Occurs when on friends level score completed.
    /// </summary>
    public static event Action<bool> OnFriendsLevelScoreCompleted;
    /// <summary>
    /// Gets the user friends level score.
    /// </summary>
    /// <param name="levelNo">Level no.</param>
    public void GetUserFriendsLevelsScore(int levelNo)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {

            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.NoAccess)
            {

                if (Singleton<FacebookManager>.Instance.isUserLoggedIn() && Singleton<FacebookManager>.Instance.lstPlayingFriendsData.Count > 1)
                {
                    fetchedFriendsScoreCounter = 0;
                    int friendsCountInLevel = 0;

                    var filterFriends = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindAll(f => f.LastUnlockedLevel >= levelNo && f.uniqueId != string.Empty && f.id != Singleton<FacebookManager>.Instance.MeId);

                    friendsCountInLevel = filterFriends.Count;

                    if (friendsCountInLevel > 0)
                    {
                        foreach (PlayingFriendsData friend in filterFriends)
                        {
                            GetUserFriendsLevelsScoreHelper(new QueryRequest(), null, friend.uniqueId, levelNo, friendsCountInLevel);
                        }
                    }
                    else if (OnFriendsLevelScoreCompleted != null)
                    {
                        OnFriendsLevelScoreCompleted(true);
                    }
                }
                else if (OnFriendsLevelScoreCompleted != null)
                {
                    OnFriendsLevelScoreCompleted(true);
                }
            }
            else
            {
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
                 {
                     if (obj != IpAddressManager.GameUser.NoAccess)
                     {
                         GetUserFriendsLevelsScore(levelNo);
                     }
                 }));
            }
        }
    }

    void GetUserFriendsLevelsScoreHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string fb_id, int levelNo, int totalLevelFriends)
    {
        string levelStr = levelNo.ToString();


        request.TableName = UserLevelTableName;

        string keyexpression = null;

        Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> expressionAttributevalues = new Dictionary<string, AttributeValue>();

        keyexpression = "Unique_Id = :v_id AND LevelNo = :v_levelno";

        expressionAttributevalues.Add(":v_id", new Amazon.DynamoDBv2.Model.AttributeValue { S = fb_id });
        expressionAttributevalues.Add(":v_levelno", new Amazon.DynamoDBv2.Model.AttributeValue { N = levelStr });

        request.KeyConditionExpression = keyexpression;
        request.ExpressionAttributeValues = expressionAttributevalues;
        request.ScanIndexForward = false;

        request.ExclusiveStartKey = lastKeyEvaluated;
        request.ReturnConsumedCapacity = Amazon.DynamoDBv2.ReturnConsumedCapacity.TOTAL;

        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {

                foreach (var attributeList in result.Response.Items)
                {
                    FillFriendsLevelsData(attributeList);
                }

                lastKeyEvaluated = result.Response.LastEvaluatedKey;

                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetUserFriendsLevelsScoreHelper(request, result.Response.LastEvaluatedKey, fb_id, levelNo, totalLevelFriends);
                }
                else
                {
                    fetchedFriendsScoreCounter++;

                    if (fetchedFriendsScoreCounter == totalLevelFriends)
                    {
                        if (OnFriendsLevelScoreCompleted != null)
                        {
                            OnFriendsLevelScoreCompleted(true);
                        }

                        Singleton<FacebookManager>.Instance.lstFetchedLevelNo.Add(levelNo);
                    }
                }
            }
            else
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    DebugLogs("GetUserFriendsLevelsScoreHelper", result.Exception.Message);
                }

                fetchedFriendsScoreCounter++;

                if (fetchedFriendsScoreCounter == totalLevelFriends && OnFriendsLevelScoreCompleted != null)
                {
                    OnFriendsLevelScoreCompleted(true);
                }
            }
        });
    }
    /// <summary>
    /// Fills the friends levels data.
    /// </summary>
    /// <param name="attributeList">Attribute list.</param>
    public void FillFriendsLevelsData(Dictionary<string, AttributeValue> attributeList)
    {
        FriendsLevelData friendData = new FriendsLevelData();

        foreach (var item in attributeList)
        {
            string key = item.Key;
            AttributeValue value = item.Value;

            switch (key)
            {
                case "Unique_Id":
                    friendData.Unique_Id = value.S;
                    break;
                case "FB_Id":
                    friendData.FB_Id = value.S;
                    break;
                case "LevelNo":
                    friendData.LevelNo = value.N.TryParseInt();
                    break;
                case "LevelScore":
                    friendData.LevelScore = value.N.TryParseInt();
                    break;
            }
        }

        if (friendData.LevelScore > 0)
        {
            int index = Singleton<FacebookManager>.Instance.lstFriendsLevelData.FindIndex(f => f.Unique_Id == friendData.Unique_Id && f.LevelNo == friendData.LevelNo);

            if (index > -1)
            {
                if (Singleton<FacebookManager>.Instance.lstFriendsLevelData[index].LevelScore < friendData.LevelScore)
                {
                    Singleton<FacebookManager>.Instance.lstFriendsLevelData[index].LevelScore = friendData.LevelScore;
                }
            }
            else
            {
                PlayingFriendsData friend = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.Find(f => f.uniqueId == friendData.Unique_Id);

                Singleton<FacebookManager>.Instance.lstFriendsLevelData.Add(
                    new FriendsLevelData(friend.id, friendData.LevelNo, friendData.LevelScore, friendData.Unique_Id)
                );
            }
        }
    }

    #endregion

    #region To check if the user is valid
    public void CheckIfUserWithAdIdExist(string AdId)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {

            int retryAttempt = PlayerPrefs.GetInt("FirstTimeLaunchAfterInstalled", 0);
            retryAttempt++;
            PlayerPrefs.SetInt("FirstTimeLaunchAfterInstalled", retryAttempt);

            CheckIfUserWithAdIdExistHelper(new QueryRequest(), null, AdId);


        }
    }
    #endregion
}
