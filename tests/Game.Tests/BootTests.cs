/*
 * Boots the game through Host and checks the first screens it reaches: a fresh data folder gives
 * the main menu, level 1 unlocked, a unique id and saved files, and a player past the intro
 * reaches the episode map from Play.
 */
using System.IO;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void NewPlayerBootsToTheMainMenuWithAProfile()
	{
		string folder = Host.NewDataFolder();
		GameObject menu = Host.Boot(folder);

		Assert.Same(menu, StackManager.instance.PeekScreen());
		Assert.Equal(1, UserProfile.LastUnlokedLevel);
		Assert.NotEmpty(UserProfile.uniqueId);
		Assert.NotEmpty(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
	}

	[Fact]
	public void PlayOpensTheMapForAPlayerPastTheIntro()
	{
		GameObject menu = Host.Boot();
		PlayerPrefs.SetInt("Level1PlayedFirstTime", 1);
		UserProfile.SetLastUnlokedLevel(2);
		Host.RunUntil(() => InputController.canInput, 5f);

		Host.Tap("MainMenu/MainMenu-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen", 5f);
	}
}
