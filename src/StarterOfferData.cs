/*
 * Maps a user's starter-offer record in icp_starter_offers_data with offer type, purchase date and
 * status, plus progress figures such as level, retries, sessions and playing day.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_starter_offers_data")]
public class StarterOfferData
{
    [DynamoDBHashKey]
    public string UniqueId;

    [DynamoDBProperty]
    public string OfferType;

    /// <summary>
    /// The sort key is a view count, so one user can have a separate item for each PopupViewed
    /// value, and saving with an existing pair addresses that item.
    /// </summary>
    [DynamoDBRangeKey]
    public int PopupViewed { get; set; }

    [DynamoDBProperty]
    public string OfferPurchaseDate;

    [DynamoDBProperty]
    public string AppVersion;

    [DynamoDBProperty]
    public string Plateform { get; set; }

    [DynamoDBProperty]
    public int SessionCount { get; set; }

    [DynamoDBProperty]
    public int LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public int LastLevelRetry { get; set; }

    [DynamoDBProperty]
    public int PlayingDay { get; set; }

    [DynamoDBProperty]
    public int PurchaseStatus;
}
