/*
 * Records offer-purchase analytics in DynamoDB, bumps tournament counters, and finds the active
 * level and leaderboard tournaments. The offer methods run only when the internet check passes.
 * They either build an UpdateItem request that adds 1 to counters or save a data object through
 * Context. Tournament lookup scans a table for rows whose start and end bracket the current server
 * time, pages through the results by calling itself again, and fills shared list fields. It acts
 * only when exactly one active event remains. Every request finishes in a callback, and most
 * failures are logged only when blockLoggingData is true.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public partial class DataBaseManager : MonoBehaviour
{
    /// <summary>
    /// Adds 1 to several counters on the row keyed by offertitle, and screen and type decide which
    /// counters. One counter is named after the platform string, so each platform gets its own
    /// column. For example, OfferPopup with Coins and isPopupClicked true adds 1 to PopupViewed,
    /// CoinsPurchasedFromPopup, the platform column, TotalPurchaseFromPopup and PopupClicked.
    /// </summary>
    public void UpdateAllUsersOfferTable(string offertitle, PurchaseType type, OfferPurchasedFrom screen, bool isPopupClicked)
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            // Cleared when a shop or level-fail-banner call has a type that is neither Coins nor
            // Bundle, so nothing is sent for that case.
            bool shouldupdate = true;
            UpdateItemRequest request = new UpdateItemRequest
            {
                TableName = AllUsersOfferTableName,

                Key = new Dictionary<string, AttributeValue>()
            {
                {
                    "OfferTitle", new AttributeValue {S = offertitle }
                }
            },
            };

            // The popup branch counts a view for every purchase type, and the plain view case
            // still counts a view when nothing was bought.
            if (screen == OfferPurchasedFrom.OfferPopup)
            {

                if (type == PurchaseType.Coins)
                {
                    // With SET, adding to an attribute the row does not have yet makes DynamoDB
                    // reject the whole update. The ADD used in the tournament methods below starts
                    // a missing counter from zero instead.
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                    // The #c placeholder lets a runtime value, the platform name, be used as an
                    // attribute name inside the expression.
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "PopupViewed" },
                        {"#b", "CoinsPurchasedFromPopup" },
                        {"#c", UserProfile.instance.PlatForm },
                        {"#d", "TotalPurchaseFromPopup" }
                    };

                }
                else if (type == PurchaseType.Bundle)
                {


                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val, #d = #d + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "PopupViewed" },
                        {"#b", "BundlesPurchasedFromPopup" },
                        {"#c", UserProfile.instance.PlatForm },
                        { "#d", "TotalPurchaseFromPopup" }
                    };
                }
                else
                {

                    request.UpdateExpression = "SET #a = #a + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "PopupViewed" }
                    };

                }

                // Each popup branch above always sets an UpdateExpression and a names map, so the
                // extra clause always has something to attach to.
                if (isPopupClicked)
                {
                    // Starts with a comma because it continues the SET list built above, and it
                    // reuses the same :val of 1.
                    request.UpdateExpression += ", #z = #z + :val";
                    request.ExpressionAttributeNames.Add("#z", "PopupClicked");
                }

            }
            else if (screen == OfferPurchasedFrom.ShopScreen)
            {
                // Shop and banner purchases do not count a popup view, only the purchase counters
                // and the platform column.
                if (type == PurchaseType.Coins)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "CoinsPurchasedFromShop" },
                        {"#b", UserProfile.instance.PlatForm },
                        { "#c", "TotalPurchaseFromShop" }
                    };

                }
                else if (type == PurchaseType.Bundle)
                {

                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "BundlesPurchasedFromShop" },
                        {"#b", UserProfile.instance.PlatForm },
                        { "#c", "TotalPurchaseFromShop" }
                    };
                }
                else
                {
                    // A shop visit without a coin or bundle purchase records nothing at all.
                    shouldupdate = false;
                }

            }
            else if (screen == OfferPurchasedFrom.LevelFailBanner)
            {

                if (type == PurchaseType.Coins)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "CoinsPurchasedFromLFBanner" },
                        {"#b", UserProfile.instance.PlatForm },
                        { "#c", "TotalPurchaseFromLFBanner" }
                    };

                }
                else if (type == PurchaseType.Bundle)
                {

                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>()
                    {
                        {"#a", "BundlesPurchasedFromLFBanner" },
                        {"#b", UserProfile.instance.PlatForm },
                        { "#c", "TotalPurchaseFromLFBanner" }
                    };
                }
                else
                {
                    // Same as the shop case: a banner event without a coin or bundle purchase
                    // sends no request.
                    shouldupdate = false;
                }
            }

            if (shouldupdate)
            {
                // All placeholders in the expression share this single value, so every listed
                // counter goes up by exactly 1.
                request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
            {
                    {
                        ":val", new AttributeValue {N = "1" }
                    }
                };

                // Fire-and-forget: success does nothing, and the caller gets no signal either way.
                this._client.UpdateItemAsync(request, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                        {
                            Debug.LogError("UpdateAllUsersOfferTable Exception: " + result.Exception.Message);
                        }
                    }
                    else
                    {

                    }
                });
            }
        }
    }
    /// <summary>
    /// Saves one snapshot of the player's state for the starter offer: level, playing day, session
    /// count, how many times the offer was shown, and the purchase status. The snapshot needs a
    /// known user. When the current user is none, a lookup coroutine runs first, and the method
    /// calls itself again only if the lookup returns a real user. Otherwise the record is dropped.
    /// </summary>
    public void InsertStarterOfferData(String offertype, int purchaseStatus)
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.none)
            {
                StarterOfferData data = new StarterOfferData
                {
                    UniqueId = UserProfile.uniqueId,
                    LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                    PlayingDay = UserProfile.instance.GetPlayingDay(),
                    Plateform = UserProfile.instance.PlatForm,
                    AppVersion = UserProfile.instance.AppVersion,
                    PopupViewed = StartupOfferController.instance.GetOfferShowCount(),
                    OfferType = offertype,
                    SessionCount = SessionManager.instance.SessionCount,
                    OfferPurchaseDate = DateTime.UtcNow.ToString("yyyy-MM-dd hh':'mm':'ss"),
                    PurchaseStatus = purchaseStatus
                };
                // Retry count for the highest unlocked level; 0 is stored when that level has no
                // saved data.
                LevelData levelData = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel);
                if (levelData != null)
                {
                    data.LastLevelRetry = levelData.LevelRetry;
                }
                else
                {
                    data.LastLevelRetry = 0;
                }

                // Context.SaveAsync writes the object through the DynamoDB object mapper, keyed by
                // the mapped key properties of StarterOfferData.
                Context.SaveAsync(data, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                        {
                            Debug.LogError("InsertStartedOfferData Exception: " + result.Exception.Message);
                        }
                    }
                });

            }
            else
            {
                // The repeat call goes through the internet and user checks again, so the snapshot
                // is built with the values current at that later moment.
                StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.none)
                    {
                        InsertStarterOfferData(offertype, purchaseStatus);
                    }
                }));
            }

        }
    }
    /// <summary>
    /// Loads the conditional-offer row for this user and date key, then waits for server time from
    /// CheckOfferTime, then saves. A loaded row that is not older than the cap (PlayerPrefs
    /// LimitedOfferCapLimit, default 14 days) is saved back unchanged. An older row, or no row, is
    /// replaced by a new record built from the arguments. A successful save refreshes the user
    /// profile.
    /// </summary>
    public void UpdateConditionalOfferData(int offerId, int totalIap, float percentage, float maxIap, int lastTransactionsCount,
        bool isMaxIapInLast, String conditionId, string offerGiven)
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            // The date range key is kept in a field and filled once from the server date when it
            // is empty or "NA". Later calls reuse it instead of recomputing it.
            if (String.IsNullOrEmpty(DateForOfferTableRangeKey) || DateForOfferTableRangeKey == "NA")
            {
                DateForOfferTableRangeKey = IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
            }
            Context.LoadAsync<ConditionalOfferData>(UserProfile.uniqueId, DateForOfferTableRangeKey, (result1) =>
            {
                // A failed load skips the save entirely; only the load error is logged.
                if (result1.Exception == null)
                {
                    StartCoroutine(CheckOfferTime((servertime) =>
                       {
                           // An empty server time cancels the write, so nothing is saved without a
                           // confirmed server clock.
                           if (!String.IsNullOrEmpty(servertime))
                           {
                               ConditionalOfferData data = result1.Result;
                               if (data != null)
                               {
                                   DateTime dataTime = DateTime.UtcNow;
                                   // If OfferDate cannot be parsed, TryParse sets dataTime to
                                   // DateTime.MinValue. The span then comes out huge, and the row
                                   // is always replaced.
                                   DateTime.TryParse(data.OfferDate, out dataTime);
                                   TimeSpan spanoffer = IpAddressManager.instance.GetCurrentServerTime() - dataTime;
                                   // TotalDays is fractional, so with the default cap a row 14.5
                                   // days old is replaced and one 13.9 days old is kept as loaded.
                                   if (spanoffer.TotalDays > PlayerPrefs.GetInt("LimitedOfferCapLimit", 14))
                                   {
                                       // The replacement records the current server date as
                                       // OfferDate, which starts a new cap window for later calls.
                                       data = new ConditionalOfferData
                                       {
                                           UniqueId = UserProfile.uniqueId,
                                           Condition_Id = conditionId,
                                           Offer_Id = offerId,
                                           OfferDate = IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                                           Max_IAP = maxIap,
                                           TotalPurchases = totalIap,
                                           TransactionsPercentage = percentage,
                                           TransactionsToCheck = lastTransactionsCount,
                                           MaxIAPInLastTransactions = isMaxIapInLast ? "Yes" : "No",
                                           AppVersion = UserProfile.instance.AppVersion,
                                           Platform = UserProfile.instance.PlatForm,
                                           OfferGiven = offerGiven,
                                           OfferByModule = 1,
                                       };
                                   }
                               }
                               else
                               {
                                   // First record for this user and date key; it has the same
                                   // fields as the replacement above.
                                   data = new ConditionalOfferData
                                   {
                                       UniqueId = UserProfile.uniqueId,
                                       Offer_Id = offerId,
                                       Condition_Id = conditionId,
                                       OfferDate = IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                                       Max_IAP = maxIap,
                                       TotalPurchases = totalIap,
                                       TransactionsPercentage = percentage,
                                       TransactionsToCheck = lastTransactionsCount,
                                       MaxIAPInLastTransactions = isMaxIapInLast ? "Yes" : "No",
                                       AppVersion = UserProfile.instance.AppVersion,
                                       Platform = UserProfile.instance.PlatForm,
                                       OfferGiven = offerGiven,
                                       OfferByModule = 1,
                                   };
                               }


                               // Saves either the new record or the loaded row, which is written
                               // back as it was loaded.
                               Context.SaveAsync(data, (result) =>
                               {
                                   if (result.Exception != null)
                                   {
                                       if (IpAddressManager.instance.blockLoggingData)
                                       {
                                           Debug.LogError("UpdateConditionalOfferData SaveAsyc Exception: " + result.Exception.Message);
                                       }
                                   }
                                   else
                                   {
                                       // Runs only after the offer row is stored, so the profile
                                       // update follows a successful write.
                                       UpdateUserProfileData(false);
                                   }
                               });
                           }
                       }));
                }
                else
                {
                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        Debug.LogError("UpdateConditionalOfferData LoadAsyc Exception: " + result1.Exception.Message);
                    }
                }
            });
        }
    }
    /// <summary>
    /// Copies the campaign fields held by FacebookManager.campaignData into a record keyed by the
    /// player's uniqueId and saves it. Failures are logged only when blockLoggingData is true.
    /// </summary>
    public void InsertCampaignData()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            FacebookCampaignData data = new FacebookCampaignData
            {
                UniqueId = UserProfile.uniqueId,
                Ref = FacebookManager.instance.campaignData.Ref,
                TargetUrl = FacebookManager.instance.campaignData.TargetUrl,
                Url = FacebookManager.instance.campaignData.Url
            };
            Context.SaveAsync(data, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        Debug.LogError("InsertCampaignData Exception: " + result.Exception.Message);
                    }
                }
                else
                {

                }
            });
        }
    }
    /// <summary>
    /// Starts a lookup for the active level tournament unless the stored LevelTournamentStatus time
    /// is still in the future. When the lookup goes ahead, it first clears the repeat-mode state
    /// and the saved tournament keys, then scans from the first page.
    /// </summary>
    public void GetLevelTournamentDetails()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // The list is emptied here and not in the helper, so the helper's paged calls can add
            // to it page after page.
            lstLevelTournamentEvents = null;
            lstLevelTournamentEvents = new List<LevelTournamentDetails>();

            bool isValidDate = true;
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty)))
            {
                DateTime val = IpAddressManager.instance.GetCurrentServerTime();
                // If parsing fails, val becomes DateTime.MinValue, which is never later than
                // server time. An unreadable status therefore counts as valid and lets the lookup
                // go ahead.
                DateTime.TryParse(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty), out val);
                if (val > IpAddressManager.instance.GetCurrentServerTime())
                {
                    isValidDate = false;
                }
            }

            // The lookup is blocked only when a stored status parses to a time later than the
            // current server time.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty)) || isValidDate)
            {
                Singleton<TournamentManager>.Instance.isRepeatMode = false;
                Singleton<TournamentManager>.Instance.RepeatModeCount = 0;

                // Removes the end time, popup flag and repeat-mode details left from a previous
                // event before the new one is loaded.
                PlayerPrefs.DeleteKey("LevelTournamentEndTime");
                PlayerPrefs.DeleteKey("LevelTournamentPopup");
                PlayerPrefs.DeleteKey("LevelTournamentDetails_Repeat");
                PlayerPrefs.DeleteKey("LevelTournamentRewardsDetails_Repeat");
                PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStatus");
                PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime");
                PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime_Unbiased");

                GetLevelTournamentDetailsHelper(null);
            }
        }
    }

    /// <summary>
    /// Scans icp_level_tournament for rows whose StartDate is at or before now and whose EndDate is
    /// after now. It calls itself with LastEvaluatedKey until no page remains. DynamoDB applies the
    /// filter after reading a page, so a page with no match can still carry a key, and paging goes
    /// on.
    /// </summary>
    public void GetLevelTournamentDetailsHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        var request = new ScanRequest
        {
            TableName = "icp_level_tournament",
            ExclusiveStartKey = lastKeyEvaluated,
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                {
                    {":val", new AttributeValue { S = IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss") }
                    }
                },
            FilterExpression = "StartDate <= :val AND EndDate > :val"
        };

        this._client.ScanAsync(request, (result) =>
        {
            if (result.Exception == null)
            {

                foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
                {
                    FillLevelTournamentData(item);
                }
                // An empty or null LastEvaluatedKey marks the last page.
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetLevelTournamentDetailsHelper(result.Response.LastEvaluatedKey);
                }
                else
                {
                    // With zero active events, or with two or more, no tournament starts.
                    if (lstLevelTournamentEvents.Count == 1)
                    {
                        // Contains is a substring match. An exclude value "1.20" would also block
                        // app version "1.2". The exclude string comes from the last event added to
                        // the list.
                        if (levelTournamentExcludeVersion == string.Empty || !levelTournamentExcludeVersion.Contains(UserProfile.instance.AppVersion))
                        {
                            // The id is saved as a string, which is the form taken by the complete
                            // and button-click methods below.
                            PlayerPrefs.SetString("LevelTournamentId", lstLevelTournamentEvents[0].Id.ToString());
                            Singleton<LevelTournamentManager>.Instance.StartLevelTournament(lstLevelTournamentEvents[0]);
                        }
                    }
                }
            }
        });
    }
    /// <summary>
    /// Turns one scanned row into a LevelTournamentDetails, picking fields by attribute name and
    /// ignoring unknown attributes. It appends the result unless an event with the same Id is
    /// already in the list.
    /// </summary>
    public void FillLevelTournamentData(Dictionary<string, AttributeValue> attributeList)
    {
        LevelTournamentDetails data = new LevelTournamentDetails();
        foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
        {
            AttributeValue value = kvp.Value;
            switch (kvp.Key)
            {
                case "Id":
                    // Numeric attributes arrive as strings in N and go through the TryParseInt
                    // extension.
                    data.Id = value.N.TryParseInt(1);
                    break;
                case "EventType":
                    data.EventType = value.S;
                    break;
                case "StartDate":
                    data.StartDate = (value.S);
                    break;
                case "EndDate":
                    data.EndDate = (value.S);
                    break;
                case "Rewards":
                    data.Rewards = (value.S);
                    break;
                case "TotalUsers":
                    data.TotalUsers = value.N.TryParseInt(1);
                    break;
                case "UserLimit":
                    data.UserLimit = (value.N.TryParseInt(1));
                    break;
                case "GoogleExcludeVersions":
                    data.GoogleExcludeVersions = (value.S);
                    break;
                case "AmazonExcludeVersions":
                    data.AmazonExcludeVersions = (value.S);
                    break;
                case "IosExcludeVersions":
                    data.IosExcludeVersions = (value.S);
                    break;
                case "SamsungExcludeVersions":
                    data.SamsungExcludeVersions = (value.S);
                    break;
                default:
                    break;
            }
        }
        // Skips duplicates, for example the same Id arriving twice during paging. The
        // exclude-version field changes only when a new event is added.
        int index = lstLevelTournamentEvents.FindIndex(f => f.Id == data.Id);
        if (index == -1)
        {
            levelTournamentExcludeVersion = data.GoogleExcludeVersions;
            lstLevelTournamentEvents.Add(data);
        }
    }
    /// <summary>
    /// Adds 1 to TotalUsers on the tournament row with this numeric Id. Ids of 0 or below are
    /// ignored. ADD starts a missing counter from 0.
    /// </summary>
    public void UpdateLevelTournamentUserCount(int eventId)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            if (eventId > 0)
            {
                UpdateItemRequest request2 = new UpdateItemRequest
                {
                    TableName = "icp_level_tournament",
                    Key = new Dictionary<string, AttributeValue>
                    {
                        { "Id",  new AttributeValue { N = eventId.ToString() } }
                    },
                    UpdateExpression = "ADD #a :val",
                    ExpressionAttributeNames = new Dictionary<string, string> {
                        {"#a", "TotalUsers" }
                    },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                    {
                        { ":val",  new AttributeValue { N = "1" } }
                    }
                };
                this._client.UpdateItemAsync(request2, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                        {
                            // Failures go through DebugLogs, and only when blockLoggingData is
                            // true.
                            DebugLogs("UpdateLevelTournamentUserCount", result.Exception.Message);
                        }
                    }
                    else
                    {

                    }
                });
            }
        }
    }
    /// <summary>
    /// Adds 1 to Total_Completed on the tournament row. eventId is parsed only to reject values
    /// that are not positive numbers; the original string is sent as the number. On success it
    /// clears the completed flag, updates the retry counters and, if asked, looks for the next
    /// tournament.
    /// </summary>
    public void UpdateLevelTournamentCompleteUser(string eventId, bool doCheckForEvent = false)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            if (eventId.TryParseInt(0) > 0)
            {
                UpdateItemRequest request2 = new UpdateItemRequest
                {
                    TableName = "icp_level_tournament",
                    Key = new Dictionary<string, AttributeValue>
                    {
                        { "Id",  new AttributeValue { N = eventId } }
                    },
                    UpdateExpression = "ADD #a :val",
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                    {
                        { ":val",  new AttributeValue { N = "1" } }
                    }
                };
                // Setting the names after the initializer gives the same request as setting them
                // inside it.
                request2.ExpressionAttributeNames = new Dictionary<string, string> {
                        {"#a", "Total_Completed" }
                    };

                this._client.UpdateItemAsync(request2, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                        {
                            DebugLogs("UpdateLevelTournamentCompleteUser", result.Exception.Message);
                        }
                    }
                    else
                    {
                        DebugLogs("UpdateLevelTournamentCompleteUser Complated : doCheckForEvent", doCheckForEvent + string.Empty);
                        // Local completion state and retry counts change only after the server
                        // accepts the increment. A failed request leaves LevelTournamentCompleted
                        // as it was.
                        PlayerPrefs.SetInt("LevelTournamentCompleted", 0);
                        UpdateUserTournamentRetries();
                        UpdateUserTournamentTotalRetries();

                        if (doCheckForEvent)
                        {
                            // Calling the lookup here lets a following active tournament start
                            // right after this completion is recorded.
                            GetLevelTournamentDetails();
                        }

                    }
                });
            }
        }
    }
    /// <summary>
    /// Counts a tournament button click by adding 1 to TournamentButtonClick on the row with this
    /// Id. Ids that do not parse to a positive number send nothing.
    /// </summary>
    public void UpdateLevelTournamenrtButtonClick(string eventId)
    {
        if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
            if (eventId.TryParseInt(0) > 0)
            {
                UpdateItemRequest request2 = new UpdateItemRequest
                {
                    TableName = "icp_level_tournament",
                    Key = new Dictionary<string, AttributeValue>
                    {
                        { "Id",  new AttributeValue { N = eventId } }
                    },
                    UpdateExpression = "ADD #a :val",
                    ExpressionAttributeNames = new Dictionary<string, string> {
                        {"#a", "TournamentButtonClick" }
                    },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                    {
                        { ":val",  new AttributeValue { N = "1" } }
                    }
                };
                this._client.UpdateItemAsync(request2, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                        {
                            DebugLogs("UpdateLevelTournamenrtButtonClick", result.Exception.Message);
                        }
                    }
                    else
                    {

                    }
                });
            }
        }
    }
    #region ========================Leaderboar Tournament==========================
    /// <summary>
    /// Unlike the level lookup, this one checks no stored status date. It scans every time sync is
    /// on and the device is online.
    /// </summary>
    public void GetLeaderBoardTournamentDetails()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            GetLeaderBoardTournamentDetailsHelper(null);
        }
    }
    /// <summary>
    /// Scans icp_tournaments for rows active at the current server time. It pages through
    /// LastEvaluatedKey and, on the last page, joins a league when exactly one event is active, the
    /// app version is not excluded, the event has room and it ends more than two hours from now.
    /// </summary>
    public void GetLeaderBoardTournamentDetailsHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        // The list is recreated at the start of every call, including each paged call. At the end
        // it holds only the events found on the last page scanned.
        lstTournamentEvents = null;
        lstTournamentEvents = new List<LeaderBoardTournamentDetails>();
        var request = new ScanRequest
        {
            TableName = "icp_tournaments",
            ExclusiveStartKey = lastKeyEvaluated,
            ExpressionAttributeValues = new Dictionary<string, AttributeValue>
                {
                    {":val", new AttributeValue { S = IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss") }
                    }
                },
            FilterExpression = "StartDate <= :val AND EndDate > :val"
        };

        this._client.ScanAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
                {
                    FillLeaderBoardTournamentData(item);
                }
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    Debug.Log("00League GetLeaderBoardTournamentDetailsHelper result lastKeyEvaluated.Count > 0 : ");
                    GetLeaderBoardTournamentDetailsHelper(result.Response.LastEvaluatedKey);
                }
                else
                {
                    if (lstTournamentEvents.Count == 1)
                    {
                        if (TournamentExcludeVersions == string.Empty || !TournamentExcludeVersions.Contains(UserProfile.instance.AppVersion))
                        {
                            // EndDate goes through DateTime.Parse, which throws if the stored text
                            // cannot be read. For example, an end three hours after server time
                            // gives a TotalHours of 3, which passes the check below.
                            TimeSpan span = (DateTime.Parse(lstTournamentEvents[0].EndDate) - IpAddressManager.instance.GetCurrentServerTime());

                            // Both conditions must hold: UserCount below UserLimit and more than
                            // two hours left.
                            if ((lstTournamentEvents[0].UserCount < lstTournamentEvents[0].UserLimit) && span.TotalHours > 2)
                            {
                                // Blast is offered only with at least 20 levels left. With 500
                                // total levels, a player at level 480 qualifies and a player at
                                // 481 does not. Star has no level condition.
                                if (lstTournamentEvents[0].TournamentName == "Blast" && UserProfile.LastUnlokedLevel <= (UserProfile.TotalLevels - 20))
                                {
                                    // Clears the reward-claimed flag and records the current id
                                    // and name before the slot lookup.
                                    PlayerPrefs.SetInt("IsLeagueRewardClaimed", 0);
                                    currentTournamentID = lstTournamentEvents[0].Id;
                                    currentTournamentName = lstTournamentEvents[0].TournamentName;
                                    if (PlayerPrefs.HasKey("League_TournamentID"))
                                    {
                                        Debug.Log("00League Start Tournament : " + PlayerPrefs.GetString("League_TournamentID", string.Empty) + " :: " + lstTournamentEvents[0].Id);
                                        // A different saved id resets the league progress. The
                                        // same id keeps it, and no saved id skips the reset.
                                        if (PlayerPrefs.GetString("League_TournamentID", string.Empty) != lstTournamentEvents[0].Id)
                                        {
                                            Singleton<LeagueManager>.Instance.ResetCurrentTournamentDetails();
                                        }

                                    }
                                    // This call comes last, so the slot lookup sees the current
                                    // tournament id and name that were just stored.
                                    CheckForLeaderBoardTournamentSlotDetails(UserProfile.uniqueId, lstTournamentEvents[0].Id, lstTournamentEvents[0].TournamentName);


                                }
                                else if (lstTournamentEvents[0].TournamentName == "Star")
                                {
                                    PlayerPrefs.SetInt("IsLeagueRewardClaimed", 0);
                                    currentTournamentID = lstTournamentEvents[0].Id;
                                    currentTournamentName = lstTournamentEvents[0].TournamentName;
                                    if (PlayerPrefs.HasKey("League_TournamentID"))
                                    {
                                        Debug.Log("00League Start Tournament : " + PlayerPrefs.GetString("League_TournamentID", string.Empty) + " :: " + lstTournamentEvents[0].Id);
                                        if (PlayerPrefs.GetString("League_TournamentID", string.Empty) != lstTournamentEvents[0].Id)
                                        {
                                            Singleton<LeagueManager>.Instance.ResetCurrentTournamentDetails();
                                        }

                                    }
                                    CheckForLeaderBoardTournamentSlotDetails(UserProfile.uniqueId, lstTournamentEvents[0].Id, lstTournamentEvents[0].TournamentName);


                                }
                            }

                        }
                    }
                }
            }
            else
            {
                // This failure is logged whatever the blockLoggingData setting is.
                Debug.LogError("Get GetLeaderBoardTournamentDetailsHelper " + result.Exception);
            }
        });
    }

    /// <summary>
    /// Turns one scanned row into a LeaderBoardTournamentDetails. Here Id is a string attribute,
    /// not a number. It appends the result unless the Id is already in the list.
    /// </summary>
    public void FillLeaderBoardTournamentData(Dictionary<string, AttributeValue> attributeList)
    {
        LeaderBoardTournamentDetails data = new LeaderBoardTournamentDetails();
        foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
        {
            AttributeValue value = kvp.Value;
            switch (kvp.Key)
            {
                case "Id":
                    data.Id = value.S;
                    break;
                case "TournamentName":
                    data.TournamentName = value.S;
                    break;
                case "StartDate":
                    data.StartDate = (value.S);
                    break;
                case "EndDate":
                    data.EndDate = (value.S);
                    break;
                case "Duration":
                    data.Duration = value.S;
                    break;
                case "MinimumScore":
                    data.MinimumScore = value.N.TryParseInt(1);
                    break;
                case "UpgradeValue":
                    data.UpgradeValue = value.S;
                    break;
                case "DegradeValue":
                    data.DegradeValue = (value.S);
                    break;
                case "UserCount":
                    data.UserCount = value.N.TryParseInt(1);
                    break;
                case "UserLimit":
                    // UserLimit goes through TryParseInt with 100, while the other numeric fields
                    // use 1.
                    data.UserLimit = (value.N.TryParseInt(100));
                    break;
                case "GoogleExcludeVersions":
                    data.GoogleExcludeVersions = (value.S);
                    break;
                case "AmazonExcludeVersions":
                    data.AmazonExcludeVersions = (value.S);
                    break;
                case "IosExcludeVersions":
                    data.IosExcludeVersions = (value.S);
                    break;
                case "SamsungExcludeVersions":
                    data.SamsungExcludeVersions = (value.S);
                    break;
                default:
                    break;
            }
        }
        // Duplicate Ids are skipped. TournamentExcludeVersions is overwritten by each newly added
        // event, so the last one added sets it.
        int index = lstTournamentEvents.FindIndex(f => f.Id == data.Id);
        if (index == -1)
        {
            TournamentExcludeVersions = data.GoogleExcludeVersions;
            lstTournamentEvents.Add(data);
        }
    }
    /// <summary>
    /// Passes its arguments straight to CheckForLeaderBoardTournamentSlotDetailsHelper.
    /// </summary>
    void CheckForLeaderBoardTournamentSlotDetails(string uniqueId, string tournamentId, string tournamentName)
    {
        CheckForLeaderBoardTournamentSlotDetailsHelper(uniqueId, tournamentId, tournamentName);
    }
    #endregion
}
