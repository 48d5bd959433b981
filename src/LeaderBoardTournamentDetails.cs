/*
 * Maps icp_tournaments, where each item is a tournament identified by Id together with
 * TournamentName. It carries the same schedule, score, user and exclude-version fields as
 * BlastTournamentDetails, plus user counts for five leagues.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_tournaments")]
public class LeaderBoardTournamentDetails
{
    [DynamoDBHashKey]
    public string Id;

    /// <summary>
    /// This is the sort key, so several names can share one Id, and both values are needed to load
    /// a single item.
    /// </summary>
    [DynamoDBRangeKey]
    public string TournamentName;

    [DynamoDBProperty]
    public string StartDate;

    [DynamoDBProperty]
    public string EndDate;

    [DynamoDBProperty]
    public string Duration;

    [DynamoDBProperty]
    public int MinimumScore;

    [DynamoDBProperty]
    public string UpgradeValue;

    [DynamoDBProperty]
    public string DegradeValue;

    [DynamoDBProperty]
    public int UserCount;

    [DynamoDBProperty]
    public int UserLimit;

    [DynamoDBProperty]
    public string GoogleExcludeVersions;

    [DynamoDBProperty]
    public string IosExcludeVersions;

    [DynamoDBProperty]
    public string AmazonExcludeVersions;

    [DynamoDBProperty]
    public string SamsungExcludeVersions;

    /// <summary>
    /// There are five separate integers, one per league, so adding a league means adding another
    /// property here.
    /// </summary>
    [DynamoDBProperty]
    public int League1UserCount;

    [DynamoDBProperty]
    public int League2UserCount;

    [DynamoDBProperty]
    public int League3UserCount;

    [DynamoDBProperty]
    public int League4UserCount;

    [DynamoDBProperty]
    public int League5UserCount;

    /// <summary>
    /// The DynamoDB context uses this parameterless constructor for loaded items, and a new object
    /// starts with empty exclude-version strings instead of null.
    /// </summary>
    public LeaderBoardTournamentDetails(){
        GoogleExcludeVersions = string.Empty;
		IosExcludeVersions = string.Empty;
		AmazonExcludeVersions = string.Empty;
		SamsungExcludeVersions = string.Empty;
    }
}
