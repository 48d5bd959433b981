/*
 * Maps an offer record in icp_conditional_offers_data, keyed by user id and offer date, with
 * purchase figures and the condition, version and platform that applied.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_conditional_offers_data")]
public class ConditionalOfferData
{
    [DynamoDBHashKey]
    public string UniqueId;

    /// <summary>
    /// This is the sort key, so one user can hold several items, one per distinct OfferDate string,
    /// and the same UniqueId and OfferDate address the same item.
    /// </summary>
    [DynamoDBRangeKey]
    public string OfferDate;

    [DynamoDBProperty]
    public int Offer_Id;

    /// <summary>
    /// Max_IAP and TransactionsPercentage are float, so they are kept with single-precision
    /// accuracy.
    /// </summary>
    [DynamoDBProperty]
    public float Max_IAP;

    [DynamoDBProperty]
    public int TotalPurchases ;

    [DynamoDBProperty]
    public float TransactionsPercentage ;

    [DynamoDBProperty]
    public int TransactionsToCheck ;

    [DynamoDBProperty]
    public string MaxIAPInLastTransactions ;

    [DynamoDBProperty]
    public string Condition_Id ;

    [DynamoDBProperty]
    public string AppVersion ;

    [DynamoDBProperty]
    public string Platform ;

    [DynamoDBProperty]
    public string OfferGiven ;

    [DynamoDBProperty]
    public int OfferByModule;
}
