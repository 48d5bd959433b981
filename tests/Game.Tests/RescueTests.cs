/*
 * Each test plays a level until its moves run out and then works the rescue screen that opens. The
 * rescue can be bought with coins, earned with a video or won on the spin wheel. It can also be
 * minimised, explained, or closed to lose the level. StartLevel opens the furthest unlocked level
 * with a set coin balance, and RunOutOfMoves forces the end by zeroing the moves and setting
 * gameOver, then waits for the rescue. Other test classes reuse these helpers and
 * PlayFiveLevelTournament. The tournament tests seed PhpServer's tables before the scene loads,
 * and their pre-level screens follow the "LevelTournament_<levels>_" naming.
 */
using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rescue offered when a level's moves run out: coins, a video, the spin wheel.</summary>
public class RescueTests
{
	/// <summary>Plays the furthest level with the given coins, up to its board.</summary>
	internal static void StartLevel(int coins, int lastUnlockedLevel = 2, Action seed = null, Action beforeScene = null)
	{
		Host.OpenMap(lastUnlockedLevel, seed, beforeScene: beforeScene);
		// The coins are reset after the map opens.
		UserProfile.ResetCurrency(coins, false);
		Host.Tap("EpisodeScreen/btn-play");
		// The pre-level screen is either BoostScreen or an event's own screen whose name ends in
		// "Boost", and the tap below picks whichever play button belongs to it.
		Host.RunUntil(() => Host.TopName.EndsWith("Boost") || Host.TopName == "BoostScreen", 5f);
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap(Host.TopName == "BoostScreen" ? "BoostScreen/BoostScreen-Content/btn-play" : Host.TopName + "/MainContent/btn-play");
		Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone && InputController.canInput, 10f);
	}

	/// <summary>The last move is played short of the objectives, as the board ends it; returns the rescue's shown panel.</summary>
	internal static string RunOutOfMoves()
	{
		GamePlayUI.instance.moveCount = 0;
		// Setting the move count to 0 and gameOver to true is how the test makes the level end
		// short of its objectives; the board then brings up the rescue.
		GamePlay.instance.gameOver = true;
		return WaitForRescue();
	}

	/// <summary>Waits for the rescue; returns its shown panel.</summary>
	static string WaitForRescue()
	{
		Host.RunUntil(() => Host.TopName == "RescueScreen" && InputController.canInput, 10f);
		Transform main = GameObject.Find("RescueScreen/MainContent").transform;
		// The rescue has three alternative panels. The first active one, checked in this order, is
		// returned, and null is returned if none is active.
		foreach (string panel in new[] { "Content", "Content-withOutObj", "Content-Boss" })
		{
			if (main.Find(panel).gameObject.activeSelf)
				return "RescueScreen/MainContent/" + panel;
		}
		return null;
	}

	/// <summary>The wheel turns and its stop button can be pressed.</summary>
	internal static bool StopReady(string wheel)
	{
		GameObject stop = GameObject.Find("SpinScreen/Wheel/btn-" + wheel + "Stop/Green-Stop");
		// The wheel can be stopped once its green stop image exists and is active and input is
		// accepted.
		return stop != null && stop.activeSelf && InputController.canInput;
	}

	[Fact]
	public void OutOfMovesTheRescueSellsFiveMovesForCoinsAndOffersTheFreeWheel()
	{
		StartLevel(100);
		string panel = RunOutOfMoves();

		Assert.Equal("12", GameObject.Find(panel + "/btn-playon/Reward-Panel/Text").GetComponent<Text>().text);
		Assert.True(GameObject.Find(panel + "/btn-watch").activeInHierarchy);
		Assert.True(GameObject.Find(panel + "/Spin/btn-spin/spin/Free").activeInHierarchy);
		Host.Tap(panel + "/btn-playon");
		Host.RunUntil(() => Host.TopName == "GamePlay", 3f);

		// Playing on costs the 12 coins shown on the button, so 100 becomes 88, and it adds 5
		// moves.
		Assert.Equal(88, UserProfile.CurrencyBalance);
		Assert.Equal(5, GamePlayUI.instance.moveCount);
		Assert.False(GamePlay.instance.gameOver);
	}

	[Fact]
	public void TheRescueIsSetAsideToSeeTheBoardAndBroughtBackAndItsWheelExplained()
	{
		StartLevel(100);
		string panel = RunOutOfMoves();

		Host.Tap("RescueScreen/MainContent/btn-minimize");
		Host.RunUntil(() => Host.TopName == "RescueMinimize" && InputController.canInput, 5f);
		// While the rescue is minimised, RescueScreen is inactive or gone, so Find returns null.
		// Returning from the minimised view calls WaitForRescue again, because the active panel is
		// looked up afresh.
		Assert.Null(GameObject.Find("RescueScreen"));
		Host.Tap("RescueMinimize/btn-gameplay");
		panel = WaitForRescue();

		Host.Tap(panel + "/Spin/btn-help");
		Host.RunUntil(() => Host.TopName == "Spin_Help" && InputController.canInput, 5f);
		Host.Tap("Spin_Help/MainContent/btn-close");
		Host.RunUntil(() => Host.TopName == "RescueScreen", 5f);
		// Closing the help returns to the rescue, and the level still has no moves.
		Assert.Equal(0, GamePlayUI.instance.moveCount);
	}

	[Fact]
	public void ARescueTheCoinsDoNotCoverOpensTheShopAndItsCloseBringsTheRescueBack()
	{
		// Five coins do not cover the 12-coin play-on, so the shop opens and neither coins nor
		// moves change.
		StartLevel(5);
		string panel = RunOutOfMoves();

		Host.Tap(panel + "/btn-playon");
		Host.RunUntil(() => Host.TopName == "ShopScreen" && InputController.canInput, 5f);
		Assert.Equal(5, UserProfile.CurrencyBalance);
		Assert.Equal(0, GamePlayUI.instance.moveCount);

		Host.Tap("ShopScreen/ShopContent/btn-close");
		Host.RunUntil(() => Host.TopName == "Rescue", 5f);
		// The screen reached after closing the shop is named "Rescue". Its play-on button sits in
		// whichever of NormalContainer or SoCloseContainer is active, so the test checks that one.
		Assert.True(GameObject.Find("Rescue/MainContent").transform.Find(StackManager.instance.PeekScreen().GetComponent<Rescue>().NormalContainer.activeSelf ? "NormalContainer/btn-playon" : "SoCloseContainer/btn-playon").gameObject.activeInHierarchy);
	}

	[Fact]
	public void TheWheelIsFreeOnceThenPaidFromCoinsAndGivesItsMoves()
	{
		StartLevel(100);
		string panel = RunOutOfMoves();

		// The free spin: the first ever lands on five moves.
		Host.Tap(panel + "/Spin/btn-spin");
		Host.RunUntil(() => Host.TopName == "SpinScreen", 3f);
		Host.RunUntil(() => StopReady("Free"), 10f);
		Host.Tap("SpinScreen/Wheel/btn-FreeStop");
		Host.RunUntil(() => Host.TopName == "Spin_Reward" && InputController.canInput, 15f);
		Host.Tap("Spin_Reward/MainContent/btn-playon");
		Host.RunUntil(() => GamePlayUI.instance.moveCount != 0 && InputController.canInput, 5f);
		Assert.Equal(5, GamePlayUI.instance.moveCount);
		// The free spin costs no coins: the balance stays at 100 and the level gets 5 moves.
		Assert.Equal(100, UserProfile.CurrencyBalance);

		// Out of moves again: the wheel now costs coins until the next free spin.
		panel = RunOutOfMoves();
		Assert.True(GameObject.Find(panel + "/Spin/btn-spin/spin/Paid").activeInHierarchy);
		Assert.True(GameObject.Find(panel + "/SpinTimer").activeInHierarchy);
		Host.Tap(panel + "/Spin/btn-spin");
		Host.RunUntil(() => StopReady("Paid"), 10f);
		Host.Tap("SpinScreen/Wheel/btn-PaidStop");
		Host.RunUntil(() => Host.TopName == "Spin_Reward" && InputController.canInput, 15f);
		// The paid spin costs the spin_purchase_coin amount from remote config.
		Assert.Equal(100 - FirebaseController.remoteConfig.spin_purchase_coin, UserProfile.CurrencyBalance);
		Host.Tap("Spin_Reward/MainContent/btn-playon");
		Host.RunUntil(() => GamePlayUI.instance.moveCount > 0 && Host.TopName == "GamePlay", 5f);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheVideoRescueGivesThreeMovesWhenAnAdIsReadyAndSaysSoWhenNot(bool adReady)
	{
		using (PhpServer server = new PhpServer())
		{
			// The server lets the rescue show two videos a session.
			StartLevel(100, 2, null, () => LocalTables.Put("icp_constants_data", new Dictionary<string, AttributeValue> {
				{ "ConstantName", new AttributeValue { S = "Rescue_Video_Count" } },
				{ "Value", new AttributeValue { S = "2" } } }));
			Host.RunRealTime(() => PlayerPrefs.GetInt("Rescue_Video_Count", 0) == 2, 5f);
			string panel = RunOutOfMoves();
			// Whether an ad is ready is set after the rescue opens but before the watch button is
			// tapped.
			Ads.AdNetwork.RewardedVideoReady = adReady;

			Host.Tap(panel + "/btn-watch");
			if (adReady)
			{
				Host.RunUntil(() => Host.TopName == "GamePlay", 3f);
				Assert.Equal(3, GamePlayUI.instance.moveCount);
				Assert.False(GamePlay.instance.gameOver);
			}
			else
			{
				Host.RunUntil(() => Host.TopName == "CommonPopup_rescue" && InputController.canInput, 3f);
				Assert.Equal(0, GamePlayUI.instance.moveCount);
				Host.Tap("CommonPopup_rescue/MainContent/btn-ok");
				Host.RunUntil(() => Host.TopName == "Rescue", 3f);
			}
			// Neither branch costs coins: a ready ad gives 3 moves, and no ad leads through the
			// popup back to the rescue with 0 moves.
			Assert.Equal(100, UserProfile.CurrencyBalance);
		}
	}

	/// <summary>A five-level (or ten-level) tournament runs on the server; the player, past its minimum level in a game
	/// of 40, joins it and plays its first level (or stops at its pre-level screen).</summary>
	internal static void PlayFiveLevelTournament(bool play = true, Action seed = null, int levels = 5)
	{
		// The map opens one level past the tournament's minimum. The seed runs before the
		// tournament row is put. The row opened an hour ago and ends in three hours, in UTC.
		// TotalLevels of 40 is set before the scene loads.
		Host.OpenMap(Constants.LevelTournamentMinlevel + 1, () => { if (seed != null) seed(); LocalTables.Put("icp_level_tournament", new Dictionary<string, AttributeValue> {
			{ "Id", new AttributeValue { N = "5" } },
			{ "EventType", new AttributeValue { S = "Level_" + levels } },
			{ "StartDate", new AttributeValue { S = DateTime.UtcNow.AddHours(-1).ToString("yyyy-MM-dd HH':'mm':'ss") } },
			{ "EndDate", new AttributeValue { S = DateTime.UtcNow.AddHours(3).ToString("yyyy-MM-dd HH':'mm':'ss") } },
			{ "Rewards", new AttributeValue { S = "Coin_100" } },
			{ "TotalUsers", new AttributeValue { N = "0" } },
			{ "UserLimit", new AttributeValue { N = "100" } } }); }, "LevelTournament_" + levels + "_Start", beforeScene: () => PlayerPrefs.SetInt("TotalLevels", 40));
		Host.Tap("LevelTournament_" + levels + "_Start/MainContent/btn-ok");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
		Host.Tap("EpisodeScreen/btn-play");
		if (play)
			PlayTournamentLevel(levels);
	}

	static void PlayTournamentLevel(int levels = 5)
	{
		// The tournament has its own pre-level screen, named after its number of levels.
		Host.RunUntil(() => Host.TopName == "LevelTournament_" + levels + "_Boost" && InputController.canInput, 5f);
		Host.Tap("LevelTournament_" + levels + "_Boost/MainContent/btn-play");
		Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone && InputController.canInput, 10f);
	}

	[Fact]
	public void ALevelTournamentsRescueShowsItsOwnLevelTrack()
	{
		using (PhpServer server = new PhpServer())
		{
			PlayFiveLevelTournament();

			string panel = RunOutOfMoves();

			Transform top = GameObject.Find(panel + "/Top-Content").transform;
			// The five-level track replaces the common top content. Level 1 is current, so it is
			// enabled but not ticked, and level 2 is not yet enabled.
			Assert.True(top.Find("5-Level-Content").gameObject.activeSelf);
			Assert.False(top.Find("Comman-Content").gameObject.activeSelf);
			Transform track = top.Find("5-Level-Content/Level-Back");
			Assert.True(track.Find("level-1/enable").gameObject.activeSelf);
			Assert.False(track.Find("level-1/checkMark").gameObject.activeSelf);
			Assert.False(track.Find("level-2/enable").gameObject.activeSelf);
		}
	}

	[Fact]
	public void ATenLevelTournamentsRescueBackFromTheNoVideoPopupShowsItsOwnPanelWhosePlayOnGivesMoves()
	{
		using (PhpServer server = new PhpServer())
		{
			PlayFiveLevelTournament(true, () => LocalTables.Put("icp_constants_data", new Dictionary<string, AttributeValue> {
				{ "ConstantName", new AttributeValue { S = "Rescue_Video_Count" } },
				{ "Value", new AttributeValue { S = "2" } } }), 10);
			// The coins are reset after joining the tournament so that the play-on can be paid
			// from a known 100.
			UserProfile.ResetCurrency(100, false);
			string panel = RunOutOfMoves();
			Host.Tap(panel + "/btn-watch");
			Host.RunUntil(() => Host.TopName == "CommonPopup_rescue" && InputController.canInput, 3f);
			Host.Tap("CommonPopup_rescue/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "Rescue" && InputController.canInput, 3f);

			// The rescue shows the ten-level tournament's own panel, whose play-on takes the coins.
			Assert.False(StackManager.instance.PeekScreen().GetComponent<Rescue>().NormalContainer.activeSelf);
			Host.Tap("Rescue/MainContent/MainContentTournamentLevel10/btn-playon");
			Host.RunUntil(() => Host.TopName == "GamePlay", 3f);
			Assert.Equal(5, GamePlayUI.instance.moveCount);
			Assert.True(UserProfile.CurrencyBalance < 100);
		}
	}

	[Fact]
	public void WhileTheBlastLeagueCountsALevelItsWarningOfThePointsAtStakeComesBeforeTheRescue()
	{
		using (PhpServer server = new PhpServer())
		{
			// The Blast league runs on the server (for players 20 levels short of the game's 40); a won level enters it.
			Host.OpenMap(2, () => { LocalTables.Put("icp_tournaments", new Dictionary<string, AttributeValue> {
				{ "Id", new AttributeValue { S = "9" } },
				{ "TournamentName", new AttributeValue { S = "Blast" } },
				{ "StartDate", new AttributeValue { S = DateTime.UtcNow.AddHours(-1).ToString("yyyy-MM-dd HH':'mm':'ss") } },
				{ "EndDate", new AttributeValue { S = DateTime.UtcNow.AddHours(5).ToString("yyyy-MM-dd HH':'mm':'ss") } },
				{ "MinimumScore", new AttributeValue { N = "1" } },
				{ "UpgradeValue", new AttributeValue { S = "Bronze_10;Silver_10" } },
				{ "DegradeValue", new AttributeValue { S = "Bronze_50;Silver_50" } },
				{ "UserCount", new AttributeValue { N = "0" } },
				{ "UserLimit", new AttributeValue { N = "100" } } }); }, beforeScene: () => PlayerPrefs.SetInt("TotalLevels", 40));
			Host.RunRealTime(() => LeagueManager.Instance.DoEntryCountStarted, 10f);
			// The league's entry count has to start, and its entry screen is closed, before a won
			// level enters the player in the league.
			TournamentTests.CloseLeagueEntry("League_Entry_Blast");
			Host.WinLevel();
			Host.RunRealTime(() => TournamentController.instance.isTournamentStarted, 10f);
			Host.CloseLeaderBoard();
			Host.Tap("LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
			Host.Tap("EpisodeScreen/btn-play");
			Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
			Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
			Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone && InputController.canInput, 10f);

			// The level's blasts count in the league; its moves run out.
			GamePlay.instance.TournamentBlastCounter = 12;
			GamePlayUI.instance.moveCount = 0;
			GamePlay.instance.gameOver = true;
			Host.RunUntil(() => Host.TopName == "TournamentRescueScreen" && InputController.canInput, 10f);
			Assert.Equal("12", GameObject.Find("TournamentRescueScreen/MainContent/txt-score").GetComponent<Text>().text);

			// Continue: the rescue, whose close loses the level.
			Host.Tap("TournamentRescueScreen/MainContent/btn-continue");
			Host.RunUntil(() => Host.TopName == "Rescue" && InputController.canInput, 5f);
			Rescue rescue = StackManager.instance.PeekScreen().GetComponent<Rescue>();
			// The test closes the rescue from whichever container is active, which loses the
			// level.
			Host.Tap("Rescue/MainContent/" + (rescue.NormalContainer.activeSelf ? "NormalContainer" : "SoCloseContainer") + "/btn-close");
			Host.RunUntil(() => Host.TopName == "LevelFail", 5f);
		}
	}

	[Fact]
	public void ALostLevelOfAFiveLevelTournamentSendsItBackToItsFirstLevel()
	{
		using (PhpServer server = new PhpServer())
		{
			// The first level won, the second is lost: the rescue refused.
			PlayFiveLevelTournament();
			GamePlay gp = GamePlay.instance;
			// Adding the highest star score and setting both complete flags wins the tournament's
			// first level, so the next play is level 2.
			gp.AddScore(System.Linq.Enumerable.Max(gp.starScores), Vector3.zero);
			gp.gameComplete = true;
			gp.sugerCrushComplete = true;
			Host.RunUntil(() => Host.TopName == "LevelComplete" && InputController.canInput, 10f);
			Host.Tap("LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next");
			PlayTournamentLevel();
			Assert.Equal(2, UserProfile.CurrentLevel);
			RunOutOfMoves();
			Host.Tap("RescueScreen/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "LevelTournament_5_LevelFail" && InputController.canInput, 10f);

			// Its fail screen shows the first level done and the tournament back at it.
			Transform track = StackManager.instance.PeekScreen().GetComponent<LevelTournament_LevelFail>().LevelContainer.Find("Level-Back");
			Assert.True(track.Find("level-1/enable").gameObject.activeSelf);
			Assert.False(track.Find("level-2/enable").gameObject.activeSelf);
			// Losing level 2 sends the tournament back to its first level, which the fail screen's
			// track and Theme_LastUnlokedLevel both show, and the replay starts there.
			Assert.Equal(1, UserProfile.Theme_LastUnlokedLevel);

			// Retry: the tournament's first level again.
			Host.Tap("LevelTournament_5_LevelFail/LevelFailed-Content/MainContent/Bottom-Panel/btn-replay");
			Host.RunUntil(() => Host.TopName == "LevelTournament_5_Boost", 10f);
			Assert.Equal(1, UserProfile.CurrentLevel);
		}
	}
}
