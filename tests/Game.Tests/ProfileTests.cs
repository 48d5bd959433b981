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
using UnityEngine;
using Xunit;

public class ProfileTests
{
	const string ProfileTable = "icecreame_paradise_userprofile";
	const string LevelTable = "icecreame_paradise_leveldata";

	[Fact]
	public void ProgressSurvivesARestart()
	{
		string folder = Host.NewDataFolder();
		Host.Boot(folder);
		string id = UserProfile.uniqueId;
		Assert.True(File.Exists(Path.Combine(folder, UserProfile.instance.userData_XML_Name)));
		Assert.True(File.Exists(Path.Combine(folder, UserProfile.instance.level_XML_Name)));
		int start = UserProfile.CurrencyBalance;

		UserProfile.AddCurrency(50);
		UserProfile.DeductCurrency(30);
		UserProfile.instance.SaveLevelData(new LevelData { LevelNo = 1, LevelScore = 1200, LevelStar = 2 });
		UserProfile.SetLastUnlokedLevel(2);

		Host.Boot(folder);
		Assert.Equal(id, UserProfile.uniqueId);
		Assert.Equal(start + 20, UserProfile.CurrencyBalance);
		Assert.Equal(30, UserProfile.GetSpentGold());
		Assert.Equal(2, UserProfile.LastUnlokedLevel);
		LevelData level = UserProfile.instance.GetLevelData(1);
		Assert.Equal(1200, level.LevelScore);
		Assert.Equal(2, level.LevelStar);
	}

	[Fact]
	public void ProfileSavedToTheBackEndComesBackFromTheTable()
	{
		using (PhpServer server = new PhpServer())
		{
			Host.Boot();
			UserProfile.AddCurrency(40);
			int synced = UserProfile.CurrencyBalance;
			Host.RunUntil(() => server.Wait() && Row(ProfileTable) != null, 30f);
			Assert.Equal(synced.ToString(), Row(ProfileTable)["Gold"].N);

			// Spent on this device without a sync: the server's balance comes back when the game
			// checks the gold before a purchase.
			UserProfile.DeductCurrency(synced, false);
			bool? fetched = null;
			Action<bool> onFetched = ok => fetched = ok;
			DataBaseManager.OnUserGoldDetailFetched += onFetched;
			try
			{
				DataBaseManager.instance.GetUserGold();
				Host.RunUntil(() => server.Wait() && fetched != null, 30f);
			}
			finally
			{
				DataBaseManager.OnUserGoldDetailFetched -= onFetched;
			}
			Assert.True(fetched.Value);
			Assert.Equal(synced, UserProfile.CurrencyBalance);
		}
	}

	[Fact]
	public void CoinsNeverGoBelowZeroAndOnlyWhatWasTakenCountsAsSpent()
	{
		Host.Boot();
		int balance = UserProfile.CurrencyBalance;

		UserProfile.DeductCurrency(balance + 75);
		UserProfile.AddCurrency(-10);

		Assert.Equal(0, UserProfile.CurrencyBalance);
		Assert.Equal(balance, UserProfile.GetSpentGold());
	}

	[Fact]
	public void ServerLevelsKeepTheBestScoreAndUnlockPastThem()
	{
		using (PhpServer server = new PhpServer())
		{
			Host.Boot();
			UserProfile.instance.SaveLevelData(new LevelData { LevelNo = 1, LevelScore = 5000, LevelStar = 3 });
			UserProfile.instance.SaveLevelData(new LevelData { LevelNo = 2, LevelScore = 100, LevelStar = 1 });
			server.PutLevel(UserProfile.uniqueId, 1, 900, 1);
			server.PutLevel(UserProfile.uniqueId, 2, 2500, 3);
			server.PutLevel(UserProfile.uniqueId, 3, 1500, 2);
			server.PutProfile(UserProfile.uniqueId, UserProfile.CurrencyBalance, 1);

			bool? fetched = null;
			Action<bool> onFetched = ok => fetched = ok;
			DataBaseManager.OnUserGoldDetailFetched += onFetched;
			try
			{
				DataBaseManager.instance.GetUserProfileData();
				Host.RunUntil(() => server.Wait() && fetched != null, 30f);
			}
			finally
			{
				DataBaseManager.OnUserGoldDetailFetched -= onFetched;
			}

			Assert.Equal(5000, UserProfile.instance.GetLevelData(1).LevelScore);
			Assert.Equal(3, UserProfile.instance.GetLevelData(1).LevelStar);
			Assert.Equal(2500, UserProfile.instance.GetLevelData(2).LevelScore);
			Assert.Equal(3, UserProfile.instance.GetLevelData(2).LevelStar);
			Assert.Equal(1500, UserProfile.instance.GetLevelData(3).LevelScore);
			Assert.Equal(4, UserProfile.LastUnlokedLevel);
		}
	}

	[Fact]
	public void LeaderBoardRivalsAreOtherPlayersWithinReachOfTheFurthestLevel()
	{
		using (PhpServer server = new PhpServer())
		{
			Host.Boot();
			int reach = LeaderBoardManager_LC.Instance.levelSlotLimit;
			server.PutProfile(UserProfile.uniqueId, 0, 1);
			server.PutProfile("rival-near", 0, 1 + reach);
			server.PutProfile("rival-far", 0, 2 + reach);

			bool fetched = false;
			Action onFetched = () => fetched = true;
			DataBaseManager.OnReferenceUserForLeaderBoardFetched += onFetched;
			try
			{
				DataBaseManager.instance.CheckExistingUserLastUnlockedLevel();
				Host.RunUntil(() => fetched, 5f);
			}
			finally
			{
				DataBaseManager.OnReferenceUserForLeaderBoardFetched -= onFetched;
			}
			Assert.Equal(new[] { "rival-near" }, LeaderBoardManager_LC.Instance.ReferenceUserList.Select(o => o.UniqueId));
		}
	}

	[Fact]
	public void WithoutAServerTheGoldCheckAnswersAtOnceAndLeavesTheBalance()
	{
		Host.Boot();
		Environment.SetEnvironmentVariable("GAME_BASE_URL", null);
		int balance = UserProfile.CurrencyBalance;
		bool? fetched = null;
		Action<bool> onFetched = ok => fetched = ok;
		DataBaseManager.OnUserGoldDetailFetched += onFetched;
		try
		{
			DataBaseManager.instance.GetUserGold();
		}
		finally
		{
			DataBaseManager.OnUserGoldDetailFetched -= onFetched;
		}
		Assert.False(fetched.Value);
		Assert.Equal(balance, UserProfile.CurrencyBalance);
	}

	[Fact]
	public void AProfileFileThatCannotBeReadStartsAfreshUnderTheSamePlayerId()
	{
		string folder = Host.NewDataFolder();
		Host.Boot(folder);
		string id = UserProfile.uniqueId;
		UserProfile.SetLastUnlokedLevel(3);
		File.WriteAllText(Path.Combine(folder, UserProfile.instance.userData_XML_Name), "not a profile");

		Host.Boot(folder);

		Assert.Equal(id, UserProfile.uniqueId);
		Assert.Equal(1, UserProfile.LastUnlokedLevel);
		Assert.Equal(UserProfile.instance.startCoins, UserProfile.CurrencyBalance);
	}

	static Dictionary<string, AttributeValue> Row(string table)
	{
		return LocalTables.Items(table).FirstOrDefault(o => o["Unique_Id"].S == UserProfile.uniqueId);
	}

	/// <summary>
	/// The PHP services at GAME_BASE_URL, over the DynamoDB replacement's tables as the real
	/// scripts sit over DynamoDB: posted profiles and levels are stored as items, and
	/// userprofile.php/userlevel.php answer with the items in DynamoDB's JSON form.
	/// </summary>
	sealed class PhpServer : IDisposable
	{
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

		/// <summary>Gives the requests in flight a moment; always true, for use in RunUntil.</summary>
		public bool Wait()
		{
			Thread.Sleep(10);
			return true;
		}

		public void PutProfile(string uid, int gold, int lastUnlockedLevel)
		{
			LocalTables.Put(ProfileTable, new Dictionary<string, AttributeValue> {
				{ "Unique_Id", new AttributeValue { S = uid } },
				{ "Gold", new AttributeValue { N = gold.ToString() } },
				{ "LastUnlockedLevel", new AttributeValue { N = lastUnlockedLevel.ToString() } } });
		}

		public void PutLevel(string uid, int levelNo, int score, int stars)
		{
			LocalTables.Put(LevelTable, new Dictionary<string, AttributeValue> {
				{ "Unique_Id", new AttributeValue { S = uid } },
				{ "LevelNo", new AttributeValue { N = levelNo.ToString() } },
				{ "LevelScore", new AttributeValue { N = score.ToString() } },
				{ "LevelStar", new AttributeValue { N = stars.ToString() } } });
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string answer = Answer(context.Request.Url.AbsolutePath.TrimStart('/'), Form(context.Request));
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		static Dictionary<string, string> Form(HttpListenerRequest request)
		{
			string body = new StreamReader(request.InputStream).ReadToEnd();
			return body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(o => o.Split('='))
				.ToDictionary(o => WebUtility.UrlDecode(o[0]), o => o.Length > 1 ? WebUtility.UrlDecode(o[1]) : string.Empty);
		}

		static string Answer(string script, Dictionary<string, string> form)
		{
			switch (script)
			{
				case "InsertUserProfileData.php":
					LocalTables.Put(ProfileTable, Item(form));
					return "1";
				case "InsertUserLevel.php":
					LocalTables.Put(LevelTable, Item(form));
					return "1";
				case "userprofile.php":
					Dictionary<string, AttributeValue> row = LocalTables.Items(ProfileTable).FirstOrDefault(o => o["Unique_Id"].S == form["uid"]);
					return Json.Serialize(row == null ? new Dictionary<string, object>() : ToJson(row));
				case "userlevel.php":
					List<object> rows = LocalTables.Items(LevelTable).Where(o => o["Unique_Id"].S == form["uid"]).Select(o => (object)ToJson(o)).ToList();
					return Json.Serialize(new Dictionary<string, object> { { "data", rows } });
				default:
					return "0";
			}
		}

		static Dictionary<string, AttributeValue> Item(Dictionary<string, string> form)
		{
			long number;
			return form.Where(o => o.Value != string.Empty).ToDictionary(o => o.Key,
				o => long.TryParse(o.Value, out number) ? new AttributeValue { N = o.Value } : new AttributeValue { S = o.Value });
		}

		static Dictionary<string, object> ToJson(Dictionary<string, AttributeValue> item)
		{
			return item.ToDictionary(o => o.Key, o => (object)new Dictionary<string, object> {
				{ o.Value.N != null ? "N" : "S", o.Value.N ?? o.Value.S } });
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("GAME_BASE_URL", null);
			listener.Stop();
			listener.Close();
		}
	}
}
