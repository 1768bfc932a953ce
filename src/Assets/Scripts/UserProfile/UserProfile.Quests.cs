/*
 * Keeps quest progress in step with the quest XML document, loads cage-mode level records from
 * their own XML document, and in debug builds can add unlocked-level records. LoadQuestDetails
 * rebuilds the static quest list from XML, and on the first quest launch it derives statuses from
 * LastUnlokedLevel and writes them back. questDetails_completed_count changes one quest's counter
 * in memory, then UpdateQuestCount copies it into the XML and commits. UpdateQuestDetails writes
 * counts and single rewards back in one commit. The list is indexed by position, while the XML is
 * matched by its Id attribute, so callers must keep the two lined up.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;

public partial class UserProfile : MonoBehaviour
{
    #region FAKE LEVEL
    /// <summary>
    /// Runs only in debug builds. It counts levels already opened, caps both that count and the
    /// target count at TotalLevels, and adds a level record for each level between them. It returns
    /// 0 on every path.
    /// </summary>
    private int UnlockTemporaryLevels()
    {
        if (Debug.isDebugBuild)
        {
            UnlockTemporaryLevelCount = 0;
            List<XElement> levelElements = xdoc_levelData.Root.Descendants("level").ToList();
            // Counts level elements whose Status parses to 1. For example, 5 such elements with
            // TotalLevels 3 are capped to 3 on the next line.
            var openedLevelCount = levelElements.Where(o => o.Attribute("Status").Value.TryParseInt() == 1).Count();
            openedLevelCount = openedLevelCount >= TotalLevels ? TotalLevels : openedLevelCount;

            UnlockTemporaryLevelCount = UnlockTemporaryLevelCount >= TotalLevels ? TotalLevels : UnlockTemporaryLevelCount;
            if (UnlockTemporaryLevelCount != 0 && openedLevelCount < UnlockTemporaryLevelCount)
            {
                // Starts just past the opened levels. With 3 opened and a target of 6, it adds
                // levels 4, 5 and 6 and then makes 6 the last unlocked level.
                for (int i = openedLevelCount + 1; i <= UnlockTemporaryLevelCount; i++)
                {
                    // Each new record carries the user's ids and the current coin and gem
                    // balances.
                    LevelData data = new LevelData { EpisodeNumber = GetEpisodeNumberFromLevelNumber(i, false), Unique_Id = uniqueId, FB_Id = Singleton<FacebookManager>.Instance.MeId, LevelNo = i, TotalCoins = CurrencyBalance, TotalGems = GemsBalance };
                    AddNewDataToXML(data, true);
                }
                SetLastUnlokedLevel(UnlockTemporaryLevelCount);
            }
        }
        return 0;
    }
    #endregion

    #region QUEST
    public static List<QuestData> QuestDetails { get { return _questDetails; } }
    /// <summary>
    /// The id is a list index into QuestDetails, and _name picks how the counter is computed. The
    /// default branch adds one per call, so calling it twice counts the same event twice.
    /// </summary>
    public void questDetails_completed_count(int id, string _name = "")
    {
        if (Constants.showQuest == true)
        {
            int LastEpisode = GetEpisodeNumberFromLevelNumber(LastUnlokedLevel);
            if (_name == "LastUnlokedLevel")
            {
                QuestDetails[id].completed_Count = LastUnlokedLevel;
            }
            else if (_name == "EpisodeNumber")
            {
                // Finds the record for the last unlocked level so its score can show whether the
                // final episode is finished.
                LevelData data = instance.GetLevelData(LastUnlokedLevel, false);
                // The last episode counts as done only at the final level with a positive score.
                // Otherwise it is still in progress, so LastEpisode 4 gives 3.
                if (LastUnlokedLevel == TotalLevels && data.LevelScore > 0)
                {
                    QuestDetails[id].completed_Count = LastEpisode;
                }
                else
                {
                    QuestDetails[id].completed_Count = LastEpisode - 1;
                }
            }
            else
            {
                // Increments only once the player has reached the quest's episode.
                if (QuestDetails[id].episodeNo <= LastEpisode)
                {
                    QuestDetails[id].completed_Count++;
                }
            }
            // Persists the new count whichever branch ran.
            UpdateQuestCount(id, QuestDetails[id].completed_Count);
        }
    }
    /// <summary>
    /// Replaces the whole list on each call, so earlier in-memory changes that were not written to
    /// XML are lost.
    /// </summary>
    public void LoadQuestDetails()
    {
        _questDetails = null;
        _questDetails = new List<QuestData>();
        List<XElement> questdetails = xdoc_QuestDetails.Root.Descendants("Quest").ToList();
        // The flag is read once before the loop, so every quest in this pass follows the same
        // first-launch decision. It is set to 1 only after the loop.
        bool firstQuestLaunch = PlayerPrefs.GetInt("QuestLaunchCount", 0) == 0;
        foreach (XElement quest in questdetails)
        {
            int id = quest.Attribute("Id").Value.TryParseInt();
            // Elements whose Id parses to 0 are skipped and get no list entry.
            if (id != 0)
            {
                List<RewardDetails> rewardDataList = new List<RewardDetails>();

                QuestData questData = new QuestData { id = id, completed_Count = quest.Attribute("Completed_Count").Value.TryParseInt(),count = quest.Attribute("Count").Value.TryParseInt(), episodeNo = quest.Attribute("EpisodeNo").Value.TryParseInt() }; ;
                // A Status string that does not name a QuestStatus member becomes Deactive.
                if (Enum.IsDefined(typeof(QuestStatus), quest.Attribute("Status").Value))
                {
                    questData.status = (QuestStatus)Enum.Parse(typeof(QuestStatus), quest.Attribute("Status").Value);
                }
                else
                {
                    questData.status = QuestStatus.Deactive;
                }

                //NOTE: We are making changes on the xml file at first launch only! second time onwords we are reading from the xml file.
                if (firstQuestLaunch)
                {
                    // The thresholds are checked from the highest down. With LastUnlokedLevel 100,
                    // the 80 branch runs, so ids 1 to 6 become Finished, ids 7 to 9 become Active,
                    // and other ids keep their XML status. Above 160, ids 13 and up fall into the
                    // 120 branch and are left unchanged.
                    if(LastUnlokedLevel > 160 && questData.id < 13)
                    {
                        questData.status = (QuestStatus)QuestStatus.Finished;
                    }
                    else if (LastUnlokedLevel > 120)
                    {
                        if (questData.id < 10)
                        {
                            questData.status = (QuestStatus)QuestStatus.Finished;
                        }
                        else if(questData.id < 13)
                        {
                            questData.status = (QuestStatus)QuestStatus.Active;
                        }
                    }
                    else if (LastUnlokedLevel > 80)
                    {
                        if (questData.id < 7)
                        {
                            questData.status = (QuestStatus)QuestStatus.Finished;
                        }
                        else if (questData.id < 10)
                        {
                            questData.status = (QuestStatus)QuestStatus.Active;
                        }
                    }
                    else if (LastUnlokedLevel > 40)
                    {
                        if (questData.id < 4)
                        {
                            questData.status = (QuestStatus)QuestStatus.Finished;
                        }
                        else if (questData.id < 7)
                        {
                            questData.status = (QuestStatus)QuestStatus.Active;
                        }
                    }
                    // Writes the status back even when it did not change. Each call commits the
                    // XML, so this commits once per quest.
                    UserProfile.instance.UpdateQuestStatus(questData.id, questData.status.ToString());
                }


                // A quest with no child elements leaves rewardData unassigned.
                if (quest.HasElements)
                {
                    foreach (XElement reward in quest.Elements("Reward"))
                    {
                        string rewardType = reward.Attribute("rewardtype").Value;
                        int value = reward.Attribute("rewardvalue").Value.TryParseInt(1);
                        RewardDetails rewardData = new RewardDetails();
                        if (Enum.IsDefined(typeof(GameRewardType), rewardType))
                        {
                            rewardData.Id = (GameRewardType)Enum.Parse(typeof(GameRewardType), rewardType);
                        }
                        else
                        {
                            // An unknown rewardtype becomes Bomb rather than failing.
                            rewardData.Id = GameRewardType.Bomb;
                        }
                        rewardData.Value = value;
                        rewardDataList.Add(rewardData);
                    }
                    questData.rewardData = rewardDataList;
                }

                _questDetails.Add(questData);
            }
        }
        if (firstQuestLaunch)
        {
            PlayerPrefs.SetInt("QuestLaunchCount", 1);
        }
    }
    /// <summary>
    /// Writes the in-memory Count back to the XML element whose Id equals the quest's id, then
    /// commits once for all quests.
    /// </summary>
    public void UpdateQuestDetails()
    {
        foreach (QuestData data in QuestDetails)
        {
            var questXML = xdoc_QuestDetails.Root.Descendants("Quest").Where(o => o.Attribute("Id").Value.TryParseInt() == data.id).FirstOrDefault();
            if (questXML != null)
            {
                questXML.Attribute("Count").Value = data.count.ToString();
                // A reward is written back only when the quest has exactly one. Then the first
                // Reward element is overwritten.
                if (data.rewardData.Count == 1)
                {
                    foreach (RewardDetails reD in data.rewardData)
                    {
                        var rewardXML = questXML.Descendants("Reward").FirstOrDefault();
                        rewardXML.Attribute("rewardtype").Value = reD.Id.ToString();
                        rewardXML.Attribute("rewardvalue").Value = reD.Value.ToString();
                    }
                }
            }
        }
        CommitQuestDetailsXML();
    }
    /// <summary>
    /// Matches the XML element with Id questId + 1 to list index questId, so index 0 updates Id 1.
    /// The value written comes from QuestDetails, not from the count argument.
    /// </summary>
    public void UpdateQuestCount(int questId, int count)
    {
        var questXML = xdoc_QuestDetails.Root.Descendants("Quest").Where(o => o.Attribute("Id").Value.TryParseInt() == questId + 1).FirstOrDefault();
        if (questXML != null)
        {
            questXML.Attribute("Completed_Count").Value = QuestDetails[questId].completed_Count.ToString();
            CommitQuestDetailsXML();
        }
    }
    /// <summary>
    /// Unlike UpdateQuestCount, this matches the Id directly with no offset, and it commits on
    /// every call.
    /// </summary>
    public void UpdateQuestStatus(int questId, string status)
    {
        var questXML = xdoc_QuestDetails.Root.Descendants("Quest").Where(o => o.Attribute("Id").Value.TryParseInt() == (questId)).FirstOrDefault();
        if (questXML != null)
        {
            questXML.Attribute("Status").Value = status;
            CommitQuestDetailsXML();
        }
    }
    #endregion

    #region CageModeLevelData
    /// <summary>
    /// Rebuilds the cage-mode list from XML and skips levels whose StartingDate is "NA".
    /// </summary>
    public void LoadCageModeLevelData()
    {
        _CageModeLevelDetails = null;
        _CageModeLevelDetails = new List<CageModeLevelData>();
        List<XElement> leveldetails = xdoc_CageModeLevelData.Root.Descendants("level").ToList();
        foreach (XElement item in leveldetails)
        {
            var startDate = item.Attribute("StartingDate").Value;
            if (startDate != "NA")
            {
                // Numeric attributes are parsed with TryParseInt, and the power and time fields
                // stay as strings. Every named attribute must be present, because Attribute
                // returns null when one is missing and reading .Value then throws.
                CageModeLevelData data = new CageModeLevelData()
                {
                    StartingDate = item.Attribute("StartingDate").Value,
                    Unique_Id = item.Attribute("Unique_Id").Value,
                    LevelNo = item.Attribute("LevelNo").Value.TryParseInt(),
                    LevelScore = item.Attribute("LevelScore").Value.TryParseInt(),
                    RemainingMoves = item.Attribute("RemainingMoves").Value.TryParseInt(),
                    RemainingObjectives = item.Attribute("RemainingObjectives").Value,
                    StartSession = item.Attribute("StartSession").Value.TryParseInt(),
                    EndSession = item.Attribute("EndSession").Value.TryParseInt(),
                    TotalSpentCoin = item.Attribute("TotalSpentCoin").Value.TryParseInt(),
                    TotalSpentGems = item.Attribute("TotalSpentGems").Value.TryParseInt(),
                    BoostPowerUsed = item.Attribute("BoostPowerUsed").Value.TryParseInt(),
                    InGamePowerUsed = item.Attribute("InGamePowerUsed").Value.TryParseInt(),
                    PayingUser = item.Attribute("PayingUser").Value.TryParseInt(),
                    StartTime = item.Attribute("StartTime").Value,
                    CompTime = item.Attribute("CompTime").Value,
                    TotalRescueCount = item.Attribute("TotalRescueCount").Value.TryParseInt(),
                    TotalMultiRescueCount = item.Attribute("TotalMultiRescueCount").Value.TryParseInt(),
                    HammerPower = item.Attribute("HammerPower").Value,
                    SwapPower = item.Attribute("SwapPower").Value,
                    VerticleStripe = item.Attribute("VerticleStripe").Value,
                    HorizontalStripe = item.Attribute("HorizontalStripe").Value,
                    RainbowPower = item.Attribute("RainbowPower").Value,
                    BombPower = item.Attribute("BombPower").Value,
                    OnFirePower = item.Attribute("OnFirePower").Value,
                    MovesPlusPower = item.Attribute("MovesPlusPower").Value,
                    TotalCoins = item.Attribute("TotalCoins").Value.TryParseInt(),
                    TotalGems = item.Attribute("TotalGems").Value.TryParseInt()
                };
                // Entries are added in document order.
                _CageModeLevelDetails.Add(data);
            }
        }
    }
    #endregion
}
