using System;
using System.Collections.Generic;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

/// <summary>
/// The worm, stick and teleporter levels, each played from the map on its level through its
/// lesson: the piece is on the board, acts on its turn, and the level is won.
/// </summary>
public class WormStickTeleporterTests : IDisposable
{
	[Fact]
	public void AWormFreedOfItsLayersHitsTheMoleAndTheLessonEndsOnItsCard()
	{
		// Level 241: a worm down column 0 rows 4 to 6 under two layers, one along row 8 under one; two freed worms beat the mole.
		FeatureTests.StartLevel(241);
		GamePlay gp = GamePlay.instance;
		Host.RunUntil(() => LessonTests.Help("HelpWorm/HelpBox1(Clone)") != null && InputController.canInput, 5f);
		List<BlockManager> worm = gp._BlockList.Skip(4).Take(3).Select(r => r[0]).ToList();
		Assert.Equal(2, gp.wormsBlocksList.Count);
		Assert.Equal("big_worm_glass_2", worm[1]._BlockInnerSprite.CurrentSprite.name);
		GameObject head = worm[0]._Block.Find("worms").gameObject;

		FeatureTests.Swipe(new[] { 2, 7, 0, -1 });
		Assert.Equal(2, gp.helpWormStage);
		Host.RunUntil(() => LessonTests.Help("HelpWorm/HelpBox1(Clone)") != null && InputController.canInput, 5f);
		// The taught line down the worm breaks its glass: its wrapper is left.
		FeatureTests.Swipe(new[] { 5, 0, 0, 1 });
		Assert.All(worm, b => Assert.Equal(43, b._BlockType));
		Assert.Equal("big_worm_wraper_2", worm[1]._BlockInnerSprite.CurrentSprite.name);
		Assert.Equal(2, gp.totalBoss);
		Host.RunUntil(() => LessonTests.Help("HelpWorm/HelpBox1(Clone)") != null && InputController.canInput, 5f);
		// The second breaks its wrapper: the worm is freed and hits the mole; the worm card shows.
		FeatureTests.Swipe(new[] { 6, 0, 1, 0 });
		Assert.Single(gp.wormsBlocksList);
		Assert.Equal(1, gp.totalBoss);
		Assert.True(head == null);
		Host.RunUntil(() => LessonTests.Help("HelpWorm/HelpBox2(Clone)/btnPurple(Clone)") != null && InputController.canInput, 10f);
		Assert.True(LessonTests.Help("HelpWorm/HelpBox2(Clone)/worm").activeSelf);
		Assert.Equal("Worm", LessonTests.Help("HelpWorm/HelpBox2(Clone)/title/title_text").GetComponent<UnityEngine.UI.Text>().text);
		LessonTests.TapOn(LessonTests.Help("HelpWorm/HelpBox2(Clone)/btnPurple(Clone)"));
		Host.RunUntil(() => gp.GetComponents<HelpWorm>().Length == 0 && InputController.canInput, 5f);
		Assert.Null(LessonTests.Help("HelpWorm"));

		// A line along the other worm frees it too: the mole is beaten.
		FeatureTests.Swipe(new[] { 7, 8, 1, 0 });
		Assert.Empty(gp.wormsBlocksList);
		Assert.Equal(0, gp.totalBoss);
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void AStickBlocksTheSwapAcrossItAndLinesAtItsCellsBreakItLayerByLayer()
	{
		// Level 681: a two-layer stick between row 4 column 4 and row 5 column 4; the order is 20 red candies.
		FeatureTests.StartLevel(681);
		GamePlay gp = GamePlay.instance;
		Host.RunUntil(() => LessonTests.Help("HelpStick/BgBoxMask(Clone)") != null && InputController.canInput, 5f);
		StickManager stick = gp.groupOfStick[0], fixedStick = gp.groupOfStick[1];
		Assert.Same(gp._BlockList[5][4], stick._SecondBlock);
		Assert.Equal("stickBreakable2", stick._Stick.GetComponent<tk2dSprite>().CurrentSprite.name);

		// The lesson's line ends at the stick's upper cell: a layer goes.
		FeatureTests.Swipe(new[] { 3, 5, 0, -1 });
		Assert.Equal(1, stick._BreakCount);
		Assert.Equal("stickBreakable1", stick._Stick.GetComponent<tk2dSprite>().CurrentSprite.name);
		Host.RunUntil(() => LessonTests.Help("HelpStick/BgBoxMask(Clone)") != null && InputController.canInput, 5f);
		FeatureTests.Swipe(new[] { 4, 4, 0, 1 });
		Host.RunUntil(() => gp.GetComponents<HelpStick>().Length == 0 && InputController.canInput, 5f);
		Assert.Null(LessonTests.Help("HelpStick"));

		// The candy above the stick, moved down across it, would make a line of its colour: the swap is refused.
		GameObject above = gp._BlockList[4][4]._Candy;
		Assert.Equal(GamePlay.CandyColour(above), GamePlay.CandyColour(gp._BlockList[5][5]._Candy));
		int moves = GamePlayUI.instance.moveCount;
		FeatureTests.Swipe(new[] { 4, 4, 1, 0 });
		Assert.Same(above, gp._BlockList[4][4]._Candy);
		Assert.Equal(moves, GamePlayUI.instance.moveCount);

		// A line under the stick that does not break: the candy above stays, the cell is filled from the side.
		GameObject held = gp._BlockList[6][7]._Candy;
		FeatureTests.Swipe(new[] { 7, 7, 1, 0 });
		Assert.Same(held, gp._BlockList[6][7]._Candy);
		Assert.NotNull(gp._BlockList[7][7]._Candy);
		Assert.Contains(fixedStick, gp.groupOfStick);

		// A line at a cell of the stick takes its last layer: it is gone.
		FeatureTests.Swipe(FeatureTests.FindSwap(line => line.Contains(stick._FirstBlock) || line.Contains(stick._SecondBlock)));
		Assert.DoesNotContain(stick, gp.groupOfStick);
		Assert.True(stick._Stick == null);
		// Red lines fill the order.
		for (int i = 0; i < 20 && !gp.gameComplete; i++)
			FeatureTests.Swipe(FeatureTests.FindSwap(line => FeatureTests.Colour(line[1]) == 1) ?? FeatureTests.FindSwap(line => true));
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void CandiesFallThroughTheTeleporterIntoItsExitsColumnAsItsLessonShows()
	{
		// Level 741: a teleporter from row 8 column 3 to row 0 column 6; the order is 10 green candies.
		FeatureTests.StartLevel(741);
		GamePlay gp = GamePlay.instance;
		Host.RunUntil(() => LessonTests.Help("HelpTeleporter/BgBoxMask(Clone)") != null && InputController.canInput, 5f);
		Assert.Equal(new[] { 6 }, gp.teleportColumns);
		List<GameObject> exitColumn = gp._BlockList.Select(r => r[6]._Candy).ToList();

		// A line at the entrance: its column falls and is topped up from above; the exit's column, full, takes nothing.
		FeatureTests.Swipe(new[] { 7, 2, 0, 1 });
		Assert.Equal(exitColumn, gp._BlockList.Select(r => r[6]._Candy));
		Assert.All(gp._BlockList, r => Assert.NotNull(r[3]._Candy));
		Host.RunUntil(() => LessonTests.Help("HelpTeleporter/BgBoxMask(Clone)") != null && InputController.canInput, 5f);

		// A line down the exit's column: the candies above it fall, and the entrance's lowest three come through the teleporter.
		List<GameObject> entrance = gp._BlockList.Skip(6).Select(r => r[3]._Candy).ToList();
		List<GameObject> above = gp._BlockList.Take(2).Select(r => r[6]._Candy).ToList();
		FeatureTests.Swipe(new[] { 3, 5, 0, 1 });
		Assert.Equal(above, gp._BlockList.Skip(3).Take(2).Select(r => r[6]._Candy));
		Assert.Equal(entrance, gp._BlockList.Take(3).Select(r => r[6]._Candy));
		Host.RunUntil(() => gp.GetComponents<HelpTeleporter>().Length == 0 && InputController.canInput, 5f);
		Assert.Null(LessonTests.Help("HelpTeleporter"));

		// Green lines fill the order.
		for (int i = 0; i < 20 && !gp.gameComplete; i++)
			FeatureTests.Swipe(FeatureTests.FindSwap(line => FeatureTests.Colour(line[1]) == 3) ?? FeatureTests.FindSwap(line => true));
		Assert.True(gp.gameComplete);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
	}
}
