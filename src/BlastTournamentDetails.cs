/*
 * Maps one tournament in icp_blast_tournament, where the table has no sort key and Id alone
 * selects the item. Dates, duration and the upgrade and degrade values are stored as strings, not
 * as dates or numbers.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_blast_tournament")]
public class BlastTournamentDetails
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
    /// The four per-platform exclude-version values are plain strings, and this class does not fix
    /// their format.
    /// </summary>
    [DynamoDBProperty]
    public string GoogleExcludeVersions;

    [DynamoDBProperty]
    public string IosExcludeVersions;

    [DynamoDBProperty]
    public string AmazonExcludeVersions;

    [DynamoDBProperty]
    public string SamsungExcludeVersions; 

    /// <summary>
    /// The DynamoDB context uses this parameterless constructor to build loaded objects, and a new
    /// object starts with empty exclude strings rather than null.
    /// </summary>
    public BlastTournamentDetails(){
        GoogleExcludeVersions = string.Empty;
		IosExcludeVersions = string.Empty;
		AmazonExcludeVersions = string.Empty;
		SamsungExcludeVersions = string.Empty;
    }
}
