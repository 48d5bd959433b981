/*
 * Loads a user's time-limited offer from DynamoDB, copies its rewards and discounts onto the
 * matching in-app purchase entries, and runs a two-stage timer: a countdown until the offer
 * starts, then the offer window itself. GetUserOfferData reads the offer definition and passes its
 * hours to LoadUserOfferData. That method reads or creates the per-user record keyed by unique id
 * and date, gets server time through CheckOfferTime, and calls SetOfferCountdown to drive a
 * TimerController. When a stage has no time left, ResetOfferData either moves on to the offer
 * window after a short delay or reports the offer as finished. The remaining methods raise usage
 * counters in the per-user and all-users tables with DynamoDB update expressions, and every result
 * arrives in an async callback that shares state through OfferController.instance.
 */
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class DataBaseManager : MonoBehaviour
{
    /// <summary>
    /// Does nothing unless AWS sync is on and the internet is available, so no timer starts
    /// offline. The load is asynchronous, and all of the following work, including
    /// LoadUserOfferData, runs inside its callback.
    /// </summary>
    public void GetUserOfferData()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            DynamicOfferDetails dynamicOfferData = new DynamicOfferDetails();
            // The offer definition is a single item whose key is UserOfferId.
            Context.LoadAsync<DynamicOfferDetails>(UserOfferId, (result) =>
            {
                if (result.Exception == null)
                {
                    dynamicOfferData = result.Result;
                    // A null Result means no offer item exists for that id, so no offer fields are
                    // set and LoadUserOfferData is never reached.
                    if (dynamicOfferData != null)
                    {
                        OfferController.instance.OfferTitle = dynamicOfferData.Title;
                        OfferController.instance.OfferDynamoDBName = dynamicOfferData.DynamoDBName;
                        OfferController.instance.OfferPurchaseType = dynamicOfferData.Type;
                        // Sku holds a comma-separated list, so "a,b" becomes two entries, each
                        // processed below. Split does not trim, so each entry must equal an
                        // InAppData sku exactly to be updated.
                        OfferController.instance.OfferInAppSkus = dynamicOfferData.Sku.Split(',');

                        foreach (var sku in OfferController.instance.OfferInAppSkus)
                        {
                            // The reward list, reward text and discount are rebuilt for each sku,
                            // so values from one sku never carry over to the next; they stay empty
                            // or 0 when no case adds anything.
                            List<PurchaseRewards> purchaserewardslist = new List<PurchaseRewards>();
                            int rewardtext = 0;
                            int discount = 0;
                            // Any sku containing "bundle" gets the bundle contents and the bundle
                            // discount, and every other sku is treated as a coin pack. Example:
                            // BundleCoins 500, SugarSurge 2 and all other fields 0 give rewardtext
                            // 500 and two rewards, ("coin", 500) and ("power-1", 2).
                            if (sku.Contains("bundle"))
                            {
                                if (dynamicOfferData.BundleCoins > 0)
                                {
                                    // rewardtext carries only the coin count; power-up amounts
                                    // appear only in the reward list.
                                    rewardtext = dynamicOfferData.BundleCoins;
                                    purchaserewardslist.Add(new PurchaseRewards("coin", dynamicOfferData.BundleCoins));
                                }
                                if (dynamicOfferData.SugarSurge > 0)
                                {
                                    purchaserewardslist.Add(new PurchaseRewards("power-1", dynamicOfferData.SugarSurge));
                                }
                                if (dynamicOfferData.ScoopPower > 0)
                                {
                                    purchaserewardslist.Add(new PurchaseRewards("power-2", dynamicOfferData.ScoopPower));
                                }
                                if (dynamicOfferData.GlacierMaker > 0)
                                {
                                    purchaserewardslist.Add(new PurchaseRewards("power-4", dynamicOfferData.GlacierMaker));
                                }
                                if (dynamicOfferData.PowerPopsicle > 0)
                                {
                                    purchaserewardslist.Add(new PurchaseRewards("power-6", dynamicOfferData.PowerPopsicle));
                                }
                                if (dynamicOfferData.RainbowPower > 0)
                                {
                                    purchaserewardslist.Add(new PurchaseRewards("power-7", dynamicOfferData.RainbowPower));
                                }
                                if (dynamicOfferData.FreezeBlast > 0)
                                {
                                    purchaserewardslist.Add(new PurchaseRewards("power-8", dynamicOfferData.FreezeBlast));
                                }
                                if (dynamicOfferData.RocketPop > 0)
                                {
                                    purchaserewardslist.Add(new PurchaseRewards("power-9", dynamicOfferData.RocketPop));
                                }
                                if (dynamicOfferData.StripedSlushy > 0)
                                {
                                    purchaserewardslist.Add(new PurchaseRewards("power-10", dynamicOfferData.StripedSlushy));
                                }
                                if (dynamicOfferData.InfiniteLife > 0)
                                {
                                    purchaserewardslist.Add(new PurchaseRewards("power-20", dynamicOfferData.InfiniteLife));
                                }
                                // The bundle discount is set even when every bundle amount is 0.
                                discount = dynamicOfferData.DiscountValue;
                            }
                            else
                            {
                                // A coin sku with Coins of 0 or less keeps rewardtext 0, discount
                                // 0 and an empty list, and those zeros still overwrite the
                                // matching InAppData entry below.
                                if (dynamicOfferData.Coins > 0)
                                {
                                    rewardtext = dynamicOfferData.Coins;
                                    discount = dynamicOfferData.CoinDiscountValue;
                                    purchaserewardslist.Add(new PurchaseRewards("coin", dynamicOfferData.Coins));
                                }
                            }
                            // FindIndex returns -1 when no entry has this sku, and such skus are
                            // skipped without a message.
                            int index = InAppDataManager.instance.InAppData.FindIndex(x => x.sku == sku);
                            if (index > -1)
                            {
                                InAppDataManager.instance.InAppData[index].rewardtext = rewardtext.ToString();
                                InAppDataManager.instance.InAppData[index].purchaserewardsdata = purchaserewardslist;
                                InAppDataManager.instance.InAppData[index].discount = discount;
                                // actualprice is derived from the entry's stored price and the
                                // discount, which is passed as a string to
                                // GetActualPriceFromDiscount.
                                InAppDataManager.instance.InAppData[index].actualprice = InAppDataManager.instance.GetActualPriceFromDiscount(InAppDataManager.instance.InAppData[index].price, discount.ToString());
                            }
                            // The InAppData entry keeps its reference to the list; this only
                            // clears the local variable.
                            purchaserewardslist = null;
                        }
                        // Hours is the length of the offer window and CountdownHours the wait
                        // before the window opens; LoadUserOfferData uses them that way when it
                        // computes the timer targets.
                        OfferController.instance.OfferHours = dynamicOfferData.Hours;
                        LoadUserOfferData(dynamicOfferData.Hours, dynamicOfferData.CountdownHours);
                    }
                }
                else
                {
                    // Load failures are written to the log only when blockLoggingData is true, and
                    // there is no retry, so the offer stays unset for this session.
                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        Debug.LogError("GetUserOfferData LoadAsync Exception: " + result.Exception.Message);
                    }
                }
            });
        }
    }
    /// <summary>
    /// Coroutine that gets server time over HTTP and calls the callback once: with the parsed time
    /// re-formatted by DateTime.ToString in the current culture, or with an empty string on a
    /// network error or an unparseable body. Every caller in this class treats the empty string as
    /// "do nothing".
    /// </summary>
    IEnumerator CheckOfferTime(Action<string> callback)
    {
        var url = "https://offers.example/games/api/GetServerTime.php";
        // The endpoint is chosen by the blockLoggingData flag.
        if (IpAddressManager.instance.blockLoggingData)
        {
            url = "https://offers.example/games2/api/GetServerTime.php";
        }
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            DateTime fetchedTime = DateTime.MinValue;
            // TryParse leaves MinValue when it fails, so MinValue serves as the failure marker in
            // the check below.
            DateTime.TryParse(www.text, out fetchedTime);
            if (fetchedTime != DateTime.MinValue)
            {
                // The time is sent back as a current-culture string, and callers read it again
                // with DateTime.Parse in the same culture.
                callback(fetchedTime.ToString());
            }
            else
            {
                callback(string.Empty);
            }
        }
        else
        {
            // The callback runs before the error is logged, so callers are never left waiting on a
            // failed request.
            callback(string.Empty);
            if (IpAddressManager.instance.blockLoggingData)
            {
                Debug.LogError("OfferTag CheckOfferTime www.error: " + www.error);
            }
        }
    }
    /// <summary>
    /// Gets the seconds from serverTime until the target and starts a TimerController with them.
    /// The target is offerStartDate plus hours when doAddHours is true; otherwise it is the start
    /// itself and hours is ignored. Example: start 10:00, hours 2, doAddHours true and server 11:30
    /// give a target of 12:00 and 1800 seconds. The callback fires only on success; an unparseable
    /// start or no time left calls ResetOfferData instead.
    /// </summary>
    void SetOfferCountdown(string offerStartDate, string serverTime, float hours, bool doAddHours, Action<RequestStatus> callback)
    {
        // Reuses a TimerController already in the scene. When there is none, the else branch does
        // the same calculation but creates a new GameObject to hold the timer.
        TimerController timerController = FindObjectOfType(typeof(TimerController)) as TimerController;

        if (timerController != null)
        {
            DateTime offerStart = DateTime.MinValue;
            // An empty or unparseable start date stays MinValue and leads to ResetOfferData rather
            // than an exception.
            DateTime.TryParse(offerStartDate, out offerStart);
            if (offerStart != DateTime.MinValue)
            {
                if (doAddHours)
                {
                    offerStart = offerStart.AddHours(hours);
                }
                // serverTime is read with Parse rather than TryParse, so an invalid string throws
                // here instead of resetting the offer.
                DateTime serverDate = DateTime.Parse(serverTime);
                double totalSecondsForOffer = (offerStart - serverDate).TotalSeconds;
                // Zero or a negative value means the target is now or already past, so
                // ResetOfferData ends the current stage instead of starting a timer.
                if (totalSecondsForOffer > 0)
                {
                    // The remaining time is assigned before StartTimer so the timer begins from
                    // the new value.
                    timerController.OfferRemainingTime = totalSecondsForOffer;
                    timerController.StartTimer();
                    if (callback != null)
                    {
                        callback(RequestStatus.Success);
                    }
                }
                else
                {
                    ResetOfferData();
                }
            }
            else
            {
                ResetOfferData();
            }
        }
        else
        {
            DateTime offerStart = DateTime.MinValue;
            // Same start-date handling as above; only where the timer lives differs.
            DateTime.TryParse(offerStartDate, out offerStart);
            if (offerStart != DateTime.MinValue)
            {
                if (doAddHours)
                {
                    offerStart = offerStart.AddHours(hours);
                }
                DateTime serverDate = DateTime.Parse(serverTime);
                double totalSecondsForOffer = (offerStart - serverDate).TotalSeconds;
                if (totalSecondsForOffer > 0)
                {
                    // The timer needs a host object when the scene has none; later calls find this
                    // one through FindObjectOfType.
                    GameObject gameObject = new GameObject("OfferTimerController");
                    gameObject.AddComponent<TimerController>().OfferRemainingTime = totalSecondsForOffer;
                    gameObject.GetComponent<TimerController>().StartTimer();
                    if (callback != null)
                    {
                        callback(RequestStatus.Success);
                    }
                }
                else
                {
                    ResetOfferData();
                }
            }
            else
            {
                ResetOfferData();
            }
        }
    }
    /// <summary>
    /// Ends whichever stage is running. If the countdown stage is active, it raises
    /// countdown-completed and schedules the offer window. Otherwise it raises offer-completed and
    /// clears isFetchingOfferData.
    /// </summary>
    public void ResetOfferData()
    {
        if (OfferController.instance.isOfferCountDownStarted)
        {
            OfferController.instance.CallOfferCountDownCompletedEvent();
            // The offer window starts through a coroutine, so it begins half a second after the
            // countdown-completed event instead of within the same call.
            StartCoroutine(SetOfferTimeWithDelay());
        }
        else
        {
            OfferController.instance.CallOfferCompletedEvent();
            isFetchingOfferData = false;
        }
    }
    /// <summary>
    /// Waits half a second, then calls SetOfferCountdown with doAddHours true. The target is
    /// therefore OfferStartDate plus OfferHours, and offer-started is raised only when that timer
    /// starts.
    /// </summary>
    IEnumerator SetOfferTimeWithDelay()
    {
        yield return new WaitForSeconds(0.5f);

        SetOfferCountdown(OfferController.instance.OfferStartDate, OfferController.instance.OfferStartDate, OfferController.instance.OfferHours, true, (obj) => {
            if (obj == RequestStatus.Success)
            {
                OfferController.instance.CallOfferStartedEvent();
            }
        });
    }
    /// <summary>
    /// Reads the per-user record for the current range-key date and handles three cases: a record
    /// whose start date is set, a record whose start date is empty or "0", and no record at all.
    /// Each case first gets server time through CheckOfferTime.
    /// </summary>
    void LoadUserOfferData(float offerhours, float countdownhours)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            // When the range key is empty or "NA", it falls back to the current server date as
            // yyyy-MM-dd. The field keeps that value, so UpdateIndividualOfferTable and
            // UpdateIndividualOfferCountdownClick later update the same record.
            if (string.IsNullOrEmpty(DateForOfferTableRangeKey) || DateForOfferTableRangeKey == "NA")
            {
                DateForOfferTableRangeKey = IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
            }

            // Composite key: the user's unique id as hash key and the date string as range key.
            Context.LoadAsync<IndividualUserOfferData>(UserProfile.uniqueId, DateForOfferTableRangeKey, (result) =>
            {
                if (result.Exception == null)
                {

                    IndividualUserOfferData data = result.Result;
                    if (data != null)
                    {
                        // The record exists but the offer has no start yet. The start becomes
                        // server time plus countdownhours, is saved, and the countdown then
                        // begins; for example, server 09:00 and countdownhours 3 give a start of
                        // 12:00 and a 10800-second timer.
                        if (string.IsNullOrEmpty(data.OfferStartDate) || data.OfferStartDate == "0")
                        {
                            StartCoroutine(CheckOfferTime((servertime) => {
                                // An empty server time means the fetch failed, and this branch
                                // then does nothing, so no start date is written.
                                if (!string.IsNullOrEmpty(servertime))
                                {
                                    DateTime serverTime = DateTime.Parse(servertime);
                                    serverTime = serverTime.AddHours(countdownhours);

                                    data.OfferStartDate = serverTime.ToString();
                                    OfferController.instance.OfferStartDate = data.OfferStartDate;
                                    // The countdown starts only after the save succeeds. If the
                                    // save fails, OfferController already holds the new start date
                                    // but no timer runs.
                                    Context.SaveAsync<IndividualUserOfferData>(data, (result1) => {
                                        if (result1.Exception != null)
                                        {
                                            if (IpAddressManager.instance.blockLoggingData)
                                            {
                                                Debug.LogError("OfferTag InsertOfferConditionData SaveAsync Exception: " + result1.Exception.Message);
                                            }
                                        }
                                        else
                                        {
                                            // doAddHours is false, so offerhours is ignored and
                                            // the timer runs until the new start date.
                                            SetOfferCountdown(serverTime.ToString(), servertime, offerhours, false, (obj) =>
                                            {
                                                if (obj == RequestStatus.Success)
                                                {
                                                    OfferController.instance.CallOfferCountDownStartedEvent();
                                                }
                                            });
                                            // The condition key is "Offer_", the offer id, an
                                            // underscore and the DynamoDB name.
                                            // InsertOfferConditionData and
                                            // UpdateOfferAffectedUsers also use it as a
                                            // PlayerPrefs key.
                                            CheckOfferConditionsTable("Offer_" + UserOfferId + "_" + OfferController.instance.OfferDynamoDBName);
                                        }
                                    });
                                }
                            }));
                        }
                        else
                        {
                            // The start date is already stored, so this branch only decides which
                            // stage is current.
                            OfferController.instance.OfferStartDate = data.OfferStartDate;
                            StartCoroutine(CheckOfferTime((servertime) => {
                                if (!string.IsNullOrEmpty(servertime))
                                {
                                    DateTime offerStart = DateTime.Parse(data.OfferStartDate);
                                    DateTime serverDate = DateTime.Parse(servertime);
                                    // A positive value means the start is still in the future, so
                                    // the countdown stage is still running.
                                    double totalSecondsForOffer = (offerStart - serverDate).TotalSeconds;
                                    if (totalSecondsForOffer > 0)
                                    {
                                        //countdown timer started
                                        SetOfferCountdown(data.OfferStartDate, servertime, countdownhours, false, (obj) =>
                                        {
                                            if (obj == RequestStatus.Success)
                                            {
                                                OfferController.instance.CallOfferCountDownStartedEvent();
                                            }
                                        });
                                    }
                                    else
                                    {
                                        // The countdown has ended, so the offer window opens only
                                        // while the user's purchases stay below
                                        // MaxOfferPurchaseCount; otherwise ResetOfferData ends the
                                        // current stage.
                                        OfferController.instance.CallOfferCountDownCompletedEvent();
                                        // The purchase count comes from the TotalSalePurchases
                                        // counter that UpdateIndividualOfferTable increments.
                                        OfferController.instance.CurrentPurchaseCount = data.TotalSalePurchases;
                                        if (OfferController.instance.CurrentPurchaseCount < OfferController.instance.MaxOfferPurchaseCount)
                                        {
                                            // The target is the start plus offerhours; if that is
                                            // also past, SetOfferCountdown falls through to
                                            // ResetOfferData.
                                            SetOfferCountdown(data.OfferStartDate, servertime, offerhours, true, (obj) =>
                                            {
                                                if (obj == RequestStatus.Success)
                                                {
                                                    OfferController.instance.CallOfferStartedEvent();
                                                }
                                            });
                                        }
                                        else
                                        {
                                            ResetOfferData();
                                        }
                                    }
                                }
                            }));
                        }
                    }
                    else
                    {
                        // No record exists for this date, so a new one is created with the
                        // countdown starting now.
                        StartCoroutine(CheckOfferTime((servertime) => {
                            if (!string.IsNullOrEmpty(servertime))
                            {
                                DateTime serverTime = DateTime.Parse(servertime);
                                serverTime = serverTime.AddHours(countdownhours);

                                // Every counter starts at 0 because the SET #x = #x + :val updates
                                // in UpdateIndividualOfferTable need the attribute to exist
                                // already. OfferDate, the range key, comes from the fetched server
                                // time rather than from DateForOfferTableRangeKey.
                                var newData = new IndividualUserOfferData
                                {
                                    UniqueId = UserProfile.uniqueId,
                                    OfferDate = DateTime.Parse(servertime).ToString("yyyy-MM-dd"),
                                    OfferStartDate = serverTime.ToString("yyyy-MM-dd HH':'mm':'ss"),
                                    BundlesPurchasedFromLFBanner = 0,
                                    BundlesPurchasedFromPopup = 0,
                                    BundlesPurchasedFromShop = 0,
                                    CoinsPurchasedFromLFBanner = 0,
                                    CoinsPurchasedFromPopup = 0,
                                    CoinsPurchasedFromShop = 0,
                                    OfferId = UserOfferId,
                                    PopupClicked = 0,
                                    PopupViewed = 0,
                                    TotalSalePurchases = 0,
                                    OfferByModule = 1,
                                    CountDownButtonClick = 0,
                                };

                                // The start date reaches OfferController and the timer only after
                                // this save succeeds; a failed save is logged at most.
                                Context.SaveAsync<IndividualUserOfferData>(newData, (result2) =>
                                {
                                    if (result2.Exception != null)
                                    {
                                        if (IpAddressManager.instance.blockLoggingData)
                                        {
                                            Debug.LogError("OfferTag InsertOfferConditionData SaveAsync Exception: " + result2.Exception.Message);
                                        }
                                    }
                                    else
                                    {
                                        OfferController.instance.OfferStartDate = newData.OfferStartDate;
                                        // As in the branch above, doAddHours false makes the timer
                                        // run until the new start date.
                                        SetOfferCountdown(serverTime.ToString(), servertime, offerhours, false, (obj) =>
                                        {
                                            if (obj == RequestStatus.Success)
                                            {
                                                OfferController.instance.CallOfferCountDownStartedEvent();
                                            }
                                        });
                                        UpdateUserProfileData(false, null, false);
                                        CheckOfferConditionsTable("Offer_" + UserOfferId + "_" + OfferController.instance.OfferDynamoDBName);
                                    }
                                });
                            }
                        }));
                    }
                }
                else
                {
                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        Debug.LogError("LoadUserOfferData LoadAsync Exception: " + result.Exception.Message);
                    }
                }
            });
        }
    }
    /// <summary>
    /// Sends one update that adds 1 to a set of counters on the current per-user record. Which
    /// counters depends on the screen and purchase type. Example: ShopScreen with Coins raises
    /// CoinsPurchasedFromShop, TotalSalePurchases and ShopVisit by 1. Unlike the loaders, this
    /// checks only internet availability, not Constants.AWSSync.
    /// </summary>
    public void UpdateIndividualOfferTable(PurchaseType type, OfferPurchasedFrom screen, bool isPopupClicked)
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            // Becomes false only for a level-fail banner event with no purchase, the one case that
            // sends nothing.
            bool shouldUpdate = true;
            UpdateItemRequest updateRequest = new UpdateItemRequest
            {
                TableName = IndividualOfferTableName,
                Key = new Dictionary<string, AttributeValue>() {
                    { "UniqueId", new AttributeValue { S = UserProfile.uniqueId } },
                    { "OfferDate", new AttributeValue { S = DateForOfferTableRangeKey } }
                },
            };
            // A popup event always counts a view, adds the matching purchase counter plus
            // TotalSalePurchases for a purchase, and can add a click.
            if (screen == OfferPurchasedFrom.OfferPopup)
            {
                if (type == PurchaseType.Coins)
                {
                    // SET with #a + :val fails when the attribute is missing, so it relies on the
                    // zeros written when the record was created.
                    updateRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", "PopupViewed" }, { "#b", "CoinsPurchasedFromPopup" }, { "#c", "TotalSalePurchases" } };
                }
                else if (type == PurchaseType.Bundle)
                {
                    updateRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val, #c = #c + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", "PopupViewed" }, { "#b", "BundlesPurchasedFromPopup" }, { "#c", "TotalSalePurchases" } };
                }
                else
                {
                    updateRequest.UpdateExpression = "SET #a = #a + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", "PopupViewed" } };
                }
                if (isPopupClicked)
                {
                    // Appended with a comma because each popup expression above is a single SET
                    // clause.
                    updateRequest.UpdateExpression += ", #z = #z + :val";
                    updateRequest.ExpressionAttributeNames.Add("#z", "PopupClicked");
                }
            }
            else if (screen == OfferPurchasedFrom.ShopScreen)
            {
                // A shop event always counts a visit and adds purchase counters only for a
                // purchase.
                if (type == PurchaseType.Coins)
                {
                    // ShopVisit is not written when the record is created, and ADD treats a
                    // missing number as 0. The SET and ADD clauses are separated by a space, not a
                    // comma.
                    updateRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val ADD #c :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", "CoinsPurchasedFromShop" }, { "#b", "TotalSalePurchases" }, { "#c", "ShopVisit" } };
                }
                else if (type == PurchaseType.Bundle)
                {
                    updateRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val ADD #c :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", "BundlesPurchasedFromShop" }, { "#b", "TotalSalePurchases" }, { "#c", "ShopVisit" } };
                }
                else
                {
                    updateRequest.UpdateExpression = "ADD #c :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>() { { "#c", "ShopVisit" } };
                }
            }
            else if (screen == OfferPurchasedFrom.LevelFailBanner)
            {
                // A level-fail banner event counts only purchases; it has no view counter.
                if (type == PurchaseType.Coins)
                {
                    updateRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", "CoinsPurchasedFromLFBanner" }, { "#b", "TotalSalePurchases" } };
                }
                else if (type == PurchaseType.Bundle)
                {
                    updateRequest.UpdateExpression = "SET #a = #a + :val, #b = #b + :val";
                    updateRequest.ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", "BundlesPurchasedFromLFBanner" }, { "#b", "TotalSalePurchases" } };
                }
                else
                {
                    shouldUpdate = false;
                }
            }
            if (shouldUpdate)
            {
                // A single :val of 1 serves every placeholder, so each listed counter goes up by
                // exactly one.
                updateRequest.ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    { ":val", new AttributeValue { N = "1" } }
                };
                // Fire-and-forget: the result is only checked for an error to log, and nothing is
                // retried.
                _client.UpdateItemAsync(updateRequest, (result) => {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                        {
                            Debug.LogError("UpdateIndividualOfferTable Exception: " + result.Exception.Message);
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Adds 1 to CountDownButtonClick on the current per-user record, creating the attribute if it
    /// is missing because the update uses ADD. It uses the same key fields as
    /// UpdateIndividualOfferTable.
    /// </summary>
    public void UpdateIndividualOfferCountdownClick()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            UpdateItemRequest updateRequest = new UpdateItemRequest
            {
                TableName = IndividualOfferTableName,
                Key = new Dictionary<string, AttributeValue>() {
                    { "UniqueId", new AttributeValue { S = UserProfile.uniqueId } },
                    { "OfferDate", new AttributeValue { S = DateForOfferTableRangeKey } }
                },
                UpdateExpression = "ADD #a :val",
                ExpressionAttributeNames = new Dictionary<string, string>() {
                    { "#a", "CountDownButtonClick"}
                },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    { ":val", new AttributeValue { N = "1" } }
                }
            };
            _client.UpdateItemAsync(updateRequest, (result) => {
                if (result.Exception != null)
                {
                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        Debug.LogError("UpdateIndividualOfferCountdownClick Exception: " + result.Exception.Message);
                    }
                }
            });
        }
    }
    /// <summary>
    /// Reads the all-users item named by the condition string, then inserts it with
    /// TotalAffectedUsers 1 when missing or adds 1 to it when present. The read and the write are
    /// separate requests.
    /// </summary>
    public void CheckOfferConditionsTable(string condition)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            Context.LoadAsync<OfferDataForAllUsers>(condition.ToString(), (result) =>
            {
                if (result.Exception == null)
                {
                    OfferDataForAllUsers data = result.Result;
                    // A null result with no exception means the item does not exist yet.
                    if (data == null)
                    {
                        InsertOfferConditionData(condition.ToString());
                    }
                    else
                    {
                        UpdateOfferAffectedUsers(condition.ToString());
                    }
                }
                else
                {
                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        Debug.LogError("CheckOfferConditionsTable LoadAsync Exception: " + result.Exception.Message);
                    }
                }
            });
        }
    }
    /// <summary>
    /// Creates the all-users item with every counter at 0 except TotalAffectedUsers, which is 1 for
    /// the current user. The later SET increment in UpdateOfferAffectedUsers depends on that
    /// attribute existing.
    /// </summary>
    void InsertOfferConditionData(string condition)
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            var data = new OfferDataForAllUsers
            {
                OfferTitle = condition,
                TotalAffectedUsers = 1,
                TotalPurchaseFromShop = 0,
                CoinsPurchasedFromShop = 0,
                BundlesPurchasedFromShop = 0,
                TotalPurchaseFromLFBanner = 0,
                CoinsPurchasedFromLFBanner = 0,
                BundlesPurchasedFromLFBanner = 0,
                PopupViewed = 0,
                BundlesPurchasedFromPopup = 0,
                CoinsPurchasedFromPopup = 0,
                TotalPurchaseFromPopup = 0,
                Amazon = 0,
                Facebook = 0,
                Google = 0,
                Ios = 0,
                Samsung = 0,
                PopupClicked = 0,
            };
            Context.SaveAsync<OfferDataForAllUsers>(data, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        Debug.LogError("InsertOfferConditionData SaveAsync Exception: " + result.Exception.Message);
                    }
                }
                else
                {
                    // A PlayerPrefs value of 1 under the condition key records that this device
                    // was counted; both the insert and the increment set it on success.
                    PlayerPrefs.SetInt(condition, 1);
                }
            });
        }
    }
    /// <summary>
    /// Adds 1 to TotalAffectedUsers on the all-users item named by the condition string. The SET
    /// form needs the attribute to exist, and InsertOfferConditionData writes it.
    /// </summary>
    void UpdateOfferAffectedUsers(string condition)
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            var updateRequest = new UpdateItemRequest
            {
                TableName = AllUsersOfferTableName,
                Key = new Dictionary<string, AttributeValue>() {
                    { "OfferTitle", new AttributeValue { S = condition } }
                },
                UpdateExpression = "SET #a = #a + :val",
                ExpressionAttributeNames = new Dictionary<string, string>()
                {
                    {"#a", "TotalAffectedUsers"}
                },
                ExpressionAttributeValues = new Dictionary<string, AttributeValue>()
                {
                    {":val", new AttributeValue { N = "1" } }
                }
            };
            _client.UpdateItemAsync(updateRequest, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        Debug.LogError("UpdateOfferAffectedUsers Exception: " + result.Exception.Message);
                    }
                }
                else
                {
                    // Set only when the increment succeeds; a failed update leaves the PlayerPrefs
                    // key unchanged.
                    PlayerPrefs.SetInt(condition, 1);
                }
            });
        }
    }
}
