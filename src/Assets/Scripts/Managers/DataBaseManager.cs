/*
 * Keeps a single scene manager that talks to DynamoDB and S3 through Cognito credentials, fills
 * and clears the player's local level, currency and power data, and drives the loading and sync
 * overlays. The credential, client, context and S3 properties are created lazily and rebuilt when
 * the IP lookup reports the user type, so every request picks test or live endpoints from that
 * type. Remote calls that run while the user type is still Loading wait on the IP manager's
 * coroutine and then call themselves again. Results come back through callbacks and static events,
 * and a shared request counter decides when the common sync overlay may hide.
 */
using System;
using System.Linq;
using System.Xml;
using Amazon;
using Amazon.Runtime;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.S3;
using Amazon.S3.Model;
using LannoLin.Controllers;
using Firebase.Analytics;
using Facebook.Unity;
using DG.Tweening;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    /// <summary>
    /// Number of requests still outstanding; DisableCommonSync only hides the overlay while this is
    /// zero or below, unless it is forced.
    /// </summary>
    private int RequestCounter;

    [HideInInspector]
    public GameObject FacebookSync;
    [HideInInspector]
    public GameObject FacebookSyncSuccess;
    [HideInInspector]
    public GameObject FacebookSyncUnsuccess;
    [HideInInspector]
    public GameObject CommonSync;
    [HideInInspector]
    public bool isSyncBefore;
    bool isSyncInProgress;

    [HideInInspector]
    public int UserOfferId;

    private string EpisodeReward = string.Empty, EpisodeTime = string.Empty;

    private string FBDatabaseURL = "https://api.example/gp_api/";

    /// <summary>
    /// Starts true, is set to true again in Start, and is cleared the first time DisableSyncIcon
    /// runs.
    /// </summary>
    private bool CalledFirstTime = true;
    bool isFetchingOfferData;
    string DateForOfferTableRangeKey = string.Empty;
    bool doCheckForOffer;

    [HideInInspector]
    AWSCredentials _credentials;
    IAmazonDynamoDB _client;
    DynamoDBContext _context;
    IAmazonS3 _s3Client;

    int extraGemsToAdd;
    bool isExtraGemsAdded;
    int fetchedFriendsScoreCounter;

    #region UserProfile Related

    /// <summary>
    /// DynamoDB table holding profile rows; the friends query reads it through its FB_Id-index
    /// secondary index.
    /// </summary>
    string UserProfileTableName = "gp_userprofile";

    /// <summary>
    /// Fixed list of level numbers kept in ascending order.
    /// </summary>
    List<int> HelpLevelNo = new List<int>() { 1, 2, 4, 5, 7, 9, 13, 17, 20, 23, 28, 36 };

    List<UsersProfileData> ProfileDatalist = new List<UsersProfileData>();

    List<UsersProfileData> lstProfileData = new List<UsersProfileData>();

    #endregion

    #region User Level Related

    string UserLevelTableName = "gp_leveldata";

    List<LevelData> lstUserLocalLevelsData = new List<LevelData>();
    List<LevelData> lstUserServerLevelsData = new List<LevelData>();
    /// <summary>
    /// Starts at level 1.
    /// </summary>
    int lastUnlockedBeforeSync = 1;

    #endregion

    #region User Purchase Related Stuff

    string UserPurchaseTableName = "gp_purchasedetails";
    public List<string> lstUserInAppTypes = new List<string>();
    List<UserPurchaseDetails> lstUserIAPHistory = new List<UserPurchaseDetails>();
    /// <summary>
    /// Static, so every instance of the manager shares one table handle.
    /// </summary>
    static Table UserPurchaseTable;

    #endregion

    #region User Xml Versions Related

    List<XmlVersionData> lstXmlVersions = new List<XmlVersionData>();

    #endregion

    #region User Profile Related

    bool shouldUpdateInAppData;
    bool shouldUpdateEmailUniqueId;
    string UserEmailTableName = "gp_useremaildata";

    #endregion

    [HideInInspector]
    public string Status_RuntimeEpisode = string.Empty;
    [HideInInspector]
    public bool CheckedForRuntimeEpisodeData;
    string LevelLoadConditionsTableName = "gp_level_conditions_data";
    string ThemeSaleConditionTableName = "gp_theme_sale_conditions_data";

    #region User Ads Data

    string AdsTableName = "gp_ads_data";
    string adtablehashkey = "ConditionalAds";

    #endregion

    #region User Offer Related

    string IndividualOfferTableName = "gp_dynamic_offers_individuals_data";
    string AllUsersOfferTableName = "gp_dynamic_offers_all_data";

    #endregion

    #region User Sessions Data

    string UserSessionTableName = "gp_session_data";
    List<SessionData> lstUserServerSessionsData = new List<SessionData>();

    #endregion

    #region Constants Table Lists

    public List<Dailyrewards_sequence> lstDailyBonusDetails = new List<Dailyrewards_sequence>();
    List<EpisodeLevelEventDetails> lstEpisodeLevelEvents = new List<EpisodeLevelEventDetails>();

    #endregion

    #region Payingusers IP Ranges

    int totalXMLToBeDownloaded = 0;
    /// <summary>
    /// Starts empty, with totalXMLToBeDownloaded at zero.
    /// </summary>
    string[] payingusersLevelXmls = new string[0];

    #endregion

    /// <summary>
    /// Builds the Cognito credentials on first use, using the east pool for Local (test) users and
    /// the west pool for everyone else. Once built they are reused until
    /// IpAddressManager_OnIpAddressFetched replaces them.
    /// </summary>
    AWSCredentials Credentials
    {
        get
        {
            if (_credentials == null)
            {
                if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Local) //Test
                {
                    _credentials = new CognitoAWSCredentials(
                        "us-east-1:YOUR_TEST_IDENTITY_POOL_ID", // Identity Pool ID
                        RegionEndpoint.USEast1); // Region
                }
                else
                {
                    _credentials = new CognitoAWSCredentials(
                        "us-west-2:YOUR_LIVE_IDENTITY_POOL_ID", // Identity Pool ID
                        RegionEndpoint.USWest2); // Region
                }
            }
            return _credentials;
        }
    }

    /// <summary>
    /// Creates the DynamoDB client on first use, in the same region as the credentials picked for
    /// the current user type. The helper methods call _client directly, so Awake and the IP-fetched
    /// handler read this property ahead of time to fill that field.
    /// </summary>
    protected IAmazonDynamoDB Client
    {
        get
        {
            if (_client == null)
            {
                if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Local) //Test
                {
                    _client = new AmazonDynamoDBClient(Credentials, RegionEndpoint.USEast1);
                }
                else
                {
                    _client = new AmazonDynamoDBClient(Credentials, RegionEndpoint.USWest2);
                }
            }
            return _client;
        }
    }

    /// <summary>
    /// Wraps whatever _client holds when it is first read, not the Client property, so the client
    /// must already be set; the IP-fetched handler nulls this field so it is rebuilt over the new
    /// client.
    /// </summary>
    public DynamoDBContext Context
    {
        get
        {
            if (_context == null)
            {
                _context = new DynamoDBContext(_client);
            }
            return _context;
        }
    }

    /// <summary>
    /// The S3 client always uses the west region, whatever the user type, with the shared
    /// credentials.
    /// </summary>
    IAmazonS3 S3Client
    {
        get
        {
            if (_s3Client == null)
            {
                _s3Client = new AmazonS3Client(Credentials, RegionEndpoint.USWest2);
            }
            return _s3Client;
        }
    }

    /// <summary>
    /// The subscription lasts only while the component is enabled, so a disabled manager does not
    /// rebuild its clients when the user type changes.
    /// </summary>
    void OnEnable()
    {
        IpAddressManager.OnIpAddressFetched += IpAddressManager_OnIpAddressFetched;
    }

    void OnDisable()
    {
        IpAddressManager.OnIpAddressFetched -= IpAddressManager_OnIpAddressFetched;
    }

    /// <summary>
    /// Runs once the IP lookup has settled the user type, so the credentials match the pool for
    /// that type.
    /// </summary>
    void IpAddressManager_OnIpAddressFetched()
    {
        //Reinitialize the Credentials Asn client
        if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Local)
        {
            _credentials = new CognitoAWSCredentials(
                        "us-east-1:YOUR_TEST_IDENTITY_POOL_ID", // Identity Pool ID
                        RegionEndpoint.USEast1); // Region
        }
        else
        {
            _credentials = new CognitoAWSCredentials(
                                    "us-west-2:YOUR_LIVE_IDENTITY_POOL_ID", // Identity Pool ID
                                    RegionEndpoint.USWest2); // Region
        }
        // All three cached clients are dropped because they were built over the old credentials.
        // Client is read again at once so the _client field that the helpers use directly is never
        // left null.
        _client = null;
        _context = null;
        _s3Client = null;
        _client = Client;
    }

    /// <summary>
    /// Reading Client fills _client early, while the user type may still be its initial value; the
    /// IP-fetched handler later rebuilds it.
    /// </summary>
    void Awake()
    {
        //Reinitialize the Credentials Asn client
        _client = Client;
    }

    void Start()
    {
        // Remote work starts only when sync is enabled and a connection exists. First comes the
        // constants fetch, then the session check.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            //1 Get all the lists(Popups related, misc constants etc) from AWS
            GetAllConstantsValues();

            //2 Get the session data
            CheckDataOnSessionUpdate();
        }

        // Finds the overlay objects by name under the UI canvas when none were assigned in the
        // inspector; a missing child makes Find return null and the following .gameObject throws.
        isSyncBefore = false;
        CalledFirstTime = true;
        if (GameUIController.Instance.UICanvas != null)
        {
            if (CommonSync == null)
            {
                CommonSync = GameUIController.Instance.UICanvas.transform.Find("CommonSync").gameObject;
            }
            if (FacebookSync == null)
            {
                FacebookSync = GameUIController.Instance.UICanvas.transform.Find("Facebook-Sync").gameObject;
            }
            if (FacebookSyncSuccess == null)
            {
                FacebookSyncSuccess = GameUIController.Instance.UICanvas.transform.Find("Facebook-Sync-Successful").gameObject;
            }
            if (FacebookSyncUnsuccess == null)
            {
                FacebookSyncUnsuccess = GameUIController.Instance.UICanvas.transform.Find("Facebook-Sync-Unsuccessful").gameObject;
            }
        }
    }

    /// <summary>
    /// Stamps every local level with the current unique id and the Facebook id, and saves each one
    /// to the level XML. Any level missing from the friends list under the player's own Facebook id
    /// is then added there with its score, so leaderboards include the player.
    /// </summary>
    public void FillListOnStartUp()
    {
        lstUserLocalLevelsData = UserProfile.LevelDetails;
        //Initialize the fbId and uniqueId of local data
        foreach (var level in UserProfile.LevelDetails)
        {
            level.Unique_Id = UserProfile.uniqueId;
            level.FB_Id = FacebookManager.Instance.MeId;
            UserProfile.instance.UpdateXmlData(level);
        }

        //check if friend local friend data is initialized
        for (int i = 0; i < lstUserLocalLevelsData.Count; i++)
        {
            if (FacebookManager.Instance.lstFriendsLevelData.FindIndex(f => f.FB_Id == FacebookManager.Instance.MeId && f.LevelNo == lstUserLocalLevelsData[i].LevelNo) == -1)
            {
                FacebookManager.Instance.lstFriendsLevelData.Add(new FriendsLevelData(FacebookManager.Instance.MeId, lstUserLocalLevelsData[i].LevelNo, lstUserLocalLevelsData[i].LevelScore));
            }
        }

        // A single save after the loops writes all the per-level updates at once.
        UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.LevelXml);
    }

    /// <summary>
    /// Moves the local level data and the friends entries from the default id over to the given
    /// Facebook id, then saves the level XML once.
    /// </summary>
    void SetLocalLevelsFbId(string fbId)
    {
        foreach (var level in UserProfile.LevelDetails)
        {
            level.Unique_Id = UserProfile.uniqueId;
            level.FB_Id = fbId;
            UserProfile.instance.UpdateXmlData(level);
        }

        // Only entries still carrying DefaultId are renamed; entries that already hold a real
        // Facebook id are left alone.
        List<FriendsLevelData> lstTempFriendsData = FacebookManager.Instance.lstFriendsLevelData.FindAll(f => f.FB_Id == FacebookManager.Instance.DefaultId);
        for (int i = 0; i < lstTempFriendsData.Count; i++)
        {
            lstTempFriendsData[i].FB_Id = fbId;
        }

        UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.LevelXml);
    }

    /// <summary>
    /// Wipes the player's local state: level lists, currency and gem counters, power usage
    /// counters, and the session, user and level stores. The given id, null by default, becomes the
    /// new unique id and is also written to PlayerPrefs.
    /// </summary>
    public void ClearAllLists(string uniqueId = null)
    {
        lstUserLocalLevelsData.Clear();
        lstUserServerLevelsData.Clear();

        UserProfile.uniqueId = uniqueId;
        PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);

        //Reseting User Essential stats
        UserProfile.ResetCurrency(0);
        UserProfile.ResetPurchasedGold(0);
        UserProfile.ResetFreeGold(0);
        UserProfile.ResetSpentGold(0);
        UserProfile.ResetGems(0);
        UserProfile.ResetPurchasedGems(0);
        UserProfile.ResetSpentGems(0);
        UserProfile.ResetFreeGems(0);

        //Power Related
        PlayerPrefs.SetInt("TotalPower1Used", 0);
        PlayerPrefs.SetInt("TotalPower2Used", 0);
        PlayerPrefs.SetInt("TotalPower3Used", 0);
        PlayerPrefs.SetInt("TotalPower4Used", 0);
        PlayerPrefs.SetInt("TotalPower7Used", 0);
        PlayerPrefs.SetInt("TotalPower9Used", 0);
        PlayerPrefs.SetInt("TotalPower11Used", 0);
        PlayerPrefs.SetInt("TotalPower12Used", 0);

        //Delete Session Data
        UserProfile.instance.DeleteSessionData();
        //Delete User Data
        UserProfile.instance.DeleteUserData();
        //Delete Level Data
        UserProfile.instance.DeleteLevelData();
    }

    /// <summary>
    /// Paired with DecreaseRequestCounter around each remote request so the overlay stays up until
    /// all of them finish.
    /// </summary>
    public void IncreaseRequestCounter()
    {
        RequestCounter++;
    }

    public void DecreaseRequestCounter()
    {
        RequestCounter--;
    }

    #region COMMON SYNC
    /// <summary>
    /// Shows the blocking overlay and switches off input and touch. If ShouldCallDisableLoading is
    /// true, a coroutine forces it off again after the given delay, in seconds.
    /// </summary>
    public void EnableCommonSync(bool ShouldCallDisableLoading = false, float delay = 0)
    {
        // Stops any earlier delayed hide first, so an old timer cannot close the overlay that this
        // call just opened.
        StopCoroutine("DisableCommonSycWithDelay");
        if (ShouldCallDisableLoading)
            StartCoroutine("DisableCommonSycWithDelay", delay);
        DisableAllowTouch();
        InputController.isLoading = true;
        InputController.Instance.DisableInput();
        CommonSync.SetActive(true);
        CommonSync.GetComponent<RectTransform>().SetAsLastSibling();
    }

    public IEnumerator DisableCommonSycWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        DisableCommonSync(true);
    }

    /// <summary>
    /// Example: after two increments and one decrement, RequestCounter is 1 and a plain call leaves
    /// the overlay up; passing true hides it anyway.
    /// </summary>
    public void DisableCommonSync(bool DisableForcefully = false)
    {
        if (RequestCounter <= 0 || DisableForcefully)
        {
            StopCoroutine("DisableCommonSycWithDelay");
            // Touch comes back one second after input does; DisableAllowTouch cancels this pending
            // call if the overlay opens again in the meantime.
            Invoke("EnableAllowTouch", 1);
            InputController.Instance.EnableInput();
            InputController.isLoading = false;
            CommonSync.SetActive(false);
        }
    }

    public void EnableAllowTouch()
    {
        allowTouch = true;
    }
    
    public void DisableAllowTouch()
    {
        CancelInvoke("EnableAllowTouch");
        allowTouch = false;
    }

    /// <summary>
    /// Shows the Facebook sync icon and sets a 30-second timeout. If the sync has not finished by
    /// then, DisableSyncIcon switches to the unsuccessful icon.
    /// </summary>
    public void EnableSyncIcon()
    {
        Invoke("DisableSyncIcon", 30);
        FacebookSync.SetActive(true);
        FacebookSync.GetComponent<RectTransform>().SetAsLastSibling();
    }

    /// <summary>
    /// Cancels the timeout, shows only the success icon and hides it after two seconds; the in-app
    /// user type is reported to analytics only for users over 13.
    /// </summary>
    public void EnableSyncSuccessIcon()
    {
        CancelInvoke("DisableSyncIcon");
        FacebookSync.SetActive(false);
        FacebookSyncUnsuccess.SetActive(false);
        FacebookSyncSuccess.SetActive(true);
        FacebookSyncSuccess.GetComponent<RectTransform>().SetAsLastSibling();

        StartCoroutine(DisableObject(FacebookSyncSuccess));
        if (Constants.isAgeAbove13)
        {
            GA_InappUserType();
        }
    }

    /// <summary>
    /// Does not cancel the 30-second timeout, so DisableSyncIcon can still run afterwards and show
    /// this icon again if a sync is still in progress.
    /// </summary>
    public void EnableSyncUnsuccessIcon()
    {
        FacebookSync.SetActive(false);
        FacebookSyncSuccess.SetActive(false);
        FacebookSyncUnsuccess.SetActive(true);
        FacebookSyncUnsuccess.GetComponent<RectTransform>().SetAsLastSibling();

        StartCoroutine(DisableObject(FacebookSyncUnsuccess));
        if (Constants.isAgeAbove13)
        {
            GA_InappUserType();
        }
    }

    /// <summary>
    /// Timeout handler for EnableSyncIcon.
    /// </summary>
    void DisableSyncIcon()
    {
        if (isSyncInProgress)
        {
            EnableSyncUnsuccessIcon();
        }
        if (CalledFirstTime)
        {
            CalledFirstTime = false;
        }
    }

    /// <summary>
    /// Used by both result icons to hide them two seconds after they appear.
    /// </summary>
    IEnumerator DisableObject(GameObject temp)
    {
        yield return new WaitForSeconds(2);
        temp.SetActive(false);
    }
    #endregion

    #region CHECK SESSION DATA
    public void CheckDataOnSessionUpdate()
    {
        // Does nothing while a sync is in progress, while the runtime episode status is "waiting",
        // or once the runtime episode data has been checked, so repeated session events do not
        // start overlapping syncs.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() && !isSyncInProgress && Status_RuntimeEpisode != "waiting" && !CheckedForRuntimeEpisodeData)
        {
            CheckForUnlockedLevelAndEpsiodeSync();
        }
    }

    #endregion

    #region Delete Cognito Id's
    /// <summary>
    /// Builds fresh credentials for the current pool and clears them, which removes the cached
    /// Cognito identity; the shared _credentials field is not touched.
    /// </summary>
    void RemoveCognitoId()
    {
        if (Constants.AWSSync)
        {
            CognitoAWSCredentials tempCred;
            if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Local) //Test
            {
                tempCred = new CognitoAWSCredentials(
                    "us-east-1:YOUR_TEST_IDENTITY_POOL_ID", // Identity Pool ID
                    RegionEndpoint.USEast1); // Region
            }
            else
            {
                tempCred = new CognitoAWSCredentials(
                    "us-west-2:YOUR_LIVE_IDENTITY_POOL_ID", // Identity Pool ID
                    RegionEndpoint.USWest2); // Region
            }
            tempCred.Clear();
        }
    }
    #endregion

    #region FetchCognitoId
    /// <summary>
    /// Makes sure UserProfile.uniqueId holds a Cognito identity id and reports Success or Exception
    /// through the callback. With sync disabled the callback is never called, and while the user
    /// type is Loading it waits and retries.
    /// </summary>
    public void FetchUserCognitoId(Action<RequestStatus> callback)
    {
        if (Constants.AWSSync)
        {
            if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Loading)
            {
                if (UserProfile.instance.isInternetAvailable())
                {
                    // An id that is already set is kept and reported as Success right away, with
                    // no Cognito call.
                    if (string.IsNullOrEmpty(UserProfile.uniqueId))
                    {
                        CognitoAWSCredentials tempCred;
                        if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Local) //Test
                        {
                            tempCred = new CognitoAWSCredentials(
                                "us-east-1:YOUR_TEST_IDENTITY_POOL_ID", // Identity Pool ID
                                RegionEndpoint.USEast1); // Region
                        }
                        else
                        {
                            tempCred = new CognitoAWSCredentials(
                                "us-west-2:YOUR_LIVE_IDENTITY_POOL_ID", // Identity Pool ID
                                RegionEndpoint.USWest2); // Region
                        }
                        // Tries the identity cached on the device first; only when none is cached
                        // does it ask Cognito over the network.
                        UserProfile.uniqueId = tempCred.GetCachedIdentityId();
                        if (string.IsNullOrEmpty(UserProfile.uniqueId))
                        {
                            tempCred.GetIdentityIdAsync(result =>
                            {
                                if (result.Exception != null)
                                {
                                    // Errors are logged only for non-live users; the caller gets
                                    // Exception either way and uniqueId stays empty.
                                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                    {
                                        DebugLogs("GetIdentityIdAsync", result.Exception.Message);
                                    }
                                    callback(RequestStatus.Exception);
                                }
                                else
                                {
                                    UserProfile.uniqueId = result.Response;
                                    PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);
                                    callback(RequestStatus.Success);
                                }
                            });
                        }
                        else
                        {
                            PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);
                            callback(RequestStatus.Success);
                        }
                    }
                    else
                    {
                        callback(RequestStatus.Success);
                    }
                }
                else
                {
                    callback(RequestStatus.Exception);
                }
            }
            else // loading
            {
                // The retry runs only when the check returns a settled type; if it still reports
                // Loading, the callback is never called.
                StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((type) =>
                {
                    if (type != IpAddressManager.GameUser.Loading)
                    {
                        FetchUserCognitoId(callback);
                    }
                }));
            }
        }
    }
    #endregion

    #region Friends Last Unlocked Level

    /// <summary>
    /// Raised once every friend's query has finished paging; a friend whose query fails never
    /// counts toward the total, so in that case it is not raised.
    /// </summary>
    public static event Action OnFriendsLastUnlockedLevelFetched;
    int totalFetchedFriendsCounter;
    /// <summary>
    /// Starts one profile query per playing friend other than the player. Each one copies the
    /// friend's highest unlocked level and unique id into the playing friends list.
    /// </summary>
    public void GetFriendsLastUnlockedLevels()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Loading)
            {
                // More than one entry is needed because the list may include the player, and the
                // player is filtered out below.
                if (FacebookManager.Instance.isUserLoggedIn() && FacebookManager.Instance.lstPlayingFriendsData.Count > 1)
                {
                    totalFetchedFriendsCounter = 0;
                    int totalFriendsCounter = 0;

                    List<PlayingFriendsData> lstTempFriendsData = FacebookManager.Instance.lstPlayingFriendsData.FindAll(f => f.id != FacebookManager.Instance.MeId);
                    totalFriendsCounter = lstTempFriendsData.Count;
                    // If every entry was the player, no query is sent and
                    // OnFriendsLastUnlockedLevelFetched is not raised.
                    if (totalFriendsCounter > 0)
                    {
                        for (int i = 0; i < lstTempFriendsData.Count; i++)
                        {
                            GetFriendsLastUnlockedLevelsHelper(new QueryRequest(), null, lstTempFriendsData[i].id, totalFriendsCounter);
                        }
                    }
                }
            }
            else // loading
            {
                StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Loading)
                    {
                        GetFriendsLastUnlockedLevels();
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Queries profile rows for one Facebook id and calls itself with LastEvaluatedKey until
    /// DynamoDB returns no more pages. On the last page it marks the friend as done and picks the
    /// best row.
    /// </summary>
    public void GetFriendsLastUnlockedLevelsHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string FB_Id, int totalFriends)
    {
        // A new list is created on each call, including each follow-up page call.
        List<FriendsAllData> lstFriendProfileData = new List<FriendsAllData>();

        request.TableName = UserProfileTableName;
        request.IndexName = "FB_Id-index";

        string keyExpression = "";
        Dictionary<string, AttributeValue> eavPairs = new Dictionary<string, AttributeValue>();

        keyExpression = "FB_Id = :v_id";
        eavPairs.Add(":v_id", new AttributeValue { S = FB_Id });

        request.KeyConditionExpression = keyExpression;
        request.ExpressionAttributeValues = eavPairs;
        // Asks DynamoDB to return the index results in descending sort-key order.
        request.ScanIndexForward = false;
        request.ExclusiveStartKey = lastKeyEvaluated;
        request.ReturnConsumedCapacity = ReturnConsumedCapacity.TOTAL;

        // The callback runs when the request completes, so several friends' queries may finish in
        // any order; the shared counter, not call order, decides completion.
        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> documentValue in result.Response.Items)
                {
                    lstFriendProfileData.Add(FillFriendsLastUnlockedLevels(documentValue));
                }

                // A missing or empty key means this was the final page.
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetFriendsLastUnlockedLevelsHelper(request, result.Response.LastEvaluatedKey, FB_Id, totalFriends);
                }
                else
                {
                    totalFetchedFriendsCounter++;
                    // The row with the highest level wins, and ties go to more gold. Example: rows
                    // (12, 300), (12, 500) and (9, 900) sort with (12, 500) first, so level 12 and
                    // that row's unique id are copied.
                    lstFriendProfileData = lstFriendProfileData.OrderByDescending(f => f.LastUnlockedLevel).ThenByDescending(f => f.Gold).ToList();
                    if (lstFriendProfileData.Count > 0)
                    {
                        int index = FacebookManager.Instance.lstPlayingFriendsData.FindIndex(f => f.id == lstFriendProfileData[0].FB_Id);
                        if (index > -1)
                        {
                            FacebookManager.Instance.lstPlayingFriendsData[index].LastUnlockedLevel = lstFriendProfileData[0].LastUnlockedLevel;
                            FacebookManager.Instance.lstPlayingFriendsData[index].uniqueId = lstFriendProfileData[0].Unique_Id;
                        }
                    }

                    // Equality with the total taken at the start means every friend's query has
                    // reached its last page.
                    if (totalFetchedFriendsCounter == totalFriends)
                    {
                        if (OnFriendsLastUnlockedLevelFetched != null)
                            OnFriendsLastUnlockedLevelFetched();
                    }
                }
            }
            else
            {
                // A failed page is only logged for non-live users; it is not counted, so the
                // completion event waits forever for this friend.
                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    DebugLogs("GetFriendsLastUnlockedLevelsHelper Query", result.Exception.Message);
                }
            }
        }, null);
    }

    /// <summary>
    /// Turns one DynamoDB item into a friend record, reading only FB_Id, Unique_Id,
    /// LastUnlockedLevel and Gold and ignoring other attributes. Missing attributes keep their
    /// default values.
    /// </summary>
    private FriendsAllData FillFriendsLastUnlockedLevels(Dictionary<string, AttributeValue> attributeList)
    {
        FriendsAllData tempFriendsAllData = new FriendsAllData();
        foreach (KeyValuePair<string, AttributeValue> pair in attributeList)
        {
            string attributeName = pair.Key;
            AttributeValue value = pair.Value;

            switch (attributeName)
            {
                case "FB_Id":
                    tempFriendsAllData.FB_Id = value.S;
                    break;
                case "Unique_Id":
                    tempFriendsAllData.Unique_Id = value.S;
                    break;
                case "LastUnlockedLevel":
                    // Numeric attributes arrive as strings in the N field and go through
                    // TryParseInt.
                    tempFriendsAllData.LastUnlockedLevel = ExtentionMenthods.TryParseInt(value.N);
                    break;
                case "Gold":
                    tempFriendsAllData.Gold = ExtentionMenthods.TryParseInt(value.N);
                    break;
            }
        }
        return tempFriendsAllData;
    }
    #endregion

    #region User Gold

    /// <summary>
    /// The bool argument is the result that the gold fetch passes to listeners.
    /// </summary>
    public static event Action<bool> OnUserGoldDetailFetched;

    /// <summary>
    /// Starts the gold query for the current unique id once the user type is settled, retrying
    /// through the IP manager's coroutine while it is Loading.
    /// </summary>
    public void GetUserGold()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Loading)
            {
                // This repeats the connection check made a few lines above.
                if (UserProfile.instance.isInternetAvailable())
                {
                    GetUserGoldDataHelper(new QueryRequest(), null, UserProfile.uniqueId);
                }
            }
            else // loading
            {
                StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Loading)
                    {
                        GetUserGold();
                    }
                }));
            }
        }
    }
    #endregion
}
