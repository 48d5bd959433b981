/*
 * Maps per-user, per-game click and status values for cross-platform banners in
 * icp_crossplatform_banner_data, all stored as integers.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_crossplatform_banner_data")]
public class CrossPlatformBannersData
{
	[DynamoDBHashKey]
	public string Unique_Id;

	/// <summary>
	/// This is the sort key, so one user gets a separate item for each GameTitle.
	/// </summary>
	[DynamoDBRangeKey]
	public string GameTitle;

	[DynamoDBProperty]
	public int Banner1;

	[DynamoDBProperty]
	public int Banner2;

	[DynamoDBProperty]
	public int Banner3;

	[DynamoDBProperty]
	public int Banner4;

	[DynamoDBProperty]
	public int EpisodeClick;

	[DynamoDBProperty]
	public int LifeScreen;

	[DynamoDBProperty]
	public int LevelCompleteClick;

	[DynamoDBProperty]
	public int ClickDownload;

	/// <summary>
	/// DownloadStatus, IsPaying and FacebookLogin are ints, not booleans, so any integer written is
	/// kept as given.
	/// </summary>
	[DynamoDBProperty]
	public int DownloadStatus;

	[DynamoDBProperty]
	public int IsPaying;

	[DynamoDBProperty]
	public int FacebookLogin;
}
