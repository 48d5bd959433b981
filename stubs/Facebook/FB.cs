// Stand-in for the Facebook SDK for Unity (Facebook.Unity: FB, AccessToken, the result interfaces,
// HttpMethod and the delegates): a sign-in service with no Facebook behind it. Every answer comes on the
// next frame (UnityEngine.Player.NextFrame).
//   FB.Init completes and the player is not logged in.
//   A login succeeds only for a test user that a test (or the host) set with the stand-in-only calls
//   below; otherwise it fails with an error. Graph calls (FB.API) answer from that user's data, in the
//   Graph API's JSON shapes, and fail with an error when nobody is logged in or the query is not one of:
//     me                  {"id","name","first_name","picture":{"data":{"url","is_silhouette"}}}
//     me/friends          {"data":[friend...],"summary":{"total_count":n}}  friends who play
//     me/invitable_friends {"data":[friend...]}  friends who do not play (id is an invite token)
//     me/apprequests      {"data":[{"id","message","data","created_time","from":{"id","name"},"to":{"id","name"}}]}
//     <id>/picture        the picture: Texture (a blank one); with redirect=false {"data":{"url","is_silhouette"}}
//     <id> (GET)          {"id","name"} of the user or a friend
//     <request id> (DELETE) {"success":true}, removing that request
//   (a friend is {"id","name","picture":{"data":{"url","is_silhouette"}}}).
//   FB.AppRequest and the share calls need a logged-in user; sent requests are kept in FB.SentAppRequests.
// Stand-in-only calls:
//   FB.SetTestUser(id, name, params FB.TestFriend[] friends)  the user a login will sign in
//     (new FB.TestFriend(id, name, pictureUrl, playsGame)); FB.ClearTestUser() removes the user and logs out.
//   FB.AddTestAppRequest(requestId, fromId, fromName, message, data)  a request the user has received.
//   FB.SentAppRequests  the requests the game sent (message, data, recipient ids).
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
		IList<object> ResultList { get; }
		Texture2D Texture { get; }
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public class AccessToken
	{
		public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions, DateTime? lastRefresh)
		{
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
			Permissions = permissions;
			LastRefresh = lastRefresh;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public DateTime ExpirationTime { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
		public DateTime? LastRefresh { get; private set; }
	}

	/// <summary>One result class serving every result interface.</summary>
	internal class FBResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
	{
		public string Error { get; internal set; }
		public IDictionary<string, object> ResultDictionary { get; internal set; }
		public string RawResult { get; internal set; }
		public bool Cancelled { get; internal set; }
		public AccessToken AccessToken { get; internal set; }
		public IList<object> ResultList { get; internal set; }
		public Texture2D Texture { get; internal set; }
		public string RequestID { get; internal set; }
		public IEnumerable<string> To { get; internal set; }
		public string PostId { get; internal set; }

		internal static FBResult Failed(string error)
		{
			string raw = Json.Serialize(new Dictionary<string, object> { { "error", error } });
			return new FBResult { Error = error, RawResult = raw, ResultDictionary = Json.Deserialize(raw) as Dictionary<string, object> };
		}

		internal static FBResult Ok(Dictionary<string, object> data)
		{
			string raw = Json.Serialize(data);
			FBResult r = new FBResult { RawResult = raw, ResultDictionary = Json.Deserialize(raw) as Dictionary<string, object> };
			object list;
			if (r.ResultDictionary.TryGetValue("data", out list))
			{
				r.ResultList = list as IList<object>;
			}
			return r;
		}
	}

	public static class FB
	{
		/// <summary>Stand-in only: a friend of the test user.</summary>
		public class TestFriend
		{
			public readonly string Id;
			public readonly string Name;
			public readonly string PictureUrl;
			public readonly bool PlaysGame;

			public TestFriend(string id, string name, string pictureUrl, bool playsGame)
			{
				Id = id;
				Name = name;
				PictureUrl = pictureUrl;
				PlaysGame = playsGame;
			}
		}

		/// <summary>Stand-in only: an app request sent by the game.</summary>
		public class SentAppRequest
		{
			public string RequestId;
			public string Message;
			public string Data;
			public string Title;
			public string[] To;
		}

		class TestUser
		{
			public string Id;
			public string Name;
			public List<TestFriend> Friends;
			public List<Dictionary<string, object>> Requests = new List<Dictionary<string, object>>();
		}

		static TestUser testUser;
		static int nextId = 1;

		/// <summary>Stand-in only: the requests the game sent, oldest first.</summary>
		public static readonly List<SentAppRequest> SentAppRequests = new List<SentAppRequest>();

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		/// <summary>Stand-in only: sets the user a login signs in, with their friends.</summary>
		public static void SetTestUser(string id, string name, params TestFriend[] friends)
		{
			testUser = new TestUser { Id = id, Name = name, Friends = new List<TestFriend>(friends ?? new TestFriend[0]) };
		}

		/// <summary>Stand-in only: removes the test user and the requests sent, and logs out.</summary>
		public static void ClearTestUser()
		{
			testUser = null;
			SentAppRequests.Clear();
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>Stand-in only: a request the test user has received.</summary>
		public static void AddTestAppRequest(string requestId, string fromId, string fromName, string message, string data)
		{
			if (testUser == null)
			{
				throw new InvalidOperationException("FB.AddTestAppRequest: set a test user first");
			}
			testUser.Requests.Add(new Dictionary<string, object>
			{
				{ "id", requestId },
				{ "message", message },
				{ "data", data },
				{ "created_time", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss+0000") },
				{ "from", new Dictionary<string, object> { { "id", fromId }, { "name", fromName } } },
				{ "to", new Dictionary<string, object> { { "id", testUser.Id }, { "name", testUser.Name } } }
			});
		}

		static void Answer<T>(FacebookDelegate<T> callback, FBResult result) where T : IResult
		{
			if (callback != null)
			{
				Player.NextFrame(() => callback((T)(IResult)result));
			}
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			Player.NextFrame(() =>
			{
				IsInitialized = true;
				if (onInitComplete != null)
				{
					onInitComplete();
				}
			});
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			if (!IsInitialized)
			{
				Answer(callback, FBResult.Failed("Facebook SDK is not initialized"));
				return;
			}
			if (testUser == null)
			{
				Answer(callback, FBResult.Failed("Login failed: no Facebook account on this device"));
				return;
			}
			List<string> perms = permissions == null ? new List<string>() : permissions.ToList();
			DateTime expiry = DateTime.UtcNow.AddDays(60);
			AccessToken token = new AccessToken("token-" + testUser.Id + "-" + (nextId++), testUser.Id, expiry, perms, DateTime.UtcNow);
			AccessToken.CurrentAccessToken = token;
			FBResult r = FBResult.Ok(new Dictionary<string, object>
			{
				{ "user_id", token.UserId },
				{ "access_token", token.TokenString },
				{ "permissions", string.Join(",", perms) },
				{ "expiration_timestamp", ((DateTimeOffset)expiry).ToUnixTimeSeconds().ToString() }
			});
			r.AccessToken = token;
			Answer(callback, r);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Answer(callback, Graph(query, method));
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			Answer(callback, Graph(query, method));
		}

		static Dictionary<string, object> Picture(string url)
		{
			return new Dictionary<string, object>
			{
				{ "data", new Dictionary<string, object> { { "url", url ?? "" }, { "is_silhouette", string.IsNullOrEmpty(url) } } }
			};
		}

		static Dictionary<string, object> Friend(TestFriend f)
		{
			return new Dictionary<string, object> { { "id", f.Id }, { "name", f.Name }, { "picture", Picture(f.PictureUrl) } };
		}

		static FBResult Graph(string query, HttpMethod method)
		{
			if (!IsLoggedIn || testUser == null)
			{
				return FBResult.Failed("An active access token must be used to query information about the current user.");
			}
			string q = (query ?? "").Trim();
			string args = "";
			int qm = q.IndexOf('?');
			if (qm >= 0)
			{
				args = q.Substring(qm + 1);
				q = q.Substring(0, qm);
			}
			q = q.Trim('/');
			string[] parts = q.Split('/');
			string who = parts[0] == "me" ? testUser.Id : parts[0];
			string edge = parts.Length > 1 ? parts[1] : "";

			if (method == HttpMethod.DELETE)
			{
				int removed = testUser.Requests.RemoveAll(r => (string)r["id"] == q || (q.Contains("_") && (string)r["id"] == q.Split('_')[0]));
				return removed > 0 ? FBResult.Ok(new Dictionary<string, object> { { "success", true } }) : FBResult.Failed("Unsupported delete request.");
			}
			if (edge == "picture")
			{
				string url = who == testUser.Id ? "" : testUser.Friends.Where(f => f.Id == who).Select(f => f.PictureUrl).FirstOrDefault();
				if (who != testUser.Id && !testUser.Friends.Any(f => f.Id == who))
				{
					return FBResult.Failed("Unsupported get request.");
				}
				if (args.Contains("redirect=false") || args.Contains("redirect=0"))
				{
					return FBResult.Ok(Picture(url));
				}
				FBResult pic = new FBResult { RawResult = "", Texture = new Texture2D(50, 50) };
				return pic;
			}
			if (parts.Length == 1 && who == testUser.Id)
			{
				Dictionary<string, object> me = new Dictionary<string, object>
				{
					{ "id", testUser.Id },
					{ "name", testUser.Name },
					{ "first_name", testUser.Name.Split(' ')[0] },
					{ "picture", Picture("") }
				};
				return FBResult.Ok(me);
			}
			if (parts.Length == 1)
			{
				TestFriend f = testUser.Friends.FirstOrDefault(x => x.Id == who);
				if (f != null)
				{
					return FBResult.Ok(Friend(f));
				}
				return FBResult.Failed("Unsupported get request.");
			}
			if (who != testUser.Id)
			{
				return FBResult.Failed("Unsupported get request.");
			}
			switch (edge)
			{
				case "friends":
				{
					List<object> list = testUser.Friends.Where(f => f.PlaysGame).Select(f => (object)Friend(f)).ToList();
					return FBResult.Ok(new Dictionary<string, object>
					{
						{ "data", list },
						{ "summary", new Dictionary<string, object> { { "total_count", testUser.Friends.Count } } }
					});
				}
				case "invitable_friends":
				{
					List<object> list = testUser.Friends.Where(f => !f.PlaysGame).Select(f => (object)Friend(f)).ToList();
					return FBResult.Ok(new Dictionary<string, object> { { "data", list } });
				}
				case "apprequests":
				{
					List<object> list = testUser.Requests.Select(r => (object)r).ToList();
					return FBResult.Ok(new Dictionary<string, object> { { "data", list } });
				}
			}
			return FBResult.Failed("Unsupported get request.");
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
			IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
			FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (!IsLoggedIn)
			{
				Answer(callback, FBResult.Failed("Not logged in"));
				return;
			}
			string[] ids = to == null ? new string[0] : to.ToArray();
			if (ids.Length == 0)
			{
				// With no recipients the player would pick them in a dialog; nobody picks here.
				Answer(callback, new FBResult { Cancelled = true, RawResult = "{\"cancelled\":true}" });
				return;
			}
			string requestId = (nextId++).ToString();
			SentAppRequests.Add(new SentAppRequest { RequestId = requestId, Message = message, Data = data, Title = title, To = ids });
			FBResult r = FBResult.Ok(new Dictionary<string, object> { { "request", requestId }, { "to", ids.Cast<object>().ToList() } });
			r.RequestID = requestId;
			r.To = ids;
			Answer(callback, r);
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
			FacebookDelegate<IShareResult> callback = null)
		{
			Share(callback);
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
			Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			Share(callback);
		}

		static void Share(FacebookDelegate<IShareResult> callback)
		{
			if (!IsLoggedIn)
			{
				Answer(callback, FBResult.Failed("Not logged in"));
				return;
			}
			string postId = testUser.Id + "_" + (nextId++);
			FBResult r = FBResult.Ok(new Dictionary<string, object> { { "postId", postId } });
			r.PostId = postId;
			Answer(callback, r);
		}
	}
}
