using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Amazon's analytics: custom events and purchases (monetization events). No Amazon analytics service
/// is in this build, so the events are written to the log and dropped.
/// </summary>
public class AmazonAnalyticsManager : MonoBehaviour
{
	static AmazonAnalyticsManager _instance;
	public static AmazonAnalyticsManager instance {
		get {
			if (_instance == null)
				_instance = new GameObject("AmazonAnalyticsManager").AddComponent<AmazonAnalyticsManager>();
			return _instance;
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

	/// <summary>A custom event with one attribute.</summary>
	public void RecordEvent(string eventName, string attributeName, string attributeValue)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>();
		if (!string.IsNullOrEmpty(attributeName))
			attributes[attributeName] = attributeValue ?? string.Empty;
		Submit(eventName, attributes);
	}

	/// <summary>A purchase: the product, its price in USD and the store's order id.</summary>
	public void MonetizeEvent(SkuData skuData, string orderId)
	{
		if (skuData == null)
			return;
		Dictionary<string, string> attributes = new Dictionary<string, string>();
		attributes["_product_id"] = skuData.sku;
		attributes["_quantity"] = "1";
		attributes["_item_price"] = skuData.priceamountmicros.ToString("0.00", CultureInfo.InvariantCulture);
		attributes["_currency"] = string.IsNullOrEmpty(skuData.currencycode) ? "USD" : skuData.currencycode;
		attributes["_transaction_id"] = orderId ?? string.Empty;
		attributes["_store"] = Platforms.Google.ToString();
		Submit("_monetization.purchase", attributes);
	}

	void Submit(string eventName, Dictionary<string, string> attributes)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> pair in attributes)
			pairs.Add(pair.Key + "=" + pair.Value);
		Debug.Log("AmazonAnalytics: " + eventName + " " + string.Join(", ", pairs.ToArray()));
	}
}
