using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Sorts players for the theme sales: a non-paying player is offered the plain sale packs
/// ("salecoins"/"salebundle"); a paying player the packs of the price tier just above the dearest
/// thing bought so far (4.99, 9.99, 19.99, 49.99, 79.99: "payingsalecoinsN"/"payingsalebundleN").
/// What was bought comes from the server's purchase list (DataBaseManager.lstUserInAppTypes) and from
/// the purchases made on this device.
/// </summary>
public class Paying_NonPayingMangaer : MonoBehaviour
{
	static readonly float[] PriceTiers = { 4.99f, 9.99f, 19.99f, 49.99f, 79.99f };
	const string PurchasedSkusKey = "PurchasedSkus";

	static Paying_NonPayingMangaer _instance;
	public static Paying_NonPayingMangaer instance {
		get {
			if (_instance == null)
				_instance = new GameObject("Paying_NonPayingMangaer").AddComponent<Paying_NonPayingMangaer>();
			return _instance;
		}
	}

	/// <summary>The next price tier above the dearest purchase, e.g. "9.99"; set by GetHighestPurchasedSkuPrice.</summary>
	[HideInInspector]
	public string HighestNextAmount = "4.99";
	float highestPurchasedPrice;

	/// <summary>True once the player has bought anything.</summary>
	public bool isPayingUser {
		get {
			return UserProfile.GetTotalInAppCount() > 0 || PurchasedSkus().Count > 0
				|| (DataBaseManager.instance != null && DataBaseManager.instance.lstUserInAppTypes.Count > 0);
		}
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

	/// <summary>
	/// Finds the dearest purchase (in USD) and sets HighestNextAmount to the tier above it (the top
	/// tier stays the top tier). Returns that dearest price, 0 when nothing is known.
	/// </summary>
	public float GetHighestPurchasedSkuPrice()
	{
		highestPurchasedPrice = 0f;
		List<string> bought = new List<string>(PurchasedSkus());
		if (DataBaseManager.instance != null)
			bought.AddRange(DataBaseManager.instance.lstUserInAppTypes);
		foreach (string item in bought) {
			float price = PriceOf(item);
			if (price > highestPurchasedPrice)
				highestPurchasedPrice = price;
		}
		HighestNextAmount = PriceTiers[NextTierIndex(highestPurchasedPrice)].ToString("0.00", CultureInfo.InvariantCulture);
		return highestPurchasedPrice;
	}

	/// <summary>The theme sale packs for this player: the coin pack and the bundle of its tier.</summary>
	public List<SkuData> GetNextHighestSku()
	{
		List<SkuData> result = new List<SkuData>();
		if (InAppDataManager.instance == null)
			return result;
		string coins, bundle;
		if (isPayingUser) {
			GetHighestPurchasedSkuPrice();
			int tier = NextTierIndex(highestPurchasedPrice) + 1;
			coins = "payingsalecoins" + tier;
			bundle = "payingsalebundle" + tier;
		}
		else {
			coins = "salecoins";
			bundle = "salebundle";
		}
		foreach (SkuData data in InAppDataManager.instance.InAppData) {
			if (data == null || data.sku == null)
				continue;
			bool paying = data.sku.Contains("payingsale");
			if (isPayingUser != paying)
				continue;
			if (data.sku.Contains(coins) || data.sku.Contains(bundle))
				result.Add(data);
		}
		return result;
	}

	/// <summary>
	/// Whether the theme sale shows its bundle (true) or its coin pack (false): the two take turns,
	/// one display each.
	/// </summary>
	public bool isDisplayResult()
	{
		int shown = PlayerPrefs.GetInt("ThemeSaleDisplayCount", 0);
		PlayerPrefs.SetInt("ThemeSaleDisplayCount", shown + 1);
		return shown % 2 == 0;
	}

	static int NextTierIndex(float price)
	{
		for (int i = 0; i < PriceTiers.Length; i++) {
			if (PriceTiers[i] > price + 0.001f)
				return i;
		}
		return PriceTiers.Length - 1;
	}

	/// <summary>The USD price of a bought item, given as its SKU, its description or a price.</summary>
	static float PriceOf(string item)
	{
		if (string.IsNullOrEmpty(item) || InAppDataManager.instance == null)
			return 0f;
		SkuData data = InAppDataManager.instance.GetSkuDataForKey(item);
		if (data == null)
			data = InAppDataManager.instance.InAppData.Find(f => f != null && f.inappdescription == item);
		if (data != null)
			return data.priceamountmicros;
		float price;
		if (float.TryParse(item.Trim().TrimStart('$'), NumberStyles.Float, CultureInfo.InvariantCulture, out price))
			return price;
		return 0f;
	}

	List<string> PurchasedSkus()
	{
		string saved = PlayerPrefs.GetString(PurchasedSkusKey, string.Empty);
		return saved == string.Empty ? new List<string>() : new List<string>(saved.Split(','));
	}

	void OnPurchaseCompleted(string productId, bool succeeded)
	{
		if (!succeeded || string.IsNullOrEmpty(productId))
			return;
		List<string> skus = PurchasedSkus();
		skus.Add(productId);
		PlayerPrefs.SetString(PurchasedSkusKey, string.Join(",", skus.ToArray()));
		GetHighestPurchasedSkuPrice();
	}
}

