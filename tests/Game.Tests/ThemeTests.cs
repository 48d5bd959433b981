using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The seasonal theme: given by the server's constants, for players past its unlock level.</summary>
public class ThemeTests : IDisposable
{
	/// <summary>The server's constant that names the running theme.</summary>
	static void PutTheme(string theme)
	{
		LocalTables.Put("icp_constants_data", new Dictionary<string, AttributeValue> {
			{ "ConstantName", new AttributeValue { S = "CurrentTheme" } },
			{ "Value", new AttributeValue { S = theme } } });
	}

	/// <summary>A returning player at level 11 boots with the theme running and opens the map.</summary>
	static void OpenMapPastTheThemesUnlockLevel()
	{
		string folder = Host.NewDataFolder();
		Host.OpenMap(11, null, "EpisodeScreen", folder);
		Host.Boot(folder, () => PutTheme("Halloween"));
		Host.RunRealTime(() => UserProfile.ThemeAvailble, 10f);
		Assert.Equal("Halloween", UserProfile.CurrentTheme);
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap("MainMenu/MainMenu-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
	}

	public void Dispose()
	{
		UserProfile.CurrentTheme = string.Empty;
		UserProfile.ThemeAvailble = false;
	}

	[Fact]
	public void TheRunningThemesSaleOpensOverTheShop()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMapPastTheThemesUnlockLevel();
			Host.Tap("EpisodeScreen/btn-shop");
			Host.RunUntil(() => Host.TopName == "ThemeSale_nonPaying_1", 5f);
			Player.Step(0.1f);

			// A player who has not paid is shown a bundle on sale first.
			Assert.NotNull(GameObject.Find("ThemeSale_nonPaying_1/MainContent/BundleContent"));
			Assert.Contains("salebundle", GameObject.Find("ThemeSale_nonPaying_1/MainContent/Bottom-Panel/btn-buy").GetComponent<StoreSKU>().sku);
		}
	}

	[Fact]
	public void TheRunningThemesBannerOnTheMapsPlayLeadsIntoTheThemesLevel()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMapPastTheThemesUnlockLevel();
			Host.Tap("EpisodeScreen/btn-play");
			Host.RunUntil(() => Host.TopName == "Halloween_banner" && InputController.canInput, 5f);

			// OK: the theme's episode at its first level, read from its theme level file.
			Host.Tap("Halloween_banner/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
			Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
			Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone, 10f);
			Assert.True(EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
			Assert.Equal(1, UserProfile.CurrentLevel);
			Assert.Equal(24, GamePlayUI.instance.totalMoves);
		}
	}

	[Fact]
	public void TheThemesEpisodeShowsItsGiftButtonWhichListsTheThemesRewards()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMapPastTheThemesUnlockLevel();
			Assert.Null(GameObject.Find("EpisodeScreen/left-side-panel/btn-LevelGiftTheme"));

			// Into the theme's episode through its banner; the pre-level screen left for the map.
			Host.Tap("EpisodeScreen/btn-play");
			Host.RunUntil(() => Host.TopName == "Halloween_banner" && InputController.canInput, 5f);
			Host.Tap("Halloween_banner/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
			Host.Tap("BoostScreen/BoostScreen-Content/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

			Host.Tap("EpisodeScreen/left-side-panel/btn-LevelGiftTheme");
			Host.RunUntil(() => Host.TopName == "LevelGiftEventScreenTheme", 5f);
			Player.Step(0.2f);
			Assert.Equal("1", GameObject.Find("LevelGiftEventScreenTheme/MainContent/Rewards/hammer/Image/Text").GetComponent<Text>().text);
			Assert.Equal("1 hr", GameObject.Find("LevelGiftEventScreenTheme/MainContent/Rewards/InfiniteLife/Image/Text").GetComponent<Text>().text);
			Assert.Contains("10", GameObject.Find("LevelGiftEventScreenTheme/MainContent/txt-info").GetComponent<Text>().text);
		}
	}
}
