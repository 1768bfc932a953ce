/*
 * Looks up user profiles and per-level records in DynamoDB and reconciles them with the local
 * player after a login. Each query helper sends a paged Query against a table or secondary index,
 * collects items by calling itself with the returned LastEvaluatedKey, and acts only once the last
 * page arrives. The Facebook-id lookup branches on whether a profile with the new id exists and on
 * whether the previous id was the default one, then reloads profile data; the level lookup feeds
 * each record through FillUserServerLevelsData before comparing levels or ending the sync. The
 * three public entry points that start a network call do nothing unless AWS sync is on and the
 * internet is available, and while the IP manager reports a Live user type they wait for
 * CheckForLocalUser and retry. Failures are logged only for non-Live users.
 */
using System.Linq;
using UnityEngine;
using Amazon.Runtime;
using Amazon.DynamoDBv2;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2.Model;
using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2.DataModel;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    /// <summary>
    /// Pages through every profile whose AdvertisingId matches AdId on the AdvertisingId-index of
    /// the profile table, collecting them in ProfileDatalist. The same request object is reused for
    /// each page, and only the final page's callback picks which profile to load.
    /// </summary>
    void CheckIfUserWithAdIdExistHelper(QueryRequest request, Dictionary<string, AttributeValue> lastkeyEvaluated, string AdId)
    {
        // Runs on every page request, because the method calls itself for each further page.
        EnableCommonSync(true, 15f);
        request.TableName = UserProfileTableName;
        request.IndexName = "AdvertisingId-index";

        string keyConditionExpression;
        Dictionary<string, AttributeValue> expressionAttributeValues;
        keyConditionExpression = "AdvertisingId = :v_id";
        // The :v_id placeholder in the key condition is bound here, so the id goes in as a typed
        // string value rather than being spliced into the expression.
        expressionAttributeValues = new Dictionary<string, AttributeValue> { { ":v_id", new AttributeValue { S = AdId } } };

        request.KeyConditionExpression = keyConditionExpression;
        request.ExpressionAttributeValues = expressionAttributeValues;
        // Requests descending sort-key order from DynamoDB; the pick below does not depend on it,
        // because the list is re-sorted after each page.
        request.ScanIndexForward = false;

        // Null on the first call, then the previous page's LastEvaluatedKey, so each recursive
        // call continues where the last page stopped.
        request.ExclusiveStartKey = lastkeyEvaluated;
        request.ReturnConsumedCapacity = "TOTAL";

        // The callback runs when DynamoDB answers; everything after it, including the request for
        // the next page, happens inside that callback.
        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> attributeList in result.Response.Items)
                {
                    // Only Unique_Id, LastUnlockedLevel, Gold and FB_Id are read; other attributes
                    // are ignored, and absent ones keep whatever a new UsersProfileData holds.
                    UsersProfileData up = new UsersProfileData();

                    foreach (KeyValuePair<string, AttributeValue> item in attributeList)
                    {
                        if (item.Key == "Unique_Id")
                        {
                            up.Unique_Id = item.Value.S;
                        }
                        else if (item.Key == "LastUnlockedLevel")
                        {
                            up.LastUnlockedLevel = item.Value.N.TryParseInt();
                        }
                        else if (item.Key == "Gold")
                        {
                            up.Gold = item.Value.N.TryParseInt();
                        }
                        else if (item.Key == "FB_Id")
                        {
                            up.FB_Id = item.Value.S;
                        }
                    }
                    ProfileDatalist.Add(up);
                }

                // Re-sorted after every page so the first entry has the highest LastUnlockedLevel,
                // with ties going to more Gold: (12, 50), (12, 300), (9, 900) sort as (12, 300),
                // (12, 50), (9, 900).
                ProfileDatalist = ProfileDatalist.OrderByDescending(f => f.LastUnlockedLevel).ThenByDescending(f => f.Gold).ToList();
                lastkeyEvaluated = result.Response.LastEvaluatedKey;

                // A non-empty LastEvaluatedKey means DynamoDB stopped before the end of the
                // results, so the next page is requested; a null or empty key marks the last page.
                if (lastkeyEvaluated != null && lastkeyEvaluated.Count > 0)
                    CheckIfUserWithAdIdExistHelper(request, result.Response.LastEvaluatedKey, AdId);
                else
                {
                    // Decided on the final page. If that page had no items, or the top-ranked
                    // profile's FB_Id is not the Facebook default id, GetUserProfileData is called
                    // with no id; only a top profile still on the default id is loaded by its
                    // Unique_Id.
                    if (result.Response.Items.Count == 0)
                    {
                        GetUserProfileData();
                    }
                    else if (ProfileDatalist[0].FB_Id == FacebookManager.Instance.DefaultId)
                    {
                        GetUserProfileData(ProfileDatalist[0].Unique_Id);
                    }
                    else
                    {
                        GetUserProfileData();
                    }

                    // Emptied only after the final page, so a later lookup does not rank leftovers
                    // from this one; intermediate pages keep adding to the same list.
                    ProfileDatalist.Clear();
                }
            }
            else
            {
                // On error nothing is retried or loaded; the message is logged only when the user
                // type is not Live.
                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    DebugLogs("GetUserAdId retrived", result.Exception.Message);
            }
        }, null);
    }

    /// <summary>
    /// Raised with true from the Facebook-id lookup when the new id differs from a previous id that
    /// was not the default. Being static, it keeps its handlers until they are removed.
    /// </summary>
    public static event Action<bool> OnUserChanged;

    /// <summary>
    /// Entry point for the Facebook-id profile lookup. For a Live user type it first runs
    /// CheckForLocalUser as a coroutine, and if that reports a non-Live type it calls itself again,
    /// so the sync and connectivity checks repeat before any query is sent.
    /// </summary>
    public void CheckIfUserProfileExist(string MeId, string previousFacebookId)
    {
        if (Constants.AWSSync)
        {
            if (UserProfile.instance.isInternetAvailable())
            {
                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    CheckIfUserProfileExistHelper(new QueryRequest(), null, MeId, previousFacebookId);
                }
                else
                {
                    StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((GameUser) =>
                   {
                       if (GameUser != IpAddressManager.GameUser.Live)
                       {
                           CheckIfUserProfileExist(MeId, previousFacebookId);
                       }

                   }));
                }
            }
        }
    }

    /// <summary>
    /// Pages through profiles on FB_Id-index whose FB_Id equals MeId, collecting them in
    /// lstProfileData. On the final page it reconciles local state using previousFacebookId.
    /// </summary>
    void CheckIfUserProfileExistHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string MeId, string previousFacebookId)
    {
        // Called before each page's request, with UserProfile.DefaultThresoldTime plus 5 as its
        // second argument.
        EnableCommonSync(true, UserProfile.DefaultThresoldTime + 5f);
        request.TableName = UserProfileTableName;
        request.IndexName = "FB_Id-index";

        string keyConditionExpression;
        Dictionary<string, AttributeValue> expressionAttributeValues;
        keyConditionExpression = "FB_Id = :v_id";
        expressionAttributeValues = new Dictionary<string, AttributeValue> { { ":v_id", new AttributeValue { S = MeId } } };

        request.KeyConditionExpression = keyConditionExpression;
        request.ExpressionAttributeValues = expressionAttributeValues;
        request.ScanIndexForward = false;

        // Null on the first call, then the key returned with the previous page.
        request.ExclusiveStartKey = lastKeyEvaluated;
        request.ReturnConsumedCapacity = "TOTAL";

        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> attributeList in result.Response.Items)
                {
                    UsersProfileData up = new UsersProfileData();

                    // The tie-breaking attribute here is Gems, not Gold as in the advertising-id
                    // lookup; FB_Id is not read, because the query already fixes it to MeId.
                    foreach (KeyValuePair<string, AttributeValue> item in attributeList)
                    {
                        if (item.Key == "Unique_Id")
                        {
                            up.Unique_Id = item.Value.S;
                        }
                        else if (item.Key == "LastUnlockedLevel")
                        {
                            up.LastUnlockedLevel = item.Value.N.TryParseInt();
                        }
                        else if (item.Key == "Gems")
                        {
                            up.Gems = item.Value.N.TryParseInt();
                        }
                    }
                    lstProfileData.Add(up);
                }

                // Same ranking as the advertising-id lookup, with Gems breaking ties:
                // lstProfileData[0] is the profile with the highest LastUnlockedLevel and the most
                // Gems among equals.
                lstProfileData = lstProfileData.OrderByDescending(f => f.LastUnlockedLevel).ThenByDescending(f => f.Gems).ToList();
                lastKeyEvaluated = result.Response.LastEvaluatedKey;


                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                    CheckIfUserProfileExistHelper(request, result.Response.LastEvaluatedKey, MeId, previousFacebookId);
                else
                {
                    // No items on the final page takes the path for no profile stored under MeId.
                    if (result.Response.Items.Count == 0)
                    {
                        if (previousFacebookId == FacebookManager.Instance.DefaultId)
                        {
                            // GetInt returns 0 for a key that was never set, so the 15-gem grant
                            // happens until IsFirstTimeLoggedIn is written as 1 further down.
                            if (PlayerPrefs.GetInt("IsFirstTimeLoggedIn") == 0)
                            {
                                UserProfile.AddGems(15, false, "Free");
                                // The reward popup appears only if FBLoginScreenValue is 1; that
                                // pref is reset to 0 at the end of every response callback.
                                if (PlayerPrefs.GetInt("FBLoginScreenValue") == 1)
                                {
                                    GameServices.Instance.GoogleLoginSuccessful.SetActive(true);
                                    GameServices.Instance.GoogleLoginSuccessful.GetComponent<GoogleLoginSuccessful>().RewardValue = "15";
                                }

                            }
                            // Runs whether or not the reward was granted.
                            UpdateUserProfileData();
                        }
                        else
                        {
                            // A different previous id that is not the default counts as a change
                            // of user: the gift timer is completed, tournament data is reset when
                            // a TournamentController exists, and OnUserChanged is raised.
                            if (MeId != previousFacebookId && previousFacebookId != FacebookManager.Instance.DefaultId)
                            {
                                FacebookManager.Instance.isUserChanged = true;

                                LevelGiftEventController.Instance.CallOnGiftTimerComplete();
                                if (TournamentController.Instance != null)
                                    TournamentController.Instance.ResetTournamentData();

                                OnUserChanged?.Invoke(true);
                            }
                        }

                        #region UpdateUserDataIfChanged
                        // isUserChanged lives on FacebookManager and is not reset here, so a flag
                        // set earlier also leads into the clearing path.
                        if (FacebookManager.Instance.isUserChanged)
                        {
                            // With no profile for the new id, ClearAllLists, RemoveCognitoId and
                            // RVLogout are called before the profile is reloaded by the current
                            // UserProfile.uniqueId.
                            ClearAllLists();
                            RemoveCognitoId();
                            RVLogout();

                            GetUserProfileData(UserProfile.uniqueId);
                        }
                        else
                        {
                            // Without a user change, the local level records are tagged with MeId
                            // instead of being cleared.
                            SetLocalLevelsFbId(MeId);
                        }
                        #endregion

                        // Written after the branches so that the free-gem grant above cannot
                        // repeat on a later login.
                        PlayerPrefs.SetInt("IsFirstTimeLoggedIn", 1);

                        FacebookManager.Instance.GetOtherDataAfterVarification();
                    }
                    else
                    {
                        // A profile exists for MeId. When the previous id is the default, the
                        // IsDefaultLogin and PlayerStatus prefs are set to 1, in-app data is
                        // flagged for update, and tournament data is reset.
                        if (previousFacebookId == FacebookManager.Instance.DefaultId)
                        {
                            PlayerPrefs.SetInt("IsDefaultLogin", 1);
                            PlayerPrefs.SetInt("PlayerStatus", 1);
                            shouldUpdateInAppData = true;

                            if (TournamentController.Instance != null)
                                TournamentController.Instance.ResetTournamentData();
                        }
                        else
                        {
                            // Same change-of-user steps as the no-profile path, plus PlayerStatus
                            // set to 1.
                            if (MeId != previousFacebookId && previousFacebookId != FacebookManager.Instance.DefaultId)
                            {
                                FacebookManager.Instance.isUserChanged = true;
                                LevelGiftEventController.Instance.CallOnGiftTimerComplete();
                                if (TournamentController.Instance != null)
                                    TournamentController.Instance.ResetTournamentData();

                                OnUserChanged?.Invoke(true);

                                PlayerPrefs.SetInt("PlayerStatus", 1);
                            }
                        }

                        // Either way the top-ranked profile's Unique_Id is loaded. On a user
                        // change, the lists are first cleared with that id and RVLogout is called;
                        // RemoveCognitoId is called only on the no-profile path.
                        if (FacebookManager.Instance.isUserChanged)
                        {
                            ClearAllLists(lstProfileData[0].Unique_Id);
                            RVLogout();

                            GetUserProfileData(lstProfileData[0].Unique_Id);
                        }
                        else
                        {
                            SetLocalLevelsFbId(MeId);
                            GetUserProfileData(lstProfileData[0].Unique_Id);
                        }

                        FacebookManager.Instance.GetOtherDataAfterVarification();
                        PlayerPrefs.SetInt("IsFirstTimeLoggedIn", 1);
                    }
                    // Cleared only after the final page; pages before it accumulate.
                    lstProfileData.Clear();
                }
            }
            else
            {
                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    DebugLogs("GetUserLevelsDataHelper", result.Exception.Message);
            }

            // Sits outside the success and error branches, so it runs after every response,
            // including intermediate pages and failures.
            PlayerPrefs.SetInt("FBLoginScreenValue", 0);
        }, null);
    }

    /// <summary>
    /// Entry point for loading the user's level records, gated like CheckIfUserProfileExist. For a
    /// non-Live user type it shows the sync icon and starts the paged query from the first page
    /// with a fresh request.
    /// </summary>
    public void GetUserLevelsData(string uniqueId)
    {
        if (Constants.AWSSync)
        {
            if (UserProfile.instance.isInternetAvailable())
            {
                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    EnableSyncIcon();
                    if (FacebookManager.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
                    {
                        GetUserLevelsDataHelper(new QueryRequest(), null, uniqueId);
                    }
                }
                else
                {
                    StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((GameUser) =>
                   {
                       if (GameUser != IpAddressManager.GameUser.Live)
                       {
                           GetUserLevelsData(uniqueId);
                       }

                   }));
                }
            }
        }
    }

    /// <summary>
    /// Pages through the level table by Unique_Id, turning each item into LevelData via
    /// FillUserServerLevelsData. On the final page it either compares with local levels or finishes
    /// the sync.
    /// </summary>
    void GetUserLevelsDataHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string uniqueId)
    {
        request.TableName = UserLevelTableName;

        string keyConditionExpression;
        Dictionary<string, AttributeValue> expressionAttributeValues;

        // Queried on the table itself, with no index name, so the key condition selects all level
        // items stored under this Unique_Id.
        keyConditionExpression = "Unique_Id = :v_id";
        expressionAttributeValues = new Dictionary<string, AttributeValue> { { ":v_id", new AttributeValue { S = uniqueId } } };

        request.KeyConditionExpression = keyConditionExpression;
        request.ExpressionAttributeValues = expressionAttributeValues;
        request.ScanIndexForward = false;

        request.ExclusiveStartKey = lastKeyEvaluated;
        request.ReturnConsumedCapacity = "TOTAL";

        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> attributeList in result.Response.Items)
                {
                    FillUserServerLevelsData(attributeList);
                }

                lastKeyEvaluated = result.Response.LastEvaluatedKey;

                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                    GetUserLevelsDataHelper(request, result.Response.LastEvaluatedKey, uniqueId);
                else
                {
                    // After the last page, a positive UserProfile.LastUnlokedLevel hands the
                    // merged server data to CompareServerLevels; otherwise the sync ends here and
                    // the in-progress and first-call flags are cleared.
                    if (UserProfile.LastUnlokedLevel > 0)
                        CompareServerLevels();
                    else
                    {
                        SyncCompleted();
                        isSyncInProgress = false;
                        CalledFirstTime = false;
                    }

                }
            }
            else
            {
                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    DebugLogs("GetUserLevelsDataHelper", result.Exception.Message);
                }

                // A response that failed to unmarshal restarts the query from the first page with
                // a null start key. Levels already merged are not duplicated, because
                // FillUserServerLevelsData skips level numbers it already holds. Any other error
                // ends the sync through DisableCommonSync.
                if (result.Exception.Message.Contains("unmarshalling response"))
                {
                    GetUserLevelsDataHelper(request, null, uniqueId);
                }
                else
                {
                    DisableCommonSync();
                }
            }
        }, null);
    }

    /// <summary>
    /// Builds one LevelData from a DynamoDB item by attribute name: string attributes read .S,
    /// numbers read .N through TryParseInt, unknown names are ignored, and absent ones keep
    /// LevelData's defaults. The result is merged into the server level list and into the friends
    /// leaderboard list.
    /// </summary>
    public void FillUserServerLevelsData(Dictionary<string, AttributeValue> attributeList)
    {
        LevelData ld = new LevelData();
        foreach (KeyValuePair<string, AttributeValue> item in attributeList)
        {
            string key = item.Key;
            AttributeValue value = item.Value;

            switch (key)
            {
                case "Unique_Id":
                    ld.Unique_Id = value.S;
                    break;
                case "FB_Id":
                    ld.FB_Id = value.S;
                    break;
                case "LevelNo":
                    // AttributeValue.N carries the number as a string, which is why each numeric
                    // field is parsed.
                    ld.LevelNo = value.N.TryParseInt();
                    break;
                case "LevelScore":
                    ld.LevelScore = value.N.TryParseInt();
                    break;
                case "EasyLevelRetry":
                    ld.EasyLevelRetry = value.N.TryParseInt();
                    break;
                case "LevelStar":
                    ld.LevelStar = value.N.TryParseInt();
                    break;
                case "LevelType":
                    ld.LevelType = value.S;
                    break;
                case "RemainingMoves":
                    ld.RemainingMoves = value.N.TryParseInt();
                    break;
                case "CompTime":
                    ld.CompTime = value.S;
                    break;
                case "StartTime":
                    ld.StartTime = value.S;
                    break;
                case "RemainingObjectives":
                    ld.RemainingObjectives = value.S;
                    break;
                case "E_AverageRemainingObj":
                    ld.E_AverageRemainingObj = value.N.TryParseInt();
                    break;
                case "EM_AverageRemainingObj":
                    ld.EM_AverageRemainingObj = value.N.TryParseInt();
                    break;
                case "M_AverageRemainingObj":
                    ld.M_AverageRemainingObj = value.N.TryParseInt();
                    break;
                case "MP_AverageRemainingObj":
                    ld.MP_AverageRemainingObj = value.N.TryParseInt();
                    break;
                case "H_AverageRemainingObj":
                    ld.H_AverageRemainingObj = value.N.TryParseInt();
                    break;
                case "StartSession":
                    ld.StartSession = value.N.TryParseInt();
                    break;
                case "EndSession":
                    ld.EndSession = value.N.TryParseInt();
                    break;
                case "DiagonalStripesCreated":
                    ld.DiagonalStripesCreated = value.N.TryParseInt();
                    break;
                case "PowerCombinationsWithRainbow":
                    ld.PowerCombinationsWithRainbow = value.N.TryParseInt();
                    break;
                case "PowerCombinationsWithoutRainbow":
                    ld.PowerCombinationsWithoutRainbow = value.N.TryParseInt();
                    break;
                case "PowersCreated":
                    ld.PowersCreated = value.N.TryParseInt();
                    break;
                case "RainbowTapCounts":
                    ld.RainbowTapCounts = value.N.TryParseInt();
                    break;
                case "TapBlasts":
                    ld.TapBlasts = value.N.TryParseInt();
                    break;
                case "MovesLessThanIdeal":
                    ld.MovesLessThanIdeal = value.N.TryParseInt();
                    break;
                case "TotalSpentCoin":
                    ld.TotalSpentCoin = value.N.TryParseInt();
                    break;
                case "TotalSpentGems":
                    ld.TotalSpentGems = value.N.TryParseInt();
                    break;
                case "BoostPowerUsed":
                    ld.BoostPowerUsed = value.N.TryParseInt();
                    break;
                case "InGamePowerUsed":
                    ld.InGamePowerUsed = value.N.TryParseInt();
                    break;
                case "TotalRescueCount":
                    ld.TotalRescueCount = value.N.TryParseInt();
                    break;
                case "TotalMultiRescueCount":
                    ld.TotalMultiRescueCount = value.N.TryParseInt();
                    break;
                case "MaxRescueCount":
                    ld.MaxRescueCount = value.N.TryParseInt();
                    break;
                case "HardLevelRetry":
                    ld.HardLevelRetry = value.N.TryParseInt();
                    break;
                case "SpecialLevelRetry":
                    ld.SpecialLevelRetry = value.N.TryParseInt();
                    break;
                case "MediumLevelRetry":
                    ld.MediumLevelRetry = value.N.TryParseInt();
                    break;
                case "MediumPlusLevelRetry":
                    ld.MediumPlusLevelRetry = value.N.TryParseInt();
                    break;
                case "EasyMediumLevelRetry":
                    ld.EasyMediumLevelRetry = value.N.TryParseInt();
                    break;
                case "TotalLevelRetry":
                    ld.TotalLevelRetry = value.N.TryParseInt();
                    break;
                case "TwoRainbowCombined":
                    ld.TwoRainbowCombined = value.N.TryParseInt();
                    break;
                case "ObjectiveType":
                    ld.ObjectiveType = value.S;
                    break;
                case "CoinRewards":
                    ld.CoinRewards = value.N.TryParseInt();
                    break;
                case "HammerPower":
                    ld.HammerPower = value.S;
                    break;
                case "SwapPower":
                    ld.SwapPower = value.S;
                    break;
                case "VerticleStripe":
                    ld.VerticleStripe = value.S;
                    break;
                case "HorizontalStripe":
                    ld.HorizontalStripe = value.S;
                    break;
                case "RainbowPower":
                    ld.RainbowPower = value.S;
                    break;
                case "BombPower":
                    ld.BombPower = value.S;
                    break;
                case "OnFirePower":
                    ld.OnFirePower = value.S;
                    break;
                case "MovesPlusPower":
                    ld.MovesPlusPower = value.S;
                    break;
                case "LifeRefillCoins":
                    ld.LifeRefillCoins = value.N.TryParseInt();
                    break;
                case "LevelSequence":
                    ld.LevelSequence = value.N.TryParseInt();
                    break;
                case "TotalCoins":
                    ld.TotalCoins = value.N.TryParseInt();
                    break;
                case "TotalGems":
                    ld.TotalGems = value.N.TryParseInt();
                    break;
                case "UserType":
                    ld.UserType = value.S;
                    break;
                case "PurchaseCount":
                    ld.PurchaseCount = value.N.TryParseInt();
                    break;
                case "ShopOpenCount":
                    ld.ShopOpenCount = value.N.TryParseInt();
                    break;
                case "DifficultyBy":
                    ld.DifficultyBy = value.N.TryParseInt();
                    break;
            }
        }

        // Whatever FB_Id the item stored, the record is attributed to the current MeId before both
        // merges.
        ld.FB_Id = FacebookManager.Instance.MeId;

        //INCASE LEVEL FOR THIS IS NOT PRESENT
        int levelIndex = lstUserServerLevelsData.FindIndex(f => f.LevelNo == ld.LevelNo);
        // The first record seen for a LevelNo is kept; a later item with the same level number,
        // including one re-read after a restarted query, is dropped.
        if (levelIndex == -1)
        {
            lstUserServerLevelsData.Add(ld);
        }

        //for FaceBook Friends LeaderBoard
        levelIndex = FacebookManager.Instance.lstFriendsLevelData.FindIndex(f => f.FB_Id == ld.FB_Id && f.LevelNo == ld.LevelNo);
        // Leaderboard entries are keyed by FB_Id plus LevelNo and keep the best score: an entry at
        // 1200 becomes 1500 for a server score of 1500 but stays at 1200 for a score of 900.
        if (levelIndex > -1)
        {
            if (FacebookManager.Instance.lstFriendsLevelData[levelIndex].LevelScore < ld.LevelScore)
                FacebookManager.Instance.lstFriendsLevelData[levelIndex].LevelScore = ld.LevelScore;
        }
        else
        {
            // A missing entry is added with the current UserProfile.uniqueId as its last argument.
            FacebookManager.Instance.lstFriendsLevelData.Add(new FriendsLevelData(ld.FB_Id, ld.LevelNo, ld.LevelScore, UserProfile.uniqueId));
        }
    }

    /// <summary>
    /// Saves one level result to DynamoDB, gated like the other entry points. For a Live user type
    /// it waits for CheckForLocalUser and then calls itself again with the same data.
    /// </summary>
    public void InsertLevelData(LevelData levelData)
    {
        if (Constants.AWSSync)
        {
            if (UserProfile.instance.isInternetAvailable())
            {
                if (FacebookManager.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        // A fresh record is built rather than saving levelData itself. Empty
                        // StartTime and CompTime become "0", and empty RemainingObjectives and
                        // LevelType become "NA". The id, level sequence, coin and gem totals and
                        // user type come from current UserProfile state, and DifficultyBy is
                        // always 0. The update stamps use server time, and the quoted ':' forces
                        // literal colons whatever the culture's time separator. Fields not listed,
                        // FB_Id among them, keep LevelData's defaults.
                        LevelData ld = new LevelData()
                        {
                            Unique_Id = UserProfile.uniqueId,
                            LevelNo = levelData.LevelNo,
                            LevelScore = levelData.LevelScore,
                            LevelStar = levelData.LevelStar,
                            EasyLevelRetry = levelData.EasyLevelRetry,
                            RemainingMoves = levelData.RemainingMoves,
                            StartTime = string.IsNullOrEmpty(levelData.StartTime) ? "0" : levelData.StartTime,
                            CompTime = string.IsNullOrEmpty(levelData.CompTime) ? "0" : levelData.CompTime,
                            RemainingObjectives = string.IsNullOrEmpty(levelData.RemainingObjectives) ? "NA" : levelData.RemainingObjectives,
                            E_AverageRemainingObj = levelData.E_AverageRemainingObj,
                            EM_AverageRemainingObj = levelData.EM_AverageRemainingObj,
                            M_AverageRemainingObj = levelData.M_AverageRemainingObj,
                            MP_AverageRemainingObj = levelData.MP_AverageRemainingObj,
                            H_AverageRemainingObj = levelData.H_AverageRemainingObj,
                            LevelType = string.IsNullOrEmpty(levelData.LevelType) ? "NA" : levelData.LevelType,
                            StartSession = levelData.StartSession,
                            EndSession = levelData.EndSession,
                            DiagonalStripesCreated = levelData.DiagonalStripesCreated,
                            PowerCombinationsWithoutRainbow = levelData.PowerCombinationsWithoutRainbow,
                            PowerCombinationsWithRainbow = levelData.PowerCombinationsWithRainbow,
                            PowersCreated = levelData.PowersCreated,
                            RainbowTapCounts = levelData.RainbowTapCounts,
                            TapBlasts = levelData.TapBlasts,
                            MovesLessThanIdeal = levelData.MovesLessThanIdeal,
                            TotalSpentCoin = levelData.TotalSpentCoin,
                            TotalSpentGems = levelData.TotalSpentGems,
                            BoostPowerUsed = levelData.BoostPowerUsed,
                            InGamePowerUsed = levelData.InGamePowerUsed,
                            TotalRescueCount = levelData.TotalRescueCount,
                            TotalMultiRescueCount = levelData.TotalMultiRescueCount,
                            MaxRescueCount = levelData.MaxRescueCount,
                            HardLevelRetry = levelData.HardLevelRetry,
                            SpecialLevelRetry = levelData.SpecialLevelRetry,
                            MediumLevelRetry = levelData.MediumLevelRetry,
                            MediumPlusLevelRetry = levelData.MediumPlusLevelRetry,
                            EasyMediumLevelRetry = levelData.EasyMediumLevelRetry,
                            TotalLevelRetry = levelData.TotalLevelRetry,
                            TwoRainbowCombined = levelData.TwoRainbowCombined,
                            ObjectiveType = levelData.ObjectiveType,
                            CoinRewards = levelData.CoinRewards,
                            HammerPower = levelData.HammerPower,
                            SwapPower = levelData.SwapPower,
                            VerticleStripe = levelData.VerticleStripe,
                            HorizontalStripe = levelData.HorizontalStripe,
                            RainbowPower = levelData.RainbowPower,
                            BombPower = levelData.BombPower,
                            OnFirePower = levelData.OnFirePower,
                            MovesPlusPower = levelData.MovesPlusPower,
                            LifeRefillCoins = levelData.LifeRefillCoins,
                            LevelSequence = UserProfile.GetLevelSequence(),
                            TotalCoins = UserProfile.CurrencyBalance,
                            TotalGems = UserProfile.GemsBalance,
                            UpdatedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                            UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                            UserType = UserProfile.instance.currentUserType.ToString(),
                            PurchaseCount = levelData.PurchaseCount,
                            ShopOpenCount = levelData.ShopOpenCount,
                            DifficultyBy = 0
                        };

                        // The save is not retried; an error is only logged, and only for non-Live
                        // users.
                        Context.SaveAsync(ld, (result) =>
                        {
                            if (result.Exception != null)
                            {
                                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                    DebugLogs("InsertLevelData", result.Exception.Message);
                            }
                        }, null);
                    }
                    else
                    {
                        StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((type) =>
                        {
                            if (type != IpAddressManager.GameUser.Live)
                            {
                                InsertLevelData(levelData);
                            }
                        }));
                    }
                }
            }
        }
    }
}
