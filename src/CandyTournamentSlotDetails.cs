/*
 * Maps one row of icp_seasontournament_slots, whose composite key pairs Unique_Id as hash key with
 * Tournament_Id as range key, so a single Unique_Id can hold one row per tournament.
 */
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("icp_seasontournament_slots")]
public class CandyTournamentSlotDetails {

    [DynamoDBHashKey]
    public string Unique_Id;

    [DynamoDBRangeKey]
    public string Tournament_Id;

    [DynamoDBProperty]
    public string UserName;

    [DynamoDBProperty]
    public string StartTime;
    
    [DynamoDBProperty]
    public string EndTime;

    [DynamoDBProperty]
    public int Score;

    [DynamoDBProperty]
    public int isClaim;

    [DynamoDBProperty]
    public int SlotNo;
    
}
