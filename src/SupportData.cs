/*
 * Maps support requests in icecreame_paradise_supportdata. Every member is a string auto-property,
 * including counts such as gold and the last unlocked level, so those values are stored as
 * DynamoDB strings and compare as text, where "9" sorts after "10".
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icecreame_paradise_supportdata")]
public class SupportData
{
    /// <summary>
    /// RegisterDate is the partition key and Unique_Id the sort key, so all users with the same
    /// register date share one partition key and a user's item is reached through the date first.
    /// </summary>
    [DynamoDBHashKey]
    public string RegisterDate { get; set; }

    [DynamoDBRangeKey]
    public string Unique_Id {get;set;}

    [DynamoDBProperty]
    public string Email { get; set; }

    [DynamoDBProperty]
    public string AppVersion { get; set; }
    
    [DynamoDBProperty]
    public string OS { get; set; }

    [DynamoDBProperty]
    public string Platform { get; set; }

    [DynamoDBProperty]
    public string Model { get; set; }

    [DynamoDBProperty]
    public string IsPaying { get; set; }

    [DynamoDBProperty]
    public string Comment { get; set; }

    [DynamoDBProperty]
    public string AppsflyerId { get; set; }

    [DynamoDBProperty]
    public string FacebookId { get; set; }

    [DynamoDBProperty]
    public string LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public string Gold { get; set; }

    [DynamoDBProperty]
    public string PurchasedGold { get; set; }

    [DynamoDBProperty]
    public string SpentGold { get; set; }

    [DynamoDBProperty]
    public string FreeGold { get; set; }

    [DynamoDBProperty]
    public string UserName { get; set; }

    [DynamoDBProperty]
    public string GAID { get; set; }

    [DynamoDBProperty]
    public string IDFA { get; set; }

    [DynamoDBProperty]
    public string QueryType { get; set; }

}
