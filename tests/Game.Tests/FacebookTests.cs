using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FacebookTests
{
	[Fact]
	public void ConnectingWithNoFacebookAccountFailsAndOffersARetry()
	{
		using (PhpServer server = new PhpServer())
		{
			Host.Boot();
			MegaBonusManager.instance.ShowDailyBonus = false;
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("MainMenu/MainMenu-Content/btn-connect");
			Host.RunUntil(() => Host.TopName == "Facebook-Connection", 5f);
			LoginToFacebook popup = StackManager.instance.PeekScreen().GetComponent<LoginToFacebook>();
			Host.RunUntil(() => popup.btnRetry.activeSelf, 5f);
			Assert.False(FacebookManager.instance.isUserLoggedIn());
			Assert.Equal(LocaleManager.instance.GetTextFromID("msg_fbloginfailed"), popup.txtMessage.text);
		}
	}

	[Fact]
	public void FriendsOfTheTestUserShowOnTheMapAndInTheInviteList()
	{
		using (PhpServer server = new PhpServer())
		{
			Host.Boot();
			MegaBonusManager.instance.ShowDailyBonus = false;
			PlayerPrefs.SetInt("Level1PlayedFirstTime", 1);
			UserProfile.SetLastUnlokedLevel(2);
			server.PutProfile("friend-uid", 0, 3, "fb-ann");
			FB.SetTestUser("fb-me", "Me Player",
				new FB.TestFriend("fb-ann", "Ann Lee", "https://pics.example/ann.png", true),
				new FB.TestFriend("fb-bob", "Bob Ray", "https://pics.example/bob.png", false));
			Host.RunUntil(() => InputController.canInput, 5f);

			Host.Tap("MainMenu/MainMenu-Content/btn-connect");
			Host.RunUntil(() => server.Wait() && FacebookManager.instance.lstPlayingFriendsData.Any(f => f.id == "fb-ann" && f.LastUnlockedLevel == 3), 10f);
			Host.RunUntil(() => Host.TopName == "MainMenu" && InputController.canInput, 5f);
			Assert.Equal("fb-me", FacebookManager.instance.MeId);

			Host.Tap("MainMenu/MainMenu-Content/btn-play");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			Host.RunUntil(() => GameObject.Find("EpisodeScreen/EpisodeZoom/Container/Level-3/FBLevelFRImg_1_3") != null, 5f);

			GameObject invite = StackManager.instance.SpawnUIScreen("Facebook-InviteFriends");
			Transform panel = invite.transform.Find("MainContent/Scroll/FriendsPanel");
			Func<List<string>> rows = () => Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i))
				.Where(o => o.gameObject.activeSelf).Select(o => o.name + ":" + o.Find("Text-name").GetComponent<Text>().text).ToList();
			Host.RunUntil(() => rows().Count > 0, 5f);
			Assert.Equal(new[] { "Friend_0:Bob Ray" }, rows());
		}
	}
}
