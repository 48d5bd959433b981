/*
 * Tests of the seasonal theme. Each test starts a local PhpServer, boots a returning player at
 * level 11 whose server constants name "Halloween" as the running theme, then drives the game with
 * Host taps and waits and checks screens, levels and rewards. OpenMapPastTheThemesUnlockLevel must
 * run first, because EnterTheThemesEpisode and Next start from the screens it leaves. The theme is
 * held in static UserProfile fields shared by every test in the process, so Dispose, which xUnit
 * calls after each test, clears them.
 */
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
		// The row is keyed by ConstantName "CurrentTheme", with the theme's name as Value; it is
		// put from the second boot's callback.
		LocalTables.Put("icp_constants_data", new Dictionary<string, AttributeValue> {
			{ "ConstantName", new AttributeValue { S = "CurrentTheme" } },
			{ "Value", new AttributeValue { S = theme } } });
	}

	/// <summary>A returning player at level 11 boots with the theme running and opens the map.</summary>
	static void OpenMapPastTheThemesUnlockLevel()
	{
		// A fresh data folder, used by both boots below, so the second boot reads the progress the
		// first one saved.
		string folder = Host.NewDataFolder();
		// The first pass only records a player at level 11 in that folder; it seeds no theme.
		Host.OpenMap(11, null, "EpisodeScreen", folder);
		Host.Boot(folder, () => PutTheme("Halloween"));
		// Waits up to 10 seconds of real time for the theme flag before reading the theme's name.
		Host.RunRealTime(() => UserProfile.ThemeAvailble, 10f);
		Assert.Equal("Halloween", UserProfile.CurrentTheme);
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap("MainMenu/MainMenu-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
	}

	/// <summary>Into the theme's episode through the banner on the map's Play; the pre-level screen left for the map.</summary>
	static void EnterTheThemesEpisode()
	{
		// The banner's OK enters the theme's episode and opens its pre-level screen. Closing that
		// screen returns to a map that now shows the theme's episode.
		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "Halloween_banner" && InputController.canInput, 5f);
		Host.Tap("Halloween_banner/MainContent/btn-ok");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-close");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
	}

	/// <summary>
	/// Without this reset, a later test in the same process would start with Halloween already
	/// running.
	/// </summary>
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
			// Lets the sale popup advance a tenth of a second before its children are looked up.
			Player.Step(0.1f);

			// A player who has not paid is shown a bundle on sale first.
			Assert.NotNull(GameObject.Find("ThemeSale_nonPaying_1/MainContent/BundleContent"));
			// Only a bundle SKU containing "salebundle" passes.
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
			// Its header wears the theme: the Halloween colour and the bat's eyes.
			Transform header = GameObject.Find("Halloween_banner/MainContent/Header").transform;
			// An exact colour match, so any change to the theme's header colour fails this line.
			Assert.Equal(new Color(1, 1, 0.411f), header.Find("Text").GetComponent<Text>().color);
			// Unity names instantiated copies after their prefab with a suffix, so the child is
			// matched by name prefix.
			Assert.Contains(System.Linq.Enumerable.Cast<Transform>(header), child => child.name.StartsWith(StackManager.instance.Theme_batEye.name));

			// OK: the theme's episode at its first level, read from its theme level file.
			Host.Tap("Halloween_banner/MainContent/btn-ok");
			Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
			Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
			Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone, 10f);
			// A special episode at level 1 with 24 moves shows the theme's level file was loaded.
			// Main level 11, in the last test, has 28 moves.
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
			// On the main episode the theme's gift button is absent; it appears only after
			// entering the theme's episode.
			Assert.Null(GameObject.Find("EpisodeScreen/left-side-panel/btn-LevelGiftTheme"));

			EnterTheThemesEpisode();

			Host.Tap("EpisodeScreen/left-side-panel/btn-LevelGiftTheme");
			Host.RunUntil(() => Host.TopName == "LevelGiftEventScreenTheme", 5f);
			Player.Step(0.2f);
			Assert.Equal("1", GameObject.Find("LevelGiftEventScreenTheme/MainContent/Rewards/hammer/Image/Text").GetComponent<Text>().text);
			Assert.Equal("1 hr", GameObject.Find("LevelGiftEventScreenTheme/MainContent/Rewards/InfiniteLife/Image/Text").GetComponent<Text>().text);
			// The info text names level 2, which the last test wins as the theme's gift level.
			Assert.Contains("2", GameObject.Find("LevelGiftEventScreenTheme/MainContent/txt-info").GetComponent<Text>().text);
		}
	}

	[Fact]
	public void TheMapsTreasureBoxShowsTheEpisodesRewardsAndOnTheThemesEpisodeTheThemesNotice()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMapPastTheThemesUnlockLevel();
			Host.Tap("EpisodeScreen/EpisodeZoom/Container/Treasure_Box_Animation");
			Host.RunUntil(() => Host.TopName == "EpisodeLockedReward" && InputController.canInput, 5f);
			Player.Step(0.1f);
			Assert.Equal("1", GameObject.Find("EpisodeLockedReward/MainContent/Content/Objectives-Content/panel-1/MegaBonus-9/icon/text").GetComponent<Text>().text);
			// The main episode's box lists its own rewards and has no theme section. After
			// entering the theme's episode (below) the two sections swap.
			Assert.Null(GameObject.Find("EpisodeLockedReward/MainContent/Content/Objectives-Content-Theme"));
			Host.Tap("EpisodeLockedReward/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

			EnterTheThemesEpisode();
			Host.Tap("EpisodeScreen/EpisodeZoom/Container/Treasure_Box_Animation");
			Host.RunUntil(() => Host.TopName == "EpisodeLockedReward" && InputController.canInput, 5f);
			Player.Step(0.1f);
			Assert.Null(GameObject.Find("EpisodeLockedReward/MainContent/Content/Objectives-Content"));
			Assert.NotNull(GameObject.Find("EpisodeLockedReward/MainContent/Content/Objectives-Content-Theme/txt-reward"));
			Host.Tap("EpisodeLockedReward/MainContent/Content/Objectives-Content-Theme/btn-ok");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
		}
	}

	[Fact]
	public void FromTheThemesEpisodeTheMapsPlayStaysInItAndTheEpisodesOverviewLeadsBackToTheMainLevels()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMapPastTheThemesUnlockLevel();
			EnterTheThemesEpisode();

			// On the theme's episode the map's Play goes on with the theme's level.
			Host.Tap("EpisodeScreen/btn-play");
			Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
			// No theme level has been won yet, so Play leads to the theme's level 1 again.
			Assert.Equal(1, UserProfile.CurrentLevel);
			Host.Tap("BoostScreen/BoostScreen-Content/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

			// The episodes overview leads back to the main episode, whose level 11 the banner's close plays.
			Host.Tap("EpisodeScreen/btn-map");
			Host.RunUntil(() => Host.TopName == "MapProgress" && InputController.canInput, 5f);
			Host.RunUntil(() => GameObject.Find("MapProgress/MainContent/MapContainer/map-1/map") != null, 3f);
			Host.Tap("MapProgress/MainContent/MapContainer/map-1/map");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			Host.Tap("EpisodeScreen/btn-play");
			Host.RunUntil(() => Host.TopName == "Halloween_banner" && InputController.canInput, 5f);
			// The banner's close, unlike its OK, plays the main episode's level instead of the
			// theme's.
			Host.Tap("Halloween_banner/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
			Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
			Host.RunUntil(() => GamePlay.instance != null && GameProcess.instance.introDone, 10f);
			Assert.False(EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
			Assert.Equal(11, UserProfile.CurrentLevel);
			Assert.Equal(28, GamePlayUI.instance.totalMoves);
		}
	}

	[Fact]
	public void TheThemesLevelsFollowOneAnotherItsGiftLevelGivesTheThemesRewardsAndItsLastOpensItsBox()
	{
		using (PhpServer server = new PhpServer())
		{
			OpenMapPastTheThemesUnlockLevel();
			EnterTheThemesEpisode();

			Host.WinLevel();
			Assert.Equal("LevelComplete", Host.TopName);
			// A theme level's score is stored under the theme's name. Main level 1 stays unscored
			// and the main unlocked level stays 11, so the two progressions stay apart.
			Assert.True(UserProfile.instance.GetLevelData(1, "Halloween").LevelScore > 0);
			LevelData main = UserProfile.instance.GetLevelData(1);
			Assert.True(main == null || main.LevelScore == 0);
			Assert.Equal(11, UserProfile.LastUnlokedLevel);
			Next();

			// The theme's next level plays from its own file; it is the theme's gift level, whose
			// gift shows on the map and gives the theme's rewards, once.
			int hammer = UserProfile.instance.GetPowerCount((int)Powers.Hammer);
			Host.WinLevel();
			Assert.Equal(2, UserProfile.CurrentLevel);
			Assert.Equal(26, GamePlayUI.instance.totalMoves);
			// Winning the gift level leads to the theme's winner screen instead of straight back
			// to the map.
			Next("LevelGiftEventWinnerTheme");
			Assert.Equal(hammer + 1, UserProfile.instance.GetPowerCount((int)Powers.Hammer));
			Assert.Equal("1 hr", GameObject.Find("LevelGiftEventWinnerTheme/MainContent/Rewards/InfiniteLife/Image/Text").GetComponent<Text>().text);
			Host.Tap("LevelGiftEventWinnerTheme/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

			// The theme's last level won: back on its map, its box gives the theme's rewards, once.
			int sugar = UserProfile.instance.GetPowerCount(2);
			Host.WinLevel();
			Assert.Equal(3, UserProfile.CurrentLevel);
			Next("EpisodeCompleteReward");
			// The box screen builds its theme rewards over time, so the test waits for that
			// container before checking the count.
			Host.RunUntil(() => GameObject.Find("EpisodeCompleteReward/MegaBonus-Content/MainContent/Container-Reward-Theme") != null, 5f);
			Assert.Equal(sugar + 3, UserProfile.instance.GetPowerCount(2));
			Host.RunUntil(() => GameObject.Find("EpisodeCompleteReward/MegaBonus-Content/MainContent/btn-close") != null, 5f);
			Host.Tap("EpisodeCompleteReward/MegaBonus-Content/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			Assert.True(EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
			// These PlayerPrefs flags record that the theme's rewards were given, which is what
			// keeps them to once.
			Assert.Equal(1, PlayerPrefs.GetInt("ThemeEpisodeComplete_Halloween_rewrads", 0));
			Assert.Equal(1, PlayerPrefs.GetInt("ThemeRewardsClaimed", 0));
		}
	}

	/// <summary>From a won level's result, Next goes back to the map, or to the screen that opens over it.</summary>
	static void Next(string screen = "EpisodeScreen")
	{
		// Taps made before input is enabled would be lost, so this waits first.
		Host.RunUntil(() => InputController.canInput, 10f);
		Host.Tap("LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next");
		// The wait covers up to 15 seconds, for result screens that open another screen over the
		// map.
		Host.RunUntil(() => Host.TopName == screen && InputController.canInput, 15f);
	}
}
