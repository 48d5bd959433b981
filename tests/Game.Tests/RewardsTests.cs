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
	public void TheDailyRewardIsOfferedOnceADay()
	{
		string folder = Host.NewDataFolder();
		Host.Boot(folder);
		Host.RunUntil(() => Host.TopName == "DailyRewards", 5f);
		Player.Step(0.5f);

		Host.Boot(folder);
		Player.Step(3f);
		Assert.Equal("MainMenu", Host.TopName);
	}

	[Fact]
	public void ADailyRewardDueWhenAWonLevelReturnsToTheMapGivesTheWinsTenCoins()
	{
		Host.OpenMap(6);
		// The day turns while the player is on the map: its reward is due again.
		MegaBonusManager.instance.ShowDailyBonus = true;
		Host.WinLevel();
		Host.CloseLeaderBoard();
		int coins = UserProfile.CurrencyBalance;
		Host.Tap("LevelComplete/LevelComplete-Content/MainContent/Bottom-Panel/btn-next");
		Host.RunUntil(() => Host.TopName == "DailyRewards" && InputController.canInput, 15f);

		Host.Tap("DailyRewards/MainContent/BoxContainer/Box-2/btn-box");
		Host.RunUntil(() => InputController.canInput, 10f);
		Assert.Equal(coins + 10, UserProfile.CurrencyBalance);
		Assert.False(EpisodeScreenManager.instance.isFromLevelComplete);
		Assert.False(MegaBonusManager.instance.ShowDailyBonus);
	}

	[Fact]
	public void AfterTheFreeSpinTheWheelCostsCoinsAndWithoutThemOpensTheShop()
	{
		// What the free spin leaves behind: the next free one is a while away.
		RescueTests.StartLevel(0, 2, () => PlayerPrefs.SetString("PaidSpinEndTime", System.DateTime.UtcNow.AddHours(1).ToString()));
		int price = FirebaseController.remoteConfig.spin_purchase_coin;
		UserProfile.ResetCurrency(price - 1, false);

		// The rescue's wheel, out of moves.
		Host.Tap(RescueTests.RunOutOfMoves() + "/Spin/btn-spin");
		Host.RunUntil(() => RescueTests.StopReady("Paid"), 10f);
		Host.Tap("SpinScreen/Wheel/btn-PaidStop");
		Host.RunUntil(() => Host.TopName == "ShopScreen", 5f);
		Assert.Equal(price - 1, UserProfile.CurrencyBalance);
		Assert.Null(GameObject.Find("SpinScreen"));
	}
}
