/*
 * Keeps shared counters in DynamoDB tables for level-load conditions, theme-sale conditions and
 * ads, and decides when to refresh the cross-promotion banner data and where to load its images
 * from. Most methods follow the same pattern. Each checks the sync flag and connectivity and
 * requires a resolved game user, then sends an UpdateItemRequest that adds one to named numeric
 * attributes. If no user is resolved yet, it runs IpAddressManager's CheckForLocalUser coroutine
 * and calls itself again once one is found. The two Check methods load an item by key and choose
 * between creating it with starting counts and incrementing an existing counter. PlayerPrefs flags
 * keep results per device, so some counters are raised only once per device.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Amazon;
using Amazon.Runtime;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using System.IO;
using System.Linq;
using UnityEngine.UI;

public partial class DataBaseManager : MonoBehaviour
{
    #region Level Load Conditions Data
    /// <summary>
    /// Creates the item for a level-load condition that has no record yet, counting the current
    /// device as the first non-affected user (AffectedUsers 0, NonAffectedUsers 1). Unlike the
    /// theme-sale and ads methods, it checks only connectivity, not Constants.AWSSync or the
    /// resolved user.
    /// </summary>
    void InsertLevelConditionData(string condition)
    {
        // Without a connection nothing is written and nothing is queued, so the PlayerPrefs marker
        // below stays as it was.
        if (UserProfile.instance.isInternetAvailable())
        {
            // Both counters are given numeric starting values here, because the arithmetic SET
            // expressions in UpdateLevelAffectedUsers need the attributes to exist before they can
            // add to them.
            LevelLoadConditionDetails levelLoadConditions = new LevelLoadConditionDetails { ConditionTitle = condition,AffectedUsers = 0,  NonAffectedUsers = 1 };
            // SaveAsync goes through the object-persistence Context, keyed by ConditionTitle. The
            // callback runs when the write completes, not in sequence with the code after this
            // call.
            Context.SaveAsync(levelLoadConditions, (result) =>
            {
                if (result.Exception == null)
                {
                    // Remembers on this device which condition it was last counted under as
                    // non-affected. UpdateLevelAffectedUsers writes or clears the same key.
                    PlayerPrefs.SetString("OfflineLevelCondition", condition);
                }
                else
                {
                    // Failures are reported only when blockLoggingData is true. In every other
                    // case the error is dropped with no retry.
                    if (IpAddressManager.instance.blockLoggingData)
                        Debug.LogError("InsertLevelConditionData" + " PutItemAsync Exception: " + result.Exception.Message);
                }
            });
        }
    }

    /// <summary>
    /// Moves one user between the counters of a condition's item, or adds a non-affected user. When
    /// shouldUpdateAffectedUsers is true, AffectedUsers rises by one and NonAffectedUsers falls by
    /// one in a single atomic update. When it is false, only NonAffectedUsers rises. For example,
    /// counts of 5 affected and 3 non-affected become 6 and 2 in the first case, and 5 and 4 in the
    /// second.
    /// </summary>
    void UpdateLevelAffectedUsers(string condition, bool shouldUpdateAffectedUsers)
    {
        // A user must be resolved before any request is built. Otherwise the branch at the end
        // waits for the local-user lookup and repeats the whole call with the same arguments.
        if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.None)
        {
            UpdateItemRequest request;
            // The transfer request carries a ConditionExpression, so DynamoDB applies it only
            // while NonAffectedUsers is at least zero. If the check fails, the service rejects the
            // update and the callback takes the exception branch without changing either counter.
            if (shouldUpdateAffectedUsers)
            {
                // :baseVal is used only by the ConditionExpression. :val is the shared step of one
                // for both SET clauses, so the two counters always move by the same amount.
                request = new UpdateItemRequest
                {
                    TableName = LevelLoadConditionsTableName,
                    Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = condition } } },
                    UpdateExpression = "SET #a = #a + :val, #b = #b - :val",
                    ExpressionAttributeNames = new Dictionary<string, string>()
                {
                    {"#a", "AffectedUsers"},
                    {"#b", "NonAffectedUsers"}
                },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val",new AttributeValue{ N = "1" }},
                    {":baseVal", new AttributeValue{ N = "0" } }
                },
                    ConditionExpression = "#b >= :baseVal"
                };
            }
            else
            {
                // This request has no condition. It adds one to NonAffectedUsers, and the update
                // fails if the item or the attribute does not exist.
                request = new UpdateItemRequest
                {
                    TableName = LevelLoadConditionsTableName,
                    Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = condition } } },
                    UpdateExpression = "SET #b = #b + :val",
                    ExpressionAttributeNames = new Dictionary<string, string>()
                {
                    {"#b", "NonAffectedUsers"}
                },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val",new AttributeValue{ N = "1" }}
                },
                };
            }


            // The low-level client sends the prepared request. The PlayerPrefs change in the
            // callback happens only after the service has accepted the update.
            _client.UpdateItemAsync(request, (result) =>
            {
                if (result.Exception == null)
                {
                    // After a successful transfer the stored condition is cleared, which shows
                    // this device is no longer counted as non-affected. After a non-affected
                    // increment the condition name is stored instead.
                    if (shouldUpdateAffectedUsers)
                        PlayerPrefs.SetString("OfflineLevelCondition", string.Empty);
                    else
                        PlayerPrefs.SetString("OfflineLevelCondition", condition);
                }
                else
                {
                    if (IpAddressManager.instance.blockLoggingData)
                        Debug.LogError("UpdateLevelAffectedUsers" + " Exception: " + result.Exception.Message);
                }
            });
        }
        else
        {
            // CheckForLocalUser is started as a coroutine on this MonoBehaviour. Its callback
            // receives the resolved user, and the method is re-entered only when that user is not
            // None. Otherwise the update is dropped.
            StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
            {
                if (obj != IpAddressManager.GameUser.None)
                {
                    UpdateLevelAffectedUsers(condition, shouldUpdateAffectedUsers);
                }
            }));
        }
    }

    #endregion

    #region Theme Sale Data
    /// <summary>
    /// Entry point for counting a device under a theme-sale condition. It loads the item keyed by
    /// the condition title, creates it if LoadAsync returns null, and otherwise increments
    /// TotalAffectedUsers. Either path ends by setting a PlayerPrefs int named after the condition.
    /// </summary>
    public void CheckThemeSaleConditionsTable(string condition)
    {
        // Both the global sync switch and connectivity must be on. If either is off, the call does
        // nothing and schedules no retry.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.None)
            {

                // The typed load returns null in result.Result when no item has this hash key.
                // That null is what selects the insert path below.
                Context.LoadAsync<ThemeSaleConditionsData>(condition.ToString(), (result) =>
                {
                    if (result.Exception == null)
                    {
                        var queryResult = result.Result;
                        // No item exists, so the device becomes the first affected user through
                        // the full initial record.
                        if (queryResult == null)
                        {
                            InsertThemeSaleConditionData(condition.ToString());
                        }
                        else
                        {
                            // The item exists, so the device's arrival adds one to
                            // TotalAffectedUsers.
                            UpdateThemeSaleAffectedUsers(condition.ToString());
                        }
                    }
                    else
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                            Debug.LogError("UpdateThemeSaleConditionsTable" + " LoadAsync Exception: " + result.Exception.Message);
                    }
                });
            }
            else
            {
                // Re-runs the whole check, including the load, once a user is resolved. The
                // insert-or-update choice is therefore made again at that time.
                StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.None)
                    {
                        CheckThemeSaleConditionsTable(condition);
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Writes a new theme-sale record with TotalAffectedUsers 1 and every purchase, view and
    /// platform counter at 0. Those zeros let later arithmetic updates such as
    /// UpdateThemeSaleUserPlatform and UpdateThemeSaleConditionalUsersData add to attributes that
    /// already exist.
    /// </summary>
    void InsertThemeSaleConditionData(string condition)
    {
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.None)
			{
				// The platform fields (Amazon, Facebook, Google, Ios, Samsung) are the attribute
				// names that UpdateThemeSaleUserPlatform can choose through
				// UserProfile.instance.PlatForm.
				ThemeSaleConditionsData condaData = new ThemeSaleConditionsData
				{
					ConditionTitle = condition,
					TotalAffectedUsers = 1,
					BundlesPurchasedFromButton = 0,
					BundlesPurchasedFromPopup = 0,
					CoinsPurchasedFromButton = 0,
					CoinsPurchasedFromPopup = 0,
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

				// The callback sets the per-condition PlayerPrefs flag only after a successful
				// save, so a failed write leaves the device unmarked.
				Context.SaveAsync(condaData, (result) =>
				{
					if (result.Exception == null)
					{
						// The PlayerPrefs key is the condition title itself, with value 1.
						// UpdateThemeSaleAffectedUsers sets the same flag.
						PlayerPrefs.SetInt(condition, 1);
					}
					else
					{
						if (IpAddressManager.instance.blockLoggingData)
							Debug.LogError("InsertThemeSaleConditionData" + " PutItemAsync Exception: " + result.Exception.Message);
					}
				});
			}
			else
			{
				StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
				{
					if (obj != IpAddressManager.GameUser.None)
					{
						InsertThemeSaleConditionData(condition);
					}
				}));
			}
		}
    }

    /// <summary>
    /// Adds one to the platform column of a theme-sale item. The column name is taken at run time
    /// from UserProfile.instance.PlatForm. For example, a PlatForm value of "Google" makes the
    /// expression SET Google = Google + 1 on the item for this condition.
    /// </summary>
    public void UpdateThemeSaleUserPlatform(string condition)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.None)
            {

                // The platform string is passed through ExpressionAttributeNames instead of being
                // written into the expression, so any platform name can be placed into the fixed
                // "#a" slot.
                var request = new UpdateItemRequest
                {
                    TableName = ThemeSaleConditionTableName,
                    Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = condition } } },
                    UpdateExpression = "SET #a = #a + :val",
                    ExpressionAttributeNames = new Dictionary<string, string>() {
                    {"#a", UserProfile.instance.PlatForm} 
                },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val",new AttributeValue{ N = "1" }} 
                },
                };

                // The success branch is empty. Only failures have an effect, and only when logging
                // is enabled.
                _client.UpdateItemAsync(request, (result) =>
                {
                    if (result.Exception == null)
                    {
                    }
                    else
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                            Debug.LogError("UpdateThemeSaleUserPlatform" + " Exception: " + result.Exception.Message);
                    }

                });
            }
            else
            {
                StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.None)
                    {
                        UpdateThemeSaleUserPlatform(condition);
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Adds one to TotalAffectedUsers on an existing theme-sale item. CheckThemeSaleConditionsTable
    /// calls it when the load found a record.
    /// </summary>
    void UpdateThemeSaleAffectedUsers(string condition)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.None)
            {
                // It takes the same atomic add-one form as the platform update, but with a fixed
                // attribute name.
                var request = new UpdateItemRequest
                {
                    TableName = ThemeSaleConditionTableName,
                    Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = condition } } },
                    UpdateExpression = "SET #a = #a + :val",
                    ExpressionAttributeNames = new Dictionary<string, string>() {
                    {"#a", "TotalAffectedUsers"} 
                },
                    ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val",new AttributeValue{ N = "1" }} 
                },
                };

                _client.UpdateItemAsync(request, (result) =>
                {
                    if (result.Exception == null)
                    {
                        // Marks the device as counted for this condition, the same as a successful
                        // insert does.
                        PlayerPrefs.SetInt(condition, 1);
                    }
                    else
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                            Debug.LogError("UpdateThemeSaleAffectedUsers" + " Exception: " + result.Exception.Message);
                    }

                });
            }
            else
            {
                StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.None)
                    {
                        UpdateThemeSaleAffectedUsers(condition);
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Records one sale interaction against a suffixed form of the condition key. isFromPopup
    /// selects the popup or the button family of counters. type selects whether a coins or bundle
    /// purchase is counted, along with the purchasing user and the view or click. doincreseuser is
    /// not read here and is only passed on to the retry.
    /// </summary>
    public void UpdateThemeSaleConditionalUsersData(string condition, PurchaseType type, bool isFromPopup = false, bool doincreseuser = false)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // Keeps the unsuffixed title so the retry below passes the original argument, and the
            // suffix is added only once when the method runs again.
            string originalCondition = condition;

            // Every counter in this method is written to the item whose key is the condition plus
            // this fixed suffix, not to the bare condition title.
            condition += "_2017";

            if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.None)
            {

                UpdateItemRequest request = new UpdateItemRequest();
                request.TableName = ThemeSaleConditionTableName;
                request.Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = condition } } };
                // Six combinations are possible. From the popup with Coins, PopupViewed,
                // PurchasedUsersFromPopup and CoinsPurchasedFromPopup each rise by one. From the
                // button with Bundle, SaleButtonClicked, PurchasedUsersFromButton and
                // BundlesPurchasedFromButton rise. Any other type raises only the view or click
                // counter.
                if (isFromPopup)
                {
                    // All three popup attributes share the single :val of one, so a purchase
                    // always raises the view, purchaser and item counters together.
                    if (type == PurchaseType.Coins)
                    {
                        request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                        request.ExpressionAttributeNames = new Dictionary<string, string>(){
                        {"#a", "PopupViewed"},
                        {"#b", "PurchasedUsersFromPopup"},
                        {"#c", "CoinsPurchasedFromPopup"}
                    };
                    }
                    else if (type == PurchaseType.Bundle)
                    {
                        request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                        request.ExpressionAttributeNames = new Dictionary<string, string>(){
                        {"#a", "PopupViewed"},
                        {"#b", "PurchasedUsersFromPopup"},
                        {"#c", "BundlesPurchasedFromPopup"}
                    };

                    }
                    else
                    {
                        // Any PurchaseType other than Coins or Bundle counts as a view with no
                        // purchase.
                        request.UpdateExpression = "SET #a = #a + :val";
                        request.ExpressionAttributeNames = new Dictionary<string, string>(){
                        {"#a", "PopupViewed"} 
                    };

                    }
                }
                else
                {
                    // The button branch mirrors the popup branch, using the button-prefixed
                    // attribute names.
                    if (type == PurchaseType.Coins)
                    {
                        request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                        request.ExpressionAttributeNames = new Dictionary<string, string>(){
                        {"#a", "SaleButtonClicked"},
                        {"#b", "PurchasedUsersFromButton"},
                        {"#c", "CoinsPurchasedFromButton"}
                    };
                    }
                    else if (type == PurchaseType.Bundle)
                    {
                        request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                        request.ExpressionAttributeNames = new Dictionary<string, string>(){
                        {"#a", "SaleButtonClicked"},
                        {"#b", "PurchasedUsersFromButton"},
                        {"#c", "BundlesPurchasedFromButton"}
                    };

                    }
                    else
                    {
                        request.UpdateExpression = "SET #a = #a + :val";
                        request.ExpressionAttributeNames = new Dictionary<string, string>(){
                        {"#a", "SaleButtonClicked"} 
                    };

                    }
                }

                // The values are set after the branches because every expression above uses only
                // :val.
                request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val",new AttributeValue{ N = "1" }} 
                };


                // A failure is logged with the suffixed key appended after "::", which shows which
                // item the update aimed at.
                _client.UpdateItemAsync(request, (result) =>
                {
                    if (result.Exception == null)
                    {
                    }
                    else
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                            Debug.LogError("UpdateThemeSaleConditionalUsersData" + " Exception: " + result.Exception.Message + "::" + condition);
                    }

                });
            }
            else
            {
                // The retry receives originalCondition together with the other arguments
                // unchanged.
                StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.None)
                    {
                        // Passing the unsuffixed title prevents a doubled suffix when the method
                        // adds it again.
                        UpdateThemeSaleConditionalUsersData(originalCondition, type, isFromPopup, doincreseuser);
                    }
                }));
            }
        }
    }

    #endregion

    #region Ads Data
    /// <summary>
    /// Loads the single ads item keyed by adtablehashkey. It creates the item when none exists and
    /// otherwise counts this device as available for ads.
    /// </summary>
    public void CheckAdsConditionsTable()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.None)
            {
                // All ad counters live on one item, so every device updates the same key.
                Context.LoadAsync<AdsData>(adtablehashkey, (result) =>
                {
                    if (result.Exception == null)
                    {
                        var queryResult = result.Result;
                        // A null result means the ads item has never been written.
                        // InsertAdsConditionData creates it with this device already counted in
                        // UsersAvailableForAds.
                        if (queryResult == null)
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
                        if (IpAddressManager.instance.blockLoggingData)
                            Debug.LogError("CheckAdsConditionsTable" + " LoadAsync Exception: " + result.Exception.Message);
                    }
                });
            }
            else
            {
                StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.None)
                    {
                        CheckAdsConditionsTable();
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Creates the ads item with UsersAvailableForAds 1 and every other counter at 0. It checks
    /// only connectivity and does not check the sync switch or the resolved user.
    /// </summary>
    void InsertAdsConditionData()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            // The zeroed counters let UpdateAdViewData and UpdateAdsAffectedUsers add to them
            // later without missing-attribute errors.
            AdsData adsData = new AdsData
            {
                ConditionTitle = adtablehashkey,
                UsersAvailableForAds = 1,
                TotalAdClicked = 0,
                TotalAdCompleted = 0,
                TotalAdFailed = 0,
                TotalAffectedUsers = 0,
                TotalButtonClicked = 0
            };

            Context.SaveAsync(adsData, (result) =>
            {
                if (result.Exception == null)
                {
                    // Sets the same per-device flag that UpdateAdAvailbleUsers checks, so this
                    // device is not counted a second time through that method.
                    PlayerPrefs.SetInt("UserAvailableForAds", 1);
                }
                else
                {
                    if (IpAddressManager.instance.blockLoggingData)
                        Debug.LogError("InsertAdsConditionData" + " SaveAsync Exception: " + result.Exception.Message);
                }
            });
        }
    }

    /// <summary>
    /// Adds one to UsersAvailableForAds, at most once per device. Success sets the
    /// UserAvailableForAds flag to 1, and any later call then skips the request.
    /// </summary>
    void UpdateAdAvailbleUsers()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // A missing pref reads as 0, so a device that has never been counted passes this
            // check. A failed update leaves the flag at 0, so the next call tries again.
            if (PlayerPrefs.GetInt("UserAvailableForAds", 0) == 0)
            {

                if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.None)
                {
                    var request = new UpdateItemRequest
                    {
                        TableName = AdsTableName,
                        Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = adtablehashkey } } },
                        UpdateExpression = "SET #a = #a + :val",
                        ExpressionAttributeNames = new Dictionary<string, string>() {
                            {"#a", "UsersAvailableForAds"} 
                        },
                        ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                        {
                            {":val",new AttributeValue{ N = "1" }}
                        },
                    };

                    // The flag is written only in the success callback, so two calls made before
                    // the first response can each send an increment.
                    _client.UpdateItemAsync(request, (result) =>
                    {
                        if (result.Exception == null)
                        {
                            PlayerPrefs.SetInt("UserAvailableForAds", 1);
                        }
                        else
                        {
                            if (IpAddressManager.instance.blockLoggingData)
                                Debug.LogError("UpdateAdAvailbleUsers" + " Exception: " + result.Exception.Message);
                        }
                    });
                }
                else
                {
                    StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
                    {
                        if (obj != IpAddressManager.GameUser.None)
                        {
                            UpdateAdAvailbleUsers();
                        }
                    }));
                }
            }
        }
    }

    /// <summary>
    /// Adds one to TotalAffectedUsers on the ads item once per device, guarded by the
    /// AdsEnabledForUser flag in the same way as UpdateAdAvailbleUsers.
    /// </summary>
    void UpdateAdsAffectedUsers()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // The flag is 0 until a successful update, so the counter is not raised again after it
            // has once succeeded.
            if (PlayerPrefs.GetInt("AdsEnabledForUser", 0) == 0)
            {

                if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.None)
                {
                    var request = new UpdateItemRequest
                    {
                        TableName = AdsTableName,
                        Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = adtablehashkey } } },
                        UpdateExpression = "SET #a = #a + :val",
                        ExpressionAttributeNames = new Dictionary<string, string>() {
                            {"#a", "TotalAffectedUsers"} 
                        },
                        ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                        {
                            {":val",new AttributeValue{ N = "1" }}
                        },
                    };

                    _client.UpdateItemAsync(request, (result) =>
                    {
                        if (result.Exception == null)
                        {
                            // Sets the guard only after the service has applied the increment.
                            PlayerPrefs.SetInt("AdsEnabledForUser", 1);
                        }
                        else
                        {
                            if (IpAddressManager.instance.blockLoggingData)
                                Debug.LogError("UpdateAdsAffectedUsers" + " Exception: " + result.Exception.Message);
                        }
                    });
                }
                else
                {
                    StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
                    {
                        if (obj != IpAddressManager.GameUser.None)
                        {
                            UpdateAdsAffectedUsers();
                        }
                    }));
                }
            }
        }
    }

    /// <summary>
    /// Counts the outcome of one ad view. Completed and Failed each add one to TotalButtonClicked
    /// and one to their own outcome counter in a single request. A completed view also updates the
    /// per-user ad totals.
    /// </summary>
    public void UpdateAdViewData(AdResponse type)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.None)
            {


                UpdateItemRequest request = new UpdateItemRequest();
                request.TableName = AdsTableName;
                request.Key = new Dictionary<string, AttributeValue>() { { "ConditionTitle", new AttributeValue { S = adtablehashkey } } };

                // For example, a Completed response turns TotalButtonClicked 10 and
                // TotalAdCompleted 7 into 11 and 8.
                if (type == AdResponse.Completed)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>(){
                        {"#a", "TotalButtonClicked"},
                        {"#b", "TotalAdCompleted"}
                    };
                }
                else if (type == AdResponse.Failed)
                {
                    request.UpdateExpression = "SET #a = #a + :val, #b = #b + :val";
                    request.ExpressionAttributeNames = new Dictionary<string, string>(){
                        {"#a", "TotalButtonClicked"},
                        {"#b", "TotalAdFailed"}
                    };

                }

                request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val",new AttributeValue{ N = "1" }}
                };

                // The ads-item update is sent first and not awaited.
                _client.UpdateItemAsync(request, (result) =>
                {
                    if (result.Exception == null)
                    {
                    }
                    else
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                            Debug.LogError("UpdateAdViewData" + " Exception: " + result.Exception.Message);
                    }
                });

                // UpdateUserAdsData runs right after the send, without waiting for the ads-item
                // callback. The two updates succeed or fail independently.
                if (type == AdResponse.Completed)
                    UpdateUserAdsData();
            }
            else
            {
                StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.None)
                    {
                        UpdateAdViewData(type);
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Updates this user's own profile item. It adds one to TotalAdsShown and overwrites
    /// AvgAdsPerSession with the value AdMobController computes at call time.
    /// </summary>
    public void UpdateUserAdsData()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.None)
            {

                UpdateItemRequest request = new UpdateItemRequest();
                request.TableName = UserProfileTableName;
                // The key is the profile table's Unique_Id taken from UserProfile.uniqueId, unlike
                // the ConditionTitle keys used by the other tables.
                request.Key = new Dictionary<string, AttributeValue>() { { "Unique_Id", new AttributeValue { S = UserProfile.uniqueId } } };
                // #a is incremented, while #b is replaced with :val1. The average is therefore
                // taken from the client and is not accumulated on the server.
                request.UpdateExpression = "SET #a = #a + :val, #b = :val1";
                request.ExpressionAttributeNames = new Dictionary<string, string>(){
                    {"#a", "TotalAdsShown"},
                    {"#b", "AvgAdsPerSession"}
                };
                // The number is written as its ToString form, since DynamoDB numeric attributes
                // are sent as strings.
                request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val",new AttributeValue{ N = "1" }},
                    {":val1",new AttributeValue{ N = AdMobController.Instance.GetAvgAdsPerSession().ToString()}}
                };

                _client.UpdateItemAsync(request, (result) =>
                {
                    if (result.Exception == null)
                    {
                    }
                    else
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                            Debug.LogError("UpdateUserAdsData" + " Exception: " + result.Exception.Message);
                    }
                });
            }
            else
            {
                StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.None)
                    {
                        UpdateUserAdsData();
                    }
                }));
            }
        }
    }

    #endregion

    /// <summary>
    /// Decides whether to fetch the banner data again or use what is already stored. The first run,
    /// or any run after TimeForQuery hours, restarts the timer and calls GetSpotAddData. Otherwise
    /// it counts the image names in the stored priority list and either loads images from the
    /// Banners folder or downloads each one.
    /// </summary>
    void CheckForSpotAdBanners()
    {
        // An empty LastQueryForSpotAd means no fetch has ever been recorded on this device. That
        // case always fetches and records the current UTC time as the start of the interval.
        if (PlayerPrefs.GetString("LastQueryForSpotAd", string.Empty) == string.Empty)
        {
            // The refresh interval is copied from temporaryTimeForQuery into PlayerPrefs whenever
            // a fetch begins. Later comparisons use the stored copy.
            PlayerPrefs.SetInt("TimeForQuery", temporaryTimeForQuery);
            PlayerPrefs.SetString("LastQueryForSpotAd", System.DateTime.UtcNow.ToString("yyyy-MM-dd HH':'mm':'ss"));
            GetSpotAddData();
        }
        else
        {
            UserProfile.instance.FillSpotAdPriorityList();

            // The default passed here is never used, because the else branch runs only when the
            // key is non-empty. The stored text is in "yyyy-MM-dd HH:mm:ss" form, which
            // DateTime.Parse reads back.
            DateTime LastPopUpViewDate = DateTime.Parse(PlayerPrefs.GetString("LastQueryForSpotAd", System.DateTime.UtcNow.ToString("yyyy-MM-dd HH':'mm':'ss")));

            // For example, a stored time of 10:00 with UtcNow at 16:30 gives 6.5 hours. With
            // TimeForQuery set to 6 the data is fetched again, and with 8 the cached path below
            // runs.
            TimeSpan SinceLastPopUpView = System.DateTime.UtcNow - LastPopUpViewDate;
            double hoursSinceLast = SinceLastPopUpView.TotalHours;

            // GetInt without a default returns 0 if the key were missing, which would make any
            // elapsed time trigger a fetch.
            if (hoursSinceLast >= PlayerPrefs.GetInt("TimeForQuery"))
            {
                // Replaces the local priority list with an empty one before GetSpotAddData is
                // called, so the fetch starts from nothing.
                spotAdPriorityList = null;
                spotAdPriorityList = new List<OtherGamesBanner>();

                PlayerPrefs.SetInt("TimeForQuery", temporaryTimeForQuery);
                PlayerPrefs.SetString("LastQueryForSpotAd", System.DateTime.UtcNow.ToString("yyyy-MM-dd HH':'mm':'ss"));
                GetSpotAddData();
            }
            else
            {
                // Resets the counter, then fills it with the total number of image names about to
                // be loaded.
                numberOfImagesToDownload = 0;

                // Pass 0 counts the names in each banner's comma-separated IconName, and pass 1
                // counts those in BannerName. For example, IconName "a,b" and BannerName "c" add
                // 3. A name with no comma still counts as one entry.
                for (int i = 0; i < 2; i++)
                {
                    foreach (OtherGamesBanner spotad in UserProfile.SpotAdPriorityList)
                    {
                        if (i == 0)//IconName
                        {
                            // Split keeps empty pieces, so a trailing comma adds an empty name to
                            // the count.
                            List<string> imagenames = spotad.IconName.Split(',').ToList();
                            numberOfImagesToDownload = numberOfImagesToDownload + imagenames.Count;
                        }
                        else if (i == 1)//BannerName
                        {
                            List<string> imagenames = spotad.BannerName.Split(',').ToList();
                            numberOfImagesToDownload = numberOfImagesToDownload + imagenames.Count;
                        }
                    }
                }

                // Only the existence of the Banners folder under persistentDataPath is checked
                // here, not which files are inside it.
                DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/Banners");
                if (dir.Exists)
                {
                    // The spot-ad list is filled before the sprites are loaded from the "Banners"
                    // folder.
                    Singleton<SpotAdsManager>.Instance.FillSpotAdListData();
                    Singleton<CrossPromotionBannerManager>.Instance.LoadSpotAdSprites("Banners");
                }
                else
                {
                    // If the folder is missing, every icon name is requested first and then every
                    // banner name, in the same order used for the count above.
                    for (int i = 0; i < 2; i++)
                    {
                        foreach (OtherGamesBanner spotad in UserProfile.SpotAdPriorityList)
                        {
                            if (i == 0)
                            {
                                List<string> imagenames = spotad.IconName.Split(',').ToList();
                                foreach (string imagename in imagenames)
                                {
                                    DownloadSpotAdBanners(imagename);
                                }
                            }
                            else if (i == 1)
                            {
                                List<string> imagenames = spotad.BannerName.Split(',').ToList();
                                foreach (string imagename in imagenames)
                                {
                                    DownloadSpotAdBanners(imagename);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Public entry that starts a fetch of the banner data by calling the helper with a null
    /// argument.
    /// </summary>
    public void GetSpotAddData()
    {
        GetSpotAddDataHelper(null);
    }
}
