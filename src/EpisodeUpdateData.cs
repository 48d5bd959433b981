/*
 * Maps icecreame_paradise_episodeupdate, giving a level total for each app version and platform
 * pair.
 */
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;
using Firebase;
using Firebase.Analytics;

[DynamoDBTable("icecreame_paradise_episodeupdate")]
public class EpisodeUpdateData
{
	[DynamoDBHashKey]
	public string AppVersion;

	/// <summary>
	/// Each platform is a separate item under the same AppVersion partition key.
	/// </summary>
	[DynamoDBRangeKey]
	public string Platform;

	[DynamoDBProperty]
	public int TotalLevels;
}
