using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

/// <summary>The level gift event and the level tournament, on the DynamoDB tables.</summary>
public class EventTests
{
	const string GiftTable = "icp_gift_tournament_details";
	const string LevelTournamentTable = "icp_level_tournament";

	static string ServerTime(TimeSpan fromNow)
	{
		return (DateTime.UtcNow + fromNow).ToString("yyyy-MM-dd HH':'mm':'ss");
	}

	/// <summary>The gift event row the live server holds: the wood box on the current level, the others on the next
	/// (the gold box must lie before the game's last level). A row without rewards leaves the game's default ones.</summary>
	static void PutGiftEvent(int id, TimeSpan endsIn, string rewards = "hammer_2;Rainbow_1,PlusOne_1;InfiniteLife_1,BombPlus_1")
	{
		Dictionary<string, AttributeValue> row = new Dictionary<string, AttributeValue> {
			{ "Id", new AttributeValue { N = id.ToString() } },
			{ "StartDate", new AttributeValue { S = ServerTime(TimeSpan.FromHours(-1)) } },
			{ "EndDate", new AttributeValue { S = ServerTime(endsIn) } },
			{ "Level_CapLimit_1", new AttributeValue { S = "0_1" } },
			{ "Level_CapLimit_2", new AttributeValue { S = "1_2" } },
			{ "Level_CapLimit_3", new AttributeValue { S = "1_2" } },
			{ "Duration", new AttributeValue { N = endsIn.TotalHours.ToString(System.Globalization.CultureInfo.InvariantCulture) } },
			{ "TotalUsers", new AttributeValue { N = "0" } },
			{ "UserLimit", new AttributeValue { N = "100" } } };
		if (rewards != null)
			row["Rewards"] = new AttributeValue { S = rewards };
		LocalTables.Put(GiftTable, row);
	}

	/// <summary>A level tournament row the live server holds, running since an hour.</summary>
	static void PutLevelTournament(int id, string type, TimeSpan endsIn)
	{
		LocalTables.Put(LevelTournamentTable, new Dictionary<string, AttributeValue> {
			{ "Id", new AttributeValue { N = id.ToString() } },
			{ "EventType", new AttributeValue { S = type } },
			{ "StartDate", new AttributeValue { S = ServerTime(TimeSpan.FromHours(-1)) } },
			{ "EndDate", new AttributeValue { S = ServerTime(endsIn) } },
			{ "Rewards", new AttributeValue { S = "Coin_100,InfiniteLife_1" } },
			{ "TotalUsers", new AttributeValue { N = "0" } },
			{ "UserLimit", new AttributeValue { N = "100" } } });
	}

	/// <summary>Boots a returning player at the given level and opens the map, which looks up the events.</summary>
	static void OpenMap(int lastUnlockedLevel, Action seed, string firstScreen = "EpisodeScreen", string dataPath = null, Action beforeScene = null)
	{
		Host.OpenMap(lastUnlockedLevel, seed, firstScreen, dataPath, beforeScene);
	}

	/// <summary>The level tournaments are for players past level 20: downloaded episodes made the game 40 levels long.</summary>
	static void FortyLevels()
	{
		PlayerPrefs.SetInt("TotalLevels", 40);
	}

	/// <summary>Plays the furthest level from the map, wins it and leaves its screens for the map.</summary>
	static void WinLevel()
	{
		Host.WinLevel();
		if (Host.TopName == "LeaderBoardScreen")
			Host.CloseLeaderBoard();
		Host.RunUntil(() => InputController.canInput, 10f);
		Host.Tap("LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next");
		// Back to the map, unless an event's popup opens over it first.
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" || Host.TopName.StartsWith("LevelGift"), 10f);
	}

	static int Counter(string table, string name)
	{
		AttributeValue value;
		return LocalTables.Items(table)[0].TryGetValue(name, out value) ? value.N.TryParseInt(0) : 0;
	}

	[Fact]
	public void AGiftEventIsGivenOnTheMapItsBoxOpenedByAWonLevelAndClosedAtItsEnd()
	{
		using (PhpServer server = new PhpServer())
		{
			// The map finds the running event: its start popup names the three box levels.
			OpenMap(16, () => PutGiftEvent(3, TimeSpan.FromHours(3)), "LevelGiftEventStart");
			LevelGiftEventController gift = LevelGiftEventController.Instance;
			Assert.Equal("16,17,17", gift.GiftEventLevels);
			Assert.InRange(LevelGiftEventTimerController.Instance.RemainingTime, 3 * 3600 - 30, 3 * 3600);
			Assert.Equal(1, Counter(GiftTable, "TotalUsers"));
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("LevelGiftEventStart/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			Assert.True(EpisodeScreenManager.instance._container_episodeLevel.Find("Level-16/giftbox").gameObject.activeSelf && !EpisodeScreenManager.instance._container_episodeLevel.Find("Level-15/giftbox").gameObject.activeSelf);

			// The boxes lie on their levels of the map: the first one's shows what it holds, and the
			// tap is counted on the server.
			Assert.Null(GameObject.Find("EpisodeScreen/EpisodeZoom/Container/Level-15/giftbox/Gift-15"));
			Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-16/giftbox/Gift-16");
			Host.RunUntil(() => Host.TopName == "LevelGiftEventScreen" && InputController.canInput, 5f);
			Assert.True(GameObject.Find("LevelGiftEventScreen/MainContent/Box-1/Giftbox").activeSelf);
			Assert.True(GameObject.Find("LevelGiftEventScreen/MainContent/Rewards/hammer").activeSelf);
			Host.RunRealTime(() => Counter(GiftTable, "ButtonClicks") == 1, 5f);
			Host.Tap("LevelGiftEventScreen/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

			// Winning the first box's level opens the wood box on the map: its two hammers are given.
			int hammers = UserProfile.instance.GetPowerCount(2);
			WinLevel();
			Host.RunUntil(() => Host.TopName == "LevelGiftEventWinner" && InputController.canInput, 5f);
			Assert.Equal(hammers + 2, UserProfile.instance.GetPowerCount(2));
			Assert.Equal("0,17,17", PlayerPrefs.GetString("GiftEventLevels", ""));
			Host.Tap("LevelGiftEventWinner/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

			// The player is away until the event is over: the next time the map shows, its
			// end popup clears it and the server counts one box opened.
			Player.Background((float)LevelGiftEventTimerController.Instance.RemainingTime + 1f);
			Host.RunUntil(() => gift.doShowCloseScreen, 5f);
			WinLevel();
			Host.RunUntil(() => Host.TopName == "LevelGiftEventClose", 5f);
			Assert.Equal(string.Empty, gift.GiftEventLevels);
			Host.RunRealTime(() => Counter(GiftTable, "Gifts_1_Completed") == 1, 5f);
		}
	}

	[Fact]
	public void AGiftEventWhoseRowNamesNoRewardsIsGivenWithTheDefaultOnesAndItsWoodBoxGivesABombPlus()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMap(16, () => PutGiftEvent(3, TimeSpan.FromHours(3), null), "LevelGiftEventStart");
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("LevelGiftEventStart/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

			// The default wood box holds one BombPlus, given when its level is won.
			int bombs = UserProfile.instance.GetPowerCount(8);
			WinLevel();
			Host.RunUntil(() => Host.TopName == "LevelGiftEventWinner" && InputController.canInput, 5f);
			Assert.Equal(bombs + 1, UserProfile.instance.GetPowerCount(8));
		}
	}

	[Fact]
	public void ALevelTournamentIsStartedFromItsPopupOnTheMapItsLevelsPlayedAndItsRewardsGivenWhenAllAreWon()
	{
		string folder = Host.NewDataFolder();
		using (PhpServer server = new PhpServer())
		{
			// The map finds the running tournament and shows its start popup: five levels of the first slot, its rewards,
			// its timer running to the row's end; the server counts the player in.
			OpenMap(21, () => {
				PutLevelTournament(5, "Level_5", TimeSpan.FromHours(3));
				PlayerPrefs.SetInt("Power_7_Status", 1);
				UserProfile.instance.SetPowerCount(7, 1);
			}, "LevelTournament_5_Start", folder, FortyLevels);
			LevelTournamentManager tournament = LevelTournamentManager.Instance;
			Assert.True(tournament.IsTournamentActivated);
			Assert.Equal(TournamentTypes.Level_5, tournament.CurrentTournamentDetails.tournamentType);
			Assert.Equal(5, tournament.CurrentTournamentDetails.totalLevels);
			Assert.Equal("1_1", tournament.CurrentTournamentDetails.levelSlot);
			Assert.Equal(new[] { GameRewardType.Coin, GameRewardType.InfiniteLife }, tournament.CurrentTournamentDetails.rewards.Select(r => r.Id));
			Assert.InRange(LevelTournamentTimer.Instance.RemainingTime, 3 * 3600 - 30, 3 * 3600);
			Assert.Contains(TournamentTypes.Level_5, TournamentManager.Instance.CurrentActiveTournaments);
			Host.RunRealTime(() => Counter(LevelTournamentTable, "TotalUsers") == 1, 5f);

			// Its start popup showed over the map; OK starts its five levels on their own map.
			Host.Tap("LevelTournament_5_Start/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			Assert.True(TournamentManager.Instance.IsTournamentLevelRunning);
			Assert.Equal("Level_5", UserProfile.instance.GetCurrentRunningSpecialTheme());
			Assert.Equal(5, UserProfile.TotalThemeLevles);
			Assert.Equal(1, UserProfile.Theme_LastUnlokedLevel);

			// Its levels are played from the map through its own pre-level screen, each from the game's level
			// of its slot; a win opens the next, whose screen the level-complete screen's Next opens.
			int coins = UserProfile.CurrencyBalance;
			Host.Tap("EpisodeScreen/btn-play");
			for (int level = 1; level <= 5; level++)
			{
				Host.RunUntil(() => Host.TopName == "LevelTournament_5_Boost" && InputController.canInput, 5f);
				Assert.Equal(level, UserProfile.CurrentLevel);
				// The first level is played with a booster picked on it, taken from stock.
				if (level == 1)
				{
					Host.Tap("LevelTournament_5_Boost/MainContent/powerContainer/power-7");
					Host.RunUntil(() => InputController.canInput, 5f);
				}
				Host.Tap("LevelTournament_5_Boost/MainContent/btn-play");
				Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone, 10f);
				Assert.Equal(level == 1, GameProcess.instance.powerDetails.Exists(p => p.power_id == 7));
				Assert.Equal(0, UserProfile.instance.GetPowerCount(7));
				// The first slot in turn over the game's first levels (their moves: 20, 25, 25, 30, 20).
				Assert.Equal(new[] { 20, 25, 25, 30, 20 }[level - 1], GamePlayUI.instance.moveCount);
				// The slot's first level (EasyMedium) is played on the board's usual look, its Hard fifth on the hard look.
				UnityEngine.UI.Image corner = GameObject.Find("GamePlay/Power-Panel-Bottom").GetComponent<UnityEngine.UI.Image>();
				if (level == 1 || level == 5)
					Host.RunUntil(() => corner.sprite != null && corner.sprite.name == (level == 5 ? "power_corner_hard" : "power_corner"), 3f);
				GamePlay gp = GamePlay.instance;
				gp.AddScore(gp.starScores.Max(), Vector3.zero);
				gp.gameComplete = true;
				gp.sugerCrushComplete = true;
				Host.RunUntil(() => Host.TopName == "LevelComplete" && InputController.canInput, 10f);
				Assert.Equal(Math.Min(level + 1, 5), UserProfile.Theme_LastUnlokedLevel);
				Assert.Equal(0, Counter(LevelTournamentTable, "Total_Completed"));
				Host.Tap("LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next");
			}

			// All five won: the completion popup over the map gives its rewards, stops the tournament and
			// the server counts one more player through.
			Host.RunUntil(() => Host.TopName == "LevelTournament_Complete", 10f);
			Assert.Equal(coins + 100, UserProfile.CurrencyBalance);
			Assert.True(LifeController.instance.CheckForInfiniteEnergyTimer() > 0f);
			Assert.False(tournament.IsTournamentActivated);
			Assert.False(TournamentManager.Instance.IsTournamentLevelRunning);
			Host.RunRealTime(() => Counter(LevelTournamentTable, "Total_Completed") == 1, 5f);
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("LevelTournament_Complete/MainContent/Bottom-Panel/btn-ok");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			// Back on the game's own map, whose progress the tournament left as it was.
			Assert.Equal(string.Empty, UserProfile.instance.GetCurrentRunningSpecialTheme());
			Assert.Equal(21, UserProfile.LastUnlokedLevel);
			Assert.False(PlayerPrefs.HasKey("LevelTournamentDetails"));
		}
		using (PhpServer server = new PhpServer())
		{
			// Won with hours left: a repeat round starts in an hour. After a restart meanwhile its button
			// is on the map and opens the rematch, the round's rewards and the time to it; the rematch
			// closes as the round starts with its popup.
			OpenMap(21, null, "StartupScreen", folder);
			Host.Tap("StartupScreen/Content/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			LevelTournamentManager tournament = LevelTournamentManager.Instance;
			Host.Tap("EpisodeScreen/left-side-panel/btn-5LevelTournament");
			Host.RunUntil(() => Host.TopName == "LevelTournament_5_Rematch" && InputController.canInput, 5f);
			Assert.Equal("100", GameObject.Find("LevelTournament_5_Rematch/MainContent/Rewards/Coin/Image/Text").GetComponent<UnityEngine.UI.Text>().text);
			UnityEngine.UI.Text timer = GameObject.Find("LevelTournament_5_Rematch/MainContent/txt-timer").GetComponent<UnityEngine.UI.Text>();
			Host.RunUntil(() => timer.text != "00:00:00", 2f);
			Assert.StartsWith("00:5", timer.text);
			Player.Background((float)LevelTournamentTimer_Repeat.Instance.RemainingTime_Repeat + 1f);
			Host.RunUntil(() => Host.TopName == "LevelTournament_5_Start", 5f);
			Assert.True(tournament.IsTournamentActivated);
			Assert.False(StackManager.instance.IsInStack(GameObject.Find("LevelTournament_5_Rematch")));
		}
	}

	/// <summary>Lets the map's table lookups answer.</summary>
	static void SettleMap()
	{
		float until = Time.time + 2f;
		Host.RunRealTime(() => Time.time > until, 5f);
	}

	[Fact]
	public void NoGiftEventIsGivenBelowItsMinimumLevelNorWithUnderTwoHoursLeft()
	{
		using (PhpServer server = new PhpServer())
		{
			// At the shipped minimum (level 15) a player there is given nothing.
			OpenMap(15, () => PutGiftEvent(3, TimeSpan.FromHours(3)));
			SettleMap();
			Assert.Equal(string.Empty, LevelGiftEventController.Instance.GiftEventLevels);
			Assert.Equal(0, Counter(GiftTable, "TotalUsers"));
		}
		using (PhpServer server = new PhpServer())
		{
			// An event ending within two hours is not started, and nothing of it is stored.
			OpenMap(16, () => PutGiftEvent(4, TimeSpan.FromHours(1.5)));
			SettleMap();
			Assert.Equal(string.Empty, PlayerPrefs.GetString("GiftEventLevels", ""));
			Assert.False(LevelGiftEventController.Instance.doShowStartScreen);
			Assert.Equal(0, Counter(GiftTable, "TotalUsers"));
		}
	}

	[Fact]
	public void NoLevelTournamentStartsBelowItsMinimumLevelWhenTwoOverlapOrWithinTwoHoursOfItsEnd()
	{
		using (PhpServer server = new PhpServer())
		{
			// At the shipped minimum (level 20) a player there is given nothing.
			OpenMap(20, () => PutLevelTournament(5, "Level_5", TimeSpan.FromHours(3)), "EpisodeScreen", null, FortyLevels);
			SettleMap();
			Assert.False(LevelTournamentManager.Instance.IsTournamentActivated);
			Assert.Equal(0, Counter(LevelTournamentTable, "TotalUsers"));
		}
		using (PhpServer server = new PhpServer())
		{
			// Two tournaments running at once: neither is started.
			OpenMap(21, () => {
				PutLevelTournament(5, "Level_5", TimeSpan.FromHours(3));
				PutLevelTournament(6, "Level_10", TimeSpan.FromHours(4));
			}, "EpisodeScreen", null, FortyLevels);
			SettleMap();
			Assert.False(LevelTournamentManager.Instance.IsTournamentActivated);
			Assert.False(PlayerPrefs.HasKey("LevelTournamentDetails"));
		}
		using (PhpServer server = new PhpServer())
		{
			// One ending within two hours: not started, nothing counted.
			OpenMap(21, () => PutLevelTournament(7, "Level_10", TimeSpan.FromHours(1.5)), "EpisodeScreen", null, FortyLevels);
			SettleMap();
			Assert.False(LevelTournamentManager.Instance.IsTournamentActivated);
			Assert.Equal(0, Counter(LevelTournamentTable, "TotalUsers"));
		}
	}

	[Fact]
	public void AGiftEventAndABoxReachedBeforeARestartAreThereAfterIt()
	{
		string folder = Host.NewDataFolder();
		using (PhpServer server = new PhpServer())
		{
			OpenMap(16, () => PutGiftEvent(3, TimeSpan.FromHours(3)), "LevelGiftEventStart", folder);
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("LevelGiftEventStart/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			// The wood box's level is won, and the game closed before the map shows again.
			UserProfile.SetLastUnlokedLevel(17);
		}
		using (PhpServer server = new PhpServer())
		{
			// No event row any more: what the player holds is restored, its timer goes on and
			// the reached box opens on the map.
			int hammers = 0;
			OpenMap(17, () => hammers = UserProfile.instance.GetPowerCount(2), "LevelGiftEventWinner", folder);
			Assert.InRange(LevelGiftEventTimerController.Instance.RemainingTime, 3 * 3600 - 60, 3 * 3600);
			Assert.Equal(hammers + 2, UserProfile.instance.GetPowerCount(2));
			Assert.Equal("0,17,17", LevelGiftEventController.Instance.GiftEventLevels);
			// The boxes still to open lie on the map again.
			Assert.NotNull(GameObject.Find("EpisodeScreen/EpisodeZoom/Container/Level-17/giftbox/Gift-17"));
		}
	}

	[Fact]
	public void ALevelTournamentStartedBeforeARestartRunsOnAfterItWithoutItsStartPopupItsButtonLeadsBackAndItClosesAtItsEnd()
	{
		string folder = Host.NewDataFolder();
		using (PhpServer server = new PhpServer())
		{
			OpenMap(21, () => PutLevelTournament(5, "Level_10", TimeSpan.FromHours(3)), "LevelTournament_10_Start", folder, FortyLevels);
			Host.Tap("LevelTournament_10_Start/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
		}
		using (PhpServer server = new PhpServer())
		{
			// The row is still on the server; the player's own tournament is restored from what
			// was saved, its timer going on; it is not joined again nor its start popup shown again.
			// (This second launch of a player past level 15 opens with the startup offer: closed.)
			OpenMap(21, () => PutLevelTournament(5, "Level_10", TimeSpan.FromHours(3)), "StartupScreen", folder);
			Host.Tap("StartupScreen/Content/btn-close");
			SettleMap();
			LevelTournamentManager tournament = LevelTournamentManager.Instance;
			Assert.True(tournament.IsTournamentActivated);
			Assert.Equal(TournamentTypes.Level_10, tournament.CurrentTournamentDetails.tournamentType);
			Assert.InRange(LevelTournamentTimer.Instance.RemainingTime, 3 * 3600 - 60, 3 * 3600);
			Assert.Equal("EpisodeScreen", Host.TopName);
			Assert.Equal(0, Counter(LevelTournamentTable, "TotalUsers"));

			// Its button on the map takes the player back into its levels.
			Host.Tap("EpisodeScreen/left-side-panel/btn-10LevelTournament");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			Assert.Equal("Level_10", UserProfile.instance.GetCurrentRunningSpecialTheme());
			Host.RunRealTime(() => Counter(LevelTournamentTable, "TournamentButtonClick") == 1, 5f);

			// The player is away until it is over: its end popup shows over its map, and
			// closing it stops the tournament.
			Player.Background((float)LevelTournamentTimer.Instance.RemainingTime + 1f);
			Host.RunUntil(() => Host.TopName == "LevelTournament_Closed" && InputController.canInput, 5f);
			Host.Tap("LevelTournament_Closed/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && GameObject.Find("LevelTournament_Closed") == null, 5f);
			Assert.False(tournament.IsTournamentActivated);
			Assert.Equal(string.Empty, TournamentManager.Instance.RunningTournamentName);
			Assert.False(PlayerPrefs.HasKey("LevelTournamentDetails"));
		}
	}
}
