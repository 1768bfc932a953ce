/*
 * Pushes a player's level statistics and two per-user summary records to DynamoDB through the AWS
 * SDK. UploadUserLevelDataHelper turns local level rows into put requests and sends them in
 * windows of 25 level numbers, starting the next window from the completion callback of the
 * previous one. The last-level-details and average-data pairs work as load-then-save: the Update
 * method loads the record by the user's unique id, falls back to the matching Insert method when
 * nothing is stored, and otherwise overwrites fields and saves. Each method checks gameUserType
 * first or second; a LocalUser starts the CheckForLocalUser coroutine and re-enters the same
 * method once the type resolves to something else. Failures are only logged, and only when the
 * user type is not Live.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Amazon.DynamoDBv2;
using Amazon.CognitoIdentity;
using Amazon;
using Amazon.Runtime;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.EventSystems;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    #region DEFAULT_CALLBACKS

    /// <summary>
    /// Sends one window of level rows, beginning at index loopStart of lstserverLevelNo, and chains
    /// the next window from the async callback, so windows go out strictly one after another.
    /// lstserverLevelNo decides which levels and in what order. lstLocalData supplies the row for
    /// each level number. A level number with no local row is skipped but still uses one slot of
    /// the window, so a window can carry fewer than 25 puts.
    /// </summary>
    private void UploadUserLevelDataHelper(List<int> lstserverLevelNo, List<LevelData> lstLocalData, int loopStart)
    {
        // A LocalUser is not uploaded yet. The else branch waits for the user type to resolve and
        // then retries with the same window.
        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.LocalUser)
        {
            List<WriteRequest> lstWriteRequest = new List<WriteRequest>();
            int loopEnd = 0;
            // The window is 25 wide, the most put or delete requests DynamoDB accepts in one
            // BatchWriteItem call. Example: with 60 level numbers the calls cover [0,25), [25,50)
            // and [50,60).
            loopEnd = loopStart + 25;
            if (loopEnd > lstserverLevelNo.Count)
            {
                // This clamps the last window to the list length, so the loop below never indexes
                // past the end.
                loopEnd = lstserverLevelNo.Count;
            }
            for (int i = loopStart; i < loopEnd; i++)
            {
                // FindIndex only tests whether a local row exists. The row itself is taken by
                // FindAll then FirstOrDefault, so if LevelNo is duplicated in lstLocalData, the
                // first match is the one uploaded.
                int index = lstLocalData.FindIndex(f => f.LevelNo == lstserverLevelNo[i]);
                if (index > -1)
                {
                    LevelData leveldata = lstLocalData.FindAll(f => f.LevelNo == lstserverLevelNo[i]).FirstOrDefault();
                    // Each key here becomes an attribute name in the table item, so renaming a key
                    // changes the column written. Counters go as N (number) values and text as S
                    // values, and both are sent as their ToString form.
                    var LevelTime = new Dictionary<string, AttributeValue>();
                    LevelTime.Add("Unique_Id", new AttributeValue { S = leveldata.Unique_Id.ToString() });
                    LevelTime.Add("FB_Id", new AttributeValue { S = leveldata.FB_Id.ToString() });
                    LevelTime.Add("LevelNo", new AttributeValue { N = leveldata.LevelNo.ToString() });
                    // When the text form is empty, "0" is written instead. The same rule applies
                    // to LevelType, StartTime and ObjectiveType, and RemainingObjectives uses
                    // "NA".
                    LevelTime.Add("CompTime", new AttributeValue { S = string.IsNullOrEmpty(leveldata.CompTime.ToString()) ? "0" : leveldata.CompTime.ToString() });
                    LevelTime.Add("EasyLevelRetry", new AttributeValue { N = leveldata.EasyLevelRetry.ToString() });
                    LevelTime.Add("LevelScore", new AttributeValue { N = leveldata.LevelScore.ToString() });
                    LevelTime.Add("LevelStar", new AttributeValue { N = leveldata.LevelStar.ToString() });
                    LevelTime.Add("LevelType", new AttributeValue { S = string.IsNullOrEmpty(leveldata.LevelType.ToString()) ? "0" : leveldata.LevelType.ToString() });
                    LevelTime.Add("RemainingMoves", new AttributeValue { N = leveldata.RemainingMoves.ToString() });
                    LevelTime.Add("StartTime", new AttributeValue { S = string.IsNullOrEmpty(leveldata.StartTime.ToString()) ? "0" : leveldata.StartTime.ToString() });
                    LevelTime.Add("RemainingObjectives", new AttributeValue { S = string.IsNullOrEmpty(leveldata.RemainingObjectives) ? "NA" : leveldata.RemainingObjectives });
                    LevelTime.Add("E_AverageRemainingObj", new AttributeValue { N = leveldata.E_AverageRemainingObj.ToString() });
                    LevelTime.Add("EM_AverageRemainingObj", new AttributeValue { N = leveldata.EM_AverageRemainingObj.ToString() });
                    LevelTime.Add("M_AverageRemainingObj", new AttributeValue { N = leveldata.M_AverageRemainingObj.ToString() });
                    LevelTime.Add("MP_AverageRemainingObj", new AttributeValue { N = leveldata.MP_AverageRemainingObj.ToString() });
                    LevelTime.Add("H_AverageRemainingObj", new AttributeValue { N = leveldata.H_AverageRemainingObj.ToString() });
                    LevelTime.Add("StartSession", new AttributeValue { N = leveldata.StartSession.ToString() });
                    LevelTime.Add("EndSession", new AttributeValue { N = leveldata.EndSession.ToString() });
                    LevelTime.Add("MovesLessThanIdeal", new AttributeValue { N = leveldata.MovesLessThanIdeal.ToString() });
                    LevelTime.Add("DiagonalStripesCreated", new AttributeValue { N = leveldata.DiagonalStripesCreated.ToString() });
                    LevelTime.Add("PowerCombinationsWithoutRainbow", new AttributeValue { N = leveldata.PowerCombinationsWithoutRainbow.ToString() });
                    LevelTime.Add("PowerCombinationsWithRainbow", new AttributeValue { N = leveldata.PowerCombinationsWithRainbow.ToString() });
                    LevelTime.Add("PowersCreated", new AttributeValue { N = leveldata.PowersCreated.ToString() });
                    LevelTime.Add("RainbowTapCounts", new AttributeValue { N = leveldata.RainbowTapCounts.ToString() });
                    LevelTime.Add("TapBlasts", new AttributeValue { N = leveldata.TapBlasts.ToString() });
                    LevelTime.Add("TotalSpentCoin", new AttributeValue { N = leveldata.TotalSpentCoin.ToString() });
                    LevelTime.Add("TotalSpentGems", new AttributeValue { N = leveldata.TotalSpentGems.ToString() });
                    LevelTime.Add("BoostPowerUsed", new AttributeValue { N = leveldata.BoostPowerUsed.ToString() });
                    LevelTime.Add("InGamePowerUsed", new AttributeValue { N = leveldata.InGamePowerUsed.ToString() });
                    LevelTime.Add("TotalRescueCount", new AttributeValue { N = leveldata.TotalRescueCount.ToString() });
                    LevelTime.Add("TotalMultiRescueCount", new AttributeValue { N = leveldata.TotalMultiRescueCount.ToString() });
                    LevelTime.Add("MaxRescueCount", new AttributeValue { N = leveldata.MaxRescueCount.ToString() });
                    LevelTime.Add("HardLevelRetry", new AttributeValue { N = leveldata.HardLevelRetry.ToString() });
                    LevelTime.Add("SpecialLevelRetry", new AttributeValue { N = leveldata.SpecialLevelRetry.ToString() });
                    LevelTime.Add("MediumLevelRetry", new AttributeValue { N = leveldata.MediumLevelRetry.ToString() });
                    LevelTime.Add("MediumPlusLevelRetry", new AttributeValue { N = leveldata.MediumPlusLevelRetry.ToString() });
                    LevelTime.Add("EasyMediumLevelRetry", new AttributeValue { N = leveldata.EasyMediumLevelRetry.ToString() });
                    LevelTime.Add("TotalLevelRetry", new AttributeValue { N = leveldata.TotalLevelRetry.ToString() });
                    LevelTime.Add("TwoRainbowCombined", new AttributeValue { N = leveldata.TwoRainbowCombined.ToString() });
                    LevelTime.Add("ObjectiveType", new AttributeValue { S = string.IsNullOrEmpty(leveldata.ObjectiveType.ToString()) ? "0" : leveldata.ObjectiveType.ToString() });
                    LevelTime.Add("CoinRewards", new AttributeValue { N = leveldata.CoinRewards.ToString() });
                    LevelTime.Add("HammerPower", new AttributeValue { S = leveldata.HammerPower });
                    LevelTime.Add("SwapPower", new AttributeValue { S = leveldata.SwapPower });
                    LevelTime.Add("VerticleStripe", new AttributeValue { S = leveldata.VerticleStripe });
                    LevelTime.Add("HorizontalStripe", new AttributeValue { S = leveldata.HorizontalStripe });
                    LevelTime.Add("RainbowPower", new AttributeValue { S = leveldata.RainbowPower });
                    LevelTime.Add("BombPower", new AttributeValue { S = leveldata.BombPower });
                    LevelTime.Add("OnFirePower", new AttributeValue { S = leveldata.OnFirePower });
                    LevelTime.Add("MovesPlusPower", new AttributeValue { S = leveldata.MovesPlusPower });
                    LevelTime.Add("LifeRefillCoins", new AttributeValue { N = leveldata.LifeRefillCoins.ToString() });
                    LevelTime.Add("LevelSequence", new AttributeValue { N = leveldata.LevelSequence.ToString() });
                    LevelTime.Add("TotalCoins", new AttributeValue { N = leveldata.TotalCoins.ToString() });
                    LevelTime.Add("TotalGems", new AttributeValue { N = leveldata.TotalGems.ToString() });
                    LevelTime.Add("PurchaseCount", new AttributeValue { N = leveldata.PurchaseCount.ToString() });
                    LevelTime.Add("ShopOpenCount", new AttributeValue { N = leveldata.ShopOpenCount.ToString() });
                    LevelTime.Add("DifficultyBy", new AttributeValue { N = leveldata.DifficultyBy.ToString() });
                    // Both timestamps come from IpAddressManager's server time, not the device
                    // clock. UpdatedDate keeps only the day. In UpdatedDateTime the colons are
                    // quoted so they stay literal, because an unquoted ':' in a .NET custom format
                    // is the culture's time separator. Example output: "2000-01-31 13:05:09".
                    LevelTime.Add("UpdatedDate", new AttributeValue { S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd") });
                    LevelTime.Add("UpdatedDateTime", new AttributeValue { S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss") });
                    LevelTime.Add("UserType", new AttributeValue { S = leveldata.UserType });

                    // Each row becomes a PutRequest, which replaces any existing item with the
                    // same key in full rather than merging attributes.
                    var putReq = new PutRequest { Item = LevelTime };
                    var writeReq = new WriteRequest { PutRequest = putReq };
                    lstWriteRequest.Add(writeReq);
                        // For rows whose DifficultyBy is 4, UpdateAssignedLevelData is called for
                        // that level while the batch is still being built. This happens before the
                        // batch is sent and whatever its outcome.
                        if(leveldata.DifficultyBy == 4)
                        {
                            UpdateAssignedLevelData(leveldata.LevelNo);
                        }
                }
            }
            // The batch is keyed by table name, and every request in this window goes to
            // UserLevelTableName.
            var requestItems = new Dictionary<string, List<WriteRequest>> { { UserLevelTableName, lstWriteRequest } };
            var batchWriteItemRequest = new BatchWriteItemRequest { RequestItems = requestItems };
            // The callback runs when the whole batch call completes. Because the next window is
            // started only from here, a new window is never sent while an earlier one is still in
            // flight.
            _client.BatchWriteItemAsync(requestItems, (result) =>
                       {
                           if (result.Exception == null)
                           {
                               // On success, the next window starts at this window's loopEnd. When
                               // loopEnd reaches the list length the chain ends. A failed window
                               // also ends the chain, so later windows are not sent.
                               if (loopEnd < lstserverLevelNo.Count)
                               {
                                   UploadUserLevelDataHelper(lstserverLevelNo, lstLocalData, loopEnd);
                               }
                               else
                               {
                               }
                           }
                           else
                           {
                               // Errors are written through DebugLogs only for user types other
                               // than Live, and are otherwise dropped silently.
                               if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                               {
                                   DebugLogs("UploadUserLevelDataHelper", result.Exception.Message);
                               }
                           }
                       });
        }
        else
        {
            // This waits through the coroutine and re-enters with the same lists and loopStart
            // once the type is no longer LocalUser. If the coroutine still reports LocalUser,
            // nothing is uploaded and nothing retries.
            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) =>
            {
                if (type != IpAddressManager.GameUser.LocalUser)
                {
                    UploadUserLevelDataHelper(lstserverLevelNo, lstLocalData, loopStart);
                }

            }));
        }
    }
    #endregion

    #region USERLEVELDATA
    #region USERLASTLEVELDETAILS
    /// <summary>
    /// Writes a new last-level-details record for the current user. Fields the update path computes
    /// (retries, purchase level, in-app count, playing day, max retry) start as 0, and the two date
    /// fields start as "0". UpdateLastLevelDetails calls this when its load finds no stored record.
    /// This method also requires Constants.AWSSync and an available internet connection before
    /// doing anything.
    /// </summary>
    public void InsertLastLevelDetails()
    {
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
            // For a LocalUser, the else branch waits for the type to change and then calls this
            // method again from the top, re-checking sync and connectivity.
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.LocalUser)
            {
                if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
                {
                    // LastUnlockedLevel, the balances, FirstPlayingDate and TotalSpentAmount hold
                    // real values; the other counters hold placeholders. TotalSpentAmount is read
                    // from the "value" attribute of the TotalSpentAmount element in xdoc_userData
                    // and parsed with ExtentionMenthods.TryParseInt, passing 0 as its second
                    // argument.
                    UserLastLevelDetails lastleveldetails = new UserLastLevelDetails
                    {
                        UniqueId = UserProfile.uniqueId,
                        LastLevelRetry = 0,
                        LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                        LastPurchaseOnLevel = 0,
                        TotalInApp = 0,
                        CurrentGems = UserProfile.GemsBalance,
                        CurrentGolds = UserProfile.CurrencyBalance,
                        LastPlayedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                        FirstPlayingDate = UserProfile.firstPlayingDay.ToString("yyyy-MM-dd HH':'mm':'ss"),
                        LastLevelStartDate = "0",
                        LastPurchaseDate = "0",
                        PlayingDay = 0,
                        MaxRetryForAnyLevel = 0,
                        TotalSpentAmount =ExtentionMenthods.TryParseInt(UserProfile.instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").Value, 0),
                        UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                        UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")
                    };

                    // Context.SaveAsync stores the object through the DynamoDB object-persistence
                    // model, keyed by UniqueId. The success branch does nothing further.
                    Context.SaveAsync(lastleveldetails, (result) =>
                       {
                           if (result.Exception == null)
                           {
                           }
                           else
                           {
                               // Save failures are logged only for non-Live users. No retry is
                               // attempted.
                               if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                               {
                                   DebugLogs("Insert UserLastLevelDetails", result.Exception.Message);
                               }
                           }
                       });
                }
            }
            else
            {
                // After CheckForLocalUser reports a non-local type, the whole method runs again.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.LocalUser)
                    {
                        InsertLastLevelDetails();
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Refreshes the stored last-level-details record. It loads the record by UserProfile.uniqueId,
    /// inserts a fresh one when none exists, and otherwise overwrites its fields with current
    /// profile values and saves it back. Unlike the insert path, the top-level gate is only
    /// Constants.AWSSync. Connectivity is checked together with the Facebook login state.
    /// </summary>
    public void UpdateLastLevelDetails()
    {
        if (Constants.AWSSync)
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.LocalUser)
            {
                if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
                {
                    // leveldata is the local data for the last unlocked level. This value, and
                    // purchaseData below, are read now and captured by the load callback, which
                    // may run later.
                    LevelData leveldata = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, false);
                    UserPurchaseDetails purchaseData = null;
                    // The most recent purchase is taken as the last entry of PurchaseDetails. With
                    // no purchases, purchaseData stays null, and the record gets 0 for
                    // LastPurchaseOnLevel and "NA" for LastPurchaseDate.
                    if (UserProfile.PurchaseDetails.Count > 0){
                        purchaseData = UserProfile.PurchaseDetails[UserProfile.PurchaseDetails.Count - 1];
                    }

                    // The unique id is the key used for the load. Without one, the else branch
                    // fetches the Cognito id first and calls this method again.
                    if (!string.IsNullOrEmpty(UserProfile.uniqueId)) {
                        // This placeholder instance is replaced by the load result inside the
                        // callback.
                        UserLastLevelDetails Newlastleveldetails = new UserLastLevelDetails();
                        Context.LoadAsync<UserLastLevelDetails>(UserProfile.uniqueId, (result) =>
                        {
                            if (result.Exception == null)
                            {
                                Newlastleveldetails = result.Result;
                                // A null result means no stored item exists. In that case the
                                // record is created by InsertLastLevelDetails with its placeholder
                                // values, and the values this method would compute are not written
                                // on this call.
                                if (Newlastleveldetails == null)
                                {
                                    InsertLastLevelDetails();
                                }
                                else
                                {
                                    // LastLevelRetry and LastLevelStartDate describe the last
                                    // unlocked level, taken from the leveldata read before the
                                    // load.
                                    Newlastleveldetails.LastLevelRetry = leveldata.TotalLevelRetry;
                                    Newlastleveldetails.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
                                    // LastPurchaseOnLevel records the unlocked level stored with
                                    // the latest purchase, not the current level.
                                    Newlastleveldetails.LastPurchaseOnLevel = purchaseData == null ? 0 : purchaseData.LastUnlockedLevel;
                                    Newlastleveldetails.TotalInApp = UserProfile.GetTotalInAppCount();
                                    Newlastleveldetails.CurrentGems = UserProfile.GemsBalance;
                                    Newlastleveldetails.CurrentGolds = UserProfile.CurrencyBalance;
                                    Newlastleveldetails.LastPlayedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                                    Newlastleveldetails.FirstPlayingDate = UserProfile.firstPlayingDay.ToString("yyyy-MM-dd HH':'mm':'ss");
                                    Newlastleveldetails.LastLevelStartDate = leveldata.StartTime;
                                    Newlastleveldetails.LastPurchaseDate = purchaseData == null? "NA":purchaseData.PurchaseDate;
                                    Newlastleveldetails.PlayingDay = UserProfile.instance.GetPlayingDay();
                                    // MaxRetryForAnyLevel is the highest TotalLevelRetry across
                                    // every entry in UserProfile.LevelDetails.
                                    Newlastleveldetails.MaxRetryForAnyLevel = UserProfile.LevelDetails.Max(f => f.TotalLevelRetry);
                                    // TotalSpentAmount is parsed from xdoc_userData the same way
                                    // as on insert.
                                    Newlastleveldetails.TotalSpentAmount = ExtentionMenthods.TryParseInt(UserProfile.instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").Value, 0);
                                    Newlastleveldetails.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                                    Newlastleveldetails.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");

                                    // The loaded object, with its fields overwritten, is written
                                    // back under the same key.
                                    Context.SaveAsync(Newlastleveldetails, (res) =>
                                       {
                                           if (res.Exception == null)
                                           {
                                           }
                                           else
                                           {
                                               if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                               {
                                                   DebugLogs("UpdateLastLevelDetails SaveAsync", res.Exception.Message);
                                               }
                                           }
                                       });
                                }
                            }
                            else
                            {
                                // Load failures are logged for non-Live users. In that case no
                                // insert or save follows.
                                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                {
                                    DebugLogs("UpdateLastLevelDetails LoadAsync", result.Exception.Message);
                                }
                            }
                        });
                    }
                    else
                    {
                        // The update is retried only when FetchUserCognitoId reports
                        // RequestStatus.Success. Any other status drops this update.
                        FetchUserCognitoId((obj) =>
                        {
                            if (obj == RequestStatus.Success)
                            {
                                UpdateLastLevelDetails();
                            }
                        });
                    }
                }
            }
            else
            {
                // Once the user type is no longer LocalUser, the method re-runs from the AWSSync
                // check.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.LocalUser)
                    {
                        UpdateLastLevelDetails();
                    }
                }));
            }
        }
    }

    #endregion
    #region USERAVERAGEDATA

    /// <summary>
    /// Writes a new average-data record built from data. UniqueId always comes from
    /// UserProfile.uniqueId rather than from data. This method does not check Constants.AWSSync
    /// itself. UpdateUserAverageData, which does check it, calls this method when no record is
    /// stored. It needs either a Facebook login or internet before anything happens.
    /// </summary>
    public void InsertUserAverageData(UserAverageData data)
    {
        if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.LocalUser)
            {
                // Every other field is copied from data one to one. The two Updated fields are
                // stamped with server time in the same formats as the level rows.
                UserAverageData userdata = new UserAverageData
                {
                    UniqueId = UserProfile.uniqueId,
                    AvgSpendingCoins = data.AvgSpendingCoins,
                    AvgSpendingGems = data.AvgSpendingGems,
                    AvgDailyCompletedLevels = data.AvgDailyCompletedLevels,
                    AvgDailySessions = data.AvgDailySessions,
                    AvgTotalTimeSpent = data.AvgTotalTimeSpent,
                    AvgTotalRetries = data.AvgTotalRetries,
                    AvgDailyPurchase = data.AvgDailyPurchase,
                    AvgDiffNoOfLevelsBW2Purchase = data.AvgDiffNoOfLevelsBW2Purchase,
                    AvgRetryInHardLevels = data.AvgRetryInHardLevels,
                    AvgRetryInMediumPlusLevels = data.AvgRetryInMediumPlusLevels,
                    UserType = data.UserType,
                    ActiveDaysAvgSpendingCoins = data.ActiveDaysAvgSpendingCoins,
                    ActiveDaysAvgSpendingGems = data.ActiveDaysAvgSpendingGems,
                    ActiveDaysAvgDailyCompletedLevels = data.ActiveDaysAvgDailyCompletedLevels,
                    ActiveDaysAvgDailySessions = data.ActiveDaysAvgDailySessions,
                    ActiveDaysAvgTotalTimeSpent = data.ActiveDaysAvgTotalTimeSpent,
                    ActiveDaysAvgTotalRetries = data.ActiveDaysAvgTotalRetries,
                    ActiveDaysAvgDailyPurchase = data.ActiveDaysAvgDailyPurchase,
                    ActiveDaysAvgDiffNoOfLevelsBW2Purchase = data.ActiveDaysAvgDiffNoOfLevelsBW2Purchase,
                    ActiveDaysAvgRetryInHardLevels = data.ActiveDaysAvgRetryInHardLevels,
                    ActiveDaysAvgRetryInMediumPlusLevels = data.ActiveDaysAvgRetryInMediumPlusLevels,
                    UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                    UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")
                };

                // SaveAsync writes the object under its UniqueId key. Only failures are acted on.
                Context.SaveAsync(userdata, (result) =>
                   {
                       if (result.Exception == null)
                       {
                       }
                       else
                       {
                           // Errors reach DebugLogs only for non-Live user types.
                           if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                           {
                               DebugLogs("Insert UserAverageData", result.Exception.Message);
                           }
                       }
                   });
            }
            else
            {
                // For a LocalUser, the coroutine result decides whether the insert is retried with
                // the same data.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((type) =>
                {
                    if (type != IpAddressManager.GameUser.LocalUser)
                    {
                        InsertUserAverageData(data);
                    }

                }));
            }
        }
    }

    /// <summary>
    /// Brings the stored average-data record in line with data. It loads by unique id, inserts when
    /// nothing is stored, and otherwise copies each field from data onto the loaded record before
    /// saving it. Calls made before a unique id exists are routed through FetchUserCognitoId, and
    /// calls made while the user is local are routed through CheckForLocalUser. In both cases the
    /// method retries itself with the same data.
    /// </summary>
    public void UpdateUserAverageData(UserAverageData data)
    {
        if (Constants.AWSSync)
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.LocalUser)
            {
                if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
                {
                    if (!string.IsNullOrEmpty(UserProfile.uniqueId))
                    {
                        // This instance is discarded as soon as the load callback assigns
                        // result.Result.
                        UserAverageData newAvguserdata = new UserAverageData();
                        Context.LoadAsync<UserAverageData>(UserProfile.uniqueId, (result) =>
                       {
                           if (result.Exception == null)
                           {
                               newAvguserdata = result.Result;
                               // No stored item leads to the insert path, which builds a record
                               // from the same data, so the end values match those of an update.
                               if (newAvguserdata == null) {	
                                   InsertUserAverageData(data);
                               }//-----------------------------IF NO RECORD AVAIL IN DB 
                               else {
                                   // Of the fields written on insert, only UniqueId is kept from
                                   // the loaded record. Every other field is overwritten from
                                   // data, and the two Updated fields are restamped.
                                   newAvguserdata.AvgSpendingCoins = data.AvgSpendingCoins;
                                   newAvguserdata.AvgSpendingGems = data.AvgSpendingGems;
                                   newAvguserdata.AvgDailyCompletedLevels = data.AvgDailyCompletedLevels;
                                   newAvguserdata.AvgDailySessions = data.AvgDailySessions;
                                   newAvguserdata.AvgTotalTimeSpent = data.AvgTotalTimeSpent;
                                   newAvguserdata.AvgTotalRetries = data.AvgTotalRetries;
                                   newAvguserdata.AvgDailyPurchase = data.AvgDailyPurchase;
                                   newAvguserdata.AvgDiffNoOfLevelsBW2Purchase = data.AvgDiffNoOfLevelsBW2Purchase;
                                   newAvguserdata.AvgRetryInHardLevels = data.AvgRetryInHardLevels;
                                   newAvguserdata.AvgRetryInMediumPlusLevels = data.AvgRetryInMediumPlusLevels;
                                   newAvguserdata.UserType = data.UserType;
                                   newAvguserdata.ActiveDaysAvgSpendingCoins = data.ActiveDaysAvgSpendingCoins;
                                   newAvguserdata.ActiveDaysAvgSpendingGems = data.ActiveDaysAvgSpendingGems;
                                   newAvguserdata.ActiveDaysAvgDailyCompletedLevels = data.ActiveDaysAvgDailyCompletedLevels;
                                   newAvguserdata.ActiveDaysAvgDailySessions = data.ActiveDaysAvgDailySessions;
                                   newAvguserdata.ActiveDaysAvgTotalTimeSpent = data.ActiveDaysAvgTotalTimeSpent;
                                   newAvguserdata.ActiveDaysAvgTotalRetries = data.ActiveDaysAvgTotalRetries;
                                   newAvguserdata.ActiveDaysAvgDailyPurchase = data.ActiveDaysAvgDailyPurchase;
                                   newAvguserdata.ActiveDaysAvgDiffNoOfLevelsBW2Purchase = data.ActiveDaysAvgDiffNoOfLevelsBW2Purchase;
                                   newAvguserdata.ActiveDaysAvgRetryInHardLevels = data.ActiveDaysAvgRetryInHardLevels;
                                   newAvguserdata.ActiveDaysAvgRetryInMediumPlusLevels = data.ActiveDaysAvgRetryInMediumPlusLevels;
                                   newAvguserdata.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                                   newAvguserdata.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");

                                   // This saves the loaded-and-modified object back under the same
                                   // key.
                                   Context.SaveAsync(newAvguserdata, (res) =>
                                                                           {
                                       if (res.Exception == null)
                                       {
                                       }
                                       else
                                       {
                                           // Save errors are logged only when the user type is not
                                           // Live.
                                           if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                           {
                                               DebugLogs("UserAverageData SaveAsync", res.Exception.Message);
                                           }
                                       }
                                   });
                               }
                           }
                           else 
                           {
                               // On a load failure nothing is inserted or saved, so the stored
                               // record keeps its previous values.
                               if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                               {
                                   DebugLogs("UserAverageData LoadAsync", result.Exception.Message);
                               }
                           }
                       });
                    }
                    else
                    {
                        // When the Cognito id fetch succeeds, the update is retried with the same
                        // data. On any other status the update is dropped.
                        FetchUserCognitoId((obj) =>
                        {
                            if (obj == RequestStatus.Success)
                            {
                                UpdateUserAverageData(data);
                            }
                        });
                    }
                }
            }
            else
            {
                // Once CheckForLocalUser reports a non-local type, the whole update runs again,
                // beginning with the AWSSync check.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.LocalUser)
                    {
                        UpdateUserAverageData(data);
                    }
                }));
            }
        }
    }
#endregion

    #endregion
}
