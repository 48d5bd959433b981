/*
 * Runs a popup that sells one fixed bundle of a single booster power for coins. Start uses
 * Power_Id to pick the price and reveal the matching content child. A buy tap calls OnBuy. If the
 * balance covers the price, OnBuy adds PowerCountToAdd units, deducts the coins, logs analytics
 * and refreshes any open boost panels; otherwise it replaces this popup with the shop. While
 * enabled, the popup pauses gameplay after a short delay and listens for
 * DataBaseManager.OnUserGoldDetailFetched. CheckGoldOnServer, OnUserGoldReceived and
 * StartThresholdTimer form a server balance check with a timeout that ends either by invoking
 * OnBuy or by showing a network error.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class PowerPurchase : MonoBehaviour
{
    /// <summary>
    /// Parent searched by child name, "Content_01" to "Content_10"; Start activates only the child
    /// matching Power_Id, so each used name must exist under it.
    /// </summary>
    public Transform PowerContainer;
    /// <summary>
    /// Price label, written once in Start when Power_Id is nonzero.
    /// </summary>
    public Text CoinTex;
    /// <summary>
    /// Selects the power sold; 0 skips all of Start's setup, leaving the default price and no
    /// content child shown.
    /// </summary>
    public int Power_Id = 0;
    /// <summary>
    /// Default 50 stays in effect for any Power_Id outside 1 to 10, though the label is still
    /// written for such ids.
    /// </summary>
    private int coinsToPurcahse = 50;
    /// <summary>
    /// Units added per purchase; fixed in this popup, unlike the tiered gameplay popup.
    /// </summary>
    private int PowerCountToAdd = 3;

    void OnEnable()
    {
        // Paired with the removal in OnDisable so the handler never fires for a disabled or
        // destroyed popup.
        DataBaseManager.OnUserGoldDetailFetched += OnUserGoldReceived;
        // Invoke finds the method by its string name, so renaming DisableGamePlayTouch stops the
        // 0.25 s delayed pause without any compile error.
        Invoke("DisableGamePlayTouch", 0.25f);
    }
    void DisableGamePlayTouch()
    {
        // Unity's object-to-bool test is false for a missing or destroyed instance, so outside
        // gameplay the pause is simply skipped.
        if (GamePlayUI.instance)
        {
            GamePlayUI.instance.isGamePaused = true;
        }
    }

    void Start()
    {
        if (Power_Id != 0)
        {
            // Each case sets a price and reveals one child; for example Power_Id 3 gives 50 coins
            // and shows "Content_03".
            switch (Power_Id)
            {
                case 1:
                    coinsToPurcahse = 42;
                    PowerContainer.Find("Content_01").gameObject.SetActive(true);

                    break;
                case 2:
                    coinsToPurcahse = 30;
                    PowerContainer.Find("Content_02").gameObject.SetActive(true);
                    break;
                case 3:
                    coinsToPurcahse = 50;
                    PowerContainer.Find("Content_03").gameObject.SetActive(true);
                    break;
                case 4:
                    coinsToPurcahse = 44;
                    PowerContainer.Find("Content_04").gameObject.SetActive(true);
                    break;
                case 5:
                    coinsToPurcahse = 44;
                    PowerContainer.Find("Content_05").gameObject.SetActive(true);
                    break;
                case 6:
                    coinsToPurcahse = 36;
                    PowerContainer.Find("Content_06").gameObject.SetActive(true);
                    break;
                case 7:
                    coinsToPurcahse = 35;
                    PowerContainer.Find("Content_07").gameObject.SetActive(true);
                    break;
                case 8:
                    coinsToPurcahse = 25;
                    PowerContainer.Find("Content_08").gameObject.SetActive(true);
                    break;
                case 9:
                    coinsToPurcahse = 30;
                    PowerContainer.Find("Content_09").gameObject.SetActive(true);
                    break;
                case 10:
                    coinsToPurcahse = 30;
                    PowerContainer.Find("Content_10").gameObject.SetActive(true);
                    break;
            }
            // Concatenating with an empty string turns the int into its decimal text, so 42
            // becomes "42".
            CoinTex.text = coinsToPurcahse + "";
        }

    }

    /// <summary>
    /// Taps are ignored while InputController.canInput is false; otherwise the purchase is checked
    /// against the locally cached balance, not through CheckGoldOnServer.
    /// </summary>
    public void OnBuyButtonClick(Button clickedButton)
    {
        if (InputController.canInput)
        {

            OnBuy();
        }
    }

    /// <summary>
    /// With Constants.AWSSync on, this arms a timeout of UserProfile.DefaultThresoldTime. It then
    /// requests the full profile if no sync has happened yet, or only the gold otherwise; the reply
    /// reaches OnUserGoldReceived through the event. Without sync, it proceeds straight to the buy
    /// only when allowToUseGoldDirectly is set; otherwise nothing happens.
    /// </summary>
    void CheckGoldOnServer()
    {
        if (Constants.AWSSync)
        {
            // Cancelling first keeps a single pending timeout if the check is repeated.
            CancelInvoke("StartThresholdTimer");
            Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime);
            DataBaseManager.instance.EnableCommonSync(false);
            if (!DataBaseManager.instance.isSyncBefore)
            {
                DataBaseManager.instance.GetUserProfileData(UserProfile.uniqueId);
            }
            else
            {
                DataBaseManager.instance.GetUserGold();
            }
        }
        else if (UserProfile.allowToUseGoldDirectly)
        {
            OnUserGoldReceived(true);
        }
    }
    /// <summary>
    /// isReceived is not examined, so any fetch reply cancels the timeout and schedules OnBuy,
    /// which re-reads CurrencyBalance itself.
    /// </summary>
    void OnUserGoldReceived(bool isReceived)
    {
        DataBaseManager.instance.DisableCommonSync(false);
        CancelInvoke("StartThresholdTimer");
        Invoke("OnBuy", 0f);
    }
    /// <summary>
    /// Reached only when no gold reply arrived in time; it leaves sync mode and shows the internet
    /// error without buying anything.
    /// </summary>
    void StartThresholdTimer()
    {
       
        DataBaseManager.instance.DisableCommonSync(false);
        StackManager.instance.ShowMessage("txt_error", "msg_internet", false);
    }

    /// <summary>
    /// Compares the cached CurrencyBalance with the price; for example a balance of 40 against a
    /// price of 42 takes the shop branch.
    /// </summary>
    void OnBuy()
    {
        if (UserProfile.CurrencyBalance >= coinsToPurcahse)
        {
            // Input is held off for 0.5 s, which is longer than the 0.3 s before OnClose runs.
            InputController.instance.DisableInputForDelay(0.5f);
            Invoke("OnClose", 0.3f);
            // Only powers 7 to 10 log purchase events. Each sends three events: level, power name,
            // and a payer flag in which an in-app count of 0 or 1 counts as non-paying.
            if (Power_Id == 7)
            {
                FlurryController.instance.LogFlurryEvent("DOT_Boost_Power_Purchase", "Level_Number", UserProfile.CurrentLevel.ToString(), FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_Boost_Power_Purchase", "Power_Name", "Rainbow Ice Cream", FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_Boost_Power_Purchase", "User_Type", UserProfile.GetTotalInAppCount() <= 1 ? "NonPaying" : "Paying", FlurryController.AnalyticsPlatforms.Flurry);
            }
            else if (Power_Id == 8)
            {
                FlurryController.instance.LogFlurryEvent("DOT_Boost_Power_Purchase", "Level_Number", UserProfile.CurrentLevel.ToString(), FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_Boost_Power_Purchase", "Power_Name", "Freeze Blast", FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_Boost_Power_Purchase", "User_Type", UserProfile.GetTotalInAppCount() <= 1 ? "NonPaying" : "Paying", FlurryController.AnalyticsPlatforms.Flurry);
            }
            else if (Power_Id == 9)
            {
                FlurryController.instance.LogFlurryEvent("DOT_Boost_Power_Purchase", "Level_Number", UserProfile.CurrentLevel.ToString(), FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_Boost_Power_Purchase", "Power_Name", "Rocket Pop", FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_Boost_Power_Purchase", "User_Type", UserProfile.GetTotalInAppCount() <= 1 ? "NonPaying" : "Paying", FlurryController.AnalyticsPlatforms.Flurry);
            }
            else if (Power_Id == 10)
            {
                FlurryController.instance.LogFlurryEvent("DOT_Boost_Power_Purchase", "Level_Number", UserProfile.CurrentLevel.ToString(), FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_Boost_Power_Purchase", "Power_Name", "Striped Ice Float", FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_Boost_Power_Purchase", "User_Type", UserProfile.GetTotalInAppCount() <= 1 ? "NonPaying" : "Paying", FlurryController.AnalyticsPlatforms.Flurry);
            }

            // Adds 3 to the stored count, so 2 owned becomes 5. The in-game label refreshes only
            // during active gameplay, and both happen before the coins are deducted.
            UserProfile.instance.SetPowerCount(Power_Id, UserProfile.instance.GetPowerCount(Power_Id) + PowerCountToAdd, false);
            if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
            {
                GamePlayUI.instance.setGamePowerTextCount(Power_Id);
            }
            // Deducts the same price that passed the balance check, then records it as coins spent
            // and as an analytics resource sink.
            UserProfile.DeductCurrency(coinsToPurcahse, false);


            UserProfile.instance.UpdateLevelField(UserProfile.UpdatedLevelDataField.TotalCoinsSpend, coinsToPurcahse);

            GameAnalyticsController.instance.UserResourceDetails(GameAnalyticsSDK.GAResourceFlowType.Sink, coinsToPurcahse, GameAnalyticsSDK.GAResourceType.Free, GameAnalyticsSDK.GAResourceId.PowerPurchaseBoost);

            //Update the value of power in the scene if it is open
            GameObject boosterScreen = GameObject.Find("BoostScreen");
            // GameObject.Find only returns active objects, so only an open boost panel reloads its
            // counts to show the new total.
            if (boosterScreen != null)
            {
                boosterScreen.GetComponent<BoostScreen>().GetPowerData();
            }

            //Update the value of power in the scene if it is open
            GameObject levelTournament_10Boost = GameObject.Find("LevelTournament_10_Boost");
            // The 10-slot tournament boost panel is refreshed the same way, if it is open.
            if (levelTournament_10Boost != null)
            {
                levelTournament_10Boost.GetComponent<LevelTournament_Boost>().GetPowerData();
            }

            //Update the value of power in the scene if it is open
            GameObject levelTournament_5Boost = GameObject.Find("LevelTournament_5_Boost");
            // The same applies to the 5-slot tournament boost panel.
            if (levelTournament_5Boost != null)
            {
                levelTournament_5Boost.GetComponent<LevelTournament_Boost>().GetPowerData();
            }         
        }
        else
        {
            // With too few coins, this popup is popped and the shop opens tagged with the power,
            // such as "powerPurchase3". Destroying the object then runs OnDisable, which unpauses
            // and unsubscribes.
            StackManager.instance.PopScreeen();
            StackManager.instance.OpenShopScreen("powerPurchase" + Power_Id);
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Plays the close button tap and delays OnClose by 0.5 s, the same span as the input lock.
    /// </summary>
    public void OnCloseClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {

            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
            Invoke("OnClose", 0.5f);
        }
    }

    /// <summary>
    /// Shared end point for both a successful buy and a close tap; it hands back-navigation to
    /// StackManager.
    /// </summary>
    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// Unpausing and restarting hints happen only when a gameplay UI exists, with MatchIndicator
    /// checked separately. The event removal always runs.
    /// </summary>
    void OnDisable()
    {
        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.isGamePaused = false;
            if (MatchIndicator.instance != null)
                MatchIndicator.instance.StartHint();
        }
        DataBaseManager.OnUserGoldDetailFetched -= OnUserGoldReceived;
    }
}
