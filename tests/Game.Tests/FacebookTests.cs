/*
 * Drives the Facebook features end to end against a PhpServer back end and the FB test user: a
 * failed login with no account, friends on the map and in the invite list, the login prompt on a
 * later launch, the brag after passing a friend, and the inbox's life requests. Each test boots
 * through Host, switches the daily bonus off, and waits for InputController.canInput before
 * tapping. BootAndConnect gathers the shared setup: a returning player, fb-ann's profile at level
 * 3 on the server, a login from the menu, and a wait for the friends data. Invitations and life
 * replies are read back from FB.SentAppRequests.
 */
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
		// The using block disposes the server when the test ends, so each test gets its own back
		// end.
		using (PhpServer server = new PhpServer())
		{
			Host.Boot();
			MegaBonusManager.instance.ShowDailyBonus = false;
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("MainMenu/MainMenu-Content/btn-connect");
			Host.RunUntil(() => Host.TopName == "Facebook-Connection", 5f);
			// The LoginToFacebook component is read once the connection popup is on top; its retry
			// button turning active marks the failed login.
			LoginToFacebook popup = StackManager.instance.PeekScreen().GetComponent<LoginToFacebook>();
			Host.RunUntil(() => popup.btnRetry.activeSelf, 5f);
			Assert.False(FacebookManager.instance.isUserLoggedIn());
			// The message is compared with the localized msg_fbloginfailed text rather than a
			// literal string.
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
			// Stores a server profile for friend-uid tied to fb-ann at level 3, which the wait
			// below looks for in the friends data.
			server.PutProfile("friend-uid", 0, 3, "fb-ann");
			// Only fb-ann is flagged as playing; fb-bob and fb-cy are not, so they are the friends
			// the invite list should offer.
			FB.SetTestUser("fb-me", "Me Player",
				new FB.TestFriend("fb-ann", "Ann Lee", "https://pics.example/ann.png", true),
				new FB.TestFriend("fb-bob", "Bob Ray", "https://pics.example/bob.png", false),
				new FB.TestFriend("fb-cy", "Cy Doe", "https://pics.example/cy.png", false));
			Host.RunUntil(() => InputController.canInput, 5f);

			Host.Tap("MainMenu/MainMenu-Content/btn-connect");
			// Because && short-circuits, the playing-friends list is inspected only once
			// server.Wait() returns true.
			Host.RunUntil(() => server.Wait() && FacebookManager.instance.lstPlayingFriendsData.Any(f => f.id == "fb-ann" && f.LastUnlockedLevel == 3), 10f);
			Host.RunUntil(() => Host.TopName == "MainMenu" && InputController.canInput, 5f);
			Assert.Equal("fb-me", FacebookManager.instance.MeId);

			Host.Tap("MainMenu/MainMenu-Content/btn-play");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			// A friend picture appearing under the Level-3 button shows that fb-ann's server level
			// has reached the map.
			Host.RunUntil(() => GameObject.Find("EpisodeScreen/EpisodeZoom/Container/Level-3/FBLevelFRImg_1_3") != null, 5f);

			// With no requests in the inbox, its invite button opens the friends to invite.
			Host.Tap("EpisodeScreen/btn-inbox");
			Host.RunUntil(() => Host.TopName == "Facebook-Inbox" && InputController.canInput, 5f);
			Host.Tap("Facebook-Inbox/MainContent/btn-invite");
			Host.RunUntil(() => Host.TopName == "Facebook-InviteFriends", 5f);
			GameObject invite = StackManager.instance.PeekScreen();
			Transform panel = invite.transform.Find("MainContent/Scroll/FriendsPanel");
			// rows is evaluated anew on each call and lists each active child of the friends panel
			// as its name and displayed friend name, in child order; inactive children are
			// skipped.
			Func<List<string>> rows = () => Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i))
				.Where(o => o.gameObject.activeSelf).Select(o => o.name + ":" + o.Find("Text-name").GetComponent<Text>().text).ToList();
			Host.RunUntil(() => rows().Count > 0, 5f);
			// Only the two non-playing friends are listed, fb-bob as Friend_0 and fb-cy as
			// Friend_1; fb-ann, who plays, is left out.
			Assert.Equal(new[] { "Friend_0:Bob Ray", "Friend_1:Cy Doe" }, rows());

			// Both start picked. Bob's row tapped off clears select-all, which tapped on picks him again;
			// with Cy's row tapped off, the invitation goes to Bob alone.
			Toggle all = invite.transform.Find("MainContent/toggle-selectall").GetComponent<Toggle>();
			// OnPointerClick(null) toggles each control directly, and the loop waits for canInput
			// before every click, as the taps elsewhere do.
			foreach (Toggle toggle in new[] { panel.Find("Friend_0").GetComponent<Toggle>(), all, panel.Find("Friend_1").GetComponent<Toggle>() })
			{
				Host.RunUntil(() => InputController.canInput, 5f);
				toggle.OnPointerClick(null);
				// toggle == all holds only on the second pass, so select-all must be on right
				// after its own click and off after each row click.
				Assert.Equal(toggle == all, all.isOn);
			}
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("Facebook-InviteFriends/MainContent/btn-accept");
			Host.RunUntil(() => FB.SentAppRequests.Count > 0, 5f);
			// Single() also requires that exactly one request was sent.
			Assert.Equal(new[] { "fb-bob" }, FB.SentAppRequests.Single().To);
		}
	}
	/// <summary>Boots a returning player at the level, logs in the test user from the menu's connect button and waits for the friends; Ann (fb-ann) is at level 3 on the server.</summary>
	static void BootAndConnect(PhpServer server, int lastUnlockedLevel, params FB.TestFriend[] friends)
	{
		Host.Boot();
		MegaBonusManager.instance.ShowDailyBonus = false;
		PlayerPrefs.SetInt("Level1PlayedFirstTime", 1);
		UserProfile.SetLastUnlokedLevel(lastUnlockedLevel);
		server.PutProfile("friend-uid", 0, 3, "fb-ann");
		// The server profile is always fb-ann's at level 3, whichever friends are passed here.
		FB.SetTestUser("fb-me", "Me Player", friends);
		Host.RunUntil(() => InputController.canInput, 5f);
		Host.Tap("MainMenu/MainMenu-Content/btn-connect");
		// The friends data must hold more entries than there are non-playing friends: with fb-ann
		// alone that is more than 0; with fb-ann playing and fb-bob not, more than 1.
		Host.RunUntil(() => server.Wait() && FacebookManager.instance.lstPlayingFriendsData.Count > friends.Count(f => !f.PlaysGame) && Host.TopName == "MainMenu" && InputController.canInput, 10f);
	}

	[Fact]
	public void EverySecondLaunchTheMenuOffersAGuestTheFacebookLoginWhichRetriesUntilItConnects()
	{
		// The same data folder is booted twice, so the second launch starts from the state the
		// first one saved.
		string folder = Host.NewDataFolder();
		using (PhpServer server = new PhpServer())
		{
			Host.Boot(folder);
			MegaBonusManager.instance.ShowDailyBonus = false;
			Host.RunUntil(() => InputController.canInput, 5f);
			// Two more seconds with no input confirm that the first launch stays on the main menu
			// and offers no login.
			Player.Step(2f);
			Assert.Equal("MainMenu", Host.TopName);

			Host.Boot(folder);
			MegaBonusManager.instance.ShowDailyBonus = false;
			// The second boot of the same folder brings up the FacebookLogin screen for the guest.
			Host.RunUntil(() => Host.TopName == "FacebookLogin", 5f);
			GameObject connect = StackManager.instance.PeekScreen().transform.Find("MainContent/Connect-Panel/btn-connect").gameObject;
			Host.RunUntil(() => connect.activeSelf && InputController.canInput, 5f);

			// The test user is registered only now, just before the connect tap, so this tap is
			// the one that logs in.
			FB.SetTestUser("fb-me", "Me Player");
			Host.Tap("FacebookLogin/MainContent/Connect-Panel/btn-connect");
			Host.RunUntil(() => FacebookManager.instance.isUserLoggedIn(), 5f);
			// Once the player is logged in, the screen's connect button is hidden.
			Assert.False(connect.activeSelf);
			Host.RunUntil(() => Host.TopName == "MainMenu", 5f);
			Assert.Equal("Me Player", FacebookManager.instance.MeName);
		}
	}

	[Fact]
	public void PassingAFriendsLevelShowsTheBragAfterTheLevelComplete()
	{
		using (PhpServer server = new PhpServer())
		{
			// The player's last unlocked level is 3, the same level the server holds for fb-ann.
			BootAndConnect(server, 3, new FB.TestFriend("fb-ann", "Ann Lee", "https://pics.example/ann.png", true));
			// BootAndConnect only waits for a friends count; this waits until fb-ann's entry
			// carries level 3.
			Host.RunUntil(() => server.Wait() && FacebookManager.instance.lstPlayingFriendsData.Any(f => f.id == "fb-ann" && f.LastUnlockedLevel == 3), 10f);
			Host.Tap("MainMenu/MainMenu-Content/btn-play");
			Host.RunRealTime(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);

			// After the win the leaderboard shows first and needs its got-it tap before the brag
			// screen appears.
			Host.WinLevel();
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("LeaderBoardScreen/MainContent/btn-gotit");
			Host.RunUntil(() => Host.TopName == "Facebook-AheadOfFriends", 10f);
			Player.Step(0.5f);
			Assert.Equal("Me", GameObject.Find("Facebook-AheadOfFriends/MainContent/BeatingFriend/Text-Name").GetComponent<Text>().text);
			Assert.Equal("Ann", GameObject.Find("Facebook-AheadOfFriends/MainContent/BeatedFriend/Text-Name").GetComponent<Text>().text);
			// BragLevel in PlayerPrefs records 3, the level at which fb-ann was passed.
			Assert.Equal(3, PlayerPrefs.GetInt("BragLevel", 0));
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("Facebook-AheadOfFriends/MainContent/btn-close");
			// Closing the brag leads on to the LevelComplete screen.
			Host.RunUntil(() => Host.TopName == "LevelComplete", 5f);
		}
	}

	[Fact]
	public void TheInboxTakesTheLivesSentSendsTheLivesAskedForThenOffersInvites()
	{
		using (PhpServer server = new PhpServer())
		{
			BootAndConnect(server, 2, new FB.TestFriend("fb-ann", "Ann Lee", "https://pics.example/ann.png", true),
				new FB.TestFriend("fb-bob", "Bob Ray", "https://pics.example/bob.png", false));
			// Three requests wait in the inbox: two send_life from fb-ann and one ask_life from
			// fb-bob, in this order.
			FB.AddTestAppRequest("req-1", "fb-ann", "Ann Lee", "A life for you", "send_life");
			FB.AddTestAppRequest("req-2", "fb-bob", "Bob Ray", "A life please", "ask_life");
			FB.AddTestAppRequest("req-3", "fb-ann", "Ann Lee", "A life for you", "send_life");
			// Two lives are spent and the count recorded first, so the gain from the two send_life
			// requests can be checked as lives + 2.
			LifeController.instance.ReduceLife(2);
			int lives = LifeController.instance.livesCount;
			Host.Tap("MainMenu/MainMenu-Content/btn-play");
			Host.RunRealTime(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);

			Host.Tap("EpisodeScreen/btn-inbox");
			Transform panel = GameObject.Find("Facebook-Inbox/MainContent/Scroll/MessagesPanel").transform;
			Func<List<string>> rows = () => panel.Cast<Transform>().Where(o => o.gameObject.activeSelf)
				.Select(o => o.name + ":" + o.Find("Text-messgae").GetComponent<Text>().text).ToList();
			Host.RunUntil(() => rows().Count == 3 && InputController.canInput, 5f);
			// Rows keep the requests' order; each send_life reads as a gift and the ask_life as a
			// request.
			Assert.Equal(new[] { "Message_0:Ann Lee sent you a life!", "Message_1:Bob Ray asked you for a life.", "Message_2:Ann Lee sent you a life!" }, rows());

			// One accept handles all three rows: both gifts are credited and one send_life reply
			// goes to fb-bob, answering the ask.
			Host.Tap("Facebook-Inbox/MainContent/btn-accept");
			Host.RunUntil(() => rows().Count == 0, 5f);
			Assert.Equal(lives + 2, LifeController.instance.livesCount);
			FB.SentAppRequest sent = FB.SentAppRequests.Single();
			Assert.Equal("send_life", sent.Data);
			Assert.Equal(new[] { "fb-bob" }, sent.To);
			// Accepted requests leave lstAppRequestsData as well as the panel.
			Assert.Empty(FacebookManager.instance.lstAppRequestsData);

			Assert.True(GameObject.Find("Facebook-Inbox/MainContent/NoMessage-Panel").activeSelf);
			Assert.True(GameObject.Find("Facebook-Inbox/MainContent/btn-invite").activeSelf);

			// Closed and opened again, the inbox fetches the requests anew: none is left on Facebook.
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("Facebook-Inbox/MainContent/btn-close");
			Host.RunUntil(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 5f);
			Host.Tap("EpisodeScreen/btn-inbox");
			Host.RunUntil(() => Host.TopName == "Facebook-Inbox" && InputController.canInput, 5f);
			// panel is reassigned to the reopened inbox's panel; rows reads the captured variable
			// on each call, so it now lists the new panel.
			panel = StackManager.instance.PeekScreen().transform.Find("MainContent/Scroll/MessagesPanel");
			Assert.Empty(rows());
			Assert.True(GameObject.Find("Facebook-Inbox/MainContent/NoMessage-Panel").activeSelf);
		}
	}

	[Fact]
	public void ARowUntickedInTheInboxGetsNoReply()
	{
		using (PhpServer server = new PhpServer())
		{
			BootAndConnect(server, 2, new FB.TestFriend("fb-ann", "Ann Lee", "https://pics.example/ann.png", true),
				new FB.TestFriend("fb-bob", "Bob Ray", "https://pics.example/bob.png", false));
			// Both requests are asks, so each ticked row would get a send_life reply.
			FB.AddTestAppRequest("req-1", "fb-ann", "Ann Lee", "A life please", "ask_life");
			FB.AddTestAppRequest("req-2", "fb-bob", "Bob Ray", "A life please", "ask_life");
			Host.Tap("MainMenu/MainMenu-Content/btn-play");
			Host.RunRealTime(() => Host.TopName == "EpisodeScreen" && InputController.canInput, 10f);
			Host.Tap("EpisodeScreen/btn-inbox");
			Transform panel = GameObject.Find("Facebook-Inbox/MainContent/Scroll/MessagesPanel").transform;
			Host.RunUntil(() => panel.Cast<Transform>().Count(o => o.gameObject.activeSelf) == 2 && InputController.canInput, 5f);

			// Select-all tapped off unticks both rows; Ann's row tapped on again leaves select-all off.
			Toggle all = GameObject.Find("Facebook-Inbox/MainContent/toggle-selectall").GetComponent<Toggle>();
			all.OnPointerClick(null);
			// Select-all tapped off unticks every row, checked here on Message_1.
			Assert.False(panel.Find("Message_1").GetComponent<Toggle>().isOn);
			Host.RunUntil(() => InputController.canInput, 5f);
			panel.Find("Message_0").GetComponent<Toggle>().OnPointerClick(null);
			Assert.False(all.isOn);
			Host.RunUntil(() => InputController.canInput, 5f);
			Host.Tap("Facebook-Inbox/MainContent/btn-accept");
			Host.RunUntil(() => FB.SentAppRequests.Count > 0, 5f);
			// Only Message_0 was ticked back on, so the single reply goes to fb-ann and fb-bob
			// gets none.
			Assert.Equal(new[] { "fb-ann" }, FB.SentAppRequests.Single().To);
		}
	}
}
