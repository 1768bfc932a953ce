/*
 * Loads the signed-in user's profile record from DynamoDB through the object-persistence Context
 * and copies its gold, gem, power, offer, ad and level-difficulty fields into UserProfile and
 * PlayerPrefs. When no record exists, it creates one from local state instead. The public entry
 * points first check sync and connectivity. When the IpAddressManager user type is still None,
 * they start the CheckForLocalUser coroutine and call themselves again once a non-None type is
 * reported. Load callbacks save the user XML and raise OnUserGoldDetailFetched, and both a full
 * profile load and a completed insert go on to GetUserLevelsData. Flags such as isSyncInProgress,
 * shouldUpdateInAppData, shouldUpdateEmailUniqueId and isExtraGemsAdded are shared with the rest
 * of the partial class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using UnityEngine;
using System.Linq;

public partial class DataBaseManager : Singleton<DataBaseManager> {

    #region internalFunction 

    /// <summary>
    /// Loads the profile whose hash key is FB_Id and overwrites the four local gold totals
    /// (balance, free, spent, purchased) with the server values, so the server wins outright and
    /// nothing is merged. The request and lastKeyEvaluated parameters are not read here. The object
    /// created on the next line is replaced by result.Result inside the callback.
    /// </summary>
    void GetUserGoldDataHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string FB_Id) {

        UsersProfileData fetchedUserProfileData = new UsersProfileData();
        Context.LoadAsync <UsersProfileData >(FB_Id, (result) => {
            if (result.Exception == null) {
                fetchedUserProfileData = result.Result;

                UserProfile.ResetCurrency(fetchedUserProfileData.Gold);
                UserProfile.ResetFreeGold(fetchedUserProfileData.FreeGold);
                UserProfile.ResetSpentGold(fetchedUserProfileData.SpentGold);
                UserProfile.ResetPurchasedGold(fetchedUserProfileData.PurchasedGold);

                // The user XML is saved only after all four resets, so the XML holds one
                // consistent set of server totals.
                UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.UserXml);
                if (OnUserGoldDetailFetched != null)
                    OnUserGoldDetailFetched(true);

            } else {
                // A load error is only logged, and only when the user type is not Live; local gold
                // is left unchanged and no event is raised.
                if (IpAddressManager.GameUser.Live != Singleton <IpAddressManager >.Instance.gameUserType)
                    DebugLogs("GetUserGoldDataHelper LoadAsync", result.Exception.Message);
            }
        });
    }

    /// <summary>
    /// Runs only when Constants.AWSSync is on and the internet is reachable. If the user type is
    /// None, it waits for CheckForLocalUser and retries itself with no arguments. A None result
    /// from that check ends the attempt without a further retry.
    /// </summary>
    public void GetUserGems() {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable()) {
            if (Singleton < IpAddressManager >.Instance.gameUserType != IpAddressManager.GameUser.None) {
                // Keys the load on UserProfile.uniqueId; the empty QueryRequest and null key only
                // fill the helper's signature.
                GetUserGemsDataHelper(new QueryRequest(), null, UserProfile.uniqueId);
            } else {
                StartCoroutine(Singleton < IpAddressManager >.Instance.CheckForLocalUser((IpAddressManager.GameUser userType) => {
                    if (IpAddressManager.GameUser.None != userType)
                        GetUserGems();
                }));
            }
        }
    }

    /// <summary>
    /// The gem version of GetUserGoldDataHelper. It overwrites balance, free, spent and purchased
    /// gems with the server values, saves the user XML and raises the same
    /// OnUserGoldDetailFetched(true) event that the gold path uses.
    /// </summary>
    void GetUserGemsDataHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string FB_Id) {

        UsersProfileData fetchedUserProfileData = new UsersProfileData();

        Context.LoadAsync <UsersProfileData >(FB_Id, (result) => {
            if (result.Exception == null) {
                fetchedUserProfileData = result.Result;

                UserProfile.ResetGems(fetchedUserProfileData.Gems);
                UserProfile.ResetFreeGems(fetchedUserProfileData.FreeGems);
                UserProfile.ResetSpentGems(fetchedUserProfileData.SpentGems);
                UserProfile.ResetPurchasedGems(fetchedUserProfileData.PurchasedGems);

                // The XML is saved before listeners are told the fetch finished, so a handler that
                // reads the XML sees the new gem totals.
                UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.UserXml);
                if (OnUserGoldDetailFetched != null)
                    OnUserGoldDetailFetched(true);

            } else {
                if (IpAddressManager.GameUser.Live != Singleton <IpAddressManager >.Instance.gameUserType)
                    DebugLogs("GetUserGemsDataHelper", result.Exception.Message);
            }
        });
    }

    /// <summary>
    /// Coroutine that waits delay seconds of scaled game time before acting. It re-checks AWSSync
    /// and connectivity after the wait, not before, so the conditions at the moment of the call
    /// decide. It calls GetUserProfileData with no id, which means a Cognito id fetch runs first.
    /// </summary>
    public IEnumerator GetProfileWithDelay(float delay) {
        yield return new WaitForSeconds(delay);
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable()) {
            GetUserProfileData();
        }
    }

    /// <summary>
    /// Get the user profile data.
    /// </summary>
    public void GetUserProfileData(string uniqueId = null) {
        // Either a Facebook login or a reachable internet is enough to proceed. Unlike
        // GetUserGems, this method does not test Constants.AWSSync itself.
        if (Singleton < FacebookManager >.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable()) {
            if (Singleton < IpAddressManager >.Instance.gameUserType != IpAddressManager.GameUser.None) {
                if (string.IsNullOrEmpty(uniqueId)) {
                    // With no id supplied, the Cognito id is fetched first and sync starts only on
                    // Success, reading UserProfile.uniqueId after the fetch completes. Any other
                    // status ends the call without setting isSyncInProgress.
                    FetchUserCognitoId((DataBaseManager.RequestStatus obj) => {

                        if (obj == RequestStatus.Success) {
                            // isSyncInProgress is raised before FillListOnStartUp and the load
                            // start; nothing in this file lowers it again.
                            isSyncInProgress = true;
                            FillListOnStartUp();
                            GetUserProfileDataHelper(UserProfile.uniqueId);
                        }
                    });

                } else {
                    isSyncInProgress = true;
                    FillListOnStartUp();
                    GetUserProfileDataHelper(uniqueId);
                }

            } else {
                // The retry passes the same uniqueId argument, so a caller-supplied id survives
                // the wait for the user type.
                StartCoroutine(Singleton < IpAddressManager >.Instance.CheckForLocalUser((IpAddressManager.GameUser userType) => {
                    if (IpAddressManager.GameUser.None != userType)
                        GetUserProfileData(uniqueId);
                }));
            }
        }
    }

    /// <summary>
    /// Reconciles the server record with the local profile. A null result means no record exists,
    /// so the local state is inserted as a new one. Otherwise, when the Facebook user has not
    /// changed, LastUnlockedLevel picks one of three cases: server ahead (adopt the server identity
    /// and totals, folding in local purchases), local ahead (keep the local state, folding in
    /// server purchases only on a first default login), or equal (take only server gems). When the
    /// user has changed, every server currency value overwrites the local one.
    /// </summary>
    void GetUserProfileDataHelper(string uniqueId) {

        UsersProfileData profileData = new UsersProfileData();

        Context.LoadAsync <UsersProfileData >(uniqueId, (result) => {
            if (result.Exception == null) {
                profileData = result.Result;

                if (profileData == null) {
                    InsertUserProfileData();
                } else {

                    // The episode fields are taken from the server before any branch, so they are
                    // updated in every case.
                    EpisodeReward = profileData.EpisodeRewardStatus;
                    EpisodeTime = profileData.EpisodeStartTime;

                    // isResource records whether server counters (shop opens, ads, in-app count,
                    // powers, first day, last level) are copied into local storage later on.
                    bool isResource = false;
                    bool ResetPurchase = false;
                    bool ResetGems = false;

                    if (!Singleton < FacebookManager >.Instance.isUserChanged) {

                        int purchase = 0;
                        int gems = 0;

                        // IsDefaultLogin is consumed on the first load that sees value 1 by moving
                        // it to 2, so the purchase merge below can happen at most once. The merge
                        // is enabled only when the server record's Unique_Id differs from the
                        // local id.
                        if (PlayerPrefs.GetInt("IsDefaultLogin", 0) == 1) {
                            PlayerPrefs.SetInt("IsDefaultLogin", 2);
                            if (profileData.Unique_Id != UserProfile.uniqueId) {
                                ResetPurchase = true;
                                ResetGems = true;
                            }
                        }

                        // Server ahead. For example, local purchased gold 50 and spent gold 20
                        // with ResetPurchase true give purchase = 30. With server Gold 100 the
                        // balance becomes 130, PurchasedGold becomes the server value plus 50, and
                        // SpentGold becomes the server value plus 20. The gem values follow the
                        // same pattern.
                        if (profileData.LastUnlockedLevel > UserProfile.LastUnlokedLevel) {

                            if (shouldUpdateInAppData) {
                                shouldUpdateInAppData = false;
                                // In this branch the local id is passed first and the server id
                                // second; the local-ahead branch below swaps the order. Clearing
                                // shouldUpdateInAppData first makes this happen at most once.
                                GetOldInAppData(UserProfile.uniqueId, profileData.Unique_Id);
                            }

                            // Adopting the server's id and saving it under UserUniqueId makes
                            // later saves write to the server's record key.
                            UserProfile.uniqueId = profileData.Unique_Id;
                            PlayerPrefs.SetString("UserUniqueId", UserProfile.uniqueId);
                            Singleton < FacebookManager >.Instance.MeId = profileData.FB_Id;

                            if (ResetPurchase) {
                                // Only a positive purchased total triggers the subtraction. If
                                // spent exceeds purchased, the difference is negative and lowers
                                // the adopted balance by that amount.
                                if (UserProfile.GetPurchasedGold() > 0) {
                                    purchase = UserProfile.GetPurchasedGold() - UserProfile.GetSpentGold();
                                }
                                if (UserProfile.GetPurchasedGems() > 0) {
                                    gems = UserProfile.GetPurchasedGems() - UserProfile.GetSpentGems();
                                }
                            }

                            UserProfile.ResetCurrency(profileData.Gold + purchase);
                            UserProfile.ResetFreeGold(profileData.FreeGold);
                            // GetPurchasedGold is read before ResetPurchasedGold runs, so the sum
                            // uses the local value from before the reset.
                            UserProfile.ResetPurchasedGold(profileData.PurchasedGold + UserProfile.GetPurchasedGold());
                            UserProfile.ResetSpentGold(profileData.SpentGold + UserProfile.GetSpentGold());

                            UserProfile.ResetGems(profileData.Gems + gems);
                            UserProfile.ResetFreeGems(profileData.FreeGems);
                            UserProfile.ResetPurchasedGems(profileData.PurchasedGems + UserProfile.GetPurchasedGems());
                            UserProfile.ResetSpentGems(profileData.SpentGems + UserProfile.GetSpentGems());

                            UserProfile.UpdateActiveDaysPrefs(profileData.LastPlayedDate, profileData.ActivePlayingDays, true);
                            UserProfile.UpdateSpentAmount(profileData.TotalSpentAmount, true);

                            isResource = true;

                        } else if (profileData.LastUnlockedLevel < UserProfile.LastUnlokedLevel) {

                            // Local ahead. Local balances stay, and the email id update runs once,
                            // guarded by its flag.
                            if (shouldUpdateEmailUniqueId) {
                                shouldUpdateEmailUniqueId = false;
                                UpdateUserEmailId();
                            }

                            if (shouldUpdateInAppData) {
                                shouldUpdateInAppData = false;
                                GetOldInAppData(profileData.Unique_Id, UserProfile.uniqueId);
                            }

                            // For example, server purchased gold 40 and spent gold 10 give
                            // purchase = 30, so the local purchased total grows by 40 and the
                            // spent total by 10. The gold balance itself is not touched here,
                            // unlike the gem balance below.
                            if (ResetPurchase && profileData.PurchasedGold > 0) {
                                purchase = profileData.PurchasedGold - profileData.SpentGold;

                                if (purchase > 0) {
                                    UserProfile.ResetPurchasedGold(profileData.PurchasedGold + UserProfile.GetPurchasedGold());
                                    UserProfile.ResetSpentGold(profileData.SpentGold + UserProfile.GetSpentGold());
                                }
                            }

                            if (ResetGems) {
                                // Keeps whichever free-gem count is larger, so free gems never
                                // drop in this branch.
                                if (profileData.FreeGems > UserProfile.GetFreeGems()) {
                                    UserProfile.ResetFreeGems(profileData.FreeGems);
                                }

                                if (profileData.PurchasedGems > 0) {
                                    gems = profileData.PurchasedGems - profileData.SpentGems;
                                    if (gems > 0) {
                                        // The balance is replaced with the server Gems plus the
                                        // unspent server purchases and is not added to the local
                                        // balance. For example, server Gems 15, purchased 20 and
                                        // spent 5 give a balance of 30.
                                        UserProfile.ResetGems(profileData.Gems + gems);
                                        UserProfile.ResetPurchasedGems(profileData.PurchasedGems + UserProfile.GetPurchasedGems());
                                        UserProfile.ResetSpentGems(profileData.SpentGems + UserProfile.GetSpentGems());
                                    }
                                    // The server in-app count is added to the local PlayerPrefs
                                    // count. This branch never sets isResource, so the later
                                    // overwrite of TotalInAppCount does not undo this sum.
                                    if (profileData.TotalInAppCount > 0) {
                                        int inAppCount = profileData.TotalInAppCount + PlayerPrefs.GetInt("TotalInAppCount", 0);
                                        PlayerPrefs.SetInt("TotalInAppCount", inAppCount);
                                    }
                                }
                            }
                        } else {

                            // Equal levels take only the server's gem values. Gold stays local and
                            // isResource stays false.
                            UserProfile.ResetGems(profileData.Gems);
                            UserProfile.ResetFreeGems(profileData.FreeGems);
                            UserProfile.ResetSpentGems(profileData.SpentGems);
                            UserProfile.ResetPurchasedGems(profileData.PurchasedGems);

                        }
                    } else {

                        // A changed Facebook user takes every server currency value and the
                        // active-day and spend data, then resets the local episode reward prefs.
                        UserProfile.ResetCurrency(profileData.Gold);
                        UserProfile.ResetFreeGold(profileData.FreeGold);
                        UserProfile.ResetSpentGold(profileData.SpentGold);
                        UserProfile.ResetPurchasedGold(profileData.PurchasedGold);

                        UserProfile.ResetGems(profileData.Gems);
                        UserProfile.ResetFreeGems(profileData.FreeGems);
                        UserProfile.ResetSpentGems(profileData.SpentGems);
                        UserProfile.ResetPurchasedGems(profileData.PurchasedGems);

                        UserProfile.UpdateActiveDaysPrefs(profileData.LastPlayedDate, profileData.ActivePlayingDays, true);
                        UserProfile.UpdateSpentAmount(profileData.TotalSpentAmount, true);

                        isResource = true;

                        UserProfile.instance.ResetEpisodeRewardPrefs();
                    }

                    // GemsToAdd is applied at most once while isExtraGemsAdded stays true. A
                    // positive amount also increments the in-app count. A negative amount removes
                    // gems. Zero leaves the flag false, so a later load checks GemsToAdd again.
                    if (!isExtraGemsAdded) {
                        extraGemsToAdd = profileData.GemsToAdd;
                        if (extraGemsToAdd > 0) {
                            UserProfile.AddGems(extraGemsToAdd, false, "Purchased");
                            extraGemsToAdd = 0;
                            isExtraGemsAdded = true;

                            UserProfile.instance.UpdateTotalInAppCount();
                        } else if (extraGemsToAdd < 0) {
                            UserProfile.AddGems(extraGemsToAdd, false, "Purchased");
                            extraGemsToAdd = 0;
                            isExtraGemsAdded = true;
                        }
                    }

                    if (isResource) {

                        // These overwrite the local counters with the server values. They run only
                        // when one of the branches above adopted the server state.
                        PlayerPrefs.SetInt("ShopOpenCount", profileData.ShopOpenCount);
                        PlayerPrefs.SetInt("TotalAdsShown", profileData.TotalAdsShown);
                        PlayerPrefs.SetInt("TotalInAppCount", profileData.TotalInAppCount);

                        UserProfile.instance.SetPlayingDay(profileData.FirstPlayingDay);
                        // The last unlocked level is set here before the difficulty check further
                        // down compares against UserProfile.LastUnlokedLevel.
                        UserProfile.SetLastUnlokedLevel(profileData.LastUnlockedLevel);

                        // Power fields are stored as count_used, the format InsertUserProfileData
                        // writes. The part after the first underscore becomes the used total:
                        // "3_7" gives 7, and a value without an underscore gives 0.
                        PlayerPrefs.SetInt("TotalPower1Used", profileData.HammerPower.Contains("_") ? profileData.HammerPower.Split('_')[1].TryParseInt() : 0);
                        PlayerPrefs.SetInt("TotalPower2Used", profileData.SwapPower.Contains("_") ? profileData.SwapPower.Split('_')[1].TryParseInt() : 0);
                        PlayerPrefs.SetInt("TotalPower3Used", profileData.VerticleStripe.Contains("_") ? profileData.VerticleStripe.Split('_')[1].TryParseInt() : 0);
                        PlayerPrefs.SetInt("TotalPower4Used", profileData.HorizontalStripe.Contains("_") ? profileData.HorizontalStripe.Split('_')[1].TryParseInt() : 0);
                        PlayerPrefs.SetInt("TotalPower7Used", profileData.RainbowPower.Contains("_") ? profileData.RainbowPower.Split('_')[1].TryParseInt() : 0);
                        PlayerPrefs.SetInt("TotalPower9Used", profileData.BombPower.Contains("_") ? profileData.BombPower.Split('_')[1].TryParseInt() : 0);
                        PlayerPrefs.SetInt("TotalPower11Used", profileData.OnFirePower.Contains("_") ? profileData.OnFirePower.Split('_')[1].TryParseInt() : 0);
                        PlayerPrefs.SetInt("TotalPower12Used", profileData.MovesPlusPower.Contains("_") ? profileData.MovesPlusPower.Split('_')[1].TryParseInt() : 0);
                    }

                    // Offer ids from 1 to 99 start an offer-data fetch. A missing or "NA" start
                    // date sets doCheckForOffer. Any other date sets doCheckForOffer only if the
                    // offer is more than 21 days old.
                    UserOfferId = profileData.UserOfferId;
                    DateForOfferTableRangeKey = profileData.UserOfferStartDate;
                    if (UserOfferId > 0 && UserOfferId < 100) {
                        DateForOfferTableRangeKey = profileData.UserOfferStartDate;
                        isFetchingOfferData = true;
                        GetUserOfferData();
                    } else if (string.IsNullOrEmpty(profileData.UserOfferStartDate) || profileData.UserOfferStartDate == "NA") {
                        doCheckForOffer = true;
                    } else {
                        // If TryParse fails it sets the out value to DateTime.MinValue, so the
                        // seed is discarded, the age is far over 21 days and doCheckForOffer
                        // becomes true. A start date 10 days old gives false; one 30 days old
                        // gives true.
                        DateTime serverOfferDateTime = Singleton < IpAddressManager >.Instance.GetCurrentServerTime();
                        DateTime.TryParse(profileData.UserOfferStartDate, out serverOfferDateTime);
                        if ((Singleton < IpAddressManager >.Instance.GetCurrentServerTime() - serverOfferDateTime).TotalDays > 21)
                            doCheckForOffer = true;
                        else
                            doCheckForOffer = false;
                    }

                    // Saves the user XML once, after all currency and counter changes above.
                    UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.UserXml);

                    if (Singleton < AdMobController >.Instance.CheckIfAdsToBeServed())
                        UpdateAdAvailbleUsers();

                    // Only the value 1 enables server ads; 0 or any other number disables them.
                    Singleton < AdMobController >.Instance.IsAdvertEnabledFromServer = profileData.IsAdEnabledFromServer == 1 ? true : false;

                    if (Singleton < AdMobController >.Instance.IsAdvertEnabledFromServer)
                        UpdateAdsAffectedUsers();

                    // InstalledGames is a comma-separated list, and each entry is passed to
                    // AddInstalledGames exactly as split, without trimming.
                    if (profileData.InstalledGames != null) {
                        var games = profileData.InstalledGames.Split(',');
                        foreach (var item in games) {
                            UserProfile.instance.AddInstalledGames(item);
                        }
                    }

                    // The number before the first underscore is compared with the local last
                    // level. If it is ahead, the string is stored. If it is equal, the string is
                    // stored only when that level's LevelType is "M" and is cleared otherwise. If
                    // it is behind, the string is cleared. For example, 12 against a local 10 is
                    // stored. A null, empty or "NA" value leaves the stored preference as it was.
                    if (!string.IsNullOrEmpty(profileData.NextLevelWithDifficulty) && profileData.NextLevelWithDifficulty != "NA") {
                        var levelDifficulty = profileData.NextLevelWithDifficulty.Split('_');
                        if (levelDifficulty[0].TryParseInt() > UserProfile.LastUnlokedLevel) {
                            PlayerPrefs.SetString("NextLevelDifficulty", profileData.NextLevelWithDifficulty);
                        } else if (levelDifficulty[0].TryParseInt() == UserProfile.LastUnlokedLevel) {
                            var currLevel = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel);
                            if (currLevel != null && currLevel.LevelType == "M") {
                                PlayerPrefs.SetString("NextLevelDifficulty", profileData.NextLevelWithDifficulty);
                            } else {
                                PlayerPrefs.SetString("NextLevelDifficulty", string.Empty);
                            }
                        } else {
                            PlayerPrefs.SetString("NextLevelDifficulty", string.Empty);
                        }
                    }
                    // Trim removes only the outer whitespace of the whole list, not spaces around
                    // each comma. Every named XML is downloaded from the test path for non-Live
                    // users and from the live path for Live users.
                    if (profileData.XmlName != null && profileData.XmlName != "NA") {

                        payingusersLevelXmls = profileData.XmlName.Trim().Split(',');

                        if (payingusersLevelXmls != null && payingusersLevelXmls.Length > 0) {
                            foreach (var obj in payingusersLevelXmls) {
                                if (IpAddressManager.GameUser.Live != Singleton<IpAddressManager>.Instance.gameUserType)
                                    DownloadPayingUserLevelXML(obj, "gummyparadise-test/special-levels");
                                else
                                    DownloadPayingUserLevelXML(obj, "gummyparadise/special-levels");
                            }
                        }
                    }
                    // Listeners are notified after the XML save and after the downloads have been
                    // started, not after they finish. Level data is then loaded with the same key
                    // used for this profile load.
                    if (OnUserGoldDetailFetched != null)
                        OnUserGoldDetailFetched(true);

                    GetUserLevelsData(uniqueId);
                }
            } else {
                // A failed load is logged for users other than Live, and then nothing else runs:
                // no insert, no event and no level-data load.
                if (IpAddressManager.GameUser.Live != Singleton <IpAddressManager >.Instance.gameUserType)
                    DebugLogs("GetUserProfileDataHelper", result.Exception.Message);
            }
        });
    }

    /// <summary>
    /// Builds a complete profile from local state and saves it under UserProfile.uniqueId. Offer
    /// id, GemsToAdd, XmlName and the offer date start at neutral values (0 or "NA"), and NewUser
    /// is 1. The help and non-help statistics are split by whether a level number is in
    /// HelpLevelNo. shouldUpdateRequest is only passed along on the retry.
    /// </summary>
    public void InsertUserProfileData(bool shouldUpdateRequest = false, Action<RequestStatus> callback = null) {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable()) {
            if (Singleton < FacebookManager >.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable()) {
                if(Singleton < IpAddressManager >.Instance.gameUserType != IpAddressManager.GameUser.None) {
                    // The power fields use the count_used format that GetUserProfileDataHelper
                    // later splits on the underscore.
                    UsersProfileData data = new UsersProfileData() {
                        Unique_Id = UserProfile.uniqueId,
                        FB_Id = Singleton < FacebookManager >.Instance.MeId,
                        LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                        Gold = UserProfile.CurrencyBalance,
                        FreeGold = UserProfile.GetFreeGold(),
                        PurchasedGold = UserProfile.GetPurchasedGold(),
                        SpentGold = UserProfile.GetSpentGold(),
                        Gems = UserProfile.GemsBalance,
                        FreeGems = UserProfile.GetFreeGems(),
                        PurchasedGems = UserProfile.GetPurchasedGems(),
                        SpentGems = UserProfile.GetSpentGems(),
                        SellType = "0",
                        UserType = UserProfile.instance.currentUserType.ToString(),
                        HammerPower = UserProfile.instance.GetPowerCount(1) + "_" + PlayerPrefs.GetInt("TotalPower1Used", 0),
                        SwapPower = UserProfile.instance.GetPowerCount(2) + "_" + PlayerPrefs.GetInt("TotalPower2Used", 0),
                        VerticleStripe = UserProfile.instance.GetPowerCount(3) + "_" + PlayerPrefs.GetInt("TotalPower3Used", 0),
                        HorizontalStripe = UserProfile.instance.GetPowerCount(4) + "_" + PlayerPrefs.GetInt("TotalPower4Used", 0),
                        RainbowPower = UserProfile.instance.GetPowerCount(7) + "_" + PlayerPrefs.GetInt("TotalPower7Used", 0),
                        BombPower = UserProfile.instance.GetPowerCount(9) + "_" + PlayerPrefs.GetInt("TotalPower9Used", 0),
                        MovesPlusPower = UserProfile.instance.GetPowerCount(11) + "_" + PlayerPrefs.GetInt("TotalPower11Used", 0),
                        OnFirePower = UserProfile.instance.GetPowerCount(12) + "_" + PlayerPrefs.GetInt("TotalPower12Used", 0),
                        FirstPlayingDay = UserProfile.firstPlayingDay.ToString("yyyy-MM-dd HH':'mm':'ss"),
                        ShopOpenCount = UserProfile.GetShopOpenCount(),
                        UserName = UserProfile.UserName,
                        TotalSpentAmount = UserProfile.instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").Value.TryParseInt(),
                        AdvertisingId = string.IsNullOrEmpty(Singleton < AdvertIdController >.Instance.AdvertisingId) ? "NA" : Singleton < AdvertIdController >.Instance.AdvertisingId,
                        TotalInAppCount = UserProfile.GetTotalInAppCount(),
                        Version = UserProfile.instance.AppVersion,
                        PlatForm = UserProfile.instance.PlatForm,
                        EmailId = UserProfile.UserEmailId,
                        LastPlayedDate = Singleton < IpAddressManager >.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                        DeviceInfo = UserProfile.instance.DeviceInfo,
                        LanguageCode = Singleton < LocaleManager >.Instance.GetCurrentLocale().languageLocale,
                        InstalledGames = UserProfile.instance.OtherInstalledGames,
                        TotalMultiRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalMultiRescueCount),
                        TotalRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalRescueCount),
                        ShowAds = Singleton < AdMobController >.Instance.CheckIfAdsToBeServed() ? 1 : 0,
                        IsAdEnabledFromServer = Singleton < AdMobController >.Instance.IsAdvertEnabledFromServer ? 1 : 0,
                        UserOfferId = 0,
                        XmlName = "NA",
                        GemsToAdd = 0,
                        UserOfferStartDate = "NA",
                        TotalPlayingDays = 1,
                        ActivePlayingDays = 1,
                        MaxSessionPerDay = 0,
                        EpisodeStartTime = "0",
                        EpisodeRewardStatus = "NA",
                        DeviceRam = SystemInfo.systemMemorySize,
                        DeviceModel = SystemInfo.deviceModel,
                        DeviceOS = SystemInfo.operatingSystem,
                        OneSignalUserId = Singleton < OneSignalController >.Instance.Userid,
                        TotalPlayingTime = UserProfile.instance.GetTotalSessionDuration(1, false),
                        GameLoadingTime = UserProfile.instance.GameLoadingTime,
                        UpdatedDate = Singleton < IpAddressManager >.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                        UpdatedDateTime = Singleton < IpAddressManager >.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                        FBGender = Singleton<FacebookManager>.Instance.MeGender,
                        FBAge_Range = Singleton<FacebookManager>.Instance.MeAge_Range,
                        IpAddress = Singleton<IpAddressManager>.Instance.IpAddress,
                        CountryCode = Singleton<InAppDataManager>.Instance.CurrancyCode,
                        FBEmailId = string.IsNullOrEmpty(Singleton < FacebookManager >.Instance.FBEmailId) ? "NA" : Singleton < FacebookManager >.Instance.FBEmailId,
                        InstalledVersion = UserProfile.instance.AppVersion,
                        NewUser = 1,
                        AvgAdsPerSession = Singleton < AdMobController >.Instance.GetAvgAdsPerSession(),
                        TotalSessions = Singleton < SessionManager >.Instance.SessionCount,
                        TotalAdsShown = Singleton < AdMobController >.Instance.GetTotalAdsShown(),
                        GeneratePower = UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowersCreated),
                        PowerComb = UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowerCombinationsWithRainbow) +
                        UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowerCombinationsWithoutRainbow),
                        TwoRainbow = UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.TwoRainbowCombined),
                        RainbowTapCounts = UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.RainbowTapCounts),
                        HelpGeneratePower = UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowersCreated),
                        HelpPowerComb = UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowerCombinationsWithRainbow) +
                        UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowerCombinationsWithoutRainbow),
                        HelpTwoRainbow = UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.TwoRainbowCombined),
                        HelpRainbowTapCounts = UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.RainbowTapCounts),
                    };

                    // LastUnlockedLevel is reported as 0 for a player who has not started. That
                    // means level 1 with no stored data, or level 1 with zero retries and a zero
                    // score.
                    LevelData lastLevel = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel);
                    if (lastLevel != null) {
                        data.LastLevelRetry = lastLevel.TotalLevelRetry;
                        if (lastLevel.TotalLevelRetry == 0 && lastLevel.LevelScore == 0 && UserProfile.LastUnlokedLevel == 1) {
                            data.LastUnlockedLevel = 0;
                        }
                    } else {
                        data.LastLevelRetry = 0;
                        if (UserProfile.LastUnlokedLevel == 1) {
                            data.LastUnlockedLevel = 0;
                        }
                    }

                    // On a successful save the callback gets Success, and then level data is
                    // loaded for the same uniqueId.
                    Context.SaveAsync <UsersProfileData >(data, (result) => {
                        if (result.Exception != null) {
                            if (callback != null)
                                callback(RequestStatus.Success);

                            if (IpAddressManager.GameUser.Live != Singleton <IpAddressManager >.Instance.gameUserType)
                                DebugLogs("InsertUserProfileData PutItemAsync", result.Exception.Message);
                        } else {

                            if (callback != null)
                                callback(RequestStatus.Success);

                            GetUserLevelsData(UserProfile.uniqueId);
                        }
                    });
                } else {
                    // When the user type is unknown, the insert waits for CheckForLocalUser and
                    // then retries with the original arguments; a None result drops the insert.
                    StartCoroutine(Singleton < IpAddressManager >.Instance.CheckForLocalUser((IpAddressManager.GameUser type) => {
                        if (IpAddressManager.GameUser.None != type)
                            InsertUserProfileData(shouldUpdateRequest, callback);
                    }));
                }
            }
        }
    }
    #endregion
}
