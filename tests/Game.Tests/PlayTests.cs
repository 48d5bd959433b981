using System.Collections.Generic;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

public class PlayTests : System.IDisposable
{
	public void Dispose()
	{
		Resources.Root = null;
	}

	// One cell of the board in screen pixels: a drag this long moves a candy one cell.
	const float CellPixels = 153.6f;

	[Fact]
	public void ASwipeMakingALineOfThreeClearsItRefillsScoresAndTakesAMove()
	{
		StartLevelFromMap(5);
		int moves = GamePlayUI.instance.moveCount;
		int[] swap = FindSwap(3);
		List<BlockManager> line = LineAfterSwap(swap);

		HashSet<BlockManager> emptied = Swipe(swap[0], swap[1], swap[2], swap[3]);

		// The line's cells were emptied, then every cell was filled again from above.
		Assert.Subset(emptied, new HashSet<BlockManager>(line));
		Assert.All(Cells().Where(b => b.IsCandyBlock), b => Assert.NotNull(b._Candy));
		Assert.True(GamePlay.instance.levelScore > 0);
		Assert.Equal(moves - 1, GamePlayUI.instance.moveCount);
	}

	[Fact]
	public void NewPlayersFirstLevelIsBuiltFromItsFileAndWonByItsScore()
	{
		StartFirstLevel();
		GamePlay gp = GamePlay.instance;
		Assert.Equal(9, gp._BlockList.Count);
		Assert.All(gp._BlockList, row => Assert.Equal(9, row.Count));
		// Level-1.xml: candy1 at cells 22, 29, 30, 32 (row 2 column 4, row 3 columns 2, 3, 5), candy2 at 31.
		Assert.Equal(new[] { 1, 1, 1, 2, 1 }, new[] { Colour(2, 4), Colour(3, 2), Colour(3, 3), Colour(3, 4), Colour(3, 5) });
		Assert.Equal(20, GamePlayUI.instance.moveCount);

		// The lesson: the candy above the gap goes down into it, then the striped candy is used.
		Swipe(2, 4, 1, 0);
		Assert.Equal(19, GamePlayUI.instance.moveCount);
		int[] stripe = FindSwapWith(3, 4);
		Swipe(stripe[0], stripe[1], stripe[2], stripe[3]);
		PlayUntilOver();

		Assert.True(gp.gameComplete && !gp.gameOver);
		Assert.True(gp.levelScore >= gp.targetScore);
		// The level's leaderboard shows first; its button opens the result screen.
		Host.RunUntil(() => Host.TopName == "LeaderBoardScreen" && InputController.canInput, 30f);
		Host.Tap("LeaderBoardScreen/MainContent/btn-gotit");
		Host.RunUntil(() => Host.TopName == "LevelComplete", 5f);
		int score = gp.levelScore, stars = gp.starsInLevel;
		Assert.Equal(2, UserProfile.LastUnlokedLevel);
		Assert.Equal(score, UserProfile.instance.GetLevelData(1).LevelScore);

		// The result screen shows the level's stars and counts its score up.
		LevelTournament_LevelComplete result = StackManager.instance.PeekScreen().GetComponent<LevelTournament_LevelComplete>();
		Host.RunUntil(() => result.ScoreText.text == score.ToString("##,#", System.Globalization.CultureInfo.InvariantCulture), 10f);
		Assert.InRange(stars, 1, 3);
		Assert.Equal(stars, new[] { result.star1, result.star2, result.star3 }.Count(s => s.Find("star_levelComplete").gameObject.activeSelf));
		Assert.Equal("Level 1 complete", result.levelTitle.text);

		// Next: back on the map, where level 2 is open.
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap("LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
		Assert.Null(GamePlay.instance);
		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-2");
		Host.RunUntil(() => Host.TopName == "BoostScreen", 5f);
		Assert.Equal(2, UserProfile.CurrentLevel);
	}

	[Fact]
	public void RunningOutOfMovesOpensTheRescueThenTheFailScreenToRetryOrLeave()
	{
		StartLevelFromMap(6);
		int moves = GamePlayUI.instance.moveCount;
		RunOutOfMovesAndRefuseTheRescue();
		// The fail screen lists the objective left: the jelly still on the board.
		LevelTournament_10_LevelFail fail = StackManager.instance.PeekScreen().GetComponent<LevelTournament_10_LevelFail>();
		Assert.Equal("Level 6 failed", fail.transform.Find("LevelFailed-Content/MainContent/Top-Panel/Image-Header/Text").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Contains(fail.ObjectiveTemplate.parent.Cast<Transform>(), o => o.gameObject.activeSelf && o.GetChild(1).GetComponent<UnityEngine.UI.Text>().text == GamePlay.instance.jellyCounter.ToString());

		// Retry: the level's pre-level screen over the map, then the level again for one more life.
		int lives = LifeController.instance.livesCount;
		Host.Tap("LevelFail/LevelFailed-Content/MainContent/Bottom-Panel/btn-replay");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 10f);
		Assert.Null(GamePlay.instance);
		Assert.True(GameObject.Find("EpisodeScreen").activeInHierarchy);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone && !GamePlayUI.instance.isHelpOnScreen, 10f);
		Settle();
		Assert.Equal(6, UserProfile.CurrentLevel);
		Assert.Equal(moves, GamePlayUI.instance.moveCount);
		Assert.Equal(lives - 1, LifeController.instance.livesCount);

		// Close: back on the map.
		RunOutOfMovesAndRefuseTheRescue();
		Host.Tap("LevelFail/LevelFailed-Content/MainContent/Top-Panel/btn-close");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
		Assert.Null(GamePlay.instance);
		Player.Step(1f);
		Assert.Equal("EpisodeScreen", Host.TopName);
	}

	/// <summary>Plays the last move without reaching the objective, then closes the rescue offer.</summary>
	static void RunOutOfMovesAndRefuseTheRescue()
	{
		GamePlayUI.instance.moveCount = 1;
		int[] swap = FindSwap(3);
		Swipe(swap[0], swap[1], swap[2], swap[3]);
		Assert.True(GamePlay.instance.gameOver);
		Assert.Equal(0, GamePlayUI.instance.moveCount);
		Host.RunUntil(() => Host.TopName == "RescueScreen" && InputController.canInput, 10f);
		Host.Tap("RescueScreen/MainContent/btn-close");
		Host.RunUntil(() => Host.TopName == "LevelFail" && InputController.canInput, 10f);
	}

	[Fact]
	public void ASwapThatMakesNoLineSwapsBackAndTakesNoMove()
	{
		StartLevelFromMap(5);
		int moves = GamePlayUI.instance.moveCount;
		int[] swap = FindSwap(0);
		GameObject first = GamePlay.instance._BlockList[swap[0]][swap[1]]._Candy;
		GameObject second = GamePlay.instance._BlockList[swap[0] + swap[2]][swap[1] + swap[3]]._Candy;

		Swipe(swap[0], swap[1], swap[2], swap[3]);

		Assert.Same(first, GamePlay.instance._BlockList[swap[0]][swap[1]]._Candy);
		Assert.Same(second, GamePlay.instance._BlockList[swap[0] + swap[2]][swap[1] + swap[3]]._Candy);
		Assert.Equal(moves, GamePlayUI.instance.moveCount);
		Assert.Equal(0, GamePlay.instance.levelScore);
	}

	[Fact]
	public void ALineOfFourLeavesAStripedCandyWhereTheSwipeEnded()
	{
		// Level 1: row 3 is red, red, blue, red with a red candy above the blue; the lesson's first swipe moves it down.
		StartFirstLevel();
		GameObject swiped = GamePlay.instance._BlockList[2][4]._Candy;
		BlockManager end = GamePlay.instance._BlockList[3][4];
		bool striped = false;

		// Watched frame by frame: a later line from the falling candies may set the stripe off.
		Swipe(2, 4, 1, 0, () => striped |= end._Candy == swiped && (swiped.tag == "1" || swiped.tag == "2"));

		Assert.True(striped, "no striped candy where the swipe ended");
		Assert.Equal(1, GamePlay.CandyColour(swiped));
	}

	[Fact]
	public void JellyUnderALineLosesALayer()
	{
		StartLevelFromMap(6);
		GamePlay gp = GamePlay.instance;
		int jelly = gp.jellyCounter;
		int[] swap = FindSwap(3, line => line.Any(b => b._BlockType == 42 || b._BlockType == 43));
		List<BlockManager> line = LineAfterSwap(swap);
		Dictionary<BlockManager, int> layers = line.ToDictionary(b => b, b => JellyLayers(b._BlockType));

		Swipe(swap[0], swap[1], swap[2], swap[3]);

		Assert.All(line, b => Assert.True(JellyLayers(b._BlockType) < layers[b] || layers[b] == 0, b + " kept its jelly"));
		Assert.True(gp.jellyCounter <= jelly - layers.Values.Count(v => v > 0));
		Assert.Equal(gp.jellyCounter.ToString(), gp.jellyTxt.text);
	}

	[Fact]
	public void AnOrderCountsTheCandiesOfItsColourMatched()
	{
		// Level 13 orders 20 red (candy 1) and 15 yellow (candy 3), among others.
		StartLevelFromMap(13);
		GamePlay gp = GamePlay.instance;
		int[] swap = FindSwap(3, line => line.Count(b => GamePlay.CandyColour(b._Candy) == 1) >= 2)
			?? FindSwap(3, line => line.Count(b => GamePlay.CandyColour(b._Candy) == 3) >= 2);
		Assert.NotNull(swap);
		bool red = LineAfterSwap(swap).Count(b => GamePlay.CandyColour(b._Candy) == 1) >= 2;

		Swipe(swap[0], swap[1], swap[2], swap[3]);

		int counted = red ? gp.candy1Counter : gp.candy3Counter;
		Assert.True(counted >= 3);
		Assert.Equal(((red ? 20 : 15) - counted).ToString(), (red ? gp.candy1Txt : gp.candy3Txt).text);
	}

	[Fact]
	public void AStoneNextToALineLosesALayerAndItsLastLayerFreesTheCell()
	{
		// Level 11: single stones (14) on row 5 and double stones (11) on row 6, 13 layers in all.
		StartLevelFromMap(11);
		GamePlay gp = GamePlay.instance;
		Assert.Equal(13, gp.stoneCounter);
		int[] swap = FindSwap(3, line => line.Any(b => b._AdjacentBlocks.Any(IsSingleStone)));
		BlockManager stone = LineAfterSwap(swap).SelectMany(b => b._AdjacentBlocks).First(IsSingleStone);

		Swipe(swap[0], swap[1], swap[2], swap[3]);

		Assert.True(stone.IsCandyBlock, stone + " is still a stone");
		Assert.NotNull(stone._Candy);
		Assert.True(gp.stoneCounter <= 12);
		Assert.Equal(gp.stoneCounter.ToString(), gp.stoneTxt.text);
	}

	[Fact]
	public void ABoardLeftWithNoMoveIsShuffledAndPlayGoesOn()
	{
		// The line of colour 1 leaves (with this seed) a row with no move: it is shuffled around a
		// line of colour 2, and the level goes on with the moves left.
		StartTestLevel("StuckAfterALine");
		GamePlay gp = GamePlay.instance;
		bool shuffled = false;

		Vector3 start = GameProcess.instance.boardCam.WorldToScreenPoint(gp._BlockList[0][0]._Block.position);
		Input.HostSwipe(new Vector2(start.x, start.y), new Vector2(CellPixels, 0f));
		Host.RunUntil(() => (shuffled |= gp.shuffling) && !gp.shuffling && InputController.canInput || gp.gameOver, 20f);

		Assert.False(gp.gameOver || gp.noMatchCase);
		Assert.Equal(29, GamePlayUI.instance.moveCount);
		Assert.Equal("GamePlay", Host.TopName);

		// The shuffle's own lines leave no turn open: the next swipe is taken.
		GameObject second = gp._BlockList[0][1]._Candy;
		bool taken = false;
		Swipe(0, 0, 0, 1, () => taken |= gp._BlockList[0][0]._Candy == second);
		Assert.True(taken, "the swipe after the shuffle was not taken");
	}

	[Fact]
	public void ATimedLevelCountsItsSecondsDownAndEndsAtZero()
	{
		StartTestLevel("Timed");
		int seconds = GamePlay.instance.timeCounter;

		Player.Step(8f);
		Assert.InRange(GamePlay.instance.timeCounter, seconds - 9, seconds - 7);
		Assert.Equal(GamePlay.instance.timeCounter.ToString(), GamePlayUI.instance.txtMoves.text);

		Host.RunUntil(() => Host.TopName == "RescueScreen", seconds);
		Assert.Equal(0, GamePlay.instance.timeCounter);
		Assert.True(GamePlay.instance.gameOver);
	}

	[Fact]
	public void A2x2SquareLeavesAPlusPowerWhereTheSwipeEnded()
	{
		StartTestLevel("Square");
		GamePlay gp = GamePlay.instance;
		BlockManager end = gp._BlockList[1][0];
		bool plus = false;

		Swipe(2, 0, -1, 0, () => plus |= end._Candy != null && end._Candy.tag == "27");

		Assert.True(plus, "no plus power where the swipe ended");
		Assert.Equal(19, GamePlayUI.instance.moveCount);
	}

	[Fact]
	public void TwoRainbowsSwappedTogetherSendTheirTrailsToEveryCandyAndClearTheBoard()
	{
		StartTestLevel("Rainbows");
		GamePlay gp = GamePlay.instance;
		Swipe(3, 2, 1, 0);
		Swipe(6, 2, -1, 0);
		Assert.Equal("4", gp._BlockList[4][2]._Candy.tag);
		Assert.Equal("4", gp._BlockList[5][2]._Candy.tag);
		int candies = Cells().Count(b => b.IsCandyBlock && b._Candy != null) - 1;
		Transform pool = ParticleSpawner.ParticlePool.transform;
		System.Func<int> trails = () => pool.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.name.StartsWith("five match trail"));
		int before = trails();
		int most = 0;

		Swipe(4, 2, 1, 0, () => most = System.Math.Max(most, trails() - before));

		Assert.Equal(candies, most);
		Assert.Equal(1, gp.chocChoc);
	}

	[Fact]
	public void ThePlayScreenShowsTheLevelsMovesScoreAndObjectivesOnItsOwnTexts()
	{
		// Level 6: 25 moves, 27 jelly layers.
		StartLevelFromMap(6);
		System.Func<string, string> text = path => GameObject.Find("GamePlay/" + path).GetComponent<UnityEngine.UI.Text>().text;
		Assert.Equal("25", text("Top-Panel/Cart/Moves-Panel/txt-Moves"));
		Assert.Equal("6", text("Level-No-Container/level-name-bg-P/txt-level-no"));
		Assert.Equal("27", text("Top-Panel/Objective-Root/ObjectiveContainer/ObjJelly/txt-Count"));
		Assert.Null(GameObject.Find("GamePlay/Top-Panel/Objective-Root/ObjectiveContainer/ObjStone"));

		int[] swap = FindSwap(3, line => line.Any(b => b._BlockType == 42 || b._BlockType == 43));
		Swipe(swap[0], swap[1], swap[2], swap[3]);

		GamePlay gp = GamePlay.instance;
		Assert.Equal("24", text("Top-Panel/Cart/Moves-Panel/txt-Moves"));
		Assert.Equal(gp.levelScore.ToString("##,#", System.Globalization.CultureInfo.InvariantCulture), text("Level-No-Container/level-name-bg-P/txt-Score"));
		Assert.Equal(gp.jellyCounter.ToString(), text("Top-Panel/Objective-Root/ObjectiveContainer/ObjJelly/txt-Count"));
		Assert.True(gp.jellyCounter < 27);
	}

	[Fact]
	public void ABoardDealtWithNoMoveIsShuffledUntilItHoldsOne()
	{
		// One row dealt with no move: with this seed the first shuffle's line of colour 1 clears
		// and what falls in leaves no move again, so the board is shuffled again.
		StartTestLevel("NoMoveDealt");
		GamePlay gp = GamePlay.instance;
		bool shuffled = false;
		Host.RunUntil(() => (shuffled |= gp.shuffling) && !gp.shuffling && InputController.canInput || gp.gameOver, 40f);

		Assert.False(gp.gameOver);
		int[] swap = FindSwap(3);
		Assert.NotNull(swap);
		Swipe(swap[0], swap[1], swap[2], swap[3]);
		Assert.Equal(29, GamePlayUI.instance.moveCount);
	}

	static bool IsSingleStone(BlockManager b)
	{
		return b._BlockType == (int)BlockType.SINGLE_GLASS_BLOCK;
	}

	static int JellyLayers(int type)
	{
		return type == 42 || type == 44 ? 2 : type == 43 || type == 45 ? 1 : 0;
	}

	// ---- driving the game as the player ----

	/// <summary>Boots a new player and takes the first Play: the intro goes straight to level 1 and its lesson.</summary>
	static void StartFirstLevel()
	{
		Host.Boot();
		Random.InitState(1);
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap("MainMenu/MainMenu-Content/btn-play");
		// The story's first step shows over the board; its OK closes it.
		Host.RunUntil(() => Host.TopName == "StoryStep-1-Intro" && InputController.canInput, 10f);
		Host.Tap("StoryStep-1-Intro/MainContent/Bottom-Panel/btn-replay");
		Host.RunUntil(() => Host.TopName == "GamePlay", 5f);
		// The lesson hands over input while the new board still settles (that settle takes no move).
		Host.RunUntil(() => GamePlay.instance != null && GamePlay.instance.GetComponents<HelpMatch4>().Length > 0 && !GamePlay.instance.boardGenerateMove && !GamePlay.instance.isAutoMatchOn && InputController.canInput, 10f);
	}

	/// <summary>Boots a player whose furthest level is this one (a level without a lesson) and plays it from the map.</summary>
	static void StartLevelFromMap(int level)
	{
		Host.Boot();
		Random.InitState(level);
		MegaBonusManager.instance.ShowDailyBonus = false;
		PlayerPrefs.SetInt("Level1PlayedFirstTime", 1);
		UserProfile.SetLastUnlokedLevel(level);
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap("MainMenu/MainMenu-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		// The board settles, then the level hands over input.
		Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone && !GamePlayUI.instance.isHelpOnScreen, 10f);
		Settle();
	}

	/// <summary>
	/// Plays a level written for a test (Levels/&lt;name&gt;.xml here) from the map as the game's
	/// level 5, in place of the shipped one in a copy of the game's Resources.
	/// </summary>
	internal static void StartTestLevel(string name)
	{
		CopyResourcesWithTestLevel(name, 5);
		StartLevelFromMap(5);
	}

	/// <summary>The game's Resources in a copy whose levels 5 up to the given one are the test level.</summary>
	internal static void CopyResourcesWithTestLevel(string name, int upTo)
	{
		string root = Host.NewDataFolder();
		foreach (string file in System.IO.Directory.GetFiles(Resources.Root, "*", System.IO.SearchOption.AllDirectories))
		{
			string copy = System.IO.Path.Combine(root, System.IO.Path.GetRelativePath(Resources.Root, file));
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(copy));
			System.IO.File.Copy(file, copy);
		}
		for (int n = 5; n <= upTo; n++)
			System.IO.File.Copy(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Levels", name + ".xml"), System.IO.Path.Combine(root, "Xmls", "Levels", "Level-" + n + ".xml"), true);
		Resources.Root = root;
	}

	static void Settle()
	{
		Host.RunUntil(() => GamePlay.instance.gameOver || GamePlay.instance.gameComplete || (InputController.canInput && !GamePlay.instance.isAutoMatchOn), 20f);
	}

	/// <summary>
	/// Drags the candy at (r, c) one cell towards (r + dr, c + dc) and lets the turn play out.
	/// Returns the cells seen without a candy meanwhile.
	/// </summary>
	static HashSet<BlockManager> Swipe(int r, int c, int dr, int dc, System.Action eachFrame = null)
	{
		HashSet<BlockManager> emptied = new HashSet<BlockManager>();
		Vector3 start = GameProcess.instance.boardCam.WorldToScreenPoint(GamePlay.instance._BlockList[r][c]._Block.position);
		Input.HostSwipe(new Vector2(start.x, start.y), new Vector2(dc * CellPixels, -dr * CellPixels));
		for (float t = 0f; !(GamePlay.instance.gameOver || GamePlay.instance.gameComplete || (InputController.canInput && !GamePlay.instance.isAutoMatchOn)); t += 1f / 30f)
		{
			Assert.True(t < 20f, "the turn did not end: input " + InputController.canInput + ", auto match " + GamePlay.instance.isAutoMatchOn + ", move finished " + GamePlay.instance.finishMoveCalled);
			Player.Step(1f / 30f);
			if (eachFrame != null)
				eachFrame();
			emptied.UnionWith(Cells().Where(b => b.IsCandyBlock && b._Candy == null));
		}
		return emptied;
	}

	/// <summary>Swipes lines until the level is won or lost.</summary>
	static void PlayUntilOver()
	{
		for (int i = 0; i < 40 && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete; i++)
		{
			int[] swap = FindSwap(3) ?? FindSwap(4) ?? FindSwap(5);
			Assert.NotNull(swap);
			Swipe(swap[0], swap[1], swap[2], swap[3]);
		}
		Assert.True(GamePlay.instance.gameOver || GamePlay.instance.gameComplete, "the level did not end");
	}

	// ---- reading the board ----

	static IEnumerable<BlockManager> Cells()
	{
		return GamePlay.instance._BlockList.SelectMany(row => row);
	}

	static int Colour(int r, int c)
	{
		return GamePlay.CandyColour(GamePlay.instance._BlockList[r][c]._Candy);
	}

	/// <summary>The colours of the plain candies; 0 for anything else.</summary>
	static int[,] Colours()
	{
		List<List<BlockManager>> board = GamePlay.instance._BlockList;
		int[,] colours = new int[board.Count, board[0].Count];
		foreach (BlockManager b in Cells())
		{
			if (b.IsCandyBlock && b._Candy != null && b._Candy.tag == "0")
				colours[b._RowID, b._ColumnID] = GamePlay.CandyColour(b._Candy);
		}
		return colours;
	}

	static int At(int[,] colours, int r, int c)
	{
		return r < 0 || c < 0 || r >= colours.GetLength(0) || c >= colours.GetLength(1) ? 0 : colours[r, c];
	}

	/// <summary>The longest line through (r, c) as cells {row, column}, the cell included.</summary>
	static List<int[]> LineThrough(int[,] colours, int r, int c)
	{
		int k = colours[r, c];
		List<int[]> h = new List<int[]> { new[] { r, c } }, v = new List<int[]> { new[] { r, c } };
		if (k == 0)
			return h;
		for (int j = c - 1; At(colours, r, j) == k; j--) h.Add(new[] { r, j });
		for (int j = c + 1; At(colours, r, j) == k; j++) h.Add(new[] { r, j });
		for (int i = r - 1; At(colours, i, c) == k; i--) v.Add(new[] { i, c });
		for (int i = r + 1; At(colours, i, c) == k; i++) v.Add(new[] { i, c });
		return h.Count >= v.Count ? h : v;
	}

	/// <summary>True when (r, c) is in a 2x2 square of its colour (a match of its own).</summary>
	static bool InSquare(int[,] colours, int r, int c)
	{
		int k = colours[r, c];
		foreach (int dr in new[] { -1, 1 })
			foreach (int dc in new[] { -1, 1 })
				if (k != 0 && At(colours, r + dr, c) == k && At(colours, r, c + dc) == k && At(colours, r + dr, c + dc) == k)
					return true;
		return false;
	}

	static void Exchange(int[,] colours, int[] swap)
	{
		int a = colours[swap[0], swap[1]];
		colours[swap[0], swap[1]] = colours[swap[0] + swap[2], swap[1] + swap[3]];
		colours[swap[0] + swap[2], swap[1] + swap[3]] = a;
	}

	/// <summary>
	/// The line a swap makes, as board cells ordered top-left first: only one of the two swapped
	/// candies may make a line.
	/// </summary>
	static List<BlockManager> LineAfterSwap(int[] swap)
	{
		int[,] colours = Colours();
		Exchange(colours, swap);
		List<int[]> a = LineThrough(colours, swap[0], swap[1]);
		List<int[]> b = LineThrough(colours, swap[0] + swap[2], swap[1] + swap[3]);
		List<int[]> line = a.Count >= 3 ? a : b;
		return line.OrderBy(p => p[0]).ThenBy(p => p[1]).Select(p => GamePlay.instance._BlockList[p[0]][p[1]]).ToList();
	}

	/// <summary>
	/// A swap {row, column, dr, dc} of two plain candies of different colours whose longest line is
	/// exactly the given length (0: no line), made by one of them only, that makes no 2x2 square
	/// and that the filter accepts; null if the board has none.
	/// </summary>
	static int[] FindSwap(int length, System.Func<List<BlockManager>, bool> filter = null)
	{
		int[,] colours = Colours();
		for (int r = colours.GetLength(0) - 1; r >= 0; r--)
		{
			for (int c = 0; c < colours.GetLength(1); c++)
			{
				foreach (int[] d in new[] { new[] { 0, 1 }, new[] { 1, 0 } })
				{
					int[] swap = { r, c, d[0], d[1] };
					int r2 = r + d[0], c2 = c + d[1];
					if (r2 >= colours.GetLength(0) || c2 >= colours.GetLength(1) || colours[r, c] == 0 || colours[r2, c2] == 0 || colours[r, c] == colours[r2, c2])
						continue;
					Exchange(colours, swap);
					int a = LineThrough(colours, r, c).Count, b = LineThrough(colours, r2, c2).Count;
					bool square = InSquare(colours, r, c) || InSquare(colours, r2, c2);
					Exchange(colours, swap);
					bool fits = length == 0 ? a < 3 && b < 3 : (a == length && b < 3) || (b == length && a < 3);
					if (fits && !square && (filter == null || filter(LineAfterSwap(swap))))
						return swap;
				}
			}
		}
		return null;
	}

	/// <summary>A swap of the candy at (r, c) with a neighbour, making a line if one does.</summary>
	static int[] FindSwapWith(int r, int c)
	{
		int[,] colours = Colours();
		colours[r, c] = Colour(r, c);
		int[][] dirs = { new[] { 1, 0 }, new[] { 0, 1 }, new[] { 0, -1 }, new[] { -1, 0 } };
		foreach (int[] d in dirs)
		{
			int[] swap = { r, c, d[0], d[1] };
			if (At(colours, r + d[0], c + d[1]) == 0)
				continue;
			Exchange(colours, swap);
			bool line = LineThrough(colours, r + d[0], c + d[1]).Count >= 3;
			Exchange(colours, swap);
			if (line)
				return swap;
		}
		return new[] { r, c, 1, 0 };
	}
}
