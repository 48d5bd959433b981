/*
 * Drives the game through its screens with simulated taps and swipes to test boosters. On the
 * pre-level screen, a booster is bought for coins and refunded when tapped again, and a tap with
 * too few coins opens the shop without charging. In a level, the power offer comes back after the
 * shop is closed, and a pre-selected booster is taken from stock and placed on the board. Each
 * test boots fresh, or opens the map at a chosen level with a setup callback. It then waits on
 * InputController.canInput before each tap, since taps made during transitions are not part of the
 * flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoosterTests
{
	/// <summary>A returning player with this many coins, the rainbow booster unlocked and none in stock, opens level 2's pre-level screen from the map.</summary>
	static BoostScreen OpenBoostScreen(int coins)
	{
		Host.Boot();
		PlayerPrefs.SetInt("Level1PlayedFirstTime", 1);
		PlayerPrefs.SetInt("Power_7_Status", 1);
		UserProfile.SetLastUnlokedLevel(2);
		UserProfile.ResetCurrency(coins, false);
		UserProfile.instance.SetPowerCount(7, 0);
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap("MainMenu/MainMenu-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-2");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		return StackManager.instance.PeekScreen().GetComponent<BoostScreen>();
	}

	[Fact]
	public void ABoosterIsBoughtWithCoinsOnThePreLevelScreen()
	{
		OpenBoostScreen(50);

		Host.Tap("BoostScreen/BoostScreen-Content/powerContainer/power-7");

		// From 50 to 40 coins, so booster 7 costs 10 coins on this screen.
		Assert.Equal(40, UserProfile.CurrencyBalance);
		Assert.Equal(1, UserProfile.instance.GetPowerCount(7));
	}

	[Fact]
	public void ABoosterBoughtOnThePreLevelScreenIsGivenBackForItsCoinsWhenTappedAgain()
	{
		OpenBoostScreen(50);

		Host.Tap("BoostScreen/BoostScreen-Content/powerContainer/power-7");
		Host.RunUntil(() => InputController.canInput, 2f);
		Host.Tap("BoostScreen/BoostScreen-Content/powerContainer/power-7");

		// The second tap refunds those 10 coins and takes the booster back out of stock.
		Assert.Equal(50, UserProfile.CurrencyBalance);
		Assert.Equal(0, UserProfile.instance.GetPowerCount(7));
	}

	[Fact]
	public void ABoosterTheCoinsDoNotCoverOpensTheShopAndTakesNothing()
	{
		OpenBoostScreen(5);

		Host.Tap("BoostScreen/BoostScreen-Content/powerContainer/power-7");
		Host.RunUntil(() => Host.TopName == "ShopScreen", 2f);

		// lastScreen records the screen name with the power id appended, which is where the shop
		// returns to.
		Assert.Equal("BoostScreen7", ShopScreen.lastScreen);
		Assert.Equal(5, UserProfile.CurrencyBalance);
		Assert.Equal(0, UserProfile.instance.GetPowerCount(7));
	}

	/// <summary>Into level 5 (no lesson); then a tap on power 1, which the player has none of, opens its offer.</summary>
	static void OpenPowerOfferInGame(int coins)
	{
		Host.OpenMap(5, () => {
			UserProfile.ResetCurrency(coins, false);
			UserProfile.instance.SetPowerCount(1, 0);
		});
		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "GamePlay" && GameProcess.instance.introDone && InputController.canInput, 10f);
		Host.Tap("GamePlay/Power-Panel-Bottom/Power-1");
		Host.RunUntil(() => Host.TopName == "PowerPurchase_Gameplay" && InputController.canInput, 3f);
	}

	[Fact]
	public void APowerTheCoinsDoNotCoverInGameOpensTheShopAndTheOfferComesBackAfter()
	{
		OpenPowerOfferInGame(10);

		Host.Tap("PowerPurchase_Gameplay/Content/PowerContainer/layer-1/btn-buy");
		Host.RunUntil(() => Host.TopName == "ShopScreen" && InputController.canInput, 3f);
		// Opening the shop from the offer charges nothing; the 10 coins are still there.
		Assert.Equal(10, UserProfile.CurrencyBalance);
		Host.Tap("ShopScreen/ShopContent/btn-close");
		Host.RunUntil(() => Host.TopName == "PowerPurchase_Gameplay", 3f);

		Assert.Equal(1, StackManager.instance.PeekScreen().GetComponent<PowerPurchase_Gameplay>().Power_Id);
	}

	[Fact]
	public void ABoosterSelectedBeforeTheLevelIsPlacedOnTheBoardFromStockAndFiresWhenMatched()
	{
		Host.OpenMap(5, () =>
		{
			PlayerPrefs.SetInt("Power_7_Status", 1);
			UserProfile.instance.SetPowerCount(7, 2);
		});
		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-5");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/powerContainer/power-7");
		Host.RunUntil(() => InputController.canInput, 2f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone && !GamePlayUI.instance.isHelpOnScreen, 15f);
		Host.RunUntil(() => InputController.canInput && !GamePlay.instance.isAutoMatchOn, 20f);

		// The rainbow candy is on the board, and the stock went down by the one placed.
		List<BlockManager> cells = GamePlay.instance._BlockList.SelectMany(row => row).Where(b => b != null && b.IsCandyBlock).ToList();
		// Single also asserts that exactly one tag-4 candy is on the board.
		BlockManager rainbow = cells.Single(b => b._Candy != null && b._Candy.tag == "4");
		Assert.Equal(1, UserProfile.instance.GetPowerCount(7));

		// Swapped with a plain neighbour, it clears every candy of that neighbour's colour.
		BlockManager other = rainbow._AdjacentBlocks.First(b => b != null && b.IsCandyBlock && b._Candy != null && b._Candy.tag == "0");
		int colour = GamePlay.CandyColour(other._Candy);
		// The same-colour cells are collected before the swap, while every candy is still in
		// place.
		List<BlockManager> sameColour = cells.Where(b => b._Candy != null && b._Candy.tag == "0" && GamePlay.CandyColour(b._Candy) == colour).ToList();
		HashSet<BlockManager> emptied = new HashSet<BlockManager>();
		// Board positions are turned into screen points through the board camera, because
		// HostSwipe takes a screen start and a delta.
		Vector3 from = GameProcess.instance.boardCam.WorldToScreenPoint(rainbow._Block.position);
		Vector3 to = GameProcess.instance.boardCam.WorldToScreenPoint(other._Block.position);
		Input.HostSwipe(new Vector2(from.x, from.y), new Vector2(to.x - from.x, to.y - from.y));
		// Steps the game at 1/30 s for at least 0.2 s, until auto-matching stops and input is
		// back, and fails after 20 s. Each frame adds the cells that are empty at that moment,
		// since refills would hide cleared cells by the end.
		for (float t = 0f; t < 0.2f || GamePlay.instance.isAutoMatchOn || !InputController.canInput; t += 1f / 30f)
		{
			Assert.True(t < 20f, "the turn did not end");
			Player.Step(1f / 30f);
			emptied.UnionWith(cells.Where(b => b._Candy == null));
		}

		// Checks that every same-colour cell was empty at some frame, with emptied as the
		// superset.
		Assert.Subset(emptied, new HashSet<BlockManager>(sameColour));
		Assert.Contains(rainbow, emptied);
	}

	[Fact]
	public void Booster10ChosenForAReplayOfLevel1IsPlacedAfterItsLessonAndTheLevelPlaysToItsEnd()
	{
		Host.OpenMap(2, () =>
		{
			PlayerPrefs.SetInt("Power_10_Status", 1);
			UserProfile.instance.SetPowerCount(10, 1);
			// Seeding Unity's random generator makes the board and the rest of the run repeatable.
			UnityEngine.Random.InitState(2);
		});
		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-1");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/powerContainer/power-10");
		Host.RunUntil(() => InputController.canInput, 2f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => GamePlay.instance != null && GamePlay.instance.GetComponents<HelpMatch4>().Length > 0 && InputController.canInput, 10f);
		GamePlay gp = GamePlay.instance;

		// The lesson's two swipes (its second takes any swipe of the stripe), then (2,2) down: the
		// lesson's end places the booster's candies, and the turn is given back.
		FeatureTests.Swipe(new[] { 2, 4, 1, 0 });
		FeatureTests.Swipe(new[] { 3, 4, 1, 0 });
		FeatureTests.Swipe(new[] { 2, 2, 1, 0 });
		// The stock reaching 0 shows that the booster's candies have been placed.
		Host.RunUntil(() => UserProfile.instance.GetPowerCount(10) == 0 && InputController.canInput && DataBaseManager.allowTouch && !gp.isAutoMatchOn, 10f);
		// Up to 25 moves, each the first swap FindSwap returns, since the predicate accepts any
		// line.
		for (int i = 0; i < 25 && !gp.gameComplete && !gp.gameOver; i++)
			FeatureTests.Swipe(FeatureTests.FindSwap(line => true));

		Assert.True(gp.gameComplete || gp.gameOver, "the level did not end");
	}
}
