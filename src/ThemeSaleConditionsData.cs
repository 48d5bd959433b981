/*
 * Maps icp_theme_sale_conditions_data with one aggregate item per condition title. It counts sale
 * button clicks and popup views, with purchasing users and coin and bundle purchases for each,
 * plus one counter per platform.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_theme_sale_conditions_data")]
public class ThemeSaleConditionsData
{
	[DynamoDBHashKey]
	public string ConditionTitle;

	[DynamoDBProperty]
	public int TotalAffectedUsers;

	[DynamoDBProperty]
	public int SaleButtonClicked;

	[DynamoDBProperty]
	public int PurchasedUsersFromButton;

	[DynamoDBProperty]
	public int CoinsPurchasedFromButton;

	[DynamoDBProperty]
	public int BundlesPurchasedFromButton;

	[DynamoDBProperty]
	public int PopupViewed;

	[DynamoDBProperty]
	public int PurchasedUsersFromPopup;

	[DynamoDBProperty]
	public int CoinsPurchasedFromPopup;

	[DynamoDBProperty]
	public int BundlesPurchasedFromPopup;

	/// <summary>
	/// Inside this class the simple name Amazon means this field, not the imported Amazon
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
