/*
 * Loads and holds the player's saved game data. Awake registers one shared instance, writes
 * startup flags to PlayerPrefs, reads episode limits from a resource asset, and calls
 * ParseDataFiles. ParseDataFiles makes sure each XML data file exists in persistent storage,
 * copying the bundled default when the file is missing or cannot be parsed, and keeps each one in
 * an XDocument field. Session records move from xdoc_sessionDetails into the static
 * _sessionDetails list through LoadSessionData, and SetSessionData writes changes back to both the
 * list and the XML. GetSessionData and GetTotalSessionDuration read only the in-memory list, so
 * that list must be loaded before they are called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine.UI;
using System.Text;
using System;

public partial class UserProfile : MonoBehaviour
{

    /// <summary>
    /// Set by the first Awake to run. Any later copy destroys its own GameObject, so every other
    /// script reaches this object through this field.
    /// </summary>
    public static UserProfile instance;
    public XDocument xdoc_userData;//--This variable is used to Hold the UserData Document At Run Time
    public XDocument xdoc_levelData;//--This variable is used to Hold the LevelData Document At Run Time
    /// <summary>
    /// Holds the Theme_LevelData document after ParseDataFiles runs. It is filled the same way as
    /// xdoc_levelData.
    /// </summary>
    public XDocument Theme_xdoc_levelData;
    public XDocument xdoc_purchaseDetails;//--This variable is used to Hold the PurchaseDetails Document At Run Time
    public XDocument xdoc_sessionDetails;//--This variable is used to Hold the SessionDetails Document At Run Time
    /// <summary>
    /// Holds the cage mode level data document. It is the last file that ParseDataFiles loads.
    /// </summary>
    public XDocument xdoc_CageModeLevelData;
    /// <summary>
    /// Holds the quest details document, loaded just before the cage mode file.
    /// </summary>
    public XDocument xdoc_QuestDetails;

    int UnlockTemporaryLevelCount;
    #region  *****************Variables Section*******************
    //--------------------XML Files----------------------------\\
    string level_XML_Name = "LevelData.xml";//--This variable is used to Hold the XML Name For Level Details 
    string Theme_level_XML_Name = "Theme_LevelData.xml";//--This variable is used to Hold the XML Name For Level Details 
    public string userData_XML_Name = "UserData.xml";//--This variable is used to Hold the XML Name For User Details
    /// <summary>
    /// Uses the same file name as userData_XML_Name, so both names refer to one file on disk.
    /// </summary>
    public string PowerDetails_XML_Name = "UserData.xml";//--This variable is used to Hold the XML Name For Power Details 
    string purchaseDetails_XML_Name = "PurchaseDetails.xml";//--This variable is used to Hold the XML Name For Purchase Details 
    string session_XML_Name = "SessionDetails.xml";//--This variable is used to Hold the XML Name For Session Details 

    string cagemode_XML_Name = "CageModeLevelData.xml";
    string quest_XML_Name = "QuestDetails.xml";
    [HideInInspector]
    public int TotalRequiredSalesCount = 5;
    [HideInInspector]
    public System.Collections.Generic.List<EpisodeLevels> AllEpisodeLastLevelDetails;
    public int InGameEpisodes;
    public int RuntimeEpisodes;
    /// <summary>
    /// Set in Awake to the same TotalEpisodes value as InGameEpisodes.
    /// </summary>
    public int staticEpisodes;
    public RewardImagesScriptable rewardimageslist;
    public LevelMode levelmode = LevelMode.Regular;
    private int TotalEpisodes;
    public string AppVersion = string.Empty;
    public string PlatForm = string.Empty;
    public string RateUsURL;
    public float speed = 1f;
    //----------------------User Current State------------------\\
    [HideInInspector]
    public string TWITTERLINK = string.Empty;
    [HideInInspector]
    public string DeviceInfo = string.Empty;
    [HideInInspector]
    public string PayingUserType = "Normal";
    [HideInInspector]
    public string OtherInstalledGames = "NA";
    [HideInInspector]
    public List<int> HardLevelDataFromList = new List<int>();
    #endregion
    private bool activeDayPrefsSetManually;
    [HideInInspector]
    public bool doShowUpdateScreen;
    [HideInInspector]
    public bool HasPurchasedPowerBundle;
    [HideInInspector]
    public int TotalDisplaySessionCount = 2;
    [HideInInspector]
    public int DisplaySessioncount;
    [HideInInspector]
    public float GameLoadingTime;
    public UserType currentUserType = UserType.NotDefined;
    
    List<PowerData> _PowerDetails = new List<PowerData>();
    /// <summary>
    /// These caches are static, so they are shared by every UserProfile. They are kept even when a
    /// duplicate instance destroys itself in Awake.
    /// </summary>
    static List<LevelData> _levelDetails;
     static List<UserPurchaseDetails> _PurchaseDetails;
    static List<LevelData> _ThemelevelDetails;
     static List<CageModeLevelData> _CageModeLevelDetails;
    static int _lastUnlokedLevel;
    static int _Theme_lastUnlokedLevel;


    DataBaseManager.RequestStages lastRequestStage = DataBaseManager.RequestStages.NotDefined;

    public static string CurrentTheme {
        // Returns the backing field as it is. Awake reads this value to build the
        // ThemeSpecialSale_ pref key.
        get { return _currentTheme; }
    }

    public static bool ThemeAvailble {
        // Always returns true, whatever the state of the object.
        get { return true; }
    }
    public static bool isRuntimeEpisode {
        get { return _isRuntimeEpisode; }
    }

    /// <summary>
    /// Changes the static flag that isRuntimeEpisode returns. All readers share it.
    /// </summary>
    public static void SetisRuntimeEpisode(bool status) {
       _isRuntimeEpisode=status;
    }

    public static event System.Action<int, float> OnCurrencyUpdated;
    public static event System.Action<int, float> OnGemsUpdated;

    /// <summary>
    /// The order of steps matters. Flags and prefs are written first, then the singleton check
    /// runs, then episode limits are read, and only then are the data files parsed and the level
    /// sequence set.
    /// </summary>
    void Awake()
    {
        currentUserType = UserType.NotDefined;

        // These two prefs are reset on every launch. This runs before the singleton check, so a
        // duplicate instance also resets them.
        PlayerPrefs.SetInt("FBLoginScreenValue", 0);
        PlayerPrefs.SetInt("ClickedBalloonParadiseLifeController", 0);
        OtherInstalledGames = "NA";
        // When GamePlayUI.withCreator is set, server sync and every third-party service flag is
        // turned off before anything else reads them.
        if (GamePlayUI.withCreator)
        {
            Constants.AWSSync = false;
            Constants.isFacebookAvaiable = false;

            Constants.isOneSignalEnable = false;
            Constants.isFirebaseEnable = false;
            Constants.isFlurryEnable = false;
            Constants.isGameAnalyticsEnable = false;
            Constants.isGoogleAnalyticsEnable = false;
            Constants.isAppFlyerEnable = false;
           

        }
        if (instance == null)
            instance = this;
        else
        {
            // Destroys the whole GameObject, not just this component. The return then skips all of
            // the loading below, so the data is parsed only once.
            GameObject.Destroy(this.gameObject);
            return;
        }

        DisplaySessioncount = 0;

        if (PlayerPrefs.GetInt("ThemeSpecialSale_" + CurrentTheme, 0) >= TotalRequiredSalesCount)
            DisplaySessioncount = TotalDisplaySessionCount;

        // The asset that Resources.Load returns replaces the instance created here. Its
        // TotalEpisodes value sets both episode counters, and _TotalLevels becomes the last level
        // of the episode whose number equals TotalEpisodes.
        EpisodeLastLevels LastLevelDetails = ScriptableObject.CreateInstance(typeof(EpisodeLastLevels)) as EpisodeLastLevels;
        if (LastLevelDetails != null)
        {
            LastLevelDetails = Resources.Load<EpisodeLastLevels>("EpisodeLastLevels");
            AllEpisodeLastLevelDetails = LastLevelDetails.EpisodeLevels;
            InGameEpisodes = LastLevelDetails.TotalEpisodes;
            staticEpisodes = LastLevelDetails.TotalEpisodes;
            _TotalLevels = AllEpisodeLastLevelDetails.Find(o => o._episodeNumber == LastLevelDetails.TotalEpisodes)._lastLevelNumber;
        }
        


        // Keeps the current uniqueId when no UserUniqueId pref has been stored yet.
        uniqueId = PlayerPrefs.GetString("UserUniqueId", uniqueId);

        // Must run before SetLevelSequence and the delayed SetPlayingDaysPrefs, because those
        // calls come after the documents are loaded.
        ParseDataFiles();

        TWITTERLINK = "https://social.example/gummyparadise";
        AppVersion = "1.1.5";
        PlatForm = "Google";
        RateUsURL = "https://play.google.com/store/apps/details?id=com.example.gummy.paradise.drag.match";

        // With server sync off, gold is allowed to be spent directly.
        if (!Constants.AWSSync)///---------Server is off
            allowToUseGoldDirectly = true;

        // When no AvailableAppVersion pref exists, it defaults to the current version, so
        // UpdateAvailable is cleared. It is also cleared when the stored version equals the
        // running one.
        if (AppVersion == PlayerPrefs.GetString("AvailableAppVersion", AppVersion))
        {
            PlayerPrefs.SetInt("UpdateAvailable", 0);
        }

        // A one-time migration guarded by the PowerCountUpdate_V1 pref. The pref is set to 1
        // first, so the block never runs again on this device.
        if (PlayerPrefs.GetInt("PowerCountUpdate_V1", 0) == 0)///----Fixing the Power Count Used in Past Version
        {
            PlayerPrefs.SetInt("PowerCountUpdate_V1", 1);
            int appVersionAsInt = 0;
            // Builds a number from the version string by removing the dots. For example, "1.0.4"
            // becomes 104. Halving applies only below 105. If parsing fails, the value stays 0,
            // which also counts as below 105.
            int.TryParse(instance.AppVersion.Replace(".", string.Empty), out appVersionAsInt);

            if (appVersionAsInt < 105)
            {
                /// --- 5 = Magic Hand, 6 = Shuffle, 8 = Mop, 10 = Extra Mover, 13 = Extra Time,14= Extra Color, 16 =Switch Jelly ====
                List<int> PowersToUpdate = new List<int> { 1, 2, 3, 4, 7, 9, 11, 12 };
                foreach (var eachPower in PowersToUpdate)
                {
                    int currentPowerUsedCount = PlayerPrefs.GetInt("TotalPower" + eachPower + "Used", 0);
                    // Halves each stored count and rounds up. For example, 7 becomes ceil(3.5) =
                    // 4, and 0 stays 0.
                    currentPowerUsedCount = (Mathf.CeilToInt((float)(currentPowerUsedCount / 2f)));
                    PlayerPrefs.SetInt("TotalPower" + eachPower + "Used", currentPowerUsedCount);
                }
            }
        
        }

        PlayerPrefs.SetInt("StoryStep1Completed", 1);
        PlayerPrefs.SetInt("ShopScreenType", 0);


        // Invoke finds the method by its name string after a 2 second delay. Renaming
        // SetPlayingDaysPrefs without changing this string stops the call silently.
        Invoke("SetPlayingDaysPrefs", 2f);

        SetLevelSequence(1);
    }
    
    /*
     * This method is used to create xml file in persistant path.
     * */
    public XDocument CreateXMl(XDocument xdoc, string xmlName, string resourcePath)
    {
        // The xdoc argument is ignored. The bundled resource is read, saved under xmlName in
        // persistent storage, and then read back, so the returned document is the persistent copy
        // that later commits will overwrite.
        xdoc = XMLParser.ParseXML(resourcePath, XMLParser.FileLocation.ApplicationResource, false, "None");
        XMLParser.SaveXML(xdoc, xmlName, true);
        xdoc = null;
        xdoc = XMLParser.ParseXML(xmlName, XMLParser.FileLocation.PersistantResource, true, "None");
        return xdoc;
    }
    /*
	 * This method is used to parse necessary XML files like LevelData,Theme_LevelData,UserData,PurchaseDetails,SessionDetails,QuestDetails,CageModeLevelData
	 */
    public void ParseDataFiles()
    {
        //-----Parsing the LevelData XML------
        if (XMLParser.FileExists(level_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            // A file that exists but parses to null is replaced by the bundled default, just like
            // a missing file. Every block below follows this same pattern.
            xdoc_levelData = XMLParser.ParseXML(level_XML_Name, XMLParser.FileLocation.PersistantResource, true, "None");
            if (xdoc_levelData == null)
                xdoc_levelData = CreateXMl(xdoc_levelData, level_XML_Name, "DataFiles/LevelData");
        }
        else
        {
            xdoc_levelData = CreateXMl(xdoc_levelData, level_XML_Name, "DataFiles/LevelData");
        }

        //-------------Theme Leveldata in xml
        if (XMLParser.FileExists(Theme_level_XML_Name, XMLParser.FileLocation.PersistantResource))
        {

            Theme_xdoc_levelData = XMLParser.ParseXML(Theme_level_XML_Name, XMLParser.FileLocation.PersistantResource, true, "None");
            if (Theme_xdoc_levelData == null)
                Theme_xdoc_levelData = CreateXMl(Theme_xdoc_levelData, Theme_level_XML_Name, "DataFiles/Theme_LevelData");
        }
        else
        {
            Theme_xdoc_levelData = CreateXMl(Theme_xdoc_levelData, Theme_level_XML_Name, "DataFiles/Theme_LevelData");
        }

        //-----Parsing the UserData XML------
        if (XMLParser.FileExists(userData_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            xdoc_userData = XMLParser.ParseXML(userData_XML_Name, XMLParser.FileLocation.PersistantResource, true, "None");
            if (xdoc_userData == null)
                xdoc_userData = CreateXMl(xdoc_userData, userData_XML_Name, "DataFiles/UserData");
        }
        else
        {
            xdoc_userData = CreateXMl(xdoc_userData, userData_XML_Name, "DataFiles/UserData");
        }

        //-----Parsing the PurchaseDetails XML------
        if (XMLParser.FileExists(purchaseDetails_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            xdoc_purchaseDetails = XMLParser.ParseXML(purchaseDetails_XML_Name, XMLParser.FileLocation.PersistantResource, true, "None");
            if (xdoc_purchaseDetails == null)
                xdoc_purchaseDetails = CreateXMl(xdoc_purchaseDetails, purchaseDetails_XML_Name, "DataFiles/PurchaseDetails");
        }
        else
        {
            xdoc_purchaseDetails = CreateXMl(xdoc_purchaseDetails, purchaseDetails_XML_Name, "DataFiles/PurchaseDetails");
        }
        //-----Parsing the SessionDetails XML------
        if (XMLParser.FileExists(session_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            xdoc_sessionDetails = XMLParser.ParseXML(session_XML_Name, XMLParser.FileLocation.PersistantResource, true, "None");
            if (xdoc_sessionDetails == null)
                xdoc_sessionDetails = CreateXMl(xdoc_sessionDetails, session_XML_Name, "DataFiles/SessionDetails");
        }
        else
        {
            xdoc_sessionDetails = CreateXMl(xdoc_sessionDetails, session_XML_Name, "DataFiles/SessionDetails");
        }
        //-----Parsing the QuestDetails XML------
        if (XMLParser.FileExists(quest_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            xdoc_QuestDetails = XMLParser.ParseXML(quest_XML_Name, XMLParser.FileLocation.PersistantResource, true, "None");
            if (xdoc_QuestDetails == null)
                xdoc_QuestDetails = CreateXMl(xdoc_QuestDetails, quest_XML_Name, "DataFiles/QuestDetails");
        }
        else
        {
            xdoc_QuestDetails = CreateXMl(xdoc_QuestDetails, quest_XML_Name, "DataFiles/QuestDetails");
        }


        //-----Parsing the CageModeLevelData XML------
        if (XMLParser.FileExists(cagemode_XML_Name, XMLParser.FileLocation.PersistantResource))
        {
            xdoc_CageModeLevelData = XMLParser.ParseXML(cagemode_XML_Name, XMLParser.FileLocation.PersistantResource, true, "None");
            if (xdoc_CageModeLevelData == null)
                xdoc_CageModeLevelData = CreateXMl(xdoc_CageModeLevelData, cagemode_XML_Name, "DataFiles/CageModeLevelData");
        }
        else
        {
            xdoc_CageModeLevelData = CreateXMl(xdoc_CageModeLevelData, cagemode_XML_Name, "DataFiles/CageModeLevelData");
        }


        // Adds ScreenFlow="NA" to older session elements that lack it. LoadSessionData reads
        // ScreenFlow with no null check, so an element without the attribute would throw a
        // NullReferenceException there.
        if (PlayerPrefs.GetInt("DataUpdate_ScreenFlowinSession", 0) == 0)//--Add the ScreenFlow attribute to older Session Details
        {

            // The pref is set before the loop runs, so this migration is attempted only once,
            // whether or not the commit succeeds.
            PlayerPrefs.SetInt("DataUpdate_ScreenFlowinSession", 1);

            var SessionDetails = xdoc_sessionDetails.Root.Elements("Session").ToList();

            foreach (XElement eachSessionDetails in SessionDetails)
            {
                if (eachSessionDetails.Attribute("ScreenFlow") == null)
                {
                    XAttribute ScreenFlowAttribute = new XAttribute("ScreenFlow", "NA");
                    eachSessionDetails.Add(ScreenFlowAttribute);
                }
            }
            // Saves the updated session document so the added attributes are stored on disk.
            CommitSessionDataXML();
        }
        // The coroutine is started by name and runs after this method returns. ReadPurchaseDetails
        // runs right away, so it cannot depend on anything DataLoader sets up.
        StartCoroutine("DataLoader");
        ReadPurchaseDetails(false);
    }


    #region SessionRegion

    /// <summary>
    /// It provides the all session details.
    /// </summary>
    public static List<SessionData> SessionDetails {
        // Returns the live static list, not a copy. A caller that keeps this reference will see it
        // emptied the next time LoadSessionData calls Clear.
        get { return _sessionDetails; }
    }

    /// <summary>
    /// It provides the session details from xml file and stores in info class
    /// for global access.
    /// </summary>
    public void LoadSessionData() {
        // Clear empties the old list object before a new one is assigned. This expects
        // _sessionDetails to be non-null already.
        _sessionDetails.Clear();
        _sessionDetails = null;
        _sessionDetails = new List<SessionData>();
        var results = xdoc_sessionDetails.Root.Descendants("Session").ToList();
        foreach (XElement entity in results) {
            // An id that is missing a number or fails to parse becomes 0. That entry is skipped.
            // Every other attribute read below must exist, or the cast to XAttribute gives null
            // and .Value throws.
            int sessionId = ExtentionMenthods.TryParseInt(((XAttribute)entity.Attribute("id")).Value, 0);
            if (sessionId != 0) {
                SessionData sdata = new SessionData {
                    SessionId = sessionId,
                    StartTime = ((XAttribute)entity.Attribute("StartTime")).Value,
                    CompTime = ((XAttribute)entity.Attribute("CompTime")).Value,
                    SpentAmount = ((XAttribute)entity.Attribute("SpentAmount")).Value.TryParseFloat(0),
                    TotalPurchase = ((XAttribute)entity.Attribute("TotalPurchase")).Value.TryParseInt(0),
                    InterSessionTime = ((XAttribute)entity.Attribute("InterSessionTime")).Value,
                    SessionDuration = ((XAttribute)entity.Attribute("SessionDuration")).Value,
                    PlayedTotalLevels = ((XAttribute)entity.Attribute("PlayedTotalLevels")).Value.TryParseInt(0),
                    TimeChanged = ((XAttribute)entity.Attribute("TimeChanged")).Value.TryParseInt(0),
                    CompletedLevels = ((XAttribute)entity.Attribute("CompletedLevels")).Value.TryParseInt(0),
                    TotalRetries = ((XAttribute)entity.Attribute("TotalRetries")).Value.TryParseInt(0),
                    TotalSpentCoins = ((XAttribute)entity.Attribute("TotalSpentCoins")).Value.TryParseInt(0),
                    TotalSpentGems = ((XAttribute)entity.Attribute("TotalSpentGems")).Value.TryParseInt(0),
                    GameLoadingTime = ((XAttribute)entity.Attribute("GameLoadingTime")).Value.TryParseFloat(0),
                    ScreenFlow = ((XAttribute)entity.Attribute("ScreenFlow")).Value
                };
                _sessionDetails.Add(sdata);
            }
        }
       
        // Sorting by SessionId means the list order does not depend on the order of elements in
        // the file.
        _sessionDetails = _sessionDetails.OrderBy(o => o.SessionId).ToList();
    }
    #endregion SessionRegion
    #region PurchaseRegion
    /// <summary>
    /// It provides the purchase details from xml file and stores in info class
    /// for global access.
    /// This class is used to store and get the bought item in the store page and in inventory.
    /// </summary>
    public void LoadPurchaseDetails() {
        // Builds a new list instead of clearing the old one, so a list that a caller already holds
        // keeps its old entries.
        _PurchaseDetails = null;
        _PurchaseDetails = new List<UserPurchaseDetails>();
        var results = xdoc_purchaseDetails.Root.Descendants("PurchasedProduct").ToList();
        foreach (XElement entity in results) {
            // Entries whose id parses to 0 are left out, the same rule LoadSessionData uses.
            int sessionId = ExtentionMenthods.TryParseInt(((XAttribute)entity.Attribute("id")).Value, 0);
            if (sessionId != 0) {
                UserPurchaseDetails ssdata = new UserPurchaseDetails {

                    price = ((XAttribute)entity.Attribute("price")).Value.Remove(0, 1),
                    Baseprice = ((XAttribute)entity.Attribute("Baseprice")).Value,
                    Order_Id = ((XAttribute)entity.Attribute("Order_Id")).Value,
                    Unique_Id = ((XAttribute)entity.Attribute("Unique_Id")).Value,
                    CurrancyCode = ((XAttribute)entity.Attribute("CurrancyCode")).Value,
                    PurchaseDate = ((XAttribute)entity.Attribute("PurchaseDate")).Value,
                    PurchasedGems = ((XAttribute)entity.Attribute("PurchasedGems")).Value.TryParseInt(0),
                    InAppType = ((XAttribute)entity.Attribute("InAppType")).Value,
                    Plateform = ((XAttribute)entity.Attribute("Plateform")).Value,
                    PlayingDay = ((XAttribute)entity.Attribute("PlayingDay")).Value.TryParseInt(0),
                    ProcessComplete = ((XAttribute)entity.Attribute("ProcessComplete")).Value.TryParseInt(0),
                    ProcessType = "0",
                    SessionCount = ((XAttribute)entity.Attribute("SessionCount")).Value.TryParseInt(0),
                    ShopOpenCount = ((XAttribute)entity.Attribute("ShopOpenCount")).Value.TryParseInt(0),
                    Verified = ((XAttribute)entity.Attribute("Verified")).Value.TryParseInt(0),
                    LastUnlockedLevel = ((XAttribute)entity.Attribute("LastUnlockedLevel")).Value.TryParseInt(0),
                    FBLogin = ((XAttribute)entity.Attribute("fbLogin")).Value == "false" ? 0 : 1,
                    LevelRetry = ((XAttribute)entity.Attribute("LevelRetry")).Value.TryParseInt(0)
                };
                // Entries are kept in document order. Unlike sessions, they are not sorted.
                _PurchaseDetails.Add(ssdata);
            }
        }
    }

    /// <summary>
    /// Updates or inserts one session, matched by SessionId. Passing doSaveXMl as false lets a
    /// caller apply several changes and commit the file once.
    /// </summary>
    public void SetSessionData(SessionData data, bool doSaveXMl = true) {
        int index = _sessionDetails.FindIndex(f => f.SessionId == data.SessionId);
        if (index > -1) {
            _sessionDetails[index] = data;

            // An id attribute that does not parse is read as 1 here. Such an element is treated as
            // session 1 during this lookup.
            var results = xdoc_sessionDetails.Root.Descendants("Session").Where(o => (o.Attribute("id").Value.TryParseInt(1)) == data.SessionId).FirstOrDefault();

            // If the in-memory entry exists but no XML element matches, only the list changes. The
            // file is still committed when doSaveXMl is true.
            if (results != null) {
                ((XAttribute)results.Attribute("StartTime")).Value = data.StartTime;
                ((XAttribute)results.Attribute("CompTime")).Value = data.CompTime;
                ((XAttribute)results.Attribute("SpentAmount")).Value = data.SpentAmount.ToString();
                ((XAttribute)results.Attribute("TotalPurchase")).Value = data.TotalPurchase.ToString();
                ((XAttribute)results.Attribute("InterSessionTime")).Value = data.InterSessionTime;
                ((XAttribute)results.Attribute("SessionDuration")).Value = data.SessionDuration;
                ((XAttribute)results.Attribute("PlayedTotalLevels")).Value = data.PlayedTotalLevels.ToString();
                ((XAttribute)results.Attribute("TimeChanged")).Value = data.TimeChanged.ToString();
                ((XAttribute)results.Attribute("CompletedLevels")).Value = data.CompletedLevels.ToString();
                ((XAttribute)results.Attribute("TotalRetries")).Value = data.TotalRetries.ToString();
                ((XAttribute)results.Attribute("TotalSpentCoins")).Value = data.TotalSpentCoins.ToString();
                ((XAttribute)results.Attribute("TotalSpentGems")).Value = data.TotalSpentGems.ToString();
                ((XAttribute)results.Attribute("GameLoadingTime")).Value = data.GameLoadingTime.ToString();
                ((XAttribute)results.Attribute("ScreenFlow")).Value = data.ScreenFlow;
            }
            if (doSaveXMl) {
                CommitSessionDataXML();  
                }
                
        } else {
            // A new session gets a full set of attributes, including ScreenFlow, so
            // LoadSessionData can read it back later without missing values.
            xdoc_sessionDetails.Root.Add(new[] {
                                                    new XElement("Session", new[] {                                                       
                                                        new XAttribute("id", (data.SessionId)+""),
                                                       new XAttribute("StartTime", data.StartTime),
                                                       new XAttribute("CompTime", data.CompTime),
                                                       new XAttribute("SpentAmount", data.SpentAmount),
                                                       new XAttribute("TotalPurchase", data.TotalPurchase),
                                                       new XAttribute("InterSessionTime", data.InterSessionTime),
                                                       new XAttribute("SessionDuration", data.SessionDuration),
                                                       new XAttribute("PlayedTotalLevels", data.PlayedTotalLevels),
                                                       new XAttribute("TimeChanged", data.TimeChanged),
                                                       new XAttribute("CompletedLevels", data.CompletedLevels),
                                                       new XAttribute("TotalRetries", data.TotalRetries),
                                                       new XAttribute("TotalSpentCoins", data.TotalSpentCoins),
                                                       new XAttribute("TotalSpentGems", data.TotalSpentGems),
                                                       new XAttribute("GameLoadingTime", data.GameLoadingTime),
                                                       new XAttribute("ScreenFlow", data.ScreenFlow)                                                   
                                                    })
                                                });
            // The new entry is added at the end without re-sorting. The list stays ordered only if
            // sessions are added in ascending id order.
            _sessionDetails.Add(data);

            if (doSaveXMl) {
                CommitSessionDataXML();   }
        }
    }
    /// <summary>
    /// Sums stored session durations and adds the time elapsed in the current session. Sessions
    /// marked TimeChanged == 1 are left out. With ForAverageData, the total is divided by day,
    /// which must not be 0.
    /// </summary>
    public string GetTotalSessionDuration(int day = 1, bool ForAverageData = false) {
        // Skips sessions whose duration is "0", null or empty. A duration string that
        // TimeSpan.TryParse rejects adds nothing.
        List<SessionData> results = _sessionDetails.FindAll(f => f.SessionDuration != "0" && !string.IsNullOrEmpty(f.SessionDuration));
        TimeSpan FinalTime = TimeSpan.Zero;
        double totalSeconds = 0;
        foreach (SessionData sData in results) {
            if (sData.TimeChanged != 1) {
                TimeSpan tmpTime = TimeSpan.Zero;
                TimeSpan.TryParse(sData.SessionDuration, out tmpTime);
                FinalTime = FinalTime.Add(tmpTime);
            }
        }

        // The current session is looked up by SessionManager.Instance.SessionCount. Its live time
        // is the server time minus its StartTime, and DateTime.Parse throws if StartTime is not a
        // valid date.
        SessionData data = GetSessionData(SessionManager.Instance.SessionCount);
        if (data != null && data.TimeChanged != 1) {
            DateTime startTime = System.DateTime.Parse(data.StartTime);
            TimeSpan PlayedTime = IpAddressManager.Instance.GetCurrentServerTime() - startTime;
            FinalTime = FinalTime.Add(PlayedTime);
        }

        totalSeconds = FinalTime.TotalSeconds;
        if (ForAverageData) {
            // For example, 7200 total seconds with day = 4 gives 1800 seconds, shown as
            // "00:30:00".
            totalSeconds = totalSeconds / day;
            FinalTime = TimeSpan.FromSeconds(totalSeconds);
        }
        
        string result;


        // Days appear only when there is at least one whole day. For example, 1 day 2 h 3 min 4 s
        // gives "01:02:03:04", while 90 minutes gives "01:30:00".
        if (FinalTime.Days > 0)
            result = FinalTime.Days.ToString("D2") + ":" + FinalTime.Hours.ToString("D2") + ":" + FinalTime.Minutes.ToString("D2") + ":" + FinalTime.Seconds.ToString("D2");
        else
            result = FinalTime.Hours.ToString("D2") + ":" + FinalTime.Minutes.ToString("D2") + ":" + FinalTime.Seconds.ToString("D2");
        // Only the filtered copy from FindAll is cleared. The shared _sessionDetails list is not
        // changed.
        results.Clear();
        results = null;
        return result;
    }
    /// <summary>
    /// Returns the stored object itself, or null when no session has that id. Changes made to the
    /// returned object are not written to the XML until SetSessionData is called.
    /// </summary>
    public SessionData GetSessionData(int sessionId) {
        int index = _sessionDetails.FindIndex(f => f.SessionId == sessionId);
        if (index > -1) {
            return _sessionDetails[index];
        }
        return null;
    }
    #endregion SessionRegion

}
