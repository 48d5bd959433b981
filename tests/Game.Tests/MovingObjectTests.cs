using System;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

/// <summary>
/// The moving objects, the jelly monsters, played on their lesson's level from the map: the lesson
/// lights the ones on the board, a robot brings more in on their interval, they cross the board a
/// cell a move and leave it at the far end, each counting for the level's order.
/// </summary>
public class MovingObjectTests : IDisposable
{
	[Fact]
	public void JellyMonstersUnderTheirLessonCrossTheBoardACellAMoveAndCountWhenTheyLeaveIt()
	{
		// Level 1021: monsters at row 7 column 1 and row 1 column 4 go down, the one at row 3
		// column 6 up; a robot brings a fourth after the third move; the order is 4.
		FeatureTests.StartLevel(1021);
		GamePlay gp = GamePlay.instance;
		GameObject last = gp._BlockList[7][1]._Candy, down = gp._BlockList[1][4]._Candy, up = gp._BlockList[3][6]._Candy;
		Assert.Equal(new[] { last, down }, gp.movingDownObjectList);
		Assert.Equal(up, gp.movingUpObjectList.Single());
		Assert.Single(gp.GetComponents<HelpJellyMonster>());
		Assert.All(new[] { last, down, up }, m => Assert.Equal(-2.5f, m.transform.localPosition.z));

		FeatureTests.Swipe(new[] { 3, 2, 0, -1 });
		Assert.Equal(1, gp.movingObjectCounter);
		Assert.Equal(down, gp._BlockList[2][4]._Candy);
		Assert.Equal(up, gp._BlockList[2][6]._Candy);
		Host.RunUntil(() => gp.helpJellyMonsterStage == 2 && InputController.canInput && GameObject.Find("HelpJellyMonster/HelpBox1(Clone)") != null, 5f);
		FeatureTests.Swipe(new[] { 4, 6, 0, -1 });
		Host.RunUntil(() => GameObject.Find("HelpJellyMonster/HelpBox1(Clone)") != null, 5f);
		FeatureTests.Swipe(new[] { 4, 0, 0, 1 });
		Host.RunUntil(() => gp.GetComponents<HelpJellyMonster>().Length == 0, 5f);
		Assert.Equal(down, gp._BlockList[4][4]._Candy);
		Assert.Equal(up, gp._BlockList[0][6]._Candy);
		GameObject brought = gp.movingDownObjectList.Except(new[] { down }).Single();
		Assert.Equal(0, gp.GetBlockFromCandy(brought)._RowID);

		while (!gp.gameComplete && GamePlayUI.instance.moveCount > 0)
			FeatureTests.Swipe(FeatureTests.FindSwap(line => true));
		Assert.Equal(4, gp.movingObjectCounter);
		Assert.Equal(20 - 11, GamePlayUI.instance.moveCount);
		Assert.DoesNotContain(gp._BlockList.SelectMany(r => r), b => b._Candy != null && b._Candy.tag == "36");
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
	}
}
