/*
 * Maps icp_level_conditions_data, holding affected and non-affected user counts for each condition
 * title, which is the only key.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_level_conditions_data")]
public class LevelLoadConditionDetails
{
	[DynamoDBHashKey]
	public string ConditionTitle;

	[DynamoDBProperty]
	public int AffectedUsers;

	[DynamoDBProperty]
	public int NonAffectedUsers;
}
