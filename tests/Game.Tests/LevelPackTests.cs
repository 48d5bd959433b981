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

	[Fact]
	public void APackInTheS3FolderIsEpisode2OnTheMapAndItsLevelsArePlayedFromItsFiles()
	{
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", S3Folder);
		try
		{
			using (PhpServer server = new PhpServer())
			{
				// The map reads the row and fetches the pack after the 20 shipped levels: levels 21 to 40.
				Host.OpenMap(20, () => PutEpisodeUpdate(40));
				Host.RunRealTime(() => UserProfile.TotalLevels == 40, 10f);
				Assert.Equal(2, UserProfile.instance.InGameEpisodes);
				Assert.Equal("Frosty Hills", UpdateManager.instance.EpisodeDetails.Single(o => o.EpisodeNumber == 2).EpisodeName);

				// The last shipped level won, the pack's first is next, read from its downloaded file.
				Host.WinLevel();
				if (Host.TopName == "LeaderBoardScreen")
					Host.CloseLeaderBoard();
				Host.RunUntil(() => InputController.canInput, 5f);
				Host.Tap("LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next");
				Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
				Assert.Equal(21, UserProfile.LastUnlokedLevel);
				Host.Tap("EpisodeScreen/btn-play");
				Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
				Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
				Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone, 10f);
				Assert.Equal(21, UserProfile.CurrentLevel);
				Assert.Equal(16, GamePlayUI.instance.totalMoves);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
		}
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

	[Fact]
	public void AReturningPlayerOnAPackLevelBootsWithNothingThrownAndPlaysIt()
	{
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", S3Folder);
		List<string> thrown = new List<string>();
		Action<LogType, string> watch = (type, text) => { if (type == LogType.Exception) thrown.Add(text); };
		try
		{
			using (PhpServer server = new PhpServer())
			{
				// The player's first session fetches the pack and leaves on level 21's pre-level screen.
				string data = Host.NewDataFolder();
				Host.OpenMap(20, () => PutEpisodeUpdate(40), dataPath: data);
				Host.RunRealTime(() => UserProfile.TotalLevels == 40, 10f);
				UserProfile.SetLastUnlokedLevel(21);
				Host.Tap("EpisodeScreen/btn-play");
				Host.RunUntil(() => Host.TopName == "BoostScreen", 5f);

				// The next start reads that level at boot; the second session opens under the startup offer.
				Host.OpenMap(21, () => Assert.Empty(thrown), "StartupScreen", data, () => { PutEpisodeUpdate(40); Debug.Logged += watch; });
				Host.Tap("StartupScreen/Content/btn-close");
				Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
				Host.Tap("EpisodeScreen/btn-play");
				Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
				Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
				Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone, 10f);
				Assert.Equal(16, GamePlayUI.instance.totalMoves);
			}
		}
		finally
		{
			Debug.Logged -= watch;
			Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
		}
	}
}
