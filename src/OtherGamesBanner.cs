using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// Maps one row of the other_game_banner DynamoDB table, keyed by GameName.
/// </summary>
[DynamoDBTable("other_game_banner")]
public class OtherGamesBanner
{
	[DynamoDBHashKey]
	public string GameName;

	[DynamoDBProperty]
	public string PackageName;

	[DynamoDBProperty]
	public string IosAppId;

	[DynamoDBProperty]
	public string IconName;

	[DynamoDBProperty]
	public string BannerName;

	/// <summary>
	/// Stored as a string rather than a number.
	/// </summary>
	[DynamoDBProperty]
	public string OtherGamePriority;

	[DynamoDBProperty]
	public int ID;
}
