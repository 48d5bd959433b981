/*
 * Maps reward rows from the icp_Star_league_rewards DynamoDB table, keyed by LeagueType and Rank.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("icp_Star_league_rewards")]
public class StarLeagueRewards
{
    [DynamoDBHashKey]

    public string LeagueType;

    [DynamoDBRangeKey]

    public int Rank;

    [DynamoDBProperty]
    public string Rewards;
}
