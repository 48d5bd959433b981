using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The per-player dynamic offer that DataBaseManager loads: its title, type ("Coin", "Bundle" or
/// "Both"), SKUs and hours. An offer goes through a count-down (announced, not yet buyable), then the
/// sale (buyable in the shop and the offer popup), then ends; each step raises its event so the
/// screens follow it. The sale also ends once the player has bought it as often as allowed.
/// </summary>
public class OfferController : MonoBehaviour
{
	public static event Action OnOfferStarted;
	public static event Action OnOfferCompleted;
	public static event Action OnOfferCountDownStarted;
	public static event Action OnOfferCountDownCompleted;

	static OfferController _instance;
	public static OfferController instance {
		get {
			if (_instance == null)
				_instance = new GameObject("OfferController").AddComponent<OfferController>();
			return _instance;
		}
	}

	[HideInInspector] public string OfferTitle = string.Empty;
	[HideInInspector] public string OfferDynamoDBName = string.Empty;
	/// <summary>"Coin", "Bundle" or "Both" (for Both, OfferInAppSkus[0] is the bundle and [1] the coins).</summary>
	[HideInInspector] public string OfferPurchaseType = string.Empty;
	[HideInInspector] public string[] OfferInAppSkus = new string[0];
	/// <summary>How long the sale lasts, in hours.</summary>
	[HideInInspector] public float OfferHours;
	/// <summary>When the sale starts (the end of the count-down), as stored in the player's offer row.</summary>
	[HideInInspector] public string OfferStartDate = string.Empty;
	/// <summary>The player's purchases of this sale so far.</summary>
	[HideInInspector] public int CurrentPurchaseCount;
	public int MaxOfferPurchaseCount = 1;
	/// <summary>How many times the offer popup may open on its own for one offer (server constant OfferPopup_Count).</summary>
	public int MaxOfferPopupShowCount = 1;

	[HideInInspector] public bool isOfferCountDownStarted;
	/// <summary>True while the sale runs: its SKUs can be bought.</summary>
	[HideInInspector] public bool isOfferAvailable;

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

	public string GetOfferTitle()
	{
		return OfferTitle;
	}

	public string GetOfferDynamoDbName()
	{
		return OfferDynamoDBName;
	}

	public string GetOfferType()
	{
		return OfferPurchaseType;
	}

	public void CallOfferCountDownStartedEvent()
	{
		isOfferCountDownStarted = true;
		isOfferAvailable = false;
		if (OnOfferCountDownStarted != null)
			OnOfferCountDownStarted();
	}

	public void CallOfferCountDownCompletedEvent()
	{
		isOfferCountDownStarted = false;
		if (OnOfferCountDownCompleted != null)
			OnOfferCountDownCompleted();
	}

	public void CallOfferStartedEvent()
	{
		isOfferCountDownStarted = false;
		isOfferAvailable = true;
		if (OnOfferStarted != null)
			OnOfferStarted();
	}

	public void CallOfferCompletedEvent()
	{
		isOfferCountDownStarted = false;
		isOfferAvailable = false;
		if (OnOfferCompleted != null)
			OnOfferCompleted();
	}

	/// <summary>Counts one more opening of the offer popup for the running offer.</summary>
	public void UpdatePopupShowCount()
	{
		string key = "OfferPopupShowCount_" + OfferDynamoDBName;
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + 1);
	}

	/// <summary>
	/// Remembers when the running offer step ends (secondsLeft from now), for the reminder the device
	/// shows while the game is closed. There is no notification service here: it is logged.
	/// </summary>
	public void SetOfferNotification(double secondsLeft)
	{
		if (secondsLeft <= 0 || (!isOfferAvailable && !isOfferCountDownStarted)) {
			PlayerPrefs.DeleteKey("OfferNotificationTime");
			return;
		}
		DateTime at = DateTime.UtcNow.AddSeconds(secondsLeft);
		PlayerPrefs.SetString("OfferNotificationTime", at.ToString("o", CultureInfo.InvariantCulture));
		Debug.Log("OfferController: offer reminder at " + at.ToString("u", CultureInfo.InvariantCulture) + " (" + (isOfferAvailable ? "sale ends" : "sale starts") + ")");
	}

	void OnPurchaseCompleted(string productId, bool succeeded)
	{
		if (!succeeded || !isOfferAvailable || string.IsNullOrEmpty(productId) || Array.IndexOf(OfferInAppSkus, productId) < 0)
			return;
		CurrentPurchaseCount++;
		if (CurrentPurchaseCount >= MaxOfferPurchaseCount)
			CallOfferCompletedEvent();
	}
}
