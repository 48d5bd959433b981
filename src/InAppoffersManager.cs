using System;
using UnityEngine;

/// <summary>
/// The super sale: a 48-hour special offer, one kind for players who never bought (1: the 80% sale)
/// and one for paying players (2: the 40% sale). A player gets each kind once: it starts when the
/// game checks for offers (on the rescue screen) and ends when its time is up or it is bought. The
/// start times and the end are kept in PlayerPrefs ("nonPayingOfferStartTime",
/// "payingOfferStartTime", "offerFinishedFor": 0 running, 1 non-paying ended, 2 paying ended), which
/// the sale screens' timers read too. InAppOfferStatus tells when a sale starts (true, kind) or ends
/// (false, 0).
/// </summary>
public class InAppoffersManager : MonoBehaviour
{
	public const int NonPayingOffer = 1;
	public const int PayingOffer = 2;

	public static event Action<bool, int> InAppOfferStatus;

	static InAppoffersManager _instance;
	public static InAppoffersManager instance {
		get {
			if (_instance == null)
				_instance = new GameObject("InAppoffersManager").AddComponent<InAppoffersManager>();
			return _instance;
		}
	}

	/// <summary>How long a sale runs, in seconds.</summary>
	[HideInInspector]
	public long offerTimeout = 48 * 3600;

	/// <summary>"paying" once the player has bought anything, else "nonpaying".</summary>
	public string UserType {
		get { return UserProfile.GetTotalInAppCount() > 0 ? "paying" : "nonpaying"; }
	}

	void Awake()
	{
		if (_instance == null)
			_instance = this;
		else if (_instance != this) {
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}

	void OnEnable()
	{
		InAppDataManager.OnPurchaseCompleted += OnPurchaseCompleted;
	}

	void OnDisable()
	{
		InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompleted;
	}

	/// <summary>Now, in seconds since 1970 (UTC), by the game's clock.</summary>
	public long GetCurrentTimeStamp()
	{
		DateTime now = UserProfile.instance.GetCurrentTime();
		return (long)(now - new DateTime(1970, 1, 1, 0, 0, 0, now.Kind)).TotalSeconds;
	}

	/// <summary>The kind of sale running now (1 non-paying, 2 paying), or 0 when none runs.</summary>
	public int IsOfferActive()
	{
		if (PlayerPrefs.GetInt("offerFinishedFor", 0) != 0)
			return 0;
		long now = GetCurrentTimeStamp();
		if (IsRunning(StartTime(PayingOffer), now))
			return PayingOffer;
		if (IsRunning(StartTime(NonPayingOffer), now))
			return NonPayingOffer;
		return 0;
	}

	/// <summary>
	/// Ends a sale whose time is up, and starts the player's sale when it has not had one of its kind:
	/// the non-paying sale for a player who never bought, the paying sale for one who has.
	/// </summary>
	public void CheckOffers()
	{
		long now = GetCurrentTimeStamp();
		int finishedFor = PlayerPrefs.GetInt("offerFinishedFor", 0);
		int running = StartTime(PayingOffer) != 0 ? PayingOffer : (StartTime(NonPayingOffer) != 0 ? NonPayingOffer : 0);

		if (finishedFor == 0 && running != 0 && !IsRunning(StartTime(running), now)) {
			EndOffer(running);
			finishedFor = running;
		}
		if (IsOfferActive() != 0)
			return;

		int kind = UserType == "paying" ? PayingOffer : NonPayingOffer;
		if (StartTime(kind) != 0 || finishedFor >= kind)
			return;
		PlayerPrefs.SetString(kind == PayingOffer ? "payingOfferStartTime" : "nonPayingOfferStartTime", now.ToString());
		PlayerPrefs.SetInt("offerFinishedFor", 0);
		Debug.Log("InAppoffersManager: " + UserType + " sale started for " + offerTimeout / 3600 + " hours");
		if (InAppOfferStatus != null)
			InAppOfferStatus(true, kind);
	}

	long StartTime(int kind)
	{
		long start;
		long.TryParse(PlayerPrefs.GetString(kind == PayingOffer ? "payingOfferStartTime" : "nonPayingOfferStartTime", "0"), out start);
		return start;
	}

	bool IsRunning(long start, long now)
	{
		return start != 0 && now < start + offerTimeout;
	}

	void EndOffer(int kind)
	{
		PlayerPrefs.SetInt("offerFinishedFor", kind);
		if (InAppOfferStatus != null)
			InAppOfferStatus(false, 0);
	}

	/// <summary>Buying the running sale's product ends the sale.</summary>
	void OnPurchaseCompleted(string productId, bool succeeded)
	{
		if (!succeeded || string.IsNullOrEmpty(productId) || !productId.Contains("specialoffer"))
			return;
		int running = IsOfferActive();
		if (running != 0)
			EndOffer(running);
	}
}
