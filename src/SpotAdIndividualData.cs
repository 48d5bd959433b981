/*
 * Maps one row per UniqueId of the icp_spot_ad_individual_data DynamoDB table, holding two integer
 * attributes.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("icp_spot_ad_individual_data")]
public class SpotAdIndividualData
{
    [DynamoDBHashKey]

    public string UniqueId;

    [DynamoDBProperty]
    public int PopupViewedFromLC;

    [DynamoDBProperty]
    public int PopupViewedFromEpisode;
}
