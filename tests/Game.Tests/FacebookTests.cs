using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Facebook.MiniJSON;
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
			server.PutFriend("friend-uid", "fb-ann", 3);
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

	sealed class PhpServer : IDisposable
	{
		const string ProfileTable = "icecreame_paradise_userprofile";
		readonly HttpListener listener = new HttpListener();

		public PhpServer()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(url);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
			Environment.SetEnvironmentVariable("GAME_BASE_URL", url);
		}

		public bool Wait()
		{
			Thread.Sleep(10);
			return true;
		}

		public void PutFriend(string uid, string fbId, int lastUnlockedLevel)
		{
			LocalTables.Put(ProfileTable, new Dictionary<string, AttributeValue> {
				{ "Unique_Id", new AttributeValue { S = uid } },
				{ "FB_Id", new AttributeValue { S = fbId } },
				{ "Gold", new AttributeValue { N = "0" } },
				{ "LastUnlockedLevel", new AttributeValue { N = lastUnlockedLevel.ToString() } } });
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); } catch (Exception) { return; }
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				Dictionary<string, string> form = body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(o => o.Split('='))
					.ToDictionary(o => WebUtility.UrlDecode(o[0]), o => o.Length > 1 ? WebUtility.UrlDecode(o[1]) : string.Empty);
				string answer = "0";
				if (context.Request.Url.AbsolutePath.EndsWith("GetFriendsLastUnlockedLevels.php"))
				{
					List<object> rows = LocalTables.Items(ProfileTable).Where(o => o.ContainsKey("FB_Id") && o["FB_Id"].S == form["fbid"])
						.Select(o => (object)o.ToDictionary(a => a.Key, a => (object)new Dictionary<string, object> { { a.Value.N != null ? "N" : "S", a.Value.N ?? a.Value.S } })).ToList();
					answer = Json.Serialize(new Dictionary<string, object> { { "data", rows } });
				}
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("GAME_BASE_URL", null);
			listener.Stop();
			listener.Close();
		}
	}
}
