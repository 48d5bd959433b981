/*
 * Maps a per-user offer record in icp_dynamic_offers_individuals_data, keyed by user id and offer
 * date. It holds integer counters for views, clicks, shop visits and purchases, split by where
 * they happened: shop, LF banner or popup.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_dynamic_offers_individuals_data")]
public class IndividualUserOfferData
{
    [DynamoDBHashKey]
    public string UniqueId;

    /// <summary>
    /// This is the sort key, so a user has one item per OfferDate, while OfferStartDate is an
    /// ordinary attribute outside the key.
    /// </summary>
    [DynamoDBRangeKey]
    public string OfferDate;

    [DynamoDBProperty]
    public int OfferId;

    [DynamoDBProperty]
    public string OfferStartDate;

    [DynamoDBProperty]
    public int CoinsPurchasedFromShop;

    [DynamoDBProperty]
    public int BundlesPurchasedFromShop;

    [DynamoDBProperty]
    public int CoinsPurchasedFromLFBanner;

    [DynamoDBProperty]
    public int BundlesPurchasedFromLFBanner;

    [DynamoDBProperty]
    public int PopupViewed;

    [DynamoDBProperty]
    public int PopupClicked;

    [DynamoDBProperty]
    public int CoinsPurchasedFromPopup;

    [DynamoDBProperty]
    public int BundlesPurchasedFromPopup;

    /// <summary>
    /// TotalSalePurchases is stored on its own, and nothing in this class keeps it equal to the sum
    /// of the split purchase counters.
    /// </summary>
    [DynamoDBProperty]
    public int TotalSalePurchases;

    [DynamoDBProperty]
    public int OfferByModule;

    [DynamoDBProperty]
    public int CountDownButtonClick;

    [DynamoDBProperty]
    public int ShopVisit;
}
