/*
 * Each test drives the play screen's power panel. It opens a level from the map with a set stock
 * of one power, taps the panel button, then taps board cells at their screen positions. It steps
 * or runs the game until a condition holds and checks the board, the stock, the count label and
 * any screen that opens. PlayWithPowers comes first in each test because the helpers read
 * GamePlay.instance and GameProcess.instance, and it waits until both are ready. A test that
 * copies a test level does so before PlayWithPowers, with the same level number 5.
 */
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The in-game powers of the play screen's power panel.</summary>
public class PowerTests : System.IDisposable
{
	/// <summary>
	/// xUnit creates a new instance for each test and disposes it afterwards, so Resources.Root is
	/// cleared after every test and a root set in one test does not reach the next.
	/// </summary>
	public void Dispose()
	{
		Resources.Root = null;
	}

	static string CountText(int power)
	{
		// GameObject.Find returns null for a wrong path or an inactive object, so a bad power
		// number fails here with a null reference rather than a failed assertion.
		return GameObject.Find("GamePlay/Power-Panel-Bottom/Power-" + power + "/count-button/txt-count").GetComponent<Text>().text;
	}

	/// <summary>A player with this many of a power plays level 5 (no lesson) from the map.</summary>
	static void PlayWithPowers(int power, int count)
	{
		Host.OpenMap(5, () =>
		{
			UserProfile.instance.SetPowerCount(power, count);
			UserProfile.ResetCurrency(100, false);
		});
		// Seeding UnityEngine.Random before play is tapped lets a board drawn from it come out the
		// same on each run, so the fixed cells the tests tap hold the same candies.
		Random.InitState(3);
		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		// Play counts as begun only when the board exists, the intro is over, input is accepted
		// and no automatic matching is running.
		Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone && InputController.canInput && !GamePlay.instance.isAutoMatchOn, 20f);
	}

	static void TapCell(BlockManager cell)
	{
		// The board camera maps the cell's world position to screen pixels; the depth is dropped
		// and x and y become the tap point.
		Vector3 at = GameProcess.instance.boardCam.WorldToScreenPoint(cell._Block.position);
		Input.HostTap(new Vector2(at.x, at.y));
	}

	[Fact]
	public void APowerFromThePanelIsUsedOnTheTappedCellTakenFromStockAndItsCountShown()
	{
		PlayWithPowers(2, 2);
		Assert.Equal("2", CountText(2));
		int moves = GamePlayUI.instance.moveCount;
		BlockManager cell = GamePlay.instance._BlockList[4][4];
		GameObject candy = cell._Candy;

		Host.Tap("GamePlay/Power-Panel-Bottom/Power-2");
		Assert.True(GamePlayUI.instance.isPowerInUse);
		bool emptied = false;
		TapCell(cell);
		// The |= latches emptied to true once the cell holds a different candy object on any
		// polled frame, because the candy is removed and refilled over several frames; the wait
		// then also needs the power to finish and input to return.
		Host.RunUntil(() => (emptied |= cell._Candy != candy) && !GamePlayUI.instance.isPowerInUse && InputController.canInput, 10f);

		Assert.Equal(1, UserProfile.instance.GetPowerCount(2));
		Assert.Equal("1", CountText(2));
		// Using a power from the panel costs no move, and the cell checked next has been refilled
		// by the time play settles.
		Assert.Equal(moves, GamePlayUI.instance.moveCount);
		Assert.NotNull(cell._Candy);
	}

	[Fact]
	public void TheSwapPowerSwapsTheFirstCandyTappedWithTheSecond()
	{
		PlayWithPowers(3, 1);
		// The two cells are rows 1 and 5 apart, so this swap could not be an ordinary neighbour
		// move.
		BlockManager first = GamePlay.instance._BlockList[1][2], second = GamePlay.instance._BlockList[5][3];
		GameObject firstCandy = first._Candy, secondCandy = second._Candy;

		Host.Tap("GamePlay/Power-Panel-Bottom/Power-3");
		TapCell(first);
		// Half a second after the first tap the candy has not moved, because the swap waits for
		// the second cell.
		Player.Step(0.5f);
		Assert.Same(firstCandy, first._Candy);
		bool swapped = false;
		TapCell(second);
		Host.RunUntil(() => (swapped |= first._Candy == secondCandy && second._Candy == firstCandy) && !GamePlayUI.instance.isPowerInUse && InputController.canInput, 10f);

		Assert.Equal(0, UserProfile.instance.GetPowerCount(3));
		Assert.Equal("0", CountText(3));
	}

	[Fact]
	public void TheGlacierMakerFillsTheTappedTrayForTheFlowerObjectiveAndLetsGoOfATapElsewhere()
	{
		// Trays at row 4, columns 2 and 6; the flower objective is both filled.
		PlayTests.CopyResourcesWithTestLevel("Trays", 5);
		PlayWithPowers(4, 2);
		GamePlay gp = GamePlay.instance;
		BlockManager tray = gp._BlockList[4][2];
		// Before the power is used, the tray is a Key_Off block with no candy, and the level
		// counts two flowers, one for each tray.
		Assert.Equal((int)BlockType.Key_Off, tray._BlockType);
		Assert.Null(tray._Candy);
		Assert.Equal(2, gp.totalFlower);

		Host.Tap("GamePlay/Power-Panel-Bottom/Power-4");
		// Cell [2][2] is not a tray, so the tap is let go and the power stays armed half a second
		// later.
		TapCell(gp._BlockList[2][2]);
		Player.Step(0.5f);
		Assert.True(GamePlayUI.instance.isPowerInUse);
		TapCell(tray);
		Host.RunUntil(() => !GamePlayUI.instance.isPowerInUse && InputController.canInput, 10f);

		// Filled, the tray's cell takes a candy from its column; one tray is left.
		Assert.Equal(1, gp.totalFlower);
		Assert.NotNull(tray._Candy);
		Assert.True(tray.IsCandyBlock);
		Assert.Equal("1", CountText(4));
		// The second use fills the tray at column 6, which takes totalFlower from 1 to 0 and
		// completes the level.
		Host.Tap("GamePlay/Power-Panel-Bottom/Power-4");
		TapCell(gp._BlockList[4][6]);
		Host.RunUntil(() => gp.gameComplete, 10f);
		Assert.Equal(0, gp.totalFlower);
	}

	[Fact]
	public void ALineThroughACookieMakesItACookieDollLeavingTheNextCookieWhichTheCookieManPowerTurnsToo()
	{
		PlayTests.CopyResourcesWithTestLevel("Cookies", 5);
		PlayWithPowers(11, 1);
		GamePlay gp = GamePlay.instance;
		GameObject cookie = gp._BlockList[3][4]._Candy;
		Assert.Equal("24", cookie.tag);

		// The line of five goes into the cookie, a doll for the order; its first candy is the next cookie.
		Vector3 at = GameProcess.instance.boardCam.WorldToScreenPoint(gp._BlockList[3][4]._Block.position);
		// The swipe starts at the cookie's cell and runs straight down the screen by the offset
		// shown.
		Input.HostSwipe(new Vector2(at.x, at.y), new Vector2(0f, -153.6f));
		// objACounter reaching 1 counts the first doll, and waiting for auto-match to stop lets
		// the refill finish so that [4][2] holds the next cookie.
		Host.RunUntil(() => gp.objACounter == 1 && !gp.isAutoMatchOn && InputController.canInput, 10f);
		Assert.Null(gp.GetBlockFromCandy(cookie));
		BlockManager next = gp._BlockList[4][2];
		Assert.Equal("24", next._Candy.tag);

		// The cookie man power makes the tapped cookie a doll as well: the order of two is met.
		Host.Tap("GamePlay/Power-Panel-Bottom/Power-11");
		TapCell(next);
		Host.RunUntil(() => gp.gameComplete, 10f);
		Assert.Equal(2, gp.objACounter);
		Assert.Equal(0, UserProfile.instance.GetPowerCount(11));
	}

	[Fact]
	public void ABoardAPowerLeavesWithNoMoveIsShuffled()
	{
		// One row whose only move is the candy at column 0: the hammer takes it, and what falls in
		// leaves no move.
		PlayTests.CopyResourcesWithTestLevel("OneMoveLeft", 5);
		PlayWithPowers(2, 1);
		GamePlay gp = GamePlay.instance;
		// The board's moves are read only after the help shown at the start has cleared.
		Host.RunUntil(() => !GamePlayUI.instance.isHelpOnScreen, 5f);
		Assert.True(gp.HasPossibleMove());

		Host.Tap("GamePlay/Power-Panel-Bottom/Power-2");
		TapCell(gp._BlockList[0][0]);
		Host.RunUntil(() => !GamePlayUI.instance.isPowerInUse, 10f);
		Assert.False(gp.HasPossibleMove());
		// The game reshuffles by itself. The wait ends only when a move exists again, shuffling
		// has stopped and input is back, and the level must not be lost.
		Host.RunUntil(() => gp.HasPossibleMove() && !gp.shuffling && InputController.canInput, 30f);
		Assert.False(gp.gameOver);
	}

	[Fact]
	public void APowerWithNoneLeftOpensItsOfferAndTheOfferSellsIt()
	{
		PlayWithPowers(5, 0);

		// With a stock of 0, tapping the panel button opens the purchase screen instead of arming
		// the power; the screen on top of StackManager's stack carries the tapped power's id.
		Host.Tap("GamePlay/Power-Panel-Bottom/Power-5");
		Host.RunUntil(() => Host.TopName == "PowerPurchase_Gameplay" && InputController.canInput, 3f);
		Assert.False(GamePlayUI.instance.isPowerInUse);
		Assert.Equal(5, StackManager.instance.PeekScreen().GetComponent<PowerPurchase_Gameplay>().Power_Id);

		// Buying the first tier takes a stock of 0 to 3, and the panel label follows.
		Host.Tap("PowerPurchase_Gameplay/Content/PowerContainer/layer-1/btn-buy");
		Host.RunUntil(() => Host.TopName == "GamePlay", 3f);
		Assert.Equal(3, UserProfile.instance.GetPowerCount(5));
		Assert.Equal("3", CountText(5));
	}

	[Fact]
	public void TheOfferOfAPowerWithNoneLeftShowsItsTitleTextAndEachTiersPowerCountPriceAndSaving()
	{
		PlayWithPowers(4, 0);
		Host.Tap("GamePlay/Power-Panel-Bottom/Power-4");
		Host.RunUntil(() => Host.TopName == "PowerPurchase_Gameplay" && InputController.canInput, 3f);
		Transform content = StackManager.instance.PeekScreen().transform.Find("Content");
		System.Func<string, string> text = path => GameObject.Find("PowerPurchase_Gameplay/Content/" + path).GetComponent<Text>().text;

		Assert.Equal("Tray Filler", text("txt-title"));
		Assert.Equal("Fills the tray with what you need.", text("txt-description"));
		// Tier one sells 3 of the power for 60 coins, and tier two sells 9 for 140.
		Assert.Equal(new[] { "3", "60", "9", "140" }, new[] { "layer-1/power_count", "layer-1/btn-buy/coin_count", "layer-2/power_count", "layer-2/btn-buy/coin_count" }.Select(p => text("PowerContainer/" + p)));
		// Only the second tier saves, and shows by how much.
		Assert.Equal("Save 20%", text("PowerContainer/layer-2/img-offer/txt_offer"));
		// Tier one has no offer badge, so Find returns null for it.
		Assert.Null(GameObject.Find("PowerPurchase_Gameplay/Content/PowerContainer/layer-1/img-offer"));
		Assert.Equal("power_4", GameObject.Find("PowerPurchase_Gameplay/Content/PowerContainer/layer-2/img-power").GetComponent<Image>().sprite.name);
		// Each tier's parts are the layout's own, in its order: none was made on looking it up.
		Assert.All(new[] { "layer-1", "layer-2" }, l => Assert.Equal(new[] { "img-power", "img-offer", "power_count", "btn-buy" }, content.Find("PowerContainer/" + l).Cast<Transform>().Select(t => t.name)));
	}

	[Fact]
	public void TheOfferOfAPowerWithNoTitleOfItsOwnShowsThePrefabsTitleAndText()
	{
		PlayWithPowers(5, 0);
		Host.Tap("GamePlay/Power-Panel-Bottom/Power-5");
		Host.RunUntil(() => Host.TopName == "PowerPurchase_Gameplay" && InputController.canInput, 3f);
		System.Func<string, string> text = path => GameObject.Find("PowerPurchase_Gameplay/Content/" + path).GetComponent<Text>().text;

		// Power 5's offer shows the layout's default title and description.
		Assert.Equal("Out of Powers", text("txt-title"));
		Assert.Equal("Get more of this power and use it on the board.", text("txt-description"));
	}

	[Fact]
	public void ThePowerLessonMovesOnAsItsPowerIsUsedThenTheChosenBoosterIsPlacedAndPlayGoesOn()
	{
		// Level 10 teaches power 1 on the cell at row 3, column 3; booster 10 (a wrapped and a
		// striped candy side by side) is chosen before it and waits for the lesson's end.
		PlayTests.CopyResourcesWithTestLevel("Square", 10);
		// The map opens at level 10 directly instead of through PlayWithPowers, because booster 10
		// has to be chosen on BoostScreen before play.
		Host.OpenMap(10, () =>
		{
			UserProfile.instance.SetPowerCount(1, 1);
			PlayerPrefs.SetInt("Power_10_Status", 1);
			UserProfile.instance.SetPowerCount(10, 1);
		});
		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/powerContainer/power-10");
		Host.RunUntil(() => InputController.canInput, 2f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		// Stage 1 is the lesson's first step, and the 1.5-second step lets it settle before power
		// 1 is tapped, which moves it to stage 2.
		Host.RunUntil(() => GamePlay.instance != null && GamePlay.instance.helpCountPowerStage == 1 && InputController.canInput, 20f);
		Player.Step(1.5f);
		GamePlay gp = GamePlay.instance;

		Host.Tap("GamePlay/Power-Panel-Bottom/Power-1");
		Assert.Equal(2, gp.helpCountPowerStage);
		// The lesson's next step points at the cell.
		Player.Step(1.5f);
		BlockManager cell = gp._BlockList[3][3];
		TapCell(cell);
		// The lesson is over when its HelpCountPower component is gone from the GamePlay object;
		// the stage and the stock of power 1 then both read 0.
		Host.RunUntil(() => gp.GetComponents<HelpCountPower>().Length == 0, 10f);

		Assert.Equal(0, gp.helpCountPowerStage);
		Assert.Equal(0, UserProfile.instance.GetPowerCount(1));
		Assert.True(cell._Candy.tag == "1" || cell._Candy.tag == "2");

		// The booster's candies are placed; swapping them is the next move.
		System.Func<BlockManager, bool> isStriped = b => b != null && b._Candy != null && (b._Candy.tag == "1" || b._Candy.tag == "2");
		// This scans every cell for a candy tagged "3" that has a striped neighbour, which is the
		// booster's pair once it is placed. It returns null until then, so the wait below polls
		// it.
		System.Func<BlockManager> placed = () => gp._BlockList.SelectMany(row => row).FirstOrDefault(b => b._Candy != null && b._Candy.tag == "3" && b._AdjacentBlocks.Any(isStriped));
		Host.RunUntil(() => placed() != null && InputController.canInput && DataBaseManager.allowTouch, 10f);
		BlockManager wrapped = placed();
		BlockManager striped = wrapped._AdjacentBlocks.First(isStriped);
		int moves = GamePlayUI.instance.moveCount;
		Vector3 from = GameProcess.instance.boardCam.WorldToScreenPoint(wrapped._Block.position);
		Vector3 to = GameProcess.instance.boardCam.WorldToScreenPoint(striped._Block.position);
		// The swipe starts at the wrapped candy, and its offset is the screen distance to the
		// striped one, so it ends on that cell and the move count drops by exactly one.
		Input.HostSwipe(new Vector2(from.x, from.y), new Vector2(to.x - from.x, to.y - from.y));
		Host.RunUntil(() => GamePlayUI.instance.moveCount == moves - 1, 10f);
	}
}
