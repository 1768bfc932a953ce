/*
 * Pushes single-level results to a DynamoDB table and merges the player's server level records
 * with the local ones after a sync. UpdateUserLevelData loads the stored row for one user and
 * level, then either hands new data to InsertLevelData or overwrites the row with the new values.
 * CompareServerLevels reads lstUserLocalLevelsData and lstUserServerLevelsData, which it expects
 * to be filled before it runs. It decides level by level which side wins, applies server winners
 * locally, uploads local winners, and recomputes the last unlocked level and related PlayerPrefs.
 * It then calls SyncCompleted, which clears the sync flags and runs the post-sync refreshes,
 * analytics identifiers and profile updates in a fixed order.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DG.Tweening;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Amazon.DynamoDBv2.Model;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System.Linq;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    #region Get UserLevel Info from DataBase

    /// <summary>
    /// Saves one level's result to the server. Any check that fails before the load ends the call
    /// quietly, except the two retry paths, which call this method again with the same argument.
    /// </summary>
    public void UpdateUserLevelData(LevelData updatedLevelData)
    {

        // With cloud sync switched off, the whole method does nothing.
        if (Constants.AWSSync)
        {


            // NGO users never write here. The else branch below re-runs the local-user check and
            // retries only if that check reports another user type.
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.NGO)
            {


                // Either a Facebook login or an available connection is enough to try the write.
                if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
                {


                    // The table key needs the unique id. Without it the id is fetched first, and
                    // the method retries only on success; a failed fetch drops the update.
                    if (!String.IsNullOrEmpty(UserProfile.uniqueId))
                    {


                        LevelData newLevelData = new LevelData();

                        // Loads the stored record keyed by the unique id and this level number;
                        // the callback runs when the load finishes, not inline.
                        Context.LoadAsync<LevelData>(
                            UserProfile.uniqueId, updatedLevelData.LevelNo,
                            delegate(AmazonDynamoDBResult<LevelData> result)
                            {

                                // A failed load writes nothing and at most logs the error, so the
                                // update is lost for this call.
                                if (result.Exception == null)
                                {

                                    newLevelData = result.Result;

                                    // With no stored row, the new data goes to InsertLevelData
                                    // unchanged. The field copy below runs only when a row already
                                    // exists.
                                    if (newLevelData == null)
                                    {
                                        /* No level Data found, insert it */
                                        InsertLevelData(updatedLevelData);
                                    }
                                    else
                                    {

                                        // Each field of the loaded row is overwritten from the
                                        // argument, so the saved row reflects this play, not a
                                        // merge of old and new values.
                                        newLevelData.LevelScore = updatedLevelData.LevelScore;
                                        newLevelData.LevelStar = updatedLevelData.LevelStar;
                                        // Empty time strings are stored as "0" rather than left
                                        // empty.
                                        newLevelData.StartTime = String.IsNullOrEmpty(updatedLevelData.StartTime) ? "0" : updatedLevelData.StartTime;
                                        newLevelData.CompTime = String.IsNullOrEmpty(updatedLevelData.CompTime) ? "0" : updatedLevelData.CompTime;
                                        // Empty objective text and level type are stored as "NA",
                                        // for the same reason.
                                        newLevelData.RemainingObjectives = String.IsNullOrEmpty(updatedLevelData.RemainingObjectives) ? "NA" : updatedLevelData.RemainingObjectives;
                                        newLevelData.E_AverageRemainingObj = updatedLevelData.E_AverageRemainingObj;
                                        newLevelData.EM_AverageRemainingObj = updatedLevelData.EM_AverageRemainingObj;
                                        newLevelData.M_AverageRemainingObj = updatedLevelData.M_AverageRemainingObj;
                                        newLevelData.MP_AverageRemainingObj = updatedLevelData.MP_AverageRemainingObj;
                                        newLevelData.H_AverageRemainingObj = updatedLevelData.H_AverageRemainingObj;
                                        newLevelData.LevelType = String.IsNullOrEmpty(updatedLevelData.LevelType) ? "NA" : updatedLevelData.LevelType;
                                        // -------------------new params------------------------- >>
                                        newLevelData.RemainingMoves = updatedLevelData.RemainingMoves;
                                        newLevelData.EasyLevelRetry = updatedLevelData.EasyLevelRetry;
                                        newLevelData.StartSession = updatedLevelData.StartSession;
                                        newLevelData.EndSession = updatedLevelData.EndSession;
                                        newLevelData.DiagonalStripesCreated = updatedLevelData.DiagonalStripesCreated;
                                        newLevelData.PowerCombinationsWithoutRainbow = updatedLevelData.PowerCombinationsWithoutRainbow;
                                        newLevelData.PowerCombinationsWithRainbow = updatedLevelData.PowerCombinationsWithRainbow;
                                        newLevelData.PowersCreated = updatedLevelData.PowersCreated;
                                        newLevelData.RainbowTapCounts = updatedLevelData.RainbowTapCounts;
                                        newLevelData.TapBlasts = updatedLevelData.TapBlasts;

                                        newLevelData.MovesLessThanIdeal = updatedLevelData.MovesLessThanIdeal;
                                        newLevelData.TotalSpentCoin = updatedLevelData.TotalSpentCoin;
                                        newLevelData.TotalSpentGems = updatedLevelData.TotalSpentGems;
                                        newLevelData.BoostPowerUsed = updatedLevelData.BoostPowerUsed;
                                        newLevelData.InGamePowerUsed = updatedLevelData.InGamePowerUsed;
                                        newLevelData.TotalRescueCount = updatedLevelData.TotalRescueCount;
                                        newLevelData.TotalMultiRescueCount = updatedLevelData.TotalMultiRescueCount;
                                        newLevelData.MaxRescueCount = updatedLevelData.MaxRescueCount;


                                        //new level type
                                        newLevelData.HardLevelRetry = updatedLevelData.HardLevelRetry;
                                        newLevelData.SpecialLevelRetry = updatedLevelData.SpecialLevelRetry;
                                        newLevelData.MediumLevelRetry = updatedLevelData.MediumLevelRetry;
                                        newLevelData.MediumPlusLevelRetry = updatedLevelData.MediumPlusLevelRetry;
                                        newLevelData.EasyMediumLevelRetry = updatedLevelData.EasyMediumLevelRetry;
                                        newLevelData.TotalLevelRetry = updatedLevelData.TotalLevelRetry;

                                        // TwoRainbowCombined
                                        newLevelData.TwoRainbowCombined = updatedLevelData.TwoRainbowCombined;

                                        // ObjectiveType
                                        newLevelData.ObjectiveType = updatedLevelData.ObjectiveType;

                                        // CoinRewards
                                        newLevelData.CoinRewards = updatedLevelData.CoinRewards;

                                        newLevelData.HammerPower = updatedLevelData.HammerPower;
                                        newLevelData.SwapPower = updatedLevelData.SwapPower;
                                        newLevelData.VerticleStripe = updatedLevelData.VerticleStripe;
                                        newLevelData.HorizontalStripe = updatedLevelData.HorizontalStripe;
                                        newLevelData.RainbowPower = updatedLevelData.RainbowPower;
                                        newLevelData.BombPower = updatedLevelData.BombPower;
                                        newLevelData.OnFirePower = updatedLevelData.OnFirePower;
                                        newLevelData.MovesPlusPower = updatedLevelData.MovesPlusPower;

                                        // LifeRefillCoins
                                        newLevelData.LifeRefillCoins = updatedLevelData.LifeRefillCoins;
                                        // Coin and gem totals come from the current profile
                                        // balances, not from the argument.
                                        newLevelData.TotalCoins = UserProfile.CurrencyBalance;
                                        newLevelData.TotalGems = UserProfile.GemsBalance;

                                        newLevelData.PurchaseCount = updatedLevelData.PurchaseCount;
                                        newLevelData.ShopOpenCount = updatedLevelData.ShopOpenCount;

                                        newLevelData.DifficultyBy = updatedLevelData.DifficultyBy;

                                        // Server time rather than device time stamps the row, once
                                        // as a date and once as a date-time. The quoted colons
                                        // keep ':' as the separator whatever the current culture's
                                        // time separator is.
                                        newLevelData.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                                        newLevelData.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                                        newLevelData.UserType = UserProfile.instance.currentUserType.ToString();
                                        newLevelData.LevelSequence = UserProfile.GetLevelSequence();

                                        // Saves the modified row; the result is only checked for
                                        // an error to log.
                                        Context.SaveAsync<LevelData>(newLevelData, delegate(AmazonDynamoDBResult res)
                                        {
                                            if (res.Exception != null)
                                            {
                                                // Errors are logged only for non-Live user types, so
                                                // production failures pass silently.
                                                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                                {
                                                    DebugLogs("UpdateUserLevelData SaveAsync", res.Exception.Message);
                                                }
                                            }
                                        });
                                    }

                                }
                                else
                                {
                                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                    {
                                        DebugLogs("UpdateUserLevelData LoadAsync", result.Exception.Message);

                                    }
                                }
                            }
                        );

                    }
                    else
                    {
                        // Retries the whole update after the id fetch; only RequestStatus.Success
                        // triggers the retry.
                        FetchUserCognitoId(delegate(RequestStatus obj)
                        {
                            if (obj == RequestStatus.Success)
                            {
                                UpdateUserLevelData(updatedLevelData);
                            }
                        });
                    }
                }
            }
            else
            {
                // Runs the local-user check as a coroutine on this manager; the retry happens
                // inside its callback.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser(delegate(IpAddressManager.GameUser obj)
                {

                    if (obj != IpAddressManager.GameUser.NGO)
                    {
                        UpdateUserLevelData(updatedLevelData);
                    }


                }));

            }

        }
    }


    #endregion

    #region Compare User Level List

    /// <summary>
    /// Merges server and local level records. lstLevelNoUpdate collects levels whose server copy
    /// (or a rebuilt copy) must be applied locally, and lstLevelNoTemp collects levels to upload.
    /// lstLevelNoTemp starts as every local level number and loses each level whose server copy is
    /// at least as good.
    /// </summary>
    public void CompareServerLevels()
    {

        // Set only in the branch for levels missing locally, where it keeps a rebuilt zero-score
        // level in the upload list.
        bool isOnlyPrefsUpdated = false;

        // Both inputs are copied and sorted by level number, so the source lists are not reordered
        // here.
        List<LevelData> lstCombinedLevelData = lstUserLocalLevelsData.OrderBy(f => f.LevelNo).ToList();
        List<LevelData> lstFetchedServerData = lstUserServerLevelsData.OrderBy(f => f.LevelNo).ToList();

        // The highest local level before the merge is kept in lastUnlockedBeforeSync.
        // SyncCompleted compares it with the new value, and an empty local list leaves the
        // previous value in place.
        if (UserProfile.LevelDetails.Count > 0)
        {
            lastUnlockedBeforeSync = UserProfile.LevelDetails.Max(o => o.LevelNo);
        }

        List<int> lstLevelNoUpdate = new List<int>();
        List<int> lstLevelNoTemp = new List<int>();

        for (int i = 0; i < lstCombinedLevelData.Count; i++)
        {
            lstLevelNoTemp.Add(lstCombinedLevelData[i].LevelNo);
        }

        // Fills gaps only when the server has fewer records than the last unlocked level. With
        // last unlocked 10 and server levels 1 to 7, placeholders with no score set are added for
        // 8, 9 and 10.
        if (lstFetchedServerData.Count < UserProfile.LastUnlokedLevel)
        {
            for (int i = 1; i <= UserProfile.LastUnlokedLevel; i++)
            {
                // Looks each level number up by value, so a placeholder is added only for numbers
                // that have no record at all.
                int indexValue = lstFetchedServerData.FindIndex(f => f.LevelNo == i);
                if (indexValue < 0)
                {
                    LevelData localLevelData = new LevelData
                    {
                        EpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(i),
                        Unique_Id = UserProfile.uniqueId,
                        FB_Id = Singleton<FacebookManager>.Instance.MeId,
                        LevelNo = i,
                        TotalCoins = UserProfile.CurrencyBalance,
                        TotalGems = UserProfile.GemsBalance
                    };

                    lstFetchedServerData.Add(localLevelData);
                }
            }
        }

        // Each server record falls into one of three cases: it also exists locally, it is missing
        // locally but not above the last unlocked level, or it lies beyond the last unlocked
        // level.
        for (int i = 0; i < lstFetchedServerData.Count; i++)
        {

            // Searches the combined list, which also holds entries appended earlier in this loop.
            int lstIndex = lstCombinedLevelData.FindIndex(f => f.LevelNo == lstFetchedServerData[i].LevelNo);
            if (lstIndex > -1)
            {
                // A higher server score replaces the local record, is applied locally and is
                // dropped from the upload list. A lower server score leaves the local record in
                // the upload list.
                if (lstFetchedServerData[i].LevelScore > lstCombinedLevelData[lstIndex].LevelScore)
                {
                    lstLevelNoUpdate.Add(lstFetchedServerData[i].LevelNo);
                    lstCombinedLevelData[lstIndex] = lstFetchedServerData[i];
                    int index = lstLevelNoTemp.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
                    if (index > -1)
                    {
                        lstLevelNoTemp.RemoveAt(index);
                    }
                }
                else if (lstFetchedServerData[i].LevelScore == lstCombinedLevelData[lstIndex].LevelScore)
                {

                    // Equal positive scores mean both sides agree, so nothing is uploaded for that
                    // level.
                    if (lstFetchedServerData[i].LevelScore > 0)
                    {
                        int index = lstLevelNoTemp.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
                        if (index > -1)
                        {
                            lstLevelNoTemp.RemoveAt(index);
                        }
                    }
                    else
                    {
                        // Equal zero scores are rebuilt only for levels strictly below the last
                        // unlocked level and within TotalLevels. The current level and
                        // out-of-range levels stay at zero.
                        if (lstFetchedServerData[i].LevelNo != UserProfile.LastUnlokedLevel && lstCombinedLevelData[lstIndex].LevelNo <= UserProfile.TotalLevels && lstCombinedLevelData[lstIndex].LevelNo < UserProfile.LastUnlokedLevel)
                        {
                            XDocument levelNoData = null;
                            // The level definition is a Resources text asset parsed as XML; a
                            // missing asset skips the rebuild for that level.
                            if (Resources.Load("Xmls/Levels/Level-"+ lstCombinedLevelData[lstIndex].LevelNo) != null)
                            {
                                levelNoData = XDocument.Parse(Resources.Load("Xmls/Levels/Level-"+ lstCombinedLevelData[lstIndex].LevelNo).ToString());
                            }
                            if (levelNoData != null)
                            {

                                // The Star element holds comma-separated thresholds. Index 0 is
                                // used as the lowest score, 1 as the two-star mark and 2 as the
                                // three-star mark.
                                int[] levelStarRate = (from s in ((XElement)levelNoData.Root).Element("Star").Value.Split(',')
                                    select s.TryParseInt()).ToArray();
                                // Recompute the score and stars for levels that have 0 score and stars.
                                int levelStars = 1;
                                int updatedLevelScore = UnityEngine.Random.Range(levelStarRate[0], levelStarRate[2]);
                                // Levels 1 to 20 always get three stars. With thresholds
                                // 1000,2000,3000 the integer Random.Range gives a score from 3000
                                // to 8999, because its upper bound is exclusive.
                                if (lstFetchedServerData[i].LevelNo <= 20)
                                {
                                    levelStars = 3;
                                    updatedLevelScore = UnityEngine.Random.Range(levelStarRate[2], levelStarRate[2] * 3);
                                }
                                else
                                {
                                    // Later levels draw a float between the lowest threshold and
                                    // 1.5 times the top one, then truncate it. With 1000,2000,3000
                                    // the score is 1000 to 4500; 3200 gives three stars, 2500 two,
                                    // and 1500 one.
                                    updatedLevelScore = (int)UnityEngine.Random.Range(levelStarRate[0],
                                        levelStarRate[2] * 1.5f);
                                    if (updatedLevelScore >= levelStarRate[2])
                                    {
                                        levelStars = 3;
                                    }
                                    else if (updatedLevelScore >= levelStarRate[1])
                                    {
                                        levelStars = 2;
                                    }
                                }

                                // The rebuilt score is written to both copies, so the local copy
                                // and the server copy match.
                                lstCombinedLevelData[lstIndex].LevelStar = levelStars;
                                lstCombinedLevelData[lstIndex].LevelScore = updatedLevelScore;

                                lstFetchedServerData[i].LevelStar = levelStars;
                                lstFetchedServerData[i].LevelScore = updatedLevelScore;

                                // Recompute the objective type level, if level is completed.
                                bool[] levelObjectiveTypes = (from s in ((XElement)levelNoData.Root).Element("Objectives").Value.Split(',')
                                    select bool.Parse(s)).ToArray();
                                // The second flag of the comma-separated Objectives element picks
                                // "Jelly" or "Other"; only the server copy's type is set here.
                                if (levelObjectiveTypes[1])
                                {
                                    lstFetchedServerData[i].ObjectiveType = "Jelly";
                                }
                                else
                                {
                                    lstFetchedServerData[i].ObjectiveType = "Other";
                                }

                                // Marked for local update, and it stays in the upload list, so the
                                // rebuilt score is also sent to the server.
                                lstLevelNoUpdate.Add(lstFetchedServerData[i].LevelNo);
                            }
                        }


                    }

                }
            }


            else if (lstFetchedServerData[i].LevelNo <= UserProfile.LastUnlokedLevel)
            {
                // Reset for each record, so a flag from an earlier level cannot leak into this
                // one.
                isOnlyPrefsUpdated = false;

                // A zero-score record below the current level is rebuilt as above and then added
                // locally.
                if (lstFetchedServerData[i].LevelScore == 0 && lstFetchedServerData[i].LevelNo != UserProfile.LastUnlokedLevel)
                {
                    if (lstFetchedServerData[i].LevelNo <= UserProfile.TotalLevels)
                    {

                        // The rebuilt level must also be uploaded, so the removal step further
                        // down is skipped for it.
                        isOnlyPrefsUpdated = true;

                        XDocument levelNoData = null;
                        if (Resources.Load("Xmls/Levels/Level-" + lstFetchedServerData[i].LevelNo) != null)
                        {
                            levelNoData = XDocument.Parse(Resources.Load("Xmls/Levels/Level-" + lstFetchedServerData[i].LevelNo).ToString());
                        }
                        if (levelNoData != null)
                        {

                            // Same threshold parsing and score rules as the matching-record
                            // branch, with the same worked numbers.
                            int[] levelStarRate = (from s in ((XElement)levelNoData.Root).Element("Star").Value.Split(',')
                                select s.TryParseInt()).ToArray();
                            // Recompute the score and stars for levels that have 0 score and stars.
                            int levelStars = 1;
                            int updatedLevelScore = UnityEngine.Random.Range(levelStarRate[0], levelStarRate[1]);
                            if (lstFetchedServerData[i].LevelNo <= 20)
                            {
                                levelStars = 3;
                                updatedLevelScore = UnityEngine.Random.Range(levelStarRate[2], levelStarRate[2] * 3);
                            }
                            else
                            {
                                updatedLevelScore = (int)UnityEngine.Random.Range(levelStarRate[0],
                                    levelStarRate[2] * 1.5f);
                                if (updatedLevelScore >= levelStarRate[2])
                                {
                                    levelStars = 3;
                                }
                                else if (updatedLevelScore >= levelStarRate[1])
                                {
                                    levelStars = 2;
                                }
                            }


                            // Since LevelData is compared with null elsewhere here, it is a
                            // reference type. This variable is the same object as the server
                            // entry, so the ObjectiveType set just below also lands in the
                            // combined list.
                            LevelData newlevelData = lstFetchedServerData[i];
                            newlevelData.LevelScore = updatedLevelScore;
                            newlevelData.LevelStar = levelStars;

                            // Recompute the objective type level, if level is completed.
                            bool[] levelObjectiveTypes = (from s in ((XElement)levelNoData.Root).Element("Objectives").Value.Split(',')
                                select bool.Parse(s)).ToArray();
                            if (levelObjectiveTypes[1])
                            {
                                lstFetchedServerData[i].ObjectiveType = "Jelly";
                            }
                            else
                            {
                                lstFetchedServerData[i].ObjectiveType = "Other";
                            }

                            // Added both locally and to the upload list, because the rebuilt score
                            // exists only on this device.
                            lstCombinedLevelData.Add(newlevelData);
                            lstLevelNoTemp.Add(lstFetchedServerData[i].LevelNo);
                        }
                    }
                }
                else if (lstFetchedServerData[i].LevelNo != UserProfile.LastUnlokedLevel)
                {
                    // A scored server record for a lower level is copied locally as is.
                    lstCombinedLevelData.Add(lstFetchedServerData[i]);
                }
                else
                {
                    // The current level is copied locally and kept in the upload list, with no
                    // duplicate number added.
                    lstCombinedLevelData.Add(lstFetchedServerData[i]);
                    int tempIndex = lstLevelNoTemp.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
                    if (tempIndex < 0)
                    {
                        lstLevelNoTemp.Add(lstFetchedServerData[i].LevelNo);
                    }
                }

                // Every record in this branch is applied locally, whichever sub-case ran.
                lstLevelNoUpdate.Add(lstFetchedServerData[i].LevelNo);


                // Plain server copies need no upload. Rebuilt levels and the current level keep
                // their upload entries.
                if (!isOnlyPrefsUpdated && lstFetchedServerData[i].LevelNo != UserProfile.LastUnlokedLevel)
                {
                    int index = lstLevelNoTemp.FindIndex(f => f == lstFetchedServerData[i].LevelNo);
                    if (index > -1)
                    {
                        lstLevelNoTemp.RemoveAt(index);
                    }
                }


            }
            else
            {
                // Levels beyond the last unlocked level that exist only on the server are taken as
                // they are.
                lstLevelNoUpdate.Add(lstFetchedServerData[i].LevelNo);
                lstCombinedLevelData.Add(lstFetchedServerData[i]);
            }

        }


        // Both lists are re-sorted because appends during the loop left them out of level order.
        lstLevelNoUpdate = lstLevelNoUpdate.OrderBy(f => f).ToList();
        lstCombinedLevelData = lstCombinedLevelData.OrderBy(f => f.LevelNo).ToList();



        // Applies the chosen records locally before the XML save, so the save writes the merged
        // state.
        Singleton<GameDataManager>.Instance.Update_Level_Data(lstLevelNoUpdate, lstCombinedLevelData);



        // The merged level data is written to the level XML here; the unlock values below are
        // derived after this save.
        UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.LevelXml);

        // Finally create the new bean for the next unlocked level
        // check if the last unlocked level is last level, also is completed
        LevelData lastLevelData = UserProfile.instance.GetLevelData(UserProfile.LevelDetails.Count, false);
        // Applies only when the last unlocked level is also the last local entry and has a score
        // above zero. For last unlocked 12, the call below receives 13.
        if (UserProfile.LastUnlokedLevel == UserProfile.LevelDetails.Count && lastLevelData.LevelScore > 0)
        {
            int tempIndex = lstLevelNoTemp.FindIndex(f => f == lastLevelData.LevelNo);
            if (tempIndex < 0)
            {
                lstLevelNoTemp.Add(lastLevelData.LevelNo);
            }
            tempIndex = lstCombinedLevelData.FindIndex(f => f.LevelNo == lastLevelData.LevelNo);
            if (tempIndex < 0)
            {
                lstCombinedLevelData.Add(lastLevelData);
            }
            UserProfile.instance.CreatenodeWithDefaultValue(UserProfile.LastUnlokedLevel + 1);
        }

        // Update the data on server.
        if (lstLevelNoTemp.Count > 0)
        {
            // Uploads only when at least one level number is left; the helper starts from the
            // first entry.
            UploadUserLevelData(lstLevelNoTemp, lstCombinedLevelData);
        }



        // Update the max value for the level achieved
        int levelMax = UserProfile.LevelDetails.Max(o => o.LevelNo);
        // Clamps the unlocked level to the game's level count; with TotalLevels 500 a maximum of
        // 501 becomes 500.
        levelMax = (levelMax >= UserProfile.TotalLevels) ? UserProfile.TotalLevels : levelMax;

        UserProfile.SetLastUnlokedLevel(levelMax);

        // The unlocked episode is derived from the clamped level, not from the pre-sync value.
        PlayerPrefs.SetInt("unlockedEpisode", UserProfile.instance.GetEpisodeNumberFromLevelNumber(levelMax));

        UserProfile.instance.SetStoryBoardPrefs();

        // Episode reward prefs are written only when a reward string is present and is not "NA".
        // The account-change flag is passed along and is cleared only later, in SyncCompleted.
        if (!String.IsNullOrEmpty(EpisodeReward) && EpisodeReward != "NA")
        {
            UserProfile.instance.SetEpisodeRewardPrefs(UserProfile.LastUnlokedLevel, EpisodeReward, UserProfile.instance.GetEpisodeRewardStatus(), Singleton<FacebookManager>.Instance.isUserChanged, EpisodeTime);
        }

        // "0" counts as no episode start time.
        if (!string.IsNullOrEmpty(EpisodeTime) && EpisodeTime != "0")
        {
            UserProfile.instance.SetEpisodeStartTimePrefs(UserProfile.LastUnlokedLevel, EpisodeTime);
        }
        // The episode map is rebuilt only after an account change or when sync raised the unlocked
        // level above the pre-merge value.
        if (Singleton<FacebookManager>.Instance.isUserChanged || levelMax > lastUnlockedBeforeSync)
        {
            // Update the episode map if the user has changed his account or if the user has unlocked levels
            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeInHierarchy)
            {
                // The map is never rebuilt during gameplay, only when the episode screen is active
                // and no level is being played.
                if (GamePlayUI.instance == null || !GamePlayUI.instance.isGamePlay)
                {
                    // Resetting the episode number to 0 before restarting the StateManager
                    // coroutine by name makes the map state run from the start.
                    EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
                    EpisodeScreenManager.instance.RemoveRightPanel();
                    EpisodeScreenManager.instance.StartCoroutine("StateManager");
                }
            }
        }

        // Keeps the player's own entry in the playing-friends list in step with the new unlocked
        // level.
        int friendIndexValue = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == Singleton<FacebookManager>.Instance.MeId);
        if (friendIndexValue > -1)
        {
            Singleton<FacebookManager>.Instance.lstPlayingFriendsData[friendIndexValue].LastUnlockedLevel = UserProfile.LastUnlokedLevel;
        }

        // Any progress beyond level 1 marks the first story step as done.
        if (levelMax > 1)
        {
            PlayerPrefs.SetInt("StoryStep1Completed", 1);
        }

        // From here the local list is the same list object as UserProfile.LevelDetails, not a
        // copy.
        lstUserLocalLevelsData = UserProfile.LevelDetails;

        for (int i = 0; i < lstUserLocalLevelsData.Count; i++)
        {
            // Upserts one friends-score entry per local level, keyed by the player's Facebook id
            // and level number, so repeated syncs update entries instead of adding duplicates.
            int index = Singleton<FacebookManager>.Instance.lstFriendsLevelData.FindIndex(f => f.FB_Id == Singleton<FacebookManager>.Instance.MeId && f.LevelNo == lstUserLocalLevelsData[i].LevelNo);
            if (index == -1)
            {
                Singleton<FacebookManager>.Instance.lstFriendsLevelData.Add(new FriendsLevelData(Singleton<FacebookManager>.Instance.MeId, lstUserLocalLevelsData[i].LevelNo, lstUserLocalLevelsData[i].LevelScore, UserProfile.uniqueId));
            }
            else
            {
                Singleton<FacebookManager>.Instance.lstFriendsLevelData[index].FB_Id = Singleton<FacebookManager>.Instance.MeId;
                Singleton<FacebookManager>.Instance.lstFriendsLevelData[index].LevelNo = lstUserLocalLevelsData[i].LevelNo;
                Singleton<FacebookManager>.Instance.lstFriendsLevelData[index].LevelScore = lstUserLocalLevelsData[i].LevelScore;
                Singleton<FacebookManager>.Instance.lstFriendsLevelData[index].Unique_Id = UserProfile.uniqueId;
            }
        }

        PlayerPrefs.SetInt("NumberOfBrag", 1);

        // On an account change these power flags drop to 0. SyncCompleted, called at the end, sets
        // 12, 4 and 3 back to 1 by level thresholds.
        if (Singleton<FacebookManager>.Instance.isUserChanged)
        {
            PlayerPrefs.SetInt("Power_1_Status", 0);
            PlayerPrefs.SetInt("Power_2_Status", 0);
            PlayerPrefs.SetInt("Power_3_Status", 0);
            PlayerPrefs.SetInt("Power_4_Status", 0);
            PlayerPrefs.SetInt("Power_7_Status", 0);
            PlayerPrefs.SetInt("Power_9_Status", 0);
            PlayerPrefs.SetInt("Power_11_Status", 0);
            PlayerPrefs.SetInt("Power_12_Status", 0);
        }



        // The old list is emptied before it is replaced, so any other holder of that list also
        // sees it empty, and the next sync starts from a fresh list.
        lstUserServerLevelsData.Clear();
        lstUserServerLevelsData = null;
        lstUserServerLevelsData = new List<LevelData>();

        SyncCompleted();

    }

    /// <summary>
    /// Ends a sync. It runs only at the end of CompareServerLevels and is the only place here that
    /// clears isUserChanged, so every account-change check above must run before it.
    /// </summary>
    private void SyncCompleted()
    {

        if (Singleton<FacebookManager>.Instance.isUserChanged)
        {
            Singleton<FacebookManager>.Instance.isUserChanged = false;
            ResetOfferData();
        }

        // Clears the in-progress flag before the follow-up calls below, so code they trigger does
        // not see a sync as still running.
        isSyncInProgress = false;
        EnableSyncSuccessIcon();
        DisableCommonSync(false);
        isSyncBefore = true;

        // The brag level follows the post-sync unlocked level.
        PlayerPrefs.SetInt("BragLevel", UserProfile.LastUnlokedLevel);



        // At the final level, a scored record marks the game complete, and a missing record gets a
        // default node instead. An unscored existing record changes nothing; any other level
        // resets gameComplete to 0.
        if (UserProfile.LastUnlokedLevel == UserProfile.TotalLevels)
        {
            LevelData levelData = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel);
            if (levelData != null)
            {

                if (levelData.LevelScore > 0)
                {
                    PlayerPrefs.SetInt("gameComplete", UserProfile.TotalLevels);
                    PlayerPrefs.SetInt("LastLevelComplete_" + UserProfile.TotalLevels + string.Empty, 1);
                }
            }
            else
            {
                UserProfile.instance.CreatenodeWithDefaultValue(UserProfile.LastUnlokedLevel);
            }
        }
        else
        {
            PlayerPrefs.SetInt("gameComplete", 0);
        }

        // Power unlocks depend only on the unlocked level. With level 40, Power_12 and Power_4 are
        // set to 1 and Power_3 is left unchanged.
        if (UserProfile.LastUnlokedLevel > 25)
        {
            PlayerPrefs.SetInt("Power_12_Status", 1);
        }
        if (UserProfile.LastUnlokedLevel > 50)
        {
            PlayerPrefs.SetInt("Power_3_Status", 1);
        }
        if (UserProfile.LastUnlokedLevel > 36)
        {
            PlayerPrefs.SetInt("Power_4_Status", 1);
        }


        // The follow-up calls from here on run in this order on every completed sync.
        CheckIfNewLevelExists();

        Singleton<DayManager_DailyBonus>.Instance.OnEnableStuff();

        // In-app history is fetched only when the profile reports at least one purchase.
        if (UserProfile.GetTotalInAppCount() > 0)
        {
            GetCurrentUserInapp();
        }

        // The unique id is logged only for non-Live user types.
        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
        {
            DebugLogs("UId: ", UserProfile.uniqueId);
        }

        /* Update user's type in XML */
        UserProfile.instance.UpdateCurrentUserType();

        GetUserSessionsData();

        // The unique id goes to the analytics and attribution SDKs only when the age flag is set.
        if (Constants.isAgeAbove13)
        {
            Singleton<FlurryController>.Instance.LogFlurryUserID(UserProfile.uniqueId);
            Singleton<GameAnalyticsController>.Instance.SetUserID(UserProfile.uniqueId);
            Singleton<FirebaseHandler>.Instance.Firebase_setUserId(UserProfile.uniqueId);
            Singleton<AppsFlyerManager>.Instance.SetCustomerId(UserProfile.uniqueId);
        }
        
        // Extra gems added during sync are pushed with a profile gold update.
        if(isExtraGemsAdded)
        {
            UpdateUserProfileGolds(false, null);            
        }

        Singleton<InAppDataManager>.Instance.CompletePendingTransaction();

        CalledFirstTime = false;

        UpdateAppsflyerPayingUsers();

        UserProfile.instance.CheckIfOtherGameInstalled(true);

        UpdateLastLevelDetails();

        UserProfile.instance.SetUserAvgData();

        // This should alsways be at the end of sync completion

        if (UserProfile.LastUnlokedLevel > lastUnlockedBeforeSync)
        {
            // The profile update runs only when sync raised the unlocked level above the value
            // captured before the merge.
            UpdateUserProfileData(false, null, false);
        }
        
    }

    // GAME ANALYTICS - User CustomDimension
    public void GA_InappUserType()
    {
        // An absent count reads as 0, which maps to "Non_Payers".
        int GetTotalInAppCount = PlayerPrefs.GetInt("TotalInAppCount", 0);

        // Count buckets are checked from the top down. 100 or more gives "BP_Whale", 60 gives
        // "MP_Shark", 11 gives "LP_Dolphin", and 10 gives "VLP_Star_Fish".
        if (GetTotalInAppCount >= 100) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(1,"BP_Whale"); }// Big Payer (Lifetime purchases >=100)
        else if (GetTotalInAppCount >= 50) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(1,"MP_Shark"); } // Medium Payer (Lifetime purchases >=50 AND <100)
        else if (GetTotalInAppCount >= 11) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(1,"LP_Dolphin"); } // Low Payer (Lifetime purchases >=11 AND <50)
        else if (GetTotalInAppCount >= 1) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(1,"VLP_Star_Fish"); } // Very Low Payer (Lifetime purchases >=1 AND <=10)
        else Singleton<GameAnalyticsController>.Instance.UserCustomDimension(1,"Non_Payers");

        // Spend dimension 3 is set only for users with at least one purchase.
        if (GetTotalInAppCount > 0)
        {
            // Reads the value attribute of TotalSpentAmount from the user XML, with 0.99f passed
            // as the parse fallback.
            float totalSpentAmount = ExtentionMenthods.TryParseFloat(UserProfile.instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").Value, 0.99f);
            // Strict greater-than checks in steps of 10, from the top down. 45.00 gives
            // "GT_39_99", and exactly 9.99 falls through to "LT_9_99".
            if (totalSpentAmount > 189.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_189_99"); }
            else if (totalSpentAmount > 179.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_179_99"); }
            else if (totalSpentAmount > 169.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_169_99"); }
            else if (totalSpentAmount > 159.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_159_99"); }
            else if (totalSpentAmount > 149.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_149_99"); }
            else if (totalSpentAmount > 139.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_139_99"); }
            else if (totalSpentAmount > 129.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_129_99"); }
            else if (totalSpentAmount > 119.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_119_99"); }
            else if (totalSpentAmount > 109.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_109_99"); }
            else if (totalSpentAmount > 99.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_99_99"); }
            else if (totalSpentAmount > 89.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_89_99"); }
            else if (totalSpentAmount > 79.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_79_99"); }
            else if (totalSpentAmount > 69.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_69_99"); }
            else if (totalSpentAmount > 59.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_59_99"); }
            else if (totalSpentAmount > 49.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_49_99"); }
            else if (totalSpentAmount > 39.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_39_99"); }
            else if (totalSpentAmount > 29.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_29_99"); }
            else if (totalSpentAmount > 19.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_19_99"); }
            else if (totalSpentAmount > 9.99f) { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "GT_9_99"); }
            else { Singleton<GameAnalyticsController>.Instance.UserCustomDimension(3, "LT_9_99"); }
        }
    }

    private void StartGame()
    {

    }

    #endregion

    #region Post Record To Database

    /// <summary>
    /// Upload entry point for CompareServerLevels. It takes the level numbers to send and the
    /// merged records to read them from.
    /// </summary>
    private void UploadUserLevelData(List<int> lstserverLevelNo, List<LevelData> lstLocalData)
    {
        // Always starts the helper at index 0.
        UploadUserLevelDataHelper(lstserverLevelNo, lstLocalData, 0);
    }

    #endregion

}
