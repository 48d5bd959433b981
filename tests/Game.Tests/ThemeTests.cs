using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The seasonal theme: given by the server's constants, for players past its unlock level.</summary>
public class ThemeTests
{
	/// <summary>The server's constant that names the running theme.</summary>
	static void PutTheme(string theme)
	{
		LocalTables.Put("icp_constants_data", new Dictionary<string, AttributeValue> {
			{ "ConstantName", new AttributeValue { S = "CurrentTheme" } },
			{ "Value", new AttributeValue { S = theme } } });
	}

	/// <summary>A returning player at level 11 of a 40-level game boots with the theme running.</summary>
	static void BootPastTheThemesUnlockLevel(string folder)
	{
		Host.OpenMap(11, null, "EpisodeScreen", folder, () => PlayerPrefs.SetInt("TotalLevels", 40));
		Host.Boot(folder, () => { PlayerPrefs.SetInt("TotalLevels", 40); PutTheme("Halloween"); });
		Host.RunRealTime(() => UserProfile.ThemeAvailble, 10f);
		Assert.Equal("Halloween", UserProfile.CurrentTheme);
	}

	[Fact]
	public void TheRunningThemesSaleOpensOverTheShop()
	{
		using (PhpServer server = new PhpServer())
		try
		{
			BootPastTheThemesUnlockLevel(Host.NewDataFolder());
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("MainMenu/MainMenu-Content/btn-play");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
			Host.Tap("EpisodeScreen/btn-shop");
			Host.RunUntil(() => Host.TopName == "ThemeSale_nonPaying_1", 5f);
			Player.Step(0.1f);

			// A player who has not paid is shown a bundle on sale first.
			Assert.NotNull(GameObject.Find("ThemeSale_nonPaying_1/MainContent/BundleContent"));
			Assert.Contains("salebundle", GameObject.Find("ThemeSale_nonPaying_1/MainContent/Bottom-Panel/btn-buy").GetComponent<StoreSKU>().sku);
		}
		finally
		{
			UserProfile.CurrentTheme = string.Empty;
			UserProfile.ThemeAvailble = false;
		}
	}
}
