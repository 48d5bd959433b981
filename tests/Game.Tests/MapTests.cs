using LannoLin.Controllers;
using UnityEngine;
using Xunit;

public class MapTests
{
	/// <summary>Boots a returning player (today's daily reward taken) with levels 1-2 open, and opens the map.</summary>
	static void OpenMap()
	{
		Host.Boot();
		MegaBonusManager.instance.ShowDailyBonus = false;
		PlayerPrefs.SetInt("Level1PlayedFirstTime", 1);
		UserProfile.SetLastUnlokedLevel(2);
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap("MainMenu/MainMenu-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
	}

	[Fact]
	public void ALevelButtonOpensThePreLevelScreenWhosePlayStartsTheLevel()
	{
		OpenMap();

		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-1");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Assert.Equal(1, UserProfile.CurrentLevel);

		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "GamePlay", 5f);
		Assert.NotNull(GamePlay.instance);
	}

	[Fact]
	public void ALifeIsSpentToStartALevelAndComesBackOnTheRefillTimer()
	{
		OpenMap();
		LifeController lives = LifeController.instance;
		Assert.Equal(lives.maxLives, lives.livesCount);
		// A short refill time (a scene setting), so the level need not run for half an hour.
		lives.refillSeconds = 60f;

		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "GamePlay", 5f);
		Assert.Equal(lives.maxLives - 1, lives.livesCount);

		Player.Step(lives.refillSeconds - 5f);
		Assert.Equal(lives.maxLives - 1, lives.livesCount);
		Player.Step(10f);
		Assert.Equal(lives.maxLives, lives.livesCount);
	}

	[Fact]
	public void ALockedLevelOrNoLifeLeftOpensNoPreLevelScreen()
	{
		OpenMap();
		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-3");
		Player.Step(1f);
		Assert.Equal("EpisodeScreen", Host.TopName);

		LifeController.instance.ReduceLife(LifeController.instance.maxLives);
		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-1");
		Host.RunUntil(() => Host.TopName != "EpisodeScreen", 5f);
		Assert.Equal("CommonPopup", Host.TopName);
		Assert.Equal(LocaleManager.instance.GetTextFromID("msg_nolives"), StackManager.instance.PeekScreen().GetComponent<CommonPopup>().txtContent.text);
	}

	[Fact]
	public void UnlimitedLivesStartALevelWithNoLifeLeftAndSpendNone()
	{
		OpenMap();
		LifeController.instance.ReduceLife(LifeController.instance.maxLives);
		UserProfile.instance.InFinteLife(3600);

		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-1");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "GamePlay", 5f);
		Assert.Equal(0, LifeController.instance.livesCount);
	}
}
