/*
 * Maps icp_facebook_campaign_data, holding three strings under a user id that is the only key.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icp_facebook_campaign_data")]
public class FacebookCampaignData
{
	[DynamoDBHashKey]
	public string UniqueId;

	[DynamoDBProperty]
    public string Ref;

	[DynamoDBProperty]
    public string TargetUrl;

	[DynamoDBProperty]
    public string Url;
}
