using System;
using System.Collections.Generic;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

/// <summary>
/// The board pieces of the later lessons, each played on its lesson's level from the map, as
/// FeatureTests plays the others: the lesson shows over its piece and ends with the taught swipe,
/// the piece acts, and its order counts to the win.
/// </summary>
public class BoardPieceTests : IDisposable
{
	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
	}

	[Fact]
	public void ALineWhollyInsideThePositiveAreaLeavesAStripeWhichSetOffCountsToTheWin()
	{
		// Level 1101: the area is rows 1 to 3, columns 3 to 5; the lesson's swipe makes a line in column 4.
		FeatureTests.StartLevel(1101);
		GamePlay gp = GamePlay.instance;
		Assert.Single(gp.GetComponents<HelpPositiveArea>());
		Assert.Contains(gp._BlockList[2][4]._Block.Cast<Transform>(), t => t.name == "positive_glow");
		Assert.DoesNotContain(gp._BlockList[5][4]._Block.Cast<Transform>(), t => t.name == "positive_glow");

		FeatureTests.Swipe(new[] { 2, 3, 0, 1 });
		Host.RunUntil(() => gp.GetComponents<HelpPositiveArea>().Length == 0, 2f);
		BlockManager stripe = gp._BlockList.SelectMany(r => r).Single(b => b._Candy != null && (b._Candy.tag == "1" || b._Candy.tag == "2"));
		Assert.Equal(0, gp.stripeCounter);

		for (int i = 0; i < 10 && !gp.gameComplete; i++)
			FeatureTests.Swipe(SwapLining(gp.GetBlockFromCandy(stripe._Candy)) ?? FeatureTests.FindSwap(line => line.All(b => b._RowID < 4)));
		Assert.Equal(1, gp.stripeCounter);
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void AMatchedKeyOpensTheLockOfItsColourAndKeysAndLocksCountToTheWin()
	{
		// Level 1761: a colour-1 key at row 3 column 2, its lock under the lesson's first line; a
		// colour-3 key at row 5 column 3 in its second line, its lock at row 7 column 7.
		FeatureTests.StartLevel(1761);
		GamePlay gp = GamePlay.instance;
		GameObject firstLock = gp._BlockList[4][3]._Candy, secondLock = gp._BlockList[7][7]._Candy;
		Assert.Equal("39", firstLock.tag);
		Assert.Equal("14", gp._BlockList[3][2]._Candy.tag);
		Assert.Single(gp.GetComponents<HelpOpenClose>());
		// A swipe the lesson does not show is refused.
		FeatureTests.Swipe(FeatureTests.FindSwap(line => line.All(b => b._RowID > 5)));
		Assert.Equal(20, GamePlayUI.instance.moveCount);

		FeatureTests.Swipe(new[] { 2, 3, 1, 0 });
		Assert.Equal(1, gp.openCloseCounter);
		Assert.Equal(1, gp.lockCounter);
		Assert.Null(gp.GetBlockFromCandy(firstLock));
		Assert.Equal("39", secondLock.tag);
		Assert.Equal("1", gp.openCloseTxt.text);

		FeatureTests.Swipe(new[] { 4, 2, 0, 1 });
		Host.RunUntil(() => gp.GetComponents<HelpOpenClose>().Length == 0, 2f);
		Assert.Equal(2, gp.openCloseCounter);
		Assert.Equal(2, gp.lockCounter);
		Assert.Null(gp.GetBlockFromCandy(secondLock));
		Assert.True(gp.gameComplete);
	}

	[Fact]
	public void TheMysteryObjectLessonTakesOnlyItsTaughtLineAndEnds()
	{
		// Level 1601: the lesson lights the line that row 3 column 6 moved down makes in row 4.
		FeatureTests.StartLevel(1601);
		GamePlay gp = GamePlay.instance;
		Assert.Single(gp.GetComponents<HelpMysteryObj>());
		FeatureTests.Swipe(FeatureTests.FindSwap(line => line.All(b => b._RowID > 5)));
		Assert.Equal(20, GamePlayUI.instance.moveCount);

		FeatureTests.Swipe(new[] { 3, 6, 1, 0 });
		Assert.Equal(19, GamePlayUI.instance.moveCount);
		Host.RunUntil(() => gp.GetComponents<HelpMysteryObj>().Length == 0, 2f);
		FeatureTests.Swipe(FeatureTests.FindSwap(line => line.All(b => b._RowID > 5)));
		Assert.Equal(18, GamePlayUI.instance.moveCount);
	}

	/// <summary>A swap of two colour candies (plain or striped) that makes a line through the cell.</summary>
	static int[] SwapLining(BlockManager cell)
	{
		Func<BlockManager, int> colour = b => b != null && b.IsCandyBlock && b._Candy != null && (b._Candy.tag == "0" || b._Candy.tag == "1" || b._Candy.tag == "2") ? GamePlay.CandyColour(b._Candy) : 0;
		foreach (BlockManager a in GamePlay.instance._BlockList.SelectMany(r => r))
		{
			foreach (BlockManager b in new[] { a._RightAdjacentBlock, a._DownAdjacentBlock })
			{
				if (colour(a) == 0 || colour(b) == 0 || colour(a) == colour(b))
					continue;
				Func<BlockManager, int> after = x => x == a ? colour(b) : x == b ? colour(a) : colour(x);
				foreach (BlockManager end in new[] { a, b })
				{
					List<BlockManager> h = new List<BlockManager> { end }, v = new List<BlockManager> { end };
					for (BlockManager n = end._LeftAdjacentBlock; n != null && after(n) == after(end); n = n._LeftAdjacentBlock) h.Add(n);
					for (BlockManager n = end._RightAdjacentBlock; n != null && after(n) == after(end); n = n._RightAdjacentBlock) h.Add(n);
					for (BlockManager n = end._UpAdjacentBlock; n != null && after(n) == after(end); n = n._UpAdjacentBlock) v.Add(n);
					for (BlockManager n = end._DownAdjacentBlock; n != null && after(n) == after(end); n = n._DownAdjacentBlock) v.Add(n);
					if ((h.Count >= 3 && h.Contains(cell == a ? b : cell == b ? a : cell)) || (v.Count >= 3 && v.Contains(cell == a ? b : cell == b ? a : cell)))
						return new[] { a._RowID, a._ColumnID, b._RowID - a._RowID, b._ColumnID - a._ColumnID };
				}
			}
		}
		return null;
	}
}
