using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

/// <summary>Level packs past the shipped levels: the episode-update row, the pack in the S3 folder.</summary>
public class LevelPackTests
{
	/// <summary>The S3 stand-in's folder: the bucket icp-episode-2-xmls holds Episode-2.xml and Level-21.xml ... Level-40.xml.</summary>
	static readonly string S3Folder = Path.Combine(AppContext.BaseDirectory, "S3");

	/// <summary>The episode-update row of this app version: how many levels the game has.</summary>
	static void PutEpisodeUpdate(int totalLevels)
	{
		LocalTables.Put("icecreame_paradise_episodeupdate", new Dictionary<string, AttributeValue> {
			{ "AppVersion", new AttributeValue { S = UserProfile.GameVersion } },
			{ "Platform", new AttributeValue { S = "Google" } },
			{ "TotalLevels", new AttributeValue { N = totalLevels.ToString() } } });
	}

	/// <summary>A row for a version with no new levels, or a pack that isn't in the S3 folder.</summary>
	[Theory]
	[InlineData(20, true)]
	[InlineData(40, false)]
	public void NoNewLevelsOrNoPackLeaveTheMapAsItIs(int totalLevels, bool packGiven)
	{
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", packGiven ? S3Folder : Host.NewDataFolder());
		try
		{
			using (PhpServer server = new PhpServer())
			{
				int shipped = 0;
				Host.OpenMap(20, () => { shipped = UserProfile.TotalLevels; PutEpisodeUpdate(totalLevels); });
				// The map has read the row; the pack, if any, would come in the next frames.
				Host.RunRealTime(() => PlayerPrefs.HasKey("LevelUpdateForVersion_" + UserProfile.GameVersion), 5f);
				Player.Step(1f);
				Assert.Equal(shipped, UserProfile.TotalLevels);
				Assert.Equal(1, UserProfile.instance.InGameEpisodes);
				Assert.Empty(UpdateManager.instance.EpisodeDetails);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
		}
	}
}
