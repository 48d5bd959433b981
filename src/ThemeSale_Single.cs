/*
 * Runs a theme sale screen that shows either a bundle offer or a coin offer, fills the buy button
 * from the chosen SKU, and records shop analytics. Start counts the display, picks bundle or
 * coins, fills the UI, then resolves the sale condition and stores the open time; OnDisable turns
 * that timestamp into seconds spent and reports it. The buy button waits briefly, checks
 * connectivity and asks InAppDataManager to purchase. The purchase event, subscribed only while
 * enabled, logs the purchase, maps the SKU to a price tier, counts the per-theme sale and closes
 * the screen if it is on top.
 */
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ThemeSale_Single : MonoBehaviour
{

    bool isInApp = false;
    bool isBunldeContent;
    public Transform BundleContent;
    public Transform CoinsContent;
    /// <summary>
    /// Stays empty until a successful purchase sets it to the SKU's description; OnDisable treats a
    /// length above 1 as a purchase and resets the shop count.
    /// </summary>
    string clickedInApp = string.Empty;
    /// <summary>
    /// DatabaseUpdate replaces this with the user's tier, CheckInAppPurchaseStatus may overwrite it
    /// after a purchase, and OnDisable reports whichever value is last.
    /// </summary>
    DataBaseManager.ThemeSaleConditions saleCondition = DataBaseManager.ThemeSaleConditions.Non_Paying;
    /// <summary>
    /// Holds the realtimeSinceStartup timestamp from DatabaseUpdate until OnDisable converts it
    /// into whole seconds spent on the screen.
    /// </summary>
    float spentTime;
    float pauseStartTime;
    bool isPayingUser;
    /// <summary>
    /// Set only by CheckInAppPurchaseStatus; without a purchase OnDisable reports the enum's
    /// default value.
    /// </summary>
    DataBaseManager.PurchaseType purchaseType;

    /// <summary>
    /// Screen name sent with the shop analytics; stays "Episode" unless the opener sets it.
    /// </summary>
    [HideInInspector]
    public string lastScreen = "Episode";

    public GameObject previousDiscountObject1;
    public GameObject previousDiscountObject2;
    public GameObject previousDiscountObject3;
    public GameObject previousDiscountObject4;
    public GameObject previousDiscountObject5;

    IEnumerator Start()
    {
        // Start runs once per instance, so this counts one display per created screen.
        UserProfile.instance.DisplaySessioncount++;
        // True shows the "salebundle" SKU and false the "salecoins" SKU; SetShopData and the
        // analytics label both read it, so it is set first.
        isBunldeContent = Paying_NonPayingMangaer.instance.isDisplayResult();
        SetShopData();
        DatabaseUpdate();

        yield return new WaitForSeconds(1f);
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(1f);
            GameUIController.instance.OnButtonTap(clickedButton.transform, GameUIController.ButtonTypes.close_button, true);
            StackManager.instance.OnBackButtonPressed(true);
        }
    }

    void OnEnable()
    {
        InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
    }

    void OnDisable()
    {
        InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
        // spentTime held the open timestamp; opened at 120.3 s and disabled at 135.9 s gives
        // Ceil(15.6) = 16 seconds.
        spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);
        // Random.Range with int arguments excludes the upper bound, so this fallback is 3 to 6
        // seconds.
        if (spentTime < 0)
        {
            spentTime = Random.Range(3, 7);
        }

        if (Constants.AWSSync)
        {
            // The last argument labels the screen by payer type and offer kind, e.g. a paying user
            // seeing a bundle is reported as "ThemeSale Paying Bundle".
            DataBaseManager.instance.InsertUserShopDetails(lastScreen, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), isPayingUser ? (isBunldeContent ? "ThemeSale Paying Bundle" : "ThemeSale Paying Coin") : (isBunldeContent ? "ThemeSale NonPaying Bundle" : "ThemeSale NonPaying Coin"));
            if (clickedInApp.Length > 1)
            {
                UserProfile.instance.ResetShopCountOnPurchase();
            }

        }
        // Runs whether or not AWSSync is on, using the condition and purchase type current at
        // close.
        DataBaseManager.instance.UpdateThemeSaleConditionalUsersData(saleCondition.ToString(), purchaseType, true);
    }
    void DatabaseUpdate()
    {
        // Cached so OnDisable and CheckInAppPurchaseStatus use the payer status seen at open.
        isPayingUser = Paying_NonPayingMangaer.instance.isPayingUser;
        UserProfile.instance.UpdateShopOpenCount();

        spentTime = Time.realtimeSinceStartup;

        if (Paying_NonPayingMangaer.instance.isPayingUser)
        {
            // The key is built from the next highest amount with dots replaced, so 4.99 gives
            // "Paying_4_99"; the table check runs only while that PlayerPrefs key is 0, and
            // Enum.Parse throws if the key names no ThemeSaleConditions member.
            if (PlayerPrefs.GetInt("Paying_" + Paying_NonPayingMangaer.instance.HighestNextAmount.ToString().Replace('.', '_'), 0) == 0)
            {
                DataBaseManager.instance.CheckThemeSaleConditionsTable("Paying_" + Paying_NonPayingMangaer.instance.HighestNextAmount.ToString().Replace('.', '_'));
                saleCondition = (DataBaseManager.ThemeSaleConditions)System.Enum.Parse(typeof(DataBaseManager.ThemeSaleConditions), ("Paying_" + Paying_NonPayingMangaer.instance.HighestNextAmount.ToString().Replace('.', '_')), true);
            }
            else
                saleCondition = (DataBaseManager.ThemeSaleConditions)System.Enum.Parse(typeof(DataBaseManager.ThemeSaleConditions), ("Paying_" + Paying_NonPayingMangaer.instance.HighestNextAmount.ToString().Replace('.', '_')), true);

        }
        else
        {
            // Non-paying users follow the same pattern: the table check runs only while
            // "Non_Paying" is 0, and the condition is Non_Paying either way.
            if (PlayerPrefs.GetInt("Non_Paying", 0) == 0)
            {
                DataBaseManager.instance.CheckThemeSaleConditionsTable("Non_Paying");
                saleCondition = DataBaseManager.ThemeSaleConditions.Non_Paying;
            }
            else
                saleCondition = DataBaseManager.ThemeSaleConditions.Non_Paying;
        }
    }

    private void SetShopData()
    {
        List<SkuData> datalist = Paying_NonPayingMangaer.instance.GetNextHighestSku();
        // Both panels start hidden, so if no SKU matches the chosen kind neither panel is shown
        // and the buy button keeps its previous SKU.
        BundleContent.gameObject.SetActive(false);
        CoinsContent.gameObject.SetActive(false);
        // Each matching SKU rewrites the same fields, so with several matches the last one in the
        // list wins.
        foreach (SkuData SKUDATA in datalist)
        {

            if (isBunldeContent && SKUDATA.sku.Contains("salebundle"))
            {
                BundleContent.gameObject.SetActive(true);
                // int.Parse throws on non-numeric reward text; the "##,#" format groups thousands,
                // so 12500 becomes "12,500", and 0 formats as an empty string.
                BundleContent.Find("coin-container/Text-coins").GetComponent<Text>().text = int.Parse(SKUDATA.rewardtext).ToString("##,#", CultureInfo.InvariantCulture);
                BundleContent.Find("Image-offer/Text-offer").GetComponent<Text>().text = SKUDATA.discount + "%";
                BundleContent.Find("Image-offer/Text-previous").GetComponent<Text>().text = SKUDATA.actualprice.ToString();

                BundleContent.Find("Image-offer-usd/Text-offer").GetComponent<Text>().text = SKUDATA.discount + "%";
                BundleContent.Find("Image-offer-usd/Text-previous").GetComponent<Text>().text = SKUDATA.actualprice.ToString();
                List<PurchaseRewards> rewardslist = SKUDATA.purchaserewardsdata;
                foreach (PurchaseRewards rewardstype in rewardslist)
                {
                    string rewardtype = rewardstype.rewardtype;
                    // Only reward types with a same-named child under bundle-container get a
                    // count; the rest are skipped.
                    if (BundleContent.Find("bundle-container/" + rewardtype) != null)
                    {
                        BundleContent.Find("bundle-container/" + rewardtype + "/Text-power-count").GetComponent<Text>().text = rewardstype.rewardvalue.ToString("##,#", CultureInfo.InvariantCulture);

                    }
                }

                BundleContent.parent.Find("Bottom-Panel/btn-buy/Text").GetComponent<Text>().text = SKUDATA.price;
                // The buy button's StoreSKU carries the SKU that OnPurchase later sends to
                // InAppDataManager; isconsumable equal to 1 marks it consumable.
                BundleContent.parent.Find("Bottom-Panel/btn-buy").GetComponent<StoreSKU>().sku = SKUDATA.sku;
                BundleContent.parent.Find("Bottom-Panel/btn-buy").GetComponent<StoreSKU>().isConsumable = (SKUDATA.isconsumable == 1) ? true : false;
                BundleContent.parent.Find("Bottom-Panel/btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text>().text = SKUDATA.actualprice.ToString();
            }

            else if (!isBunldeContent && SKUDATA.sku.Contains("salecoins"))
            {
                CoinsContent.gameObject.SetActive(true);
                // The localized template is loaded first, then its "###" placeholder is replaced
                // by the formatted coin count.
                LocalizationExtention.setTextWithID(CoinsContent.Find("Text-coins").GetComponent<Text>(), "txt_coins_TB");
                CoinsContent.Find("Text-coins").GetComponent<Text>().text = CoinsContent.Find("Text-coins").GetComponent<Text>().text.Replace("###", int.Parse(SKUDATA.rewardtext).ToString("##,#", CultureInfo.InvariantCulture));
                CoinsContent.Find("Image-offer/Text-offer").GetComponent<Text>().text = SKUDATA.discount + "%";
                CoinsContent.Find("Image-offer/Text-previous").GetComponent<Text>().text = SKUDATA.actualprice.ToString();

                CoinsContent.Find("Image-offer-usd/Text-offer").GetComponent<Text>().text = SKUDATA.discount + "%";
                CoinsContent.Find("Image-offer-usd/Text-previous").GetComponent<Text>().text = SKUDATA.actualprice.ToString();

                CoinsContent.parent.Find("Bottom-Panel/btn-buy/Text").GetComponent<Text>().text = SKUDATA.price;
                CoinsContent.parent.Find("Bottom-Panel/btn-buy").GetComponent<StoreSKU>().sku = SKUDATA.sku;
                CoinsContent.parent.Find("Bottom-Panel/btn-buy").GetComponent<StoreSKU>().isConsumable = (SKUDATA.isconsumable == 1) ? true : false;
                CoinsContent.parent.Find("Bottom-Panel/btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text>().text = SKUDATA.actualprice.ToString();
            }


        }
    }
    
    public void OnBuyButtonPressed(Transform clicked)
    {
        // Input stays disabled until OnPurchase finds no connection or the purchase event
        // re-enables it.
        InputController.instance.DisableInput();
        GameUIController.instance.OnButtonTap(clicked.transform, GameUIController.ButtonTypes.green_button_type_2, true);
        // Started by name, so OnPurchase must keep that name and its single Transform parameter.
        StartCoroutine("OnPurchase", clicked);
    }
    IEnumerator OnPurchase(Transform btn)
    {
        yield return new WaitForSeconds(.4f);
        if (!UserProfile.instance.isInternetAvailable())
        {

            InputController.instance.EnableInput();
            StackManager.instance.ShowMessage("txt_error", "msg_internet");
            yield break;
        }
        FrequencyManager.instance.isInviteDialog = false;

        InAppDataManager.instance.PurchaseProduct(btn.GetComponent<StoreSKU>().sku);

    }
    void OnPurchaseCompletedEvent(string ProductId, bool didSucceded)
    {

        // Input comes back first, on success and on failure alike.
        InputController.instance.EnableInput();
        if (didSucceded)
        {
            if (ProductId != string.Empty)
            {
                SkuData skuData = InAppDataManager.instance.GetSkuDataForKey(ProductId);
                UserProfile.instance.CreatePurchaseDetailsNode(ProductId, skuData.price, UserProfile.CurrencyBalance, -1);
                PlayerPrefs.SetInt("PurchaseStatus", 1);
                if (skuData != null)
                {
                    clickedInApp = skuData.inappdescription;
                }

                // Maps the SKU to a price tier and purchase type, which OnDisable later reports.
                CheckInAppPurchaseStatus(ProductId);

            }

            int count = 0;
            // Per-theme count of sale purchases, e.g. theme 3 uses "ThemeSpecialSale_3"; it is
            // raised even when ProductId is empty.
            count = PlayerPrefs.GetInt("ThemeSpecialSale_" + UserProfile.CurrentTheme + "", 0);
            count++;
            PlayerPrefs.SetInt("ThemeSpecialSale_" + UserProfile.CurrentTheme + "", count);

            // The episode screen's sale button is refreshed only when that screen's instance
            // exists.
            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.SetStatusForSaleButton();
            }

            // The screen pops itself only when it is on top of the stack, so a purchase finishing
            // under another screen leaves that screen open.
            if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == transform.name)
            {
                StackManager.instance.OnBackButtonPressed(true);
            }

        }
        else
        {
            StackManager.instance.ShowMessage("txt_note", "txt_inapp_fail");
        }
    }
    /// <summary>
    /// For paying users the numbered suffix picks the tier, e.g. "payingsalebundle3" gives Bundle
    /// and Paying_19_99, and an SKU matching no suffix keeps the earlier values. For non-paying
    /// users only coins versus bundle matters, and any SKU without "salecoins" counts as Bundle.
    /// </summary>
    void CheckInAppPurchaseStatus(string sku)
    {
        if (isPayingUser)
        {
            if (sku.Contains("salecoins"))
            {
                if (sku.Contains("payingsalecoins1"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Coins;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_4_99;
                }
                else if (sku.Contains("payingsalecoins2"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Coins;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_9_99;
                }
                else if (sku.Contains("payingsalecoins3"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Coins;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_19_99;
                }
                else if (sku.Contains("payingsalecoins4"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Coins;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_49_99;
                }

            }
            else
            {
                if (sku.Contains("payingsalebundle1"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Bundle;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_4_99;
                }
                else if (sku.Contains("payingsalebundle2"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Bundle;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_9_99;
                }
                else if (sku.Contains("payingsalebundle3"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Bundle;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_19_99;
                }
                else if (sku.Contains("payingsalebundle4"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Bundle;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_49_99;
                }
            }

        }
        else
        {
            if (sku.Contains("salecoins"))
            {
                purchaseType = DataBaseManager.PurchaseType.Coins;
                saleCondition = DataBaseManager.ThemeSaleConditions.Non_Paying;
            }
            else
            {
                purchaseType = DataBaseManager.PurchaseType.Bundle;
                saleCondition = DataBaseManager.ThemeSaleConditions.Non_Paying;
            }

        }
        DataBaseManager.instance.UpdateThemeSaleUserPlatform(saleCondition.ToString());
    }
}
