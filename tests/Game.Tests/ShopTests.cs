using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
	const string Coins1 = "com.icecream.match.3.puzzle.coins1";

	/// <summary>A returning player on the map opens the shop with the map's shop button.</summary>
	static ShopScreen OpenShopFromMap(int lastLevel = 2)
	{
		PlayerPrefs.SetInt("Level1PlayedFirstTime", 1);
		UserProfile.SetLastUnlokedLevel(lastLevel);
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap("MainMenu/MainMenu-Content/btn-play");
		// The Play button holds input while the map opens.
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
		Host.Tap("EpisodeScreen/btn-shop");
		Host.RunUntil(() => Host.TopName == "ShopScreen", 5f);
		return StackManager.instance.PeekScreen().GetComponent<ShopScreen>();
	}

	static string TilePrice(string tile)
	{
		return GameObject.Find("ShopScreen/ShopContent/" + tile + "/btn-buy/Text").GetComponent<Text>().text;
	}

	[Fact]
	public void ShopListsTheCoinPacksOfInAppDataWithTheStorePrices()
	{
		Host.Boot();
		// The store lists the first pack in euros; the others keep InAppData's prices.
		Billing.BillingService.AddProduct(Coins1, "1,09 €", "EUR");
		// The game connects to the store a few seconds after the start.
		Player.Step(6f);
		ShopScreen shop = OpenShopFromMap();

		Assert.Equal(6, shop.lstShopTransforms.Count);
		Assert.Equal(Coins1, shop.lstShopTransforms[0].GetComponent<StoreSKU>().sku);
		Assert.Equal("1,09 €", TilePrice("Coin-1"));
		Assert.Equal("$4.99", TilePrice("Coin-2"));
		Assert.Equal("14,000", GameObject.Find("ShopScreen/ShopContent/Coin-6/Text").GetComponent<Text>().text);
	}
}
