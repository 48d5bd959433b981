using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

public class TournamentTests
{
	const string TournamentsTable = "icp_tournaments";
	const string SlotTable = "icp_tournamentslot";

	static string ServerTime(TimeSpan fromNow)
	{
		return (DateTime.UtcNow + fromNow).ToString("yyyy-MM-dd HH':'mm':'ss");
	}

	/// <summary>The league tournament row the live server holds: running since an hour, ending after the given time.</summary>
	static void PutLeagueTournament(string id, string name, TimeSpan endsIn, int minimumScore)
	{
		LocalTables.Put(TournamentsTable, new Dictionary<string, AttributeValue> {
			{ "Id", new AttributeValue { S = id } },
			{ "TournamentName", new AttributeValue { S = name } },
			{ "StartDate", new AttributeValue { S = ServerTime(TimeSpan.FromHours(-1)) } },
			{ "EndDate", new AttributeValue { S = ServerTime(endsIn) } },
			{ "MinimumScore", new AttributeValue { N = minimumScore.ToString() } },
			{ "UpgradeValue", new AttributeValue { S = "Bronze_10;Silver_10" } },
			{ "DegradeValue", new AttributeValue { S = "Bronze_50;Silver_50" } },
			{ "UserCount", new AttributeValue { N = "0" } },
			{ "UserLimit", new AttributeValue { N = "100" } } });
	}

	/// <summary>A Blast league of 3 hours, with 11 rivals far ahead of the player.</summary>
	static void PutBlastLeagueOfTwelve()
	{
		PutLeagueTournament("9", "Blast", TimeSpan.FromHours(3), 1);
		string start = LocalTables.Items(TournamentsTable)[0]["StartDate"].S;
		for (int i = 0; i < 11; i++)
			PutRival("rival-" + i, "9", "Blast", start, 1000000);
	}

	/// <summary>A rival's slot in the league tournament, in the Bronze league unless another is given.</summary>
	static void PutRival(string uid, string tournamentId, string name, string startTime, int score, string league = "Bronze")
	{
		LocalTables.Put(SlotTable, new Dictionary<string, AttributeValue> {
			{ "Unique_Id", new AttributeValue { S = uid } },
			{ "Tournament_Id", new AttributeValue { S = tournamentId } },
			{ "TournamentName", new AttributeValue { S = name } },
			{ "UserName", new AttributeValue { S = uid } },
			{ "StartTime", new AttributeValue { S = startTime } },
			{ "League", new AttributeValue { S = league } },
			{ "SlotNo", new AttributeValue { N = "1" } },
			{ "Score", new AttributeValue { N = score.ToString() } },
			{ "isClaim", new AttributeValue { N = "0" } } });
	}

	/// <summary>Boots a returning player at the given level and opens the map (which looks up the tournaments).</summary>
	static void OpenMap(int lastUnlockedLevel, Action seed, Action beforeScene = null, string firstScreen = "EpisodeScreen")
	{
		Host.OpenMap(lastUnlockedLevel, seed, firstScreen, null, beforeScene);
	}

	[Fact]
	public void AStarLeagueIsEnteredWithStarsRankedAmongItsRivalsAndRewardedAtItsEnd()
	{
		using (PhpServer server = new PhpServer())
		{
			string start = null;
			OpenMap(2, () => {
				PutLeagueTournament("7", "Star", TimeSpan.FromHours(2.1), 3);
				start = LocalTables.Items(TournamentsTable)[0]["StartDate"].S;
				PutRival("rival-a", "7", "Star", start, 30);
				PutRival("rival-b", "7", "Star", start, 2);
				LocalTables.Put("icp_Star_league_rewards", new Dictionary<string, AttributeValue> {
					{ "LeagueType", new AttributeValue { S = "Bronze" } },
					{ "Rank", new AttributeValue { N = "2" } },
					{ "Rewards", new AttributeValue { S = "Coin_100" } } });
			});
			// The map found the running tournament: the league's entry counts down.
			Host.RunRealTime(() => LeagueManager.Instance.DoEntryCountStarted, 10f);
			Assert.Equal(LeaderBoardTournaments.Star, LeagueManager.CurrentTournament);
			CloseLeagueEntry("League_Entry_Star");

			// Three stars reach the entry minimum: the player gets a slot with them, among the rivals.
			Host.WinLevel();
			StarTournamentController star = StarTournamentController.Instance;
			Host.RunRealTime(() => star.isTournamentStarted && star.lstTournamentPlayersDetails.Count == 3, 10f);
			Assert.Equal(3, Slot(UserProfile.uniqueId)["Score"].N.TryParseInt(0));
			Assert.Equal(2, star.UserRank);
			CloseEntryPopups();

			// The player leaves the game until the tournament is over: it ends, ranks the player
			// second of three and fetches the rank's rewards in the player's league.
			Player.Background((float)StarTournamentTimerController.Instance.TournamentRemainingTime + 1f);
			Host.RunRealTime(() => star.doShowRewardScreen, 10f);
			Assert.True(star.isTournamentCompleted);
			Assert.Equal(2, PlayerPrefs.GetInt("League_UserRank", 0));
			// A board this small promotes its top five.
			Assert.Equal(1, PlayerPrefs.GetInt("League_ChangeStatusTo", -9));
			Assert.Equal("Coin_100", PlayerPrefs.GetString("League_Star_Rewards", ""));

			// The league's button on the map opens the standings; closing them opens the winner
			// screen, whose Claim marks the slot claimed and gives the second rank's rewards.
			int hammers = UserProfile.instance.GetPowerCount(1);
			while (Host.TopName != "EpisodeScreen")
				CloseTop();
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			Host.Tap("EpisodeScreen/left-side-panel/btn-startournament");
			Host.RunUntil(() => Host.TopName == "StarTournamentScreen" && InputController.canInput, 5f);
			Host.RunRealTime(() => GameObject.Find("StarTournamentScreen/MainContent/Container/Content/content/PlayerContainer") != null, 10f);
			Host.Tap("StarTournamentScreen/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "League_Winner_Rewards", 5f);
			Player.Step(1.5f);
			Assert.Equal("2", GameObject.Find("League_Winner_Rewards/Star/MainContent/Panel/badge/txt-badge").GetComponent<UnityEngine.UI.Text>().text);
			Host.Tap("League_Winner_Rewards/Star/MainContent/btn-claim");
			Host.RunRealTime(() => Host.TopName == "EpisodeScreen", 10f);
			Assert.Equal("1", Slot(UserProfile.uniqueId)["isClaim"].N);
			Assert.Equal(hammers + 2, UserProfile.instance.GetPowerCount(1));
			// Then the player's league after it: second of three is promoted from Bronze to Silver.
			Host.RunUntil(() => Host.TopName == "League_Upgrade", 5f);
			Assert.Equal(LeagueType.Silver, LeagueManager.Instance.CurrentLeagueType);
		}
	}

	[Fact]
	public void AStarLeaguesEntryShowsOnTheMapAndOnceEnteredItsRewardStartScreenFirstLeagueAndAGuestsNameFollow()
	{
		using (PhpServer server = new PhpServer())
		{
			// The first league entry a player sees opens with the leagues' intro, whose OK opens the entry itself.
			OpenMap(2, () => PutLeagueTournament("7", "Star", TimeSpan.FromHours(3), 3));
			CloseLeagueEntry("League_Entry_Star");

			// Three stars enter the league: back on the map its entry reward gives a hammer.
			int hammers = UserProfile.instance.GetPowerCount(2);
			Host.WinLevel();
			LeaveLevel();
			Host.RunRealTime(() => Host.TopName == "League_EntryRewards", 10f);
			Assert.Equal(hammers + 1, UserProfile.instance.GetPowerCount(2));
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("League_EntryRewards/MainContent/btn-ok");

			// Then the tournament's start screen; after it the league the player starts in, then a
			// guest is asked for the name the standings show, which goes into the player's slot.
			Host.RunRealTime(() => Host.TopName == "StarTournamentStartScreen" && InputController.canInput, 10f);
			Assert.True(StarTournamentController.Instance.isTournamentStarted);
			Host.Tap("StarTournamentStartScreen/MainContent/btn-play");
			Host.RunUntil(() => Host.TopName == "League_Upgrade" && InputController.canInput, 5f);
			Assert.Equal("Bronze League", GameObject.Find("League_Upgrade/MainContent/badge/txt-league").GetComponent<UnityEngine.UI.Text>().text);
			Host.Tap("League_Upgrade/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "StarTournamentSetName" && InputController.canInput, 5f);
			// Send waits for a name of two letters or more.
			UnityEngine.UI.Button send = GameObject.Find("StarTournamentSetName/MainContent/btn-send").GetComponent<UnityEngine.UI.Button>();
			UnityEngine.UI.InputField input = GameObject.Find("StarTournamentSetName/MainContent/input-name").GetComponent<UnityEngine.UI.InputField>();
			input.text = "A ";
			Assert.False(send.interactable);
			input.text = "Ann";
			Assert.True(send.interactable);
			Host.Tap("StarTournamentSetName/MainContent/btn-send");
			Host.RunRealTime(() => Host.TopName == "EpisodeScreen" && Slot(UserProfile.uniqueId)["UserName"].S == "Ann", 10f);
			// The league's button on the map counts its tournament down.
			Player.Step(1f);
			Assert.StartsWith("02:5", GameObject.Find("EpisodeScreen/left-side-panel/btn-startournament/txt-timer").GetComponent<UnityEngine.UI.Text>().text);
			// The running league is kept in a static, which the next boot in this process keeps.
			StarTournamentController.Instance.ResetTournamentData();
		}
	}

	/// <summary>The map shows a first league entry with the leagues' intro, whose OK opens the entry with its score: both are closed.</summary>
	internal static void CloseLeagueEntry(string entry)
	{
		Host.RunRealTime(() => Host.TopName == "League_Intro" && InputController.canInput, 10f);
		Host.Tap("League_Intro/MainContent/btn-ok");
		Host.RunUntil(() => Host.TopName == entry && InputController.canInput, 5f);
		// Its message shows the score that enters the league.
		Assert.Contains(" " + LeagueManager.Instance.MinScoreForEntry + " ", GameObject.Find(entry + "/MainContent/Message/txt-message").GetComponent<UnityEngine.UI.Text>().text);
		Host.Tap(entry + "/MainContent/btn-ok");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
	}

	/// <summary>Leaves the level that entered a league for the map, where its entry's popups show: all closed.</summary>
	static void CloseEntryPopups()
	{
		LeaveLevel();
		Host.RunRealTime(() => Host.TopName == "League_EntryRewards", 10f);
		while (Host.TopName != "EpisodeScreen")
		{
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap(Host.TopName + "/MainContent/btn-close");
			Player.Step(1f);
		}
	}

	/// <summary>The score on the play screen's badge of that name, which shows while its tournament runs.</summary>
	static string Badge(string name)
	{
		Transform badge = GamePlayUI.instance.TopPanel.transform.Find(name);
		Assert.True(badge.gameObject.activeSelf, name + " hidden");
		return badge.Find("txt-score").GetComponent<UnityEngine.UI.Text>().text;
	}

	/// <summary>Leaves a won level's screens for the map, whose popups then show.</summary>
	static void LeaveLevel()
	{
		Host.CloseLeaderBoard();
		Host.Tap("LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next");
	}

	[Fact]
	public void TheBlastLeagueIsEnteredWithALevelsPointsAndTiedScoresShareARankAtItsEnd()
	{
		using (PhpServer server = new PhpServer())
		{
			string start = null;
			OpenMap(2, () => {
				PutLeagueTournament("9", "Blast", TimeSpan.FromHours(2.1), 1);
				start = LocalTables.Items(TournamentsTable)[0]["StartDate"].S;
				PutRival("rival-a", "9", "Blast", start, 1000000);
			// The Blast league is for players at least 20 levels short of the game's last level:
			// downloaded episodes made it 40 levels long.
			}, () => PlayerPrefs.SetInt("TotalLevels", 40));
			Host.RunRealTime(() => LeagueManager.Instance.DoEntryCountStarted, 10f);
			Assert.Equal(LeaderBoardTournaments.Blast, LeagueManager.CurrentTournament);
			CloseLeagueEntry("League_Entry_Blast");

			// A won level's points enter the league: the player's slot holds them. The play screen's
			// badge showed them towards the entry.
			Host.WinLevel();
			int score = GameProcess.instance.TotalLevelScore;
			Assert.Equal(score.ToString(), Badge("LeagueProgressContainer"));
			TournamentController blast = TournamentController.instance;
			Host.RunRealTime(() => blast.isTournamentStarted && blast.lstTournamentPlayersDetails.Count == 2, 10f);
			Assert.Equal(score, Slot(UserProfile.uniqueId)["Score"].N.TryParseInt(0));
			CloseEntryPopups();
			// The league's button on the map opens its standings from the table.
			Host.Tap("EpisodeScreen/left-side-panel/btn-tournament");
			Host.RunUntil(() => Host.TopName == "TournamentScreen" && InputController.canInput, 5f);
			Host.RunRealTime(() => GameObject.Find("TournamentScreen/MainContent/Container/Content/content/PlayerContainer") != null, 10f);
			CloseTop();

			// The phone suspends the game for a minute (focus goes, then the app pauses; on return it
			// resumes, then takes focus): the league's countdown loses that minute once.
			double left = TournamentTimerController.instance.TournamentRemainingTime;
			Player.Broadcast("OnApplicationFocus", false);
			Player.Background(60f);
			Player.Broadcast("OnApplicationFocus", true);
			Assert.InRange(left - TournamentTimerController.instance.TournamentRemainingTime, 59, 61);

			// A rival ties the player: at the end both share the second rank, whose rewards are due.
			PutRival("rival-b", "9", "Blast", start, score);
			LocalTables.Put("icp_blast_league_rewards", new Dictionary<string, AttributeValue> {
				{ "LeagueType", new AttributeValue { S = "Bronze" } },
				{ "Rank", new AttributeValue { N = "2" } },
				{ "Rewards", new AttributeValue { S = "Coin_50" } } });
			int hammers = UserProfile.instance.GetPowerCount(1);
			Player.Background((float)TournamentTimerController.instance.TournamentRemainingTime + 1f);
			Host.RunRealTime(() => blast.doShowRewardScreen, 10f);
			Assert.Equal(2, PlayerPrefs.GetInt("League_UserRank", 0));
			Assert.Equal("Coin_50", PlayerPrefs.GetString("League_Blast_Rewards", ""));

			// The winner screen's Blast part opens by itself over the map; its Claim marks the slot
			// claimed and gives the rank's rewards.
			Host.RunUntil(() => Host.TopName == "League_Winner_Rewards", 5f);
			Player.Step(1.5f);
			Assert.Equal("2", GameObject.Find("League_Winner_Rewards/Blast/MainContent/Panel/badge/txt-badge").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Null(GameObject.Find("League_Winner_Rewards/Star/MainContent"));
			Host.Tap("League_Winner_Rewards/Blast/MainContent/btn-claim");
			// Then the player's league after it: second of two is promoted from Bronze to Silver.
			Host.RunRealTime(() => Host.TopName == "League_Upgrade" && InputController.canInput, 10f);
			Assert.Equal("1", Slot(UserProfile.uniqueId)["isClaim"].N);
			Assert.Equal(hammers + 2, UserProfile.instance.GetPowerCount(1));
			Assert.Equal(LeagueType.Silver, LeagueManager.Instance.CurrentLeagueType);
			Assert.Equal("Silver League", GameObject.Find("League_Upgrade/MainContent/badge/txt-league").GetComponent<UnityEngine.UI.Text>().text);
			// The player is in it after a restart too.
			Host.Boot(Application.persistentDataPath);
			Assert.Equal(LeagueType.Silver, LeagueManager.Instance.CurrentLeagueType);
			// The running league is kept in a static, which the next boot in this process keeps
			// (the game clears it when it next finds the slot claimed).
			blast.ResetTournamentData();
		}
	}

	[Fact]
	public void TheBlastLeaguesStartScreenFollowsItsEntryAndItsEndWithoutARewardShowsOverTheMainMenu()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMap(2, PutBlastLeagueOfTwelve, () => PlayerPrefs.SetInt("TotalLevels", 40));
			CloseLeagueEntry("League_Entry_Blast");

			// A won level enters the league: back on the map its entry reward, then its start screen,
			// then the league the player starts in.
			Host.WinLevel();
			LeaveLevel();
			Host.RunRealTime(() => Host.TopName == "League_EntryRewards", 10f);
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("League_EntryRewards/MainContent/btn-ok");
			Host.RunRealTime(() => Host.TopName == "TournamentStartScreen" && InputController.canInput, 10f);
			Assert.True(TournamentController.instance.isTournamentStarted);
			Assert.StartsWith("02:5", GameObject.Find("EpisodeScreen/left-side-panel/btn-tournament/txt-timer").GetComponent<UnityEngine.UI.Text>().text);
			Host.Tap("TournamentStartScreen/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "League_Upgrade" && InputController.canInput, 5f);
			Host.Tap("League_Upgrade/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

			// The player goes back to the main menu and waits there for its end: twelfth of twelve
			// wins nothing, and its closed screen shows over the menu; closing it clears the
			// tournament and shows the player's league after it.
			Host.Tap("EpisodeScreen/btn-close");
			Host.RunUntil(() => Host.TopName == "MainMenu" && InputController.canInput, 5f);
			Player.Background((float)TournamentTimerController.instance.TournamentRemainingTime + 1f);
			Host.RunRealTime(() => Host.TopName == "TournamentClosedScreen" && InputController.canInput, 10f);
			Assert.Equal(12, TournamentController.instance.lstTournamentPlayersDetails.Count);
			Host.Tap("TournamentClosedScreen/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "League_Upgrade", 5f);
			Assert.False(TournamentController.instance.isTournamentCompleted);
			Assert.Equal(LeaderBoardTournaments.None, LeagueManager.CurrentTournament);
		}
	}

	[Fact]
	public void TheBlastLeaguesEndWithoutARewardShowsOnTheMapAndClearsIt()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMap(2, PutBlastLeagueOfTwelve, () => PlayerPrefs.SetInt("TotalLevels", 40));
			CloseLeagueEntry("League_Entry_Blast");
			Host.WinLevel();
			CloseEntryPopups();

			// The game comes back to the map after the league's end: twelfth of twelve wins nothing,
			// its closed screen shows over the map, and closing it clears the tournament and shows
			// the player's league after it.
			Player.Background((float)TournamentTimerController.instance.TournamentRemainingTime + 1f);
			Host.RunRealTime(() => Host.TopName == "TournamentClosedScreen" && InputController.canInput, 10f);
			Host.Tap("TournamentClosedScreen/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "League_Upgrade", 5f);
			Assert.Equal(LeaderBoardTournaments.None, LeagueManager.CurrentTournament);
		}
	}

	[Fact]
	public void ASilverLeagueOfUnderFifteenPlayersDemotesOnlyItsLastTwo()
	{
		using (PhpServer server = new PhpServer())
		{
			// Seven rivals far ahead of a Silver player and four behind: the player ends eighth of
			// twelve, past the seven promoted and before the two demoted.
			OpenMap(2, () => {
				PutLeagueTournament("9", "Blast", TimeSpan.FromHours(3), 1);
				string start = LocalTables.Items(TournamentsTable)[0]["StartDate"].S;
				for (int i = 0; i < 11; i++)
					PutRival("rival-" + i, "9", "Blast", start, i < 7 ? 1000000 : 1, "Silver");
			}, () => {
				PlayerPrefs.SetInt("TotalLevels", 40);
				PlayerPrefs.SetInt("League_CurrentLeague", (int)LeagueType.Silver);
			});
			CloseLeagueEntry("League_Entry_Blast");
			Host.WinLevel();
			CloseEntryPopups();
			Player.Background((float)TournamentTimerController.instance.TournamentRemainingTime + 1f);
			Host.RunRealTime(() => PlayerPrefs.HasKey("League_ChangeStatusTo"), 10f);
			Assert.Equal(0, PlayerPrefs.GetInt("League_ChangeStatusTo", -9));
			// The running league is kept in a static, which the next boot in this process keeps.
			TournamentController.instance.ResetTournamentData();
		}
	}

	[Fact]
	public void ALevelWonWhenTheLeaguesEntryHasUnderTwoHoursLeftCountsNotAndItsEntryIsOverOnTheMap()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMap(2, () => PutLeagueTournament("7", "Star", TimeSpan.FromHours(2) + TimeSpan.FromMinutes(1), 3));
			CloseLeagueEntry("League_Entry_Star");
			Player.Background(120f);
			Host.WinLevel();
			LeaveLevel();
			Host.RunUntil(() => Host.TopName == "League_Over_Star" && InputController.canInput, 5f);
			Assert.Equal(0, PlayerPrefs.GetInt("League_EntryScore", 0));
			Assert.Equal(LeaderBoardTournaments.None, LeagueManager.CurrentTournament);
			Host.Tap("League_Over_Star/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			Assert.False(LeagueManager.Instance.doShowEntryCloseScreen);
		}
	}

	[Fact]
	public void ATournamentEndingWithinTwoHoursIsNotOffered()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMap(2, () => PutLeagueTournament("8", "Star", TimeSpan.FromHours(1.5), 3));
			float until = Time.time + 2f;
			Host.RunRealTime(() => Time.time > until, 5f);
			Assert.False(LeagueManager.Instance.DoEntryCountStarted);
			Assert.Equal(LeaderBoardTournaments.None, LeagueManager.CurrentTournament);
		}
	}

	[Fact]
	public void APlayerWithNoLevelLeftToUnlockEntersNoStarTournament()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMap(20, () => PutLeagueTournament("7", "Star", TimeSpan.FromHours(3), 3));
			Host.RunRealTime(() => LeagueManager.Instance.DoEntryCountStarted, 10f);
			CloseLeagueEntry("League_Entry_Star");
			Host.WinLevel();
			float until = Time.time + 2f;
			Host.RunRealTime(() => Time.time > until, 5f);
			Assert.Equal(3, PlayerPrefs.GetInt("League_EntryScore", 0));
			Assert.False(StarTournamentController.Instance.isTournamentStarted);
			Assert.Empty(LocalTables.Items(SlotTable));
		}
	}

	[Fact]
	public void TheBlastTournamentIsJoinedFromItsPopupScoredByALevelAndItsPrizeAwardedAtItsEnd()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMap(2, () => { }, () => {
				GameOn.GameOnService.Prize coins = new GameOn.GameOnService.Prize("first", "Coins", "DEVELOPER", 1, 1);
				coins.Description = "Coin_100";
				GameOn.GameOnService.SetTournament("blast-1", "Blast", DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddSeconds(15), coins);
				GameOn.GameOnService.AddRival("rival", 10);
			}, "GameOnBlastTournament");
			// The running tournament's start popup shows on the map; its info tells how it works,
			// and Participate joins it.
			Host.Tap("GameOnBlastTournament/MainContent/btn-info");
			Host.RunUntil(() => Host.TopName == "GameOnInfoScreen" && InputController.canInput, 5f);
			Host.Tap("GameOnInfoScreen/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "GameOnBlastTournament" && InputController.canInput, 5f);
			Host.Tap("GameOnBlastTournament/MainContent/btn-participate");
			Host.RunUntil(() => GameOnController.instance.isGameOnTournamentRunning, 5f);
			while (Host.TopName != "EpisodeScreen")
				CloseTop();

			// A won level's points are submitted: the player leads the rival.
			Host.WinLevel();
			int score = GameProcess.instance.TotalLevelScore;
			// The play screen's badge of the tournament followed the level's points.
			Assert.Equal(score.ToString(), Badge("GameOnProgressContainer"));
			Host.RunUntil(() => PlayerPrefs.GetInt("GameOnCurrentScore", 0) == score, 5f);
			Assert.True(score > 10);

			// Back on the map, the tournament runs to its end: the first rank's prize is awarded, its
			// standings show the player first over the map, and closing them opens the winner
			// screen on the first place's stage, whose Claim gives the prize's rewards.
			while (Host.TopName != "EpisodeScreen")
				CloseTop();
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			int coins = UserProfile.GetFreeGold();
			Host.RunRealTime(() => GameOnController.instance.doShowRewardScreen, 90f);
			RewardDetails reward = Assert.Single(GameOnController.instance.RewardListData);
			Assert.Equal(GameRewardType.Coin, reward.Id);
			Assert.Equal(100, reward.Value);
			Host.RunRealTime(() => Host.TopName == "GameOnTournamentLeaderboard" && GameOnController.instance.GameOnCurrentRank == 1 && InputController.canInput, 10f);
			Assert.Equal("Finished", GameObject.Find("GameOnTournamentLeaderboard/MainContent/Timer/txt-timer").GetComponent<UnityEngine.UI.Text>().text);
			Host.Tap("GameOnTournamentLeaderboard/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "GameOnTournament_WinnerNew" && InputController.canInput, 5f);
			Player.Step(1f);
			Assert.True(GameObject.Find("GameOnTournament_WinnerNew/MainContent/First").activeSelf);
			Host.Tap("GameOnTournament_WinnerNew/MainContent/btn-claim");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen", 5f);
			Assert.Equal(coins + 100, UserProfile.GetFreeGold());
		}
	}

	[Fact]
	public void TheBlastTournamentsStandingsOfARealWorldPrizeWhosePictureLoadsNotStayResponsiveAndItsClaimWorks()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMap(2, () => { }, () => {
				GameOn.GameOnService.Prize gift = new GameOn.GameOnService.Prize("gift", "Gift card", "VENDOR", 1, 1) { ImageUrl = "https://prizes.example/gift.png" };
				GameOn.GameOnService.SetTournament("blast-2", "Blast", DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddSeconds(5), gift);
			}, "GameOnBlastTournament");
			Host.Tap("GameOnBlastTournament/MainContent/btn-participate");
			Host.RunUntil(() => GameOnController.instance.isGameOnTournamentRunning, 5f);
			// A guest is then asked for a name and avatar: left.
			Host.RunUntil(() => Host.TopName == "UserAvatarSelection", 5f);
			CloseTop();

			// At its end the player, alone and first, wins the gift: its standings show over the map
			// with the prize's title and no picture (the server has none); the player reads them half a minute,
			// each second of which runs in under a second.
			Host.RunRealTime(() => Host.TopName == "GameOnTournamentLeaderboard" && InputController.canInput, 30f);
			for (int i = 0; i < 30; i++)
			{
				DateTime before = DateTime.UtcNow;
				Player.Step(1f);
				Assert.True(DateTime.UtcNow - before < TimeSpan.FromSeconds(1), "the standings froze");
			}
			Assert.Empty(GameOnController.instance.PrizeSpritesList);
			Assert.Equal("Gift card", GameObject.Find("GameOnTournamentLeaderboard/MainContent/Stage/Rank1/RealWorldPrize/PrizeTitle").GetComponent<UnityEngine.UI.Text>().text);
			// Closing them opens the winner screen's real-world gift, whose Claim claims it.
			Host.Tap("GameOnTournamentLeaderboard/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "GameOnTournament_WinnerNew" && InputController.canInput, 5f);
			Assert.True(GameObject.Find("GameOnTournament_WinnerNew/MainContent/RealWorldGift").activeSelf);
			Host.Tap("GameOnTournament_WinnerNew/MainContent/btn-claim");
			Host.RunRealTime(() => Host.TopName == "EpisodeScreen", 5f);
			Assert.Empty(GameOnController.instance.awardedPricesList);
		}
	}

	[Fact]
	public void ACandyTournamentIsJoinedFromTheMapScoredByALevelAndItsRanksRewardsClaimedAtItsEnd()
	{
		using (PhpServer server = new PhpServer())
		{
			// The running season tournament's row, and two rivals in its first slot.
			OpenMap(2, () => {
				PutCandyTournament();
				PutCandyRival("rival", 1000000);
				PutCandyRival("rival-b", 1);
			}, null, "CandyTournamentStartScreen");
			// The map joined it: the player has a slot beside the rival, counted in the tournament.
			CandyTournamentController candy = CandyTournamentController.Instance;
			Assert.True(candy.isTournamentStarted);
			Assert.Equal(5, candy.TournamentId);
			Assert.Equal("1", CandySlot(UserProfile.uniqueId)["SlotNo"].N);
			Assert.Equal("1", LocalTables.Items("icp_seasontournaments")[0]["UserCount"].N);
			// A guest is then asked for a name and avatar (UserAvatarSelection): left.
			Host.Tap("CandyTournamentStartScreen/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "UserAvatarSelection", 5f);
			CloseTop();
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

			// A won level's points go into the player's slot, and put the player past the second rival.
			Host.WinLevel();
			int score = GameProcess.instance.TotalLevelScore;
			Assert.Equal(2, candy.UserRank);
			// The play screen's badge of the tournament followed the level's points.
			Assert.Equal(score.ToString(), Badge("GhostCandyProgressContainer"));
			Host.RunRealTime(() => CandySlot(UserProfile.uniqueId)["Score"].N == score.ToString(), 10f);
			Assert.True(score > 0);

			// The player leaves the game until the tournament is over: back on the map its
			// standings show the player second, and closing them opens the winner screen, whose
			// Claim marks the slot claimed and gives the second rank's rewards.
			while (Host.TopName != "EpisodeScreen")
				CloseTop();
			int coins = UserProfile.GetFreeGold();
			int hammers = UserProfile.instance.GetPowerCount(2);
			int bombs = UserProfile.instance.GetPowerCount(5);
			Player.Background((float)CandyTournamentTimerController.Instance.TournamentRemainingTime + 1f);
			Host.RunRealTime(() => Host.TopName == "CandyTournamentLeaderboard" && InputController.canInput, 10f);
			Assert.Equal(2, candy.UserRank);
			Host.RunRealTime(() => GameObject.Find("CandyTournamentLeaderboard/MainContent/Scroll/content/PlayerContainer") != null, 10f);
			Host.Tap("CandyTournamentLeaderboard/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "CandyTournament_Winner", 5f);
			Player.Step(1.5f);
			Assert.Equal("2", GameObject.Find("CandyTournament_Winner/MainContent/Panel/badge/txt-badge").GetComponent<UnityEngine.UI.Text>().text);
			Host.Tap("CandyTournament_Winner/MainContent/btn-claim");
			Host.RunRealTime(() => Host.TopName == "EpisodeScreen", 10f);
			Assert.Equal("1", CandySlot(UserProfile.uniqueId)["isClaim"].N);
			Assert.Equal(coins + 100, UserProfile.GetFreeGold());
			Assert.Equal(hammers + 2, UserProfile.instance.GetPowerCount(2));
			Assert.Equal(bombs + 1, UserProfile.instance.GetPowerCount(5));
			Assert.Equal(0, PlayerPrefs.GetInt("CandyTournamentId", -1));
		}
	}

	[Fact]
	public void ACandyTournamentWhoseEndListsNotThePlayerClosesWithoutAWinnersScreen()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMap(2, () => {
				PutCandyTournament();
				PutCandyRival("rival", 1000000);
			}, null, "CandyTournamentStartScreen");
			CandyTournamentController candy = CandyTournamentController.Instance;
			Host.Tap("CandyTournamentStartScreen/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "UserAvatarSelection", 5f);
			CloseTop();
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

			// The server holds the player's row in another slot by the end: the slot's list lists the
			// rival alone, so the tournament closes with no rank and no reward.
			Dictionary<string, AttributeValue> own = CandySlot(UserProfile.uniqueId);
			own["SlotNo"] = new AttributeValue { N = "2" };
			LocalTables.Put("icp_seasontournament_slots", own);
			Player.Background((float)CandyTournamentTimerController.Instance.TournamentRemainingTime + 1f);
			Host.RunRealTime(() => Host.TopName == "CandyTournamentClosed" || Host.TopName == "CandyTournamentLeaderboard", 10f);
			Assert.Equal("CandyTournamentClosed", Host.TopName);
			Assert.False(candy.doShowRewardScreen);
		}
	}

	static Dictionary<string, AttributeValue> CandySlot(string uid)
	{
		return LocalTables.Items("icp_seasontournament_slots").First(o => o["Unique_Id"].S == uid);
	}

	/// <summary>The running season tournament's row: started an hour ago, ending in 3 hours, with its rank rewards.</summary>
	static void PutCandyTournament()
	{
		LocalTables.Put("icp_seasontournaments", new Dictionary<string, AttributeValue> {
			{ "Tournament_Id", new AttributeValue { S = "5" } },
			{ "StartDate", new AttributeValue { S = ServerTime(TimeSpan.FromHours(-1)) } },
			{ "EndDate", new AttributeValue { S = ServerTime(TimeSpan.FromHours(3)) } },
			{ "UserCount", new AttributeValue { N = "0" } },
			{ "UserLimit", new AttributeValue { N = "100" } },
			{ "SloatLimit", new AttributeValue { N = "50" } },
			{ "Reward_1", new AttributeValue { S = "Coin_300" } },
			{ "Reward_2", new AttributeValue { S = "Coin_100,hammer_2,Bomb_1" } },
			{ "Reward_3", new AttributeValue { S = "Coin_50" } },
			{ "Reward_4", new AttributeValue { S = "Coin_20" } },
			{ "Reward_5", new AttributeValue { S = "Coin_10" } } });
	}

	/// <summary>A rival's row in the season tournament's first slot.</summary>
	static void PutCandyRival(string uid, int score)
	{
		LocalTables.Put("icp_seasontournament_slots", new Dictionary<string, AttributeValue> {
			{ "Unique_Id", new AttributeValue { S = uid } },
			{ "Tournament_Id", new AttributeValue { S = "5" } },
			{ "UserName", new AttributeValue { S = uid } },
			{ "SlotNo", new AttributeValue { N = "1" } },
			{ "Score", new AttributeValue { N = score.ToString() } },
			{ "isClaim", new AttributeValue { N = "0" } } });
	}

	/// <summary>
	/// The trophy tournament's row (running since an hour) and, before the scene wakes, a game
	/// downloaded to 40 levels whose levels 26 and 27 (past the tournament's minimum) are on the device.
	/// </summary>
	static void PutTrophyTournament(TimeSpan endsIn, string rewards)
	{
		LocalTables.Put("icp_trophy_tournament", new Dictionary<string, AttributeValue> {
			{ "Id", new AttributeValue { N = "3" } },
			{ "StartDate", new AttributeValue { S = ServerTime(TimeSpan.FromHours(-1)) } },
			{ "EndDate", new AttributeValue { S = ServerTime(endsIn) } },
			{ "Rewards", new AttributeValue { S = rewards } },
			{ "TotalUsers", new AttributeValue { N = "0" } } });
	}

	/// <summary>A game of 40 levels whose levels 26 and 27 (copies of the first) are in its Resources.</summary>
	static void FortyLevels()
	{
		PlayerPrefs.SetInt("TotalLevels", 40);
		string root = Host.NewDataFolder();
		foreach (string file in System.IO.Directory.GetFiles(Resources.Root, "*", System.IO.SearchOption.AllDirectories))
		{
			string copy = System.IO.Path.Combine(root, System.IO.Path.GetRelativePath(Resources.Root, file));
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(copy));
			System.IO.File.Copy(file, copy);
		}
		foreach (int n in new[] { 26, 27 })
			System.IO.File.Copy(System.IO.Path.Combine(root, "Xmls", "Levels", "Level-1.xml"), System.IO.Path.Combine(root, "Xmls", "Levels", "Level-" + n + ".xml"));
		Resources.Root = root;
	}

	[Fact]
	public void ATrophyTournamentCountsTheNewestLevelsWonAndItsTrophysPowersGoIntoTheNextLevelUntilItsEnd()
	{
		using (PhpServer server = new PhpServer())
		try
		{
			// The map starts the running tournament and shows its screen at once.
			OpenMap(26, () => PutTrophyTournament(TimeSpan.FromHours(5), "PlusOne_1;hammer_1,PlusOne_1;Bomb_1,hammer_1,PlusOne_1"),
				FortyLevels, "TrophyTournament");
			Assert.True(TrophyTournamentManager.Instance.isTrophyStart);
			Assert.Equal("1", LocalTables.Items("icp_trophy_tournament")[0]["TotalUsers"].N);
			Host.Tap("TrophyTournament/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

			// The newest level won: the bar fills to the bronze trophy, which shows its powers.
			Host.WinLevel();
			Assert.Equal("1_26", PlayerPrefs.GetString("TrophyStatus", ""));
			while (Host.TopName != "EpisodeScreen" && Host.TopName != "TrophyTournament")
				CloseTop();
			Host.RunUntil(() => Host.TopName == "Trophy_Reward" && InputController.canInput, 10f);
			Assert.Equal(1, TrophyTournamentManager.Instance.GetCurrentTrophyNO());
			Host.Tap("Trophy_Reward/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

			// The bronze trophy's power comes into the next level.
			Host.Tap("EpisodeScreen/btn-play");
			Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
			Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
			Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone, 10f);
			Assert.Equal(1, Assert.Single(GameProcess.instance.TrophyPowerDetails).power_id);
			Assert.Equal(27, UserProfile.CurrentLevel);

			// The tournament's end clears its progress.
			Player.Background((float)Trophy_Timer.Instance.TrophyTime + 1f);
			Player.Step(2f);
			Assert.False(TrophyTournamentManager.Instance.isTrophyStart);
			Assert.False(PlayerPrefs.HasKey("TrophyStatus"));
		}
		finally
		{
			Resources.Root = null;
		}
	}

	[Fact]
	public void TheTrophyTournamentIsOnlyForPlayersPastLevel25()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMap(25, () => PutTrophyTournament(TimeSpan.FromHours(5), "PlusOne_1;hammer_1;Bomb_1"), () => PlayerPrefs.SetInt("TotalLevels", 40));
			float until = Time.time + 2f;
			Host.RunRealTime(() => Time.time > until, 5f);
			Assert.False(TrophyTournamentManager.Instance.isTrophyStart);
			Assert.Equal("0", LocalTables.Items("icp_trophy_tournament")[0]["TotalUsers"].N);
			Assert.Equal("EpisodeScreen", Host.TopName);
		}
	}

	/// <summary>Closes the top screen over the map with its button: a won level's screens with theirs, a popup with its close.</summary>
	static void CloseTop()
	{
		Host.RunUntil(() => InputController.canInput, 5f);
		string top = Host.TopName;
		if (top == "EpisodeScreen")
			return;
		if (top == "LeaderBoardScreen")
			Host.Tap("LeaderBoardScreen/MainContent/btn-gotit");
		else if (top == "LevelComplete")
			Host.Tap("LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next");
		else
			Host.Tap(top + "/MainContent/btn-close");
		Player.Step(1f);
	}

	static Dictionary<string, AttributeValue> Slot(string uid)
	{
		return LocalTables.Items(SlotTable).First(o => o["Unique_Id"].S == uid);
	}

	[Fact]
	public void TheBlastLeaguesEndDuringALevelShowsOnTheMapAfterItWithOneLeagueChange()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMap(2, PutBlastLeagueOfTwelve, () => PlayerPrefs.SetInt("TotalLevels", 40));
			CloseLeagueEntry("League_Entry_Blast");
			Host.WinLevel();
			CloseEntryPopups();

			// The league ends while the player is on the next level, which is then won.
			Host.Tap("EpisodeScreen/btn-play");
			Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
			Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
			Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone, 10f);
			Player.Background((float)TournamentTimerController.instance.TournamentRemainingTime + 1f);
			Host.RunRealTime(() => TournamentController.instance.doShowCloseScreen, 10f);
			// The server has it ended too.
			PutLeagueTournament("9", "Blast", TimeSpan.FromMinutes(-1), 1);
			GamePlay gp = GamePlay.instance;
			gp.AddScore(gp.starScores.Max(), Vector3.zero);
			gp.gameComplete = true;
			gp.sugerCrushComplete = true;

			// Back on the map its closed screen shows, then the player's league after it, once.
			LeaveLevel();
			Host.RunRealTime(() => Host.TopName == "TournamentClosedScreen" && InputController.canInput, 10f);
			Host.Tap("TournamentClosedScreen/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "League_Upgrade" && InputController.canInput, 5f);
			Host.Tap("League_Upgrade/MainContent/btn-ok");
			float until = Time.time + 5f;
			Host.RunRealTime(() => Time.time > until, 10f);
			Assert.Equal("EpisodeScreen", Host.TopName);
			Assert.Equal(LeaderBoardTournaments.None, LeagueManager.CurrentTournament);
		}
	}
}
