using System;
using System.Collections.Generic;
using Billing;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's door to the app store's billing: connects with the in-app SKUs, passes on the prices
/// the store lists for them, buys one product at a time and reports how each purchase ended through
/// its events (paid, failed with the store's message, or cancelled by the player).
/// </summary>
public class UnityPurchaseManager : Singleton<UnityPurchaseManager>
{
	public static event Action<bool> OnIAPConneted;
	public static event Action<Product[]> OnProductRequestSuccess;
	public static event Action<Product> OnSuccess;
	public static event Action<Product, string> OnFailure;
	public static event Action<Product> OnCanceled;

	/// <summary>The store listing's public licence key (base64) that receipts are checked with; none here.</summary>
	[HideInInspector]
	public string androidKey = string.Empty;

	bool isConnected;
	bool isConnecting;
	bool isPurchasing;
	string pendingSku = string.Empty;
	readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

	/// <summary>Connects to the store once, asking for every SKU that InAppDataManager knows.</summary>
	public void Init()
	{
		if (isConnected || isConnecting)
			return;
		isConnecting = true;
		List<string> skus = new List<string>();
		if (InAppDataManager.instance != null)
			skus.AddRange(InAppDataManager.instance.InAppSKUs);
		BillingService.Connect(skus, OnStoreConnected);
	}

	void OnStoreConnected(bool connected, StoreProduct[] listed)
	{
		isConnecting = false;
		isConnected = connected;
		Debug.Log("UnityPurchaseManager: store " + (connected ? "connected" : "not available"));
		if (OnIAPConneted != null)
			OnIAPConneted(connected);

		if (connected && listed != null && listed.Length > 0)
		{
			List<Product> found = new List<Product>();
			foreach (StoreProduct item in listed)
			{
				Product product = GetProduct(item.Sku);
				product.price = item.Price;
				product.currencyCode = item.CurrencyCode;
				found.Add(product);
			}
			if (OnProductRequestSuccess != null)
				OnProductRequestSuccess(found.ToArray());
		}

		if (pendingSku != string.Empty)
		{
			string sku = pendingSku;
			pendingSku = string.Empty;
			if (connected)
				StartPurchase(sku);
			else
				ReportFailure(GetProduct(sku), "Billing service unavailable");
		}
	}

	/// <summary>
	/// Buys a product. Before the store is connected the purchase waits for the connection; a second
	/// purchase while one is open fails at once.
	/// </summary>
	public void Purchase(string sku)
	{
		if (string.IsNullOrEmpty(sku))
		{
			ReportFailure(new Product(string.Empty), "Unknown product");
			return;
		}
		if (isPurchasing || pendingSku != string.Empty)
		{
			ReportFailure(GetProduct(sku), "Another purchase is in progress");
			return;
		}
		if (!isConnected)
		{
			pendingSku = sku;
			Init();
			return;
		}
		StartPurchase(sku);
	}

	void StartPurchase(string sku)
	{
		isPurchasing = true;
		Product product = GetProduct(sku);
		BillingService.Purchase(sku, (paid) => {
			isPurchasing = false;
			product.receipt = paid.PurchaseData ?? string.Empty;
			product.receiptCipheredPayload = paid.Signature ?? string.Empty;
			Debug.Log("UnityPurchaseManager: purchase paid " + sku);
			if (OnSuccess != null)
				OnSuccess(product);
		}, (message) => {
			isPurchasing = false;
			if (message != null && message.ToLowerInvariant().Contains("cancel"))
			{
				Debug.Log("UnityPurchaseManager: purchase cancelled " + sku);
				if (OnCanceled != null)
					OnCanceled(product);
				return;
			}
			ReportFailure(product, message);
		});
	}

	void ReportFailure(Product product, string message)
	{
		Debug.LogWarning("UnityPurchaseManager: purchase failed " + product.id + ": " + message);
		if (OnFailure != null)
			OnFailure(product, message);
	}

	Product GetProduct(string sku)
	{
		Product product;
		if (!products.TryGetValue(sku, out product))
		{
			product = new Product(sku);
			products[sku] = product;
		}
		return product;
	}

	/// <summary>Reads a Google Play order's purchase data; blank fields when it cannot be read.</summary>
	public GooglePurchaseReceipt GetGooglePurchaseData(string receipt)
	{
		if (!string.IsNullOrEmpty(receipt))
		{
			try
			{
				GooglePurchaseReceipt data = JsonConvert.DeserializeObject<GooglePurchaseReceipt>(receipt);
				if (data != null)
					return data;
			}
			catch (JsonException e)
			{
				Debug.LogWarning("UnityPurchaseManager: unreadable receipt: " + e.Message);
			}
		}
		return new GooglePurchaseReceipt();
	}
}
