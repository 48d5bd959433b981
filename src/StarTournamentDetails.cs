/*
 * Maps icp_star_l_tournament with Id as the only key. Its fields mirror BlastTournamentDetails,
 * with dates, duration and the upgrade and degrade values held as strings.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_star_l_tournament")]
public class StarTournamentDetails
{

    [DynamoDBHashKey]
    public string Id;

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


    /// <summary>
    /// No constructor sets these, so unlike in BlastTournamentDetails they start as null on a new
    /// object.
    /// </summary>
    [DynamoDBProperty]
    public string GoogleExcludeVersions;

    [DynamoDBProperty]
    public string IosExcludeVersions;

    [DynamoDBProperty]
    public string AmazonExcludeVersions;

    [DynamoDBProperty]
    public string SamsungExcludeVersions;
}
