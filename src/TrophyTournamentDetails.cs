/*
 * Maps icp_trophy_tournament with one item per integer Id, holding a user total, schedule and
 * reward strings, per-platform exclude versions and a level count.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_trophy_tournament")]
public class TrophyTournamentDetails {
    
	[DynamoDBHashKey]
	public int Id;

	[DynamoDBProperty]
	public int TotalUsers;

	[DynamoDBProperty]
	public string StartDate;

	[DynamoDBProperty]
	public string EndDate;

	[DynamoDBProperty]
	public string Rewards;

	[DynamoDBProperty]
	public string GoogleExcludeVersions;

	[DynamoDBProperty]
	public string IosExcludeVersions;

	[DynamoDBProperty]
	public string AmazonExcludeVersions;

	[DynamoDBProperty]
	public string SamsungExcludeVersions; 

	[DynamoDBProperty]
	public int UptoLevels;
    
    /// <summary>
    /// A new object starts with empty exclude-version strings instead of null, while UptoLevels and
    /// TotalUsers stay 0.
    /// </summary>
    public TrophyTournamentDetails(){
        GoogleExcludeVersions = string.Empty;
		IosExcludeVersions = string.Empty;
		AmazonExcludeVersions = string.Empty;
		SamsungExcludeVersions = string.Empty;
    }

}
