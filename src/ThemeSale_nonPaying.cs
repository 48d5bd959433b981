/*
 * Runs the fixed non-paying theme sale screen: on enable it fills a hard-coded coin count, price,
 * discount and SKU, subscribes to purchase events and records the open time. The buy button waits
 * half a second, checks connectivity and buys the fixed SKU; the purchase event counts the
 * per-theme sale and closes the screen. On disable the time on screen, minus time the app lost
 * focus, is sent as shop analytics.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class ThemeSale_nonPaying : MonoBehaviour
{

    public Button btnBuy;
    public Text txt_coins;
    public Text txt_offer;
    public Text txt_offertime;
    public Text txt_timer;
    float spentTime;
    float pauseStartTime;
    string sku = string.Empty;
    string screenNameForDB = string.Empty;
    string price = string.Empty;
    string offervalue = string.Empty;
    string clickedInApp = string.Empty;
    [HideInInspector]
    public string lastScreen = string.Empty;



    void OnEnable()
    {

        InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;

        UserProfile.instance.UpdateShopOpenCount();
        // The screen named "ThemeSale_nonPaying_2" keeps its authored template instead of the
        // localized one; both then get "###" replaced by 80.
        if (this.name != "ThemeSale_nonPaying_2")
        {
            LocalizationExtention.setTextWithID(txt_coins, "txt_coins_TB");
        }
        txt_coins.text = txt_coins.text.Replace("###", "80");
        btnBuy.transform.Find("Text").GetComponent<Text>().text = "$ 1.99";
        txt_offer.text = "60%";
        sku = "com.icecream.match.3.puzzle.specialthemenonpaying";

        spentTime = Time.realtimeSinceStartup;
    }

    void Start()
    {

        // Reads lastScreen once; any value other than "Rescue" is reported as "Episode".
        if (lastScreen == "Rescue")
        {
            screenNameForDB = lastScreen;
        }
        else
        {
            screenNameForDB = "Episode";
        }
    }

    void OnDisable()
    {
        InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;

        spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);

        if (Constants.AWSSync)
        {
            DataBaseManager.instance.InsertUserShopDetails(screenNameForDB, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), "ThemeSale NonPaying");
            if (clickedInApp.Length > 1)
            {
                UserProfile.instance.ResetShopCountOnPurchase();
            }
        }
    }
    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            // Adding the time away to the stored start timestamp shifts it later, so away time
            // drops out: start 100, focus lost at 150.2 (stored 151), regained at 170.4 gives 100
            // + (171 - 151) = 120, and closing at 200 reports 80 seconds.
            spentTime = spentTime + (Mathf.Ceil(Time.realtimeSinceStartup) - pauseStartTime);
        }
        else
        {
            pauseStartTime = Mathf.Ceil(Time.realtimeSinceStartup);
        }
    }

    public void OnBuyButtonPressed(Transform clicked)
    {
        InputController.instance.DisableInput();
        GameUIController.instance.OnButtonTap(clicked.transform, GameUIController.ButtonTypes.green_button_type_2, true);
        // OnPurchase is invoked by name after 0.5 s so the tap animation plays first.
        Invoke("OnPurchase", 0.5f);
    }
    void OnPurchase()
    {

        if (!UserProfile.instance.isInternetAvailable())
        {

            InputController.instance.EnableInput();
            StackManager.instance.ShowMessage("txt_error", "msg_internet");
            return;
        }
        OrientationDetector.instance.DebugLogError("Inside THeme sale nonpaying com.icecream.match.3.puzzle.specialthemenonpaying");
        // The product ID is fixed and matches the sku field set in OnEnable.
        InAppDataManager.instance.PurchaseProduct("com.icecream.match.3.puzzle.specialthemenonpaying");

    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton.transform, GameUIController.ButtonTypes.close_button, true);
            // OnClose is invoked by name after the same 0.5 s as the input lock.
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
        OrientationDetector.instance.DebugLogError("Inside THeme sale Purchase Completed " + didSucceded + "  productid " + ProductId);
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
            }

            int count = 0;
            count = PlayerPrefs.GetInt("ThemeSpecialSale_" + UserProfile.CurrentTheme + "", 0);
            count++;
            PlayerPrefs.SetInt("ThemeSpecialSale_" + UserProfile.CurrentTheme + "", count);

            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.SetStatusForSaleButton();
            }

            // Clearing "Rescue" here leaves screenNameForDB unchanged, since Start already set it.
            if (lastScreen == "Rescue")
            {
                lastScreen = string.Empty;
            }


            if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == transform.name)
            {
                StackManager.instance.OnBackButtonPressed(true);
            }

        }
        else
        {
            // On failure this screen pops first and the failure message is shown after, whereas
            // success pops only when this screen is on top.
            StackManager.instance.OnBackButtonPressed(true);
            StackManager.instance.ShowMessage("txt_note", "txt_inapp_fail");
        }
    }
}
