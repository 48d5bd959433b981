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

/// <summary>
/// The game's PHP services on this machine, over the DynamoDB replacement's tables as the real
/// scripts sit over DynamoDB: GAME_BASE_URL points at it while it runs. Posted profiles and levels
/// are stored as items; userprofile.php, userlevel.php and GetFriendsLastUnlockedLevels.php answer
/// with items in DynamoDB's JSON form; verify_google.php answers ReceiptVerdict; GetServerTime.php the
/// time by this machine's clock (UTC); other scripts "0".
/// </summary>
public sealed class PhpServer : IDisposable
{
	public const string ProfileTable = "icecreame_paradise_userprofile";
	public const string LevelTable = "icecreame_paradise_leveldata";

	readonly HttpListener listener = new HttpListener();

	/// <summary>The receipt check's answer: "true" accepts a purchase.</summary>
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
				byte[] bytes = Encoding.UTF8.GetBytes(Answer(script, Form(context.Request)));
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
			case "verify_google.php":
				return ReceiptVerdict;
			case "GetServerTime.php":
				return DateTime.UtcNow.ToString("yyyy-MM-dd HH':'mm':'ss");
			default:
				return "0";
		}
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
