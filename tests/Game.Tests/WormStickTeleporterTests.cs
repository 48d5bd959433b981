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
		Host.RunUntil(() => Help("HelpWorm/HelpBox1(Clone)") != null && InputController.canInput, 5f);
		List<BlockManager> worm = gp._BlockList.Skip(4).Take(3).Select(r => r[0]).ToList();
		Assert.Equal(2, gp.wormsBlocksList.Count);
		Assert.Equal("big_worm_glass_2", worm[1]._BlockInnerSprite.CurrentSprite.name);
		GameObject head = worm[0]._Block.Find("worms").gameObject;

		FeatureTests.Swipe(new[] { 2, 7, 0, -1 });
		Assert.Equal(2, gp.helpWormStage);
		Host.RunUntil(() => Help("HelpWorm/HelpBox1(Clone)") != null && InputController.canInput, 5f);
		// The taught line down the worm breaks its glass: its wrapper is left.
		FeatureTests.Swipe(new[] { 5, 0, 0, 1 });
		Assert.All(worm, b => Assert.Equal(43, b._BlockType));
		Assert.Equal("big_worm_wraper_2", worm[1]._BlockInnerSprite.CurrentSprite.name);
		Assert.Equal(2, gp.totalBoss);
		Host.RunUntil(() => Help("HelpWorm/HelpBox1(Clone)") != null && InputController.canInput, 5f);
		// The second breaks its wrapper: the worm is freed and hits the mole; the worm card shows.
		FeatureTests.Swipe(new[] { 6, 0, 1, 0 });
		Assert.Single(gp.wormsBlocksList);
		Assert.Equal(1, gp.totalBoss);
		Assert.True(head == null);
		Host.RunUntil(() => Help("HelpWorm/HelpBox2(Clone)/btnPurple(Clone)") != null && InputController.canInput, 10f);
		Assert.True(Help("HelpWorm/HelpBox2(Clone)/worm").activeSelf);
		TapOn(Help("HelpWorm/HelpBox2(Clone)/btnPurple(Clone)"));
		Host.RunUntil(() => gp.GetComponents<HelpWorm>().Length == 0 && InputController.canInput, 5f);
		Assert.Null(Help("HelpWorm"));

		// A line along the other worm frees it too: the mole is beaten.
		FeatureTests.Swipe(new[] { 7, 8, 1, 0 });
		Assert.Empty(gp.wormsBlocksList);
		Assert.Equal(0, gp.totalBoss);
		Assert.True(gp.gameComplete);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
	}

	static GameObject Help(string path)
	{
		return GameObject.Find("GamePlay/" + path);
	}

	/// <summary>Taps the screen where the object is, as the board camera sees it.</summary>
	static void TapOn(GameObject target)
	{
		Vector3 at = GameProcess.instance.boardCam.WorldToScreenPoint(target.transform.position);
		Input.HostTap(new Vector2(at.x, at.y));
		Player.Step(0.1f);
	}
}
