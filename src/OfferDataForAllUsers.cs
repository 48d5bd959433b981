/*
 * Maps icp_dynamic_offers_all_data, one aggregate item per offer title with integer counters
 * across all users. Purchases are counted per entry point (shop, LF banner and popup), each with a
 * total plus a coins and bundles split, and there is one counter per platform.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_dynamic_offers_all_data")]
public class OfferDataForAllUsers
{
    [DynamoDBHashKey]
    public string OfferTitle;

    [DynamoDBProperty]
    public int TotalAffectedUsers;

    /// <summary>
    /// The total is its own attribute, and nothing here keeps it equal to coins plus bundles, so 3
    /// coins and 2 bundles do not force a total of 5.
    /// </summary>
    [DynamoDBProperty]
    public int TotalPurchaseFromShop;

	[DynamoDBProperty]
	public int CoinsPurchasedFromShop;

    [DynamoDBProperty]
    public int BundlesPurchasedFromShop;

    [DynamoDBProperty]
    public int TotalPurchaseFromLFBanner;

	[DynamoDBProperty]
	public int CoinsPurchasedFromLFBanner;

    [DynamoDBProperty]
    public int BundlesPurchasedFromLFBanner;

    [DynamoDBProperty]
    public int PopupViewed;

    [DynamoDBProperty]
    public int PopupClicked;

    [DynamoDBProperty]
    public int TotalPurchaseFromPopup;

	[DynamoDBProperty]
	public int CoinsPurchasedFromPopup;

    [DynamoDBProperty]
    public int BundlesPurchasedFromPopup;

    /// <summary>
    /// Inside this class the simple name Amazon resolves to this field, not to the imported Amazon
    /// namespace.
    /// </summary>
    [DynamoDBProperty]
    public int Amazon;

    [DynamoDBProperty]
    public int Google;

    [DynamoDBProperty]
    public int Ios;

    [DynamoDBProperty]
    public int Samsung;

    [DynamoDBProperty]
    public int Facebook;
}
