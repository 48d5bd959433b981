using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The map's lives button, the lives screen and unlimited lives.</summary>
public class LivesTests
{
	[Fact]
	public void TheLivesButtonOpensTheLivesScreenWhenTheLivesAreFullElseTheShop()
	{
		Host.OpenMap();
		Host.Tap("EpisodeScreen/Top-Panel/life-button-panel");
		Host.RunUntil(() => Host.TopName == "FullLifeScreen" && InputController.canInput, 5f);
		// Offline, asking friends for lives only tells the player so.
		Host.Tap("FullLifeScreen/MainContent/btn-asklives");
		Host.RunUntil(() => Host.TopName == "Facebook-Connection" && InputController.canInput, 5f);
		Host.Tap("Facebook-Connection/MainContent/btn-close");
		Host.RunUntil(() => Host.TopName == "FullLifeScreen" && InputController.canInput, 5f);
		Host.Tap("FullLifeScreen/MainContent/btn-close");
		Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);

		LifeController.instance.ReduceLife(1);
		Host.Tap("EpisodeScreen/Top-Panel/life-button-panel");
		Host.RunUntil(() => Host.TopName == "ShopScreen", 5f);
		Assert.Equal(1, PlayerPrefs.GetInt("NotEnoughConditionTriggerd", 0));
	}

	[Fact]
	public void DuringUnlimitedLivesTheMapShowsTheirTimeInPlaceOfTheLives()
	{
		Host.OpenMap(seed: () => UserProfile.instance.InFinteLife(3600));
		Transform panel = GameObject.Find("EpisodeScreen/Top-Panel/life-button-panel").transform;
		Text time = panel.Find("btn-life/txt-infinite").GetComponent<Text>();
		Host.RunUntil(() => time.gameObject.activeSelf && time.text.StartsWith("00:59:"), 3f);
		Assert.False(panel.Find("txt-lives").gameObject.activeSelf);
		Assert.False(panel.Find("txt-timer").gameObject.activeSelf);
	}
}
