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
/// The board features of the later levels, each played on its level from the map: its piece is
/// on the board, acts on its turn and is cleared as its lesson says, and its objective counts.
/// </summary>
public class FeatureTests : IDisposable
{
	const float CellPixels = 153.6f;

	[Fact]
	public void BombsCountDownEachMoveAreClearedByALineAndOneAtZeroLosesTheLevel()
	{
		// Level 41: bombs at row 4 column 1 (in the line of the first swap) and row 8 column 8, 3 moves each.
		StartLevel(41);
		// The level's story step comes first; its button closes it.
		Host.RunUntil(() => Host.TopName == "StoryStep-5" && InputController.canInput, 5f);
		Host.Tap("StoryStep-5/MainContent/Bottom-Panel/btn-replay");
		Host.RunUntil(() => Host.TopName == "GamePlay" && InputController.canInput, 5f);
		GamePlay gp = GamePlay.instance;
		GameObject far = gp._BlockList[8][8]._Candy;
		Assert.Equal(2, gp.allBombCounter.Count);
		Assert.Equal("5", far.tag);

		Swipe(new[] { 3, 2, 1, 0 });
		Assert.Single(gp.allBombCounter);
		Assert.Equal("2", far.transform.GetChild(0).GetComponent<TextMesh>().text);

		Swipe(FindSwap(line => line.All(b => b._RowID < 6)));
		Assert.False(gp.gameOver);
		Swipe(FindSwap(line => line.All(b => b._RowID < 6)));
		Assert.Equal("0", far.transform.GetChild(0).GetComponent<TextMesh>().text);
		Assert.True(gp.gameOver);
		Host.RunUntil(() => Host.TopName == "RescueScreen", 10f);
	}

	[Fact]
	public void LicoriceBesideALineBreaksLayerByLayerAndCountsToTheWin()
	{
		// Level 61: licorice at row 5 columns 1 and 3, two-layer licorice at column 2; the order is 5: two shells fall in from the top.
		StartLevel(61);
		GamePlay gp = GamePlay.instance;
		GameObject twoLayer = gp._BlockList[5][2]._Candy;
		Assert.Equal("8", twoLayer.tag);
		Assert.Equal("8", gp._BlockList[5][1]._Candy.tag);

		Swipe(new[] { 3, 2, 1, 0 });
		Assert.Equal(2, gp.ObjectBreakCounter);
		Assert.Equal("1", twoLayer.transform.Find("layer").GetComponent<TextMesh>().text);
		Assert.Equal("3", gp.objBreakTxt.text);

		BlockManager left = gp.GetBlockFromCandy(twoLayer);
		Swipe(FindSwap(line => line.Any(b => b._AdjacentBlocks.Contains(left))));
		Assert.Equal(3, gp.ObjectBreakCounter);
		Assert.Null(gp.GetBlockFromCandy(twoLayer));

		// The shells (Top kinds 63 and 79) fell in from the top as licorice of one and two layers.
		List<BlockManager> shells = gp._BlockList.SelectMany(r => r).Where(b => b._Candy != null && b._Candy.tag == "8").ToList();
		Assert.Equal(new[] { "1", "2" }, shells.Select(b => b._Candy.transform.Find("layer").GetComponent<TextMesh>().text).OrderBy(t => t));
		for (int i = 0; i < 15 && !gp.gameComplete; i++)
			Swipe(FindSwap(line => line.Any(b => b._AdjacentBlocks.Any(a => a._Candy != null && a._Candy.tag == "8"))) ?? FindSwap(line => true));
		Assert.Equal(5, gp.ObjectBreakCounter);
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void SpreadJamSpreadsOnAMoveThatMissesItAndLinesBesideItClearItToTheWin()
	{
		// Level 1401: jam at row 5 columns 1 to 3; the order is 4 jam cells cleared.
		StartLevel(1401);
		GamePlay gp = GamePlay.instance;
		Assert.Equal(3, gp.InfectedBlocks.Count);
		Assert.True(gp.infect);

		Swipe(FindSwap(line => line.All(b => b._RowID < 2)));
		Assert.Equal(4, gp.InfectedBlocks.Count);
		Assert.Contains(gp.InfectedBlocks, b => b._BlockType >= 36 && b._BlockType <= 38);

		for (int i = 0; i < 10 && !gp.gameComplete; i++)
		{
			int cleared = gp.spreadJamCounter;
			Swipe(FindSwap(line => line.Any(b => b._AdjacentBlocks.Any(gp.InfectedBlocks.Contains))));
			Assert.True(gp.spreadJamCounter > cleared);
		}
		Assert.True(gp.gameComplete);
		Assert.All(gp._BlockList.SelectMany(r => r), b => Assert.False(b._BlockType >= 18 && b._BlockType <= 20));
	}

	[Fact]
	public void ARowAndAColumnSlideEveryThirdMoveTakingACandyOffOneEndAndANewOneInAtTheOther()
	{
		// Level 101: the bottom row slides towards column 0 and the last column down, every 3 moves.
		StartLevel(101);
		GamePlay gp = GamePlay.instance;
		List<GameObject> row = gp._BlockList[8].Select(b => b._Candy).ToList();
		List<GameObject> column = gp._BlockList.Select(r => r[8]._Candy).ToList();

		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(row, gp._BlockList[8].Select(b => b._Candy));
			Swipe(FindSwap(line => line.All(b => b._RowID < 4 && b._ColumnID < 7)));
		}

		Assert.Equal(row.Skip(1), gp._BlockList[8].Take(8).Select(b => b._Candy));
		// The column's lower half, below the lines played: one cell down.
		Assert.Equal(column.Skip(4).Take(4), gp._BlockList.Skip(5).Select(r => r[8]._Candy));
		Assert.DoesNotContain(row[0], gp._BlockList.SelectMany(r => r).Select(b => b._Candy));
		Assert.All(gp._BlockList.SelectMany(r => r), b => Assert.NotNull(b._Candy));
	}

	[Fact]
	public void CloudsBesideALineLoseALayerAndTheLastLayerCollectsThePopsicleToTheWin()
	{
		// Level 301, as its lesson: a one-layer cloud (50) at row 2 column 3, a two-layer one (51) at row 4; the order is 2.
		StartLevel(301);
		GamePlay gp = GamePlay.instance;
		BlockManager two = gp._BlockList[4][3];

		Swipe(new[] { 3, 1, 0, 1 });
		Assert.Equal(1, gp.parachuteCounter);
		Assert.Equal(50, two._BlockType);
		Assert.True(gp._BlockList[2][3].IsCandyBlock && gp._BlockList[2][3]._Candy != null);
		Assert.Equal("1", gp.parachuteTxt.text);

		Swipe(FindSwap(line => line.Any(b => b._AdjacentBlocks.Contains(two))));
		Assert.Equal(2, gp.parachuteCounter);
		Assert.True(two.IsCandyBlock);
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void ALayeredCoverBesideALineLosesALayerAndCountsWhenClearedToTheWin()
	{
		// Level 121, as its lesson: a two-layer cover (16) at row 2 column 3; the order is 1.
		StartLevel(121);
		GamePlay gp = GamePlay.instance;
		BlockManager cover = gp._BlockList[2][3];

		Swipe(new[] { 2, 4, -1, 0 });
		Assert.Equal(15, cover._BlockType);
		Assert.Equal(0, gp.sixLayerCounter);

		Swipe(FindSwap(line => line.Any(b => b._AdjacentBlocks.Contains(cover))));
		Assert.Equal(1, gp.sixLayerCounter);
		Assert.True(cover.IsCandyBlock);
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void RedLinesHitTheMoleWhichStrikesBackWithLicoriceUntilItIsBeaten()
	{
		// Level 42: red candies hit the mole, 6 hits beat it; its attack turns a candy into licorice.
		StartLevel(42);
		GamePlay gp = GamePlay.instance;
		Assert.Equal(6, gp.totalBoss);

		Swipe(new[] { 3, 2, 1, 0 });
		Assert.InRange(gp.totalBoss, 0, 3);
		Host.RunUntil(() => gp._BlockList.SelectMany(r => r).Any(b => b._Candy != null && b._Candy.tag == "8"), 5f);

		for (int i = 0; i < 5 && !gp.gameComplete; i++)
			Swipe(FindSwap(line => Colour(line[1]) == 1));
		Assert.Equal(0, gp.totalBoss);
		Assert.False(gp.objectives[8]);
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void SnowBesideALineCracksLayerByLayerAndItsLastLayerFreesTheCandyUnderIt()
	{
		// Level 83: two-layer snow (21) over candies at row 5 columns 1 to 3.
		StartLevel(83);
		GamePlay gp = GamePlay.instance;
		BlockManager middle = gp._BlockList[5][2];
		GameObject candy = middle._Candy;
		SnowObjectInfo snow = middle._Block.Find("root/SnowObject").GetComponent<SnowObjectInfo>();
		Assert.Equal(21, middle._BlockType);

		Swipe(new[] { 3, 2, 1, 0 });
		Assert.Equal(1, snow.curruntLayer);
		Assert.True(snow.transform.Find("crack").gameObject.activeSelf);
		Assert.Same(candy, middle._Candy);

		Swipe(FindSwap(line => line.Any(b => b._AdjacentBlocks.Contains(middle))));
		Assert.True(middle.IsCandyBlock);
		Assert.True(snow == null);
		Assert.NotNull(middle._Candy);
	}

	[Fact]
	public void TheYetiAttacksOnAMoveThatMissesItAndGreenLinesBeatIt()
	{
		// Level 501: green candies hit the yeti, 6 hits beat it; unhit, it turns a candy into licorice each move.
		StartLevel(501);
		GamePlay gp = GamePlay.instance;

		Swipe(FindSwap(line => Colour(line[1]) != 2));
		Host.RunUntil(() => gp._BlockList.SelectMany(r => r).Any(b => b._Candy != null && b._Candy.tag == "8"), 5f);

		for (int i = 0; i < 15 && !gp.gameComplete && !gp.gameOver; i++)
			Swipe(FindSwap(line => Colour(line[1]) == 2) ?? FindSwap(line => true));
		Assert.Equal(0, gp.totalBoss);
		Assert.False(gp.objectives[10]);
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void APartyPackCountsTheLinesBesideItAndOpensIntoAPowerForItsOrder()
	{
		// Level 51: a party pack taking two hits at row 5 column 2; the order is the pack opened.
		StartLevel(51);
		GamePlay gp = GamePlay.instance;
		GameObject pack = gp._BlockList[5][2]._Candy;
		Assert.Equal("25", pack.tag);

		Swipe(new[] { 3, 2, 1, 0 });
		Assert.Equal("1", pack.transform.Find("main").GetComponent<EasyFontTextMesh>().text);
		Assert.Equal(0, gp.partypackObjCounter);

		BlockManager cell = gp.GetBlockFromCandy(pack);
		Swipe(FindSwap(line => line.Any(b => b._AdjacentBlocks.Contains(cell))));
		Assert.Equal(1, gp.partypackObjCounter);
		Assert.DoesNotContain(pack, gp.partypackContainer);
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void TheFillerServesAnIceCreamEachIntervalWhichALineOfItsColourCollectsToTheWin()
	{
		// Level 381: the filler at row 2 column 3 serves every move; its first ice cream is at row 5 column 2.
		StartLevel(381);
		GamePlay gp = GamePlay.instance;
		Assert.Equal("34", gp._BlockList[2][3]._Candy.tag);

		Swipe(FindSwap(line => line.All(b => b._RowID < 2)));
		GameObject iceCream = gp._BlockList[5][2]._Candy;
		Assert.Equal("33", iceCream.tag);
		Assert.Equal(2, GamePlay.CandyColour(iceCream));

		Swipe(new[] { 4, 4, 1, 0 });
		Assert.Equal(1, gp.icecreamCounter);
		Assert.DoesNotContain(gp._BlockList.SelectMany(r => r), b => b._Candy != null && b._Candy.tag == "33");
		Assert.Equal("34", gp._BlockList[2][3]._Candy.tag);
		Assert.True(gp.gameComplete);
	}

	// ---- the level and the moves ----

	static string TestLevels([CallerFilePath] string here = "")
	{
		return Path.Combine(Path.GetDirectoryName(here), "Levels");
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
	}

	/// <summary>
	/// The back end holds the level packs up to the level's episode, every level of them the
	/// level's file (a pack is taken whole), and the episode-update row that counts them; a
	/// player whose furthest level it is opens the map and plays it.
	/// </summary>
	internal static void StartLevel(int level)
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
	internal static void Swipe(int[] s)
	{
		Assert.NotNull(s);
		Vector3 start = GameProcess.instance.boardCam.WorldToScreenPoint(GamePlay.instance._BlockList[s[0]][s[1]]._Block.position);
		Input.HostSwipe(new Vector2(start.x, start.y), new Vector2(s[3] * CellPixels, -s[2] * CellPixels));
		Player.Step(1f / 30f);
		Host.RunUntil(TurnOver, 20f);
	}

	/// <summary>
	/// A swap of two plain candies that makes a line of three or more the filter accepts. With
	/// bags, a candy bag is swapped as a candy of its colour, and the filter sees the line's
	/// candies at the cells they are swapped from.
	/// </summary>
	internal static int[] FindSwap(System.Func<List<BlockManager>, bool> filter, bool bags = false)
	{
		List<List<BlockManager>> board = GamePlay.instance._BlockList;
		foreach (BlockManager a in board.SelectMany(r => r).Reverse())
		{
			foreach (BlockManager b in new[] { a._RightAdjacentBlock, a._DownAdjacentBlock })
			{
				if (!Plain(a, bags) || !Plain(b, bags) || Colour(a, null, bags) == Colour(b, null, bags))
					continue;
				Dictionary<BlockManager, int> swapped = new Dictionary<BlockManager, int> { { a, Colour(b, null, bags) }, { b, Colour(a, null, bags) } };
				foreach (BlockManager end in new[] { a, b })
				{
					List<BlockManager> line = LineThrough(end, swapped, bags);
					if (line.Count >= 3 && filter(bags ? line.Select(c => c == a ? b : c == b ? a : c).ToList() : line))
						return new[] { a._RowID, a._ColumnID, b._RowID - a._RowID, b._ColumnID - a._ColumnID };
				}
			}
		}
		return null;
	}

	static bool Plain(BlockManager b, bool bags = false)
	{
		return b != null && b.IsCandyBlock && b._Candy != null && (b._Candy.tag == "0" || (bags && b._Candy.tag == "45"));
	}

	internal static int Colour(BlockManager b, Dictionary<BlockManager, int> swapped = null, bool bags = false)
	{
		int c;
		if (swapped != null && swapped.TryGetValue(b, out c))
			return c;
		return Plain(b, bags) ? GamePlay.CandyColour(b._Candy) : 0;
	}

	static List<BlockManager> LineThrough(BlockManager end, Dictionary<BlockManager, int> swapped, bool bags)
	{
		int k = Colour(end, swapped, bags);
		List<BlockManager> h = new List<BlockManager> { end }, v = new List<BlockManager> { end };
		for (BlockManager n = end._LeftAdjacentBlock; n != null && Colour(n, swapped, bags) == k; n = n._LeftAdjacentBlock) h.Add(n);
		for (BlockManager n = end._RightAdjacentBlock; n != null && Colour(n, swapped, bags) == k; n = n._RightAdjacentBlock) h.Add(n);
		for (BlockManager n = end._UpAdjacentBlock; n != null && Colour(n, swapped, bags) == k; n = n._UpAdjacentBlock) v.Add(n);
		for (BlockManager n = end._DownAdjacentBlock; n != null && Colour(n, swapped, bags) == k; n = n._DownAdjacentBlock) v.Add(n);
		return h.Count >= v.Count ? h : v;
	}
}
