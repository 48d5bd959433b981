/*
 * Drives the shop, the sales and the offers end to end. Billing.BillingService is given store
 * products and a PurchasesPaid switch, PhpServer is given a receipt verdict and player profiles,
 * LocalTables holds DynamoDB-style rows, and Ads.AdNetwork reports whether an interstitial is
 * ready. Most tests boot, reach the map through OpenShopFromMap or Host.OpenMap, tap along scene
 * paths, and then assert on UserProfile balances, PlayerPrefs counters and displayed texts. Waits
 * that hang on the server or on downloads use RunRealTime, while the others advance simulated time
 * with RunUntil or Player.Step.
 */
using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Facebook.Unity;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// This is the product id of the first coin tile. It is used both to give the store a price and
	/// to check the tile's StoreSKU.
	/// </summary>
	const string Coins1 = "com.icecream.match.3.puzzle.coins1";

	/// <summary>A returning player on the map opens the shop with the map's shop button.</summary>
	internal static ShopScreen OpenShopFromMap(int lastLevel = 2)
	{
		// Marking level 1 as played and unlocking up to lastLevel makes the player a returning one
		// before the menu is used.
		PlayerPrefs.SetInt("Level1PlayedFirstTime", 1);
		UserProfile.SetLastUnlokedLevel(lastLevel);
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap("MainMenu/MainMenu-Content/btn-play");
		// The Play button holds input while the map opens.
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
		Host.Tap("EpisodeScreen/btn-shop");
		Host.RunUntil(() => Host.TopName == "ShopScreen", 5f);
		// The shop is read from the top of the stack. This is why a caller that expects a screen
		// over the shop must wait for that screen separately.
		return StackManager.instance.PeekScreen().GetComponent<ShopScreen>();
	}

	static string TilePrice(string tile)
	{
		// Reads the label of a tile's buy button by its scene path. The tile name is used as
		// given, for example Coin-1.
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

		// The shop shows six tiles in InAppData's order, and tile 0 carries Coins1.
		Assert.Equal(6, shop.lstShopTransforms.Count);
		Assert.Equal(Coins1, shop.lstShopTransforms[0].GetComponent<StoreSKU>().sku);
		Assert.Equal("1,09 €", TilePrice("Coin-1"));
		Assert.Equal("$4.99", TilePrice("Coin-2"));
		// The amount on Coin-6 is shown with a thousands separator.
		Assert.Equal("14,000", GameObject.Find("ShopScreen/ShopContent/Coin-6/Text").GetComponent<Text>().text);
	}

	/// <summary>Unpaid at the store, or paid there with a receipt the game's server refuses.</summary>
	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void AFailedPurchaseShowsTheFailureAndGivesNoCoins(bool paidAtStore, bool receiptAccepted)
	{
		// The two cases fail at different steps. With (false, true) the store does not charge
		// while the server would accept the receipt; with (true, false) the store charges but the
		// server answers false. Both cases must end in the same popup.
		using (PhpServer server = new PhpServer { ReceiptVerdict = receiptAccepted ? "true" : "false" })
		{
			Host.Boot();
			ShopScreen shop = OpenShopFromMap();
			int coins = UserProfile.CurrencyBalance;
			Billing.BillingService.PurchasesPaid = paidAtStore;

			Host.Tap("ShopScreen/ShopContent/Coin-1/btn-buy");
			// This wait runs in real time, because the purchase waits on PhpServer's reply.
			Host.RunRealTime(() => Host.TopName == "CommonPopup", 10f);

			Assert.Equal(LocaleManager.instance.GetTextFromID("txt_inapp_fail"), StackManager.instance.PeekScreen().GetComponent<CommonPopup>().txtContent.text);
			Assert.Equal(coins, UserProfile.CurrencyBalance);
			// Besides the balance, the in-app purchase count stays at 0.
			Assert.Equal(0, UserProfile.GetTotalInAppCount());
		}
	}

	[Fact]
	public void APaidPurchaseCheckedByTheReceiptServerCreditsTheCoins()
	{
		using (PhpServer server = new PhpServer())
		{
			Host.Boot();
			ShopScreen shop = OpenShopFromMap();
			int coins = UserProfile.CurrencyBalance;
			Billing.BillingService.PurchasesPaid = true;

			Host.Tap("ShopScreen/ShopContent/Coin-2/btn-buy");
			// The wait ends as soon as the balance changes, which is the moment the coins are
			// credited.
			Host.RunRealTime(() => UserProfile.CurrencyBalance != coins, 10f);

			// The Coin-2 tile is worth 550 coins. The server log must show that the receipt
			// endpoint was asked before the credit.
			Assert.Equal(coins + 550, UserProfile.CurrencyBalance);
			Assert.Equal(1, UserProfile.GetTotalInAppCount());
			Assert.Contains("verify_google.php", server.Asked);
		}
	}

	[Fact]
	public void TheStartupOfferBundleBoughtFromTheShopCreditsCoinsBoostersAndLives()
	{
		using (PhpServer server = new PhpServer())
		{
			// A player of several sessions who has not bought yet and has seen the offer's two coin
			// packs comes back.
			string folder = Host.NewDataFolder();
			Host.Boot(folder);
			// These counters are written between two boots of the same folder. The second boot
			// reads them as a new session of a player who has never bought.
			PlayerPrefs.SetInt("SessionCount", 4);
			PlayerPrefs.SetInt("StartupOfferShowCount", 2);
			Host.Boot(folder);
			ShopScreen shop = OpenShopFromMap();
			// Opening the shop brings the startup offer up over it.
			Host.RunUntil(() => Host.TopName == "StartupScreen", 5f);
			Host.RunUntil(() => InputController.canInput, 5f);
			int coins = UserProfile.CurrencyBalance;
			int rainbows = UserProfile.instance.GetPowerCount(7);
			Billing.BillingService.PurchasesPaid = true;

			Host.Tap("StartupScreen/Content/btn-buy");
			// Buying the bundle returns to the shop underneath. It must credit 500 coins and one
			// power 7 booster, and start infinite life of at most 7200 seconds, which is two hours
			// less the time that has passed.
			Host.RunRealTime(() => Host.TopName == "ShopScreen", 10f);

			Assert.Equal(coins + 500, UserProfile.CurrencyBalance);
			Assert.Equal(rainbows + 1, UserProfile.instance.GetPowerCount(7));
			Assert.InRange(UserProfile.instance.GetInfiniteLifeSecondsLeft(), 7000, 7200);
		}
	}

	[Fact]
	public void ThePlayersSuperSaleStartsOnTheRescueAndItsButtonsThereAndOnTheMapOpenIt()
	{
		using (PhpServer server = new PhpServer())
		{
			// Short of coins for the rescue, the player goes to the shop and back.
			RescueTests.StartLevel(5);
			// RunOutOfMoves returns the scene path of the rescue panel. Playing on without enough
			// coins opens the shop.
			string panel = RescueTests.RunOutOfMoves();
			Host.Tap(panel + "/btn-playon");
			Host.RunUntil(() => Host.TopName == "ShopScreen" && InputController.canInput, 5f);
			Host.Tap("ShopScreen/ShopContent/btn-close");
			Host.RunUntil(() => Host.TopName == "Rescue" && InputController.canInput, 5f);

			// A player who never bought gets the 80% sale, shown on the rescue.
			Assert.Equal(InAppoffersManager.NonPayingOffer, InAppoffersManager.instance.IsOfferActive());
			Rescue rescue = StackManager.instance.PeekScreen().GetComponent<Rescue>();
			// The rescue shows one of two layouts, so the path comes from whichever container is
			// active. The same path is used again for the close tap later.
			string layout = "Rescue/MainContent/" + (rescue.NormalContainer.activeSelf ? "NormalContainer" : "SoCloseContainer");
			Host.Tap(layout + "/btn-sale");
			Host.RunUntil(() => Host.TopName == "SuperSaleShopScreen" && InputController.canInput, 5f);
			Assert.Equal("$ 0.99", GameObject.Find("SuperSaleShopScreen/MainContent/btn-buy/Text").GetComponent<Text>().text);
			Assert.Equal("80 Coins", GameObject.Find("SuperSaleShopScreen/MainContent/txt-coins").GetComponent<Text>().text);
			Assert.Equal("Special offer ends in 48 hours", GameObject.Find("SuperSaleShopScreen/MainContent/txt-offertime").GetComponent<Text>().text);

			Host.Tap("SuperSaleShopScreen/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "Rescue", 5f);
			// Coming back from the sale adds no moves, so the count stays at zero.
			Assert.Equal(0, GamePlayUI.instance.moveCount);

			// The level given up, the map's sale button opens the running sale, with its close.
			Host.RunUntil(() => InputController.canInput, 5f);
			// Closing the rescue gives up the level. LevelFail's close then leads to the map,
			// where the sale button must still be shown.
			Host.Tap(layout + "/btn-close");
			Host.RunUntil(() => Host.TopName == "LevelFail" && InputController.canInput, 10f);
			Host.Tap("LevelFail/LevelFailed-Content/MainContent/Top-Panel/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
			Host.Tap("EpisodeScreen/left-side-panel/sale-container/btn-sale");
			Host.RunUntil(() => Host.TopName == "SuperSaleShopScreen" && InputController.canInput, 5f);
			Assert.Equal("80%", GameObject.Find("SuperSaleShopScreen/MainContent/txt-offer").GetComponent<Text>().text);
			Host.Tap("SuperSaleShopScreen/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen", 5f);
		}
	}

	[Fact]
	public void ASaleThatEndsWhileItsScreenShowsClosesItAndTheMapsButton()
	{
		// The sale an earlier session's rescue started has seconds left as the map opens: the map's
		// button counts them, and at the end the sale's screen closes itself and the button hides.
		Host.OpenMap(2, () => PlayerPrefs.SetString("nonPayingOfferStartTime", (InAppoffersManager.instance.GetCurrentTimeStamp() - InAppoffersManager.instance.offerTimeout + 8).ToString()));
		Transform sale = GameObject.Find("EpisodeScreen/left-side-panel").transform.Find("sale-container");
		Assert.Equal("80%", sale.Find("btn-sale/txt-offer").GetComponent<Text>().text);
		// With under ten seconds left, the timer reads 0:00:0 followed by one digit.
		Assert.StartsWith("0:00:0", sale.Find("btn-sale/txt-timer").GetComponent<Text>().text);

		Host.Tap("EpisodeScreen/left-side-panel/sale-container/btn-sale");
		Host.RunUntil(() => Host.TopName == "SuperSaleShopScreen" && InputController.canInput, 5f);
		// The 15-second waits cover the 8 seconds that remain. The sale screen pops itself first,
		// then the map's button hides, and offerFinishedFor records which offer ended.
		Host.RunUntil(() => Host.TopName == "EpisodeScreen", 15f);
		Host.RunUntil(() => !sale.gameObject.activeSelf, 15f);
		Assert.Equal(InAppoffersManager.NonPayingOffer, PlayerPrefs.GetInt("offerFinishedFor", 0));
	}

	[Fact]
	public void TheStartupOfferShowsOnTheMapEveryOtherSessionWithItsBundlesNumbers()
	{
		// A player of several sessions who has not bought yet and has seen the offer's two coin packs.
		string folder = Host.NewDataFolder();
		Host.Boot(folder);
		// Both counters are written before the map opens, so the boot inside OpenMap reads them.
		PlayerPrefs.SetInt("SessionCount", 3);
		PlayerPrefs.SetInt("StartupOfferShowCount", 2);

		Host.OpenMap(2, null, "StartupScreen", folder);

		Assert.Equal("500 Coins + 9 Boosters", GameObject.Find("StartupScreen/Content/BundleContent/Text").GetComponent<Text>().text);
		Host.Tap("StartupScreen/Content/btn-close");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen", 5f);
		// Two more seconds on the map check that the offer does not open again after it is closed.
		Player.Step(2f);
		Assert.Equal("EpisodeScreen", Host.TopName);
	}

	[Theory]
	[InlineData(16, true, 1)]
	[InlineData(16, false, 0)]
	[InlineData(14, true, 0)]
	public void AWonLevelShowsAnInterstitialToAPlayerPastLevel15WhenOneIsReady(int lastUnlockedLevel, bool ready, int shown)
	{
		// The three cases are: past level 15 with an ad ready shows one; past level 15 with none
		// ready shows none; level 14 shows none even when an ad is ready.
		Host.OpenMap(lastUnlockedLevel, null, beforeScene: () => PlayerPrefs.SetInt("TotalLevels", 40));
		Ads.AdNetwork.InterstitialReady = ready;
		Host.StartLevel1();
		GamePlay gp = GamePlay.instance;
		// Adding the highest star score and setting both completion flags makes the level end as
		// won without any play.
		gp.AddScore(System.Linq.Enumerable.Max(gp.starScores), Vector3.zero);
		gp.gameComplete = true;
		gp.sugerCrushComplete = true;
		Host.CloseLeaderBoard();

		// Once the score has counted up.
		Player.Step(5f);
		Assert.Equal(shown, PlayerPrefs.GetInt("TotalShownAds", 0));
		// A shown ad uses up the ready one. Traced: (16, true, 1) expects false, (16, false, 0)
		// expects false, and (14, true, 0) expects true.
		Assert.Equal(ready && shown == 0, Ads.AdNetwork.InterstitialReady);
	}

	static void PutBanner(string game, string priority, string package = null)
	{
		// Every row has GameName, while priority and package are optional. A package also adds
		// icon and banner names that match the file names written to the bucket.
		Dictionary<string, AttributeValue> row = new Dictionary<string, AttributeValue> { { "GameName", new AttributeValue { S = game } } };
		if (priority != null)
			row["OtherGamePriority"] = new AttributeValue { S = priority };
		if (package != null)
		{
			row["PackageName"] = new AttributeValue { S = package };
			row["IconName"] = new AttributeValue { S = game + "-icon-0-1.png" };
			row["BannerName"] = new AttributeValue { S = game + "-banner-0-1-big.png" };
		}
		LocalTables.Put("other_game_banner", row);
	}

	[Fact]
	public void TheOtherGamesOfTheBannerTableAreFetchedAtStartAndListedByTheMenusButtonToTheirStorePage()
	{
		// The banner table lists two other games in this game's order, their art in the banners bucket.
		string s3 = Host.NewDataFolder();
		// A local folder is laid out like the banner bucket, and GAME_S3_FOLDER points the game at
		// it. The finally block clears the variable so that later tests do not inherit it.
		string bucket = System.IO.Path.Combine(s3, "spotadbanner", "banners&icons");
		System.IO.Directory.CreateDirectory(bucket);
		foreach (string file in new[] { "BS-icon-0-1.png", "BS-banner-0-1-big.png", "AB-icon-0-1.png", "AB-banner-0-1-big.png" })
			System.IO.File.WriteAllBytes(System.IO.Path.Combine(bucket, file), new byte[] { 1, 2, 3 });
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", s3);
		try
		{
			using (PhpServer server = new PhpServer())
			{
				Host.Boot(null, () => {
					// The game's own row gives the order BS then AB, while the other rows are put
					// AB first. The asserted order therefore comes from the priority string, not
					// from the order of insertion.
					PutBanner(Constants.ShortGameName, "BS,AB");
					PutBanner("AB", null, "com.example.ab");
					PutBanner("BS", null, "com.example.bs");
				});
				Host.RunRealTime(() => SpotAdsManager.Instance.IsBannerDownloaded, 10f);
				Assert.Equal(new[] { "BS", "AB" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(UserProfile.SpotAdPriorityList, o => o.GameName)));
				// In this boot the daily reward popup shows first and must be closed to reach the
				// menu.
				Host.RunUntil(() => Host.TopName == "DailyRewards" && InputController.canInput, 5f);
				Host.Tap("DailyRewards/MainContent/Top-Panel/btn-close");
				Host.RunUntil(() => Host.TopName == "MainMenu" && InputController.canInput, 5f);

				Host.Tap("MainMenu/MainMenu-Content/btn-othergames");
				Host.RunUntil(() => Host.TopName == "TryOtherGameScreen" && InputController.canInput, 5f);
				// The screen loads the last banner saved and lists them again.
				Player.Step(0.5f);
				Transform panel = GameObject.Find("TryOtherGameScreen/MainContent/ScrollView/GamePanel").transform;
				Assert.Equal(new[] { "BS", "AB" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<Transform>(panel), o => o.name)));
				// Tapping a game's download button returns to the menu.
				Host.Tap("TryOtherGameScreen/MainContent/ScrollView/GamePanel/AB/btn-download");
				Host.RunUntil(() => Host.TopName == "MainMenu" && InputController.canInput, 5f);

				// The spot ad button opens the same screen.
				Host.Tap("MainMenu/MainMenu-Content/btn-spotad");
				Host.RunUntil(() => Host.TopName == "TryOtherGameScreen", 5f);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
		}
	}

	[Fact]
	public void ABannerMissingFromTheBucketStillLetsTheOtherGamesFinishLoading()
	{
		// AB's banner is missing from the bucket: its failed download still counts, so the spot ads finish loading.
		string s3 = Host.NewDataFolder();
		string bucket = System.IO.Path.Combine(s3, "spotadbanner", "banners&icons");
		System.IO.Directory.CreateDirectory(bucket);
		// The file left out is AB-banner-0-1-big.png.
		foreach (string file in new[] { "BS-icon-0-1.png", "BS-banner-0-1-big.png", "AB-icon-0-1.png" })
			System.IO.File.WriteAllBytes(System.IO.Path.Combine(bucket, file), new byte[] { 1, 2, 3 });
		Environment.SetEnvironmentVariable("GAME_S3_FOLDER", s3);
		try
		{
			using (PhpServer server = new PhpServer())
			{
				Host.Boot(null, () => {
					PutBanner(Constants.ShortGameName, "BS,AB");
					PutBanner("AB", null, "com.example.ab");
					PutBanner("BS", null, "com.example.bs");
				});
				// The test passes only if IsBannerDownloaded still turns true within 10 seconds.
				Host.RunRealTime(() => SpotAdsManager.Instance.IsBannerDownloaded, 10f);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_S3_FOLDER", null);
		}
	}

	[Fact]
	public void ThePlayersDynamicOfferFromTheServerShowsOnTheMapWithItsCoinsAndDiscount()
	{
		using (PhpServer server = new PhpServer())
		{
			// The server holds the player's profile, given offer 7: a coin pack, on sale for a day since an hour ago.
			SignInWithOffer(server, -1);
			Host.RunRealTime(() => OfferController.instance.isOfferAvailable, 10f);
			Host.RunUntil(() => Host.TopName == "MainMenu" && InputController.canInput, 5f);

			Host.Tap("MainMenu/MainMenu-Content/btn-play");
			Host.RunUntil(() => Host.TopName == "OfferScreen" && InputController.canInput, 10f);
			Assert.Equal("Big coin sale", GameObject.Find("OfferScreen/Content/txt-title").GetComponent<Text>().text);
			Assert.Equal("1,500", GameObject.Find("OfferScreen/Content/CoinsContent/Text-Content/Text-coins-value").GetComponent<Text>().text);
			Assert.Equal("60%", GameObject.Find("OfferScreen/Content/Sale-Container/Image-sale-tag/Text-offer").GetComponent<Text>().text);
			// The offer screen shows the title, coins and discount of offer 7, with 1500 shown as
			// 1,500, and its buy button carries the offer's sku.
			Assert.Equal("com.icecream.match.3.puzzle.spuseroffercoin1", GameObject.Find("OfferScreen/Content/btn-buy").GetComponent<StoreSKU>().sku);
		}
	}

	/// <summary>
	/// Boots a player whose server profile is given offer 7 (a coin pack), whose sale starts
	/// startsInHours from now (its count-down runs until then), and signs in, which reads it.
	/// </summary>
	static void SignInWithOffer(PhpServer server, int startsInHours)
	{
		// The daily bonus and the first-level flag are set here, so that signing in leads to the
		// menu and then the map with no other popup.
		Host.Boot();
		MegaBonusManager.instance.ShowDailyBonus = false;
		PlayerPrefs.SetInt("Level1PlayedFirstTime", 1);
		server.PutProfile("offer-player", 100, 2, "fb-me");
		// The profile just put is the table's first row. It is edited and put back with
		// UserOfferId 7, which links it to the offer row below.
		Dictionary<string, AttributeValue> profile = LocalTables.Items(PhpServer.ProfileTable)[0];
		profile["UserOfferId"] = new AttributeValue { N = "7" };
		LocalTables.Put(PhpServer.ProfileTable, profile);
		LocalTables.Put("icp_dynamic_offers", new Dictionary<string, AttributeValue> {
			{ "OfferId", new AttributeValue { N = "7" } },
			{ "Type", new AttributeValue { S = "Coin" } },
			{ "Sku", new AttributeValue { S = "com.icecream.match.3.puzzle.spuseroffercoin1" } },
			{ "Title", new AttributeValue { S = "Big coin sale" } },
			{ "DynamoDBName", new AttributeValue { S = "CoinSale" } },
			{ "Coins", new AttributeValue { N = "1500" } },
			{ "CoinDiscountValue", new AttributeValue { N = "60" } },
			{ "Hours", new AttributeValue { N = "24" } },
			{ "CountdownHours", new AttributeValue { N = "1" } } });
		// The per-player row ties the unique id to offer 7, with today's date and a UTC start time
		// startsInHours from now.
		LocalTables.Put("icp_dynamic_offers_individuals_data", new Dictionary<string, AttributeValue> {
			{ "UniqueId", new AttributeValue { S = "offer-player" } },
			{ "OfferDate", new AttributeValue { S = DateTime.UtcNow.ToString("yyyy-MM-dd") } },
			{ "OfferId", new AttributeValue { N = "7" } },
			{ "OfferStartDate", new AttributeValue { S = DateTime.UtcNow.AddHours(startsInHours).ToString("yyyy-MM-dd HH':'mm':'ss") } } });

		// Signing in reads the profile, and with it the offer.
		FB.SetTestUser("fb-me", "Me Player");
		Host.RunUntil(() => InputController.canInput, 5f);
		// The connect tap must come after input opens, or it could be dropped.
		Host.Tap("MainMenu/MainMenu-Content/btn-connect");
	}

	[Fact]
	public void WhileTheOffersCountDownRunsTheMapsCountDownButtonOpensItsPopupAndTheTapIsCounted()
	{
		using (PhpServer server = new PhpServer())
		{
			// A start one hour ahead puts the offer in its count-down, so the map shows the
			// count-down button instead of the offer screen.
			SignInWithOffer(server, 1);
			Host.RunRealTime(() => OfferController.instance.isOfferCountDownStarted, 10f);
			Host.RunUntil(() => Host.TopName == "MainMenu" && InputController.canInput, 5f);
			Host.Tap("MainMenu/MainMenu-Content/btn-play");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);

			GameObject button = GameObject.Find("EpisodeScreen/left-side-panel/offer-container/btn-offer");
			Assert.NotNull(button);
			// With less than an hour left, both timers read 00:59: followed by the seconds.
			Host.RunUntil(() => button.transform.Find("txt-timer").GetComponent<Text>().text.StartsWith("00:59:"), 3f);
			Host.Tap("EpisodeScreen/left-side-panel/offer-container/btn-offer");
			Host.RunUntil(() => Host.TopName == "PreviousOfferScreen" && InputController.canInput, 5f);
			Assert.Equal("Big coin sale", GameObject.Find("PreviousOfferScreen/MainContent/txt-header").GetComponent<Text>().text);
			Host.RunUntil(() => GameObject.Find("PreviousOfferScreen/MainContent/txt-timer").GetComponent<Text>().text.StartsWith("00:59:"), 3f);

			Host.Tap("PreviousOfferScreen/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen", 5f);
			// The tap count reaches the per-player row only after a server round trip, so the wait
			// runs in real time. One tap must give a count of 1.
			Host.RunRealTime(() => LocalTables.Items("icp_dynamic_offers_individuals_data")[0].ContainsKey("CountDownButtonClick"), 5f);
			Assert.Equal("1", LocalTables.Items("icp_dynamic_offers_individuals_data")[0]["CountDownButtonClick"].N);
		}
	}

	[Fact]
	public void APreLevelPowerTheShopDidNotSellIsOfferedForCoinsWhenTheShopCloses()
	{
		using (PhpServer server = new PhpServer())
		{
			// The rainbow booster is open to the player, who has none, on a level tournament's pre-level screen.
			RescueTests.PlayFiveLevelTournament(false, () => {
				// Power 7 is unlocked while the player owns none of it and has 100 coins.
				PlayerPrefs.SetInt("Power_7_Status", 1);
				UserProfile.instance.SetPowerCount(7, 0);
				UserProfile.ResetCurrency(100, false);
			});
			Host.RunUntil(() => Host.TopName == "LevelTournament_5_Boost" && InputController.canInput, 5f);

			// The shop opens, and over it the startup offer of a player at this level who never bought.
			Host.Tap("LevelTournament_5_Boost/MainContent/powerContainer/power-7");
			Host.RunUntil(() => Host.TopName == "StartupScreen" && InputController.canInput, 5f);
			Host.Tap("StartupScreen/Content/btn-close");
			Host.RunUntil(() => Host.TopName == "ShopScreen" && InputController.canInput, 5f);
			Host.Tap("ShopScreen/ShopContent/btn-close");
			Host.RunUntil(() => Host.TopName == "PowerPurchase" && InputController.canInput, 5f);
			Assert.True(GameObject.Find("PowerPurchase/Content/PowerContainer/Content_07").activeSelf);
			// The price is 35, so buying gives 3 boosters and leaves 100 - 35 = 65 coins.
			Assert.Equal("35", GameObject.Find("PowerPurchase/Content/btn-buy/Reward-Panel/Text").GetComponent<Text>().text);

			Host.Tap("PowerPurchase/Content/btn-buy");
			Host.RunUntil(() => Host.TopName == "LevelTournament_5_Boost", 5f);
			Assert.Equal(3, UserProfile.instance.GetPowerCount(7));
			Assert.Equal(65, UserProfile.CurrencyBalance);
		}
	}
}
