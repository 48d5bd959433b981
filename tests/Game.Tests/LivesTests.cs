/*
 * Opens the map through Host and drives the life button panel, checking which screen ends up on
 * top and, for Facebook, what FB.SentAppRequests recorded. Lives are set directly through
 * LifeController and UserProfile to reach each case.
 */
using System.Linq;
using Facebook.Unity;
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

		// With one life spent the lives are no longer full, so the same button opens the shop and
		// sets the NotEnoughConditionTriggerd flag to 1.
		LifeController.instance.ReduceLife(1);
		Host.Tap("EpisodeScreen/Top-Panel/life-button-panel");
		Host.RunUntil(() => Host.TopName == "ShopScreen", 5f);
		Assert.Equal(1, PlayerPrefs.GetInt("NotEnoughConditionTriggerd", 0));
	}

	[Fact]
	public void APlayerAsksTheFriendsWhoPlayForALifeLoggingInFirstAndSendsThemOne()
	{
		using (PhpServer server = new PhpServer())
		{
			// Logged out, the ask logs in first; then the lives screen lists the friend who plays.
			Host.OpenMap(2, () => {
				server.PutProfile("friend-uid", 0, 3, "fb-ann");
				FB.SetTestUser("fb-me", "Me Player", new FB.TestFriend("fb-ann", "Ann Lee", "https://pics.example/ann.png", true));
			});
			// The first pass asks for a life and the second sends one; each ends back on the map
			// with one more sent request, two in all.
			foreach (string screen in new[] { "Facebook-Lives", "Facebook-SendLives" })
			{
				Host.Tap("EpisodeScreen/Top-Panel/life-button-panel");
				Host.RunUntil(() => Host.TopName == "FullLifeScreen" && InputController.canInput, 5f);
				Host.Tap(screen == "Facebook-Lives" ? "FullLifeScreen/MainContent/btn-asklives" : "FullLifeScreen/MainContent/btn-sendlives");
				Host.RunRealTime(() => Host.TopName == screen && InputController.canInput, 10f);
				// fb-ann, the only playing friend, is the first row of both lists.
				Assert.Equal("Ann Lee", GameObject.Find(screen + "/MainContent/Scroll/FriendsPanel/Friend_0/Text-name").GetComponent<Text>().text);
				Host.Tap(screen + "/MainContent/btn-send");
				Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
				FB.SentAppRequest sent = FB.SentAppRequests.Last();
				// The ask screen sends ask_life and the send screen send_life, both to fb-ann
				// alone.
				Assert.Equal(screen == "Facebook-Lives" ? "ask_life" : "send_life", sent.Data);
				Assert.Equal(new[] { "fb-ann" }, sent.To);
			}
			Assert.Equal(2, FB.SentAppRequests.Count);
		}
	}

	[Fact]
	public void DuringUnlimitedLivesTheMapShowsTheirTimeInPlaceOfTheLives()
	{
		// 3600 seconds of unlimited lives start the timer just under one hour, so within three
		// seconds its text begins 00:59:.
		Host.OpenMap(seed: () => UserProfile.instance.InFinteLife(3600));
		Transform panel = GameObject.Find("EpisodeScreen/Top-Panel/life-button-panel").transform;
		Text time = panel.Find("btn-life/txt-infinite").GetComponent<Text>();
		Host.RunUntil(() => time.gameObject.activeSelf && time.text.StartsWith("00:59:"), 3f);
		// While the unlimited time shows, both the lives count and the refill timer are hidden.
		Assert.False(panel.Find("txt-lives").gameObject.activeSelf);
		Assert.False(panel.Find("txt-timer").gameObject.activeSelf);
	}
}
