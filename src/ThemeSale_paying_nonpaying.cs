/*
 * Runs a theme-sale screen that offers a coin pack and a bundle. The offer depends on whether
 * Paying_NonPayingMangaer reports the user as paying. Awake picks a sale condition from the next
 * price tier and fills both containers from the returned SKU list. Each container's button holds
 * its SKU in a StoreSKU component, which the purchase coroutine reads. A completed purchase maps
 * the SKU back to a purchase type and sale condition through CheckInAppPurchaseStatus. OnDisable
 * then logs the visit and writes the condition and type through DataBaseManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Facebook.Unity;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class ThemeSale_paying_nonpaying : MonoBehaviour
{
    public Transform coinContainer;
    public Transform bundleContainer;
    /// <summary>
    /// Start time while open, elapsed rounded-up seconds after OnDisable; OnApplicationFocus shifts
    /// it forward by the time spent paused.
    /// </summary>
    private float spentTime;
    private float pauseStartTime;
    /// <summary>
    /// Sent as the screen name in the shop log and defaults to "Episode".
    /// </summary>
    [HideInInspector] public string lastScreen = "Episode";
    private string clickedInApp = string.Empty;
    bool isPayingUser;
    /// <summary>
    /// Chosen in Awake and overwritten by CheckInAppPurchaseStatus after a successful purchase;
    /// OnDisable stores its enum name.
    /// </summary>
    DataBaseManager.ThemeSaleConditions saleCondition = DataBaseManager.ThemeSaleConditions.Non_Paying;
    /// <summary>
    /// Stays at its default value unless a successful purchase sets it in CheckInAppPurchaseStatus.
    /// </summary>
    DataBaseManager.PurchaseType purchaseType;

    void Awake()
    {
        // The highest purchased price is requested before GetNextHighestSku, whose result fills
        // both containers below.
        Paying_NonPayingMangaer.instance.GetHighestPurchasedSkuPrice();
        List<SkuData> skuList = Paying_NonPayingMangaer.instance.GetNextHighestSku();

        //Payer
        if (Paying_NonPayingMangaer.instance.isPayingUser)
        {
            // The tier name replaces '.' with '_', so an amount of "9.99" gives "Paying_9_99".
            // That name is the PlayerPrefs key and is also parsed, ignoring case, into the enum.
            // Enum.Parse throws if no member has that name.
            if (PlayerPrefs.GetInt("Paying_" + Paying_NonPayingMangaer.instance.HighestNextAmount.Replace('.', '_'), 0) == 0)
            {
                // CheckThemeSaleConditionsTable is called only while the PlayerPrefs flag of that
                // name is 0; saleCondition is set the same way in both branches.
                DataBaseManager.instance.CheckThemeSaleConditionsTable("Paying_" + Paying_NonPayingMangaer.instance.HighestNextAmount.Replace('.', '_'));
                saleCondition = (DataBaseManager.ThemeSaleConditions)Enum.Parse(typeof(DataBaseManager.ThemeSaleConditions), "Paying_" + Paying_NonPayingMangaer.instance.HighestNextAmount.Replace('.', '_'), true);
            }
            else
            {
                saleCondition = (DataBaseManager.ThemeSaleConditions)Enum.Parse(typeof(DataBaseManager.ThemeSaleConditions), "Paying_" + Paying_NonPayingMangaer.instance.HighestNextAmount.Replace('.', '_'), true);
            }
        }
        else
        {
            //Non Paying
            if (PlayerPrefs.GetInt("Non_Paying", 0) == 0)
            {
                // Same pattern for non-paying users, with the fixed name "Non_Paying".
                DataBaseManager.instance.CheckThemeSaleConditionsTable("Non_Paying");
                saleCondition = DataBaseManager.ThemeSaleConditions.Non_Paying;
            }
            else
            {
                saleCondition = DataBaseManager.ThemeSaleConditions.Non_Paying;
            }
        }

        // A SKU containing "salecoins" fills the coin container and skips the bundle code; any
        // other SKU fills the bundle container. If several SKUs of one kind are listed, the last
        // one wins.
        foreach (SkuData skudata in skuList)
        {
            //Coins
            if (skudata.sku.Contains("salecoins"))
            {
                // rewardtext must be an integer string, or int.Parse throws; "##,#" with the
                // invariant culture turns 12500 into "12,500".
                coinContainer.Find("txt-coinVal").GetComponent<Text>().text = int.Parse(skudata.rewardtext).ToString("##,#", CultureInfo.InvariantCulture);
                coinContainer.Find("img-saleBanner/txt-offValue").GetComponent<Text>().text = skudata.discount + "%";
                coinContainer.Find("btn-Payingoffer/Text").GetComponent<Text>().text = skudata.price;
                coinContainer.Find("btn-Payingoffer").GetComponent<StoreSKU>().sku = skudata.sku;
                // Only an isconsumable of 1 counts as consumable.
                coinContainer.Find("btn-Payingoffer").GetComponent<StoreSKU>().isConsumable = skudata.isconsumable == 1 ? true : false;
                continue;
            }

            //Bundle
            bundleContainer.Find("txt-coinVal").GetComponent<Text>().text = int.Parse(skudata.rewardtext).ToString("##,#", CultureInfo.InvariantCulture);
            bundleContainer.Find("img-saleBanner/txt-offValue").GetComponent<Text>().text = skudata.discount + "%";
            bundleContainer.Find("btn-Bundleoffer/Text").GetComponent<Text>().text = skudata.price;
            bundleContainer.Find("btn-Bundleoffer").GetComponent<StoreSKU>().sku = skudata.sku;
            bundleContainer.Find("btn-Bundleoffer").GetComponent<StoreSKU>().isConsumable = skudata.isconsumable == 1 ? true : false;
            List<PurchaseRewards> rewards = skudata.purchaserewardsdata;
            // Each reward writes its value into the child named after its rewardtype; rewards with
            // no matching child are skipped.
            for (int i = 0; i < rewards.Count; i++)
            {
                string name = rewards[i].rewardtype;
                if (bundleContainer.Find(name) != null)
                {
                    bundleContainer.Find(name + "/txt-count").GetComponent<Text>().text = rewards[i].rewardvalue.ToString();
                }
            }
        }
    }

    void OnEnable()
    {
        InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
        // Cached on each enable; used for the log label in OnDisable and for the SKU mapping after
        // a purchase.
        isPayingUser = Paying_NonPayingMangaer.instance.isPayingUser;
        //Increment the shop open count in User profile
        UserProfile.instance.UpdateShopOpenCount();
        spentTime = Time.realtimeSinceStartup;
    }
    void OnDisable()
    {
        InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
        spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);
        // A negative elapsed time is replaced by a random whole number from 3 to 6, since the int
        // Range excludes its upper bound.
        if (spentTime < 0)
            spentTime = UnityEngine.Random.Range(3, 7);
        if (Constants.AWSSync)
        {
            //NonPayingPack is for diffrenciating the Paying user Non paying user 
            DataBaseManager.instance.InsertUserShopDetails(lastScreen, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), isPayingUser ? "ThemeSale Paying" : "ThemeSale NonPaying");
            //reset shop Count
            if (clickedInApp.Length > 1)
                UserProfile.instance.ResetShopCountOnPurchase();
        }

        //Update Data base
        DataBaseManager.instance.UpdateThemeSaleConditionalUsersData(saleCondition.ToString(), purchaseType, false, false);
    }

    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            spentTime += Mathf.Ceil(Time.realtimeSinceStartup) - pauseStartTime;
        }
        else
        {
            pauseStartTime = Mathf.Ceil(Time.realtimeSinceStartup);
        }
    }

    public void OnBuyButtonPressed(Transform clicked)
    {
        InputController.instance.DisableInput();
        GameUIController.instance.OnButtonTap(clicked, GameUIController.ButtonTypes.green_button_type_2);
        // Starting the coroutine by name passes the clicked button as its argument; the rename
        // rule for Invoke applies here too.
        StartCoroutine("OnPurchase", clicked);
    }
    IEnumerator OnPurchase(Transform btn)
    {
        // The 0.4 s wait lets the tap effect play before the connectivity check.
        yield return new WaitForSeconds(0.4f);
        if (!UserProfile.instance.isInternetAvailable())
        {
            InputController.instance.EnableInput();
            StackManager.instance.ShowMessage("txt_error", "msg_internet");
        }
        else
        {
            FrequencyManager.instance.isInviteDialog = false;
            // Buys the SKU that Awake stored in the clicked button's StoreSKU.
            InAppDataManager.instance.PurchaseProduct(btn.GetComponent<StoreSKU>().sku);
        }
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton.transform, GameUIController.ButtonTypes.close_button);
            Invoke("OnClose", 0.5f);
        }
    }
    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }
    void OnPurchaseCompletedEvent(string ProductId, bool didSucceded)
    {
        InputController.instance.EnableInput();
        if (didSucceded)
        {
            if (ProductId != string.Empty)
            {
                SkuData currentskudata = InAppDataManager.instance.GetSkuDataForKey(ProductId);
                // Details and clickedInApp need the SKU data to be found; PurchaseStatus and the
                // SKU mapping run whenever ProductId is not empty.
                if (currentskudata != null)
                    UserProfile.instance.CreatePurchaseDetailsNode(ProductId, currentskudata.price, UserProfile.CurrencyBalance);
                PlayerPrefs.SetInt("PurchaseStatus", 1);
                if (currentskudata != null)
                {
                    clickedInApp = currentskudata.inappdescription;
                }

                //Check which Pack
                CheckInAppPurchaseStatus(ProductId);
            }
            int Count = 0;
            // Example: a stored 0 for the current theme becomes 1.
            Count = PlayerPrefs.GetInt("ThemeSpecialSale_" + UserProfile.CurrentTheme, 0);
            Count += 1;
            PlayerPrefs.SetInt("ThemeSpecialSale_" + UserProfile.CurrentTheme, Count);
            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.SetStatusForSaleButton();
            }

            // During gameplay the power counts are refreshed right away; otherwise an active
            // object named "BoostScreen" reloads its power data. HasPurchasedPowerBundle is set
            // only in these two cases.
            if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
            {
                UserProfile.instance.HasPurchasedPowerBundle = true;
                GamePlayUI.instance.SetPowerCounts();
            }
            else
            {
                GameObject boostScreen = GameObject.Find("BoostScreen");
                if (boostScreen != null && boostScreen.activeInHierarchy)
                {
                    UserProfile.instance.HasPurchasedPowerBundle = true;
                    boostScreen.GetComponent<BoostScreen>().GetPowerData();
                }
            }

            // Goes back only when the top screen's name matches this object, so another screen on
            // top is left alone.
            if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == transform.name)
                StackManager.instance.OnBackButtonPressed(true);
        }
        else
        {
            StackManager.instance.OnBackButtonPressed(true);
            StackManager.instance.ShowMessage("txt_note", "txt_inapp_fail");
        }
    }

    /// <summary>
    /// Maps a purchased SKU to a purchase type and sale condition. For paying users the digit after
    /// "payingsalecoins" or "payingsalebundle" picks the tier: "...payingsalebundle3" gives Bundle
    /// and Paying_19_99. A paying-user SKU that matches no pattern leaves both fields unchanged.
    /// Non-paying users always get Non_Paying, with Coins when the SKU contains "salecoins" and
    /// Bundle otherwise.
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
                else if (sku.Contains("payingsalecoins5"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Coins;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_79_99;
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
                else if (sku.Contains("payingsalebundle5"))
                {
                    purchaseType = DataBaseManager.PurchaseType.Bundle;
                    saleCondition = DataBaseManager.ThemeSaleConditions.Paying_79_99;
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
    }
}
