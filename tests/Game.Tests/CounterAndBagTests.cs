using System;
using System.Collections.Generic;
using System.Linq;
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
	[Fact]
	public void CountersCountTheMovesDownALineOfTheirColourClearsOneAndTheOthersGoOffIntoCandiesToTheWin()
	{
		// Level 441: counters at row 1 column 1, row 3 columns 2 and 4 and row 5 column 5, 2 moves each.
		FeatureTests.StartLevel(441);
		GamePlay gp = GamePlay.instance;
		List<GameObject> counters = new[] { gp._BlockList[1][1], gp._BlockList[3][2], gp._BlockList[3][4], gp._BlockList[5][5] }.Select(b => b._Candy).ToList();
		Assert.Equal(counters, gp.counterObjContainer);
		Assert.All(counters, c => Assert.Equal("35", c.tag));

		// The lesson takes only its taught swipe, which moves it on.
		int moves = GamePlayUI.instance.moveCount;
		FeatureTests.Swipe(FeatureTests.FindSwap(line => line.All(b => b._RowID > 5), true));
		Assert.Equal(moves, GamePlayUI.instance.moveCount);
		Assert.Equal(1, gp.helpCounterObjStage);
		FeatureTests.Swipe(new[] { 2, 5, -1, 0 });
		Assert.Equal(2, gp.helpCounterObjStage);
		Assert.All(counters, c => Assert.Equal("1", c.transform.Find("main").GetComponent<EasyFontTextMesh>().text));
		Assert.False(gp.gameComplete);

		// The lesson's second line, down column 1 through the first counter.
		int score = gp.levelScore;
		FeatureTests.Swipe(new[] { 3, 0, 0, 1 });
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
		FeatureTests.StartLevel(581);
		GamePlay gp = GamePlay.instance;
		GameObject bag = gp._BlockList[2][4]._Candy;
		Assert.Equal("45", bag.tag);

		FeatureTests.Swipe(new[] { 2, 4, 0, -1 });
		Assert.Equal(2, gp.HelpCandyBagStage);
		Assert.Same(bag, gp._BlockList[4][3]._Candy);
		Assert.Equal("2", bag.transform.Find("hide").GetComponent<TextMesh>().text);
		Assert.Single(gp._BlockList[2][4]._Block.GetComponents<BoxCollider2D>());

		FeatureTests.Swipe(new[] { 4, 3, 0, -1 });
		Assert.Same(bag, gp._BlockList[5][2]._Candy);

		FeatureTests.Swipe(new[] { 6, 1, 0, 1 });
		Assert.Equal(1, gp.candyBagCounter);
		Assert.Empty(gp.CandybagContainer);
		Assert.Equal("1", gp.candyBagTxt.text);

		// The lesson has ended; the next bag falls in with the next move's new candies.
		FeatureTests.Swipe(FeatureTests.FindSwap(line => true, true));
		Assert.Equal(0, gp.HelpCandyBagStage);
		GameObject next = Assert.Single(gp.CandybagContainer);
		Assert.Empty(gp.topNo);
		for (int i = 0; i < 15 && !gp.gameComplete && !gp.gameOver; i++)
			FeatureTests.Swipe(FeatureTests.FindSwap(line => line.Contains(gp.GetBlockFromCandy(next)), true) ?? FeatureTests.FindSwap(line => true, true));
		Assert.Equal(2, gp.candyBagCounter);
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void AnIceBagFilledByCandiesOfItsColourGoesDownToItsExitWhereItIsCollectedToTheWin()
	{
		// Level 161: an ice bag of colour 2 at row 5 column 3 takes 6 candies; its exit is under column 3.
		FeatureTests.StartLevel(161);
		Host.RunUntil(() => Host.TopName == "StoryStep-2" && InputController.canInput, 5f);
		Host.Tap("StoryStep-2/MainContent/Bottom-Panel/btn-replay");
		Host.RunUntil(() => Host.TopName == "GamePlay" && InputController.canInput, 5f);
		GamePlay gp = GamePlay.instance;
		GameObject bag = gp._BlockList[5][3]._Candy;
		Assert.Equal("60", bag.tag);

		FeatureTests.Swipe(new[] { 1, 4, 0, 1 });
		Assert.Equal(2, gp.helpIceBagStage);
		Assert.Same(bag, gp._BlockList[6][3]._Candy);
		Assert.Equal("3", bag.transform.Find("hide").GetComponent<TextMesh>().text);

		FeatureTests.Swipe(new[] { 4, 3, -1, 0 });
		Assert.Same(bag, gp._BlockList[7][3]._Candy);
		Assert.Equal(0, gp.colorDiamondCounter);
		Assert.Equal(0, gp.helpIceBagStage);
		Assert.Single(gp._BlockList[2][4]._Block.GetComponents<BoxCollider2D>());

		FeatureTests.Swipe(FeatureTests.FindSwap(line => true, true));
		Assert.Equal(1, gp.colorDiamondCounter);
		Assert.Empty(gp.colorDiamondContainer);
		Assert.True(gp.gameComplete);
	}

	// ---- the level and the moves are played as FeatureTests plays them, a candy bag swapped as a candy ----

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
	}
}
