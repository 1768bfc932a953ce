/*
 * Records offer interactions and per-session statistics in DynamoDB through the shared `_client`
 * and `Context`, with coroutine variants that post the same events as forms to PHP endpoints under
 * `FBDatabaseURL`. The offer methods build an `UpdateItemRequest` keyed on an offer title whose
 * `SET` expression adds 1 to counters picked by screen and purchase type. Session sync runs as a
 * callback chain. `GetUserSessionsData` pages through the user's server sessions into
 * `lstUserServerSessionsData`, and `CompareServerSessions` reconciles them with
 * `UserProfile.SessionDetails`. It either rebuilds the local store from the server or passes local
 * sessions onward for upload, which `UploadSessionDataHelper` writes in batches of 25. Calls that
 * find `gameUserType` still `None` run `CheckForLocalUser` and call themselves again once it
 * resolves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Facebook.MiniJSON;
using UnityEngine;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
    /// <summary>
    /// Adds 1 to a set of counters on the offer's row in `AllUsersOfferTableName`, chosen by where
    /// the event happened and what was bought. Each call sends one fire-and-forget request. There
    /// is no retry or queue, so an event that fails or is skipped is not recorded.
    /// </summary>
    public void UpdateAllUsersOfferTable(string offertitle, PurchaseType type, OfferPurchasedFrom screen,
        bool isPopupClicked = false)
    {
        // When offline or when `Constants.AWSSync` is off, the method returns without doing
        // anything and the event is dropped.
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            // Branches that have no counter to add clear this flag, and then no request is sent.
            bool isAllow = true;
            // Every counter named in the expression must already exist on this row as a number.
            // DynamoDB rejects `#a + :val` on an absent attribute, and the whole update then fails
            // and is only logged.
            UpdateItemRequest updateRequest = new UpdateItemRequest
            {
                TableName = AllUsersOfferTableName,
                Key = new Dictionary<string, AttributeValue>
                {
                    {"OfferTitle", new AttributeValue {S = offertitle}}
                }
            };

            //offer popup
            if (screen == OfferPurchasedFrom.OfferPopup)
            {
                if (type == PurchaseType.Gems)
                {
                    // A gem purchase from the popup increments four counters in one atomic update:
                    // popup views, gem purchases from the popup, the per-platform counter and the
                    // popup purchase total.
                    updateRequest.UpdateExpression =
                        "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                    // `#c` maps to the attribute named by `UserProfile.instance.PlatForm`, so the
                    // row keeps one counter per platform string.
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a", "PopupViewed"},
                        {"#b", "GemsPurchasedFromPopup"},
                        {"#c", UserProfile.instance.PlatForm},
                        {"#d", "TotalPurchaseFromPopup"}
                    };
                }
                else if (type == PurchaseType.Bundle)
                {
                    // Same four-counter pattern as gems, but the bundle counter is incremented
                    // instead of the gem counter.
                    updateRequest.UpdateExpression =
                        "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a", "PopupViewed"},
                        {"#b", "BundlesPurchasedFromPopup"},
                        {"#c", UserProfile.instance.PlatForm},
                        {"#d", "TotalPurchaseFromPopup"}
                    };
                }
                else
                {
                    // Any other purchase type from the popup counts only a view.
                    updateRequest.UpdateExpression = "SET #a = #a + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a", "PopupViewed"}
                    };
                }

                // This must run after the type branch above, because it appends to that branch's
                // expression and name map. For example, Gems plus clicked gives `SET #a = #a +
                // :val, ..., #d = #d + :val, #z = #z + :val`.
                if (isPopupClicked)
                {
                    updateRequest.UpdateExpression += ", #z = #z + :val";
                    updateRequest.ExpressionAttributeNames.Add("#z", "PopupClicked");
                }
            }
            //on shop screen
            else if (screen == OfferPurchasedFrom.ShopScreen)
            {
                // The placeholder letters are assigned in a different order than in the popup
                // branch. Only the mapping from placeholder to attribute name matters.
                if (type == PurchaseType.Gems)
                {
                    updateRequest.UpdateExpression =
                        "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a", "GemsPurchasedFromShop"},
                        {"#b", UserProfile.instance.PlatForm},
                        {"#c", "TotalPurchaseFromShop"},
                        {"#d", "ShopVisit"}
                    };
                }
                else if (type == PurchaseType.Bundle)
                {
                    // Bundle purchase from the shop: bundle counter, platform counter, shop
                    // purchase total and shop visit.
                    updateRequest.UpdateExpression =
                        "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a", "BundlesPurchasedFromShop"},
                        {"#b", UserProfile.instance.PlatForm},
                        {"#c", "TotalPurchaseFromShop"},
                        {"#d", "ShopVisit"}
                    };
                }
                else
                {
                    // Opening the shop without buying counts only a visit.
                    updateRequest.UpdateExpression = "SET #a = #a + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a", "ShopVisit"}
                    };
                }
            }
            //level failed banner
            else if (screen == OfferPurchasedFrom.LevelFailBanner)
            {
                // The level-fail banner has no view counter, so a purchase here touches only three
                // attributes.
                if (type == PurchaseType.Gems)
                {
                    updateRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a", "GemsPurchasedFromLFBanner"},
                        {"#b", UserProfile.instance.PlatForm},
                        {"#c", "TotalPurchaseFromLFBanner"}
                    };
                }
                else if (type == PurchaseType.Bundle)
                {
                    // Bundle purchase from the banner: bundle counter, platform counter and banner
                    // total.
                    updateRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a", "BundlesPurchasedFromLFBanner"},
                        {"#b", UserProfile.instance.PlatForm},
                        {"#c", "TotalPurchaseFromLFBanner"}
                    };
                }
                else
                {
                    // A non-purchase event on the banner has nothing to count, so no request is
                    // sent.
                    isAllow = false;
                }
            }
            else if(screen == OfferPurchasedFrom.ShopScreenCoins)
            {
                // The coin shop keeps its own gem, bundle, total and visit counters, separate from
                // the regular shop.
                if (type == PurchaseType.Gems)
                {
                    updateRequest.UpdateExpression =
                        "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a", "GemsPurchasedFromCoinShop"},
                        {"#b", "TotalPurchaseFromCoinShop"},
                        {"#c", UserProfile.instance.PlatForm},
                        {"#d", "CoinShopVisit"}
                    };
                }
                else if (type == PurchaseType.Bundle)
                {
                    updateRequest.UpdateExpression =
                        "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a", "BundlesPurchasedFromCoinShop"},
                        {"#b", "TotalPurchaseFromCoinShop"},
                        {"#c", UserProfile.instance.PlatForm},
                        {"#d", "CoinShopVisit"}
                    };
                }
                else
                {
                    // A coin shop visit without a purchase counts only the visit.
                    updateRequest.UpdateExpression = "SET #a = #a + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>
                    {
                        {"#a", "CoinShopVisit"}
                    };
                }
            }
            //allow value
            else
            {
                // Any screen value not handled above sends nothing.
                isAllow = false;
            }

            //is allow
            if (isAllow)
            {
                // One `:val` of 1 is shared by every clause. DynamoDB number values are passed as
                // strings.
                updateRequest.ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                {
                    {":val", new AttributeValue {N = "1"}}
                };

                // The callback only reports errors. Nothing is updated locally on success.
                _client.UpdateItemAsync(updateRequest, result =>
                {
                    if (result.Exception != null)
                    {
                        // Failures are logged only for users whose type is not `Live`.
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        {
                            DebugLogs("UpdateAllUsersOfferTable", result.Exception.Message);
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Form-post counterpart of the offer update. It sends the raw event fields and leaves the
    /// counter choice to the server. Enums go out as their member names, and `isPopupClicked` is
    /// sent as 1 or 0.
    /// </summary>
    private IEnumerator FBUpdateAllUsersOfferTable(string offertitle, PurchaseType type, OfferPurchasedFrom screen,
        bool isPopupClicked)
    {
        var url = FBDatabaseURL + "offerdataforallusers.php";
        var form = new WWWForm();
        form.AddField("platform", UserProfile.instance.PlatForm);
        form.AddField("offertitle", offertitle);
        form.AddField("type", type.ToString());
        form.AddField("screen", screen.ToString());
        form.AddField("isPopupClicked", isPopupClicked ? 1 : 0);
        var www = new WWW(url, form);

        // The coroutine suspends here until the request finishes. Only the error is inspected, and
        // the response body is ignored.
        yield return www;
        if (www.error != null)
        {
            DebugLogs("FBUpdateAllUsersOfferTable: " + www.error, null);
        }
    }

    #region Offer Show Timer

    // update in all users table on offer countdown clicked
    public void UpdateAllOfferCountdownClick()
    {
        // Adds 1 to `CountDownButtonClick` on the current offer's row, under the same connectivity
        // and sync gate as the purchase counters.
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            var updateRequest = new UpdateItemRequest
            {
                TableName = AllUsersOfferTableName,
                Key = new Dictionary<string, AttributeValue>
                {
                    {"OfferTitle", new AttributeValue {S = Singleton<OfferController>.Instance.GetOfferDynamoDbName()}}
                },
                UpdateExpression = "SET #a = #a + :val",
                ExpressionAttributeNames = new Dictionary<string, string>
                {
                    {"#a", "CountDownButtonClick"}
                },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                {
                    {":val", new AttributeValue {N = "1"}}
                }
            };

            // Fire-and-forget update, with errors logged only for non-`Live` users.
            _client.UpdateItemAsync(updateRequest, result =>
            {
                if (result.Exception != null)
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdateAllOfferCountdownClick", result.Exception.Message);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Form-post counterpart of the countdown-click counter. It logs a request error and otherwise
    /// ignores the response.
    /// </summary>
    IEnumerator FBUpdateAllOfferCountdownClick()
    {
        var url = FBDatabaseURL + "UpdateAllOfferCountdownClick.php";
        var form = new WWWForm();
        form.AddField("offertitle", Singleton<OfferController>.Instance.OfferTitle);
        var www = new WWW(url, form);

        yield return www;
        if (www.error != null)
        {
            DebugLogs("FBUpdateAllOfferCountdownClick: " + www.error, null);
        }
    }
    #endregion


    #region User Sessions Table

    /// <summary>
    /// Starts a full refresh of this user's sessions from DynamoDB. The refresh ends in
    /// `CompareServerSessions` once every page has been read.
    /// </summary>
    public void GetUserSessionsData()
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            // `None` means the user type is not yet resolved. The else branch resolves it first
            // and then calls this method again.
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
            {
                if (Singleton<FacebookManager>.Instance.isUserLoggedIn() ||
                    UserProfile.instance.isInternetAvailable())
                {
                    // A fresh list keeps rows from an earlier refresh from mixing with the pages
                    // about to be read.
                    lstUserServerSessionsData.Clear();
                    lstUserServerSessionsData = null;
                    lstUserServerSessionsData = new List<SessionData>();
                    // The first page is requested with a null start key.
                    GetUserSessionsDataHelper(new QueryRequest(), null);
                }
            }
            else
            {
                // `CheckForLocalUser` reports the resolved type through its callback. If that type
                // is still `None`, nothing further happens. Otherwise the recursive call re-checks
                // connectivity and the sync flag.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser(obj =>
                {
                    if (obj != IpAddressManager.GameUser.None)
                    {
                        GetUserSessionsData();
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Reads one page of the user's sessions and recurses for the next. The same request object is
    /// reused, and its fields are reset on every page, with only `ExclusiveStartKey` changing.
    /// </summary>
    private void GetUserSessionsDataHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        request.TableName = UserSessionTableName;
        request.KeyConditionExpression = "UniqueId = :v_id";
        request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>
        {
            {":v_id", new AttributeValue {S = UserProfile.uniqueId}}
        };
        // This queries in descending sort-key order. `CompareServerSessions` re-sorts by
        // `SessionId` anyway, so the page order does not affect the result.
        request.ScanIndexForward = false;
        request.ExclusiveStartKey = lastKeyEvaluated;

        _client.QueryAsync(request, result =>
        {
            if (result.Exception == null)
            {
                // Each returned item is converted and appended to `lstUserServerSessionsData`.
                foreach (var attributeList in result.Response.Items)
                {
                    FillUserServerSessionsData(attributeList);
                }

                // A null or empty `LastEvaluatedKey` marks the last page. With three pages, the
                // comparison runs once, after the third callback.
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetUserSessionsDataHelper(request, result.Response.LastEvaluatedKey);
                }
                else
                {
                    CompareServerSessions();
                }
            }
            else
            {
                // On failure the comparison never runs. For non-`Live` users the error is logged
                // and `DisableCommonSync(false)` is called.
                if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                {
                    DebugLogs("GetUserSessionsDataHelper", result.Exception.Message);
                    DisableCommonSync(false);
                }
            }
        });
    }

    /// <summary>
    /// Form-post variant of the session fetch. It expects JSON with a `data` array in which each
    /// attribute name maps to an object. That object's values are read and its keys are ignored,
    /// and if it held several entries the last one parsed would win.
    /// </summary>
    private IEnumerator FBGetUserSessionsDataHelper()
    {
        var url = FBDatabaseURL + "get_gp_session_data.php";
        var form = new WWWForm();
        form.AddField("uid", UserProfile.uniqueId);
        var www = new WWW(url, form);

        yield return www;
        if (www.error == null)
        {
            // The cast assumes the body is a JSON object. Any other shape throws here.
            var dict = (Dictionary<string, object>) Json.Deserialize(www.text);
            if (dict.ContainsKey("data"))
            {
                var myData = (List<object>) dict["data"];
                foreach (Dictionary<string, object> attList in myData)
                {
                    var temp = new SessionData();
                    foreach (var item in attList)
                    {
                        var dicParam = (Dictionary<string, object>) item.Value;
                        foreach (var val in dicParam)
                        {
                            var item1 = item.Key;
                            var val1 = val.Value;
                            // The attribute name, not the inner key, picks the `SessionData`
                            // field. Unknown names are skipped, and numeric fields go through the
                            // `TryParseInt`/`TryParseFloat` helpers.
                            switch (item1)
                            {
                                case "UniqueId":
                                    temp.UniqueId = val1.ToString();
                                    break;
                                case "SessionId":
                                    temp.SessionId = val1.ToString().TryParseInt();
                                    break;
                                case "SessionDuration":
                                    temp.SessionDuration = val1.ToString();
                                    break;
                                case "PlayedTotalLevels":
                                    temp.PlayedTotalLevels = val1.ToString().TryParseInt();
                                    break;
                                case "InterSessionTime":
                                    temp.InterSessionTime = val1.ToString();
                                    break;
                                case "CompTime":
                                    temp.CompTime = val1.ToString();
                                    break;
                                case "SpentAmount":
                                    temp.SpentAmount = val1.ToString().TryParseFloat();
                                    break;
                                case "StartTime":
                                    temp.StartTime = val1.ToString();
                                    break;
                                case "TimeChanged":
                                    temp.TimeChanged = val1.ToString().TryParseInt();
                                    break;
                                case "TotalPurchase":
                                    temp.TotalPurchase = val1.ToString().TryParseInt();
                                    break;
                                case "CompletedLevels":
                                    temp.CompletedLevels = val1.ToString().TryParseInt();
                                    break;
                                case "TotalRetries":
                                    temp.TotalRetries = val1.ToString().TryParseInt();
                                    break;
                                case "TotalSpentCoins":
                                    temp.TotalSpentCoins = val1.ToString().TryParseInt();
                                    break;
                                case "TotalSpentGems":
                                    temp.TotalSpentGems = val1.ToString().TryParseInt();
                                    break;
                                case "GameLoadingTime":
                                    temp.GameLoadingTime = val1.ToString().TryParseFloat();
                                    break;
                                case "ScreenFlow":
                                    temp.ScreenFlow = val1.ToString();
                                    break;
                            }
                        }
                    }

                    // Rows are appended to the existing list. This path does not clear it first.
                    lstUserServerSessionsData.Add(temp);
                }
            }
        }

        // Runs even after a request error or a missing `data` key, so the comparison uses whatever
        // the list holds at that point.
        CompareServerSessions();
    }

    /// <summary>
    /// Converts one DynamoDB item into a `SessionData` and appends it to
    /// `lstUserServerSessionsData`. Attributes the switch does not name are ignored, and absent
    /// ones keep the `SessionData` defaults.
    /// </summary>
    public void FillUserServerSessionsData(Dictionary<string, AttributeValue> attributeList)
    {
        var temp = new SessionData();
        foreach (var item in attributeList)
        {
            var item1 = item.Key;
            var val1 = item.Value;
            switch (item1)
            {
                case "UniqueId":
                    temp.UniqueId = val1.S;
                    break;
                case "SessionId":
                    temp.SessionId = val1.N.TryParseInt();
                    break;
                case "SessionDuration":
                    temp.SessionDuration = val1.S;
                    break;
                case "PlayedTotalLevels":
                    temp.PlayedTotalLevels = val1.N.TryParseInt();
                    break;
                case "InterSessionTime":
                    temp.InterSessionTime = val1.S;
                    break;
                case "CompTime":
                    temp.CompTime = val1.S;
                    break;
                case "SpentAmount":
                    // `float.Parse` throws on a malformed or null `N`, unlike the `TryParse`
                    // helpers used for the other numeric fields.
                    temp.SpentAmount = float.Parse(val1.N);
                    break;
                case "StartTime":
                    temp.StartTime = val1.S;
                    break;
                case "TimeChanged":
                    temp.TimeChanged = val1.N.TryParseInt();
                    break;
                case "TotalPurchase":
                    temp.TotalPurchase = val1.N.TryParseInt();
                    break;
                case "CompletedLevels":
                    temp.CompletedLevels = val1.N.TryParseInt();
                    break;
                case "TotalRetries":
                    temp.TotalRetries = val1.N.TryParseInt();
                    break;
                case "TotalSpentCoins":
                    temp.TotalSpentCoins = val1.N.TryParseInt();
                    break;
                case "TotalSpentGems":
                    temp.TotalSpentGems = val1.N.TryParseInt();
                    break;
                case "GameLoadingTime":
                    temp.GameLoadingTime = val1.N.TryParseFloat();
                    break;
                case "ScreenFlow":
                    temp.ScreenFlow = val1.S;
                    break;
            }
        }

        lstUserServerSessionsData.Add(temp);
    }


    /// <summary>
    /// Reconciles server sessions with the local ones. For example, with local ids 1–5 and server
    /// ids 1–4 where id 4 has `CompTime` "0", ids 4 and 5 are uploaded. With 6 server sessions and
    /// 5 local ones, local storage is rebuilt from the server's 6.
    /// </summary>
    private void CompareServerSessions()
    {
        var lstCurrentSessionData = UserProfile.SessionDetails;
        var lstServerSessionData = lstUserServerSessionsData.OrderBy(f => f.SessionId).ToList();
        var lstNewAddedSessions = new List<SessionData>();
        // Equal counts take this branch, so the local data is kept when the two sides are the same
        // size.
        if (lstServerSessionData.Count <= lstCurrentSessionData.Count)
        {
            // Starts from every local session and then removes those the server already holds as
            // completed.
            for (var i = 0; i < lstCurrentSessionData.Count; i++)
                lstNewAddedSessions.Add(lstCurrentSessionData[i]);
            for (var i = 0; i < lstCurrentSessionData.Count; i++)
            {
                var sessionIndex = lstServerSessionData.FindIndex(f => f.SessionId == lstCurrentSessionData[i].SessionId);
                // A server `CompTime` of "0" is the placeholder written by the upload for empty
                // times. Such a session counts as unfinished and is sent again. Server sessions
                // with no local match are ignored in this branch.
                if (sessionIndex > -1 && lstServerSessionData[sessionIndex].CompTime != "0")
                {
                    // The removal searches the copy by `SessionId`. Each matching local session
                    // removes the first entry with that id.
                    lstNewAddedSessions.RemoveAt(lstNewAddedSessions.FindIndex(f =>
                        f.SessionId == lstCurrentSessionData[i].SessionId));
                }
            }
        }
        else
        {
            // The server has more sessions than local storage, so local data is wiped and rebuilt
            // in ascending `SessionId` order. The changes are committed to XML once, after every
            // row is set.
            UserProfile.instance.DeleteSessionData();
            for (var i = 0; i < lstServerSessionData.Count; i++)
            {
                UserProfile.instance.SetSessionData(lstServerSessionData[i], false);
            }

            // The current session is set to the count of server sessions, not the highest
            // `SessionId`.
            Singleton<SessionManager>.Instance.SetCurrentSession(lstServerSessionData.Count);
            UserProfile.instance.CommitSessionDataXML();
        }

        // An upload is started only when at least one session remains to send.
        if (lstNewAddedSessions.Count > 0)
        {
            UploadSessionData(lstNewAddedSessions);
        }
    }

    private void UploadSessionData(List<SessionData> lstNewAddedSessions)
    {
    }

    /// <summary>
    /// Writes the sessions from `loopStart` onward in batches of at most 25, the DynamoDB
    /// `BatchWriteItem` limit. The next batch starts only after the previous one succeeds. With 60
    /// sessions the batches are 0–24, 25–49 and 50–59, and a failure stops the chain at that batch.
    /// </summary>
    private void UploadSessionDataHelper(List<SessionData> lstNewAddedSessions, int loopStart)
    {
        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
        {
            var writeRequests = new List<WriteRequest>();
            var loopEnd = 0;
            loopEnd = loopStart + 25;
            if (loopEnd > lstNewAddedSessions.Count)
                loopEnd = lstNewAddedSessions.Count;
            for (var i = loopStart; i < loopEnd; i++)
            {
                // Empty time strings are stored as "0" and an empty `ScreenFlow` as "NA". That "0"
                // `CompTime` is what `CompareServerSessions` treats as not completed.
                var attributeList = new Dictionary<string, AttributeValue>
                {
                    {"UniqueId", new AttributeValue {S = UserProfile.uniqueId}},
                    {"SessionId", new AttributeValue {N = lstNewAddedSessions[i].SessionId.ToString()}},
                    {"StartTime", new AttributeValue {S = string.IsNullOrEmpty(lstNewAddedSessions[i].StartTime) ? "0" : lstNewAddedSessions[i].StartTime}},
                    {"CompTime", new AttributeValue {S = string.IsNullOrEmpty(lstNewAddedSessions[i].CompTime) ? "0" : lstNewAddedSessions[i].CompTime}},
                    {"SpentAmount", new AttributeValue {N = lstNewAddedSessions[i].SpentAmount.ToString()}},
                    {"TotalPurchase", new AttributeValue {N = lstNewAddedSessions[i].TotalPurchase.ToString()}},
                    {"InterSessionTime", new AttributeValue {S = string.IsNullOrEmpty(lstNewAddedSessions[i].InterSessionTime) ? "0" : lstNewAddedSessions[i].InterSessionTime}},
                    {"SessionDuration", new AttributeValue {S = string.IsNullOrEmpty(lstNewAddedSessions[i].SessionDuration) ? "0" : lstNewAddedSessions[i].SessionDuration}},
                    {"PlayedTotalLevels", new AttributeValue {N = lstNewAddedSessions[i].PlayedTotalLevels.ToString()}},
                    {"TimeChanged", new AttributeValue {N = lstNewAddedSessions[i].TimeChanged.ToString()}},
                    {"CompletedLevels", new AttributeValue {N = lstNewAddedSessions[i].CompletedLevels.ToString()}},
                    {"TotalRetries", new AttributeValue {N = lstNewAddedSessions[i].TotalRetries.ToString()}},
                    {"TotalSpentCoins", new AttributeValue {N = lstNewAddedSessions[i].TotalSpentCoins.ToString()}},
                    {"TotalSpentGems", new AttributeValue {N = lstNewAddedSessions[i].TotalSpentGems.ToString()}},
                    {"GameLoadingTime", new AttributeValue {N = lstNewAddedSessions[i].GameLoadingTime.ToString()}},
                    {"ScreenFlow", new AttributeValue {S = string.IsNullOrEmpty(lstNewAddedSessions[i].ScreenFlow) ? "NA" : lstNewAddedSessions[i].ScreenFlow}},
                    {"UpdatedDate", new AttributeValue {S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd")}},
                    {"UpdatedDateTime", new AttributeValue {S = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")}}
                };

                var pRequest = new PutRequest {Item = attributeList};
                var wRequest = new WriteRequest {PutRequest = pRequest};
                writeRequests.Add(wRequest);
            }

            // The batch is keyed by table name, so every put in it goes to `UserSessionTableName`.
            var rItems = new Dictionary<string, List<WriteRequest>> {{UserSessionTableName, writeRequests}};
            var request = new BatchWriteItemRequest {RequestItems = rItems};
            _client.BatchWriteItemAsync(rItems, result =>
            {
                if (result.Exception == null)
                {
                    // The recursion advances from `loopEnd`, so each index is sent once, as long
                    // as every batch succeeds.
                    if (loopEnd < lstNewAddedSessions.Count)
                        UploadSessionDataHelper(lstNewAddedSessions, loopEnd);
                }
                else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UploadSessionDataHelper", result.Exception.Message);
                    }
                }
            });
        }
        else
        {
            // The same resolve-then-retry pattern as the fetch. The retry keeps `loopStart`, so it
            // resumes with the same batch.
            StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser(type =>
            {
                if (type != IpAddressManager.GameUser.None)
                {
                    UploadSessionDataHelper(lstNewAddedSessions, loopStart);
                }
            }));
        }
    }

    /// <summary>
    /// Saves one local session to DynamoDB through the object-persistence `Context`. `UniqueId` and
    /// the server-time date stamps are set on the `SessionData` returned by `GetSessionData` before
    /// it is saved.
    /// </summary>
    public void InsertSessionData(int sessionId)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.None)
            {
                var sdata = UserProfile.instance.GetSessionData(sessionId);
                sdata.UniqueId = UserProfile.uniqueId;
                sdata.UpdatedDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                sdata.UpdatedDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                // `SaveAsync` writes the object as one item. The callback only logs failures, for
                // non-`Live` users.
                Context.SaveAsync(sdata, (AmazonDynamoDBResult result) =>
                {
                    if (result.Exception != null)
                    {
                        if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        {
                            DebugLogs("InsertSessionData ", result.Exception.Message);
                        }
                    }
                });
            }
            else
            {
                // When the user type is unresolved, it is resolved first and the call is repeated
                // with the same `sessionId`.
                StartCoroutine(Singleton<IpAddressManager>.Instance.CheckForLocalUser(obj =>
                {
                    if (obj != IpAddressManager.GameUser.None)
                    {
                        InsertSessionData(sessionId);
                    }
                }));
            }
        }
    }

    #endregion
}
