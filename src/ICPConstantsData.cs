/*
 * Maps icp_constants_data as a name and value store in which every value is a string, whatever it
 * represents.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_constants_data")]
public class ICPConstantsData
{
    [DynamoDBHashKey]
    public string ConstantName;

    [DynamoDBProperty]
    public string Value;
}
