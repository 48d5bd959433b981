using System;
using System.Collections.Generic;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

/// <summary>
/// The small yetis, the collectibles and the pretzel jar, each played on its lesson's level from
/// the map (the level from a pack, as FeatureTests gives it): the lesson shows over its piece and
/// ends, the piece acts on its turn, and catching or collecting it counts to the win.
/// </summary>
public class YetiCollectibleJarTests : IDisposable
{
	[Fact]
	public void MatchesBesideAJarFillItWithPretzelsTheFullJarIsCollectedAndTheNextFallsInFromTheTopToTheWin()
	{
		// Level 1221, as its lesson: the jar at row 3 column 4 takes two pretzels; the order is the jar.
		FeatureTests.StartLevel(1221);
		GamePlay gp = GamePlay.instance;
		GameObject jar = gp._BlockList[3][4]._Candy;
		TextMesh pretzels = jar.transform.Find("pretzelJar/jar-1/main").GetComponent<TextMesh>();
		Assert.Equal("2", pretzels.text);

		// A swipe the lesson does not light is refused; its swipe makes the line above the jar.
		int moves = GamePlayUI.instance.moveCount;
		FeatureTests.Swipe(FeatureTests.FindSwap(line => line.All(b => b._RowID > 5)));
		Assert.Equal(moves, GamePlayUI.instance.moveCount);
		FeatureTests.Swipe(new[] { 1, 4, 1, 0 });
		Assert.Equal("1", pretzels.text);

		// Its card over the jar, then the candy above the jar to swipe, which ends the lesson.
		Host.RunUntil(() => LessonTests.Help("HelpPretzelJar/HelpBox1(Clone)/btnPurple(Clone)") != null && InputController.canInput, 10f);
		LessonTests.TapOn(LessonTests.Help("HelpPretzelJar/HelpBox1(Clone)/btnPurple(Clone)"));
		Assert.Equal(4, gp.helpPretzelJarStage);
		Host.RunUntil(() => InputController.canInput, 5f);
		FeatureTests.Swipe(new[] { 2, 4, 0, 1 });
		Host.RunUntil(() => gp.GetComponents<HelpPretzelJar>().Length == 0, 5f);
		Assert.Equal(0, gp.helpPretzelJarStage);

		// The second jar (Top kind 96) falls in from the top; lines beside the jars fill and collect both.
		HashSet<GameObject> jars = new HashSet<GameObject> { jar };
		for (int i = 0; i < 20 && !gp.gameComplete; i++)
		{
			jars.UnionWith(gp.jarContainer);
			BlockManager cell = gp.jarContainer.Count > 0 ? gp.GetBlockFromCandy(gp.jarContainer[0]) : null;
			FeatureTests.Swipe(FeatureTests.FindSwap(line => line.Any(b => b._AdjacentBlocks.Contains(cell))) ?? FeatureTests.FindSwap(line => true));
		}
		Assert.Equal(2, jars.Count);
		Assert.Equal(2, gp.jarCounter);
		Assert.Empty(gp.jarContainer);
		Assert.Empty(gp.topNo);
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void SmallYetisHopEveryThirdMoveFreezingTheCellsAroundAndMatchesBesideThemCatchThemToTheWin()
	{
		// Level 881, as its lesson: a small yeti at row 6 column 4 and one at row 1 column 7, two hits each; they hop every 3 moves.
		FeatureTests.StartLevel(881);
		GamePlay gp = GamePlay.instance;
		GameObject[] yetis = { gp._BlockList[6][4]._Candy, gp._BlockList[1][7]._Candy };
		Assert.True(gp.isSmallYetiMode);
		Assert.Equal(2, gp.smallYetiCounter);

		// The lesson takes the swipes it lights; the line of four in column 5 hits the yeti beside it.
		FeatureTests.Swipe(new[] { 2, 1, 0, 1 });
		Assert.Equal(2, gp.helpSmallYetiStage);
		Host.RunUntil(() => InputController.canInput, 5f);
		FeatureTests.Swipe(new[] { 5, 6, 0, -1 });
		Assert.Equal(3, gp.helpSmallYetiStage);
		Assert.Equal("1", yetis[0].transform.Find("smallYeti/Small_Yeti/health").GetComponent<TextMesh>().text);
		Host.RunUntil(() => InputController.canInput, 5f);
		FeatureTests.Swipe(new[] { 6, 5, 1, 0 });
		Assert.Equal(4, gp.helpSmallYetiStage);

		// The third move: each yeti hops onto a candy beside it and freezes the cells around it; the lesson's card shows and its OK ends it.
		FeatureTests.Swipe(FeatureTests.FindSwap(line => line.All(b => b._RowID > 6)));
		BlockManager hopped = gp.GetBlockFromCandy(yetis[1]);
		Assert.Contains(hopped, gp._BlockList[1][7]._AdjacentBlocks);
		Assert.All(gp.getAdjecentBlockList(hopped, true).Where(b => b != gp._BlockList[1][7]), b => Assert.Equal(21, b._BlockType));
		Host.RunUntil(() => LessonTests.Help("HelpSmallYeti/HelpBox1(Clone)/btnPurple(Clone)") != null && InputController.canInput, 10f);
		LessonTests.TapOn(LessonTests.Help("HelpSmallYeti/HelpBox1(Clone)/btnPurple(Clone)"));
		Host.RunUntil(() => gp.GetComponents<HelpSmallYeti>().Length == 0 && InputController.canInput, 5f);

		for (int i = 0; i < 30 && !gp.gameComplete && !gp.gameOver; i++)
		{
			List<BlockManager> near = gp.smallYetiContainer.Select(gp.GetBlockFromCandy).SelectMany(y => gp.getAdjecentBlockList(y, true).Append(y)).ToList();
			FeatureTests.Swipe(FeatureTests.FindSwap(line => line.Any(b => b._AdjacentBlocks.Any(a => gp.smallYetiContainer.Contains(a._Candy)))) ?? FeatureTests.FindSwap(line => line.Any(b => b._AdjacentBlocks.Any(near.Contains))) ?? FeatureTests.FindSwap(line => true));
		}
		Assert.Equal(0, gp.smallYetiCounter);
		Assert.Empty(gp.smallYetiContainer);
		Assert.False(gp.objectives[10]);
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void CollectiblesFallWithTheCandiesAndAreCollectedOnTheBottomRowToTheWin()
	{
		// Level 801, as its lesson: collectibles at rows 5 and 7 of column 3, the bottom row their exits; the level asks for both.
		FeatureTests.StartLevel(801);
		GamePlay gp = GamePlay.instance;
		GameObject[] collectibles = { gp._BlockList[5][3]._Candy, gp._BlockList[7][3]._Candy };
		Assert.All(collectibles, c => Assert.Equal("16", c.tag));
		Assert.Equal(2, gp.ingCounter);
		Assert.Equal("2", gp.ingTxt.text);
		Assert.Equal(gp._BlockList[8], gp.ingExit);

		// The lesson takes the swipes it lights and ends after the third.
		FeatureTests.Swipe(new[] { 1, 3, 0, 1 });
		Assert.Equal(2, gp.helpCollectibleStage);
		Host.RunUntil(() => InputController.canInput, 5f);
		// The first step gives back the colliders it took, one each.
		Assert.Single(gp._BlockList[2][3]._Block.GetComponents<BoxCollider2D>());
		Assert.Single(gp._BlockList[1][3]._Block.GetComponents<BoxCollider2D>());
		FeatureTests.Swipe(new[] { 6, 1, 0, 1 });
		Assert.Equal(3, gp.helpCollectibleStage);
		Host.RunUntil(() => InputController.canInput, 5f);
		FeatureTests.Swipe(new[] { 7, 3, 0, -1 });
		Host.RunUntil(() => gp.GetComponents<HelpCollectible>().Length == 0 && InputController.canInput, 5f);
		Assert.Equal(0, gp.helpCollectibleStage);

		// Lines under them bring them down; one that reaches the bottom row is collected in that move.
		for (int i = 0; i < 20 && !gp.gameComplete && !gp.gameOver; i++)
		{
			List<BlockManager> under = gp.ingList.Select(gp.GetBlockFromCandy).SelectMany(c => gp._BlockList.Skip(c._RowID + 1).Select(r => r[c._ColumnID])).ToList();
			FeatureTests.Swipe(FeatureTests.FindSwap(line => line.Any(under.Contains)) ?? FeatureTests.FindSwap(line => true));
			Assert.All(gp.ingList, c => Assert.True(gp.GetBlockFromCandy(c)._RowID < 8));
			Assert.Equal(gp.ingList.Count, gp.ingCounter);
		}
		Assert.Empty(gp.ingList);
		Assert.Equal(0, gp.ingCounter);
		Assert.False(gp.objectives[5]);
		Assert.True(gp.gameComplete);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
	}
}
