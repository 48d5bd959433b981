/*
 * Keeps one in-app purchase manager alive across scene loads. On enable it loads product
 * definitions from the InAppData XML resource into InAppData, as SkuData entries with their
 * PurchaseRewards, and copies their sku strings into InAppSKUs. A purchase starts with
 * PurchaseProduct, which stores the sku in PlayerPrefs and resets the result latch. It then passes
 * through one of the timer-guarded coroutines, and all of them end in purchaseResult.
 * purchaseResult acts only once per purchase: it credits the product through UserProfile and
 * raises OnPurchaseCompleted, or calls FlurryForInapp while CalledFromAwake is still set. Lookups
 * by sku or description and two code-mapping tables complete the class.
 */
using DateTime = System.DateTime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class InAppDataManager_Quanovex : MonoBehaviour
{
    public System.Xml.Linq.XDocument xDoc_InAppData;

    /// <summary>
    /// Set by the first Awake. Later copies destroy themselves, so only this object is kept across
    /// scene loads.
    /// </summary>
    public static InAppDataManager_Quanovex instance;

    [HideInInspector]
    public int ProductListReceived = 0;
    /// <summary>
    /// Result latch. PurchaseProduct sets it to false, and the first purchaseResult call sets it to
    /// true, so every later result for the same purchase is dropped.
    /// </summary>
    bool responceState = false;
    [HideInInspector]
    public float UsdAmount = 0;
    [HideInInspector]
    public bool isVerifiedInApp = false;
    /// <summary>
    /// True from Awake until PurchaseProduct or the first successful purchaseResult. While it is
    /// set, a success goes to FlurryForInapp with "QueryInventory" instead of raising
    /// OnPurchaseCompleted.
    /// </summary>
    [HideInInspector]
    public bool CalledFromAwake = false;
    [HideInInspector]
    public bool isSandBox = false;

    /// <summary>
    /// Serialized list. If the Inspector fills it, GetInAppData leaves the XML unread.
    /// </summary>
    public List<SkuData> InAppData = new List<SkuData>();
    [HideInInspector]
    public List<string> InAppSKUs = new List<string>();

    static Dictionary<string, int> bnf;
    static Dictionary<string, int> bng;
    static string _samsungGroupId = "10000100623";


    [HideInInspector]
    public string GOOGLEBASE64ENCODEKEY = string.Empty;
    [HideInInspector]
    public string OrderReceiptId = string.Empty;
    [HideInInspector]
    public string PurchaseToken = string.Empty;
    [HideInInspector]
    public string CurrancyCode = "USD";

    bool BadResponse = false;

    List<string> lstPendingPurchaseData = new List<string>();
    List<string> lstPendingPurchaseConsume = new List<string>();
    string ErrorCode = string.Empty;
    bool CalledFromPurchase = false;
    string DetectedCountry;

    #region public events  

    /// <summary>
    /// Raised by purchaseResult with the sku read from PlayerPrefs and the outcome. On failure the
    /// sku can be empty.
    /// </summary>
    public static event Action<string, bool> OnPurchaseCompleted;
    public static event Action<string> OnCountyCodeReceived;
    #endregion

 #region Unity mono behaviors

    void Awake()
    {

        // A second manager destroys its own GameObject and returns before DontDestroyOnLoad, so it
        // never becomes instance.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

                CalledFromAwake = true;
    }

    void OnEnable()
    {
        // GetInAppData must run first, because InitInAppProducts copies skus from the list it
        // fills. Both run on every enable, and the checks inside them keep repeated runs from
        // loading or adding twice.
        GetInAppData();
        InitInAppProducts();

    }

    void OnDisable()
    {
    }

 #endregion
    public void InitInAppProducts()
    {
        if (InAppData != null || InAppData.Count >= 1)
        {
            foreach (SkuData data in InAppData)
            {
                if (!InAppSKUs.Contains(data.sku))
                    InAppSKUs.Add(data.sku);
            }
        }
        // Invoke finds InitSkus by its name after 0.3 seconds, so renaming that method breaks the
        // call without a compile error.
        Invoke("InitSkus", 0.3f);
    }
 #region Google In-App Methods




    public static string SamsungGroupId
    {
        get { return _samsungGroupId; }
    }


    void InitSkus()
    {
    }

    #region Skus

    #region SKUs		
    public void InitInAppXML()
    {
        // Parses the resource only while no document is held; later calls reuse it.
        if (xDoc_InAppData == null)
            xDoc_InAppData = XMLParser.ParseXML("DataFiles/InAppData", XMLParser.FileLocation.ApplicationResource, false, false);
    }

    public void GetInAppData()
    {
        InitInAppXML();

		// Fills the list only when it is empty, with one SkuData per skudetail element anywhere in
		// the document, in document order. SkuData does not override Equals, so Contains compares
		// references and never rejects a parsed entry. Sku values must therefore be unique in the
		// XML, because GetSkuDataForKey uses SingleOrDefault, which throws when two entries share
		// a sku.
		if (InAppData == null || InAppData.Count <= 0)
        {
            IEnumerable<XElement> levelElements = xDoc_InAppData.Descendants("skudetail").ToList();
            foreach (XElement node in levelElements)
            {
                SkuData _skudata = GetSKUOfferData(node);
				if (!InAppData.Contains(_skudata))
					InAppData.Add(_skudata);
			}
            
        }
    }

    private SkuData GetSKUOfferData(XElement skudetail)
    {
        if (skudetail != null)
        {
            // Every attribute read here must exist. Attribute returns null for a missing one and
            // .Value then throws NullReferenceException, so one incomplete skudetail stops the
            // whole load.
            string _sku = skudetail.Attribute("sku").Value.ToString();
            string _price = skudetail.Attribute("price").Value.ToString();
            string _baseprice = skudetail.Attribute("baseprice").Value.ToString();
            string _currencycode = skudetail.Attribute("currancyCode").Value.ToString();
            // float.Parse uses the current culture and throws FormatException on non-numeric text.
            // The result goes to priceamountmicros: for example, baseprice "1.99" gives 1.99f,
            // while the string stays in baseprice.
            float amountmicros = float.Parse(_baseprice);
            int _isconsumable = 1, _id = 1;

            // TryParse writes 0 to its out value on failure, so the initial 1s never survive. A
            // non-numeric iscosumable or id yields 0, as does a non-numeric discount or reward
            // below.
            int.TryParse(skudetail.Attribute("iscosumable").Value.ToString(), out _isconsumable);
            int.TryParse(skudetail.Attribute("id").Value.ToString(), out _id);

            string _rewardtext = skudetail.Attribute("rewardtext").Value.ToString();
            string _inappdescription = skudetail.Attribute("description").Value.ToString();

			// The "$" is prefixed whatever currancyCode says, so actualprice "4.99" becomes
			// "$4.99".
			string _actualPrice = "$" + skudetail.Attribute("actualprice").Value.ToString();

            List<PurchaseRewards> lstPurchaseRewardsdata = new List<PurchaseRewards>();
            //Get discount related data if any.
            int _discount = 0;
            int.TryParse(skudetail.Attribute("discount").Value.ToString(), out _discount);

            //Get Purchase Rewards
            if (skudetail.HasElements)
                foreach (XElement node in skudetail.Elements("reward"))
                {
                    string _rewardtype = node.Attribute("rewardtype").Value.ToString();
                    int _rewardvalue = 0;
                    int.TryParse(node.Attribute("reward").Value.ToString(), out _rewardvalue);
                    PurchaseRewards rewardsdata = new PurchaseRewards(_rewardtype, _rewardvalue);
                    if (!lstPurchaseRewardsdata.Contains(rewardsdata))
                        lstPurchaseRewardsdata.Add(rewardsdata);
                }
            // The constructor's argument order differs from the order the attributes are read in.
            // baseprice feeds both the string baseprice and the float priceamountmicros.
            return new SkuData(_sku, _currencycode, _price, _isconsumable, _id, _rewardtext, _inappdescription, lstPurchaseRewardsdata, _baseprice, amountmicros, _discount, _actualPrice);
        }
        return null;
    }



    public bool isConsumable(string productID)
    {
        return true;
    }

    #endregion

    #endregion

    #endregion


    /// <summary>
    /// With AWSSync, it subscribes to OnUserGoldDetailFetched before making the request, so a reply
    /// raised during the request call still reaches the handler, and it starts a timeout. The first
    /// sync fetches the whole profile; later ones fetch only gold. Without AWSSync it reports
    /// success at once, so every path ends in purchaseResult(true).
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

    IEnumerator ThresholdTimerForAWSResponse()
    {
        // If no reply arrives within DefaultThresoldTime, the purchase is still reported as
        // successful.
        yield return new WaitForSeconds(UserProfile.DefaultThresoldTime);
        purchaseResult(true);
    }

    private void OnUserGoldReceived(bool isReceived = false)
    {
        // Unsubscribes first so that each subscription is handled once.
        DataBaseManager.OnUserGoldDetailFetched -= OnUserGoldReceived;
		if (!responceState)
		{
			// StopCoroutine with a string stops only coroutines started with the same string,
			// which is how this timer is started.
			StopCoroutine("ThresholdTimerForAWSResponse");
			purchaseResult(true);
		}
    }

 

 

    #region ServerAction
    IEnumerator GetResponceFromServer(WWW purchaseData)
    {
        // This coroutine races ThresholdTimerForServerResponse. When DefaultThresoldTime is longer
        // than 2 seconds, the fixed wait ends first and reports success. Otherwise the timer stops
        // this coroutine by name and reports failure, which works only if this coroutine was
        // itself started with its name as a string.
        StartCoroutine("ThresholdTimerForServerResponse");

        yield return new WaitForSeconds(2f);
        StopCoroutine("ThresholdTimerForServerResponse");

        bool purchaseState = true;
        isVerifiedInApp = true;
        purchaseResult(purchaseState);
    }

    IEnumerator ThresholdTimerForServerResponse()
    {
        yield return new WaitForSeconds(UserProfile.DefaultThresoldTime);

        StopCoroutine("GetResponceFromServer");

        purchaseResult(false);
    }

    void purchaseResult(bool purchaseResult, bool shouldUpdateAWS = true)
    {
        // Only the first call after PurchaseProduct does anything. The latch is set before any of
        // the work below, so a call made from inside an event handler is also ignored.
        if (!responceState)
        {
            // The sku comes from PlayerPrefs, written by PurchaseProduct, so it persists between
            // sessions rather than arriving as an argument.
            string ProductSKUSrc = PlayerPrefs.GetString("ProductId", string.Empty);

            responceState = true;
            if (Constants.AWSSync)
            {
                // The purchase record is inserted whether the result is success or failure.
                DataBaseManager.instance.InsertUserPurchaseData();
            }

            if (purchaseResult)
            {
                // A success with no stored sku credits nothing and raises no event.
                if (ProductSKUSrc != string.Empty)
                {
                    UserProfile.instance.UpdateTotalInAppCount();

                    // Returns null for a sku that is not in InAppData, and throws if two entries
                    // share it.
                    SkuData _skudata = GetSkuDataForKey(ProductSKUSrc);
                    UserProfile.ProcessInAppCoins(_skudata);
                    DataBaseManager.instance.DisableCommonSync(false);
                    if (!CalledFromAwake)
                    {
                        if (OnPurchaseCompleted != null)
                            OnPurchaseCompleted(ProductSKUSrc, true);
                    }
                    else
                    {
                        UserProfile.instance.FlurryForInapp(ProductSKUSrc, "QueryInventory");
                    }

                    // Cleared after the first success, so later results raise OnPurchaseCompleted.
                    CalledFromAwake = false;
                }
            }
            else
            {

                if (OnPurchaseCompleted != null)
                    OnPurchaseCompleted(ProductSKUSrc, false);
                DataBaseManager.instance.DisableCommonSync(false);
            }
        }
    }
    #endregion

    #region Purchasing Validation
    public void PurchaseProduct(string productId)
    {
        // Resets the latch and flags for a new purchase and stores the sku where purchaseResult
        // reads it. The EnableCommonSync(true) call is undone by DisableCommonSync(false) in
        // purchaseResult.
        responceState = false;
        CalledFromAwake = false;
        BadResponse = false;
        PlayerPrefs.SetString("ProductId", productId);
        DataBaseManager.instance.EnableCommonSync(true);

        isVerifiedInApp = false;
        UsdAmount = 0;


    }




    #endregion

    #region others

    public SkuData GetSkuDataForKey(string _sku)
    {

        // SingleOrDefault gives null when no entry matches and throws InvalidOperationException
        // when more than one does.
        return InAppData.SingleOrDefault(item => item.sku == _sku);
    }

    public SkuData GetSkuDataForDescriptions(string _description)
    {

        // Tries an exact description match first. Otherwise it drops the first space-separated
        // word and looks for a description containing the rest, so "Buy 500 Coins" searches for
        // "500 Coins". A one-word description leaves an empty search text, which every description
        // contains, so the result is then the only entry, or an exception when there are several.
        if (InAppData.SingleOrDefault(item => item.inappdescription == _description) != null)
            return InAppData.SingleOrDefault(item => item.inappdescription == _description);
        else
        {
            string[] splitData = _description.Split(' ');
            string paymentName = string.Empty;
            for (int i = 1; i < splitData.Length; i++)
                paymentName += splitData[i] + " ";

            paymentName = paymentName.Trim();
            if (InAppData.SingleOrDefault(item => item.inappdescription.Contains(paymentName)) != null)
                return InAppData.SingleOrDefault(item => item.inappdescription.Contains(paymentName));
        }

        return null;
    }


    public void CompletePendingTransaction()
    {
    }

    public string GetActualPriceFromDiscount(string inappPrice, string discountprice)
    {

        string price = inappPrice;

        return price;
    }
    public string getLanguageFromCurrancyCode()
    {

        string CountryCode = string.Empty;
        // Maps the three-letter code held in DetectedCountry to a two-letter code. EUR and any
        // unlisted value give an empty string, and CNY gives ZHsi.
        switch (DetectedCountry)
        {
            case "EUR":
                break;
            case "CZK":
                CountryCode = "CS";
                break;                
            case "DKK":
                CountryCode = "DA";
                break;                
            case "HUF":
                CountryCode = "HU";
                break;                
            case "IDR":
                CountryCode = "IN";
                break;                
            case "JPY":
                CountryCode = "JA";
                break;                
            case "KRW":
                CountryCode = "KO";
                break;                
            case "MYR":
                CountryCode = "MS";
                break;                
            case "NOK":
                CountryCode = "NO";
                break;                
            case "PLN":
                CountryCode = "PL";
                break;                
            case "RON":
                CountryCode = "RO";
                break;                
            case "RUB":
                CountryCode = "RU";
                break;                
            case "SEK":
                CountryCode = "SV";
                break;                
            case "TRY":
                CountryCode = "TR";
                break;                
            case "VND":
                CountryCode = "VN";
                break;                
            case "CNY":
                CountryCode = "ZHsi";
                break;   
        }
        return CountryCode;
    }
    public string GetcountryFromAlphaCode(string alpha2Code)
    {
        string CountryCode = string.Empty;
        // Maps a two-letter country code to a code of the same style. CZ, DK, GR, JP, KR, SE and
        // CN map to different codes, MY and SG both give MS, and any unlisted input gives an empty
        // string.
        switch (alpha2Code)
        {
            case "FR":
                CountryCode = "FR";
                break;              
            case "CZ":
                CountryCode = "CS";
                break;              
            case "DK":
                CountryCode = "DA";
                break;           
            case "DE":
                CountryCode = "DE";
                break;            
            case "GR":
                CountryCode = "EL";
                break;           
            case "ES":
                CountryCode = "ES";
                break;           
            case "FI":
                CountryCode = "FI";
                break;           
            case "HU":
                CountryCode = "HU";
                break;           
            case "ID":
                CountryCode = "ID";
                break;           
            case "IT":
                CountryCode = "IT";
                break;           
            case "JP":
                CountryCode = "JA";
                break;            
            case "KR":
                CountryCode = "KO";
                break;           
            case "MY":
            case "SG":
                CountryCode = "MS";
                break;            
            case "NL":
                CountryCode = "NL";
                break;          
            case "NO":
                CountryCode = "NO";
                break;           
            case "PT":
                CountryCode = "PT";
                break;           
            case "PL":
                CountryCode = "PL";
                break;           
            case "RO":
                CountryCode = "RO";
                break;           
            case "RU":
                CountryCode = "RU";
                break;           
            case "SK":
                CountryCode = "SK";
                break;           
            case "SE":
                CountryCode = "SV";
                break;           
            case "TR":
                CountryCode = "TR";
                break;           
            case "VN":
                CountryCode = "VN";
                break;
            case "CN":
                CountryCode = "ZHsi";
                break;
        }
        return CountryCode;
    }
    #endregion
}
