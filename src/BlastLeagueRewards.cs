using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("icp_blast_league_rewards")]
public class BlastLeagueRewards
{
    /// <summary>
    /// Hash key only, so a league type holds a single rank and reward row.
    /// </summary>
    [DynamoDBHashKey]
    public string LeagueType;

    [DynamoDBProperty]
    public int Rank;

    [DynamoDBProperty]
    public string Rewards;
}
