using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

/// <summary>
/// Counters, candy bags and ice bags, each played from the map on the level of its lesson with
/// the lesson's own moves: the piece is on the board where the lesson shows it, acts each move,
/// and is cleared or collected for the level's objective.
/// </summary>
public class CounterAndBagTests : IDisposable
{
	const float CellPixels = 153.6f;

	[Fact]
	public void CountersCountTheMovesDownALineOfTheirColourClearsOneAndTheOthersGoOffIntoCandiesToTheWin()
	{
		// Level 441: counters at row 1 column 1, row 3 columns 2 and 4 and row 5 column 5, 2 moves each.
		StartLevel(441);
		GamePlay gp = GamePlay.instance;
		List<GameObject> counters = new[] { gp._BlockList[1][1], gp._BlockList[3][2], gp._BlockList[3][4], gp._BlockList[5][5] }.Select(b => b._Candy).ToList();
		Assert.Equal(counters, gp.counterObjContainer);
		Assert.All(counters, c => Assert.Equal("35", c.tag));

		// The lesson takes only its taught swipe, which moves it on.
		int moves = GamePlayUI.instance.moveCount;
		Swipe(FindSwap(line => line.All(b => b._RowID > 5)));
		Assert.Equal(moves, GamePlayUI.instance.moveCount);
		Assert.Equal(1, gp.helpCounterObjStage);
		Swipe(new[] { 2, 5, -1, 0 });
		Assert.Equal(2, gp.helpCounterObjStage);
		Assert.All(counters, c => Assert.Equal("1", c.transform.Find("main").GetComponent<EasyFontTextMesh>().text));
		Assert.False(gp.gameComplete);

		// The lesson's second line, down column 1 through the first counter.
		int score = gp.levelScore;
		Swipe(new[] { 3, 0, 0, 1 });
		Assert.Empty(gp.counterObjContainer);
		// The lesson's last step is its card, at the end of the move.
		Assert.Equal(4, gp.helpCounterObjStage);
		// The others reached 0 and went off, each leaving a plain candy on its cell.
		foreach (BlockManager b in new[] { gp._BlockList[3][2], gp._BlockList[3][4], gp._BlockList[5][5] })
		{
			Assert.NotNull(b._Candy);
			Assert.Equal("0", b._Candy.tag);
		}
		Assert.True(gp.levelScore - score >= 2500 + 3 * 500);
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void ACandyBagGoesDownEachMoveIsFilledByLinesOfItsColourAndTheNextFallsInFromTheTopToTheWin()
	{
		// Level 581: a bag of colour 1 at row 2 column 4, filled by 3 lines; the order is 2 bags.
		StartLevel(581);
		GamePlay gp = GamePlay.instance;
		GameObject bag = gp._BlockList[2][4]._Candy;
		Assert.Equal("45", bag.tag);

		Swipe(new[] { 2, 4, 0, -1 });
		Assert.Equal(2, gp.HelpCandyBagStage);
		Assert.Same(bag, gp._BlockList[4][3]._Candy);
		Assert.Equal("2", bag.transform.Find("hide").GetComponent<TextMesh>().text);

		Swipe(new[] { 4, 3, 0, -1 });
		Assert.Same(bag, gp._BlockList[5][2]._Candy);

		Swipe(new[] { 6, 1, 0, 1 });
		Assert.Equal(1, gp.candyBagCounter);
		Assert.Empty(gp.CandybagContainer);
		Assert.Equal("1", gp.candyBagTxt.text);

		// The lesson has ended; the next bag falls in with the next move's new candies.
		Swipe(FindSwap(line => true));
		Assert.Equal(0, gp.HelpCandyBagStage);
		GameObject next = Assert.Single(gp.CandybagContainer);
		Assert.Empty(gp.topNo);
		for (int i = 0; i < 15 && !gp.gameComplete && !gp.gameOver; i++)
			Swipe(FindSwap(line => line.Contains(gp.GetBlockFromCandy(next))) ?? FindSwap(line => true));
		Assert.Equal(2, gp.candyBagCounter);
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void AnIceBagFilledByCandiesOfItsColourGoesDownToItsExitWhereItIsCollectedToTheWin()
	{
		// Level 161: an ice bag of colour 2 at row 5 column 3 takes 6 candies; its exit is under column 3.
		StartLevel(161);
		Host.RunUntil(() => Host.TopName == "StoryStep-2" && InputController.canInput, 5f);
		Host.Tap("StoryStep-2/MainContent/Bottom-Panel/btn-replay");
		Host.RunUntil(() => Host.TopName == "GamePlay" && InputController.canInput, 5f);
		GamePlay gp = GamePlay.instance;
		GameObject bag = gp._BlockList[5][3]._Candy;
		Assert.Equal("60", bag.tag);

		Swipe(new[] { 1, 4, 0, 1 });
		Assert.Equal(2, gp.helpIceBagStage);
		Assert.Same(bag, gp._BlockList[6][3]._Candy);
		Assert.Equal("3", bag.transform.Find("hide").GetComponent<TextMesh>().text);

		Swipe(new[] { 4, 3, -1, 0 });
		Assert.Same(bag, gp._BlockList[7][3]._Candy);
		Assert.Equal(0, gp.colorDiamondCounter);
		Assert.Equal(0, gp.helpIceBagStage);

		Swipe(FindSwap(line => true));
		Assert.Equal(1, gp.colorDiamondCounter);
		Assert.Empty(gp.colorDiamondContainer);
		Assert.True(gp.gameComplete);
	}

	// ---- the level and the moves (as FeatureTests plays them) ----

	static string TestLevels([CallerFilePath] string here = "")
	{
		return Path.Combine(Path.GetDirectoryName(here), "Levels");
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
	}

	/// <summary>The back end's level packs up to the level's episode, each level the level's file; the player opens the map and plays it.</summary>
	static void StartLevel(int level)
	{
		string s3 = Host.NewDataFolder();
		int episodes = (level - 1) / UserProfile.EpisodeTotalLevels + 1;
		string episode = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "S3", "icp-episode-2-xmls", "Episode-2.xml"));
		string file = File.ReadAllText(Path.Combine(TestLevels(), "Level-" + level + ".xml"));
		for (int e = 2; e <= episodes; e++)
		{
			string bucket = Directory.CreateDirectory(Path.Combine(s3, "icp-episode-" + e + "-xmls")).FullName;
			File.WriteAllText(Path.Combine(bucket, "Episode-" + e + ".xml"), episode.Replace("<EpisodeNumber value=\"2\" />", "<EpisodeNumber value=\"" + e + "\" />"));
			for (int l = (e - 1) * UserProfile.EpisodeTotalLevels + 1; l <= e * UserProfile.EpisodeTotalLevels; l++)
				File.WriteAllText(Path.Combine(bucket, "Level-" + l + ".xml"), file);
		}
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", s3);
		using (PhpServer server = new PhpServer())
		{
			Host.OpenMap(2, () => {
				UnityEngine.Random.InitState(level);
				LocalTables.Put("icecreame_paradise_episodeupdate", new Dictionary<string, AttributeValue> {
					{ "AppVersion", new AttributeValue { S = UserProfile.GameVersion } },
					{ "Platform", new AttributeValue { S = "Google" } },
					{ "TotalLevels", new AttributeValue { N = (episodes * UserProfile.EpisodeTotalLevels).ToString() } } });
			});
			Host.RunRealTime(() => UserProfile.TotalLevels >= level, 30f);
		}
		UserProfile.SetLastUnlokedLevel(level);
		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone && InputController.canInput, 10f);
		Host.RunUntil(() => TurnOver(), 20f);
		Assert.Equal(level, UserProfile.CurrentLevel);
	}

	static bool TurnOver()
	{
		GamePlay gp = GamePlay.instance;
		return gp.gameOver || gp.gameComplete || (InputController.canInput && !gp.isAutoMatchOn);
	}

	/// <summary>Drags the candy at {row, column} one cell by {dr, dc} and lets the turn play out.</summary>
	static void Swipe(int[] s)
	{
		Assert.NotNull(s);
		Vector3 start = GameProcess.instance.boardCam.WorldToScreenPoint(GamePlay.instance._BlockList[s[0]][s[1]]._Block.position);
		Input.HostSwipe(new Vector2(start.x, start.y), new Vector2(s[3] * CellPixels, -s[2] * CellPixels));
		Player.Step(1f / 30f);
		Host.RunUntil(TurnOver, 20f);
	}

	/// <summary>A swap of two candies (a candy bag is one) that makes a line of three or more the filter accepts.</summary>
	static int[] FindSwap(Func<List<BlockManager>, bool> filter)
	{
		List<List<BlockManager>> board = GamePlay.instance._BlockList;
		foreach (BlockManager a in board.SelectMany(r => r).Reverse())
		{
			foreach (BlockManager b in new[] { a._RightAdjacentBlock, a._DownAdjacentBlock })
			{
				if (Colour(a) == 0 || Colour(b) == 0 || Colour(a) == Colour(b))
					continue;
				Dictionary<BlockManager, int> swapped = new Dictionary<BlockManager, int> { { a, Colour(b) }, { b, Colour(a) } };
				foreach (BlockManager end in new[] { a, b })
				{
					List<BlockManager> line = LineThrough(end, swapped);
					if (line.Count >= 3 && filter(line.Select(c => c == a ? b : c == b ? a : c).ToList()))
						return new[] { a._RowID, a._ColumnID, b._RowID - a._RowID, b._ColumnID - a._ColumnID };
				}
			}
		}
		return null;
	}

	/// <summary>The colour of a plain candy or a candy bag, 0 for anything else.</summary>
	static int Colour(BlockManager b, Dictionary<BlockManager, int> swapped = null)
	{
		int c;
		if (swapped != null && swapped.TryGetValue(b, out c))
			return c;
		bool movable = b != null && b.IsCandyBlock && b._Candy != null && (b._Candy.tag == "0" || b._Candy.tag == "45");
		return movable ? GamePlay.CandyColour(b._Candy) : 0;
	}

	static List<BlockManager> LineThrough(BlockManager end, Dictionary<BlockManager, int> swapped)
	{
		int k = Colour(end, swapped);
		List<BlockManager> h = new List<BlockManager> { end }, v = new List<BlockManager> { end };
		for (BlockManager n = end._LeftAdjacentBlock; n != null && Colour(n, swapped) == k; n = n._LeftAdjacentBlock) h.Add(n);
		for (BlockManager n = end._RightAdjacentBlock; n != null && Colour(n, swapped) == k; n = n._RightAdjacentBlock) h.Add(n);
		for (BlockManager n = end._UpAdjacentBlock; n != null && Colour(n, swapped) == k; n = n._UpAdjacentBlock) v.Add(n);
		for (BlockManager n = end._DownAdjacentBlock; n != null && Colour(n, swapped) == k; n = n._DownAdjacentBlock) v.Add(n);
		return h.Count >= v.Count ? h : v;
	}
}
