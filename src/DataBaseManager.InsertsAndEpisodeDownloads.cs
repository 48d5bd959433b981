/*
 * Sends player analytics and profile records to a web backend as form posts, downloads episode
 * level XML from S3 into local storage, and writes shop, attribution and level-condition records
 * to DynamoDB. Each FB coroutine builds a WWWForm from profile state and PlayerPrefs, posts it and
 * waits for the reply. Only the profile insert and the two getters act on that reply. Episode
 * downloads share totalXMLToBeDownloaded: each started download adds one, each finished callback
 * subtracts one, and OnEpisodeXMLDownloaded fires when the count returns to zero. The DynamoDB
 * writers need IpAddressManager to have a resolved user; without one they wait for
 * CheckForLocalUser and then call themselves again.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Facebook.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Networking;


public partial class DataBaseManager : MonoBehaviour
{
    /// <summary>
    /// Raised when the shared pending-download counter drops to exactly zero. It carries the bucket
    /// and key of whichever download finished last, not a summary of the whole batch, so handlers
    /// should not treat the key as the only file that arrived.
    /// </summary>
    public static event Action<string,string> OnEpisodeXMLDownloaded;

    /// <summary>
    /// Posts a full snapshot of the player profile to InsertUserProfileData.php and must be run
    /// with StartCoroutine. When shouldUpdateRequest is true, the caller has counted this post as a
    /// pending request. The tail of the method then always decrements that counter and re-enables
    /// common sync, whether the post succeeded or failed.
    /// </summary>
    IEnumerator FBInsertUserProfileData(bool shouldUpdateRequest = false)
    {
        string URl = FBDatabaseURL + "InsertUserProfileData.php";
        WWWForm form = new WWWForm();

        form.AddField("Unique_Id", UserProfile.uniqueId);
        form.AddField("FB_Id", FacebookManager.instance.MeId);
        form.AddField("LastUnlockedLevel", UserProfile.LastUnlokedLevel);
        form.AddField("Gold", UserProfile.CurrencyBalance);
        form.AddField("FreeGold", UserProfile.GetFreeGold());
        form.AddField("PurchasedGold", UserProfile.GetPurchasedGold());
        form.AddField("SpentGold", UserProfile.GetSpentGold());

        form.AddField("SellType", "NA");
        form.AddField("UserType", UserProfile.instance.PayingUserType);

        // Power usage totals are read from the PlayerPrefs keys TotalPower1Used to
        // TotalPower10Used. Each falls back to 0 when its key has never been written, so a new
        // player sends ten zeros.
        form.AddField("Power1", PlayerPrefs.GetInt("TotalPower1Used", 0));
        form.AddField("Power2", PlayerPrefs.GetInt("TotalPower2Used", 0));
        form.AddField("Power3", PlayerPrefs.GetInt("TotalPower3Used", 0));
        form.AddField("Power4", PlayerPrefs.GetInt("TotalPower4Used", 0));
        form.AddField("Power5", PlayerPrefs.GetInt("TotalPower5Used", 0));
        form.AddField("Power6", PlayerPrefs.GetInt("TotalPower6Used", 0));
        form.AddField("Power7", PlayerPrefs.GetInt("TotalPower7Used", 0));
        form.AddField("Power8", PlayerPrefs.GetInt("TotalPower8Used", 0));
        form.AddField("Power9", PlayerPrefs.GetInt("TotalPower9Used", 0));
        form.AddField("Power10", PlayerPrefs.GetInt("TotalPower10Used", 0));

        form.AddField("FirstPlayingDay", UserProfile.firstPlayingDay.ToString());
        form.AddField("ShopOpenCount", UserProfile.GetShopOpenCount());
        form.AddField("UserName", FacebookManager.instance.MeName);
        form.AddField("GAID", "NA");
        form.AddField("IDFA", "NA");
        form.AddField("PushWooshId", "NA");
        form.AddField("OneSignalId", "NA");
        form.AddField("TotalInAppCount", UserProfile.GetTotalInAppCount());
        form.AddField("Version", UserProfile.instance.AppVersion);
        form.AddField("PlatForm", UserProfile.instance.PlatForm);
        form.AddField("EmailId", UserProfile.UserEmailId);
        // HH is the 24-hour clock, so a request made at 2:05 PM UTC sends 14:05:00 as the time
        // part.
        form.AddField("LastPlayedDate", System.DateTime.UtcNow.ToString("yyyy-MM-dd HH':'mm':'ss"));
        form.AddField("DeviceInfo", "Browser");

        form.AddField("LanguageCode", LocaleManager.instance.currentLocale.ToString());
        form.AddField("TotalRescueCount", PlayerPrefs.GetInt("TotalRescueCount", 0));
        form.AddField("TotalMultiRescueCount", PlayerPrefs.GetInt("TotalMultiRescueCount", 0));

        #region Banner Variables
        form.AddField("ShowAds", 0);
        form.AddField("IsAdEnabledFromServer", 0);
        #endregion

        #region Last Level Retry
        // Looks up the retry count of the furthest unlocked level. When GetLevelData returns null,
        // because no record exists for that level yet, 0 is sent instead, so the server always
        // receives the LastLevelRetry field.
        LevelData ld = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, string.Empty);
        if (ld != null)
        {
            form.AddField("LastLevelRetry", ld.LevelRetry);
        }
        else
        {
            form.AddField("LastLevelRetry", 0);
        }
        #endregion

        WWW www = new WWW(URl, form);

        // Suspends the coroutine until the request completes, so everything below runs on a later
        // frame and may see profile state that changed in the meantime.
        yield return www;

        // Only a successful post can trigger the read-back. isInsertedFirstTime is cleared before
        // FBGetUserProfileDataHelper starts, so later inserts never start a second profile fetch.
        if (www.error == null)
        {
            if (isInsertedFirstTime)
            {
                isInsertedFirstTime = false;
                StartCoroutine(FBGetUserProfileDataHelper(UserProfile.uniqueId, true));
            }
        }
        // Runs after success and after failure alike, so a caller that raised the request counter
        // is never left waiting on this post.
        if (shouldUpdateRequest)
        {
            DecreaseRequestCounter();
            instance.DisableCommonSync(false);
        }
    }

    /// <summary>
    /// Posts one purchase record. It combines the fields of purchaseData with the current player's
    /// id, Facebook login state and the retry count of the last unlocked level, which are read at
    /// send time and not taken from purchaseData.
    /// </summary>
    IEnumerator FBInsertUserPurchaseData(UserPurchaseDetails purchaseData)
    {
        string URl = FBDatabaseURL + "InsertUserPurchaseData.php";
        WWWForm form = new WWWForm();

        form.AddField("Unique_Id", UserProfile.uniqueId);
        form.AddField("CurrancyCode", purchaseData.CurrancyCode);
        form.AddField("Order_Id", purchaseData.Order_Id);
        form.AddField("Gold", purchaseData.Gold);
        form.AddField("InAppType", purchaseData.InAppType);
        form.AddField("Plateform", purchaseData.Plateform);
        form.AddField("PlayingDay", purchaseData.PlayingDay);
        form.AddField("ProcessComplete", purchaseData.ProcessComplete);
        form.AddField("ProcessType", purchaseData.ProcessType);
        form.AddField("PurchaseDate", purchaseData.PurchaseDate);
		
		form.AddField("SessionCount", purchaseData.SessionCount);
		form.AddField("ShopOpenCount", purchaseData.ShopOpenCount);
		
        // USDAmount and Verified are fixed at 0 and 1 here whatever purchaseData holds; only
        // Amount carries the purchase value.
        form.AddField("USDAmount", 0);
        form.AddField("Verified", 1);
        form.AddField("Amount", purchaseData.Amount);
        form.AddField("LastUnlockedLevel", purchaseData.LastUnlockedLevel);

        // FBLogin is 1 when MeId differs from FacebookManager's DefaultId, and 0 when they are
        // equal.
        int fbstatus = FacebookManager.instance.MeId != FacebookManager.instance.DefaultId ? 1 : 0;
        form.AddField("FBLogin", fbstatus);

        #region Last Level Retry
        LevelData ld = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, string.Empty);
        if (ld != null)
        {
            form.AddField("LevelRetry", ld.LevelRetry);
        }
        else
        {
            form.AddField("LevelRetry", 0);
        }
        #endregion

        WWW www = new WWW(URl, form);

        yield return www;

        if (www.error == null)
        {
        }
    }

    /// <summary>
    /// Posts every per-level statistic in levelData to InsertUserLevel.php as one row. The reply is
    /// awaited, but neither success nor an error changes any state here.
    /// </summary>
    IEnumerator FBInsertLevelData(LevelData levelData)
    {
        string URl = FBDatabaseURL + "InsertUserLevel.php";
        WWWForm form = new WWWForm();
        form.AddField("Unique_Id", UserProfile.uniqueId);
        form.AddField("LevelNo", levelData.LevelNo);
        form.AddField("LevelScore", levelData.LevelScore);
        form.AddField("LevelStar", levelData.LevelStar);
        form.AddField("LevelRetry", levelData.LevelRetry);
        form.AddField("RemainingMoves", levelData.RemainingMoves);
        form.AddField("StartTime", levelData.StartTime);
        form.AddField("CompTime", levelData.CompTime);
        form.AddField("LevelType", levelData.LevelType);
        form.AddField("LikeStatus", levelData.LikeStatus);
        form.AddField("RemainingObjectives", levelData.RemainingObjectives);
        form.AddField("StartSession", levelData.StartSession);
        form.AddField("EndSession", levelData.EndSession);
        form.AddField("MultipalRescue", levelData.MultipalRescue);
        form.AddField("TotalCoinsSpend", levelData.TotalCoinsSpend);
        form.AddField("TotalSuccessRescue", levelData.TotalSuccessRescue);
        form.AddField("TotalUsedBoostPower", levelData.TotalUsedBoostPower);
        form.AddField("TotalUsedInGamePower", levelData.TotalUsedInGamePower);
        form.AddField("MaxRescueCount", levelData.MaxRescueCount);
        form.AddField("CoinBalance", levelData.CoinBalance);
        form.AddField("RocketPop", levelData.RocketPop);
        form.AddField("ScoopPower", levelData.ScoopPower);
        form.AddField("SugarSurge", levelData.SugarSurge);
        form.AddField("FreezeBlast", levelData.FreezeBlast);
        form.AddField("GlacierMaker", levelData.GlacierMaker);
        form.AddField("RainbowPower", levelData.RainbowPower);
        form.AddField("PowerPopsicle", levelData.PowerPopsicle);
        form.AddField("StripedSlushy", levelData.StripedSlushy);
        form.AddField("LifeCoinSpent", levelData.LifeCoinSpent);
        form.AddField("FreeCoins", levelData.FreeCoins);
        form.AddField("FreePowers", levelData.FreePowers);
        form.AddField("FreeRescue", levelData.FreeRescue);
        form.AddField("TotalAdSeen", levelData.TotalAdSeen);
        form.AddField("TrophyEnabled", levelData.TrophyEnabled);
        form.AddField("TrophyStatus", levelData.TrophyStatus);
        WWW www = new WWW(URl, form);

        yield return www;

        if (www.error == null)
        {
        }
    }

    /// <summary>
    /// Posts a support request. The e-mail address, Facebook id and user name go through
    /// DataEncryptor.EncryptBase64 before sending, while the message text and query type are sent
    /// as given.
    /// </summary>
    IEnumerator FBInsertSupportData(string email, string message,string queryType)
    {
        string URl = FBDatabaseURL + "icpsupportdata.php";
        WWWForm form = new WWWForm();

        form.AddField("RegisterDate", System.DateTime.UtcNow.ToString("yyyy-MM-dd hh':'mm':'ss"));
        form.AddField("Unique_Id", UserProfile.uniqueId);
        form.AddField("Email", DataEncryptor.EncryptBase64(email));
        form.AddField("AppVersion", UserProfile.instance.AppVersion);
        form.AddField("OS", SystemInfo.operatingSystem);
        form.AddField("Platform", UserProfile.instance.PlatForm);
        form.AddField("Model", SystemInfo.deviceModel);
        // IsPaying is "1" only when GetTotalInAppCount() is greater than 1, so a player with
        // exactly one purchase is sent as "0". The shop and sharing posts below use the same test.
        form.AddField("IsPaying", (UserProfile.GetTotalInAppCount() > 1) ? "1" : "0");
        form.AddField("Comment", message);
        form.AddField("FacebookId", DataEncryptor.EncryptBase64(FacebookManager.instance.MeId));
        form.AddField("LastUnlockedLevel", UserProfile.LastUnlokedLevel.ToString());
        form.AddField("Gold", UserProfile.CurrencyBalance.ToString());
        form.AddField("PurchasedGold", UserProfile.GetPurchasedGold().ToString());
        form.AddField("SpentGold", UserProfile.GetSpentGold().ToString());
        form.AddField("FreeGold", UserProfile.GetFreeGold().ToString());
        form.AddField("UserName", DataEncryptor.EncryptBase64(UserProfile.instance.GetUserName()));
        form.AddField("QueryType", queryType);
        WWW www = new WWW(URl, form);

        yield return www;

        if (www.error == null)
        {
        }
    }

    /// <summary>
    /// Fetches the ThemeSale_Count constant from the backend and stores it in
    /// UserProfile.instance.TotalDisplaySessionCount.
    /// </summary>
    IEnumerator FBGetThemeSalePopupShowCount()
    {
        string URl = FBDatabaseURL + "icpconstantsdata.php";
        WWWForm form = new WWWForm();

        form.AddField("constantsname", "ThemeSale_Count");

        WWW www = new WWW(URl, form);

        yield return www;

        if (www.error == null)
        {
            // TryParse overwrites val with 0 whenever the reply is not an integer, so the starting
            // value of 1 is replaced in that case. If the request fails, nothing is assigned at
            // all.
            System.Int32 val = 1;
            System.Int32.TryParse(www.text, out val);
            UserProfile.instance.TotalDisplaySessionCount = val;
        }
    }
    /// <summary>
    /// Fetches the current player's purchase list, fills lstUserInAppTypes from it, and then lets
    /// Paying_NonPayingMangaer work out the highest purchased price.
    /// </summary>
    IEnumerator FBGetCurrentUserInapp()
    {
        string URl = FBDatabaseURL + "purchasedetail.php?";
        WWWForm form = new WWWForm();

        form.AddField("uid", UserProfile.uniqueId);

        WWW www = new WWW(URl, form);

        yield return www;

        if (www.error == null)
        {
            // The reply is expected to hold a "data" list whose entries are dictionaries whose
            // values are again dictionaries. Every innermost value is turned into text and
            // appended. For {"data":[{"p":{"a":"x","b":"y"}}]} the list gains "x" and "y". The
            // list is appended to and not cleared here.
            var dict = Json.Deserialize(www.text) as Dictionary<string, object>;


            if (dict.ContainsKey("data"))
            {
                var arrList = dict["data"] as List<object>;
                foreach (var obj in arrList)
                {
                    foreach (var items in (Dictionary<string, object>)obj)
                    {
                        var pair = (Dictionary<string, object>)items.Value;
                        foreach (var item in pair)
                        {
                            lstUserInAppTypes.Add(item.Value.ToString());
                        }
                    }
                }
            }

            // The highest-price lookup runs only when at least one purchase type was collected and
            // a Paying_NonPayingMangaer instance exists.
            if (lstUserInAppTypes.Count > 0 && Paying_NonPayingMangaer.instance != null)
            {
                Paying_NonPayingMangaer.instance.GetHighestPurchasedSkuPrice();
            }
        }
    }

    /// <summary>
    /// Posts theme-sale counters for a condition and purchase type. Both booleans are sent as
    /// bool.ToString() text, which is "True" or "False".
    /// </summary>
    IEnumerator FBUpdateThemeSaleConditionalUsersData(string condition, string purchasetype, bool isFromPopup, bool doincreaseuser)
    {
        string URl = FBDatabaseURL + "icpthemesale.php";
        WWWForm form = new WWWForm();

        form.AddField("condition", condition);
        form.AddField("type", purchasetype);
        form.AddField("isfrompopup", isFromPopup.ToString());
        form.AddField("doincreseuser", doincreaseuser.ToString());

        WWW www = new WWW(URl, form);

        yield return www;

        if (www.error == null)
        {
        }
    }

    /// <summary>
    /// Posts one shop visit to the web backend with no conditions. InsertUserShopDetails below
    /// records a similar visit in DynamoDB, but only under its own gating rules.
    /// </summary>
    IEnumerator FBInsertUserShopDetails(string openFrom, float spentTime, string clickedInApp, int shopOpenBeforePurchase, string screenName)
    {
        string URl = FBDatabaseURL + "icpshopdetails.php";
        WWWForm form = new WWWForm();

        form.AddField("TotalShopOpenCount", UserProfile.GetShopOpenCount());
        form.AddField("Unique_Id", UserProfile.uniqueId);
        form.AddField("SpentTime", spentTime.ToString());
        form.AddField("ClickedInApp", clickedInApp);
        form.AddField("IsPaying", UserProfile.GetTotalInAppCount() > 1 ? "1" : "0");
        form.AddField("TotalInApp", UserProfile.GetTotalInAppCount());
        form.AddField("OpenFrom", openFrom);
        form.AddField("OpenBeforePurchase", shopOpenBeforePurchase);
        form.AddField("LastUnlockedLevel", UserProfile.LastUnlokedLevel);
        form.AddField("OpenDate", DateTime.UtcNow.ToString("yyyy-MM-dd"));

        form.AddField("ScreenName", screenName);

        WWW www = new WWW(URl, form);

        yield return www;

        if (www.error == null)
        {
        }
    }

    /// <summary>
    /// Posts one share event. TotalPlayingFriends counts the entries of lstPlayingFriendsData whose
    /// id is not the player's own MeId, so the player never counts as their own friend.
    /// </summary>
    IEnumerator FBInsertSharingData(string sharingFrom, string sharingTo, bool isRewardGiven, bool isShareDone)
    {
        string URl = FBDatabaseURL + "icpsharingdata.php";
        WWWForm form = new WWWForm();

        form.AddField("Unique_Id", UserProfile.uniqueId);
        form.AddField("LastUnlockedLevel", UserProfile.LastUnlokedLevel);
        form.AddField("PlayingDay", UserProfile.instance.GetPlayingDay());
        form.AddField("IsPaying", UserProfile.GetTotalInAppCount() > 1 ? "1" : "0");
        form.AddField("RewardGiven", isRewardGiven ? 1 : 0);
        form.AddField("TotalPlayingFriends", FacebookManager.instance.lstPlayingFriendsData.Where(f => f.id != FacebookManager.instance.MeId).Count());
        form.AddField("Platform", UserProfile.instance.PlatForm);
        form.AddField("DeviceInfo", "Browser");
        form.AddField("AppVersion", UserProfile.instance.AppVersion);
        form.AddField("SharingFrom", sharingFrom);
        form.AddField("SharingTo", sharingTo);
        form.AddField("ShareDone", isShareDone ? 1 : 0);
        form.AddField("SharingDate", System.DateTime.UtcNow.ToString("yyyy-MM-dd hh':'mm':'ss"));
        form.AddField("AdvertisingId", "NA");

        WWW www = new WWW(URl, form);

        yield return www;

        if (www.error == null)
        {
        }
    }

    /// <summary>
    /// Posts a summary for paying players. It combines counters from PlayerPrefs, session data and
    /// aggregates taken over every stored level record.
    /// </summary>
    IEnumerator FBInsertPayingUserData()
    {
        string URl = FBDatabaseURL + "icppayinguserdetails.php";
        WWWForm form = new WWWForm();

        form.AddField("Unique_Id", UserProfile.uniqueId);
        form.AddField("LastUnlockedLevel", UserProfile.LastUnlokedLevel);
        form.AddField("Power1", PlayerPrefs.GetInt("TotalPower1Used", 0));
        form.AddField("Power2", PlayerPrefs.GetInt("TotalPower2Used", 0));
        form.AddField("Power3", PlayerPrefs.GetInt("TotalPower3Used", 0));
        form.AddField("Power4", PlayerPrefs.GetInt("TotalPower4Used", 0));
        form.AddField("Power5", PlayerPrefs.GetInt("TotalPower5Used", 0));
        form.AddField("Power6", PlayerPrefs.GetInt("TotalPower6Used", 0));
        form.AddField("Power7", PlayerPrefs.GetInt("TotalPower7Used", 0));
        form.AddField("Power8", PlayerPrefs.GetInt("TotalPower8Used", 0));
        form.AddField("Power9", PlayerPrefs.GetInt("TotalPower9Used", 0));
        form.AddField("Power10", PlayerPrefs.GetInt("TotalPower10Used", 0));
        form.AddField("TotalRescueCount", PlayerPrefs.GetInt("TotalRescueCount", 0));
        form.AddField("TotalMultiRescueCount", PlayerPrefs.GetInt("TotalMultiRescueCount", 0));
        form.AddField("UserType", UserProfile.instance.PayingUserType);
        form.AddField("FB_Id", FacebookManager.instance.MeId);
        form.AddField("PlayingDay", UserProfile.instance.GetPlayingDay());
        form.AddField("ShopOpenCount", UserProfile.GetShopOpenCount());
        form.AddField("LastPlayedDate", DateTime.UtcNow.ToString("yyyy-MM-dd HH':'mm':'ss"));
        form.AddField("GAID", "NA");
        form.AddField("IDFA", "NA");
        form.AddField("Version", UserProfile.instance.AppVersion);
        form.AddField("OfferId", "0");
        form.AddField("Session", SessionManager.instance.SessionCount);
        form.AddField("DeviceInfo", "Browser");
        form.AddField("PlatForm", UserProfile.instance.PlatForm);
        form.AddField("TotalInAppCount", UserProfile.GetTotalInAppCount());
        // Enumerable.Max throws InvalidOperationException on an empty sequence, so this line needs
        // UserProfile.LevelDetails to hold at least one level record.
        form.AddField("MaxRetriesForAnyLevel", UserProfile.LevelDetails.Max(f => f.LevelRetry));
        // Sends the longest session span of any level. For example, a level with StartSession 4
        // and EndSession 9 contributes 5.
        form.AddField("MaxSessionsForAnyLevel", UserProfile.LevelDetails.Max(f => f.EndSession - f.StartSession));
        form.AddField("LevelPurchaseCount", PlayerPrefs.GetInt("LevelPurchaseCount", 0));
        form.AddField("LevelShopCount", PlayerPrefs.GetInt("LevelShopCount", 0));
        #region Last Level Retry
        LevelData ld = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, string.Empty);
        if (ld != null)
        {
            form.AddField("LastLevelRetry", ld.LevelRetry);
            // Sends the number of sessions since the last level started. A current SessionCount of
            // 20 and a StartSession of 17 gives 3.
            form.AddField("LastLevelSession", SessionManager.instance.SessionCount - ld.StartSession);
            // A StartTime of "0" marks a level with no recorded start, and the current UTC time is
            // sent for it. Any other value is parsed with DateTime.Parse and reformatted.
            if (ld.StartTime != "0")
            {
                form.AddField("LastLevelStartDate", System.DateTime.Parse(ld.StartTime).ToString("yyyy-MM-dd hh':'mm':'ss"));
            }
            else
            {
                form.AddField("LastLevelStartDate", System.DateTime.UtcNow.ToString("yyyy-MM-dd hh':'mm':'ss"));
            }
        }
        else
        {
            form.AddField("LastLevelRetry", 0);
            form.AddField("LastLevelSession", 0);
            form.AddField("LastLevelStartDate", System.DateTime.UtcNow.ToString("yyyy-MM-dd hh':'mm':'ss"));
        }
        #endregion

        WWW www = new WWW(URl, form);

        yield return www;

        if (www.error == null)
        {
        }
    }

    #region functions
    /// <summary>
    /// Gets count of total episode XMLs
    /// </summary>
    /// <param name="episodebucket"></param>
    public void GetEpisodesTotalXML(string episodebucket)
    {
        // Lists the bucket, then counts every returned key and starts its download. With three
        // keys the counter rises by 3, and the event fires only after the third download callback
        // brings it back to 0. If the listing returns no keys, no download starts and the event is
        // not raised from here.
        ListObjectsRequest getRequest = new ListObjectsRequest();
        getRequest.BucketName = episodebucket;
        S3Client.ListObjectsAsync(getRequest, (responseObject) =>
        {
            if (responseObject.Exception == null)
            {
                responseObject.Response.S3Objects.ForEach((o) =>
                {
                    totalXMLToBeDownloaded++;

                    // Each key is written to the error log only while blockLoggingData is set.
                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        Debug.LogError(string.Format("{0}\n", o.Key));
                    }
                    DownloadEpisodeXMLHelper(episodebucket, o.Key);
                });
            }
            else
            {
                if (IpAddressManager.instance.blockLoggingData)
                {
                    Debug.LogError("UpdateManager GetEpisodesTotalXML Exception");
                }
            }
        });
    }
    /// <summary>
    /// Gets/downloads the episodes from asw server with given episodebucket and filepath
    /// </summary>
    /// <param name="episodebucket">Bucket of episode xml</param>
    /// <param name="xmlname">Total path to xml</param>
    public void DownloadEpisodeXML(string episodebucket, string xmlname)
    {
        // Counts this single download before starting it, so it joins any batch already in
        // progress and the completion event also waits for it.
        totalXMLToBeDownloaded++;
        DownloadEpisodeXMLHelper(episodebucket, xmlname);
    }
    /// <summary>
    /// Downloads one object, parses it as XML and saves it under an encoded file name. Every
    /// outcome ends by decrementing the shared counter, so a failed or unparsable download never
    /// holds back OnEpisodeXMLDownloaded.
    /// </summary>
    void DownloadEpisodeXMLHelper(string episodebucket, string xmlname)
    {
        S3Client.GetObjectAsync(episodebucket, xmlname, (responseObj) =>
        {
            string data = null;
            var response = responseObj.Response;
            // A failed request, a missing response or a missing stream all skip parsing. Each of
            // these cases still reaches the decrement below.
            if (responseObj.Exception == null && response != null && response.ResponseStream != null)
            {
                try
                {
                    using (StreamReader reader = new StreamReader(response.ResponseStream))
                    {
                        // Trim removes leading whitespace, which XDocument.Parse rejects before an
                        // XML declaration. Invalid XML throws here and lands in the catch, so
                        // nothing is saved for that key.
                        data = reader.ReadToEnd().Trim();
                        XDocument xDoc = XDocument.Parse(data);
                        // The encrypted key has every '/' replaced with '#'. The saved name is
                        // therefore a single file name inside the episode folder and not a nested
                        // path.
                        string _XMLName = DataEncryptor.Encrypt(xmlname).Replace('/', '#');
                        SaveXMLToDataPathForEpisode(_XMLName, xDoc);
                    }
                }
                catch (Exception)
                {
                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        Debug.LogError("UpdateManager DownloadEpisodeXML Exception");
                    }
                }
            }
            else
            {
                if (IpAddressManager.instance.blockLoggingData)
                {
                    Debug.LogError("UpdateManager DownloadEpisodeXML Exception");
                }
            }
            // Runs after both success and failure. The event fires only on the transition to
            // exactly 0.
            totalXMLToBeDownloaded--;
            if (totalXMLToBeDownloaded == 0)
            {
                if (OnEpisodeXMLDownloaded != null)
                {
                    OnEpisodeXMLDownloaded(episodebucket,xmlname);
                }
            }
        });
    }
    /// <summary>
    /// Replaces any earlier copy of an episode file. If XMLParser reports the name as existing, the
    /// file at persistentDataPath/epPath/xmlName is deleted first, and the new document is then
    /// saved with the same folder name, which is taken from the encrypted "Episodelevels" string.
    /// </summary>
    void SaveXMLToDataPathForEpisode(string xmlName, XDocument xDoc)
    {
        var epPath = UserProfile.instance.GetEncryptedString("Episodelevels");
        if (XMLParser.fileExistsInDirectory(xmlName))
        {
            File.Delete(Application.persistentDataPath + "/" + epPath + "/" + xmlName);
        }
        XMLParser.SaveXMLToPath(xDoc, xmlName, epPath);
    }

    public void InsertUserShopDetails(string openFrom, float spentTime, string clickedInApp, int shopOpenBeforePurchase, string screenName)
    {
        // Writes only when AWS sync is on, internet is available and the shop has been opened more
        // than twice. A count of 3 passes; a count of 2 writes nothing and is not retried later.
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() && UserProfile.GetShopOpenCount() > 2)
        {
            if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.NONE)
            {
                // An empty or null clickedInApp is stored as "NA". IsPaying here becomes 1 as soon
                // as one purchase is counted, unlike the web posts above.
                UserShopDetails shopDetails = new UserShopDetails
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
                    OpenDate = System.DateTime.UtcNow.ToString("yyyy-MM-dd"),
                    ScreenName = screenName,
                };

                // The write is not awaited. A failure is only logged, and only while
                // blockLoggingData is set.
                Context.SaveAsync<UserShopDetails>(shopDetails, new Amazon.DynamoDBv2.DataModel.DynamoDBOperationConfig(), (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                        {
                            Debug.LogError("InsertUserShopDetails Exception: " + result.Exception.Message);
                        }
                    }
                    else
                    {

                    }
                });
            }
            else
            {
                // While no user is resolved, this waits for CheckForLocalUser and then re-enters
                // the whole method, so every gating condition is checked again. If no user is
                // found, the record is dropped.
                StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.NONE)
                    {
                        InsertUserShopDetails(openFrom,spentTime,clickedInApp,shopOpenBeforePurchase,screenName);
                    }
                }));
            }
        }
    }

    public void InsertAppsflyerPayingUsers()
    {
        // Runs only when af_status contains "non" in any letter case. Empty media source and
        // campaign fields are stored as "NA" so the row never holds blanks.
        if (UserProfile.instance.isInternetAvailable() && AppsFlyerManager.instance.af_status.ToLower().Contains("non"))
        {
            if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.NONE)
            {
                AppsflyerPayingDetails appsflyer = new AppsflyerPayingDetails
                {
                    Unique_Id = UserProfile.uniqueId,
                    MediaSource = string.IsNullOrEmpty(AppsFlyerManager.instance.MediaSource) ? "NA" : AppsFlyerManager.instance.MediaSource,
                    CampaignId = string.IsNullOrEmpty(AppsFlyerManager.instance.CampaignId) ? "NA" : AppsFlyerManager.instance.CampaignId,
                    CampaignName = string.IsNullOrEmpty(AppsFlyerManager.instance.CampaignName) ? "NA" : AppsFlyerManager.instance.CampaignName,
                    TotalInApp = UserProfile.GetTotalInAppCount(),
                    LastUnlockedLevel = UserProfile.LastUnlokedLevel
                };
                Context.SaveAsync<AppsflyerPayingDetails>(appsflyer, (result) =>
                {
                    if (result.Exception != null)
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                        {
                            Debug.LogError("InsertAppsflyerPayingUsers Exception: " + result.Exception.Message);
                        }
                    }
                    else
                    {
                    }
                });
            }
            else
            {
                // Uses the same wait-and-retry path as InsertUserShopDetails: it calls itself
                // again once a user is resolved.
                StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.NONE)
                    {
                        InsertAppsflyerPayingUsers();
                    }
                }));
            }
		}
    }

    /// <summary>
    /// Performs a read-modify-write keyed by uniqueId. A missing row is created through
    /// InsertAppsflyerPayingUsers. An existing row has its attribution fields, purchase count and
    /// last level overwritten and is saved back.
    /// </summary>
    public void UpdateAppsflyerPayingUsers()
    {
        if (UserProfile.instance.isInternetAvailable() && AppsFlyerManager.instance.af_status.ToLower().Contains("non"))
        {
            if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.NONE)
            {
                AppsflyerPayingDetails appsflyer = new AppsflyerPayingDetails();
                Context.LoadAsync<AppsflyerPayingDetails>(UserProfile.uniqueId, (result) =>
                {
                    if (result.Exception == null)
                    {
                        // A null Result with no exception means no row exists yet for this player,
                        // which sends control to the insert path.
                        appsflyer = result.Result;
                        if (appsflyer == null)
                        {
                            InsertAppsflyerPayingUsers();
                        }
                        else
                        {
                            appsflyer.MediaSource = string.IsNullOrEmpty(AppsFlyerManager.instance.MediaSource) ? "NA" : AppsFlyerManager.instance.MediaSource;
                            appsflyer.CampaignId = string.IsNullOrEmpty(AppsFlyerManager.instance.CampaignId) ? "NA" : AppsFlyerManager.instance.CampaignId;
                            appsflyer.CampaignName = string.IsNullOrEmpty(AppsFlyerManager.instance.CampaignName) ? "NA" : AppsFlyerManager.instance.CampaignName;
                            appsflyer.TotalInApp = UserProfile.GetTotalInAppCount();
                            appsflyer.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
                            Context.SaveAsync<AppsflyerPayingDetails>(appsflyer, (result1) =>
                            {
                                if (result1.Exception != null)
                                {
                                    if (IpAddressManager.instance.blockLoggingData)
                                    {
                                        Debug.LogError("UpdateAppsflyerPayingUsers SaveAsync Exceptoion: " + result1.Exception.Message);
                                    }
                                }
                                else
                                {

                                }
                            });
                        }
                    }
                    else
                    {
                        if (IpAddressManager.instance.blockLoggingData)
                        {
                            Debug.LogError("UpdateAppsflyerPayingUsers LoadAsync Exceptoion: " + result.Exception.Message);
                        }
                    }
                });
            }
            else
            {
                StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
                {
                    if (obj != IpAddressManager.GameUser.NONE)
                    {
                        UpdateAppsflyerPayingUsers();
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Makes sure a row exists for condition. A missing row is inserted through
    /// InsertLevelConditionData; an existing one goes to UpdateLevelAffectedUsers with
    /// shouldUpdateAffectedUsers. Unlike the other writers, this method does not check internet
    /// availability or AWSSync.
    /// </summary>
    public void UpdateLevelLoadConditionsTable(string condition, bool shouldUpdateAffectedUsers = false)
    {
        if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.NONE)
        {
            Context.LoadAsync<LevelLoadConditionDetails>(condition.ToString(), (result) =>
            {
                if (result.Exception == null)
                {
                    LevelLoadConditionDetails details = result.Result;
                    if (details == null)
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
                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        Debug.LogError("UpdateLevelLoadConditionsTable LoadAsync Exception: " + result.Exception.Message);
                    }
                }
            });
        }
        else
        {
            // Retries with the same two arguments once CheckForLocalUser resolves a user. If no
            // user is resolved, nothing is written.
            StartCoroutine(IpAddressManager.instance.CheckForLocalUser((obj) =>
            {
                if (obj != IpAddressManager.GameUser.NONE)
                {
                    UpdateLevelLoadConditionsTable(condition, shouldUpdateAffectedUsers);
                }
            }));
        }
    }
    #endregion
}
