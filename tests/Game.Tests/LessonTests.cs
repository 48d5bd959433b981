using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LessonTests
{
	// One cell of the board in screen pixels: a drag this long moves a candy one cell.
	const float CellPixels = 153.6f;

	[Fact]
	public void TheShapesLessonOfLevelTwoTakesOnlyItsTwoSwipesAndItsOkEndsIt()
	{
		PlayLessonLevel(2);
		GamePlay gp = GamePlay.instance;
		Assert.Equal(1, gp.helpMatchEggStage);
		int moves = GamePlayUI.instance.moveCount;

		// A swipe the hand does not show is not taken.
		Swipe(7, 7, 0, 1);
		Assert.Equal(1, gp.helpMatchEggStage);
		Assert.Equal(moves, GamePlayUI.instance.moveCount);

		// The square, then the T: each swipe moves the lesson on, and its next step shows once the turn is over.
		Swipe(2, 2, 1, 0);
		Assert.Equal(2, gp.helpMatchEggStage);
		Host.RunUntil(() => Help("HelpMatchEgg/HelpBox1(Clone)/HelpText") != null && Help("HelpMatchEgg/HelpBox1(Clone)/HelpText").GetComponent<Text>().text == "Match the candies shown to fill the order." && InputController.canInput, 10f);
		Swipe(0, 5, 1, 0);
		Assert.Equal(3, gp.helpMatchEggStage);
		Assert.Equal(moves - 2, GamePlayUI.instance.moveCount);

		// The closing panel shows the shapes; its OK ends the lesson.
		Host.RunUntil(() => Help("HelpMatchEgg/HelpBox(Clone)/btnPurple(Clone)") != null && InputController.canInput, 10f);
		Assert.All(new[] { "LShape", "TShape", "squareShape" }, s => Assert.True(Help("HelpMatchEgg/HelpBox(Clone)/" + s).activeSelf));
		TapOn(Help("HelpMatchEgg/HelpBox(Clone)/btnPurple(Clone)"));
		Host.RunUntil(() => gp.GetComponents<HelpMatchEgg>().Length == 0 && InputController.canInput, 5f);
		Assert.Equal(0, gp.helpMatchEggStage);
		Assert.Null(Help("HelpMatchEgg"));
	}

	[Fact]
	public void TheOrdersCardOfLevelThreeShowsItsTitleAndTextAndItsOkEndsIt()
	{
		PlayLessonLevel(3);
		GamePlay gp = GamePlay.instance;
		Host.RunUntil(() => Help("HelpMatchLT/HelpBox2(Clone)/btnPurple(Clone)") != null, 5f);
		Assert.Equal("Orders", Help("HelpMatchLT/HelpBox2(Clone)/title/title_text").GetComponent<Text>().text);
		Assert.Equal("Match the candies shown to complete the orders.", Help("HelpMatchLT/HelpBox2(Clone)/HelpText").GetComponent<Text>().text);

		TapOn(Help("HelpMatchLT/HelpBox2(Clone)/btnPurple(Clone)"));
		Host.RunUntil(() => gp.GetComponents<HelpMatchLT>().Length == 0 && InputController.canInput, 5f);
		Assert.Equal(0, gp.helpMatchLTStage);
		Assert.Null(Help("HelpMatchLT"));
	}

	[Fact]
	public void TheRainbowLessonOfLevelFourMakesItsRainbowIsTouchedThenSwipedAndEnds()
	{
		PlayLessonLevel(4);
		GamePlay gp = GamePlay.instance;

		// A line of five leaves the rainbow candy where the swipe ended.
		Swipe(3, 3, 1, 0);
		Assert.Equal(2, gp.helpMatch5Stage);
		Assert.Equal(1, PlayerPrefs.GetInt("RainbowMadeBySwipe", 0));
		GameObject rainbow = gp._BlockList[4][3]._Candy;
		string power = rainbow.tag;
		Assert.NotEqual("0", power);
		Host.RunUntil(() => Help("HelpMatch5/HelpBox1(Clone)") != null && InputController.canInput, 10f);

		// Touched, the lesson shows how to swipe it; the swipe with its right neighbour ends the lesson.
		Vector3 at = GameProcess.instance.boardCam.WorldToScreenPoint(gp._BlockList[4][3]._Block.position);
		Input.HostTap(new Vector2(at.x, at.y));
		Player.Step(0.1f);
		Assert.Equal(3, gp.helpMatch5Stage);
		Host.RunUntil(() => Help("HelpMatch5/HelpBox1(Clone)") != null && InputController.canInput, 10f);
		Assert.Same(rainbow, gp._BlockList[4][3]._Candy);
		Swipe(4, 3, 0, 1);
		Assert.Equal(0, gp.helpMatch5Stage);
		Host.RunUntil(() => gp.GetComponents<HelpMatch5>().Length == 0, 5f);
		Assert.Null(Help("HelpMatch5"));
		// The swipe set the rainbow off: it is no longer on the board.
		Assert.DoesNotContain(gp._BlockList.SelectMany(row => row), b => b._Candy == rainbow && rainbow.tag == power);
	}

	[Fact]
	public void WinningLevelSixUnlocksTheFirstBoosterAndLevelSevensBossLessonTakesItsTwoSwipesAndEndsOnItsCard()
	{
		Host.OpenMap(6, () => Random.InitState(7));
		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Assert.True(GameObject.Find("BoostScreen/BoostScreen-Content/powerContainer/power-7/img-locked") != null);
		Assert.Equal(0, PlayerPrefs.GetInt("Power_7_Status", 0));
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone, 10f);
		GamePlay.instance.AddScore(GamePlay.instance.starScores.Max(), Vector3.zero);
		GamePlay.instance.gameComplete = true;
		GamePlay.instance.sugerCrushComplete = true;
		// The level's leaderboard, then the result screen, whose Next goes back to the map.
		Host.RunUntil(() => Host.TopName == "LeaderBoardScreen" && InputController.canInput, 10f);
		Host.Tap("LeaderBoardScreen/MainContent/btn-gotit");
		Host.RunUntil(() => Host.TopName == "LevelComplete" && InputController.canInput, 10f);
		Host.Tap("LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
		Assert.Equal(7, UserProfile.LastUnlokedLevel);

		// Level 7's pre-level screen opens the first booster.
		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Assert.Equal(1, PlayerPrefs.GetInt("Power_7_Status", 0));
		Assert.Null(GameObject.Find("BoostScreen/BoostScreen-Content/powerContainer/power-7/img-locked"));
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => GamePlay.instance != null && GamePlay.instance.helpBossStage == 1 && !GamePlay.instance.isAutoMatchOn && InputController.canInput, 10f);
		GamePlay gp = GamePlay.instance;
		Assert.Equal(15, gp.totalBoss);

		// The taught line is of the boss's colours: it hits the boss, whose health counts down.
		Swipe(4, 5, 0, 1);
		Assert.Equal(2, gp.helpBossStage);
		Assert.InRange(gp.totalBoss, 1, 12);
		Host.RunUntil(() => Help("HelpBoss/HelpBox1(Clone)") != null && InputController.canInput, 10f);
		// The second line's move, once over, shows the boss card; its OK ends the lesson.
		Swipe(5, 6, 1, 0);
		Assert.Equal(4, gp.helpBossStage);
		Host.RunUntil(() => Help("HelpBoss/HelpBox2(Clone)/btnPurple(Clone)") != null && InputController.canInput, 10f);
		Assert.True(Help("HelpBoss/HelpBox2(Clone)/boss").activeSelf);
		Assert.Equal("The boss", Help("HelpBoss/HelpBox2(Clone)/title/title_text").GetComponent<Text>().text);
		TapOn(Help("HelpBoss/HelpBox2(Clone)/btnPurple(Clone)"));
		Host.RunUntil(() => gp.GetComponents<HelpBoss>().Length == 0 && InputController.canInput, 5f);
		Assert.Equal(0, gp.helpBossStage);
		Assert.Null(Help("HelpBoss"));
	}

	[Fact]
	public void LevelSevensBossLessonEndsOnItsCardWhenTheFirstLinesRefillTakesTheCandiesOfItsSecondLine()
	{
		// On this deal a refilled candy of colour 3 makes a line with the two that fell to rows 3 and 4.
		PlayLessonLevel(7, 12);
		GamePlay gp = GamePlay.instance;
		Host.RunUntil(() => Help("HelpBoss/HelpBox1(Clone)") != null && InputController.canInput, 10f);
		int moves = GamePlayUI.instance.moveCount;
		Swipe(4, 5, 0, 1);
		Host.RunUntil(() => Help("HelpBoss/HelpBox1(Clone)") != null && InputController.canInput, 10f);
		Swipe(5, 6, 1, 0);
		Assert.Equal(3, gp.helpBossStage);
		Assert.Equal(moves - 1, GamePlayUI.instance.moveCount);

		// The taught swipe made no line; the next line ends the move and shows the card, whose OK ends the lesson.
		FeatureTests.Swipe(FeatureTests.FindSwap(line => true));
		Assert.Equal(4, gp.helpBossStage);
		Host.RunUntil(() => Help("HelpBoss/HelpBox2(Clone)/btnPurple(Clone)") != null && InputController.canInput, 10f);
		TapOn(Help("HelpBoss/HelpBox2(Clone)/btnPurple(Clone)"));
		Host.RunUntil(() => gp.GetComponents<HelpBoss>().Length == 0 && InputController.canInput, 5f);
		Assert.Equal(0, gp.helpBossStage);
	}

	[Fact]
	public void ThePlusOneCandyOfLevelNinesLessonIsMatchedInItsSecondLineAndAddsAMove()
	{
		PlayLessonLevel(9);
		GamePlay gp = GamePlay.instance;
		GameObject plusOne = gp._BlockList[3][4]._Candy;
		Assert.Equal("7", plusOne.tag);
		int moves = GamePlayUI.instance.moveCount;

		// The first line moves it aside and back; the second takes it, and its move is added.
		Swipe(2, 4, 1, 0);
		Assert.Equal(2, gp.helpMatchonePlusStage);
		Assert.Same(plusOne, gp._BlockList[3][4]._Candy);
		Host.RunUntil(() => Help("HelpMatchOnePlus/HelpBox1(Clone)") != null && InputController.canInput, 10f);
		Swipe(3, 4, 1, 0);
		Assert.Null(gp.GetBlockFromCandy(plusOne));
		Host.RunUntil(() => GamePlayUI.instance.moveCount == moves - 1, 5f);
		Assert.Equal(moves - 1, GamePlayUI.instance.moveCount);
	}

	[Fact]
	public void TheMixerLessonOfLevelEighteenFillsItsColourBlastWithItsTwoLinesWhichThenBlastsForItsOrder()
	{
		PlayLessonLevel(18);
		GamePlay gp = GamePlay.instance;
		GameObject mixer = gp._BlockList[3][1]._Candy;
		Assert.Equal("13", mixer.tag);
		Assert.Equal("6", mixer.transform.Find("main").GetComponent<EasyFontTextMesh>().text);

		// Each taught line of the mixer's colour fills it by three.
		Swipe(1, 2, -1, 0);
		Assert.Equal(2, gp.helpMatchMixtureStage);
		Assert.Equal("3", mixer.transform.Find("main").GetComponent<EasyFontTextMesh>().text);
		Host.RunUntil(() => Help("HelpMatchMixture/HelpBox1(Clone)") != null && InputController.canInput, 10f);
		Swipe(1, 6, -1, 0);
		Host.RunUntil(() => gp.GetComponents<HelpMatchMixture>().Length == 0, 5f);

		// Full, it blasts at the end of the move: its order is met and its cell plays on.
		Assert.Equal(1, gp.colorBlastCounter);
		Assert.DoesNotContain(mixer, gp.colorBlastContainer);
		Assert.False(GamePlayUI.instance.ObjectiveRoot.Find("img-gameobjective-22/txt-Count").gameObject.activeSelf);
		Assert.NotEqual("13", gp._BlockList[3][1]._Candy.tag);
	}

	[Fact]
	public void AReturningPlayerAtLevelFourteenFindsTheFirstThreeBoostersOpenAndTheFourthLocked()
	{
		Host.OpenMap(14);
		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Assert.Equal(14, UserProfile.CurrentLevel);
		Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { 7, 8, 9, 10 }.Select(n => PlayerPrefs.GetInt("Power_" + n + "_Status", 0)));
		Assert.Equal(new[] { false, false, false, true }, new[] { 7, 8, 9, 10 }.Select(n => GameObject.Find("BoostScreen/BoostScreen-Content/powerContainer/power-" + n + "/img-locked") != null));
	}

	[Fact]
	public void TheStoryStepOfLevelTwentyOneShowsOverItsBoardAndItsOkStartsTheLevelsLesson()
	{
		// Level 21 is the first of the downloaded pack.
		WithPack((data, episodeUpdate) => {
			// The second session at an offer level opens the map under the startup offer.
			Host.OpenMap(21, () => Random.InitState(21), "StartupScreen", data, episodeUpdate);
			Host.Tap("StartupScreen/Content/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			Host.Tap("EpisodeScreen/btn-play");
			Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
			Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
			Host.RunUntil(() => Host.TopName == "StoryStep-4" && InputController.canInput, 10f);
			GamePlay gp = GamePlay.instance;
			Assert.True(GamePlayUI.instance.isGamePaused);
			Assert.Equal(1, PlayerPrefs.GetInt("StoryStep4Completed", 0));

			Host.Tap("StoryStep-4/MainContent/Bottom-Panel/btn-replay");
			Host.RunUntil(() => gp.GetComponents<HelpMatchDrop>().Length == 1, 5f);
			Assert.Equal("GamePlay", Host.TopName);
			Assert.False(GamePlayUI.instance.isGamePaused);
			Assert.Equal(1, gp.helpMatchDropStage);
			Host.RunUntil(() => Help("HelpMatchDrop/HelpBox1(Clone)") != null && InputController.canInput, 5f);
		});
	}

	[Fact]
	public void TheHammerLessonOfLevelSixteenMovesOnAsTheHammerIsChosenAndUsedAndEnds()
	{
		// A player with one hammer (power 2); the lesson points at it, then at the cell at row 3, column 3.
		Host.OpenMap(16, () => { Random.InitState(16); UserProfile.instance.SetPowerCount(2, 1); });
		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => GamePlay.instance != null && GamePlay.instance.helpSwapPowerStage == 1 && InputController.canInput, 20f);
		GamePlay gp = GamePlay.instance;
		Host.RunUntil(() => Help("HelpSwapPower/HelpBox1(Clone)/HelpText") != null && GameObject.Find("GamePlay/Power-Panel-Bottom/Power-2/handParent") != null, 5f);
		Assert.False(GamePlayUI.instance.PowerPanelBottom.transform.Find("Power-3").gameObject.activeSelf);

		Host.Tap("GamePlay/Power-Panel-Bottom/Power-2");
		Assert.Equal(2, gp.helpSwapPowerStage);
		BlockManager cell = gp._BlockList[3][3];
		Host.RunUntil(() => cell._Block.Find("handParent") != null, 5f);
		GameObject candy = cell._Candy;
		TapOn(cell._Block.gameObject);
		Host.RunUntil(() => gp.GetComponents<HelpSwapPower>().Length == 0 && InputController.canInput, 10f);

		Assert.Equal(0, gp.helpSwapPowerStage);
		Assert.Null(Help("HelpSwapPower"));
		Assert.NotSame(candy, cell._Candy);
		Assert.Equal(0, UserProfile.instance.GetPowerCount(2));
		Assert.True(GamePlayUI.instance.PowerPanelBottom.transform.Find("Power-3").gameObject.activeSelf);
	}

	[Fact]
	public void ThePowerLessonOfAPackLevelShowsOnItsDownloadedLevelMovesOnAsItsPowerIsUsedAndEnds()
	{
		WithPack((data, episodeUpdate) => {
			// The player comes back at level 22, the pack's lesson of power 4, with one of it.
			Host.OpenMap(22, () => { Random.InitState(22); UserProfile.instance.SetPowerCount(4, 1); }, "StartupScreen", data, episodeUpdate);
			Host.Tap("StartupScreen/Content/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			// The pre-level screen reads the level's downloaded file: it opens without an error.
			var thrown = new System.Collections.Generic.List<string>();
			System.Action<LogType, string> watch = (type, text) => { if (type == LogType.Exception) thrown.Add(text); };
			Debug.Logged += watch;
			Host.Tap("EpisodeScreen/btn-play");
			Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
			Debug.Logged -= watch;
			Assert.Empty(thrown);
			Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
			Host.RunUntil(() => GamePlay.instance != null && GamePlay.instance.helpIceCubePowerStage == 1 && InputController.canInput, 20f);
			GamePlay gp = GamePlay.instance;
			Host.RunUntil(() => GameObject.Find("GamePlay/Power-Panel-Bottom/Power-4/handParent") != null, 5f);
			Assert.Equal("The Glacier Maker fills a tray.", Help("HelpIceCubePower/HelpBox1(Clone)/HelpText").GetComponent<Text>().text);

			Host.Tap("GamePlay/Power-Panel-Bottom/Power-4");
			Assert.Equal(2, gp.helpIceCubePowerStage);
			BlockManager cell = gp._BlockList[1][2];
			Assert.Equal((int)BlockType.Key_Off, cell._BlockType);
			Host.RunUntil(() => cell._Block.Find("handParent") != null, 5f);
			TapOn(cell._Block.gameObject);
			Host.RunUntil(() => gp.GetComponents<HelpIceCubePower>().Length == 0 && InputController.canInput, 10f);
			Assert.Equal(0, gp.helpIceCubePowerStage);
			Assert.Null(Help("HelpIceCubePower"));
			Assert.Equal(0, UserProfile.instance.GetPowerCount(4));
			Assert.True(cell.IsCandyBlock);
		});
	}

	/// <summary>
	/// The episode-update row counts 40 levels, and the S3 folder holds the second episode's pack
	/// (levels 21-40): the map fetches it for a player at level 20, then the body goes on in that
	/// player's folder, with the row to give each later start.
	/// </summary>
	static void WithPack(System.Action<string, System.Action> body)
	{
		System.Action episodeUpdate = () => Amazon.DynamoDBv2.LocalTables.Put("icecreame_paradise_episodeupdate", new System.Collections.Generic.Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> {
			{ "AppVersion", new Amazon.DynamoDBv2.Model.AttributeValue { S = UserProfile.GameVersion } },
			{ "Platform", new Amazon.DynamoDBv2.Model.AttributeValue { S = "Google" } },
			{ "TotalLevels", new Amazon.DynamoDBv2.Model.AttributeValue { N = "40" } } });
		System.Environment.SetEnvironmentVariable("GAME_S3_FOLDER", System.IO.Path.Combine(System.AppContext.BaseDirectory, "S3"));
		try
		{
			using (PhpServer server = new PhpServer())
			{
				string data = Host.NewDataFolder();
				Host.OpenMap(20, episodeUpdate, dataPath: data);
				Host.RunRealTime(() => UserProfile.TotalLevels == 40, 10f);
				body(data, episodeUpdate);
			}
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
		}
	}

	// ---- driving the game as the player ----

	/// <summary>Boots a returning player whose furthest level is this one, lessons on, and plays it from the map until its lesson hands over input.</summary>
	static void PlayLessonLevel(int level, int seed = 0)
	{
		Host.OpenMap(level, () => Random.InitState(seed == 0 ? level : seed));
		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone && GamePlay.instance.helpLevel && !GamePlay.instance.boardGenerateMove && !GamePlay.instance.isAutoMatchOn && InputController.canInput, 10f);
		Assert.Equal(level, UserProfile.CurrentLevel);
	}

	/// <summary>The lesson's object at a path under the play screen, or null when it is not there (or hidden).</summary>
	internal static GameObject Help(string path)
	{
		return GameObject.Find("GamePlay/" + path);
	}

	/// <summary>Taps the screen where the object is, as the board camera sees it.</summary>
	internal static void TapOn(GameObject target)
	{
		Vector3 at = GameProcess.instance.boardCam.WorldToScreenPoint(target.transform.position);
		Input.HostTap(new Vector2(at.x, at.y));
		Player.Step(0.1f);
	}

	/// <summary>Drags the candy at (r, c) one cell towards (r + dr, c + dc) and lets the turn play out.</summary>
	static void Swipe(int r, int c, int dr, int dc)
	{
		Vector3 start = GameProcess.instance.boardCam.WorldToScreenPoint(GamePlay.instance._BlockList[r][c]._Block.position);
		Input.HostSwipe(new Vector2(start.x, start.y), new Vector2(dc * CellPixels, -dr * CellPixels));
		Player.Step(1f / 30f);
		Host.RunUntil(() => GamePlay.instance.gameOver || GamePlay.instance.gameComplete || (!GamePlay.instance.isAutoMatchOn && !GamePlay.instance.boardGenerateMove), 20f);
	}
}
