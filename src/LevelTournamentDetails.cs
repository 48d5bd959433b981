/*
 * Maps icp_level_tournament with one item per integer Id. Each item holds a user total and limit,
 * an event type, schedule strings, a rewards string and per-platform exclude-version strings.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_level_tournament")]
public class LevelTournamentDetails {
    
	/// <summary>
	/// Id is an int, so the key is stored as a DynamoDB number and lookups must pass a number, not
	/// a string.
	/// </summary>
	[DynamoDBHashKey]
	public int Id;

	[DynamoDBProperty]
	public int TotalUsers;

	[DynamoDBProperty]
	public int UserLimit;

	[DynamoDBProperty]
	public string EventType;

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

    /// <summary>
    /// A new object starts with empty strings for the four exclude-version fields instead of null.
    /// </summary>
    public LevelTournamentDetails(){
        GoogleExcludeVersions = string.Empty;
		IosExcludeVersions = string.Empty;
		AmazonExcludeVersions = string.Empty;
		SamsungExcludeVersions = string.Empty;
    }
}
