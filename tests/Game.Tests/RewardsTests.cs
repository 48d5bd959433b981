using LannoLin.Controllers;
using UnityEngine;
using Xunit;

public class RewardsTests
{
	[Fact]
	public void TheDailyRewardPopupGivesItsRewardWhenABoxIsOpened()
	{
		Host.Boot();
		Host.RunUntil(() => Host.TopName == "DailyRewards", 5f);
		Host.RunUntil(() => InputController.canInput, 5f);

		Host.Tap("DailyRewards/MainContent/BoxContainer/Box-2/btn-box");
		Host.RunUntil(() => InputController.canInput, 10f);

		// A new player has unlocked no booster yet: the only reward is an hour of unlimited lives.
		Assert.InRange(UserProfile.instance.GetInfiniteLifeSecondsLeft(), 3500, 3600);
	}

	[Fact]
	public void TheSpinWheelGivesExtraMoves()
	{
		Host.Boot();
		MegaBonusManager.instance.ShowDailyBonus = false;
		PlayerPrefs.SetInt("Level1PlayedFirstTime", 1);
		UserProfile.SetLastUnlokedLevel(2);
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap("MainMenu/MainMenu-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
		Host.Tap("EpisodeScreen/EpisodeZoom/Container/Level-1");
		Host.RunUntil(() => Host.TopName == "BoostScreen" && InputController.canInput, 5f);
		Host.Tap("BoostScreen/BoostScreen-Content/btn-play");
		Host.RunUntil(() => Host.TopName == "GamePlay" && InputController.canInput, 10f);
		int moves = GamePlayUI.instance.moveCount;

		// As the rescue screen's spin button does.
		GameObject spin = StackManager.instance.SpawnUIScreen("SpinScreen");
		Host.RunUntil(() => spin.transform.Find("Wheel/btn-FreeStop/Green-Stop").gameObject.activeSelf && InputController.canInput, 10f);
		Host.Tap("SpinScreen/Wheel/btn-FreeStop");
		Host.RunUntil(() => Host.TopName == "Spin_Reward" && InputController.canInput, 15f);
		Host.Tap("Spin_Reward/MainContent/btn-playon");
		Host.RunUntil(() => GamePlayUI.instance.moveCount != moves, 5f);

		// The first spin ever lands on segment 6, five moves.
		Assert.Equal(moves + 5, GamePlayUI.instance.moveCount);
	}
}
