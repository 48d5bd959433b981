/*
 * Maps one row of the DynamoDB table icp_seasontournaments, keyed by Tournament_Id alone. It holds
 * the tournament's start and end dates, SloatStartTime and Duration, user and slot limits, the
 * current UserCount and five reward entries.
 */
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("icp_seasontournaments")]
public class CandyTournamentDetails {

    [DynamoDBHashKey]
    public string Tournament_Id;

    [DynamoDBProperty]
    public string StartDate;
    
    [DynamoDBProperty]
    public string EndDate;

    [DynamoDBProperty]
    public string SloatStartTime;

    /// <summary>
    /// Dates, times and Duration are stored as plain strings, so any code that reads them does its
    /// own parsing.
    /// </summary>
    [DynamoDBProperty]
    public string Duration;

    [DynamoDBProperty]
    public int UserCount;

    [DynamoDBProperty]
    public int UserLimit;

    [DynamoDBProperty]
    public int SloatLimit;

    [DynamoDBProperty]
    public string Reward_1;

    [DynamoDBProperty]
    public string Reward_2;

    [DynamoDBProperty]
    public string Reward_3;

    [DynamoDBProperty]
    public string Reward_4;

    [DynamoDBProperty]
    public string Reward_5;

}
