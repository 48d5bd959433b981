/*
 * Runs a theme-sale shop screen that sells two fixed products. While the screen is enabled it
 * listens for purchase completion and times how long it stays open. When it is disabled it logs
 * the visit through DataBaseManager, but only if Constants.AWSSync is set. Each buy button
 * disables input, plays the tap effect and, 0.5 s later, checks for internet before starting the
 * purchase. A completed purchase re-enables input and records the purchase. It then raises a
 * per-theme PlayerPrefs counter and goes back only if this screen is on top of the stack.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class ThemeSale_paying : MonoBehaviour
{
    /// <summary>
    /// Holds realtimeSinceStartup from OnEnable while the screen is open; OnDisable replaces it
    /// with the elapsed seconds, rounded up.
    /// </summary>
    private float spentTime;
    /// <summary>
    /// Rounded-up time at which the app lost focus; OnApplicationFocus reads it back when focus
    /// returns.
    /// </summary>
    private float pauseStartTime;

    public Button btnBuy;
    private string sku = string.Empty;
    private string price = string.Empty;
    private string offervalue = string.Empty;
    [HideInInspector] public string lastScreen = string.Empty;

    /// <summary>
    /// Stays empty unless a successful purchase stores the product's description; OnDisable resets
    /// the shop count only when this holds more than one character.
    /// </summary>
    private string clickedInApp = string.Empty;

    /// <summary>
    /// Set once in Start: "Rescue" when lastScreen is "Rescue", otherwise "Episode".
    /// </summary>
    private string screenNameForDB = string.Empty;

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so a hidden screen does not react to purchases.
        InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
        //Increment the shop open count in User profile
        UserProfile.instance.UpdateShopOpenCount();
        spentTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Start runs only once, so lastScreen must be set before the first frame; later changes to
    /// lastScreen do not reach screenNameForDB.
    /// </summary>
    void Start()
    {
        if (lastScreen == "Rescue")
            screenNameForDB = lastScreen;
        else
            screenNameForDB = "Episode";
    }
    void OnDisable()
    {
        InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
        // Example: enabled at 100.2 and disabled at 130.7 gives Ceil(30.5) = 31 seconds.
        spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);
        if (Constants.AWSSync)
        {
            //NonPayingPack is for diffrenciating the Paying user Non paying user 
            DataBaseManager.instance.InsertUserShopDetails(screenNameForDB, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), "ThemeSale Paying");
            //reset shop Count
            if (clickedInApp.Length > 1)
                UserProfile.instance.ResetShopCountOnPurchase();
        }
    }

    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            // Adding the pause length moves the stored start time forward, so the pause is left
            // out. Example: start 100, pause at 110, resume at 140 gives 130; disabling at 150
            // logs 20.
            spentTime += Mathf.Ceil(Time.realtimeSinceStartup) - pauseStartTime;
        }
        else
        {
            pauseStartTime = Mathf.Ceil(Time.realtimeSinceStartup);
        }
    }

    #region Pacing PackUi Controll Functions
    public void OnPayingOfferClicked(Transform Clicked)
    {
        // Input stays disabled until the no-internet branch below or OnPurchaseCompletedEvent
        // enables it again.
        InputController.instance.DisableInput();
        GameUIController.instance.OnButtonTap(Clicked.transform, GameUIController.ButtonTypes.green_button_type_2);
        // The 0.5 s delay lets the tap effect play first; Invoke finds the method by name, so a
        // rename must update the string.
        Invoke("PayingOfferClick", 0.5f);
    }
    public void OnBundleOfferClicked(Transform Clicked)
    {
        InputController.instance.DisableInput();
        GameUIController.instance.OnButtonTap(Clicked.transform, GameUIController.ButtonTypes.green_button_type_2);
        Invoke("BundleOfferClick", 0.5f);
    }
    void PayingOfferClick()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            InputController.instance.EnableInput();
            StackManager.instance.ShowMessage("txt_error", "msg_internet");
        }
        else
            InAppDataManager.instance.PurchaseProduct("com.icecream.match.3.puzzle.specialthemepaying");
    }
    void BundleOfferClick()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            InputController.instance.EnableInput();
            StackManager.instance.ShowMessage("txt_error", "msg_internet");
        }
        else
            InAppDataManager.instance.PurchaseProduct("com.icecream.match.3.puzzle.specialthemebundle");
    }

    #endregion
    #region InAppPurchase

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        // Presses made while input is disabled are ignored, so repeated taps cannot queue several
        // closes.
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
        // Input is re-enabled on both success and failure, matching the DisableInput made by the
        // buy handlers.
        InputController.instance.EnableInput();
        if (didSucceded)
        {
            if (ProductId != string.Empty)
            {
                SkuData currentskudata = InAppDataManager.instance.GetSkuDataForKey(ProductId);
                // Purchase details and clickedInApp are recorded only when the SKU data is found;
                // PurchaseStatus is set either way.
                if (currentskudata != null)
                    UserProfile.instance.CreatePurchaseDetailsNode(ProductId, currentskudata.price, UserProfile.CurrencyBalance);
                PlayerPrefs.SetInt("PurchaseStatus", 1);
                if (currentskudata != null)
                {
                    clickedInApp = currentskudata.inappdescription;
                }
            }
            int Count = 0;
            // Counts successful purchases per current theme. Example: a stored 2 becomes 3; a
            // missing key starts at 0 and becomes 1.
            Count = PlayerPrefs.GetInt("ThemeSpecialSale_" + UserProfile.CurrentTheme, 0);
            Count += 1;
            PlayerPrefs.SetInt("ThemeSpecialSale_" + UserProfile.CurrentTheme, Count);

            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.SetStatusForSaleButton();
            }
            bool usedRescue = false;
            if (lastScreen == "Rescue")
            {
                usedRescue = true;
                lastScreen = string.Empty;
            }

            // Compares the top screen by name, so the screen is closed only when it is still the
            // one on top.
            if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == transform.name)
                StackManager.instance.OnBackButtonPressed(true);
        }
        else
        {
            // On failure the screen goes back first, and the failure note is shown after that.
            StackManager.instance.OnBackButtonPressed(true);
            StackManager.instance.ShowMessage("txt_note", "txt_inapp_fail");
        }
    }
    #endregion
}
