/*
 * Records analytics counters and per-user records in DynamoDB tables for level-load conditions,
 * starter offers, conditional offers, theme sales and ads. Every method first requires internet,
 * and all but InsertAdsConditionData also require Constants.AWSSync. Each then either writes a
 * whole typed object through Context or sends an atomic increment through _client as an
 * UpdateItemRequest. The Check methods load a row first and then choose between an insert that
 * seeds the counters and an increment, because a "SET #a = #a + :val" expression fails when the
 * attribute is absent. Success callbacks set PlayerPrefs flags that record what this device has
 * already counted, and failures are only logged, and only for users whose type is not Live.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using static Constants;


public partial class DataBaseManager : Singleton<DataBaseManager>
{
    /// <summary>
    /// Seeds a new level-load condition row that counts this device as one non-affected user. On
    /// success it stores the condition title under the "OfflineLevelCondition" preference, the same
    /// key that UpdateLevelAffectedUsers later clears or overwrites.
    /// </summary>
    void InsertLevelConditionData(string condition)
    {
        // If either check is false, the call does nothing and nothing is queued to retry later.
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {

            LevelLoadConditionDetails itemToPut = new LevelLoadConditionDetails
            {
                ConditionTitle = condition,
                AffectedUsers = 0,
                NonAffectedUsers = 1
            };

            // SaveAsync writes the object through the DataModel context, and the callback runs
            // when the request completes. A null result.Exception is the success test used by
            // every callback in this class.
            Context.SaveAsync(itemToPut, (result) =>
            {
                if (result.Exception == null)
                {                    
                    PlayerPrefs.SetString("OfflineLevelCondition", condition);

                }
                else
                {
                    // Errors are logged only when the user type is not Live. For Live users a
                    // failed write leaves no trace and is not retried.
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("InsertLevelConditionData SaveAsync", result.Exception.Message);
                }
            });
        }
    }
   
    /// <summary>
    /// Adjusts the counters on one condition row. When shouldUpdateAffectedUsers is true, one user
    /// moves from NonAffectedUsers to AffectedUsers in a single atomic update, so a row at 3
    /// affected and 5 non-affected becomes 4 and 4. When it is false, only NonAffectedUsers grows
    /// by one.
    /// </summary>
    void UpdateLevelAffectedUsers(string condition, bool shouldUpdateAffectedUsers)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {       
            UpdateItemRequest req;
            if (shouldUpdateAffectedUsers)
            {
                // The ConditionExpression is tested against the stored row before the update is
                // applied. If NonAffectedUsers is absent or below 0, the request fails, the
                // callback gets an exception and the preference is left as it was.
                req = new UpdateItemRequest
                {
                    TableName = LevelLoadConditionsTableName,
                    Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = condition } } },
                    UpdateExpression = "SET #a = #a + :val, #b = #b - :val",
                    ExpressionAttributeNames = new Dictionary<string, string>()
                {
                    {"#a", "AffectedUsers"},
                    {"#b", "NonAffectedUsers"},
                    },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val", new AttributeValue {N = "1"}},
                    {":baseVal", new AttributeValue {N = "0"}},
                },
                    ConditionExpression = "#b >= :baseVal"
                };
            }
            else
            {
                // Only NonAffectedUsers is named here, so the ":baseVal" value and the condition
                // from the other branch are not needed.
                req = new UpdateItemRequest
                {
                    TableName = LevelLoadConditionsTableName,
                    Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = condition } } },
                    UpdateExpression = "SET #b = #b + :val",
                    ExpressionAttributeNames = new Dictionary<string, string>()
                {
                    {"#b", "NonAffectedUsers"},
                },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val", new AttributeValue {N = "1"}},
                }
                };
            }

            // The low-level client does the arithmetic on the server, so devices that add 1 at the
            // same moment do not overwrite each other the way a load, modify and save sequence
            // would.
            _client.UpdateItemAsync(req, (result) =>
            {
                if (result.Exception == null)
                {
                    // After a move to affected, the stored condition is cleared to an empty
                    // string. After a non-affected increment, it is set to this condition.
                    if (shouldUpdateAffectedUsers)
                        PlayerPrefs.SetString("OfflineLevelCondition", string.Empty);
                    else
                        PlayerPrefs.SetString("OfflineLevelCondition", condition);
                }
                else
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateLevelAffectedUsers", result.Exception.Message);
                }
            });
        }
    }

    /// <summary>
    /// Writes one starter-offer record with this user's progress, platform, version, session count
    /// and offer view count, plus the offer type and a purchaseStatus that is passed through
    /// unchanged.
    /// </summary>
    public void InsertStarterOfferData(string offertype, int purchaseStatus)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            // The record is built only once the user type is known. An Unknown type takes the
            // coroutine path below instead.
            if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Unknown)
            {
                // Every timestamp comes from IpAddressManager's server time rather than the device
                // clock. OfferShownDate and UpdatedDateTime use the date-and-time pattern, and
                // UpdatedDate keeps only the date.
                StarterOfferData itemRead = new StarterOfferData
                {
                    UniqueId = UserProfile.uniqueId,
                    LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                    PlayingDay = UserProfile.instance.GetPlayingDay(),
                    Plateform = UserProfile.instance.PlatForm,
                    AppVersion = UserProfile.instance.AppVersion,
                    PopupViewed = StartupOfferController.Instance.GetOfferShowCount(),
                    OfferType = offertype,
                    SessionCount = SessionManager.Instance.SessionCount,
                    OfferShownDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                    PurchaseStatus = purchaseStatus,
                    UpdatedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                    UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")
                };
                // The retry count is read from the level data of the last unlocked level. When
                // there is no such data, the record stores 0.
                LevelData lvlData = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, false);
                if (lvlData != null)
                {
                    itemRead.LastLevelRetry = lvlData.TotalLevelRetry;
                }
                else
                {
                    itemRead.LastLevelRetry = 0;
                }
                // Nothing is stored locally on success, so each call issues another save.
                Context.SaveAsync(itemRead, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("InsertStarterOfferData", result.Exception.Message);
                    }
                });
            }
            else
            {
                // CheckForLocalUser runs as a coroutine. If it reports a known type, the method is
                // re-entered with the same arguments, which checks connectivity and the user type
                // again. An Unknown result drops the call.
                StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Unknown)
                    {
                        InsertStarterOfferData(offertype, purchaseStatus);
                    }
                }));
            }
        }
    }
    /// <summary>
    /// Loads this user's conditional-offer row for the current range key and waits for a server
    /// time. It then saves either a newly built row or the loaded row.
    /// </summary>
    public void UpdateConditionalOfferData(int offerId, int totalIap, float percentage, float maxIap, int lastTransactionsCount, bool isMaxIapInLast, string conditionId, string offerGiven)
    {
         if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Unknown)
            {
                // DateForOfferTableRangeKey is shared state on the manager. When it is empty or
                // "NA", it becomes today's server date, and later calls reuse that value, so every
                // call on this instance addresses the same row until the field changes.
                if (string.IsNullOrEmpty(DateForOfferTableRangeKey) || DateForOfferTableRangeKey == "NA")
                    DateForOfferTableRangeKey = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");

                // The row is loaded by uniqueId as hash key and DateForOfferTableRangeKey as range
                // key. A missing row gives a null Result, not an exception.
                Context.LoadAsync<ConditionalOfferData>(UserProfile.uniqueId, DateForOfferTableRangeKey, (result) =>
                {
                    if (result.Exception == null)
                    {
                        // CheckOfferTime supplies a server time string. When that string is null
                        // or empty, nothing is saved and nothing is logged.
                        StartCoroutine(CheckOfferTime((string servertime) =>
                        {
                            if (!string.IsNullOrEmpty(servertime))
                            {
                                ConditionalOfferData itemRead = result.Result;

                                // When no row is stored, a new one is built from the arguments,
                                // with OfferByModule fixed at 1 and OfferDate set to today's
                                // server date.
                                if (itemRead == null)
                                {
                                    //create new entry
                                    itemRead = new ConditionalOfferData
                                    {
                                        UniqueId = UserProfile.uniqueId,
                                        Offer_Id = offerId,
                                        Condition_Id = conditionId,
                                        OfferDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                                        Max_IAP = maxIap,
                                        TotalPurchases = totalIap,
                                        TransactionsPercentage = percentage,
                                        TransactionsToCheck = lastTransactionsCount,
                                        MaxIAPInLastTransactions = isMaxIapInLast ? "Yes" : "No",
                                        AppVersion = UserProfile.instance.AppVersion,
                                        Platform = UserProfile.instance.PlatForm,
                                        OfferGiven = offerGiven,
                                        OfferByModule = 1,
                                        UpdatedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                                        UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")
                                    };
                                }
                                else
                                {
                                    //check 21 days completed
                                    DateTime offerCommercialDateTime;
                                    // If OfferDate does not parse, TryParse leaves
                                    // DateTime.MinValue, the span is far above 21 days, and the
                                    // row is rebuilt. A date-only OfferDate parses to midnight, so
                                    // the hour of the server time shifts the result. For example,
                                    // 21 days later at noon gives 21.5, which rebuilds the row,
                                    // while exactly midnight gives 21.0, which keeps it.
                                    DateTime.TryParse(itemRead.OfferDate, out offerCommercialDateTime);
                                    TimeSpan span = IpAddressManager.Instance.GetCurrentServerTime() - offerCommercialDateTime;
                                    // Inside the 21-day window the loaded row is saved back
                                    // exactly as it was read, so none of this call's arguments
                                    // reach the table.
                                    if (span.TotalDays > 21)
                                    {
                                        //create new entry
                                        itemRead = new ConditionalOfferData
                                        {
                                            UniqueId = UserProfile.uniqueId,                                        
                                            Condition_Id = conditionId,
                                            Offer_Id = offerId,
                                            OfferDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                                            Max_IAP = maxIap,
                                            TotalPurchases = totalIap,
                                            TransactionsPercentage = percentage,
                                            TransactionsToCheck = lastTransactionsCount,
                                            MaxIAPInLastTransactions = isMaxIapInLast ? "Yes" : "No",
                                            AppVersion = UserProfile.instance.AppVersion,
                                            Platform = UserProfile.instance.PlatForm,
                                            OfferGiven = offerGiven,
                                            OfferByModule = 1,
                                            UpdatedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                                            UpdatedDateTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss")
                                        };
                                       
                                    }
                                }


                                // A successful save triggers UpdateUserProfileData. A failure
                                // skips that step and is only logged for non-Live users.
                                Context.SaveAsync(itemRead, (result1) =>
                                {
                                    if (result1.Exception == null)
                                    {
                                        UpdateUserProfileData();                                 
                                    }
                                    else
                                    {
                                        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                            DebugLogs("UpdateConditionalOfferData SaveAsyc", result1.Exception.Message);
                                    }
                                });
                            }
                        }));
                    }
                    else
                    {
                        if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                            DebugLogs("UpdateConditionalOfferData LoadAsyc", result.Exception.Message);
                    }
                });
            }
            else
            {
                StartCoroutine(IpAddressManager.Instance.CheckForLocalUser((IpAddressManager.GameUser obj) =>
                {
                    if (obj != IpAddressManager.GameUser.Unknown)
                    {
                        UpdateConditionalOfferData(offerId, totalIap, percentage, maxIap, lastTransactionsCount, isMaxIapInLast, conditionId, offerGiven);
                    }
                }));
            }
        }
    }

   
    /// <summary>
    /// Counts this device against a theme-sale condition. It loads the row keyed by the condition
    /// text, then inserts the row when it is absent or increments TotalAffectedUsers when it is
    /// present. This method does not read the PlayerPrefs flag that both paths set, so each call
    /// that finds an existing row counts again.
    /// </summary>
    public void CheckThemeSaleConditionsTable(string condition)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {

            Context.LoadAsync<ThemeSaleConditionsData>(condition.ToString(), (result) =>
            {

                if (result.Exception == null)
                {
                    var itemRead = result.Result;
                    if (itemRead == null)
                    {
                        InsertThemeSaleConditionData(condition.ToString());
                    }
                    else
                    {
                        UpdateThemeSaleAffectedUsers(condition.ToString());
                    }
                }
                else
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateThemeSaleConditionsTable LoadAsync", result.Exception.Message);
                }
            });

        }
    }
    void InsertThemeSaleConditionData(string condition)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // Seeds every counter at 0 except TotalAffectedUsers, which starts at 1 for this
            // device. This gives the increment methods below numeric attributes to add to.
            ThemeSaleConditionsData itemToPut1 = new ThemeSaleConditionsData
            {
                ConditionTitle = condition,
                TotalAffectedUsers = 1,
                BundlesPurchasedFromButton = 0,
                BundlesPurchasedFromPopup = 0,
                GemsPurchasedFromButton = 0,
                GemsPurchasedFromPopup = 0,
                SaleButtonClicked = 0,
                PopupViewed = 0,
                PurchasedUsersFromButton = 0,
                PurchasedUsersFromPopup = 0,               
                Amazon = 0,
                Facebook = 0,
                Google = 0,
                Ios = 0,
                Samsung = 0

            };

            Context.SaveAsync(itemToPut1, (result) =>
            {
                if (result.Exception == null)
                {
                    // The preference key is the condition string itself, so each distinct
                    // condition gets its own flag.
                    PlayerPrefs.SetInt(condition, 1);
                   
                }
                else
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("InsertThemeSaleConditionData SaveAsync", result.Exception.Message);
                }
            });
        }
    }
    /// <summary>
    /// Adds 1 to a counter whose attribute name is the value of UserProfile.instance.PlatForm,
    /// passed through the "#a" placeholder. That value must name a numeric attribute already on the
    /// row, or the update fails and is only logged. No local flag is written, so every call adds
    /// one.
    /// </summary>
    public void UpdateThemeSaleUserPlatform(string condition)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
    
            UpdateItemRequest req;

                        req = new UpdateItemRequest
                        {
                            TableName = ThemeSaleConditionTableName,
                            Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = condition } } },
                            UpdateExpression = "SET #a = #a + :val",
                            ExpressionAttributeNames = new Dictionary<string, string>()
                        {
                            {"#a", UserProfile.instance.PlatForm},                           
                        },
                            ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                        {
                            {":val", new AttributeValue {N = "1"}},                           
                        }
                        };
           

            _client.UpdateItemAsync(req, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateThemeSaleUserPlatform", result.Exception.Message);
                }                   
            });
        }
    }
    /// <summary>
    /// Handles the existing-row branch of CheckThemeSaleConditionsTable by adding 1 to
    /// TotalAffectedUsers. On success it sets the same condition-named preference as the insert.
    /// </summary>
    void UpdateThemeSaleAffectedUsers(string condition)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            UpdateItemRequest req;
            
                req = new UpdateItemRequest
                {
                    TableName = ThemeSaleConditionTableName,
                    Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = condition } } },
                    UpdateExpression = "SET #a = #a + :val",
                    ExpressionAttributeNames = new Dictionary<string, string>()
                {
                    {"#a", "TotalAffectedUsers"},                   
                },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val", new AttributeValue {N = "1"}},                  
                }
                };
            
            _client.UpdateItemAsync(req, (result) =>
            {
                if (result.Exception == null)
                {
                    PlayerPrefs.SetInt(condition, 1);
                   
                }
                else
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateThemeSaleAffectedUsers", result.Exception.Message);
                }
            });
        }
    }

    /// <summary>
    /// Counts one theme-sale interaction. isFromPopup chooses between the popup counters and the
    /// sale-button counters, and the purchase type chooses which extra totals rise with them. For
    /// example, the popup with Gems adds 1 to PopupViewed, PurchasedUsersFromPopup and
    /// GemsPurchasedFromPopup, while the button with any type other than Gems or Bundle raises only
    /// SaleButtonClicked.
    /// </summary>
    public void UpdateThemeSaleConditionalUsersData(string condition,PurchaseType type,bool isFromPopup = false, bool doincreseuser = false)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            
            UpdateItemRequest req;
        

            // The request starts with only the key and the shared ":val" of 1. The branches below
            // fill in the expression and the name map, and all of them reuse ":val".
            req = new UpdateItemRequest
            {
                TableName =ThemeSaleConditionTableName,
                Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = condition } } },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val", new AttributeValue {N = "1"}},
                }
            };
            // Each branch names only attributes that InsertThemeSaleConditionData seeds at 0, so
            // the additions succeed on any row created by that insert.
            if (isFromPopup)
            {
                if (type == PurchaseType.Gems)
                {
                    req.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    req.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a","PopupViewed"},
                        {"#b","PurchasedUsersFromPopup"},
                        {"#c","GemsPurchasedFromPopup"}
                    };
                }else if(type == PurchaseType.Bundle)
                {
                    req.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    req.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a","PopupViewed"},
                        {"#b","PurchasedUsersFromPopup"},
                        {"#c","BundlesPurchasedFromPopup"}
                    };
                }
                else
                {
                    req.UpdateExpression = "SET #a = #a + :val";
                    req.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a","PopupViewed"},
                    };
                }
            }
            else
            {
                if (type == PurchaseType.Gems)
                {
                    req.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    req.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a","SaleButtonClicked"},
                        {"#b","PurchasedUsersFromButton"},
                        {"#c","GemsPurchasedFromButton"}
                    };
                }
                else if (type == PurchaseType.Bundle)
                {
                    req.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    req.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a","SaleButtonClicked"},
                        {"#b","PurchasedUsersFromButton"},
                        {"#c","BundlesPurchasedFromButton"}
                    };
                }
                else
                {
                    req.UpdateExpression = "SET #a = #a + :val";
                    req.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        { "#a","SaleButtonClicked"},
                    };
                }
            }

            // Failures are logged with the condition appended, for non-Live users only.
            _client.UpdateItemAsync(req, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateThemeSaleConditionalUsersData", result.Exception.Message+"::"+ condition);
                }
            });
        }
    }
  
    /// <summary>
    /// Loads the single ads row keyed by adtablehashkey. If the row is absent,
    /// InsertAdsConditionData creates it and counts this device. If it is present,
    /// UpdateAdAvailbleUsers adds this device only if it has not been counted yet.
    /// </summary>
    public void CheckAdsConditionsTable()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {

            Context.LoadAsync<AdsData>(adtablehashkey, (result) =>
            {

                if (result.Exception == null)
                {
                    var itemRead = result.Result;
                    if (itemRead == null)
                    {
                        InsertAdsConditionData();
                    }
                    else
                    {
                        UpdateAdAvailbleUsers();
                    }
                }
                else
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("CheckAdsConditionsTable LoadAsync", result.Exception.Message);
                }
            });

        }
    }
    /// <summary>
    /// Checks only internet availability; on the path shown, CheckAdsConditionsTable has already
    /// required Constants.AWSSync. The row is seeded with UsersAvailableForAds at 1 and every other
    /// counter at 0.
    /// </summary>
    void InsertAdsConditionData()
    {
        if (UserProfile.instance.isInternetAvailable() )
        {
            AdsData itemToPut1 = new AdsData
            {
                ConditionTitle = adtablehashkey,
                UsersAvailableForAds = 1,
                TotalAdClicked = 0,
                TotalAdCompleted = 0,
                TotalAdFailed = 0,
                TotalAffectedUsers = 0,
                TotalButtonClicked = 0
            };

            Context.SaveAsync(itemToPut1, (result) =>
            {
                if (result.Exception == null)
                {
                    // Setting "UserAvailableForAds" here keeps UpdateAdAvailbleUsers from counting
                    // this device a second time.
                    PlayerPrefs.SetInt("UserAvailableForAds", 1);
                }
                else
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("InsertAdsConditionData SaveAsync", result.Exception.Message);
                }
            });
        }
    }
    void UpdateAdAvailbleUsers()
    {
        // The "UserAvailableForAds" preference makes this a once-per-device increment. It stays 0
        // until a successful insert or increment sets it to 1, and a failed request leaves it at
        // 0, so a later call tries again.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() && PlayerPrefs.GetInt("UserAvailableForAds",0)==0)
        {
            UpdateItemRequest req;

            req = new UpdateItemRequest
            {
                TableName = AdsTableName,
                Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = adtablehashkey } } },
                UpdateExpression = "SET #a = #a + :val",
                ExpressionAttributeNames = new Dictionary<string, string>()
                {
                    {"#a", "UsersAvailableForAds"},
                },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val", new AttributeValue {N = "1"}},
                }
            };

            _client.UpdateItemAsync(req, (result) =>
            {
                if (result.Exception == null)
                {
                    PlayerPrefs.SetInt("UserAvailableForAds", 1);
                }
                else
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateAdAvailbleUsers", result.Exception.Message);
                }
            });
        }
    }
    /// <summary>
    /// Uses the same once-per-device pattern for TotalAffectedUsers, guarded by the separate
    /// "AdsEnabledForUser" preference. The row must already exist with that attribute, or the
    /// update fails and the flag stays 0.
    /// </summary>
    void UpdateAdsAffectedUsers()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() && PlayerPrefs.GetInt("AdsEnabledForUser", 0) == 0)
        {
            UpdateItemRequest req;

            req = new UpdateItemRequest
            {
                TableName = AdsTableName,
                Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = adtablehashkey } } },
                UpdateExpression = "SET #a = #a + :val",
                ExpressionAttributeNames = new Dictionary<string, string>()
                {
                    {"#a", "TotalAffectedUsers"},
                },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val", new AttributeValue {N = "1"}},
                }
            };

            _client.UpdateItemAsync(req, (result) =>
            {
                if (result.Exception == null)
                {
                    PlayerPrefs.SetInt("AdsEnabledForUser", 1);
                }
                else
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                        DebugLogs("UpdateAdsAffectedUsers", result.Exception.Message);
                }
            });
        }
    }
}
