using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using TwitterKit.Unity;
using UnityEngine;

/// <summary>
/// The player's Facebook link: sign-in and sign-out, the player's id and name, the friends who
/// play (with their last unlocked levels from the game's server) and those who can be invited,
/// app requests (lives sent and asked), profile pictures and shares. Screens listen to the static
/// events; the ids stay at DefaultId while nobody is logged in.
/// </summary>
public class FacebookManager : MonoBehaviour
{
	public static FacebookManager instance;

	/// <summary>Raised once the SDK has started, with whether a player is already logged in.</summary>
	public static event Action<bool> OnInitCompleted;
	/// <summary>Raised when a login ends: true once the player's id and name are known.</summary>
	public static event Action<bool> OnLoginCompleted;
	public static event Action<bool> OnLogoutCompleted;
	/// <summary>Raised with a Facebook id when that user's picture is ready in the lists.</summary>
	public static event Action<string> OnImageDownloadCompleted;
	public static event Action<List<InvitableFriendsData>> OnInvitableFriendsListReceived;
	public static event Action<List<AppRequestsData>> OnApprequestListReceived;

	/// <summary>The id used while nobody is logged in; also the starting "previous" id of a profile.</summary>
	public string DefaultId = string.Empty;
	public string MeId = string.Empty;
	public string MeName = string.Empty;
	/// <summary>Set by DataBaseManager when a login brings a different account than the last one.</summary>
	public bool isUserChanged;
	public bool isInviteFriendAvaiable;

	public List<PlayingFriendsData> lstPlayingFriendsData = new List<PlayingFriendsData>();
	public List<InvitableFriendsData> lstInvitableFriendsData = new List<InvitableFriendsData>();
	public List<AppRequestsData> lstAppRequestsData = new List<AppRequestsData>();
	public List<FriendsLevelData> lstFriendsLevelData = new List<FriendsLevelData>();
	/// <summary>Levels whose friends' scores have been fetched already.</summary>
	public List<int> lstFetchedLevelNo = new List<int>();
	/// <summary>Where the player came from when the app was opened from a Facebook link.</summary>
	public FacebookCampaignData campaignData = new FacebookCampaignData();

	public string FBBanner_Path = "https://images.example/fbbanner/";
	public string FBStoreLink = "https://store.example/app";
	public TwitterHandler twitterInstance;

	readonly List<string> readPermissions = new List<string>() { "public_profile", "email", "user_friends" };
	bool isLoginRunning;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		MeId = DefaultId;
		twitterInstance = new TwitterHandler();
	}

	void Start()
	{
		if (!FB.IsInitialized)
		{
			FB.Init(OnSdkInitialized);
		}
		else
		{
			OnSdkInitialized();
		}
	}

	void OnSdkInitialized()
	{
		FB.ActivateApp();
		bool loggedIn = FB.IsLoggedIn;
		if (loggedIn)
		{
			// A session kept from an earlier run: the player's details are read again.
			FetchMeDetails(false);
		}
		if (OnInitCompleted != null)
			OnInitCompleted(loggedIn);
	}

	public bool isUserLoggedIn()
	{
		return FB.IsInitialized && FB.IsLoggedIn && !string.IsNullOrEmpty(MeId) && MeId != DefaultId;
	}

	#region Login and logout
	/// <summary>
	/// Asks the SDK for a login with the read permissions; OnLoginCompleted tells the end. A second
	/// call while one runs is ignored.
	/// </summary>
	public void Login()
	{
		if (isLoginRunning)
			return;
		if (!FB.IsInitialized)
		{
			FB.Init(() => {
				OnSdkInitialized();
				if (!isUserLoggedIn())
					Login();
			});
			return;
		}
		isLoginRunning = true;
		FB.LogInWithReadPermissions(readPermissions, OnLoginResult);
	}

	void OnLoginResult(ILoginResult result)
	{
		if (result == null || !string.IsNullOrEmpty(result.Error) || result.Cancelled || !FB.IsLoggedIn)
		{
			isLoginRunning = false;
			if (result != null && !string.IsNullOrEmpty(result.Error))
				Debug.Log("FacebookManager login failed: " + result.Error);
			if (OnLoginCompleted != null)
				OnLoginCompleted(false);
			return;
		}
		FetchMeDetails(true);
	}

	/// <summary>
	/// Reads the player's id and name, puts the player's own entry in the playing friends list and
	/// has DataBaseManager check the account on the server (it then calls
	/// GetOtherDataAfterVarification).
	/// </summary>
	void FetchMeDetails(bool isNewLogin)
	{
		FB.API("me?fields=id,name,first_name", HttpMethod.GET, (IGraphResult result) => {
			isLoginRunning = false;
			if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null || !result.ResultDictionary.ContainsKey("id"))
			{
				if (isNewLogin)
				{
					FB.LogOut();
					if (OnLoginCompleted != null)
						OnLoginCompleted(false);
				}
				return;
			}
			MeId = result.ResultDictionary["id"].ToString();
			MeName = result.ResultDictionary.ContainsKey("name") ? result.ResultDictionary["name"].ToString() : string.Empty;
			PlayerPrefs.SetString("FacebookMeId", MeId);
			PlayerPrefs.SetString("FacebookMeName", MeName);

			lstPlayingFriendsData.RemoveAll(f => f.id == MeId);
			PlayingFriendsData me = new PlayingFriendsData(MeId, MeName, UserProfile.LastUnlokedLevel);
			me.uniqueId = UserProfile.uniqueId;
			lstPlayingFriendsData.Insert(0, me);
			DownloadImage(MeId);

			if (DataBaseManager.instance != null)
				DataBaseManager.instance.StartCoroutine(DataBaseManager.instance.FBCheckIfUserExistsHelper(MeId, UserProfile.previousFacebookId));
			else
				GetOtherDataAfterVarification();

			if (OnLoginCompleted != null)
				OnLoginCompleted(true);
		});
	}

	/// <summary>Ends the Facebook session and forgets the friends and requests.</summary>
	public void Logout()
	{
		FB.LogOut();
		MeId = DefaultId;
		MeName = string.Empty;
		isUserChanged = false;
		isInviteFriendAvaiable = false;
		lstPlayingFriendsData.Clear();
		lstInvitableFriendsData.Clear();
		lstAppRequestsData.Clear();
		lstFriendsLevelData.Clear();
		lstFetchedLevelNo.Clear();
		PlayerPrefs.DeleteKey("FacebookMeId");
		PlayerPrefs.DeleteKey("FacebookMeName");
		if (OnLogoutCompleted != null)
			OnLogoutCompleted(true);
	}
	#endregion

	#region Friends
	/// <summary>
	/// Called by DataBaseManager once the account is settled on the server: reads the friends who
	/// play and has their last unlocked levels fetched, then the requests and invitable friends.
	/// </summary>
	public void GetOtherDataAfterVarification()
	{
		if (!isUserLoggedIn())
			return;
		// The player's own entry follows the progress that the verification may have restored.
		PlayingFriendsData me = lstPlayingFriendsData.Find(f => f.id == MeId);
		if (me != null)
		{
			me.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
			me.uniqueId = UserProfile.uniqueId;
		}
		GetPlayingFriendsList();
		GetAppRequestData();
		FetchInvitableFriends(false);
	}

	void GetPlayingFriendsList()
	{
		FB.API("me/friends?fields=id,name&limit=5000", HttpMethod.GET, (IGraphResult result) => {
			if (!string.IsNullOrEmpty(result.Error) || result.ResultList == null)
				return;
			List<string> friendIds = new List<string>();
			foreach (object item in result.ResultList)
			{
				Dictionary<string, object> friend = item as Dictionary<string, object>;
				if (friend == null || !friend.ContainsKey("id"))
					continue;
				string id = friend["id"].ToString();
				string name = friend.ContainsKey("name") ? friend["name"].ToString() : string.Empty;
				if (id == MeId)
					continue;
				PlayingFriendsData data = lstPlayingFriendsData.Find(f => f.id == id);
				if (data == null)
				{
					data = new PlayingFriendsData(id, name, 0);
					lstPlayingFriendsData.Add(data);
				}
				else
				{
					data.name = name;
				}
				friendIds.Add(id);
				if (!data.isImageDownloaded)
					DownloadImage(id);
			}
			// Friends who stopped being friends leave the list; the player's entry stays.
			lstPlayingFriendsData.RemoveAll(f => f.id != MeId && !friendIds.Contains(f.id));
			if (friendIds.Count > 0 && DataBaseManager.instance != null)
				DataBaseManager.instance.GetFriendsLastUnlockedLevels(friendIds);
		});
	}

	/// <summary>Reads the friends who can be invited and raises OnInvitableFriendsListReceived.</summary>
	public void GetInvitableFriendsList()
	{
		FetchInvitableFriends(true);
	}

	void FetchInvitableFriends(bool raiseEvent)
	{
		if (!isUserLoggedIn())
		{
			if (raiseEvent && OnInvitableFriendsListReceived != null)
				OnInvitableFriendsListReceived(new List<InvitableFriendsData>());
			return;
		}
		FB.API("me/invitable_friends?fields=id,name,picture&limit=5000", HttpMethod.GET, (IGraphResult result) => {
			List<InvitableFriendsData> list = new List<InvitableFriendsData>();
			if (string.IsNullOrEmpty(result.Error) && result.ResultList != null)
			{
				foreach (object item in result.ResultList)
				{
					Dictionary<string, object> friend = item as Dictionary<string, object>;
					if (friend == null || !friend.ContainsKey("id"))
						continue;
					string id = friend["id"].ToString();
					InvitableFriendsData data = lstInvitableFriendsData.Find(f => f.id == id);
					if (data == null)
						data = new InvitableFriendsData(id, friend.ContainsKey("name") ? friend["name"].ToString() : string.Empty, PictureUrl(friend));
					list.Add(data);
				}
				lstInvitableFriendsData = list;
				isInviteFriendAvaiable = list.Count > 0;
				foreach (InvitableFriendsData data in list)
				{
					if (!data.isImageDownloaded)
						DownloadImage(data.id);
				}
			}
			if (raiseEvent && OnInvitableFriendsListReceived != null)
				OnInvitableFriendsListReceived(list);
		});
	}

	static string PictureUrl(Dictionary<string, object> friend)
	{
		Dictionary<string, object> picture = friend.ContainsKey("picture") ? friend["picture"] as Dictionary<string, object> : null;
		Dictionary<string, object> data = picture != null && picture.ContainsKey("data") ? picture["data"] as Dictionary<string, object> : null;
		return data != null && data.ContainsKey("url") && data["url"] != null ? data["url"].ToString() : string.Empty;
	}

	/// <summary>
	/// Downloads a user's profile picture, stores it on that user's entries and raises
	/// OnImageDownloadCompleted with the id.
	/// </summary>
	void DownloadImage(string fbId)
	{
		FB.API(fbId + "/picture?type=square&width=128&height=128", HttpMethod.GET, (IGraphResult result) => {
			if (!string.IsNullOrEmpty(result.Error) || result.Texture == null)
				return;
			Texture2D texture = result.Texture;
			Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			foreach (PlayingFriendsData data in lstPlayingFriendsData.Where(f => f.id == fbId))
			{
				data.sprite = sprite;
				data.isImageDownloaded = true;
			}
			foreach (InvitableFriendsData data in lstInvitableFriendsData.Where(f => f.id == fbId))
			{
				data.sprite = sprite;
				data.isImageDownloaded = true;
			}
			if (OnImageDownloadCompleted != null)
				OnImageDownloadCompleted(fbId);
		});
	}
	#endregion

	#region App requests
	/// <summary>
	/// Reads the requests the player received (lives sent and asked), adds the new ones to
	/// lstAppRequestsData and raises OnApprequestListReceived with the whole list.
	/// </summary>
	public void GetAppRequestData()
	{
		if (!isUserLoggedIn())
			return;
		FB.API("me/apprequests?fields=id,from,message,data", HttpMethod.GET, (IGraphResult result) => {
			if (!string.IsNullOrEmpty(result.Error) || result.ResultList == null)
				return;
			List<string> receivedIds = new List<string>();
			foreach (object item in result.ResultList)
			{
				Dictionary<string, object> request = item as Dictionary<string, object>;
				if (request == null || !request.ContainsKey("id"))
					continue;
				string data = request.ContainsKey("data") && request["data"] != null ? request["data"].ToString() : string.Empty;
				// Only lives travel through the inbox; invitations are not shown there.
				if (!data.Contains("life"))
					continue;
				string requestId = request["id"].ToString();
				receivedIds.Add(requestId);
				if (lstAppRequestsData.FindIndex(f => f.request_id == requestId) > -1)
					continue;
				Dictionary<string, object> from = request.ContainsKey("from") ? request["from"] as Dictionary<string, object> : null;
				string senderId = from != null && from.ContainsKey("id") ? from["id"].ToString() : string.Empty;
				string senderName = from != null && from.ContainsKey("name") ? from["name"].ToString() : string.Empty;
				string message = request.ContainsKey("message") && request["message"] != null ? request["message"].ToString() : string.Empty;
				lstAppRequestsData.Add(new AppRequestsData(requestId, senderId, senderName, message, data));
			}
			// Requests answered on another device are gone from Facebook: they leave the list too.
			lstAppRequestsData.RemoveAll(f => !receivedIds.Contains(f.request_id));
			if (OnApprequestListReceived != null)
				OnApprequestListReceived(lstAppRequestsData);
		});
	}

	/// <summary>
	/// Sends a request (an invitation, a life, or a life asked for) to the friends in toIds (ids
	/// separated by commas). The callback gets whether it went out and the ids it went to.
	/// </summary>
	public void SendAppRequest(string title, string message, string data, string toIds, Action<bool, List<object>> callback)
	{
		List<string> to = string.IsNullOrEmpty(toIds) ? new List<string>() : toIds.Split(',').Where(s => !string.IsNullOrEmpty(s)).ToList();
		if (!isUserLoggedIn() || to.Count == 0)
		{
			if (callback != null)
				callback(false, new List<object>());
			return;
		}
		FB.AppRequest(message, to, null, null, null, data, title, (IAppRequestResult result) => {
			bool isSent = string.IsNullOrEmpty(result.Error) && !result.Cancelled && !string.IsNullOrEmpty(result.RequestID);
			List<object> sentTo = new List<object>();
			if (isSent)
			{
				IEnumerable<string> ids = result.To ?? to;
				foreach (string id in ids)
					sentTo.Add(id);
			}
			if (callback != null)
				callback(isSent, sentTo);
		});
	}

	/// <summary>Deletes a request from Facebook once it has been used.</summary>
	public void DeleteAppRequests(string requestId)
	{
		if (!isUserLoggedIn() || string.IsNullOrEmpty(requestId))
			return;
		FB.API(requestId + "_" + MeId, HttpMethod.DELETE, (IGraphResult result) => {
			if (!string.IsNullOrEmpty(result.Error))
				Debug.Log("FacebookManager DeleteAppRequests " + requestId + ": " + result.Error);
		});
	}
	#endregion

	#region Sharing
	/// <summary>Shares a link with a title, a description and a picture; the callback gets whether it was posted.</summary>
	public void ShareMessage(string title, string description, string link, string imageUrl, Action<bool> callback)
	{
		if (!isUserLoggedIn())
		{
			if (callback != null)
				callback(false);
			return;
		}
		Uri linkUri = null;
		Uri imageUri = null;
		Uri.TryCreate(link, UriKind.Absolute, out linkUri);
		Uri.TryCreate(imageUrl, UriKind.Absolute, out imageUri);
		FB.ShareLink(linkUri, title, description, imageUri, (IShareResult result) => {
			if (callback != null)
				callback(string.IsNullOrEmpty(result.Error) && !result.Cancelled);
		});
	}

	/// <summary>
	/// Has the server compose the picture of a post (e.g. "ahead_single" for the player passing a
	/// friend); it is then found as &lt;type&gt;_&lt;MeId&gt;_&lt;friendId&gt;.png.
	/// </summary>
	public void SetFBPostImage(string imageType, string friendId)
	{
		if (!isUserLoggedIn() || DataBaseManager.instance == null)
			return;
		StartCoroutine(SetFBPostImageHelper(imageType, friendId));
	}

	System.Collections.IEnumerator SetFBPostImageHelper(string imageType, string friendId)
	{
		WWWForm form = new WWWForm();
		form.AddField("type", imageType);
		form.AddField("fbid", MeId);
		form.AddField("friendid", friendId);
		WWW www = new WWW(DataBaseManager.instance.FBDatabaseURL + "SetFBPostImage.php", form);
		yield return www;
		if (www.error != null)
			Debug.Log("FacebookManager SetFBPostImage: " + www.error);
	}
	#endregion
}

/// <summary>
/// Twitter sharing for the share buttons: sign-in, then a compose dialog with the text.
/// </summary>
public class TwitterHandler
{
	public TwitterHandler()
	{
		Twitter.Init();
	}

	/// <summary>Signs in (or reuses the session); the callback gets the result and the session.</summary>
	public void Login(Action<bool, TwitterSession> callback)
	{
		TwitterSession session = Twitter.Session;
		if (session != null)
		{
			if (callback != null)
				callback(true, session);
			return;
		}
		Twitter.LogIn((TwitterSession newSession) => {
			if (callback != null)
				callback(newSession != null, newSession);
		}, (ApiError error) => {
			Debug.Log("Twitter login failed: " + (error != null ? error.message : string.Empty));
			if (callback != null)
				callback(false, null);
		});
	}

	/// <summary>Opens the compose dialog with the text; the callback gets whether it was posted.</summary>
	public void PostDialog(string message, TwitterSession session, Action<bool> callback)
	{
		if (session == null)
		{
			if (callback != null)
				callback(false);
			return;
		}
		Twitter.Compose(session, null, message, new string[0], (string tweetId) => {
			if (callback != null)
				callback(true);
		}, (ApiError error) => {
			if (callback != null)
				callback(false);
		}, () => {
			if (callback != null)
				callback(false);
		});
	}
}
