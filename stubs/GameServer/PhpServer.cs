// Stand-in for the game's server: the PHP scripts (profiles, levels, friends' levels, post images,
// test devices, the server's clock, the offer server's clock and the store receipt check) over the
// game's DynamoDB tables, here the DynamoDB replacement's tables (Amazon.DynamoDBv2.LocalTables).
// It listens on a free port of 127.0.0.1 and points GAME_BASE_URL at itself while it runs; the
// player starts it unless GAME_BASE_URL is set, and the tests start it where they need a server.
//
// Stand-in-only members, for tests and the host:
//   PhpServer.LoadTables(folder)   stores the rows of the files in the folder (GAME_TABLES_FOLDER):
//                                  one file a table, <table name>.json, a JSON array of items in
//                                  DynamoDB's JSON form ({"Id": {"N": "5"}, "Type": {"S": "Level_5"}}).
//   PutProfile, PutLevel           store a profile or level row, as the live server would hold it.
//   ReceiptVerdict                 a test's own refusal: anything but "true" refuses every receipt.
//   Asked                          the scripts asked so far.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Facebook.MiniJSON;
using Newtonsoft.Json.Linq;

/// <summary>
/// The game's PHP services on this machine, over the DynamoDB replacement's tables as the real
/// scripts sit over DynamoDB: GAME_BASE_URL points at it while it runs. Posted profiles, levels and
/// post images are stored as items; the reading scripts answer with items in DynamoDB's JSON form;
/// the receipt check accepts only a purchase the store issued for that product.
/// </summary>
public sealed class PhpServer : IDisposable
{
	public const string ProfileTable = "icecreame_paradise_userprofile";
	public const string LevelTable = "icecreame_paradise_leveldata";
	/// <summary>The devices of the game's testers, by Unique_Id.</summary>
	public const string TestDeviceTable = "icp_test_devices";
	/// <summary>The post pictures composed, by Name (&lt;type&gt;_&lt;fbid&gt;_&lt;friendid&gt;.png).</summary>
	public const string PostImageTable = "icp_fb_post_images";

	readonly HttpListener listener = new HttpListener();

	/// <summary>A test's own refusal: anything but "true" refuses every receipt.</summary>
	public string ReceiptVerdict = "true";

	/// <summary>The scripts asked so far, each followed by ';'.</summary>
	public string Asked = string.Empty;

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

	/// <summary>Stores a player's profile row, as the live server would already hold it.</summary>
	public void PutProfile(string uid, int gold, int lastUnlockedLevel, string fbId = null)
	{
		Dictionary<string, AttributeValue> row = new Dictionary<string, AttributeValue> {
			{ "Unique_Id", new AttributeValue { S = uid } },
			{ "Gold", new AttributeValue { N = gold.ToString() } },
			{ "LastUnlockedLevel", new AttributeValue { N = lastUnlockedLevel.ToString() } } };
		if (fbId != null)
			row["FB_Id"] = new AttributeValue { S = fbId };
		LocalTables.Put(ProfileTable, row);
	}

	public void PutLevel(string uid, int levelNo, int score, int stars)
	{
		LocalTables.Put(LevelTable, new Dictionary<string, AttributeValue> {
			{ "Unique_Id", new AttributeValue { S = uid } },
			{ "LevelNo", new AttributeValue { N = levelNo.ToString() } },
			{ "LevelScore", new AttributeValue { N = score.ToString() } },
			{ "LevelStar", new AttributeValue { N = stars.ToString() } } });
	}

	/// <summary>
	/// Stores the rows of every &lt;table name&gt;.json file in the folder: a JSON array of items in
	/// DynamoDB's JSON form. A table no class of the game names is keyed by its items' first attribute.
	/// </summary>
	public static void LoadTables(string folder)
	{
		foreach (string file in Directory.GetFiles(folder, "*.json"))
		{
			string table = Path.GetFileNameWithoutExtension(file);
			foreach (JObject row in JArray.Parse(File.ReadAllText(file)))
				Store(table, row.Properties().ToDictionary(o => o.Name, o => Value((JObject)o.Value)));
		}
	}

	/// <summary>Stores an item; a table no class of the game names is keyed by the item's first attribute.</summary>
	static void Store(string table, Dictionary<string, AttributeValue> item)
	{
		lock (LocalTables.Gate)
			LocalTables.Find(table, item.Take(1).ToDictionary(o => o.Key, o => o.Value));
		LocalTables.Put(table, item);
	}

	static AttributeValue Value(JObject json)
	{
		JProperty typed = json.Properties().First();
		JToken v = typed.Value;
		switch (typed.Name)
		{
			case "S":
				return new AttributeValue { S = (string)v };
			case "N":
				return new AttributeValue { N = (string)v };
			case "BOOL":
				return new AttributeValue { BOOL = (bool)v };
			case "NULL":
				return new AttributeValue { NULL = true };
			case "SS":
				return new AttributeValue { SS = v.Select(o => (string)o).ToList() };
			case "NS":
				return new AttributeValue { NS = v.Select(o => (string)o).ToList() };
			case "L":
				return new AttributeValue { L = v.Select(o => Value((JObject)o)).ToList() };
			case "M":
				return new AttributeValue { M = ((JObject)v).Properties().ToDictionary(o => o.Name, o => Value((JObject)o.Value)) };
			default:
				throw new FormatException("Not a DynamoDB attribute type: " + typed.Name);
		}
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
			try
			{
				string script = context.Request.Url.AbsolutePath.TrimStart('/');
				lock (this)
					Asked += script + ";";
				string answer = Answer(script, Form(context.Request));
				// A file the server has not (a prize's or friend's picture) is not found.
				if (answer == null)
					context.Response.StatusCode = 404;
				byte[] bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
				// The test ended and closed the server while this request was in flight.
				return;
			}
		}
	}

	static Dictionary<string, string> Form(HttpListenerRequest request)
	{
		string body = new StreamReader(request.InputStream).ReadToEnd();
		return body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
			.Select(o => o.Split('='))
			.ToDictionary(o => WebUtility.UrlDecode(o[0]), o => o.Length > 1 ? WebUtility.UrlDecode(o[1]) : string.Empty);
	}

	string Answer(string script, Dictionary<string, string> form)
	{
		string value;
		switch (Path.GetFileName(script))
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
				return Rows(LocalTables.Items(LevelTable).Where(o => o["Unique_Id"].S == form["uid"]));
			case "GetFriendsLastUnlockedLevels.php":
				return Rows(LocalTables.Items(ProfileTable).Where(o => o.ContainsKey("FB_Id") && o["FB_Id"].S == form["fbid"]));
			case "GetUserFriendsLevelsScore.php":
				return Rows(LocalTables.Items(LevelTable).Where(o => o["Unique_Id"].S == form["uid"] && o["LevelNo"].N == form["levelno"]).Select(o => WithFacebookId(o)));
			case "SetFBPostImage.php":
				Store(PostImageTable, Item(new Dictionary<string, string> {
					{ "Name", form["type"] + "_" + form["fbid"] + "_" + form["friendid"] + ".png" },
					{ "Type", form["type"] }, { "FB_Id", form["fbid"] }, { "Friend_Id", form["friendid"] } }));
				return "1";
			case "testdevice.php":
				return form.TryGetValue("uid", out value) && LocalTables.Items(TestDeviceTable).Any(o => o["Unique_Id"].S == value) ? "1" : "0";
			case "servertime.php":
			case "GetServerTime.php":
				return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			case "verify_google.php":
			case "verify_google_com.php":
				return (ReceiptVerdict == "true" && form.TryGetValue("data", out value) && Issued(value)).ToString().ToLowerInvariant();
			default:
				return script.EndsWith(".php") ? "0" : null;
		}
	}

	/// <summary>True when the store issued that purchase data, for the product it names.</summary>
	static bool Issued(string purchaseData)
	{
		try
		{
			return Billing.BillingService.Issued((string)JObject.Parse(purchaseData)["productId"], purchaseData);
		}
		catch (Newtonsoft.Json.JsonException)
		{
			return false;
		}
	}

	/// <summary>A level row with its player's FB_Id from the profile table.</summary>
	static Dictionary<string, AttributeValue> WithFacebookId(Dictionary<string, AttributeValue> level)
	{
		Dictionary<string, AttributeValue> profile = LocalTables.Items(ProfileTable).FirstOrDefault(o => o["Unique_Id"].S == level["Unique_Id"].S);
		if (profile != null && profile.ContainsKey("FB_Id"))
			level["FB_Id"] = profile["FB_Id"];
		return level;
	}

	static string Rows(IEnumerable<Dictionary<string, AttributeValue>> items)
	{
		return Json.Serialize(new Dictionary<string, object> { { "data", items.Select(o => (object)ToJson(o)).ToList() } });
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
