using System;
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

		Assert.Equal(50, UserProfile.CurrencyBalance);
		Assert.Equal(0, UserProfile.instance.GetPowerCount(7));
	}

	[Fact]
	public void ABoosterTheCoinsDoNotCoverOpensTheShopAndTakesNothing()
	{
		OpenBoostScreen(5);

		Host.Tap("BoostScreen/BoostScreen-Content/powerContainer/power-7");
		Host.RunUntil(() => Host.TopName == "ShopScreen", 2f);

		Assert.Equal("BoostScreen7", ShopScreen.lastScreen);
		Assert.Equal(5, UserProfile.CurrencyBalance);
		Assert.Equal(0, UserProfile.instance.GetPowerCount(7));
	}

	/// <summary>From the pre-level screen into the level; then the in-game power offer for power 1 opens, as a tap on a power the player has none of opens it.</summary>
	static PowerPurchase_Gameplay OpenPowerOfferInGame(int coins)
	{
		OpenBoostScreen(coins);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "GamePlay" && InputController.canInput, 10f);
		PowerPurchase_Gameplay offer = StackManager.instance.SpawnUIScreen("PowerPurchase_Gameplay", false, 0.5f).GetComponent<PowerPurchase_Gameplay>();
		offer.Power_Id = 1;
		Host.RunUntil(() => InputController.canInput, 2f);
		return offer;
	}

	[Fact]
	public void APowerIsBoughtWithCoinsInGame()
	{
		OpenPowerOfferInGame(100);
		UserProfile.instance.SetPowerCount(1, 0);

		Host.Tap("PowerPurchase_Gameplay/Content/PowerContainer/layer-1/btn-buy");
		Host.RunUntil(() => Host.TopName == "GamePlay", 2f);

		Assert.Equal(50, UserProfile.CurrencyBalance);
		Assert.Equal(3, UserProfile.instance.GetPowerCount(1));
	}
}
