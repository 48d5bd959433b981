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
	public void MatchesBesideTheJarFillItWithPretzelsAndTheFullJarIsCollectedToTheWin()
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
		Host.RunUntil(() => Help("HelpPretzelJar/HelpBox1(Clone)/btnPurple(Clone)") != null && InputController.canInput, 10f);
		TapOn(Help("HelpPretzelJar/HelpBox1(Clone)/btnPurple(Clone)"));
		Assert.Equal(4, gp.helpPretzelJarStage);
		Host.RunUntil(() => InputController.canInput, 5f);
		FeatureTests.Swipe(new[] { 2, 4, 0, 1 });
		Host.RunUntil(() => gp.GetComponents<HelpPretzelJar>().Length == 0, 5f);
		Assert.Equal(0, gp.helpPretzelJarStage);

		for (int i = 0; i < 10 && !gp.gameComplete; i++)
		{
			BlockManager cell = gp.GetBlockFromCandy(jar);
			FeatureTests.Swipe(FeatureTests.FindSwap(line => line.Any(b => b._AdjacentBlocks.Contains(cell))) ?? FeatureTests.FindSwap(line => true));
		}
		Assert.Equal(1, gp.jarCounter);
		Assert.DoesNotContain(jar, gp.jarContainer);
		Assert.True(gp.gameComplete);
	}

	// ---- the lessons ----

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
	}

	static GameObject Help(string path)
	{
		return GameObject.Find("GamePlay/" + path);
	}

	static void TapOn(GameObject target)
	{
		Vector3 at = GameProcess.instance.boardCam.WorldToScreenPoint(target.transform.position);
		Input.HostTap(new Vector2(at.x, at.y));
		Player.Step(0.1f);
	}
}
