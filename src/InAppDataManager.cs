/*
 * Loads the in-app product catalogue from an XML resource into SkuData entries and relays purchase
 * events from UnityPurchaseManager. It verifies successful purchases against a remote server and
 * turns the verdict into rewards and a completion event. A single persistent instance subscribes
 * to the purchase manager in OnEnable and starts store initialisation five seconds later.
 * PurchaseProduct stores the product id in PlayerPrefs and clears responceState. Whichever of the
 * store callback, the server reply or a timeout reaches purchaseResult first decides the outcome,
 * and later calls are ignored until the next purchase. Currency and country codes can also be
 * mapped to language codes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Xml.Linq;
public class InAppDataManager : MonoBehaviour
{
	/// <summary>
	/// Parsed catalogue document, loaded once by InitInAppXML and then only read by GetInAppData.
	/// </summary>
	public XDocument xDoc_InAppData;


	/// <summary>
	/// Set by the first Awake; any later copy destroys its own GameObject.
	/// </summary>
	public static InAppDataManager instance;
	/// <summary>
	/// Raised with the stored product id and the final flag, one second after a success or two
	/// seconds after a failure.
	/// </summary>
	public static event Action<string, bool> OnPurchaseCompleted;
	public static event Action<string> OnCountyCodeReceived;

	/// <summary>
	/// Guard flag, false from PurchaseProduct or VerifyPurchases until purchaseResult first runs,
	/// then true so a second outcome (server reply plus timeout) is dropped.
	/// </summary>
	private bool responceState;
	[HideInInspector]
	public bool CalledFromAwake;
	private bool BadResponse;
	private bool CalledFromPurchase;
	/// <summary>
	/// Holds the store-reported currency code, which getLanguageFromCurrancyCode switches on; null
	/// until OnProductRequestSuccess sets it.
	/// </summary>
	private string DetectedCountry;

	[HideInInspector]
	public bool isSandBox;
	/// <summary>
	/// Filled from XML only while empty, so entries set in the Inspector are kept instead.
	/// </summary>
	public List<SkuData> InAppData = new List<SkuData>();
	[HideInInspector]
	public List<string> InAppSKUs = new List<string>();
	[HideInInspector]
	public string OrderReceiptId = string.Empty;
	[HideInInspector]
	public string PurchaseToken = string.Empty;
	[HideInInspector]
	public string CurrancyCode = "USD";
	private string ErrorCode = string.Empty;
	/// <summary>
	/// Last product sent for verification, kept so ReVerifyInAppPurchase can send it again.
	/// </summary>
	private Product inappPurchaseresult = null;

	/// <summary>
	/// A duplicate returns before DontDestroyOnLoad and before CalledFromAwake is set.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);

		CalledFromAwake = true;
	}

	/// <summary>
	/// Handlers are attached before loading so no store callback is missed; InitPurchase is invoked
	/// by name after 5 s, so renaming it would silently stop store initialisation.
	/// </summary>
	private void OnEnable()
	{
		UnityPurchaseManager.OnIAPConneted += onIAPConnected;
		UnityPurchaseManager.OnSuccess += OnSuccess;
		UnityPurchaseManager.OnFailure += OnFailure;
		UnityPurchaseManager.OnCanceled += OnCanceled;
		UnityPurchaseManager.OnProductRequestSuccess += OnProductRequestSuccess;

		GetInAppData ();
		InitInAppProducts();
		Debug.Log("IADM :: OPEN IAB init purchase invoke!!!");
		Invoke("InitPurchase",5);
	}

	void InitPurchase(){
		Debug.Log("IADM :: OPEN IAB init purchase Called!!!");
		UnityPurchaseManager.Instance.Init();
	}

	/// <summary>
	/// Mirrors OnEnable; onIAPConnected may already have removed itself, and removing an absent
	/// handler has no effect.
	/// </summary>
	private void OnDisable()
	{
		
			UnityPurchaseManager.OnIAPConneted -= onIAPConnected;
			UnityPurchaseManager.OnSuccess -= OnSuccess;
			UnityPurchaseManager.OnFailure -= OnFailure;
			UnityPurchaseManager.OnCanceled -= OnCanceled;
			UnityPurchaseManager.OnProductRequestSuccess -= OnProductRequestSuccess;
		
	}


	/// <summary>
	/// Needs GetInAppData to have run first; the Contains check keeps repeated calls from adding
	/// duplicate SKUs.
	/// </summary>
	public void InitInAppProducts()
	{
		if (InAppData != null && InAppData.Count >= 1)
		{
			foreach (SkuData data in InAppData)
			{
				if (!InAppSKUs.Contains(data.sku))
				{
					InAppSKUs.Add(data.sku);
				}
			}
		}
		Invoke("InitSkus", 0.3f);
	}

	private static string _samsungGroupId = "10000100623";
	public static string SamsungGroupId { get { return _samsungGroupId; } }

	private void InitSkus()
	{
		
	}


	/// <summary>
	/// Parses only once; later calls reuse the stored document.
	/// </summary>
	public void InitInAppXML()
	{
		if (xDoc_InAppData == null)
		{
			xDoc_InAppData = XMLParser.ParseXML("DataFiles/InAppData", XMLParser.FileLocation.ApplicationResource);
		}
	}

	/// <summary>
	/// Each skudetail element becomes one SkuData, but only when the list starts out empty.
	/// </summary>
	public void GetInAppData()
	{
		InitInAppXML();
		int count = 0;
		if (InAppData == null || InAppData.Count <= 0)
		{
			List<XElement> elementList = (from xml2 in xDoc_InAppData.Descendants("skudetail")
										  select xml2).ToList();

			foreach (XElement element in elementList)
			{
				SkuData data = GetSKUOfferData(element);
				if (!InAppData.Contains(data))
				{
					InAppData.Add(data);
				}
				count++;
			}
		}
	}

	/// <summary>
	/// A missing attribute yields a null XAttribute and throws on .Value, and float.Parse throws on
	/// a malformed baseprice. The integer fields fall back to 0, not 1, because TryParse overwrites
	/// its out value: iscosumable="yes" gives 0.
	/// </summary>
	private SkuData GetSKUOfferData(XElement skudetail)
	{
		if (skudetail != null)
		{
			string skuTitle = skudetail.Attribute("sku").Value;
			string skuPrice = skudetail.Attribute("price").Value;
			string basePrice = skudetail.Attribute("baseprice").Value;
			string currancyCode = skudetail.Attribute("currancyCode").Value;
			float _baseprice = float.Parse(basePrice);
			int _isConsumable = 1;
			int _id = 1;
			int.TryParse(skudetail.Attribute("iscosumable").Value, out _isConsumable);
			int.TryParse(skudetail.Attribute("id").Value, out _id);
			string description = skudetail.Attribute("rewardtext").Value;
			string inappdescrition = skudetail.Attribute("description").Value;
			// The dollar sign is always prepended whatever the currency, so "4.99" becomes
			// "$4.99".
			string actualInappPrice = "$" + skudetail.Attribute("actualprice").Value;
			List<PurchaseRewards> rewards = new List<PurchaseRewards>();
			int discount = 0;
			int.TryParse(skudetail.Attribute("discount").Value, out discount);
			// Each reward child supplies a type and a count, the count being 0 when unparsable.
			if (skudetail.HasElements)
			{
				IEnumerable<XElement> items = skudetail.Elements("reward");
				foreach (XElement item in items)
				{
					string type = item.Attribute("rewardtype").Value;
					int count = 0;
					int.TryParse(item.Attribute("reward").Value, out count);

					PurchaseRewards reward = new PurchaseRewards(type, count);
					if (!rewards.Contains(reward))
					{
						rewards.Add(reward);
					}
				}
			}

			return new SkuData(skuTitle,
							currancyCode,
							skuPrice,
							_isConsumable,
							_id,
							description,
							inappdescrition,
							rewards,
							basePrice,
							_baseprice,
							discount,
							actualInappPrice);
		}
		// Reached only when the element itself is null.
		return null;
	}

	/// <summary>
	/// Always returns true regardless of productID.
	/// </summary>
	public bool isConsumable(string productID)
	{
		return true;
	}





	/// <summary>
	/// With AWSSync it waits for the gold fetch: a full profile fetch if never synced, otherwise
	/// gold only. The timer ensures purchaseResult(true) runs after DefaultThresoldTime even
	/// without a reply. Without AWSSync it finishes at once.
	/// </summary>
	private void CheckForUserServerData()
	{
		if (Constants.AWSSync)
		{
			DataBaseManager.OnUserGoldDetailFetched += OnUserGoldReceived;
			StartCoroutine("ThresholdTimerForAWSResponse");
			if (!DataBaseManager.instance.isSyncBefore)
			{
				DataBaseManager.instance.GetUserProfileData(UserProfile.uniqueId);
			}
			else
			{
				DataBaseManager.instance.GetUserGold();
			}
		}
		else
		{
			OnUserGoldReceived(true);
		}
	}

	private IEnumerator ThresholdTimerForAWSResponse()
	{
		yield return new WaitForSeconds(UserProfile.DefaultThresoldTime);
		purchaseResult(true);
	}

	/// <summary>
	/// Unsubscribes first so one fetch is handled once, then stops the timer by name and reports
	/// success only if no result is recorded yet.
	/// </summary>
	private void OnUserGoldReceived(bool isReceived = false)
	{
		DataBaseManager.OnUserGoldDetailFetched -= OnUserGoldReceived;
		if (!responceState)
		{
			StopCoroutine("ThresholdTimerForAWSResponse");
			purchaseResult(true);
		}
	}

	/// <summary>
	/// Removes itself so it runs only once per subscription.
	/// </summary>
	private void onIAPConnected(bool result)
	{
		Debug.Log("IADM :: OPEN IAB onIAPConnnected Called!!!");
		UnityPurchaseManager.OnIAPConneted -= onIAPConnected;
	}
	/// <summary>
	/// Unless logging is blocked, the receipt fields are stored and the verdict is left to server
	/// verification. Otherwise a local order id such as "abc_3" is built from the short unique id
	/// and the total in-app count, and success is reported immediately.
	/// </summary>
	private void OnSuccess(Product product)
	{
		if (!IpAddressManager.instance.blockLoggingData)
		{
			GooglePurchaseReceipt _googleData = UnityPurchaseManager.Instance.GetGooglePurchaseData(product.receipt);
			OrderReceiptId = _googleData.orderId;
			PurchaseToken = _googleData.purchaseToken;
			inappPurchaseresult = product;
			VerifyPurchases(product);
			return;
		}
		OrderReceiptId = UserProfile.instance.GetShortUniqueId() + "_" + UserProfile.GetTotalInAppCount();
		purchaseResult(true);
	}
	/// <summary>
	/// Failure and cancel both clear the receipt fields and report failure.
	/// </summary>
	private void OnFailure(Product product, string message)
	{
		OrderReceiptId = string.Empty;
		PurchaseToken = string.Empty;
		purchaseResult(false);
	}
	private void OnCanceled(Product product)
	{
		OrderReceiptId = string.Empty;
		PurchaseToken = string.Empty;
		purchaseResult(false);
	}

	/// <summary>
	/// Copies store price and currency onto catalogue entries whose sku matches the store id. A
	/// price exactly equal to "0.99 $" is skipped, keeping the XML values. CurrancyCode and
	/// DetectedCountry end up with the last matching product's currency.
	/// </summary>
	private void OnProductRequestSuccess(Product[] products)
	{
		foreach (Product p in products)
		{
			bool _useFBPrice = false;
			if (p.price != "0.99 $")
			{
				_useFBPrice = true;
			}

			int index = InAppData.FindIndex(x => x.sku == p.id);
			if (index > -1 && _useFBPrice)
			{
				InAppData[index].currencycode = p.currencyCode;
				CurrancyCode = p.currencyCode;
				DetectedCountry = p.currencyCode;
				InAppData[index].price = p.price;

			}
		}
	}
	/// <summary>
	/// Live users with a remembered product resend it for verification; every other case inserts
	/// purchase data directly when AWSSync is on.
	/// </summary>
	public void ReVerifyInAppPurchase()
	{
		if (IpAddressManager.instance.currentUser == IpAddressManager.GameUser.Live)
		{
			if (inappPurchaseresult != null)
			{
				ReVerifyPurchases(inappPurchaseresult);
			}
			else if (Constants.AWSSync)
			{
				DataBaseManager.instance.InsertUserPurchaseData();
			}
		}
		else if (Constants.AWSSync)
		{
			DataBaseManager.instance.InsertUserPurchaseData();
		}
	}
	/// <summary>
	/// Sends the same form fields as VerifyPurchases to a different endpoint; its reply never goes
	/// through purchaseResult.
	/// </summary>
	private void ReVerifyPurchases(Product result)
	{
		GooglePurchaseReceipt _googleData = UnityPurchaseManager.Instance.GetGooglePurchaseData(result.receipt);
		string url = "http://icp.purchases.example/games/verify_google_com.php";

		// Create a form object for sending data to the server
		WWWForm form = new WWWForm();

		//Add data fields to your form
		form.AddField("data", result.receipt.Trim());
		form.AddField("signature", result.receiptCipheredPayload.Trim());
		form.AddField("isnew", "1");
		form.AddField("gamename", "icp");

		// Make a request and wait for it to return with our form data
		StartCoroutine("GetAgainResponceFromServer", new WWW(url, form));
	}

	/// <summary>
	/// The timer is started and stopped by name because StopCoroutine(string) only stops coroutines
	/// started by name. A reply counts as positive when its trimmed, lowercased text contains
	/// "true". An error does nothing.
	/// </summary>
	private IEnumerator GetAgainResponceFromServer(WWW purchaseData)
	{
		StartCoroutine("ThresholdTimerForServerResponseAgain");
		yield return purchaseData;
		StopCoroutine("ThresholdTimerForServerResponseAgain");
		bool purchaseState = true;
		if (purchaseData.error == null)
		{
			purchaseState = purchaseData.text.Trim().ToLower().Contains("true") ? true : false;
			if (purchaseState)
			{
				if (Constants.AWSSync)
				{
					DataBaseManager.instance.InsertUserPurchaseData();
				}
			}
		}

	}

	/// <summary>
	/// After 10 s it only stops the request coroutine; no result is reported.
	/// </summary>
	private IEnumerator ThresholdTimerForServerResponseAgain()
	{
		yield return new WaitForSeconds(10.0f);
		StopCoroutine("GetAgainResponceFromServer");
	}

	/// <summary>
	/// Resets the guard so the coming reply or timeout decides the result; the receipt fields are
	/// stored after the request starts.
	/// </summary>
	private void VerifyPurchases(Product result)
	{
		responceState = false;
		string url = "http://secure.purchases.example/games/icecreameparadise/verify_google.php";



		// Create a form object for sending data to the server
		WWWForm form = new WWWForm();
		GooglePurchaseReceipt _googleData = UnityPurchaseManager.Instance.GetGooglePurchaseData(result.receipt);
		//Add data fields to your form
		form.AddField("data", result.receipt.Trim());
		form.AddField("signature", result.receiptCipheredPayload.Trim());
		form.AddField("isnew", "1");
		form.AddField("gamename", "icp");

		// Make a request and wait for it to return with our form data
		StartCoroutine("GetResponceFromServer", new WWW(url, form));
		OrderReceiptId = _googleData.orderId;
		PurchaseToken = _googleData.purchaseToken;
	}

	/// <summary>
	/// Any body containing "true", e.g. {"valid":true}, succeeds; a network error leaves the state
	/// false.
	/// </summary>
	private IEnumerator GetResponceFromServer(WWW purchaseData)
	{
		StartCoroutine("ThresholdTimerForServerResponse");
		yield return purchaseData;
		StopCoroutine("ThresholdTimerForServerResponse");
		bool purchaseState = false;
		if (purchaseData.error == null)
		{
			purchaseState = purchaseData.text.Trim().ToLower().Contains("true") ? true : false;

		}
		purchaseResult(purchaseState);
	}

	/// <summary>
	/// After DefaultThresoldTime the request coroutine is stopped and failure reported, so a late
	/// reply can no longer decide.
	/// </summary>
	private IEnumerator ThresholdTimerForServerResponse()
	{
		yield return new WaitForSeconds(UserProfile.DefaultThresoldTime);
		StopCoroutine("GetResponceFromServer");
		purchaseResult(false);
	}

	/// <summary>
	/// Only the first call after a reset acts; later ones just reset the analytics card and item
	/// types.
	/// </summary>
	private void purchaseResult(bool purchaseResult, bool shouldUpdateAWS = true)
	{
		if (!responceState)
		{
			
			// Read from PlayerPrefs as written by PurchaseProduct, so the id persists between
			// sessions.
			string productID = PlayerPrefs.GetString("ProductId", string.Empty);
			responceState = true;

			if (purchaseResult)
			{
				#region Purchase Successful
				{
					// With an empty id, success only marks the result as handled.
					if (productID != string.Empty)
					{
						UserProfile.instance.UpdateTotalInAppCount();
						DataBaseManager.instance.UpdateAppsflyerPayingUsers();
						// Null when the id is not in the catalogue; it is passed on as is to
						// ProcessInAppCoins and analytics.
						SkuData _inappData = GetSkuDataForKey(productID);
						UserProfile.ProcessInAppCoins(_inappData);
						DataBaseManager.instance.DisableCommonSync();
						AmazonAnalyticsManager.instance.MonetizeEvent(_inappData, OrderReceiptId);

						if (!CalledFromAwake)
						{
							Invoke("CallPurchaseSuccessfully", 1f);
						}
						else
						{
							UserProfile.instance.FlurryForInapp(productID, "QueryInventory", 10);
						}
						CalledFromAwake = false;
					}
				}
				#endregion
			}
			else
			{
				Invoke("CallPurchaseFailed", 2);
			}
			
		}
		// Runs on every call, including ignored ones.
		UserProfile.instance.UserInAppCardType = GameAnalyticsSDK.GAInAppCardType.Undefined;
		UserProfile.instance.UserInAppItemType = GameAnalyticsSDK.GAInAppItemType.Undefined;
	}

	/// <summary>
	/// The id is read when the invoke fires, so a new PurchaseProduct within the delay changes the
	/// reported id.
	/// </summary>
	private void CallPurchaseSuccessfully()
	{
		string productID = PlayerPrefs.GetString("ProductId", string.Empty);
		if (OnPurchaseCompleted != null)
		{
			OnPurchaseCompleted(productID, true);
		}
	}

	private void CallPurchaseFailed()
	{
		string productID = PlayerPrefs.GetString("ProductId", string.Empty);
		if (OnPurchaseCompleted != null)
		{
			OnPurchaseCompleted(productID, false);
		}
		DataBaseManager.instance.DisableCommonSync();
	}


	/// <summary>
	/// The id is saved before the store call because every later callback reads it from
	/// PlayerPrefs. Debug builds skip the store and grant success with a random order suffix in
	/// [200000, 500000).
	/// </summary>
	public void PurchaseProduct(string productId)
	{
		Debug.Log("IADM :: OPEN IAB PurchaseProduct Called!!!");
		responceState = false;
		CalledFromAwake = false;
		BadResponse = false;
		PlayerPrefs.SetString("ProductId", productId);
		DataBaseManager.instance.EnableCommonSync(true, 30f);
		ErrorCode = string.Empty;
		CalledFromPurchase = true;
		CalledFromAwake = false;
		Debug.Log("IADM :: OPEN IAB PurchaseProduct Called!!! 1");
		if (UnityEngine.Debug.isDebugBuild)
		{
			Debug.Log("IADM :: OPEN IAB PurchaseProduct Called!!! 2");
			OrderReceiptId = UserProfile.instance.GetShortUniqueId() + "-" + UnityEngine.Random.Range(200000, 500000);
			purchaseResult(true);
		}
		else
		{
			Debug.Log("IADM :: OPEN IAB PurchaseProduct Called!!! 3");
			UnityPurchaseManager.Instance.Purchase(productId);
		}
		Debug.Log("IADM :: OPEN IAB PurchaseProduct Called!!! 4");
	}



	/// <summary>
	/// SingleOrDefault returns null when no entry matches and throws when two entries share a sku.
	/// </summary>
	public SkuData GetSkuDataForKey(string _sku)
	{
		SkuData value = InAppData.SingleOrDefault(item => item.sku == _sku);
		return value;
	}

	/// <summary>
	/// Tries an exact description match first, then drops the first word and matches any
	/// description containing the rest: "Buy 100 Coins" searches for "100 Coins". A one-word input
	/// leaves an empty search string that every description contains, so this returns the sole
	/// entry or throws when there are several.
	/// </summary>
	public SkuData GetSkuDataForDescriptions(string _description)
	{
		SkuData value = null;
		value = InAppData.SingleOrDefault(item => item.inappdescription == _description);
		if (value != null){
			return value;
		}else{
			string[] descp = _description.Split(' ');
			string paymentName = string.Empty;
			for (int i = 1; i < descp.Length; i++)
			{
				paymentName += descp[i] + " ";
			}
			paymentName = paymentName.Trim();
			value = InAppData.SingleOrDefault(item => item.inappdescription.Contains(paymentName));
			if (value != null)
			{
				return value;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns inappPrice unchanged; discountprice is not used.
	/// </summary>
	public string GetActualPriceFromDiscount(string inappPrice, string discountprice)
	{
		string value = inappPrice;
		return value;
	}
	// Returns Game language according to currancy
	public string getLanguageFromCurrancyCode()
	{
		string conutrycode = string.Empty;
		switch (DetectedCountry)
		{
			case "EUR": break;
			case "CZK": conutrycode = "CS"; break;
			case "DKK": conutrycode = "DA"; break;
			case "HUF": conutrycode = "HU"; break;
			case "IDR": conutrycode = "IN"; break;
			case "JPY": conutrycode = "JA"; break;
			case "KRW": conutrycode = "KO"; break;
			case "MYR": conutrycode = "MS"; break;
			case "NOK": conutrycode = "NO"; break;
			case "PLN": conutrycode = "PL"; break;
			case "RON": conutrycode = "RO"; break;
			case "RUB": conutrycode = "RU"; break;
			case "SEK": conutrycode = "SV"; break;
			case "TRY": conutrycode = "TR"; break;
			case "VND": conutrycode = "VN"; break;
			case "CNY": conutrycode = "ZHsi"; break;
		}
		return conutrycode;
	}
    
    // Returns Game language according Alpha code of the country
    public string GetcountryFromAlphaCode(string alpha2Code)
    {
        string countryCode = string.Empty;
        switch (alpha2Code)
        {
            case "FR": countryCode = "FR"; break;
            case "CZ": countryCode = "CS"; break;
            case "DK": countryCode = "DA"; break;
            case "DE": countryCode = "DE"; break;
            case "GR": countryCode = "EL"; break;
            case "ES": countryCode = "ES"; break;
            case "FI": countryCode = "FI"; break;
            case "HU": countryCode = "HU"; break;
            case "ID": countryCode = "ID"; break;
            case "IT": countryCode = "IT"; break;
            case "JP": countryCode = "JA"; break;
            case "KR": countryCode = "KO"; break;
            case "MY": case "SG": countryCode = "MS"; break;
            case "NL": countryCode = "NL"; break;
            case "NO": countryCode = "NO"; break;
            case "PT": countryCode = "PT"; break;
            case "PL": countryCode = "PL"; break;
            case "RO": countryCode = "RO"; break;
            case "RU": countryCode = "RU"; break;
            case "SK": countryCode = "SK"; break;
            case "SE": countryCode = "SV"; break;
            case "TR": countryCode = "TR"; break;
            case "VN": countryCode = "VN"; break;
            case "CN": countryCode = "ZHsi"; break;
        }
        return countryCode;
    }
}
