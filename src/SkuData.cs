/*
 * Holds one in-app product as InAppDataManager_Quanovex.GetSKUOfferData builds it from a skudetail
 * element, plus its PurchaseRewards. Neither class overrides Equals, so list lookups compare
 * references.
 */
using System.Collections.Generic;

public class SkuData
{
    public SkuData(string _sku, string _currencycode, string _price, int _isconsumable, int _id, string _rewardtext, string _inappdescription,
            List<PurchaseRewards> _purchaserewardsdata, string _baseprice, float _priceamountmicros, int _discount, string _actualprice)
    {
        sku = _sku;
        currencycode = _currencycode;
        price = _price;
        isconsumable = _isconsumable;
        id = _id;
        rewardtext = _rewardtext;
        inappdescription = _inappdescription;
        purchaserewardsdata = _purchaserewardsdata;
        baseprice = _baseprice;
        priceamountmicros = _priceamountmicros;
        discount = _discount;
        actualprice = _actualprice;
    }

    public string sku { get; set; }

    public string currencycode { get; set; }

    public string price { get; set; }

    public string baseprice { get; set; }

    /// <summary>
    /// 0 when the XML value is not an integer.
    /// </summary>
    public int isconsumable { get; set; }

    public int id { get; set; }

    public string rewardtext { get; set; }

    public string inappdescription { get; set; }

    public List<PurchaseRewards> purchaserewardsdata { get; set; }

    /// <summary>
    /// Holds the parsed baseprice, so "1.99" gives 1.99f.
    /// </summary>
    public float priceamountmicros { get; set; }

    public int discount { get; set; }

    /// <summary>
    /// Already carries a "$" prefix, whatever currencycode holds.
    /// </summary>
    public string actualprice { get; set; }
}

public class PurchaseRewards
{
    public PurchaseRewards(string _rewardtype, int _rewardvalue)
    {
        rewardtype = _rewardtype;
        rewardvalue = _rewardvalue;
    }

    public string rewardtype { get; set; }

    public int rewardvalue { get; set; }
}
