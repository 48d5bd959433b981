/*
 * Maps one row of the icp_tournamentslot DynamoDB table, which adds TournamentName to the slot
 * fields used by the Blast and Star slot tables.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("icp_tournamentslot")]
public class LeaderBoardTournamentSlotDetails
{
    [DynamoDBHashKey]
    public string Unique_Id;

    /// <summary>
    /// Together with Unique_Id this forms a composite key, so there is one row per pair.
    /// </summary>
    [DynamoDBRangeKey]
    public string Tournament_Id;

    [DynamoDBProperty]
    public string TournamentName;

    [DynamoDBProperty]
    public string UserName;

    [DynamoDBProperty]
    public string StartTime;

    [DynamoDBProperty]
    public string EndTime;

    [DynamoDBProperty]
    public string SlotTime;

    [DynamoDBProperty]
    public string League;

    [DynamoDBProperty]
    public int isClaim;

    [DynamoDBProperty]
    public int SlotNo;

    [DynamoDBProperty]
    public int Score;
}
