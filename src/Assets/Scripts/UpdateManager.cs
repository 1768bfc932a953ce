/*
 * Keeps the list of episodes numbered after UserProfile.staticEpisodes in step with episode and
 * level XML files stored locally or fetched through DataBaseManager. CheckForNewEpisode stores the
 * announced level count per app version and starts a chain. StartNewEpisodeDownload parses local
 * episodes in order and requests the first missing one, the download callback parses it, and each
 * successful parse calls StartNewEpisodeDownload again from that episode. The downloadingXML and
 * callAfterDownloadDone flags let a new announcement wait for a download in flight. Parsing fills
 * the episode, reward, hint and frequency lists and extends UserProfile's level totals.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;

public class UpdateManager : Singleton<UpdateManager>
{
    [HideInInspector]
    public List<RuntimeEpisodeDetails> EpisodeDetails = new List<RuntimeEpisodeDetails>();

    [HideInInspector]
    public List<TipData> LevelHintDetails = new List<TipData>(); //used only level loading tip

    [HideInInspector]
    public List<EpisodeCompleteRewardData> RuntimeEpisodeRewardData = new List<EpisodeCompleteRewardData>();

    /// <summary>
    /// These three frequency lists are filled from each parsed episode's Frequencies element and
    /// hold only positive values, each once, gathered across all episodes.
    /// </summary>
    [HideInInspector]
    public List<int> rateusPopupFrequency = new List<int>();

    [HideInInspector]
    public List<int> rateusButtonFrequency = new List<int>();

    [HideInInspector]
    public List<int> FBLoginFrequency = new List<int>();

    [HideInInspector]
    public int NewEpisodeNumberToAdd;

    /// <summary>
    /// Set true when a download is requested and cleared in OnXmlDownloadComplete;
    /// CheckForNewEpisode reads it to defer instead of starting a second chain.
    /// </summary>
    bool downloadingXML;
    /// <summary>
    /// Set when CheckForNewEpisode arrives during a download; CheckAndCallDataParse clears it and
    /// reruns CheckForRuntimeEpisodes.
    /// </summary>
    bool callAfterDownloadDone;

    /// <summary>
    /// Holds the episode XML being parsed; each method that fills it sets it back to null
    /// afterwards.
    /// </summary>
    XDocument xdoc_EpisodeXML;

    string Episode_XML_Name = "Episode-";

    /// <summary>
    /// Template whose "###" GetEpisodeBucketName replaces with an episode number.
    /// </summary>
    string episodeBucketName = "runtime-episodes/episode-###-xmls";

    /// <summary>
    /// Level count per episode, used for file cleanup and for turning level totals into runtime
    /// episode counts.
    /// </summary>
    int TotalLevelInEpisode = 40;

    IEnumerator Start()
    {
        // Waits for MainScene to report the game loaded before any UserProfile value below is
        // read.
        yield return new WaitUntil(() => MainScene.isGameLoaded);
        DataBaseManager.OnEpisodeXMLDownloaded += OnXmlDownloadComplete;

        // On first launch there is no stored version, so nothing is deleted; later launches delete
        // only when the stored version differs from the current one.
        if (PlayerPrefs.HasKey("OldVersion"))
        {
            string lastVer = PlayerPrefs.GetString("OldVersion", UserProfile.instance.AppVersion);
            if (lastVer != UserProfile.instance.AppVersion)
            {
                int lastEpisodes = PlayerPrefs.GetInt("lastVersionStaticEpisodes", UserProfile.instance.staticEpisodes);
                DeleteOldFiles(lastEpisodes);
            }
        }
        // The current version and static episode count are saved on every launch so the next
        // launch compares against them.
        PlayerPrefs.SetString("OldVersion", UserProfile.instance.AppVersion);
        PlayerPrefs.SetInt("lastVersionStaticEpisodes", UserProfile.instance.staticEpisodes);

        AddEpisodeDataIfAvailable();
    }

    /// <summary>
    /// Removes the episode XML and six level-file variants per level for episodes from
    /// LastStaticEpisodes + 1 up to, but not including, the current static count. It runs only when
    /// the directory exists and the static count grew. For episode 3 with 40 levels, start = 81 and
    /// end = 120.
    /// </summary>
    void DeleteOldFiles(int LastStaticEpisodes)
    {
        if (XMLParser.DirectoryExists(XMLParser.PersistantDirectory.Episodelevels.ToString()) && UserProfile.instance.staticEpisodes > LastStaticEpisodes)
        {
            for (int i = LastStaticEpisodes + 1; i < UserProfile.instance.staticEpisodes; i++)
            {
                XMLParser.DeleteFile(Episode_XML_Name + i + ".xml", XMLParser.PersistantDirectory.Episodelevels.ToString());
                int start = ((i - 1) * TotalLevelInEpisode) + 1;
                int end = start + (TotalLevelInEpisode - 1);
                for (int j = start; j <= end; j++)
                {
                    XMLParser.DeleteFile("Level-" + j + ".xml", XMLParser.PersistantDirectory.Episodelevels.ToString());
                    XMLParser.DeleteFile("Level-" + j + "_EM.xml", XMLParser.PersistantDirectory.Episodelevels.ToString());
                    XMLParser.DeleteFile("Level-" + j + "_M.xml", XMLParser.PersistantDirectory.Episodelevels.ToString());
                    XMLParser.DeleteFile("Level-" + j + "_MP.xml", XMLParser.PersistantDirectory.Episodelevels.ToString());
                    XMLParser.DeleteFile("Level-" + j + "_H.xml", XMLParser.PersistantDirectory.Episodelevels.ToString());
                    XMLParser.DeleteFile("Level-" + j + "_SPL.xml", XMLParser.PersistantDirectory.Episodelevels.ToString());
                }
            }
        }
    }

    void AddEpisodeDataIfAvailable()
    {
        // The stored count is written by CheckForNewEpisode for this app version; 0 (never set) or
        // a value not above UserProfile.TotalLevels skips everything.
        int levelUpdated = PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0);

        if (levelUpdated > UserProfile.TotalLevels && PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0) != 0)
        {
            int NewLevelsToAdd = PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0);

            // Runtime episodes are the whole episodes beyond the static ones. With 10 static
            // episodes and 500 levels, 500 - 400 = 100 and 100 / 40 = 2, so episodes 11 and 12;
            // integer division drops the other 20 levels.
            int NewEpisodeLevels = NewLevelsToAdd - (UserProfile.instance.staticEpisodes * TotalLevelInEpisode);

            if (NewEpisodeLevels > 0)
                UserProfile.instance.RuntimeEpisodes = (NewEpisodeLevels / TotalLevelInEpisode);

            for (int i = UserProfile.instance.staticEpisodes + 1; i <= (UserProfile.instance.staticEpisodes + UserProfile.instance.RuntimeEpisodes); i++)
            {
                // Only episodes already flagged downloaded are parsed here, and nothing is
                // requested; an episode marked IsDone in EpisodeDetails is skipped.
                if (PlayerPrefs.GetInt("RuntimeEpisode_" + i + "_xmlDownloaded", 0) > 0)
                {
                    bool DownloadData = true;

                    if (EpisodeDetails != null && EpisodeDetails.Count > 0)
                    {
                        if (EpisodeDetails.Find(o => o.EpisodeNumber == i) != null)
                        {
                            if (EpisodeDetails.Find(o => o.EpisodeNumber == i).IsDone)
                            {
                                DownloadData = false;
                            }
                        }
                    }

                    if (DownloadData)
                    {
                        //parsing only
                        xdoc_EpisodeXML = UserProfile.instance.CheckIfLevelExists(Episode_XML_Name + i, XMLParser.PersistantDirectory.Episodelevels.ToString());

                        if (xdoc_EpisodeXML != null)
                        {
                            ParseXMLDataToList(xdoc_EpisodeXML, i);
                        }
                        xdoc_EpisodeXML = null;
                    }
                }
            }

        }
    }

    /// <summary>
    /// NewLevels of 0 or less is ignored. The stored count only rises, so a smaller announcement
    /// after a larger one keeps the larger value.
    /// </summary>
    public void CheckForNewEpisode(int NewLevels)
    {
        ShowLog("CheckForNewEpisode NewLevels " + NewLevels);

        if (NewLevels > 0)
        {
            if (PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0) < NewLevels)
            {
                PlayerPrefs.SetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, NewLevels);
            }

            // While a download is in flight, only the runtime episode count is refreshed and the
            // chain is left to resume later.
            if (downloadingXML)
            {
                //Call after current downloading is done 
                callAfterDownloadDone = true;

                int NewEpisodeLevels = NewLevels - (UserProfile.instance.staticEpisodes * TotalLevelInEpisode);

                if (NewEpisodeLevels > 0)
                    UserProfile.instance.RuntimeEpisodes = (NewEpisodeLevels / TotalLevelInEpisode);
            }
            else
            {
                CheckForRuntimeEpisodes();
            }
        }
    }

    /// <summary>
    /// Restarts the chain from the first episode after the static ones, but only when a level count
    /// is stored for this version.
    /// </summary>
    void CheckForRuntimeEpisodes()
    {
        ShowLog("CheckForRuntimeEpisodes NewLevelsToAdd " + PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0));

        if (PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0) != 0)
        {
            int NewLevelsToAdd = PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0);
            int NewEpisodeLevels = NewLevelsToAdd - (UserProfile.instance.staticEpisodes * TotalLevelInEpisode);
            if (NewEpisodeLevels > 0)
                UserProfile.instance.RuntimeEpisodes = (NewEpisodeLevels / TotalLevelInEpisode);

            StartNewEpisodeDownload(UserProfile.instance.staticEpisodes);
        }
    }

    /// <summary>
    /// Walks the episodes after LastAvailableEpisode in order. An episode never flagged downloaded,
    /// or flagged but missing its local file, triggers one request and ends the walk. An episode
    /// whose file is present is parsed, and a successful parse calls this method again from that
    /// episode.
    /// </summary>
    void StartNewEpisodeDownload(int LastAvailableEpisode)
    {
        ShowLog("StartNewEpisodeDownload LastAvailableEpisode " + LastAvailableEpisode);

        for (int i = LastAvailableEpisode + 1; i <= (UserProfile.instance.staticEpisodes + UserProfile.instance.RuntimeEpisodes); i++)
        {
            ShowLog("RuntimeEpisode__xmlDownloaded " + PlayerPrefs.GetInt("RuntimeEpisode_" + i + "_xmlDownloaded", 0));

            // A zero flag means this episode was never fully processed, so its episode XML is
            // requested from its bucket.
            if (PlayerPrefs.GetInt("RuntimeEpisode_" + i + "_xmlDownloaded", 0) == 0)
            {
                DataBaseManager.Instance.GetEpisodesTotalXML(GetEpisodeBucketName(i));
                downloadingXML = true;
                break;
            }

            bool DownloadData = true;

            if (EpisodeDetails != null && EpisodeDetails.Count > 0)
            {
                if (EpisodeDetails.Find(o => o.EpisodeNumber == i) != null)
                {
                    if (EpisodeDetails.Find(o => o.EpisodeNumber == i).IsDone)
                    {
                        DownloadData = false;
                    }
                }
            }

            ShowLog("RuntimeEpisode__xmlDownloaded ParseXmlData " + DownloadData);

            if (DownloadData)
            {
                ShowLog("RuntimeEpisode__xmlDownloaded ParseXmlData " + UserProfile.instance.CheckIfLevelExists(Episode_XML_Name + i, XMLParser.PersistantDirectory.Episodelevels.ToString()));

                xdoc_EpisodeXML = UserProfile.instance.CheckIfLevelExists(Episode_XML_Name + i, XMLParser.PersistantDirectory.Episodelevels.ToString());

                if (xdoc_EpisodeXML != null)
                {
                    ParseXMLDataToList(xdoc_EpisodeXML, i);
                }
                else
                {
                    DataBaseManager.Instance.GetEpisodesTotalXML(GetEpisodeBucketName(i));
                    downloadingXML = true;
                    break;
                }
                xdoc_EpisodeXML = null;
            }
        }

    }

    /// <summary>
    /// For episode 12 the template becomes "runtime-episodes/episode-12-xmls".
    /// </summary>
    string GetEpisodeBucketName(int EpisodeNumber)
    {
        string ReturnP5CXMLPath = episodeBucketName.Replace("###", EpisodeNumber.ToString());
        return ReturnP5CXMLPath;
    }

    void OnXmlDownloadComplete(string episodeName, string xmlName)
    {
        ShowLog("OnXmlDownloadComplete episodeName " + episodeName + " , " + xmlName);

        // Splitting a name of the bucket form on '-' gives "runtime", "episodes/episode", "12",
        // "xmls", so index 2 holds the number. A result of 0 does nothing beyond clearing
        // downloadingXML.
        int EpisodeNumber = episodeName.Split('-')[2].TryParseInt(0);

        downloadingXML = false;
        if (EpisodeNumber != 0)
        {
            // The flag is cleared here and set to 1 only when ParseXMLDataToList finishes the
            // episode, so an episode whose level files are still incomplete stays flagged as not
            // downloaded.
            PlayerPrefs.SetInt("RuntimeEpisode_" + EpisodeNumber + "_xmlDownloaded", 0);

            CheckAndCallDataParse(EpisodeNumber);
        }
    }

    /// <summary>
    /// Parses episode i from its local file unless it is already done; a missing file is requested
    /// again. If it is already done, a deferred CheckForNewEpisode runs now.
    /// </summary>
    void CheckAndCallDataParse(int i)
    {
        ShowLog("CheckAndCallDataParse i " + i);

        bool DownloadData = true;
        if (EpisodeDetails != null && EpisodeDetails.Count > 0)
        {
            if (EpisodeDetails.Find(o => o.EpisodeNumber == i) != null)
            {
                if (EpisodeDetails.Find(o => o.EpisodeNumber == i).IsDone)
                {
                    DownloadData = false;
                }
            }
        }

        ShowLog("CheckAndCallDataParse DownloadData " + DownloadData);

        if (DownloadData)
        {
            xdoc_EpisodeXML = UserProfile.instance.CheckIfLevelExists(Episode_XML_Name + i, XMLParser.PersistantDirectory.Episodelevels.ToString());
            ShowLog("CheckAndCallDataParse xdoc_EpisodeXML " + xdoc_EpisodeXML);

            if (xdoc_EpisodeXML != null)
            {
                ParseXMLDataToList(xdoc_EpisodeXML, i);
            }
            else
            {
                ShowLog("CheckAndCallDataParse GetXml Again ");
                DataBaseManager.Instance.GetEpisodesTotalXML(GetEpisodeBucketName(i));
                downloadingXML = true;
            }

            xdoc_EpisodeXML = null;
        }
        else
        {
            ShowLog("CheckAndCallDataParse else code " + callAfterDownloadDone);

            if (callAfterDownloadDone)
            {
                callAfterDownloadDone = false;
                CheckForRuntimeEpisodes();
            }
        }
    }

    /// <summary>
    /// Any unrecognised type falls back to wood, the same as "wood".
    /// </summary>
    treasureType getRewardType(string rewardType)
    {
        switch (rewardType)
        {
            case "gold":
                return treasureType.gold;
            case "silver":
                return treasureType.silver;
            case "wood":
                return treasureType.wood;
            default:
                return treasureType.wood;
        }
    }

    /// <summary>
    /// Builds a RuntimeEpisodeDetails only when every level XML of the episode is present locally;
    /// otherwise CheckForAllAvailableXML requests the missing levels and no episode entry is
    /// stored. int.Parse throws on malformed numbers, and a missing element or attribute throws a
    /// NullReferenceException; both happen before IsDone is set.
    /// </summary>
    void ParseXMLDataToList(XDocument xdoc, int EpisodeNumber)
    {
        ShowLog("ParseXMLDataToList xdoc " + xdoc.ToString() + " , Episodenumber " + EpisodeNumber);

        XElement PuzzlParent = xdoc.Root;

        // TotalLevels from the episode XML decides which level range is checked below.
        int TotalLevelsInXdoc = int.Parse(xdoc.Root.Element("TotalLevels").Attribute("value").Value);
        
        if (CheckForAllAvailableXML(EpisodeNumber, TotalLevelsInXdoc))
        {
            ShowLog("ParseXMLDataToList CheckForAllAvailableXML " + EpisodeNumber + " , TotalLevelsInXdoc " + TotalLevelsInXdoc);


            RuntimeEpisodeDetails n = new RuntimeEpisodeDetails();
            n.TotalLevels = TotalLevelsInXdoc;

            n.EpisodeNumber = int.Parse(PuzzlParent.Element("EpisodeNumber").Attribute("value").Value);
            n.EpisodeName = PuzzlParent.Element("EpisodeName").Attribute("value").Value;


            #region EpisodeCompleteRewardData

            EpisodeCompleteRewardData rewardData = new EpisodeCompleteRewardData();
            rewardData.episodeID = EpisodeNumber;

            XElement ele_UnlockReward = PuzzlParent.Element("UnlockReward");
            List<RewardTimerDetails> RewardTimerDetail = new List<RewardTimerDetails>();
            int goldHours = 0;
            foreach (XElement ele_RewardDetails in ele_UnlockReward.Elements("RewardDetails"))
            {
                RewardTimerDetails r = new RewardTimerDetails();
                r.hours = ele_RewardDetails.Attribute("hours").Value.TryParseInt(0);
                r.rewardType = getRewardType(ele_RewardDetails.Attribute("type").Value);
                // If several gold entries exist, the hours of the last one are kept.
                if (r.rewardType == treasureType.gold)
                    goldHours = r.hours;

                List<RewardDetails> rewardDetails = new List<RewardDetails>(); //Reward Detail

                foreach (XElement ele in ele_RewardDetails.Elements("Reward"))
                {
                    // Reward ids that do not parse become -1 cast to GameRewardType, and amounts
                    // fall back to 0.
                    rewardDetails.Add(new RewardDetails(
                               (GameRewardType)ele.Attribute("id").Value.TryParseInt(-1),
                               ele.Attribute("value").Value.TryParseInt(0)
                               ));
                }
                r.rewardData = rewardDetails;
                RewardTimerDetail.Add(r);
            }
            // Find with a predicate that always returns false visits every entry without stopping.
            // Here it adds the gold hours to each silver entry, so gold 4 and silver 2 give silver
            // 6.
            RewardTimerDetail.Find(o =>
            {
                if (o.rewardType == treasureType.silver)
                {
                    o.hours += goldHours;
                }
                return false;
            });

            rewardData.rewardDetails = RewardTimerDetail;

            // Reward data is added once per episode; a later parse of the same episode keeps the
            // first entry.
            if (!RuntimeEpisodeRewardData.Exists(o => o.episodeID == EpisodeNumber))
            {
                RuntimeEpisodeRewardData.Add(rewardData);
            }

            #endregion

            #region Symbols
            PuzzlParent.Element("LevelSymbols").Elements("symbol").ToList<XElement>().ForEach(o =>
            {
                n.levelsymbols.Add(new LevelSymbolData(o.Attribute("LevelNos").Value, (LevelSymbol)int.Parse(o.Attribute("id").Value),o.Attribute("hardLevel").Value));
            });
            #endregion

            #region Hint
            PuzzlParent.Element("LoadingTip").Elements("Tip").ToList<XElement>().ForEach(o =>
            {
                n.HintDetails.Add(new RuntimeEpisodeDetails.LoadingTip(int.Parse(o.Attribute("id").Value), o.Attribute("levels").Value));
            });
            #endregion

            #region DifficultyData
            PuzzlParent.Element("LevelDifficulties").Elements("Difficulty").ToList<XElement>().ForEach(o =>
            {
                n.LevelDifficultiesData.Add(new LevelDifficultiesData(o.Attribute("LevelNos").Value, (LevelDifficulty)o.Attribute("id").Value.TryParseInt(-1)));
            });
            #endregion
           
            #region Frequencies

            // Value is shared by the three lambdas below, and each one reassigns it before use.
            // For "5,10,0,5" only 5 and 10 are added; 0, the repeated 5 and values already added
            // by earlier episodes are skipped.
            int Value = 0;

            PuzzlParent.Element("Frequencies").Element("RateButton").Attribute("value").Value.Split(',').ToList<string>().ForEach(o =>
            {

                Value = o.TryParseInt(0);

                if (Value > 0 && !rateusButtonFrequency.Contains(Value))
                {
                    rateusButtonFrequency.Add(Value);
                }
            });

            PuzzlParent.Element("Frequencies").Element("RatePopup").Attribute("value").Value.Split(',').ToList<string>().ForEach(o =>
            {
                Value = o.TryParseInt(0);

                if (Value > 0 && !rateusPopupFrequency.Contains(Value))
                {
                    rateusPopupFrequency.Add(Value);
                }
            });

            PuzzlParent.Element("Frequencies").Element("FbLogin").Attribute("value").Value.Split(',').ToList<string>().ForEach(o =>
            {
                Value = o.TryParseInt(0);

                if (Value > 0 && !FBLoginFrequency.Contains(Value))
                {
                    FBLoginFrequency.Add(Value);
                }
            });
            #endregion

            // Once IsDone is set, AddEpisodeDataIfAvailable, StartNewEpisodeDownload and
            // CheckAndCallDataParse all skip this episode.
            n.IsDone = true;

            AddHintData(n.HintDetails);

            // Matched by the EpisodeNumber read from the XML, so an existing entry is replaced
            // instead of a duplicate being added.
            int indexToChange = EpisodeDetails.FindIndex(o => o.EpisodeNumber == n.EpisodeNumber);
            if (indexToChange == -1)
            {
                EpisodeDetails.Add(n);
            }
            else
            {
                EpisodeDetails[indexToChange] = n;
            }
            PlayerPrefs.SetInt("RuntimeEpisode_" + EpisodeNumber + "_xmlDownloaded", 1);

            // This must run before the chain continues below, because the next episode's last
            // level is computed from this episode's entry in AllEpisodeLastLevelDetails.
            UpdateEpisodeLastLevelDetails(EpisodeNumber);

            if (UserProfile.instance.InGameEpisodes < EpisodeNumber)
            {
                UserProfile.instance.InGameEpisodes = EpisodeNumber;
            }

            // Continues the chain with the episodes after this one.
            StartNewEpisodeDownload(EpisodeNumber);

            GameObject TopObject = StackManager.Instance.PeekScreen();

            // The episode screen is restarted only when it is on top of the stack and no intro
            // animation, unlock, boost or treasure state is pending. It restarts the StateManager
            // coroutine with _currentEpisodeNumber reset to 0.
            if (TopObject != null &&
                TopObject.name == "EpisodeScreen" &&
                EpisodeScreenManager.instance != null &&
                !EpisodeScreenManager.IntroAnimationRunning &&
                !EpisodeScreenManager.instance.EpisodeData._unlockLevel &&
                !EpisodeScreenManager.instance.EpisodeData._unlockEpisode &&
                !EpisodeScreenManager.instance.EpisodeData._callBoostScreen &&
                !EpisodeScreenManager.instance.EpisodeData._ShowTreasureAnim)
            {
                EpisodeScreenManager.instance.StopCoroutine("StateManager");
                EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
                EpisodeScreenManager.instance.StartCoroutine("StateManager");
            }

            ShowLog("ParseXMLDataToList sync done");
        }
    }

    /// <summary>
    /// Checks every level file of the episode and requests each missing one when the internet is
    /// available. Returns false if any file is missing, whether or not a request was made. Level
    /// numbers assume every earlier episode has the same count: episode 11 with 40 levels gives 440
    /// - 39 = 401 through 440.
    /// </summary>
    bool CheckForAllAvailableXML(int EpisodeNumber, int TotalLevelsInEpisode)
    {
        ShowLog("CheckForAllAvailableXML TotalLevelsInEpisode " + TotalLevelsInEpisode + " , Episodenumber " + EpisodeNumber);
        
        bool alreadyAvail = true;
        XDocument xdoc_LevelXML = null;

        int start = (EpisodeNumber * TotalLevelsInEpisode) - (TotalLevelsInEpisode - 1);
        int end = start + (TotalLevelsInEpisode - 1);

        for (int i = start; i <= end; i++)
        {
            xdoc_LevelXML = UserProfile.instance.CheckIfLevelExists("Level-" + i, XMLParser.PersistantDirectory.Episodelevels.ToString());

            if (xdoc_LevelXML == null)
            {
                alreadyAvail = false;

                if (UserProfile.instance.isInternetAvailable())
                {
                    DataBaseManager.Instance.DownloadEpisodeXML(GetEpisodeBucketName(EpisodeNumber), "Level-" + i + ".xml");
                    downloadingXML = true;
                }
            }
            xdoc_LevelXML = null;
        }
        return alreadyAvail;
    }

    /// <summary>
    /// Adds an entry only if the episode has none, and the previous episode's entry must exist
    /// because its last level is read directly. With a previous last level of 400 and 40 levels,
    /// the new last level is 440, which also becomes the total level count. The UserProfile refresh
    /// calls at the end run every time.
    /// </summary>
    void UpdateEpisodeLastLevelDetails(int EpisodeNumberToCheck)
    {
        ShowLog("CheckForAllAvailableXML EpisodeNumberToCheck " + EpisodeNumberToCheck);

        if (UserProfile.instance.AllEpisodeLastLevelDetails.Find(o => o._episodeNumber == (EpisodeNumberToCheck)) == null)
        {
            RuntimeEpisodeDetails Details = EpisodeDetails.Find(o => o.EpisodeNumber == EpisodeNumberToCheck);
            if (Details != null)
            {
                int LastLevelNumber = UserProfile.instance.AllEpisodeLastLevelDetails.Find(o => o._episodeNumber == (EpisodeNumberToCheck - 1))._lastLevelNumber;

                LastLevelNumber += Details.TotalLevels;

                UserProfile.instance.AllEpisodeLastLevelDetails.Add(new EpisodeLevels(EpisodeNumberToCheck, Details.TotalLevels, LastLevelNumber));
                UserProfile.SetTotalLevel(LastLevelNumber);

            }
        }
        UserProfile.instance.UpdateLevelIfCompelteAll();
        UserProfile.instance.LoadLevelData();
    }

    /// <summary>
    /// Each tip's comma-separated level list becomes one TipData per level: tip 2 with "3,7" adds
    /// (2, 3) and (2, 7). Entries are appended without removing earlier ones, and a non-numeric
    /// item makes int.Parse throw.
    /// </summary>
    void AddHintData(List<RuntimeEpisodeDetails.LoadingTip> HintData)
    {
        if (HintData != null && HintData.Count > 0)
        {
            foreach (RuntimeEpisodeDetails.LoadingTip t in HintData)
            {
                List<int> t2 = t.LevelDetails.Split(',').Select(int.Parse).ToArray<int>().ToList<int>();

                foreach (int c in t2)
                {
                    LevelHintDetails.Add(new TipData(t.TipId, c));
                }
            }
        }
    }

    void OnDisable()
    {
    }

    void ShowLog(string msg)
    {
    }
}

/// <summary>
/// Holds the parsed content of one runtime episode; IsDone is set only after the whole episode XML
/// has been read.
/// </summary>
public class RuntimeEpisodeDetails
{
    public int TotalLevels;

    public string EpisodeName;

    public bool IsDone;

    public int EpisodeNumber;

    public List<LevelSymbolData> levelsymbols = new List<LevelSymbolData>();

    public List<LevelDifficultiesData> LevelDifficultiesData = new List<LevelDifficultiesData>();

    public List<LoadingTip> HintDetails = new List<LoadingTip>();

    /// <summary>
    /// LevelDetails keeps the raw comma-separated level list that AddHintData splits.
    /// </summary>
    public class LoadingTip
    {
        public int TipId;
        public string LevelDetails;

        public LoadingTip(int _tipId, string _levelDetails)
        {
            TipId = _tipId;
            LevelDetails = _levelDetails;
        }
    }
}
