/*
 * Sends player support messages, feedback, ad-attribution details, cross-promotion banner clicks,
 * share events, shop visits and level-load conditions to DynamoDB tables through the shared
 * Context, and downloads episode XML files from S3 into local storage. Nearly every upload first
 * checks Constants.AWSSync and connectivity, and also checks that IpAddressManager does not mark
 * the player as a Test user. When the user type is still Test, most methods run the
 * CheckForLocalUser coroutine and call themselves again if the answer is not Test. Every request
 * is asynchronous: results arrive in callbacks, and errors are logged through DebugLogs only when
 * the user type is not Live. Episode downloads share the totalXMLToBeDownloaded counter, and
 * OnEpisodeXMLDownloaded is raised when that counter drops back to zero.
 */
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    #region SupportData

    /// <summary>
    /// Builds one SupportData row from a snapshot of the profile, device and currency state and
    /// saves it with Context.SaveAsync. The callback receives Success or Exception only when a save
    /// is actually attempted. If the age check, sync flag, connectivity or Test-user check stops
    /// the method, the callback is never called, so callers must not wait on it.
    /// </summary>
    public void InsertSupportData(string email, string queryType, string message, Action<RequestStatus> callback)
    {
        // Under-13 players send nothing at all, and unlike the other gates this one never falls
        // through to a retry.
        if (!Constants.isAgeAbove13)
            return;

        // A Test user is simply skipped here; this method has no CheckForLocalUser retry path,
        // unlike most of the others below.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() && Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Test)
        {
            // IsPaying is "1" only when the total in-app count is greater than 1, so a player with
            // exactly one purchase is sent as "0". An empty advertising id is stored as the
            // literal "NA". Server time is read once for each date field, with RegisterDate and
            // UpdatedDateTime using seconds precision and UpdatedDate using the day only.
            SupportData supportData = new SupportData()
            {
                Unique_Id = UserProfile.uniqueId,
                RegisterDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                Email = email,
                AppVersion = UserProfile.instance.AppVersion,
                OS = SystemInfo.operatingSystem,
                Platform = UserProfile.instance.PlatForm,
                Model = SystemInfo.deviceModel,
                IsPaying = UserProfile.GetTotalInAppCount() > 1 ? "1" : "0",
                Comment = message,
                FacebookId = Singleton<FacebookManager>.Instance.MeId,
                LastUnlockedLevel = UserProfile.LastUnlokedLevel.ToString(),
                Gold = UserProfile.CurrencyBalance.ToString(),
                PurchasedGold = UserProfile.GetPurchasedGold().ToString(),
                SpentGold = UserProfile.GetSpentGold().ToString(),
                FreeGold = UserProfile.GetFreeGold().ToString(),
                Gems = UserProfile.GemsBalance,
                FreeGems = UserProfile.GetFreeGems(),
                PurchasedGems = UserProfile.GetPurchasedGems(),
                SpentGems = UserProfile.GetSpentGems(),
                UserName = UserProfile.UserName,
                AdvertisingId = string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId) ? "NA" : Singleton<AdvertIdController>.Instance.AdvertisingId,
                QueryType = queryType,
                UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
            };

            // When the flag is off, AppsflyerId is left at whatever default SupportData gives it.
            if (Constants.isAppFlyerEnable)
            {
                supportData.AppsflyerId = AppsFlyer.getAppsFlyerId();
            }

            // SaveAsync writes the whole object under its key, so a save for the same key replaces
            // the stored row instead of adding a second one.
            Context.SaveAsync(supportData, (result) =>
            {
                if (result.Exception != null)
                {
                    // Failure details are written to the debug log for non-Live users only; Live
                    // players just get RequestStatus.Exception.
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("InsertSupportData", result.Exception.Message);
                    }
                    if (callback != null)
                    {
                        callback(RequestStatus.Exception);
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(RequestStatus.Success);
                    }
                }
            });
        }
    }

    #endregion

    #region FeedbackData

    /// <summary>
    /// Saves a FeedbackData row built from the same profile snapshot as support data, minus the
    /// email and query type. Unlike InsertSupportData, every path that does not save ends by
    /// calling the callback with Exception, so a non-null callback is always answered once.
    /// </summary>
    public void InsertFeedbackData(string message, Action<RequestStatus> callback)
    {
        // This branch does not check for a Test user, so feedback from a known Test user is still
        // uploaded.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            FeedbackData data = new FeedbackData()
            {
                Unique_Id = UserProfile.uniqueId,
                RegisterDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                AppVersion = UserProfile.instance.AppVersion,
                OS = SystemInfo.operatingSystem,
                Platform = UserProfile.instance.PlatForm,
                Model = SystemInfo.deviceModel,
                IsPaying = UserProfile.GetTotalInAppCount() > 1 ? "1" : "0",
                Comment = message,
                FacebookId = Singleton<FacebookManager>.Instance.MeId,
                LastUnlockedLevel = UserProfile.LastUnlokedLevel.ToString(),
                Gold = UserProfile.CurrencyBalance.ToString(),
                PurchasedGold = UserProfile.GetPurchasedGold().ToString(),
                SpentGold = UserProfile.GetSpentGold().ToString(),
                FreeGold = UserProfile.GetFreeGold().ToString(),
                Gems = UserProfile.GemsBalance,
                FreeGems = UserProfile.GetFreeGems(),
                PurchasedGems = UserProfile.GetPurchasedGems(),
                SpentGems = UserProfile.GetSpentGems(),
                UserName = UserProfile.UserName,
                AdvertisingId = string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId) ? "NA" : Singleton<AdvertIdController>.Instance.AdvertisingId,
                UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
            };

            if (Constants.isAppFlyerEnable)
            {
                data.AppsflyerId = AppsFlyer.getAppsFlyerId();
            }
            Context.SaveAsync(data, (result) =>
            {
                if (result.Exception != null)
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("InsertFeedbackData", result.Exception.Message);
                    }
                    if (callback != null)
                    {
                        callback(RequestStatus.Exception);
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(RequestStatus.Success);
                    }
                }
            });
        }
        else
        {
            // Reached when sync is off or there is no connectivity. The coroutine resolves the
            // user type before the method decides whether to retry.
            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
            {
                // The retry repeats the sync and connectivity test at the same moment, so the
                // recursive call goes straight into the saving branch instead of looping back
                // here.
                if (obj != IpAddressManager.GameUser.Test && Constants.AWSSync && UserProfile.instance.isInternetAvailable())
                {
                    InsertFeedbackData(message, callback);
                }
                else if (callback != null)
                {
                    // Covers both a Test result and a device that is still offline or has sync
                    // disabled.
                    callback(RequestStatus.Exception);
                }
            }));
        }
    }

    #endregion

    #region UpdateUser
   
    /// <summary>
    /// Asks the server about new episodes once the player has reached the last bundled episode. It
    /// sends only one request at a time: Status_RuntimeEpisode stays "waiting" until
    /// GetEpisodeUpdateDataHelper's callback moves it on.
    /// </summary>
    public void CheckForUnlockedLevelAndEpsiodeSync()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Test)
            {
                // Episodes are treated as 40 levels each. For example, with staticEpisodes = 5 the
                // threshold is (5 - 1) * 40 = 160, so the request starts only when
                // LastUnlokedLevel is 161 or higher.
                if (UserProfile.LastUnlokedLevel > ((UserProfile.instance.staticEpisodes - 1) * 40) && Status_RuntimeEpisode != "waiting")
                {
                    // Setting the flag before the asynchronous call stops repeated calls made
                    // while the request is still in flight from sending duplicate requests.
                    Status_RuntimeEpisode = "waiting";
                    // Debug builds query the fixed version key "0.0.0" instead of the real app
                    // version, so they read one shared row rather than the row for the release
                    // version.
                    if (Debug.isDebugBuild)
                    {
                        GetEpisodeUpdateData("0.0.0", UserProfile.instance.PlatForm);
                    }
                    else
                    {
                        GetEpisodeUpdateData(UserProfile.instance.AppVersion, UserProfile.instance.PlatForm);
                    }
                }
            }
            else
            {
                // For a Test user the whole check, including the level threshold, runs again after
                // CheckForLocalUser reports a non-Test type.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Test)
                    {
                        CheckForUnlockedLevelAndEpsiodeSync();
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Entry point for the episode lookup; it starts the helper with a fresh QueryRequest and no
    /// last evaluated key.
    /// </summary>
    public void GetEpisodeUpdateData(string appversion, string platform)
    {
        QueryRequest request = new QueryRequest();
        GetEpisodeUpdateDataHelper(request, null, appversion, platform);
    }
    /// <summary>
    /// Loads the EpisodeUpdateData row for this version and platform and, if one exists, passes its
    /// TotalLevels to UpdateManager.CheckForNewEpisode.
    /// </summary>
    private void GetEpisodeUpdateDataHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string appversion, string platform)
    {
        EpisodeUpdateData episodeData = new EpisodeUpdateData();
        // Uses the two-key LoadAsync overload: appversion is the hash key and platform is the
        // range key.
        Context.LoadAsync<EpisodeUpdateData>(appversion, platform, (result) =>
        {
            // Both flags are set before the result is inspected, so even a failed request clears
            // "waiting" and a later CheckForUnlockedLevelAndEpsiodeSync call can try again.
            Status_RuntimeEpisode = "GotResponse";
            CheckedForRuntimeEpisodeData = true;
            if (result.Exception == null)
            {
                episodeData = result.Result;
                // A null result means no row exists for this version and platform, and
                // UpdateManager is not told anything.
                if (episodeData != null)
                {
                    Singleton<UpdateManager>.Instance.CheckForNewEpisode(episodeData.TotalLevels);
                }
            }
            else
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    DebugLogs("GetEpisodeUpdateDataHelper", result.Exception.Message);
                }
            }
        });
    }
    #endregion

    #region Appsflyer
    /// <summary>
    /// Writes this player's attribution details, such as media source, campaign, purchase count and
    /// level, into AppsflyerPayingDetails under the player's unique id. The save replaces any row
    /// already stored under that id.
    /// </summary>
    public void InsertAppsflyerPayingUsers()
    {
        if (Constants.AWSSync)
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Test)
            {
                // Attribution is uploaded only when the lowercased af_status contains "non". Any
                // status without that substring is skipped silently, with no retry.
                if (UserProfile.instance.isInternetAvailable() && Singleton<AppsFlyerManager>.Instance.af_status.ToLower().Contains("non"))
                {
                    // Empty attribution strings are stored as "NA", so none of the three columns
                    // is ever written empty.
                    AppsflyerPayingDetails appsflyerPayingDetails = new AppsflyerPayingDetails()
                    {
                        Unique_Id = UserProfile.uniqueId,
                        MediaSource = string.IsNullOrEmpty(Singleton<AppsFlyerManager>.Instance.MediaSource) ? "NA" : Singleton<AppsFlyerManager>.Instance.MediaSource,
                        CampaignId = string.IsNullOrEmpty(Singleton<AppsFlyerManager>.Instance.CampaignId) ? "NA" : Singleton<AppsFlyerManager>.Instance.CampaignId,
                        CampaignName = string.IsNullOrEmpty(Singleton<AppsFlyerManager>.Instance.CampaignName) ? "NA" : Singleton<AppsFlyerManager>.Instance.CampaignName,
                        TotalInApp = UserProfile.GetTotalInAppCount(),
                        LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                    };

                    Context.SaveAsync(appsflyerPayingDetails, (result) =>
                    {
                        if (result.Exception != null)
                        {
                            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            {
                                DebugLogs("InsertAppsflyerPayingUsers", result.Exception.Message);
                            }
                        }
                    });
                }
            }
            else
            {
                // After CheckForLocalUser reports a non-Test type, the method re-enters from the
                // top and checks the sync flag and user type again.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Test)
                    {
                        InsertAppsflyerPayingUsers();
                    }
                }));
            }
        }
    }
    /// <summary>
    /// Reads the player's existing AppsflyerPayingDetails row and refreshes its attribution,
    /// purchase count and level. If no row exists yet, it creates one through
    /// InsertAppsflyerPayingUsers.
    /// </summary>
    public void UpdateAppsflyerPayingUsers()
    {
        if (Constants.AWSSync)
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Test)
            {
                if (UserProfile.instance.isInternetAvailable() && Singleton<AppsFlyerManager>.Instance.af_status.ToLower().Contains("non"))
                {
                    AppsflyerPayingDetails appsflyerPayingDetails = new AppsflyerPayingDetails();

                    // The table is keyed by the unique id alone, so this uses the single-key
                    // LoadAsync overload.
                    Context.LoadAsync<AppsflyerPayingDetails>(UserProfile.uniqueId, (result) =>
                    {
                        if (result.Exception == null)
                        {
                            appsflyerPayingDetails = result.Result;
                            // A missing row is not an error. InsertAppsflyerPayingUsers repeats
                            // every guard before it writes.
                            if (appsflyerPayingDetails == null)
                            {
                                InsertAppsflyerPayingUsers();
                            }
                            else
                            {
                                // Only these five fields are refreshed; any other columns already
                                // on the loaded row are saved back unchanged.
                                appsflyerPayingDetails.MediaSource = string.IsNullOrEmpty(Singleton<AppsFlyerManager>.Instance.MediaSource) ? "NA" : Singleton<AppsFlyerManager>.Instance.MediaSource;
                                appsflyerPayingDetails.CampaignId = string.IsNullOrEmpty(Singleton<AppsFlyerManager>.Instance.CampaignId) ? "NA" : Singleton<AppsFlyerManager>.Instance.CampaignId;
                                appsflyerPayingDetails.CampaignName = string.IsNullOrEmpty(Singleton<AppsFlyerManager>.Instance.CampaignName) ? "NA" : Singleton<AppsFlyerManager>.Instance.CampaignName;
                                appsflyerPayingDetails.TotalInApp = UserProfile.GetTotalInAppCount();
                                appsflyerPayingDetails.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
                                Context.SaveAsync(appsflyerPayingDetails, (result1) =>
                                {
                                    if (result1.Exception != null)
                                    {
                                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                        {
                                            DebugLogs("UpdateAppsflyerPayingUsers SaveAsync Exceptoion: ", result1.Exception.Message);
                                        }
                                    }
                                });
                            }
                        }
                        else
                        {
                            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            {
                                DebugLogs("UpdateAppsflyerPayingUsers LoadAsync Exceptoion: ", result.Exception.Message);
                            }
                        }
                    });
                }
            }
            else
            {
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Test)
                    {
                        UpdateAppsflyerPayingUsers();
                    }
                }));
            }
        }
    }
    #endregion
    #region EpisodesAndLevelXml

    /// <summary>
    /// Raised with the bucket and file name of whichever download finished last, once no episode
    /// XML downloads are still pending. Subscribers get no per-file success information, and failed
    /// downloads also count as finished.
    /// </summary>
    public static event Action<string, string> OnEpisodeXMLDownloaded;
    /// <summary>
    /// Lists the content bucket and starts a download for each object whose key contains
    /// episodebucket. Each match adds to totalXMLToBeDownloaded before its download starts, which
    /// lets the completion event wait for the whole batch.
    /// </summary>
    public void GetEpisodesTotalXML(string episodebucket)
    {
        ListObjectsRequest request = new ListObjectsRequest();
        // Live players read the production bucket and every other user type reads the test bucket;
        // DownloadEpisodeXMLHelper chooses between them the same way.
        if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
        {
            request.BucketName = "game-content-bucket";
        }
        else
        {
            request.BucketName = "game-content-bucket-test";
        }
        S3Client.ListObjectsAsync(request, (responseObject) =>
        {
            if (responseObject.Exception == null)
            {
                // Only the objects returned by this single ListObjects call are used; no further
                // pages are requested.
                responseObject.Response.S3Objects.ForEach((o) =>
                {
                    // This is a substring test, so a key that contains episodebucket anywhere, not
                    // just as its leading folder, is also treated as a match.
                    if (o.Key.Contains(episodebucket))
                    {
                        // Example: with episodebucket "ep5" the key "ep5/level3.xml" becomes
                        // "level3.xml". The folder entry "ep5/" becomes empty and is skipped, so
                        // it never adds to the counter.
                        string fileName = o.Key.Replace(episodebucket + "/", string.Empty);
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            // The counter must go up before the download starts. Otherwise a
                            // download that completes early could bring it to zero and raise the
                            // event while later files are still queued.
                            totalXMLToBeDownloaded++;
                            DownloadEpisodeXMLHelper(episodebucket, fileName);
                        }
                    }
                });
            }
            else
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    DebugLogs("UpdateManager GetEpisodesTotalXML Exception", null);
                }
            }
        });

    }

    /// <summary>
    /// Downloads a single named XML file and takes part in the same counter, so if a batch is in
    /// flight the event waits for this file too.
    /// </summary>
    public void DownloadEpisodeXML(string episodebucket, string xmlname)
    {
        totalXMLToBeDownloaded++;
        DownloadEpisodeXMLHelper(episodebucket, xmlname);
    }

    /// <summary>
    /// Fetches one object, parses it as XML and saves it locally under an encrypted name. The
    /// shared counter is decremented whatever the outcome.
    /// </summary>
    private void DownloadEpisodeXMLHelper(string episodebucket, string xmlname)
    {
        string bucketPath = "game-content-bucket";

        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
        {
            bucketPath = "game-content-bucket-test";
        }

        // The episode folder is appended to the bucket name, so xmlname is looked up as a key
        // inside that folder path.
        S3Client.GetObjectAsync(bucketPath + "/" + episodebucket, xmlname, (responseObj) =>
        {
            string data = null;
            GetObjectResponse response = responseObj.Response;

            if (response != null && response.ResponseStream != null)
            {
                try
                {
                    using (StreamReader reader = new StreamReader(response.ResponseStream))
                    {
                        // XDocument.Parse throws on malformed or empty text, and the catch below
                        // handles it, so a bad file is logged and not saved.
                        data = reader.ReadToEnd().Trim().ToString();

                        XDocument doc = XDocument.Parse(data);
                        // The saved file name is the encrypted form of xmlname. Any '/' in the
                        // encrypted text is replaced with '#' so the name stays a single file name
                        // and does not create subfolders.
                        string fileName = DataEncryptor.Encrypt(xmlname).Replace('/', '#');
                        SaveXMLToDataPathForEpisode(fileName, doc);
                    }
                }
                catch (Exception e)
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateManager DownloadEpisodeXML Exception", e.Message);
                    }
                }
            }
            else
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    DebugLogs("UpdateManager DownloadEpisodeXML Exception", null);
                }
            }
            // Decrementing on success and failure alike means one failed download can never hold
            // back the completion event.
            totalXMLToBeDownloaded--;
            // Example: with three queued files the counter goes 3, 2, 1, 0, and the event fires
            // only after the third callback, whichever file that turns out to be.
            if (totalXMLToBeDownloaded == 0 && OnEpisodeXMLDownloaded != null)
            {
                OnEpisodeXMLDownloaded(episodebucket, xmlname);
            }
        });
    }

    /// <summary>
    /// Writes the document into the Episodelevels persistent directory; the final true is passed on
    /// to XMLParser.SaveXMLToPath unchanged.
    /// </summary>
    private void SaveXMLToDataPathForEpisode(string xmlName, XDocument xDoc)
    {
        XMLParser.SaveXMLToPath(xDoc, xmlName, XMLParser.PersistantDirectory.Episodelevels.ToString(), true);
    }
    #endregion

    #region CrossPlatformAds
    /// <summary>
    /// Records a banner click for one promoted game title. If the row for this player and title
    /// already exists its counters are increased; otherwise InsertCrossPlatformAdsData creates the
    /// row with starting values.
    /// </summary>
    public void UpdateCrossPlatformAdsData(string gameTitle, int bannerId, string clickedFrom, int clickedDownload)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Test)
            {
                CrossPlatformBannersData data = new CrossPlatformBannersData();
                // Rows are keyed by the unique id as hash key and gameTitle as range key, so each
                // player has one row per promoted title.
                Context.LoadAsync<CrossPlatformBannersData>(UserProfile.uniqueId, gameTitle, (result) =>
                {
                    if (result.Exception == null)
                    {
                        data = result.Result;
                        // A missing row starts the insert path, which repeats every guard and sets
                        // the counters to 1 instead of adding to them.
                        if (data == null)
                        {
                            InsertCrossPlatformAdsData(gameTitle, bannerId, clickedFrom, clickedDownload);
                        }
                        else
                        {
                            // A bannerId outside 1 to 4 leaves all banner counters unchanged, but
                            // the click-source and status fields below are still updated and
                            // saved.
                            switch (bannerId)
                            {
                                case 1:
                                    data.Banner1 += 1;
                                    break;
                                case 2:
                                    data.Banner2 += 1;
                                    break;
                                case 3:
                                    data.Banner3 += 1;
                                    break;
                                case 4:
                                    data.Banner4 += 1;
                                    break;
                            }
                            // clickedFrom is compared with the enum member names as strings. A
                            // value that matches none of the three leaves every click-source
                            // counter unchanged.
                            if (clickedFrom == AdsManager.BannerClickedFrom.EpisodeBanner.ToString())
                            {
                                data.EpisodeClick += 1;
                            }
                            else if (clickedFrom == AdsManager.BannerClickedFrom.LevelComplete.ToString())
                            {
                                data.LevelCompleteClick += 1;
                            }
                            else if (clickedFrom == AdsManager.BannerClickedFrom.LifeController.ToString())
                            {
                                data.LifeControllerClick = 1;
                            }

                            // These fields are overwritten with current values rather than added
                            // to. FacebookLogin is 1 whenever MeId differs from FacebookManager's
                            // DefaultId, and IsPaying is 1 after any purchase at all.
                            data.ClickDownload = clickedDownload;
                            data.FacebookLogin = Singleton<FacebookManager>.Instance.MeId != Singleton<FacebookManager>.Instance.DefaultId ? 1 : 0;
                            data.IsPaying = UserProfile.GetTotalInAppCount() > 0 ? 1 : 0;
                            data.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                            data.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                            Context.SaveAsync<CrossPlatformBannersData>(data, (result1) =>
                            {
                                if (result1.Exception != null)
                                {
                                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                    {
                                        DebugLogs("UpdateCrossPlatformAdsData SaveAsync", result1.Exception.Message);
                                    }
                                }
                            });
                        }
                    }
                    else
                    {
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        {
                            DebugLogs("UpdateCrossPlatformAdsData LoadAsync", result.Exception.Message);
                        }
                    }
                });
            }
            else
            {
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Test)
                    {
                        UpdateCrossPlatformAdsData(gameTitle, bannerId, clickedFrom, clickedDownload);
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Marks an existing row for this player and title with DownloadStatus = 1. If no row exists,
    /// nothing is written, and the PlayerPrefs flag is not set either.
    /// </summary>
    public void UpdateCrossPlatformAdsStatus(string gameTitle)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Test)
            {
                CrossPlatformBannersData data = new CrossPlatformBannersData();
                Context.LoadAsync<CrossPlatformBannersData>(UserProfile.uniqueId, gameTitle, (result) =>
                {
                    if (result.Exception == null)
                    {
                        data = result.Result;
                        // A missing row is ignored here; this method never creates one.
                        if (data != null)
                        {

                            data.DownloadStatus = 1;
                            Context.SaveAsync<CrossPlatformBannersData>(data, (result1) =>
                            {
                                if (result1.Exception != null)
                                {
                                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                    {
                                        DebugLogs("UpdateCrossPlatformAdsStatus SaveAsync", result1.Exception.Message);
                                    }
                                }
                                else
                                {
                                    // The local "Clicked" + gameTitle flag is set to 2 only after
                                    // the server save succeeds, so a failed save leaves the local
                                    // state as it was.
                                    PlayerPrefs.SetInt("Clicked" + gameTitle, 2);
                                }
                            });
                        }
                    }
                    else
                    {
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        {
                            DebugLogs("UpdateCrossPlatformAdsStatus LoadAsync", result.Exception.Message);
                        }
                    }
                });
            }
            else
            {
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Test)
                    {
                        UpdateCrossPlatformAdsStatus(gameTitle);
                    }
                }));
            }
        }
    }

    #endregion

    #region ShareData
    /// <summary>
    /// Saves one SharingUserData row describing a share attempt, including where it came from,
    /// where it went, and whether the share completed and earned a reward. Both bools default to
    /// false and are stored as 0 or 1.
    /// </summary>
    public void InsertSharingData(string sharingFrom, string sharingTo, bool isRewardGiven = false, bool isShareDone = false)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Test)
            {
                // TotalPlayingFriends counts the entries in lstPlayingFriendsData whose id differs
                // from the player's own MeId, so the player's own entry is not counted. IsPaying
                // here needs more than one purchase.
                SharingUserData data = new SharingUserData()
                {
                    Unique_Id = UserProfile.uniqueId,
                    LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                    PlayingDay = UserProfile.instance.GetPlayingDay(),
                    IsPaying = UserProfile.GetTotalInAppCount() > 1 ? 1 : 0,
                    RewardGiven = (isRewardGiven ? 1 : 0),
                    TotalPlayingFriends = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.Where(f => f.id != Singleton<FacebookManager>.Instance.MeId).Count(),
                    Platform = UserProfile.instance.PlatForm,
                    DeviceInfo = UserProfile.instance.DeviceInfo,
                    AppVersion = UserProfile.instance.AppVersion,
                    SharingFrom = sharingFrom,
                    SharingTo = sharingTo,
                    ShareDone = (isShareDone ? 1 : 0),
                    SharingDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                    UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                    UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                };
                // An empty advertising id is stored as "NA", the same as in the support and
                // feedback rows.
                data.AdvertisingId = string.IsNullOrEmpty(Singleton<AdvertIdController>.Instance.AdvertisingId) ? "NA" : Singleton<AdvertIdController>.Instance.AdvertisingId;
                Context.SaveAsync(data, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        {
                            DebugLogs("InsertSharingData", result.Exception.Message);
                        }
                    }
                });
            }
            else
            {
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Test)
                    {
                        InsertSharingData(sharingFrom, sharingTo, isRewardGiven, isShareDone);
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Creates a fresh CrossPlatformBannersData row for this player and title, with the clicked
    /// banner and click source set to 1. UpdateCrossPlatformAdsData calls it when no row exists
    /// yet.
    /// </summary>
    public void InsertCrossPlatformAdsData(string gameTitle, int bannerId, string clickedFrom, int clickedDownload)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Test)
            {
                // A new row always starts with DownloadStatus 0; only UpdateCrossPlatformAdsStatus
                // later changes it to 1.
                CrossPlatformBannersData data = new CrossPlatformBannersData()
                {
                    Unique_Id = UserProfile.uniqueId,
                    GameTitle = gameTitle,
                    ClickDownload = clickedDownload,
                    DownloadStatus = 0, //0 For Not Install, 1 For Install
                    IsPaying = UserProfile.GetTotalInAppCount() > 0 ? 1 : 0,
                    FacebookLogin = Singleton<FacebookManager>.Instance.MeId != Singleton<FacebookManager>.Instance.DefaultId ? 1 : 0,
                    UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                    UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                };
                // For a bannerId outside 1 to 4, no banner counter is set and the row is saved
                // without one.
                switch (bannerId)
                {
                    case 1:
                        data.Banner1 = 1;
                        break;
                    case 2:
                        data.Banner2 = 1;
                        break;
                    case 3:
                        data.Banner3 = 1;
                        break;
                    case 4:
                        data.Banner4 = 1;
                        break;
                    default:
                        break;
                }

                // The click source is matched by enum name, the same way the update path matches
                // it.
                if (clickedFrom == AdsManager.BannerClickedFrom.EpisodeBanner.ToString())
                {
                    data.EpisodeClick = 1;
                }
                else if (clickedFrom == AdsManager.BannerClickedFrom.LevelComplete.ToString())
                {
                    data.LevelCompleteClick = 1;
                }
                else if (clickedFrom == AdsManager.BannerClickedFrom.LifeController.ToString())
                {
                    data.LifeControllerClick = 1;
                }

                Context.SaveAsync(data, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        {
                            DebugLogs("InsertCrossPlatformAdsData", result.Exception.Message);
                        }
                    }
                });
            }
            else
            {
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Test)
                    {
                        InsertCrossPlatformAdsData(gameTitle, bannerId, clickedFrom, clickedDownload);
                    }
                }));
            }
        }
    }

    #endregion

    #region ShopOpenToPurchase
    /// <summary>
    /// Logs a shop visit with its source screen, time spent, the in-app item clicked and the
    /// purchase counters. A player's first visits are not recorded because of the threshold below.
    /// </summary>
    public void InsertUserShopDetails(string openFrom, float spentTime, string clickedInApp, int shopOpenBeforePurchase, string screenName)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Test)
            {
                // Rows are written only when the stored shop-open count is greater than 2. For
                // example, a count of 2 sends nothing and a count of 3 sends a row.
                if (UserProfile.GetShopOpenCount() > 2)
                {
                    UserShopDetails data = new UserShopDetails()
                    {
                        Unique_Id = UserProfile.uniqueId,
                        TotalShopOpenCount = UserProfile.GetShopOpenCount(),
                        SpentTime = spentTime,
                        ClickedInApp = string.IsNullOrEmpty(clickedInApp) ? "NA" : clickedInApp,
                        IsPaying = UserProfile.GetTotalInAppCount() > 0 ? 1 : 0,
                        TotalInApp = UserProfile.GetTotalInAppCount(),
                        OpenFrom = openFrom,
                        OpenBeforePurchase = shopOpenBeforePurchase,
                        LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                        OpenDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                        ScreenName = screenName,
                        UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                        UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                    };

                    // A new DynamoDBOperationConfig with no settings changed is passed, so the
                    // save runs with the context's defaults.
                    Context.SaveAsync(data, new DynamoDBOperationConfig(), (result) =>
                    {
                        if (result.Exception != null)
                        {
                            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            {
                                DebugLogs("InsertUserShopDetails", result.Exception.Message);
                            }
                        }
                    });
                }

            }
            else
            {
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Test)
                    {
                        InsertUserShopDetails(openFrom, spentTime, clickedInApp, shopOpenBeforePurchase, screenName);
                    }
                }));
            }
        }
    }

    #endregion

    #region GameLinkAds
    /// <summary>
    /// Checks whether a row exists for this level-load condition. If it does not,
    /// InsertLevelConditionData is called; if it does, the work goes to UpdateLevelAffectedUsers
    /// together with shouldUpdateAffectedUsers. This method does not check for a Test user.
    /// </summary>
    public void UpdateLevelLoadConditionsTable(string condition, bool shouldUpdateAffectedUsers = false)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            // condition must not be null, because ToString is called on it before the request is
            // sent.
            Context.LoadAsync<LevelLoadConditionDetails>(condition.ToString(), (result) =>
            {
                if (result.Exception == null)
                {
                    LevelLoadConditionDetails data = result.Result;
                    // A null result means the condition has no row yet, so the insert path runs
                    // instead of the update path.
                    if (data == null)
                    {
                        InsertLevelConditionData(condition.ToString());
                    }
                    else
                    {
                        UpdateLevelAffectedUsers(condition.ToString(), shouldUpdateAffectedUsers);
                    }
                }
                else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateLevelLoadConditionsTable LoadAsync", result.Exception.Message);
                    }
                }
            });
        }
    }
    #endregion
}
