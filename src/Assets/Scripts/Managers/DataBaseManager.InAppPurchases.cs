/*
 * Keeps a player's in-app purchase records, profile currency totals and downloaded level files in
 * sync with cloud storage: purchase and profile rows go through the DynamoDB object-persistence
 * context or raw paged queries, and level XML comes from S3. Nearly every entry point first checks
 * the sync flag or connectivity and whether the user type is known; if the type is still None it
 * starts the user-type check coroutine and calls itself again once a type is known. Purchase rows
 * are keyed by order id and found per player through the Unique_Id index, so a restore reads the
 * old id's rows page by page and saves each one again under the new id. Level downloads share the
 * lstXmlVersions queue, and the stored XML version number moves forward only once that queue has
 * been emptied. Callbacks, where given, receive Success or Exception, and error logging is limited
 * to non-Live user types.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;

using UnityEngine;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    #region methods related to UserInAppData

    #region UserPurchaseDetails
    /// <summary>
    /// Builds one purchase row from the product id saved in PlayerPrefs, its SKU data and the
    /// current session and profile counters, then saves it through the persistence context. With no
    /// internet the callback gets Exception at once. With an unknown user type the method waits for
    /// the user-type check and then calls itself with no arguments.
    /// </summary>
    public void InsertUserPurchaseData(bool updateProcessComplete = false, System.Action<RequestStatus> callback = null)
    {
        // Offline is reported as Exception right away, so callers don't wait for a save that will
        // never be attempted.
        if (UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
            {
                // The SKU lookup depends on the product id saved under this key; the reward text,
                // description, prices and sku of the row all come from that entry.
                string currentProductId = PlayerPrefs.GetString("ProductId", string.Empty);
                SkuData skuData = Singleton<InAppDataManager>.Instance.GetSkuDataForKey(currentProductId);
                // Order_Id comes from the current receipt id. UpdateUserPurchaseData later loads
                // the row by this same receipt id, so the two values have to match.
                UserPurchaseDetails userPurchaseData = new UserPurchaseDetails()
                {
                    CurrancyCode = Singleton<InAppDataManager>.Instance.CurrancyCode,
                    Order_Id = Singleton<InAppDataManager>.Instance.OrderReceiptId,
                    Unique_Id = UserProfile.uniqueId,
                    PurchasedGems = skuData.rewardtext.TryParseInt(),
                    InAppType = skuData.inappdescription,
                    Plateform = UserProfile.instance.PlatForm,
                    PlayingDay = UserProfile.instance.GetPlayingDay(),
                    ProcessComplete = 0,
                    ProcessType = "0", // default 0
                    PurchaseDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                    SessionCount = Singleton<SessionManager>.Instance.SessionCount,
                    ShopOpenCount = UserProfile.GetShopOpenCount(),
                    Verified = Singleton<InAppDataManager>.Instance.isVerifiedInApp ? 1 : 0,
                    price = (string.IsNullOrEmpty(skuData.price.ToString()) ? "0" : skuData.price.ToString()),
                    LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                    Baseprice = skuData.baseprice,
                    UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                    UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                    sku = skuData.sku
                };

                // A caller that already knows the purchase was processed, such as
                // UpdateUserPurchaseData when the stored row has vanished, passes true so the new
                // row is written as complete.
                if (updateProcessComplete)
                {
                    userPurchaseData.ProcessComplete = 1;
                }

                // FBLogin is 1 only when the Facebook id differs from the default placeholder id,
                // meaning a real account is signed in.
                int IsFBLogin = Singleton<FacebookManager>.Instance.MeId != Singleton<FacebookManager>.Instance.DefaultId ? 1 : 0;
                userPurchaseData.FBLogin = IsFBLogin;

                // The retry count belongs to the last unlocked level; if that level has no data
                // yet the row records 0 retries.
                LevelData levelData = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, false);
                if (levelData != null)
                {
                    userPurchaseData.LevelRetry = levelData.TotalLevelRetry;
                }
                else
                {
                    userPurchaseData.LevelRetry = 0;
                }
                // The save is asynchronous. The callback runs from the SDK completion handler,
                // reporting Exception when the result carries an exception and Success otherwise.
                Context.SaveAsync<UserPurchaseDetails>(userPurchaseData, (result) =>
                {
                    if (result.Exception != null)
                    {
                        DebugLogs("InsertUserPurchaseData", result.Exception.Message);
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
                // The user type is still unresolved, so the purchase is retried once the check
                // finishes with any type other than None; if it stays None, nothing is written.
                StartCoroutine(
                    Singleton<IpAddressManager>.Instance.CheckForLocalUser
                    (
                        type =>
                        {
                            if (type != IpAddressManager.GameUser.None)
                            {
                                InsertUserPurchaseData();
                            }
                        })
                    );
            }
        }
        else
        {
            if (callback != null)
            {
                callback(RequestStatus.Exception);
            }
        }
    }

    /// <summary>
    /// Marks the current order as processed. The row is loaded by the receipt id and then saved
    /// again with ProcessComplete set to 1 and fresh update timestamps. If no row exists for that
    /// id, a new one is inserted already marked complete.
    /// </summary>
    public void UpdateUserPurchaseData(System.Action<RequestStatus> callback = null)
    {
        // The method does nothing when cloud sync is switched off or there is no connection, and
        // the callback is not invoked in that case.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // With no receipt id there is no key to load by, so the method returns without a
            // callback.
            if (!string.IsNullOrEmpty(Singleton<InAppDataManager>.Instance.OrderReceiptId))
            {
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
                {
                    UserPurchaseDetails fetchedUserPurchaseData = new UserPurchaseDetails();
                    Context.LoadAsync<UserPurchaseDetails>(Singleton<InAppDataManager>.Instance.OrderReceiptId, (result) =>
                    {
                        if (result.Exception == null)
                        {
                            // A load with no exception but a null result means no row exists under
                            // this order id.
                            fetchedUserPurchaseData = result.Result;
                            if (fetchedUserPurchaseData == null)
                            {
                                // purchase data got deleted
                                InsertUserPurchaseData(true, (obj) =>
                                {
                                    if (obj == RequestStatus.Success)
                                    {
                                        if (callback != null)
                                        {
                                            callback(RequestStatus.Success);
                                        }
                                    }
                                    else
                                    {
                                        if (callback != null)
                                        {
                                            callback(RequestStatus.Exception);
                                        }
                                    }
                                });
                            }
                            else
                            {
                                // Only the completion flag and the two update stamps change; every
                                // other stored field keeps its value from the load.
                                fetchedUserPurchaseData.ProcessComplete = 1;
                                fetchedUserPurchaseData.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                                fetchedUserPurchaseData.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");

                                Context.SaveAsync<UserPurchaseDetails>(fetchedUserPurchaseData, (res) =>
                                {
                                    if (res.Exception != null)
                                    {
                                        // Failures are logged only for non-Live user types, but
                                        // the callback still receives Exception for every type.
                                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                        {
                                            DebugLogs("UpdateUserPurchaseData SaveAsync", res.Exception.Message);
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
                        else
                        {
                            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            {
                                DebugLogs("UpdateUserPurchaseData LoadAsync", result.Exception.Message);
                            }
                        }
                    });
                }
                else
                {
                    // Once the user type resolves to something other than None, the update runs
                    // again with the same callback.
                    StartCoroutine(
                        Singleton<IpAddressManager>.Instance.CheckForLocalUser
                        (
                            obj =>
                            {
                                if (obj != IpAddressManager.GameUser.None)
                                {
                                    UpdateUserPurchaseData(callback);
                                }
                            })
                        );
                }
            }
        }
    }

    #endregion

    #region UserProfileData

    /// <summary>
    /// Copies the local gold and gem balances and counters onto the player's stored profile row.
    /// The row is loaded by unique id, overwritten field by field and saved. If no row exists,
    /// InsertUserProfileData creates one instead. When shouldUpdateRequest is true, every
    /// completion path of the load and the save decrements the request counter and calls
    /// DisableCommonSync(false).
    /// </summary>
    public void UpdateUserProfileGolds(bool shouldUpdateRequest = false, System.Action<RequestStatus> callback = null)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
            {
                if (Singleton<FacebookManager>.Instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
                {
                    UsersProfileData usersProfileDataRetrieved = new UsersProfileData();
                    // Loading first and then saving the whole object keeps any stored fields that
                    // this method doesn't overwrite.
                    Context.LoadAsync<UsersProfileData>(UserProfile.uniqueId, (result) =>
                    {
                        if (result.Exception == null)
                        {
                            usersProfileDataRetrieved = result.Result;
                            if (usersProfileDataRetrieved == null)
                            {
                                // UPDATE CALLED IN CASE OF CLIENT DATABASE GOT DELETED.
                                InsertUserProfileData(shouldUpdateRequest, (obj) =>
                                {
                                    // On the insert path the callback always reports Success,
                                    // whatever status the insert returned.
                                    if (callback != null)
                                    {
                                        callback(RequestStatus.Success);
                                    }
                                });
                            }
                            else
                            {
                                // After the extra gems have been added, the stored GemsToAdd is
                                // reset to 0 so they aren't granted a second time.
                                if (isExtraGemsAdded)
                                {
                                    usersProfileDataRetrieved.GemsToAdd = 0;
                                }

                                // Totals are overwritten with the local values, not merged.
                                // Example: a stored Gold of 500 and a local balance of 320 leave
                                // 320 in the row after the save.
                                usersProfileDataRetrieved.Gold = UserProfile.CurrencyBalance;
                                usersProfileDataRetrieved.FreeGold = UserProfile.GetFreeGold();
                                usersProfileDataRetrieved.PurchasedGold = UserProfile.GetPurchasedGold();
                                usersProfileDataRetrieved.SpentGold = UserProfile.GetSpentGold();
                                usersProfileDataRetrieved.Gems = UserProfile.GemsBalance;
                                usersProfileDataRetrieved.FreeGems = UserProfile.GetFreeGems();
                                usersProfileDataRetrieved.PurchasedGems = UserProfile.GetPurchasedGems();
                                usersProfileDataRetrieved.SpentGems = UserProfile.GetSpentGems();
                                usersProfileDataRetrieved.TotalInAppCount = UserProfile.GetTotalInAppCount();


                                Context.SaveAsync<UsersProfileData>(usersProfileDataRetrieved, (res) =>
                                {
                                    if (res.Exception != null)
                                    {
                                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                        {
                                            DebugLogs("UpdateUserProfileGolds SaveAsync", res.Exception.Message);
                                        }
                                        // The counter decrement and the sync re-enable happen
                                        // before the callback on the failure path too, so a failed
                                        // save still releases the pending request.
                                        if (shouldUpdateRequest)
                                        {
                                            DecreaseRequestCounter();
                                            Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
                                        }
                                        if (callback != null)
                                        {
                                            callback(RequestStatus.Exception);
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
                                            callback(RequestStatus.Success);
                                        }
                                    }

                                });
                            }
                        }
                        else
                        {
                            // A failed load also releases the request, because no save will follow
                            // to do it.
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
                                DebugLogs("UpdateUserProfileGolds LoadAsync", result.Exception.Message);
                            }

                        }
                    });
                }
                else
                {

                    // The callback reports Exception when neither the Facebook login check nor the
                    // connection check passes.
                    if (callback != null)
                    {
                        callback(RequestStatus.Exception);
                    }
                }
            }
            else
            {
                // With an unknown user type the update is retried with the same arguments once the
                // type resolves to something other than None.
                StartCoroutine(
                    Singleton<IpAddressManager>.Instance.CheckForLocalUser
                    (
                        obj =>
                        {
                            if (obj != IpAddressManager.GameUser.None)
                            {
                                UpdateUserProfileGolds(shouldUpdateRequest, callback);
                            }
                        })
                    );
            }
        }
    }

    #endregion

    #region RestoreProcess
    /// <summary>
    /// Begins a restore. Every purchase row stored under olduniqueId is read and moved to
    /// newuniqueId. The first page is requested with an empty request and no start key; the helper
    /// fetches any later pages itself.
    /// </summary>
    public void GetOldInAppData(string olduniqueId, string newuniqueId)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
            {
                GetOldInAppDataHelper(new Amazon.DynamoDBv2.Model.QueryRequest(), null, olduniqueId, newuniqueId);
            }
            else
            {
                StartCoroutine(
                    Singleton<IpAddressManager>.Instance.CheckForLocalUser
                    (
                        obj =>
                        {
                            if (obj != IpAddressManager.GameUser.None)
                            {
                                GetOldInAppData(olduniqueId, newuniqueId);
                            }
                        })
                    );
            }
        }
    }

    /// <summary>
    /// Runs one page of a query on the purchase table's Unique_Id index for the old id. Each
    /// returned item is handed to FillUserPurchaseData, and the helper calls itself again with the
    /// same request while DynamoDB returns a non-empty LastEvaluatedKey.
    /// </summary>
    private void GetOldInAppDataHelper(Amazon.DynamoDBv2.Model.QueryRequest request, Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> lastKeyEvaluated, string olduniqueId, string newuniqueId)
    {
        request.TableName = UserPurchaseTableName;
        request.IndexName = "Unique_Id-index";
        // The key condition is equality on Unique_Id, so only rows that belong to the old id are
        // returned.
        request.KeyConditions = new Dictionary<string, Amazon.DynamoDBv2.Model.Condition>
        {
            {
                "Unique_Id", new Amazon.DynamoDBv2.Model.Condition
                {
                    ComparisonOperator = ComparisonOperator.EQ,
                    AttributeValueList = new List<Amazon.DynamoDBv2.Model.AttributeValue>
                    {
                        new Amazon.DynamoDBv2.Model.AttributeValue
                        {
                            S = olduniqueId
                        }
                    }
                }
            }
        };
        // False asks the index for its items in descending sort-key order.
        request.ScanIndexForward = false;
        // Null on the first call starts at the beginning; on later calls it is the previous page's
        // LastEvaluatedKey, so the pages continue without repeats.
        request.ExclusiveStartKey = lastKeyEvaluated;
        request.ReturnConsumedCapacity = ReturnConsumedCapacity.TOTAL;

        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> item in result.Response.Items)
                {

                    FillUserPurchaseData(item, newuniqueId);

                }
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                // A null or empty LastEvaluatedKey marks the final page, and that ends the
                // recursion.
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetOldInAppDataHelper(request, result.Response.LastEvaluatedKey, olduniqueId, newuniqueId);
                }
            }
            else if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
            {
                DebugLogs("GetOldInAppDataHelper", result.Exception.Message);
            }
        }, null);
    }

    /// <summary>
    /// Rebuilds a purchase record from the raw attribute map of a query item, re-keys the stored
    /// row to newuniqueId, and adds the record to the local XML purchase list.
    /// </summary>
    public void FillUserPurchaseData(Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> attributeList, string newuniqueId)
    {
        UserPurchaseDetails tempPurchaseDetails = new UserPurchaseDetails();


        foreach (KeyValuePair<string, Amazon.DynamoDBv2.Model.AttributeValue> pair in attributeList)
        {
            string attributeName = pair.Key;
            Amazon.DynamoDBv2.Model.AttributeValue value = pair.Value;
            // Attributes whose names aren't listed here are ignored; any listed attribute missing
            // from the item keeps its default value in the new object.
            switch (attributeName)
            {
                case "Unique_Id":
                    tempPurchaseDetails.Unique_Id = value.S;
                    break;
                case "Order_Id":
                    tempPurchaseDetails.Order_Id = value.S;
                    break;
                case "price":
                    tempPurchaseDetails.price = value.S;
                    break;
                case "CurrancyCode":
                    tempPurchaseDetails.CurrancyCode = value.S;
                    break;
                case "PurchaseDate":
                    tempPurchaseDetails.PurchaseDate = value.S;
                    break;
                case "PurchasedGems":
                    // Numeric attributes are read from the N string form and converted with
                    // TryParseInt, while the text fields read S.
                    tempPurchaseDetails.PurchasedGems = value.N.TryParseInt();
                    break;
                case "InAppType":
                    tempPurchaseDetails.InAppType = value.S;
                    break;
                case "Plateform":
                    tempPurchaseDetails.Plateform = value.S;
                    break;
                case "PlayingDay":
                    tempPurchaseDetails.PlayingDay = value.N.TryParseInt();
                    break;
                case "ProcessComplete":
                    tempPurchaseDetails.ProcessComplete = value.N.TryParseInt();
                    break;
                case "ProcessType":
                    tempPurchaseDetails.ProcessType = value.S;
                    break;
                case "SessionCount":
                    tempPurchaseDetails.SessionCount = value.N.TryParseInt();
                    break;
                case "ShopOpenCount":
                    tempPurchaseDetails.ShopOpenCount = value.N.TryParseInt();
                    break;
                case "Verified":
                    tempPurchaseDetails.Verified = value.N.TryParseInt();
                    break;
                case "LastUnlockedLevel":
                    tempPurchaseDetails.LastUnlockedLevel = value.N.TryParseInt();
                    break;
                case "FBLogin":
                    tempPurchaseDetails.FBLogin = value.N.TryParseInt();
                    break;
                case "LevelRetry":
                    tempPurchaseDetails.LevelRetry = value.N.TryParseInt();
                    break;
                case "Baseprice":
                    tempPurchaseDetails.Baseprice = value.S;
                    break;
                case "UpdatedDate":
                    tempPurchaseDetails.UpdatedDate = value.S;
                    break;
                case "UpdatedDateTime":
                    tempPurchaseDetails.UpdatedDateTime = value.S;
                    break;
                case "sku":
                    tempPurchaseDetails.sku = value.S;
                    break;
            }
        }

        // The re-key works on a freshly loaded copy of the row, so tempPurchaseDetails still
        // carries the old Unique_Id when it is written to XML below.
        UpdateOldInAppWithNewId(tempPurchaseDetails, newuniqueId);

        UserProfile.instance.AddOldPurchaseDeteilsInXML(tempPurchaseDetails);
    }


    /// <summary>
    /// Loads the purchase row by its Order_Id, sets Unique_Id to the new id and saves it back. If
    /// no row exists under that order id, nothing is saved. Failures are only logged, and only for
    /// non-Live user types.
    /// </summary>
    private void UpdateOldInAppWithNewId(UserPurchaseDetails purchaseDetails, string newuniqueId)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
            {
                UserPurchaseDetails fetchedUserPurchaseData = new UserPurchaseDetails();
                Context.LoadAsync<UserPurchaseDetails>(purchaseDetails.Order_Id, (result) =>
                {
                    if (result.Exception == null)
                    {
                        fetchedUserPurchaseData = result.Result;
                        // Only an existing row is re-keyed; a null result ends the work quietly.
                        if (fetchedUserPurchaseData != null)
                        {
                            fetchedUserPurchaseData.Unique_Id = newuniqueId;

                            Context.SaveAsync<UserPurchaseDetails>(fetchedUserPurchaseData, (res) =>
                            {
                                if (res.Exception != null)
                                {
                                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                    {
                                        DebugLogs("UpdateOldInAppWithNewId SaveAsync", res.Exception.Message);
                                    }
                                }

                            });
                        }
                    }
                    else
                    {
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        {
                            DebugLogs("UpdateOldInAppWithNewId LoadAsync", result.Exception.Message);
                        }
                    }
                });
            }
            else
            {
                StartCoroutine(
                    Singleton<IpAddressManager>.Instance.CheckForLocalUser
                    (
                        obj =>
                        {
                            if (obj != IpAddressManager.GameUser.None)
                            {

                                // Once the user type resolves to something other than None, the
                                // re-key is retried for the same record and id.
                                UpdateOldInAppWithNewId(purchaseDetails, newuniqueId);
                            }
                        })
                    );
            }
        }
    }
    #endregion
    /// <summary>
    /// Rebuilds the player's purchase history from the purchase table. lstUserInAppTypes is emptied
    /// first and then refilled by the helper once the last page arrives.
    /// </summary>
    private void GetCurrentUserInapp()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            lstUserInAppTypes.Clear();
            GetCurrentUserInappHelper(new Amazon.DynamoDBv2.Model.QueryRequest(), null);
        }
    }

    /// <summary>
    /// Queries the Unique_Id index for the current player one page at a time and appends each item
    /// to lstUserIAPHistory. After the final page it sorts the history, rebuilds the type list and
    /// may start the offer check.
    /// </summary>
    private void GetCurrentUserInappHelper(Amazon.DynamoDBv2.Model.QueryRequest request, Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> lastKeyEvaluated)
    {
        request.TableName = UserPurchaseTableName;
        request.IndexName = "Unique_Id-index";
        request.KeyConditions = new Dictionary<string, Amazon.DynamoDBv2.Model.Condition>
        {
            {
                "Unique_Id", new Amazon.DynamoDBv2.Model.Condition
                {
                    ComparisonOperator = ComparisonOperator.EQ,
                    AttributeValueList = new List<Amazon.DynamoDBv2.Model.AttributeValue>
                    {
                        new Amazon.DynamoDBv2.Model.AttributeValue
                        {
                            S = UserProfile.uniqueId
                        }
                    }
                }
            }
        };
        // The index is read in descending order here, but the final list is sorted by date below
        // in any case.
        request.ScanIndexForward = false;
        request.ExclusiveStartKey = lastKeyEvaluated;
        request.ReturnConsumedCapacity = ReturnConsumedCapacity.TOTAL;

        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                if (result.Response.Items.Count > 0)
                {
                    foreach (Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> item in result.Response.Items)
                    {

                        FillPurchaseHistory(item);

                    }
                }
                // When more pages remain, the next one is requested from this page's
                // LastEvaluatedKey, and the sorting waits until the last page has arrived.
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetCurrentUserInappHelper(request, result.Response.LastEvaluatedKey);
                }
                else
                {
                    // Sorts by parsed purchase date, oldest first. Dates written by
                    // InsertUserPurchaseData use the yyyy-MM-dd HH:mm:ss form. Example: 2-jan rows
                    // come before 5-jan rows, so lstUserInAppTypes lists the in-app types in
                    // purchase order.
                    lstUserIAPHistory = lstUserIAPHistory.OrderBy(f => System.DateTime.Parse(f.PurchaseDate)).ToList();
                    foreach (UserPurchaseDetails data in lstUserIAPHistory)
                    {
                        lstUserInAppTypes.Add(data.InAppType);
                    }
                    // The offer check runs only after the history is complete and only when
                    // doCheckForOffer is set.
                    if (doCheckForOffer)
                    {
                        UserProfile.instance.CheckForOffer();
                    }
                }
            }
            else if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
            {
                DebugLogs("GetCurrentUserInappHelper", result.Exception.Message);
            }
        }, null);
    }

    /// <summary>
    /// Keeps only the Unique_Id, InAppType and PurchaseDate attributes of a query item, because
    /// those are all the history sort and the type list use; every other attribute is skipped.
    /// </summary>
    public void FillPurchaseHistory(Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> attributeList)
    {
        UserPurchaseDetails tempPurchaseDetails = new UserPurchaseDetails();
        foreach (KeyValuePair<string, Amazon.DynamoDBv2.Model.AttributeValue> pair in attributeList)
        {
            string attributeName = pair.Key;
            Amazon.DynamoDBv2.Model.AttributeValue value = pair.Value;
            switch (attributeName)
            {
                case "Unique_Id":
                    tempPurchaseDetails.Unique_Id = value.S;
                    break;
                case "InAppType":
                    tempPurchaseDetails.InAppType = value.S;
                    break;
                case "PurchaseDate":
                    tempPurchaseDetails.PurchaseDate = value.S;
                    break;

            }
        }
        lstUserIAPHistory.Add(tempPurchaseDetails);


    }

    #endregion

    #region Process test level - related methods

    /// <summary>
    /// Lists the level bucket for the current user type and queues every common-level file whose
    /// version folder is newer than the last stored XML version. Each queued file is then either
    /// downloaded or dropped. Live users read from one bucket; every other known type reads from a
    /// separate test bucket.
    /// </summary>
    public void CheckIfNewLevelExists()
    {
        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
        {
            ListObjectsRequest request = new ListObjectsRequest();
            if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
            {
                request.BucketName = "gummyparadise";
            }
            else {
                request.BucketName = "gummyparadise-test";
            }

            // With no stored value, the version built into the game, Constants.LastXMLVersion, is
            // used as the baseline.
            int currentversion = PlayerPrefs.GetInt("LastXmlVersion", Constants.LastXMLVersion);
            S3Client.ListObjectsAsync(request, (responseObject) =>
            {
                if (responseObject.Exception == null)
                {
                    responseObject.Response.S3Objects.ForEach((o) =>
                    {
                        // Only keys that contain both "Level" and "common-levels" are considered.
                        if (o.Key.Contains("Level") && o.Key.Contains("common-levels"))
                        {
                            int version = 0;
                            // The key's second path segment holds the version. Example: for
                            // "common-levels/Version-5/Level-12_3.xml", segment 1 is "Version-5",
                            // which becomes 5, and segment 2, "Level-12_3.xml", is the file name
                            // queued below. A segment that doesn't parse leaves version at 0.
                            int.TryParse(o.Key.Split('/')[1].Replace("Version-", string.Empty), out version);
                            if (version > currentversion)
                            {
                                lstXmlVersions.Add(new XmlVersionData(version, o.Key.Split('/')[2]));
                            }
                        }
                    });
                    if (lstXmlVersions.Count > 0)
                    {
                        // Every download receives the highest queued version, so whichever call
                        // empties the queue stores that version as LastXmlVersion.
                        int maxVersion = lstXmlVersions.Max(x => x.version);
                        // The loop runs over a copy because DownloadVersionLevelXML can remove
                        // entries from lstXmlVersions synchronously on its skip path, and changing
                        // the list being enumerated would throw.
                        List<XmlVersionData> tempList = new List<XmlVersionData>();
                        foreach (XmlVersionData xmlVersionData in lstXmlVersions)
                        {
                            tempList.Add(xmlVersionData);
                        }
                        foreach (XmlVersionData xmlVersionData in tempList)
                        {
                            if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
                            {
                                // The bucket argument is a prefix; DownloadVersionLevelXML appends
                                // the version number to form the full bucket path.
                                DownloadVersionLevelXML(xmlVersionData.xmlname, "gummyparadise/common-levels/Version-", xmlVersionData.version, maxVersion);
                            }
                            else {
                                DownloadVersionLevelXML(xmlVersionData.xmlname, "gummyparadise-test/common-levels/Version-", xmlVersionData.version, maxVersion);
                            }
                        }
                    }
                }
                else if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    DebugLogs("CheckIfNewLevelExists", responseObject.Exception.Message);
                }

            });
        }
        else
        {
            StartCoroutine(
                Singleton<IpAddressManager>.Instance.CheckForLocalUser
                (
                    type =>
                    {
                        if (type != IpAddressManager.GameUser.None)
                        {
                            CheckIfNewLevelExists();
                        }
                    })
                );
        }
    }

    /// <summary>
    /// Downloads a single versioned level file when its level number is at or above the last
    /// unlocked level; lower levels are only removed from the queue. Either way, once the queue is
    /// empty, maxVersion is stored as LastXmlVersion.
    /// </summary>
    private void DownloadVersionLevelXML(string levelnumber, string bucketname, int version, int maxVersion)
    {
        int tmpLevel = 1;
        // Finds the level number in the file name. Example: "Level-12_3.xml" loses ".xml" to
        // become "Level-12_3", then the part after '-' is "12_3", and the part before '_' is "12".
        // If parsing fails, TryParse sets tmpLevel to 0.
        int.TryParse(levelnumber.Replace(".xml", string.Empty).Split('-')[1].Split('_')[0], out tmpLevel);
        if (tmpLevel >= UserProfile.LastUnlokedLevel)
        {
            // Bucket name and version are joined, for example a prefix ending "Version-" plus 5
            // gives a path ending "Version-5", with the file name as the key.
            S3Client.GetObjectAsync(bucketname + version, levelnumber, (responseObj) =>
            {
                string data = null;
                var response = responseObj.Response;
                if (response != null && response.ResponseStream != null)
                {
                    using (StreamReader reader = new StreamReader(response.ResponseStream))
                    {
                        string contents = reader.ReadToEnd();
                        data = contents.Trim().ToString();
                        // Parsing here means the text must be well-formed XML before it is saved;
                        // a parse error throws inside this callback, and the file stays in the
                        // queue.
                        XDocument xDoc = XDocument.Parse(data);
                        // The file is stored under an encrypted form of its name, with any '/'
                        // replaced by '#' so the name can't act as a path separator.
                        string name = DataEncryptor.Encrypt(levelnumber).Replace('/', '#');
                        SaveXMLToDataPath(name, xDoc);
                        int index = lstXmlVersions.FindIndex(f => f.xmlname == levelnumber);
                        if (index > -1)
                        {
                            lstXmlVersions.RemoveAt(index);
                        }
                        // The version moves forward only after the last queued file is handled. A
                        // failed download leaves its entry in the queue, so the stored version
                        // stays where it was.
                        if (lstXmlVersions.Count == 0)
                        {
                            PlayerPrefs.SetInt("LastXmlVersion", maxVersion);
                        }

                    }
                }
                else if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    DebugLogs("DownloadVersionLevelXML Exception", null);
                }
            });
        }
        else
        {
            // Levels the player has already passed are dropped without a download, but they still
            // count toward emptying the queue.
            int index = lstXmlVersions.FindIndex(f => f.xmlname == levelnumber);
            if (index > -1)
            {
                lstXmlVersions.RemoveAt(index);
            }
            if (lstXmlVersions.Count == 0)
            {
                PlayerPrefs.SetInt("LastXmlVersion", maxVersion);
            }
        }
    }

    /// <summary>
    /// Writes the level document to the CommonLevels persistent folder under the given name, using
    /// the same true flag as the special-level save.
    /// </summary>
    private void SaveXMLToDataPath(string xmlName, XDocument xDoc)
    {
        XMLParser.SaveXMLToPath(xDoc, xmlName, XMLParser.PersistantDirectory.CommonLevels.ToString(), true);
    }

    /// <summary>
    /// Fetches a paying-user level file named "Level-" plus levelnumber plus ".xml" from the given
    /// bucket. Example: "12_3" reads the key "Level-12_3.xml" and parses level 12. Levels below the
    /// last unlocked level are not downloaded; they go to UpdateAssignedLevelData instead if their
    /// assigned status is still 0.
    /// </summary>
    public void DownloadPayingUserLevelXML(string levelnumber, string bucketname)
    {
        int tmpLevel = 1;
        // The level number is the text before the first '_'; if it doesn't parse, tmpLevel becomes
        // 0.
        int.TryParse(levelnumber.Split('_')[0], out tmpLevel);
        if (tmpLevel >= UserProfile.LastUnlokedLevel)
        {

            S3Client.GetObjectAsync(bucketname, "Level-" + levelnumber + ".xml", (responseObj) =>
            {
                string data = null;
                var response = responseObj.Response;
                if (response != null && response.ResponseStream != null)
                {
                    using (StreamReader reader = new StreamReader(response.ResponseStream))
                    {
                        string contents = reader.ReadToEnd();
                        data = contents.Trim().ToString();
                        XDocument xDoc = XDocument.Parse(data);
                        // The saved name is derived from the same key string that was downloaded,
                        // encrypted, with any '/' replaced by '#'.
                        string name = DataEncryptor.Encrypt("Level-" + levelnumber + ".xml").Replace('/', '#');
                        SaveSpecialLevelXMLToDataPath(name, xDoc);
                    }
                }
                else if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    DebugLogs("DownloadPayingUserLevelXML Exception", null);
                }
            });

        }
        else
        {
            // A status of 0, which is also the default when the key is unset, means this assigned
            // level hasn't been recorded yet, so the update runs once; any other value skips it.
            if (PlayerPrefs.GetInt("AssignedLevel_" + tmpLevel + "_Status", 0) == 0)
            {
                UpdateAssignedLevelData(tmpLevel);
            }
        }
    }

    /// <summary>
    /// Writes the level document to the SpecialLevels persistent folder, kept apart from the common
    /// levels.
    /// </summary>
    private void SaveSpecialLevelXMLToDataPath(string xmlName, XDocument xDoc)
    {
        XMLParser.SaveXMLToPath(xDoc, xmlName, XMLParser.PersistantDirectory.SpecialLevels.ToString(), true);
    }

    #endregion
    #region OldUSERCUSTOMDATA
    /// <summary>
    /// Static, so every subscriber shares one list, no matter which manager instance raises the
    /// event.
    /// </summary>
    public static event System.Action<UserCustomLoginResponse> OnRVLoginResponse;

    /// <summary>
    /// Starts an email lookup with a fresh query request, but only when cloud sync is enabled and a
    /// connection is available; otherwise nothing happens.
    /// </summary>
    public void CheckIfEmailExists(string emailId, string password)
    {

        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            CheckIfEmailExistsHelper(new Amazon.DynamoDBv2.Model.QueryRequest(), emailId, password);
        }
    }
    #endregion
}
