/*
 * Maps one row of the icp_blast_tournamentslot DynamoDB table for the SDK's object persistence
 * model.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("icp_blast_tournamentslot")]
public class BlastTournamentSlotDetails
{
    /// <summary>
    /// This is the sole key, so there is at most one row per Unique_Id, and Tournament_Id is stored
    /// only as an attribute.
    /// </summary>
    [DynamoDBHashKey]
    public string Unique_Id;

    [DynamoDBProperty]
    public string Tournament_Id;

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
