/*
 * Maps one row of the icp_gift_tournament_details DynamoDB table, keyed by an integer Id, through
 * the SDK's object persistence model.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("icp_gift_tournament_details")]
public class EpisodeLevelEventDetails
{
    [DynamoDBHashKey]
    public int Id;

    [DynamoDBProperty]
    public int UserLimit;

    [DynamoDBProperty]
    public int TotalUsers;

    /// <summary>
    /// Held as a string, so the mapping applies no date parsing or format.
    /// </summary>
    [DynamoDBProperty]
    public string StartDate;

    [DynamoDBProperty]
    public string EndDate;

    [DynamoDBProperty]
    public string Level_CapLimit_1;

    [DynamoDBProperty]
    public string Level_CapLimit_2;

    [DynamoDBProperty]
    public string Level_CapLimit_3;

    [DynamoDBProperty]
    public string Rewards;

    [DynamoDBProperty]
    public int Gifts_3_Completed;

    [DynamoDBProperty]
    public int Gifts_2_Completed;

    [DynamoDBProperty]
    public int Gifts_1_Completed;

    [DynamoDBProperty]
    public float Duration;

    /// <summary>
    /// Four per-store exclusion lists, each held as a single string attribute, and the mapping
    /// imposes no format on their contents.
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
