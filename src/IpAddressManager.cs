using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Knows the game's server: its address (the GAME_BASE_URL setting of this machine), whether this
/// device is a test device or a live player, and the server's clock.
/// </summary>
public class IpAddressManager : MonoBehaviour
{
	/// <summary>
	/// Which kind of user plays. None (also written NONE, none, notFound) means not known yet.
	/// </summary>
	public enum GameUser
	{
		None = 0,
		NONE = None,
		none = None,
		notFound = None,
		Test = 1,
		Live = 2
	}

	/// <summary>The server environments, in terms of the user kinds that use them.</summary>
	public static class User
	{
		public const GameUser Prod = GameUser.Live;
	}

	static IpAddressManager _instance;
	public static IpAddressManager instance {
		get {
			if (_instance == null)
				_instance = new GameObject("IpAddressManager").AddComponent<IpAddressManager>();
			return _instance;
		}
	}

	public GameUser currentUser = GameUser.None;
	/// <summary>True on a test device: errors are logged and the test buckets and tables are used.</summary>
	public bool blockLoggingData;
	/// <summary>True while the server's clock could not be read and the device clock stands in.</summary>
	public bool isLocalTimeUsed = true;

	TimeSpan serverTimeOffset = TimeSpan.Zero;
	bool isCheckingUser;
	bool isFetchingTime;

	/// <summary>The server's base address, from the GAME_BASE_URL setting; empty when unset.</summary>
	public static string BaseURL {
		get {
			string url = Environment.GetEnvironmentVariable("GAME_BASE_URL");
			if (string.IsNullOrEmpty(url))
				return string.Empty;
			return url.EndsWith("/") ? url : url + "/";
		}
	}

	/// <summary>True when a server address is set, so web and table calls can be made.</summary>
	public bool HasNetwork {
		get { return BaseURL != string.Empty; }
	}

	void Awake()
	{
		if (_instance == null)
			_instance = this;
	}

	void Start()
	{
		if (HasNetwork)
			StartCoroutine(FetchServerTime());
	}

	/// <summary>
	/// Finds out, once, whether this device is a test device or a live player and calls back with
	/// the result. Without a network it calls back with notFound, and callers try again later.
	/// </summary>
	public IEnumerator CheckForLocalUser(Action<GameUser> callback)
	{
		if (currentUser == GameUser.None && HasNetwork) {
			if (isCheckingUser) {
				yield return new WaitUntil(() => !isCheckingUser);
			}
			else {
				isCheckingUser = true;
				WWWForm form = new WWWForm();
				form.AddField("uid", UserProfile.uniqueId ?? string.Empty);
				WWW www = new WWW(BaseURL + "testdevice.php", form);
				yield return www;
				// The server lists the test devices; any other answer, or none, is a live player.
				if (www.error == null && www.text != null && www.text.Trim() == "1")
					blockLoggingData = true;
				currentUser = blockLoggingData ? GameUser.Test : GameUser.Live;
				isCheckingUser = false;
			}
		}
		if (callback != null)
			callback(currentUser);
	}

	/// <summary>
	/// The current time in UTC by the server's clock, or by the device's clock while the server's
	/// could not be read.
	/// </summary>
	public DateTime GetCurrentServerTime()
	{
		if (isLocalTimeUsed && HasNetwork && !isFetchingTime && gameObject.activeInHierarchy)
			StartCoroutine(FetchServerTime());
		return DateTime.UtcNow + serverTimeOffset;
	}

	IEnumerator FetchServerTime()
	{
		isFetchingTime = true;
		WWW www = new WWW(BaseURL + "servertime.php");
		yield return www;
		DateTime serverTime;
		if (www.error == null && www.text != null && DateTime.TryParse(www.text.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out serverTime)) {
			serverTimeOffset = serverTime - DateTime.UtcNow;
			isLocalTimeUsed = false;
		}
		isFetchingTime = false;
	}
}
