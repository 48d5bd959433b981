/*
 * Pulls other-game banner data and remote game constants from DynamoDB, applies them on the
 * client, and records each player's spot ad views and clicks. GetAllConstantsValues scans the
 * constants table page by page and writes each recognised row to PlayerPrefs or to in-memory
 * settings. Once the last page is applied, it calls AdMobController and CheckForSpotAdBanners. The
 * banner scan gathers other games, orders them by a comma-separated priority string saved from
 * this game's own row, hands them to UserProfile, then fetches every icon and banner image from S3
 * unless it is already on disk. The spot ad list and its sprites load once the downloaded and
 * already-saved counts together reach numberOfImagesToDownload.
 */
using System.Collections.Generic;
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.CognitoIdentity;
using Amazon.S3;
using Amazon.S3.Model;
using System;
using System.IO;
using Amazon.Runtime;
using Amazon;
using System.Linq;
using UnityEngine.UI;

public partial class DataBaseManager : MonoBehaviour
{
    #region DB CALLS

    /// <summary>
    /// Scans the banner table one page per call, starting from lastKeyEvaluated (null means the
    /// first page). Each page's callback issues the scan for the next page. All ordering and
    /// downloading happen only in the callback of the last page, after every row has passed through
    /// FillSpotAdBannerData.
    /// </summary>
    void GetSpotAddDataHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        ScanRequest request = new ScanRequest
        {
            TableName = "other_game_banner",
            ExclusiveStartKey = lastKeyEvaluated
        };

        // When the scan reports an exception, nothing further happens: no retry, no later page,
        // and no downloads.
        _client.ScanAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (var item in result.Response.Items)
                {
                    FillSpotAdBannerData(item);
                }
                // A non-empty LastEvaluatedKey means DynamoDB stopped before the end of the table,
                // so the same method runs again from that key. An empty or null key marks the
                // final page.
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetSpotAddDataHelper(result.Response.LastEvaluatedKey);
                }
                else
                {
                    // Rebuilt from scratch on the final page, so entries from an earlier run are
                    // not carried over into the ordering.
                    tempSpotAdPriorityList = null;
                    tempSpotAdPriorityList = new List<OtherGamesBanner>();
                    // This value is written by FillSpotAdBannerData when the row for this game is
                    // scanned. If no such row exists, it is empty here.
                    string savedSpotAdPriority = PlayerPrefs.GetString("SpotAdPriority", string.Empty);
                    // The "BS" entry is put first when absent. With an empty saved value the
                    // string becomes "BS,", which splits into "BS" and an empty name.
                    if(!savedSpotAdPriority.Contains("BS"))
                    {
                        savedSpotAdPriority = "BS" + "," + savedSpotAdPriority;
                    }
                    for (int i = 0; i < spotAdPriorityList.Count; i++)
                    {
                        // This is a substring test on the whole priority string, not an exact
                        // match on its parts. A game whose name appears inside another listed name
                        // is also kept.
                        if (savedSpotAdPriority.Contains(spotAdPriorityList[i].GameName))
                        {
                            tempSpotAdPriorityList.Add(spotAdPriorityList[i]);
                        }
                    }
                    // A 1-based position counter over the split names. Every name advances it,
                    // including names that match no entry, so IDs can have gaps.
                    int temp = 0;
                    List<string> priorityGamenames = new List<string>();
                    if (savedSpotAdPriority != null)
                    {
                        priorityGamenames = savedSpotAdPriority.Split(',').ToList();
                    }
                    foreach (var gameName in priorityGamenames)
                    {
                        temp++;
                        for (int j = 0; j < tempSpotAdPriorityList.Count; j++)
                        {
                            if (tempSpotAdPriorityList[j].GameName == gameName)
                            {
                                // Example: with priority "BS,Alpha,Gamma" and kept entries Alpha
                                // and Gamma, "BS" takes 1 but matches nothing, Alpha gets 2 and
                                // Gamma gets 3. The break means only the first entry with that
                                // name receives the ID.
                                tempSpotAdPriorityList[j].ID = temp;
                                break;
                            }
                        }
                    }

                    // OrderBy is a stable sort, so entries with equal IDs stay in their scan
                    // order. An entry kept only through a substring match gets no new ID here and
                    // keeps its existing one.
                    tempSpotAdPriorityList = tempSpotAdPriorityList.OrderBy(f => f.ID).ToList();
                    // The ordered list is stored before any image request starts, so it does not
                    // wait on the downloads.
                    UserProfile.instance.AddDataToSpotAdXML(tempSpotAdPriorityList);
                    // The total is counted in full before any download starts. A banner that is
                    // already on disk increments totalSavedBanners synchronously inside
                    // DownloadSpotAdBanners and compares against this total at once, so a partial
                    // total could trigger completion too early.
                    numberOfImagesToDownload = 0;

                    // Pass 0 counts icon names and pass 1 counts banner names. Example: IconName
                    // "a,b" and BannerName "c" add 3. An empty field still splits into one empty
                    // name and adds 1.
                    for(int i=0;i<2;i++)
                    {
                        foreach (var item in tempSpotAdPriorityList)
                        {
                            if(i == 0)
                            {
                                List<string> temp1 = item.IconName.Split(',').ToList();
                                 numberOfImagesToDownload = numberOfImagesToDownload + temp1.Count;
                            }
                            else if (i == 1)
                            {
                                List<string> temp1 = item.BannerName.Split(',').ToList();
                                numberOfImagesToDownload = numberOfImagesToDownload + temp1.Count;
                            }
                        }
                    }

                   
                    

                    // Uses the same two-pass order as the count above: every icon first, then
                    // every banner. Each name leads to exactly one increment of one of the two
                    // counters.
                    for (int i = 0; i < 2; i++)
                    {
                        foreach (var item in tempSpotAdPriorityList)
                        {
                            if (i == 0)
                            {
                                List<string> temp1 = item.IconName.Split(',').ToList();
                                foreach (var iconName in temp1)
                                {
                                    DownloadSpotAdBanners(iconName);
                                }
                            }
                            else if (i == 1)
                            {
                                List<string> temp1 = item.BannerName.Split(',').ToList();
                                foreach (var bannerName in temp1)
                                {
                                    DownloadSpotAdBanners(bannerName);
                                }
                            }
                        }
                    }


                }
            }
        }, null);
    }

    /// <summary>
    /// Builds one OtherGamesBanner from a scanned row. Only the string form (S) of each attribute
    /// is read, and attributes not listed in the switch are ignored.
    /// </summary>
    public void FillSpotAdBannerData(Dictionary<string, AttributeValue> attributeList)
    {
        OtherGamesBanner obj = new OtherGamesBanner();
        foreach (var pair in attributeList)
        {
            string attributeName = pair.Key;
            AttributeValue value = pair.Value;
            switch (attributeName)
            {
                case "GameName":
                    obj.GameName = value.S;
                    break;

                case "PackageName":
                    obj.PackageName = value.S;
                    break;

                case "IosAppId":
                    obj.IosAppId = value.S;
                    break;

                case "IconName":
                    obj.IconName = value.S;
                    break;

                case "BannerName":
                    obj.BannerName = value.S;
                    break;

                case "OtherGamePriority":
                    obj.OtherGamePriority = value.S;
                    break;

                default:
                    break;
            }
        }

        // The row for this game is not shown as an ad. Instead, its OtherGamePriority becomes the
        // saved priority string that GetSpotAddDataHelper orders the other games by.
        if (obj.GameName != Constants.ShortGameName)
        {
            // Rows are appended across every scanned page and are not cleared in this file.
            spotAdPriorityList.Add(obj);
        }
        else
        {
            // Overwritten on every scan, so the most recent row for this game wins.
            PlayerPrefs.SetString("SpotAdPriority", obj.OtherGamePriority);
        }
    }

    public void DownloadSpotAdBanners(string bannerName)
    {
        string bucketName = "spotadbanner/banners&icons";
        // The same blockLoggingData flag selects the test bucket and also turns on error logging
        // below.
        if (IpAddressManager.instance.blockLoggingData)
        {
            bucketName = "spotadbanner-test1/banners&icons";
        }

        // An image already saved on disk is not requested again. It is counted in
        // totalSavedBanners instead of totalDownloadedBanners.
        if (!CrossPromotionBannerManager.Instance.CheckIfBannerExists(bannerName))
        {
            S3Client.GetObjectAsync(bucketName, bannerName, (responseObj) =>
            {
                if (responseObj.Exception != null)
                {
                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        DebugLogs("DownloadBanner ", responseObj.Exception.ToString());
                    }
                    // A failed download still counts as done, so one missing image does not stop
                    // the list from loading.
                    totalDownloadedBanners++;
                    // Uses == rather than >=, so the load runs on the request whose count makes
                    // the sum exactly equal numberOfImagesToDownload.
                    if (totalDownloadedBanners + totalSavedBanners == numberOfImagesToDownload)
                    {
                        SpotAdsManager.Instance.FillSpotAdListData();
                        CrossPromotionBannerManager.Instance.LoadSpotAdSprites("Banners");
                    }
                }
                else
                {
                    byte[] imgBytes = null;
                    GetObjectResponse response = responseObj.Response;
                    Stream responseStream = response.ResponseStream;
                    if (responseStream != null)
                    {
                        using (StreamReader reader = new StreamReader(response.ResponseStream))
                        {
                            using (MemoryStream memStream = new MemoryStream())
                            {

                                byte[] buffer = new byte[512];
                                int bytesRead = 0;
                                // Copies the S3 response body into memory in 512-byte chunks until
                                // Read returns 0 at end of stream. The StreamReader is used only
                                // for its BaseStream.
                                while ((bytesRead = reader.BaseStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    memStream.Write(buffer, 0, bytesRead);
                                }
                                imgBytes = memStream.ToArray();

                            }
                            // The bytes are decoded into a texture first and saved under the same
                            // name that CheckIfBannerExists checks, so the next run finds the
                            // image and skips the download.
                            CrossPromotionBannerManager.Instance.SaveBannerToPath(bytesToTexture2D(imgBytes), bannerName);
                            totalDownloadedBanners++;


                            // Same completion check as in the failure and cached branches.
                            // Whichever branch reaches the total first loads the list and sprites.
                            if (totalDownloadedBanners + totalSavedBanners == numberOfImagesToDownload)
                            {
                                SpotAdsManager.Instance.FillSpotAdListData();
                               CrossPromotionBannerManager.Instance.LoadSpotAdSprites("Banners");
                            }


                        }
                    }
                }
            }, null);
        }
        else
        {    
            // Counted synchronously, while GetSpotAddDataHelper is still calling
            // DownloadSpotAdBanners for the remaining names.
            totalSavedBanners++;

            if (totalDownloadedBanners + totalSavedBanners == numberOfImagesToDownload)
            {
                SpotAdsManager.Instance.FillSpotAdListData();
                CrossPromotionBannerManager.Instance.LoadSpotAdSprites("Banners");
            }
        }
    }

    public Texture2D bytesToTexture2D(byte[] imageBytes)
    {
        // The 2x2 size is only a placeholder. Unity's LoadImage replaces it with the decoded PNG
        // or JPG dimensions.
        Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
        tex.LoadImage(imageBytes);
        return tex;
    }

    /// <summary>
    /// Creates the player's row with both view counters at 0, keyed by UserProfile.uniqueId. Only
    /// after the save succeeds does it apply the pending view and click increments. This method and
    /// the two Update methods call each other: an update that finds no row inserts one, and the
    /// insert then reruns the updates.
    /// </summary>
    public void InsertIndividualDataForSpotAd(string popupName, string clickedBannerName)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            SpotAdIndividualData databaseData = new SpotAdIndividualData
            {
                UniqueId = UserProfile.uniqueId,
                PopupViewedFromLC = 0,
                PopupViewedFromEpisode = 0
            };
            // A failed save is at most logged. The view and click are then not recorded.
            Context.SaveAsync<SpotAdIndividualData>(databaseData, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        DebugLogs("InsertIndividualDataForSpotAd PutItemAsync", result.Exception.Message);
                    }
                }
                else
                {
                    UpdateIndividualDataForSpotAdPopupViewed(popupName, clickedBannerName);
                    // The click is counted only when a banner name was passed. A view alone sends
                    // an empty name.
                    if (clickedBannerName != string.Empty || !string.IsNullOrEmpty(clickedBannerName))
                    {
                        UpdateIndividualDataForSpotAdBannerClicked(popupName, clickedBannerName);
                    }
                }
            }, null);
        }
    }

    /// <summary>
    /// Adds 1 to the numeric attribute named by popupName on the player's row. Example: two views
    /// of a popup named "X" leave X = 2.
    /// </summary>
    public void UpdateIndividualDataForSpotAdPopupViewed(string popupName, string clickedBannerName = "")
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (FacebookManager.instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
            {
                SpotAdIndividualData databaseData = new SpotAdIndividualData();
                // The row is loaded first only to learn whether it exists. When the load returns
                // an exception, nothing further happens.
                Context.LoadAsync<SpotAdIndividualData>(UserProfile.uniqueId, (result) =>
                {
                    if (result.Exception == null)
                    {
                        databaseData = result.Result;

                        if (databaseData == null)
                        {
                            // clickedBannerName is forwarded, so the inserted row gets this view
                            // and also the click, if one was passed.
                            InsertIndividualDataForSpotAd(popupName, clickedBannerName);
                        }
                        else
                        {

                            var request = new UpdateItemRequest();
                            request.TableName = spotAdIndividualDataTableName;
                            request.Key = new Dictionary<string, AttributeValue>() { { "UniqueId", new AttributeValue { S = UserProfile.uniqueId } } };
                            // DynamoDB ADD on a number is an atomic increment that creates the
                            // attribute at 1 when it is absent. The count is therefore never read
                            // and rewritten on the client.
                            request.UpdateExpression = "ADD #a :val";
                            // Using a placeholder lets any popup name act as an attribute name,
                            // including names that clash with DynamoDB reserved words.
                            request.ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", popupName } };
                            request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>() { { ":val", new AttributeValue { N = "1" } } };

                            _client.UpdateItemAsync(request, (result1) =>
                            {
                                if (result1.Exception != null)
                                {
                                    if (IpAddressManager.instance.blockLoggingData)
                                    {
                                        DebugLogs("UpdateIndividualDataForSpotAd", result1.Exception.Message);
                                    }
                                }
                            }
                            , null);
                        }
                    }
                }, null);
            }
        }
    }

    /// <summary>
    /// Same flow as the view update, but the attribute incremented is the clicked banner's name, so
    /// each banner keeps its own click count on the player's row.
    /// </summary>
    public void UpdateIndividualDataForSpotAdBannerClicked(string popupName, string clickedBannerName = "")
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            if (FacebookManager.instance.isUserLoggedIn() || UserProfile.instance.isInternetAvailable())
            {
                SpotAdIndividualData databaseData = new SpotAdIndividualData();
                Context.LoadAsync<SpotAdIndividualData>(UserProfile.uniqueId, (result) =>
                {
                    if (result.Exception == null)
                    {
                        databaseData = result.Result;

                        if (databaseData == null)
                        {
                            // When the row is missing, the insert counts a view of popupName as
                            // well as this click, because its success path runs both updates.
                            InsertIndividualDataForSpotAd(popupName, clickedBannerName);
                        }
                        else
                        {

                            var request = new UpdateItemRequest();
                            request.TableName = spotAdIndividualDataTableName;
                            request.Key = new Dictionary<string, AttributeValue>() { { "UniqueId", new AttributeValue { S = UserProfile.uniqueId } } };
                            request.UpdateExpression = "ADD #a :val";
                            // The banner name itself is the attribute name. An empty
                            // clickedBannerName would be sent as an empty attribute name.
                            request.ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", clickedBannerName } };
                            request.ExpressionAttributeValues = new Dictionary<string, AttributeValue>() { { ":val", new AttributeValue { N = "1" } } };

                            _client.UpdateItemAsync(request, (result1) =>
                            {
                                if (result1.Exception != null)
                                {
                                    if (IpAddressManager.instance.blockLoggingData)
                                    {
                                        DebugLogs("UpdateIndividualDataForSpotAd", result1.Exception.Message);
                                    }
                                }
                            }
                            , null);
                        }
                    }
                }, null);
            }
        }
    }


    /// <summary>
    /// When the user type is still unknown, it waits for CheckForLocalUser and calls itself again
    /// only if a user type was found. If the result is still None, it stops without fetching
    /// anything.
    /// </summary>
    public void GetAllConstantsValues()
    {
        if (IpAddressManager.instance.currentUser == IpAddressManager.GameUser.None)
        {
            StartCoroutine(IpAddressManager.instance.CheckForLocalUser(delegate (IpAddressManager.GameUser obj)
            {
                if (obj != IpAddressManager.GameUser.None)
                {
                    GetAllConstantsValues();
                }
            }));
        }
        else
        {
            if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
            {
                // A null start key makes the scan begin at the first page of the constants table.
                GetAllConstantsValuesHelper(null);
            }
        }
    }


    /// <summary>
    /// Pages through the constants table the same way as the banner scan: each page's callback
    /// requests the next page from LastEvaluatedKey.
    /// </summary>
    public void GetAllConstantsValuesHelper(Dictionary<string, AttributeValue> lastKeyEvaluated)
    {
        ScanRequest request = new ScanRequest
        {
            TableName = "icp_constants_data",
            ExclusiveStartKey = lastKeyEvaluated
        };

        _client.ScanAsync(request, (result) =>
        {
            // A failed page ends the chain silently, so neither follow-up call below runs.
            if (result.Exception == null)
            {
                foreach (var item in result.Response.Items)
                {
                    FillGPConstantsData(item);
                }
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetAllConstantsValuesHelper(result.Response.LastEvaluatedKey);
                }
                else
                {
                    // Runs only after every page has been applied, so every constant has already
                    // been written when these two calls start.
                    AdMobController.Instance.UpdateAdsCount();
                    CheckForSpotAdBanners();
                }
            }
        }, null);
    }

    /// <summary>
    /// Maps one row, made of a ConstantName and a string Value, onto a setting. Each branch passes
    /// its own number to TryParseInt. A name matching no branch changes nothing.
    /// </summary>
    public void FillGPConstantsData(Dictionary<string, AttributeValue> attributeList)
    {
        ICPConstantsData obj = new ICPConstantsData();
        foreach (var pair in attributeList)
        {
            string attributeName = pair.Key;
            AttributeValue value = pair.Value;
            switch (attributeName)
            {
                case "ConstantName":
                    obj.ConstantName = value.S;
                    break;

                case "Value":
                    obj.Value = value.S;
                    break;
            }
        }

        if (obj.ConstantName == ICPConstants.Boost_Video_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Boost_Video_Count.ToString(), obj.Value.TryParseInt(3));
        }
        else if (obj.ConstantName == ICPConstants.Life_Video_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Life_Video_Count.ToString(), obj.Value.TryParseInt(5));
        }
        else if (obj.ConstantName == ICPConstants.Rescue_Video_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Rescue_Video_Count.ToString(), obj.Value.TryParseInt(0));
        }

        else if (obj.ConstantName == ICPConstants.Video_Ads_Available.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Video_Ads_Available.ToString(), obj.Value.TryParseInt(1));
        }
        else if (obj.ConstantName == ICPConstants.ThemeSale_Count.ToString())
        {
            // This constant and OfferPopup_Count go to in-memory properties rather than
            // PlayerPrefs, so they hold only for the current session.
            UserProfile.instance.TotalDisplaySessionCount = obj.Value.TryParseInt(1);
        }

        else if (obj.ConstantName == ICPConstants.OfferPopup_Count.ToString())
        {
            OfferController.instance.MaxOfferPopupShowCount = obj.Value.TryParseInt(1);
        }

        else if (obj.ConstantName == ICPConstants.GP_SpotAd_Google.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.GP_SpotAd_Google.ToString(), obj.Value.TryParseInt(0));
        }

        else if (obj.ConstantName == ICPConstants.GP_SpotAd_Ios.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.GP_SpotAd_Ios.ToString(), obj.Value.TryParseInt(0));
        }

        else if (obj.ConstantName == ICPConstants.GP_SpotAd_Samsung.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.GP_SpotAd_Samsung.ToString(), obj.Value.TryParseInt(0));
        }
        else if (obj.ConstantName == ICPConstants.GP_SpotAd_Amazon.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.GP_SpotAd_Amazon.ToString(), obj.Value.TryParseInt(0));
        }

        else if (obj.ConstantName == ICPConstants.Episode_1_Spl_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_1_Spl_Retry_Count.ToString(), obj.Value.TryParseInt(3));
        }
        else if (obj.ConstantName == ICPConstants.Episode_1_Sp_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_1_Sp_Retry_Count.ToString(), obj.Value.TryParseInt(1));
        }
        else if (obj.ConstantName == ICPConstants.Episode_2_Spl_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_2_Spl_Retry_Count.ToString(), obj.Value.TryParseInt(4));
        }
        else if (obj.ConstantName == ICPConstants.Episode_2_Sp_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_2_Sp_Retry_Count.ToString(), obj.Value.TryParseInt(2));
        }
        else if (obj.ConstantName == ICPConstants.Episode_3_4_Spl_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_3_4_Spl_Retry_Count.ToString(), obj.Value.TryParseInt(4));
        }
        else if (obj.ConstantName == ICPConstants.Episode_3_4_Sp_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_3_4_Sp_Retry_Count.ToString(), obj.Value.TryParseInt(3));
        }
        else if (obj.ConstantName == ICPConstants.Episode_5_Onwards_Spl_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_5_Onwards_Spl_Retry_Count.ToString(), obj.Value.TryParseInt(5));
        }
        else if (obj.ConstantName == ICPConstants.Episode_5_Onwards_Sp_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_5_Onwards_Sp_Retry_Count.ToString(), obj.Value.TryParseInt(4));
        }
        /////////Amazon
        else if (obj.ConstantName == ICPConstants.Episode_1_Amazon_Sp_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_1_Amazon_Sp_Retry_Count.ToString(), obj.Value.TryParseInt(1));
        }
        else if (obj.ConstantName == ICPConstants.Episode_1_Amazon_Spl_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_1_Amazon_Spl_Retry_Count.ToString(), obj.Value.TryParseInt(3));
        }
        else if (obj.ConstantName == ICPConstants.Episode_2_Amazon_Sp_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_2_Amazon_Sp_Retry_Count.ToString(), obj.Value.TryParseInt(2));
        }
        else if (obj.ConstantName == ICPConstants.Episode_2_Amazon_Spl_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_2_Amazon_Spl_Retry_Count.ToString(), obj.Value.TryParseInt(4));
        }
        else if (obj.ConstantName == ICPConstants.Episode_3_4_Amazon_Sp_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_3_4_Amazon_Sp_Retry_Count.ToString(), obj.Value.TryParseInt(3));
        }
        else if (obj.ConstantName == ICPConstants.Episode_3_4_Amazon_Spl_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_3_4_Amazon_Spl_Retry_Count.ToString(), obj.Value.TryParseInt(4));
        }
        else if (obj.ConstantName == ICPConstants.Episode_5_Amazon_Onwards_Sp_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_5_Amazon_Onwards_Sp_Retry_Count.ToString(), obj.Value.TryParseInt(4));
        }
        else if (obj.ConstantName == ICPConstants.Episode_5_Amazon_Onwards_Spl_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_5_Amazon_Onwards_Spl_Retry_Count.ToString(), obj.Value.TryParseInt(5));
        }

        /////Samsung

        else if (obj.ConstantName == ICPConstants.Episode_1_Samsung_Sp_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_1_Samsung_Sp_Retry_Count.ToString(), obj.Value.TryParseInt(1));
        }
        else if (obj.ConstantName == ICPConstants.Episode_1_Samsung_Spl_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_1_Samsung_Spl_Retry_Count.ToString(), obj.Value.TryParseInt(3));
        }
        else if (obj.ConstantName == ICPConstants.Episode_2_Samsung_Sp_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_2_Samsung_Sp_Retry_Count.ToString(), obj.Value.TryParseInt(2));
        }
        else if (obj.ConstantName == ICPConstants.Episode_2_Samsung_Spl_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_2_Samsung_Spl_Retry_Count.ToString(), obj.Value.TryParseInt(4));
        }
        else if (obj.ConstantName == ICPConstants.Episode_3_4_Samsung_Sp_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_3_4_Samsung_Sp_Retry_Count.ToString(), obj.Value.TryParseInt(3));
        }
        else if (obj.ConstantName == ICPConstants.Episode_3_4_Samsung_Spl_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_3_4_Samsung_Spl_Retry_Count.ToString(), obj.Value.TryParseInt(4));
        }
        else if (obj.ConstantName == ICPConstants.Episode_5_Samsung_Onwards_Sp_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_5_Samsung_Onwards_Sp_Retry_Count.ToString(), obj.Value.TryParseInt(4));
        }
        else if (obj.ConstantName == ICPConstants.Episode_5_Samsung_Onwards_Spl_Retry_Count.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.Episode_5_Samsung_Onwards_Spl_Retry_Count.ToString(), obj.Value.TryParseInt(5));
        }

        else if (obj.ConstantName == ICPConstants.Google_Update_Version.ToString() && UserProfile.instance.PlatForm == Platforms.Google.ToString())
        {
            // The three update-version branches also require a matching platform. A version row
            // for another platform falls through every remaining branch and is ignored.
            CheckForGameUpdate(obj.Value);
        }
        else if (obj.ConstantName == ICPConstants.Amazon_Update_Version.ToString() && UserProfile.instance.PlatForm == Platforms.Amazon.ToString())
        {
            CheckForGameUpdate(obj.Value);
        }
        else if (obj.ConstantName == ICPConstants.IOS_Update_Version.ToString() && UserProfile.instance.PlatForm == Platforms.Ios.ToString())
        {
            CheckForGameUpdate(obj.Value);
        }
        else if (obj.ConstantName == ICPConstants.SpotAdQueryTime.ToString())
        {
            // Held in a field rather than PlayerPrefs, so it does not persist between sessions.
            temporaryTimeForQuery = obj.Value.TryParseInt(0);
        }
        else if (obj.ConstantName == ICPConstants.LimitedOfferCapLimit.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.LimitedOfferCapLimit.ToString(), obj.Value.TryParseInt(14));
        }
        else if (obj.ConstantName == ICPConstants.LeaderboardRequestTime.ToString())
        {
            PlayerPrefs.SetInt(ICPConstants.LeaderboardRequestTime.ToString(), obj.Value.TryParseInt(5));
        }
        else if (obj.ConstantName == ICPConstants.CurrentTheme.ToString())
        {
            // The running seasonal theme (e.g. "Halloween"), on for players past its unlock level.
            UserProfile.CurrentTheme = obj.Value ?? string.Empty;
            // Strictly greater: with an unlock level of 20, a last unlocked level of 20 gives
            // false and 21 gives true. An empty theme always gives false.
            UserProfile.ThemeAvailble = UserProfile.CurrentTheme != string.Empty && UserProfile.LastUnlokedLevel > UserProfile.UnlockLevelForTheme;
        }
    }

    /// <summary>
    /// Compares the dotted versions number by number, so "1.10" is above "1.9" and "1.2" equals
    /// "1.2.0". A part that does not parse counts as 0. The update screen is only flagged on here
    /// and never cleared.
    /// </summary>
    void CheckForGameUpdate(string retrievedVersion)
    {
        // A row without a Value leaves the update flag untouched.
        if (retrievedVersion != null)
        {
            // A negative result means the installed version is lower. Example: installed "2.3"
            // against remote "2.3.1" compares 2=2, 3=3, then 0 against 1, giving a negative
            // result, so the screen is flagged.
            if (CompareVersionStrings(UserProfile.instance.AppVersion, retrievedVersion) < 0)
            {
                UserProfile.instance.doShowUpdateScreen = true;
            }
        }
    }

    /// <summary>
    /// Returns a negative number, zero, or a positive number as a is below, equal to, or above b.
    /// The loop runs to the longer length, and missing parts stay 0.
    /// </summary>
    private static int CompareVersionStrings(string a, string b)
    {
        string[] pa = a.Split('.');
        string[] pb = b.Split('.');
        int n = Math.Max(pa.Length, pb.Length);
        for (int i = 0; i < n; i++)
        {
            int x = 0, y = 0;
            // When int.TryParse fails, it sets its out value to 0, which is how a part that does
            // not parse counts as 0.
            if (i < pa.Length) int.TryParse(pa[i], out x);
            if (i < pb.Length) int.TryParse(pb[i], out y);
            // The first differing part decides the result. Example: "1.10.0" against "1.9" gives
            // 1=1, then 10 against 9, so the result is positive.
            if (x != y) return x.CompareTo(y);
        }
        return 0;
    }

    /// <summary>
    /// Only a positive id starts a fetch. Zero or a negative id is stored but leaves
    /// isFetchingOfferData unchanged and makes no request.
    /// </summary>
    public void SetUserOfferId(int offerId)
    {
        if(offerId > 0)
        {
            this.UserOfferId = offerId;
            isFetchingOfferData = true;

            // The range key is set before GetUserOfferData is called, in yyyy-MM-dd form taken
            // from server time rather than device time.
            DateForOfferTableRangeKey = IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
            GetUserOfferData();
        }
        else
        {
            this.UserOfferId = offerId;
        }
    }
    #endregion
}
