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
	public void AfterTheFreeSpinTheWheelCostsCoinsAndWithoutThemOpensTheShop()
	{
		Host.OpenMap();
		Host.StartLevel1();
		// What the free spin leaves behind: the next free one is a while away.
		PlayerPrefs.SetString("PaidSpinEndTime", System.DateTime.UtcNow.AddHours(1).ToString());
		int price = FirebaseController.remoteConfig.spin_purchase_coin;

		UserProfile.ResetCurrency(price - 1, false);
		GameObject spin = StackManager.instance.SpawnUIScreen("SpinScreen");
		Host.RunUntil(() => spin.transform.Find("Wheel/btn-PaidStop/Green-Stop").gameObject.activeSelf && InputController.canInput, 10f);
		Host.Tap("SpinScreen/Wheel/btn-PaidStop");
		Host.RunUntil(() => Host.TopName == "ShopScreen", 5f);
		Assert.Equal(price - 1, UserProfile.CurrencyBalance);
		Assert.True(spin == null);

		StackManager.instance.OnBackButtonPressed();
		UserProfile.ResetCurrency(price, false);
		spin = StackManager.instance.SpawnUIScreen("SpinScreen");
		Host.RunUntil(() => spin.transform.Find("Wheel/btn-PaidStop/Green-Stop").gameObject.activeSelf && InputController.canInput, 10f);
		Host.Tap("SpinScreen/Wheel/btn-PaidStop");
		Host.RunUntil(() => Host.TopName == "Spin_Reward" && InputController.canInput, 15f);
		Assert.Equal(0, UserProfile.CurrencyBalance);
		Host.Tap("Spin_Reward/MainContent/btn-playon");
		Host.RunUntil(() => Host.TopName == "GamePlay" && InputController.canInput, 5f);
	}
}
