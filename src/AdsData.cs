/*
 * Describes one item of the DynamoDB table icp_ads_data: integer ad counters grouped under a
 * condition title.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_ads_data")]
public class AdsData
{
	/// <summary>
	/// This is the only key, so there is one item per title, and saving another object with an
	/// equal title writes to that same item.
	/// </summary>
	[DynamoDBHashKey]
	public string ConditionTitle;

	[DynamoDBProperty]
	public int TotalAffectedUsers;

	[DynamoDBProperty]
	public int UsersAvailableForAds;

	[DynamoDBProperty]
	public int TotalAdCompleted;

	[DynamoDBProperty]
	public int TotalAdFailed;

	[DynamoDBProperty]
	public int TotalAdClicked;

	[DynamoDBProperty]
	public int TotalButtonClicked;
}
