// Stand-in for the platform app store's billing service (Google Play in-app billing), which the game
// reaches only through its own UnityPurchaseManager. There is no store and no money here.
//
// Stand-in-only members, for tests and the host (the game never calls them):
//   BillingService.PurchasesPaid = true   the next purchases end paid (default false: every purchase
//                                          ends unpaid, failed with "Payment declined").
//   BillingService.AddProduct(sku, price, currencyCode)
//                                          puts a product in the store's listing, so that connecting
//                                          reports it with that store price. Unlisted SKUs are not
//                                          reported (the game keeps its own prices for them).
//   BillingService.Reset()                 back to the defaults: unpaid, no listing, not connected.
//   BillingService.Issued(sku, data)       true when this store issued that purchase data for that SKU
//                                          (the receipt check of the game's server stand-in asks it).
// Answers come as the store's do, later: at the start of the next frame (UnityEngine.Player.NextFrame).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
	/// <summary>A product as the store lists it.</summary>
	public class StoreProduct
	{
		public string Sku;
		/// <summary>The store's localised price text, e.g. "$0.99".</summary>
		public string Price;
		public string CurrencyCode;
	}

	/// <summary>A paid purchase: the order's purchase data (JSON) and its signature.</summary>
	public class StorePurchase
	{
		public string Sku;
		public string PurchaseData;
		public string Signature;
	}

	public static class BillingService
	{
		/// <summary>Stand-in only: when true, purchases end paid. Default false (unpaid).</summary>
		public static bool PurchasesPaid;

		static readonly Dictionary<string, StoreProduct> s_listing = new Dictionary<string, StoreProduct>();
		static bool s_connected;
		static bool s_purchaseOpen;
		static int s_orderNumber;
		static readonly Dictionary<string, string> s_issued = new Dictionary<string, string>();

		/// <summary>Stand-in only: lists a product with its store price.</summary>
		public static void AddProduct(string sku, string price, string currencyCode)
		{
			s_listing[sku] = new StoreProduct { Sku = sku, Price = price, CurrencyCode = currencyCode };
		}

		/// <summary>Stand-in only: true when this store issued the purchase data for that SKU.</summary>
		public static bool Issued(string sku, string purchaseData)
		{
			lock (s_issued)
			{
				string issuedSku;
				return sku != null && purchaseData != null && s_issued.TryGetValue(purchaseData, out issuedSku) && issuedSku == sku;
			}
		}

		/// <summary>Stand-in only: unpaid purchases, an empty listing, not connected.</summary>
		public static void Reset()
		{
			PurchasesPaid = false;
			s_listing.Clear();
			s_connected = false;
			s_purchaseOpen = false;
		}

		public static bool IsConnected
		{
			get { return s_connected; }
		}

		/// <summary>
		/// Connects to the store and asks for the given SKUs; answers with the connection result and the
		/// listed products among them.
		/// </summary>
		public static void Connect(IEnumerable<string> skus, Action<bool, StoreProduct[]> onDone)
		{
			List<string> asked = new List<string>(skus ?? new string[0]);
			Player.NextFrame(() => {
				s_connected = true;
				List<StoreProduct> found = new List<StoreProduct>();
				foreach (string sku in asked)
				{
					StoreProduct p;
					if (sku != null && s_listing.TryGetValue(sku, out p))
						found.Add(new StoreProduct { Sku = p.Sku, Price = p.Price, CurrencyCode = p.CurrencyCode });
				}
				if (onDone != null)
					onDone(true, found.ToArray());
			});
		}

		/// <summary>
		/// Starts the store's purchase flow for a SKU. It ends with onPaid and the order, or with onFailed
		/// and the store's message. One purchase at a time.
		/// </summary>
		public static void Purchase(string sku, Action<StorePurchase> onPaid, Action<string> onFailed)
		{
			if (!s_connected)
			{
				Player.NextFrame(() => { if (onFailed != null) onFailed("Billing service unavailable"); });
				return;
			}
			if (s_purchaseOpen)
			{
				Player.NextFrame(() => { if (onFailed != null) onFailed("Another purchase is in progress"); });
				return;
			}
			s_purchaseOpen = true;
			bool paid = PurchasesPaid;
			Player.NextFrame(() => {
				s_purchaseOpen = false;
				if (!paid)
				{
					if (onFailed != null)
						onFailed("Payment declined");
					return;
				}
				s_orderNumber++;
				string token = Guid.NewGuid().ToString("N");
				long time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				string data = "{\"orderId\":\"GPA.0000-" + s_orderNumber.ToString("0000") + "\",\"productId\":\"" + sku
					+ "\",\"purchaseTime\":" + time + ",\"purchaseState\":0,\"purchaseToken\":\"" + token + "\"}";
				lock (s_issued)
					s_issued[data] = sku;
				if (onPaid != null)
					onPaid(new StorePurchase { Sku = sku, PurchaseData = data, Signature = string.Empty });
			});
		}
	}
}
