/*
 * Maps one item of icp_appsflyer_nonorganic_data, pairing a user id with campaign attributes and
 * integer counters.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_appsflyer_nonorganic_data")]
public class AppsflyerPayingDetails
{
	/// <summary>
	/// This is the only key, so each Unique_Id holds at most one item.
	/// </summary>
	[DynamoDBHashKey]
	public string Unique_Id;

	[DynamoDBProperty]
	public string MediaSource;

	[DynamoDBProperty]
	public string CampaignId;

	[DynamoDBProperty]
	public string CampaignName;

	[DynamoDBProperty]
	public int TotalInApp;

	[DynamoDBProperty]
	public int LastUnlockedLevel;
}
