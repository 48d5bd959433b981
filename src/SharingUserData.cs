/*
 * Maps icp_sharing_data with one item per user and sharing date, recording the player's progress,
 * platform, device details and where a share went from and to.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_sharing_data")]
public class SharingUserData
{
	[DynamoDBHashKey]
	public string Unique_Id;

	[DynamoDBProperty]
	public int LastUnlockedLevel;

	[DynamoDBProperty]
	public int PlayingDay;

	[DynamoDBProperty]
	public int IsPaying;

	[DynamoDBProperty]
	public int RewardGiven;

	[DynamoDBProperty]
	public int TotalPlayingFriends;

	[DynamoDBProperty]
	public string Platform;

	[DynamoDBProperty]
	public string DeviceInfo;

	[DynamoDBProperty]
	public string AppVersion;

	[DynamoDBProperty]
	public string SharingFrom;

	[DynamoDBProperty]
	public string SharingTo;

	[DynamoDBProperty]
	public int ShareDone;


	[DynamoDBProperty]
	public string AdvertisingId;


	/// <summary>
	/// This is the sort key even though it is declared last, because declaration order plays no
	/// part in key roles, so each SharingDate string gives the user a separate item.
	/// </summary>
	[DynamoDBRangeKey]
	public string SharingDate;

}
