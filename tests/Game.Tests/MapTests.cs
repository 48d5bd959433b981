/*
 * Exercises the episode map and what it leads to: level buttons and the pre-level BoostScreen,
 * lives spent and refilled, stars and the frame after a win, the shop, friends' pictures, level
 * goals, the video booster, hard levels, episode boxes, the episodes overview, star leagues and
 * the next episode's unlock. Tests start from Host.OpenMap, optionally with a level number and a
 * seed callback that fills the profile or back end first. NextToTheMap and
 * WinTheEpisodeAndOpenItsBox chain the result screens back to the map. Tests that set
 * GAME_BASE_URL or GAME_S3_FOLDER always clear them in a finally block, so later tests run without
 * them.
 */
using System.Collections.Generic;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
	[Fact]
	public void ALevelButtonOpensThePreLevelScreenWhosePlayStartsTheLevel()
	{
		Host.OpenMap();

		// Tapping the Level-1 button sets UserProfile.CurrentLevel to 1 before the BoostScreen's
		// play starts the level.
		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-1");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Assert.Equal(1, UserProfile.CurrentLevel);

		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "GamePlay", 5f);
		Assert.NotNull(GamePlay.instance);
	}

	[Fact]
	public void ALifeIsSpentToStartALevelAndComesBackOnTheRefillTimer()
	{
		Host.OpenMap();
		LifeController lives = LifeController.instance;
		// The map opens with full lives.
		Assert.Equal(lives.maxLives, lives.livesCount);
		// A short refill time (a scene setting), so the level need not run for half an hour.
		lives.refillSeconds = 60f;

		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "GamePlay", 5f);
		// Starting the level from the BoostScreen spends exactly one life.
		Assert.Equal(lives.maxLives - 1, lives.livesCount);

		// With the 60 s refill, 55 s leave the life missing; 10 more, 65 s in all, pass the refill
		// and restore it.
		Player.Step(lives.refillSeconds - 5f);
		Assert.Equal(lives.maxLives - 1, lives.livesCount);
		Player.Step(10f);
		Assert.Equal(lives.maxLives, lives.livesCount);
	}

	[Fact]
	public void ALockedLevelOrNoLifeLeftOpensNoPreLevelScreen()
	{
		Host.OpenMap();
		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-3");
		Player.Step(1f);
		// Level-3 is locked on this map, so its tap leaves the map on top.
		Assert.Equal("EpisodeScreen", Host.TopName);

		// Spending maxLives leaves no life; an open level's tap then brings up CommonPopup with
		// msg_nolives instead of the BoostScreen.
		LifeController.instance.ReduceLife(LifeController.instance.maxLives);
		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-1");
		Host.RunUntil(() => Host.TopName != "EpisodeScreen", 5f);
		Assert.Equal("CommonPopup", Host.TopName);
		Assert.Equal(LocaleManager.instance.GetTextFromID("msg_nolives"), StackManager.instance.PeekScreen().GetComponent<CommonPopup>().txtContent.text);
	}

	[Fact]
	public void UnlimitedLivesStartALevelWithNoLifeLeftAndSpendNone()
	{
		Host.OpenMap();
		LifeController.instance.ReduceLife(LifeController.instance.maxLives);
		// Unlimited lives for 3600 seconds are granted while the count is 0.
		UserProfile.instance.InFinteLife(3600);

		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-1");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "GamePlay", 5f);
		// The count stays at 0, so no life was spent to start the level.
		Assert.Equal(0, LifeController.instance.livesCount);
	}

	/// <summary>From a won level's result (its leaderboard first, when it shows) back to the map with Next.</summary>
	static void NextToTheMap()
	{
		Host.RunUntil(() => InputController.canInput, 10f);
		// The leaderboard is handled only when it is the top screen; otherwise Next is tapped on
		// LevelComplete straight away.
		if (Host.TopName == "LeaderBoardScreen")
		{
			Host.Tap("LeaderBoardScreen/MainContent/btn-gotit");
			Host.RunUntil(() => Host.TopName == "LevelComplete" && InputController.canInput, 5f);
		}
		Host.Tap("LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next");
	}

	/// <summary>A part of the map's level container, found also while the map is hidden.</summary>
	static Transform MapLevel(string path)
	{
		// Transform.Find also reaches inactive children, unlike GameObject.Find, which only finds
		// active objects.
		return EpisodeScreenManager.instance._container_episodeLevel.Find(path);
	}

	[Fact]
	public void AWonLevelShowsItsStarsOnTheMapAndTheFrameMovesOnToTheLevelItUnlocks()
	{
		Host.OpenMap();
		Transform frame = MapLevel("frame");
		// On this map the frame marker settles on Level-2, the open level, while Level-3 shows its
		// disable child.
		Host.RunUntil(() => frame.position == MapLevel("Level-2").position, 3f);
		Assert.True(MapLevel("Level-2/enable").gameObject.activeSelf);
		Assert.True(MapLevel("Level-3/disable").gameObject.activeSelf);
		Assert.False(MapLevel("Level-3/enable").gameObject.activeSelf);

		Host.WinLevel();
		NextToTheMap();
		// After the win and Next, Level-3 switches from its disable child to its enable child and
		// shows its number label.
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && MapLevel("Level-3/enable").gameObject.activeSelf, 10f);
		Assert.False(MapLevel("Level-3/disable").gameObject.activeSelf);
		Assert.True(MapLevel("Level-3/txt-level-3").gameObject.activeSelf);
		// The won Level-2 shows its third star.
		Assert.True(MapLevel("Level-2/enable/star/star3").gameObject.activeSelf);
		// The frame then moves on to Level-3.
		Host.RunUntil(() => frame.position == MapLevel("Level-3").position, 2f);
	}

	[Fact]
	public void TheCoinsButtonOpensTheShopAndWithNoSaleRunningNoSaleButtonShows()
	{
		Host.OpenMap();
		Host.Tap("EpisodeScreen/Top-Panel/btn-coins");
		Host.RunUntil(() => Host.TopName == "ShopScreen", 5f);
		// ShopScreen.lastScreen records the map as the screen the shop was opened from.
		Assert.Equal("EpisodeScreen", ShopScreen.lastScreen);
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap("ShopScreen/ShopContent/btn-close");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
		// sale-container is reached through Transform.Find under left-side-panel because it is
		// inactive, which GameObject.Find could not see.
		Assert.False(GameObject.Find("EpisodeScreen/left-side-panel").transform.Find("sale-container").gameObject.activeSelf);
	}

	[Fact]
	public void FriendsShowOnTheMapAfterALoginFromTheMenu()
	{
		using (PhpServer server = new PhpServer())
		{
			Host.OpenMap();
			server.PutProfile("friend-uid", 0, 3, "fb-ann");
			Facebook.Unity.FB.SetTestUser("fb-me", "Me Player", new Facebook.Unity.FB.TestFriend("fb-ann", "Ann Lee", "https://pics.example/ann.png", true));
			// The map is closed back to the main menu, where the connect button starts the login.
			Host.Tap("EpisodeScreen/btn-close");
			Host.RunUntil(() => Host.TopName == "MainMenu" && InputController.canInput, 5f);

			Host.Tap("MainMenu/MainMenu-Content/btn-connect");
			// The friends data must hold fb-ann at level 3 before the map is opened again.
			Host.RunUntil(() => server.Wait() && FacebookManager.instance.lstPlayingFriendsData.Exists(f => f.id == "fb-ann" && f.LastUnlockedLevel == 3), 10f);
			Host.RunUntil(() => Host.TopName == "MainMenu" && InputController.canInput, 5f);
			Host.Tap("MainMenu/MainMenu-Content/btn-play");
			Host.RunUntil(() => GameObject.Find("EpisodeScreen/EpisodeZoom/Container/Level-3/FBLevelFRImg_1_3") != null, 5f);
		}
	}

	/// <summary>The pre-level screen's goal slots that show, by name and count (its own four slots: a
	/// renamed slot that the code looks up again is a placeholder of the stand-in's Find).</summary>
	static List<string> Goals()
	{
		Transform root = StackManager.instance.PeekScreen().GetComponent<BoostScreen>().ObjectiveRootContainer;
		// ObjectiveContent and inactive children are left out; each slot reads as its name and its
		// count text.
		return root.Cast<Transform>().Where(o => o.name != "ObjectiveContent" && o.gameObject.activeSelf)
			.Select(o => o.name + ":" + o.Find("txt-Count").GetComponent<Text>().text).ToList();
	}

	[Fact]
	public void ThePreLevelScreenShowsOneSlotForEachGoalOfTheLevel()
	{
		Host.OpenMap(3);
		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-2");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		// Level 2 shows a single goal slot, ObjJelly, with 41.
		Assert.Equal(new[] { "ObjJelly:41" }, Goals());
		Host.Tap("BoostScreen/BoostScreen-Content/btn-close");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-3");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		// Level 3 shows slots 0 and 2, each with 15; the other slots are inactive.
		Assert.Equal(new[] { "img-gameobjective-0:15", "img-gameobjective-2:15" }, Goals());
	}

	[Fact]
	public void AVideoOnThePreLevelScreenGivesAFreeBoosterWhoseOkStartsTheLevel()
	{
		// RewardedVideoReady is set in the seed, before the map opens, so the BoostScreen offers
		// its video button.
		Host.OpenMap(2, () => Ads.AdNetwork.RewardedVideoReady = true);
		// Online (a server address is set; nothing needs to answer).
		System.Environment.SetEnvironmentVariable("GAME_BASE_URL", "http://localhost:1/");
		try
		{
			Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-1");
			Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
			BoostScreen boost = StackManager.instance.PeekScreen().GetComponent<BoostScreen>();
			Host.Tap("BoostScreen/BoostScreen-Content/btn-video");
			Host.RunUntil(() => Host.TopName == "BoostVideoReward" && InputController.canInput, 5f);
			// Single requires exactly one power in powerDetails flagged isGetFreePower; the reward
			// popup must show that power's img-power image.
			PowerDetails free = boost.powerDetails.Single(p => p.isGetFreePower);
			Assert.True(GameObject.Find("BoostVideoReward/MainContent/Container/img-power-" + free.power_id).activeSelf);

			Host.Tap("BoostVideoReward/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "GamePlay", 10f);
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("GAME_BASE_URL", null);
		}
	}

	[Fact]
	public void AHardLevelShowsItsHardLookOnThePreLevelScreenAndOnTheBoard()
	{
		Host.OpenMap(4);
		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-3");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		// Level 3 is not hard: GameObject.Find returns null as no active txt-hard object is found.
		Assert.False(GameObject.Find("BoostScreen/BoostScreen-Content/MainContent/txt-hard") != null);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-close");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

		// Level 4 is the first episode's hard level (its difficulty is Hard).
		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-4");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Assert.NotNull(GameObject.Find("BoostScreen/BoostScreen-Content/MainContent/txt-hard"));
		// The BoostScreen background uses the boost_bg_hard sprite.
		Assert.Equal("boost_bg_hard", GameObject.Find("BoostScreen/BoostScreen-Content/MainContent").GetComponent<Image>().sprite.name);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "GamePlay", 10f);
		Image corner = GameObject.Find("GamePlay/Power-Panel-Bottom").GetComponent<Image>();
		// The gameplay's bottom power panel takes the power_corner_hard sprite within three
		// seconds.
		Host.RunUntil(() => corner.sprite != null && corner.sprite.name == "power_corner_hard", 3f);

		// Its win's result shows the hard look too.
		Host.RunUntil(() => GameProcess.instance.introDone, 10f);
		GamePlay gp = GamePlay.instance;
		// Adds the largest value in starScores as the score, then the two completion flags end the
		// level as won.
		gp.AddScore(System.Linq.Enumerable.Max(gp.starScores), Vector3.zero);
		gp.gameComplete = true;
		gp.sugerCrushComplete = true;
		// Once the leaderboard is closed, the result screen on top is checked for its hard text
		// and background.
		Host.CloseLeaderBoard();
		Transform result = StackManager.instance.PeekScreen().transform;
		Assert.True(result.Find("LevelComplete-Content/MainContent/txt-hard").gameObject.activeSelf);
		Assert.Equal("levelcomplete_bg_hard", result.Find("LevelComplete-Content/MainContent").GetComponent<Image>().sprite.name);
	}

	/// <summary>Wins the first episode's last level (the furthest the game ships) and goes on to the map, where its box opens.</summary>
	static void WinTheEpisodeAndOpenItsBox()
	{
		Host.OpenMap(20);
		// OpenMap(20) must leave the player on the first episode's last level, checked against
		// AllEpisodeLastLevelDetails[0].
		Assert.Equal(UserProfile.instance.AllEpisodeLastLevelDetails[0]._lastLevelNumber, UserProfile.LastUnlokedLevel);
		Host.WinLevel();
		NextToTheMap();
		// After Next, the episode box opens over the map.
		Host.RunUntil(() => Host.TopName == "EpisodeCompleteReward" && InputController.canInput, 15f);
	}

	[Fact]
	public void AWonEpisodeOpensItsBoxWhoseClaimGivesItsRewardsOnce()
	{
		WinTheEpisodeAndOpenItsBox();
		// sugar and sharpener hold the counts of powers 2 and 9 before the claim.
		int sugar = UserProfile.instance.GetPowerCount(2), sharpener = UserProfile.instance.GetPowerCount(9);
		// Waits until the reward panel shows its MegaBonus-9 item before the claim is tapped.
		Host.RunUntil(() => GameObject.Find("EpisodeCompleteReward/MegaBonus-Content/MainContent/reward-Panel/panel-1/MegaBonus-9") != null, 5f);
		// As for the booster video, setting GAME_BASE_URL lets the claim go through online.
		System.Environment.SetEnvironmentVariable("GAME_BASE_URL", "http://localhost:1/");
		try
		{
			Host.Tap("EpisodeCompleteReward/MegaBonus-Content/MainContent/Reward0/BgObject/Bottom-Panel/btn-claim");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen", 5f);
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("GAME_BASE_URL", null);
		}
		// The claim adds 2 of power 2 and 1 of power 9.
		Assert.Equal(sugar + 2, UserProfile.instance.GetPowerCount(2));
		Assert.Equal(sharpener + 1, UserProfile.instance.GetPowerCount(9));

		// Won again, the episode gives no second box.
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.WinLevel();
		NextToTheMap();
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
		// The map stays on top for three more seconds with no box opening.
		Player.Step(3f);
		Assert.Equal("EpisodeScreen", Host.TopName);
	}

	[Fact]
	public void AnEpisodeBoxClaimedOfflineGivesNothingAndTellsSo()
	{
		WinTheEpisodeAndOpenItsBox();
		int sugar = UserProfile.instance.GetPowerCount(2);
		// With GAME_BASE_URL unset, the claim opens CommonPopup_episodeclaim with the msg_internet
		// text.
		Host.Tap("EpisodeCompleteReward/MegaBonus-Content/MainContent/Reward0/BgObject/Bottom-Panel/btn-claim");
		Host.RunUntil(() => Host.TopName == "CommonPopup_episodeclaim", 5f);
		Assert.Equal(LocaleManager.instance.GetTextFromID("msg_internet"), GameObject.Find("CommonPopup_episodeclaim/MainContent/txtContent").GetComponent<Text>().text);
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap("CommonPopup_episodeclaim/MainContent/btn-close");
		Host.RunUntil(() => Host.TopName == "EpisodeCompleteReward", 5f);
		Host.Tap("EpisodeCompleteReward/MegaBonus-Content/MainContent/btn-close");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen", 5f);
		// After both closes, power 2 has not changed.
		Assert.Equal(sugar, UserProfile.instance.GetPowerCount(2));
	}

	[Fact]
	public void TheEpisodesOverviewShowsTheStarsWonAndThePlayerOnThePathAndLeadsBackToTheMap()
	{
		Host.OpenMap();
		Host.WinLevel();
		NextToTheMap();
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);

		Host.Tap("EpisodeScreen/btn-map");
		Host.RunUntil(() => Host.TopName == "MapProgress" && InputController.canInput, 5f);
		Host.RunUntil(() => GameObject.Find("MapProgress/MainContent/MapContainer/MapLevel-3") != null, 3f);
		// The first episode's card reads its stars as 3/60 after this win.
		Assert.Equal("3/60", GameObject.Find("MapProgress/MainContent/MapContainer/map-1/map/star/Text").GetComponent<Text>().text);
		// The episode's name comes from the txt_Episode_1_Name locale key.
		Assert.Equal(LocaleManager.instance.GetTextFromID("txt_Episode_1_Name"), GameObject.Find("MapProgress/MainContent/MapContainer/map-1/map/txt-mapname").GetComponent<Text>().text);

		Host.Tap("MapProgress/MainContent/MapContainer/map-1/map");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
		// Tapping the card returns to the map at episode 1.
		Assert.Equal(1, EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber);
	}

	[Fact]
	public void InAStarLeaguesEntryThePreLevelScreenOfAPlayedLevelShowsTheStarsItCanStillWin()
	{
		using (PhpServer server = new PhpServer())
		{
			Host.OpenMap(3, () => {
				// A Star tournament row goes into icp_tournaments, running from an hour ago to
				// three hours ahead in UTC, written as yyyy-MM-dd HH:mm:ss.
				LocalTables.Put("icp_tournaments", new Dictionary<string, AttributeValue> {
					{ "Id", new AttributeValue { S = "7" } },
					{ "TournamentName", new AttributeValue { S = "Star" } },
					{ "StartDate", new AttributeValue { S = System.DateTime.UtcNow.AddHours(-1).ToString("yyyy-MM-dd HH':'mm':'ss") } },
					{ "EndDate", new AttributeValue { S = System.DateTime.UtcNow.AddHours(3).ToString("yyyy-MM-dd HH':'mm':'ss") } },
					{ "MinimumScore", new AttributeValue { N = "3" } },
					{ "UpgradeValue", new AttributeValue { S = "Bronze_10;Silver_10" } },
					{ "DegradeValue", new AttributeValue { S = "Bronze_50;Silver_50" } },
					{ "UserCount", new AttributeValue { N = "0" } },
					{ "UserLimit", new AttributeValue { N = "100" } } });
				// Level 1 is saved with 2 stars, so its help can show the third star as still to
				// win.
				UserProfile.instance.SaveLevelData(new LevelData { LevelNo = 1, LevelStar = 2, LevelScore = 5000, EpisodeNumber = 1 });
			});
			// The league's entry count must start before the intro is awaited.
			Host.RunRealTime(() => LeagueManager.Instance.DoEntryCountStarted, 10f);
			// The map shows the first league entry with the leagues' intro first.
			Host.RunRealTime(() => Host.TopName == "League_Intro" && InputController.canInput, 10f);
			Host.Tap("League_Intro/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "League_Entry_Star" && InputController.canInput, 5f);
			Host.Tap("League_Entry_Star/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

			Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-1");
			Host.RunUntil(() => Host.TopName == "StarTournament_Help" && InputController.canInput, 5f);
			Transform help = StackManager.instance.PeekScreen().transform;
			Text text = help.Find("MainContent/txt-help").GetComponent<Text>();
			// The help text must settle on txt_STR_Tournament_Help2 within a second.
			Host.RunUntil(() => text.text == LocaleManager.instance.GetTextFromID("txt_STR_Tournament_Help2"), 1f);
			Assert.True(help.Find("MainContent/StarContent/Star_3").gameObject.activeSelf);
			// The close path runs through the BoostScreen, under which the help screen sits.
			Host.Tap("BoostScreen/BoostScreen-Content/MainContent/Stars-Content/StarTournament_Help/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "BoostScreen", 5f);
		}
	}

	[Fact]
	public void AWonEpisodeWithANextOneItsBoxClaimedOpensTheNextEpisodeWhichTheMapThenShows()
	{
		// The back end holds the second episode's pack and counts its levels.
		System.Environment.SetEnvironmentVariable("GAME_S3_FOLDER", System.IO.Path.Combine(System.AppContext.BaseDirectory, "S3"));
		try
		{
			using (PhpServer server = new PhpServer())
			{
				// A row for this game version on the Google platform sets 40 total levels; the
				// test waits for UserProfile.TotalLevels to read 40 before winning.
				Host.OpenMap(20, () => LocalTables.Put("icecreame_paradise_episodeupdate", new Dictionary<string, AttributeValue> {
					{ "AppVersion", new AttributeValue { S = UserProfile.GameVersion } },
					{ "Platform", new AttributeValue { S = "Google" } },
					{ "TotalLevels", new AttributeValue { N = "40" } } }));
				Host.RunRealTime(() => UserProfile.TotalLevels == 40, 30f);
				Host.WinLevel();
				NextToTheMap();
				Host.RunUntil(() => Host.TopName == "EpisodeCompleteReward" && InputController.canInput, 15f);
				Host.RunUntil(() => GameObject.Find("EpisodeCompleteReward/MegaBonus-Content/MainContent/reward-Panel/panel-1/MegaBonus-9") != null, 5f);
				Host.Tap("EpisodeCompleteReward/MegaBonus-Content/MainContent/Reward0/BgObject/Bottom-Panel/btn-claim");
				Host.RunUntil(() => Host.TopName == "EpisodeUnlockPopup", 5f);
				// The popup's header must name the unlocked episode within three seconds.
				Host.RunUntil(() => GameObject.Find("EpisodeUnlockPopup/MainContent/Top-Panel/Image-Header/Text").GetComponent<Text>().text == "Unlocked Frosty Hills", 3f);

				Host.RunUntil(() => InputController.canInput, 5f);
				Host.Tap("EpisodeUnlockPopup/MainContent/btn-close");
				Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
				// Closing the popup leaves the map on episode 2.
				Assert.Equal(2, EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber);
				// Its first level is open, the next locked.
				Host.RunUntil(() => MapLevel("Level-2/disable").gameObject.activeSelf, 3f);
				Assert.True(MapLevel("Level-1/enable").gameObject.activeSelf);

				// Its treasure box opens the locked episode's popup, which settles in place after a second.
				Host.RunUntil(() => InputController.canInput, 5f);
				Host.Tap("EpisodeScreen/EpisodeZoom/Container/Treasure_Box_Animation");
				Host.RunUntil(() => Host.TopName == "EpisodeLockedReward" && InputController.canInput, 5f);
				Player.Step(1.5f);
				// After 1.5 seconds the popup's anchored z has reached -1500.
				Assert.Equal(-1500f, StackManager.instance.PeekScreen().GetComponent<RectTransform>().anchoredPosition3D.z);
			}
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
		}
	}
}
