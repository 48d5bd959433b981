using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The moving objects, played on their level from the map: robots bring them in from the top and
/// the bottom on their interval, they cross the board a cell a move and leave it at the far end,
/// each counting for the level's order.
/// </summary>
public class MovingObjectTests : IDisposable
{
	[Fact]
	public void RobotsBringObjectsInThatCrossTheBoardACellAMoveAndCountWhenTheyLeaveIt()
	{
		// Level 141: six rows; after the first move a robot brings an object onto the top row and
		// one onto the bottom row; the order is 2.
		FeatureTests.StartLevel(141);
		// The level hands the player control after its opening pause.
		Host.RunUntil(() => !GamePlayUI.instance.isHelpOnScreen, 5f);
		GamePlay gp = GamePlay.instance;
		FeatureTests.Swipe(FeatureTests.FindSwap(line => true));
		GameObject down = gp.movingDownObjectList.Single(), up = gp.movingUpObjectList.Single();
		Assert.Equal("36", down.tag);
		BlockManager top = gp.GetBlockFromCandy(down), bottom = gp.GetBlockFromCandy(up);
		Assert.Equal(0, top._RowID);
		Assert.Equal(5, bottom._RowID);

		for (int move = 1; move <= 5; move++)
		{
			FeatureTests.Swipe(FeatureTests.FindSwap(line => true));
			Assert.Equal(down, gp._BlockList[move][top._ColumnID]._Candy);
			Assert.Equal(up, gp._BlockList[5 - move][bottom._ColumnID]._Candy);
		}
		Assert.Equal(0, gp.movingObjectCounter);

		FeatureTests.Swipe(FeatureTests.FindSwap(line => true));
		Assert.Equal(2, gp.movingObjectCounter);
		Assert.DoesNotContain(gp._BlockList.SelectMany(r => r), b => b._Candy != null && b._Candy.tag == "36");
		Assert.True(gp.gameComplete);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
	}
}
