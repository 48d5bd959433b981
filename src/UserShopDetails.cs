/*
 * Maps icp_shop_details, recording each time a user opens the shop, with time spent, what was
 * clicked, where it was opened from and the player's state.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_shop_details")]
public class UserShopDetails
{
	[DynamoDBHashKey]
	public string Unique_Id;

	/// <summary>
	/// The sort key is an integer count, so each user gets one item per TotalShopOpenCount value,
	/// and a repeated count addresses the same item.
	/// </summary>
	[DynamoDBRangeKey]
	public int TotalShopOpenCount;

	[DynamoDBProperty]
	public float SpentTime;

	[DynamoDBProperty]
	public string ClickedInApp;

	[DynamoDBProperty]
	public int IsPaying;

	[DynamoDBProperty]
	public int TotalInApp;

	[DynamoDBProperty]
	public string OpenFrom;

	[DynamoDBProperty]
	public int OpenBeforePurchase;

	[DynamoDBProperty]
	public int LastUnlockedLevel;

	[DynamoDBProperty]
	public string OpenDate;

	[DynamoDBProperty]
	public string ScreenName;

}
