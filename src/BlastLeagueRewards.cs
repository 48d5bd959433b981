using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("icp_blast_league_rewards")]
public class BlastLeagueRewards
{
    [DynamoDBHashKey]
    public string LeagueType;

    /// <summary>
    /// Range key pairs with LeagueType, one reward row per rank within each league, as the rewards are loaded.
    /// </summary>
    [DynamoDBRangeKey]
    public int Rank;

    [DynamoDBProperty]
    public string Rewards;
}
