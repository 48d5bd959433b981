/*
 * Runs the in-game purchase popup, which offers several bundle tiers of one power, each with its
 * own price and unit count. Start finds the gameplayPowers entry for Power_Id in the
 * inspector-filled powerData list. It fills each "layer-N" child with the power image, offer
 * badge, count and price, and sets title and description keys for powers 1, 2, 4 and 6. A buy tap
 * reads N from the button's parent name, loads that tier's price and count, and calls OnBuy, which
 * either grants the tier or swaps this popup for the shop. Pausing, the gold check, the timeout
 * and cleanup follow PowerPurchase, except that ShouldEnableHint stops OnDisable from unpausing
 * once the shop has been opened.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using System.Collections.Generic;
using System;

public class PowerPurchase_Gameplay: MonoBehaviour
{
    /// <summary>
    /// Holds children named "layer-&lt;LevelId&gt;". SetPowersData fills them, and their buy
    /// buttons carry the tier id in the parent name.
    /// </summary>
    public Transform PowerContainer;
    public Text CoinTex;
    public int Power_Id;

    /// <summary>
    /// Entries are keyed by PowerId, and lookups take the first matching entry.
    /// </summary>
    [SerializeField]
    public List<gameplayPowers> powerData;

    public Text Title;
    public Text Description;
    /// <summary>
    /// Both defaults are overwritten from the tapped tier in OnBuyButtonClick before OnBuy reads
    /// them.
    /// </summary>
    private int coinsToPurcahse = 50;
    private int PowerCountToAdd = 3;
    /// <summary>
    /// Tier id of the most recently tapped buy button; it is also logged as Purchase_Offer_Count.
    /// </summary>
    private int LayerId = 1;
    /// <summary>
    /// Cleared only when falling through to the shop, so OnDisable then leaves gameplay paused and
    /// hints off.
    /// </summary>
    private bool ShouldEnableHint = true; 

    /// <summary>
    /// Tiers of the selected power, replaced in SetPowersData. Starting with an empty list means a
    /// lookup before Start finds nothing instead of hitting a null list.
    /// </summary>
    List<gameplayPowerDetails> powerdetails = new List<gameplayPowerDetails>();

    void OnEnable()
    {
        DataBaseManager.OnUserGoldDetailFetched += OnUserGoldReceived;
        Invoke("DisableGamePlayTouch", 0.25f);
    }
    /// <summary>
    /// SetPowersData has to run before any buy tap, because OnBuyButtonClick searches powerdetails.
    /// Powers other than 1, 2, 4 and 6 keep the title and description authored in the prefab.
    /// </summary>
    void Start()
    {
        SetPowersData();

        if (Power_Id == 2)
        {
            Title.setTextWithID("txt_pwrPurchseTitle1");
            Description.setTextWithID("txt_pwrPurchse1");
        }
        else if (Power_Id == 1)
        {
            Title.setTextWithID("txt_pwrPurchseTitle3");
            Description.setTextWithID("txt_pwrPurchse3");
        }
        else if (Power_Id == 4)
        {
            Title.setTextWithID("txt_pwrPurchseTitle4");
            Description.setTextWithID("txt_pwrPurchse4");
        }
        else if (Power_Id == 6)
        {
            Title.setTextWithID("txt_pwrPurchseTitle7");
            Description.setTextWithID("txt_pwrPurchse7");
        }
    }

    private void SetPowersData()
    {
        // List.Find returns null when no entry has this PowerId, and reading powerDetails would
        // then throw, so powerData needs an entry for every Power_Id used. The null check covers
        // only a missing tier list.
        powerdetails = powerData.Find(o => o.PowerId == Power_Id).powerDetails;
        if (powerdetails != null)
        {
            for (int i = 0; i < powerdetails.Count; i++)
            {
                // LevelId 2 maps to child "layer-2"; tiers without a matching child are skipped,
                // and children without a tier keep their authored content.
                Transform layer = PowerContainer.Find("layer-" + powerdetails[i].LevelId);
                if (layer != null)
                {
                    // Every tier of a power shows the same sprite, taken from the matching entry.
                    layer.Find("img-power").GetComponent<Image>().sprite = powerData.Find(o => o.PowerId == Power_Id).ImgPower;
                    // A positive OfferValue fills "###" in the localized "txt_offerSave" text;
                    // zero or less hides the whole badge.
                    if (powerdetails[i].OfferValue > 0)
                    {
                        layer.Find("img-offer/txt_offer").GetComponent<Text>().setFormattedTextWithID("txt_offerSave", new TextFormation("###", powerdetails[i].OfferValue.ToString()));
                    }
                    else
                    {
                        layer.Find("img-offer").gameObject.SetActive(false);
                    }
                    // The count and price labels show the tier's raw numbers, which are the same
                    // values a buy tap later uses.
                    layer.Find("power_count").GetComponent<Text>().text = powerdetails[i].PowerCount.ToString();
                    layer.Find("btn-buy/coin_count").GetComponent<Text>().text = powerdetails[i].CoinValue.ToString();
                }

            }
        }
    }

    void DisableGamePlayTouch()
    {
        if (GamePlayUI.instance)
        {
            GamePlayUI.instance.isGamePaused = true;
        }
    }

    public void OnBuyButtonClick(Button clickedButton)
    {
        if (InputController.canInput)
        {
            // A parent named "layer-3" splits on '-' into "layer" and "3", giving LayerId 3. A
            // name with no '-' or a non-numeric suffix makes this line throw.
            LayerId = int.Parse(clickedButton.transform.parent.name.Split('-')[1]);
            // Each tapped layer must match a tier LevelId, or Find returns null and reading
            // CoinValue throws.
            coinsToPurcahse = powerdetails.Find(o => o.LevelId == LayerId).CoinValue;
            PowerCountToAdd = powerdetails.Find(o => o.LevelId == LayerId).PowerCount;
            OnBuy();
        }
    }

    /// <summary>
    /// Same flow as PowerPurchase: a timeout plus a profile or gold fetch when syncing, or a direct
    /// buy when direct gold use is allowed.
    /// </summary>
    void CheckGoldOnServer()
    {
        if (Constants.AWSSync)
        {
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
    /// Any reply cancels the timeout and defers OnBuy, which checks the balance against the tapped
    /// tier's price.
    /// </summary>
    void OnUserGoldReceived(bool isReceived)
    {
        DataBaseManager.instance.DisableCommonSync(false);
        CancelInvoke("StartThresholdTimer");
        Invoke("OnBuy", 0f);
    }
    /// <summary>
    /// Runs only if the gold reply missed the threshold; it ends sync mode and shows the internet
    /// error.
    /// </summary>
    void StartThresholdTimer()
    {
        DataBaseManager.instance.DisableCommonSync(false);
        StackManager.instance.ShowMessage("txt_error", "msg_internet", false);
    }

    /// <summary>
    /// Uses the price of the last tapped tier; for example a CoinValue of 60 against a balance of
    /// 55 opens the shop.
    /// </summary>
    void OnBuy()
    {
        if (UserProfile.CurrencyBalance >= coinsToPurcahse)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            Invoke("OnClose", 0.3f);
            // Powers 1, 2, 4 and 6 each log four events, including the tier id, so the chosen
            // offer is recorded.
            if (Power_Id == 1)
            {
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "Level_Number", UserProfile.CurrentLevel.ToString(), FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "Power_Name", "Sugar Surge", FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "Purchase_Offer_Count", LayerId.ToString(), FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "User_Type", UserProfile.GetTotalInAppCount() <= 1 ? "NonPaying" : "Paying", FlurryController.AnalyticsPlatforms.Flurry);
            }
            else if (Power_Id == 2)
            {
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "Level_Number", UserProfile.CurrentLevel.ToString(), FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "Power_Name", "Scoop Power", FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "Purchase_Offer_Count", LayerId.ToString(), FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "User_Type", UserProfile.GetTotalInAppCount() <= 1 ? "NonPaying" : "Paying", FlurryController.AnalyticsPlatforms.Flurry);
            }
            else if (Power_Id == 4)
            {
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "Level_Number", UserProfile.CurrentLevel.ToString(), FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "Power_Name", "Glacier Maker", FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "Purchase_Offer_Count", LayerId.ToString(), FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "User_Type", UserProfile.GetTotalInAppCount() <= 1 ? "NonPaying" : "Paying", FlurryController.AnalyticsPlatforms.Flurry);
            }
            else if (Power_Id == 6)
            {
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "Level_Number", UserProfile.CurrentLevel.ToString(), FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "Power_Name", "Plus Ice Cream", FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "Purchase_Offer_Count", LayerId.ToString(), FlurryController.AnalyticsPlatforms.Flurry);
                FlurryController.instance.LogFlurryEvent("DOT_InGame_Power_Purchase", "User_Type", UserProfile.GetTotalInAppCount() <= 1 ? "NonPaying" : "Paying", FlurryController.AnalyticsPlatforms.Flurry);
            }

            // Adds the tier's PowerCount, so 2 owned plus a 5-unit tier gives 7.
            UserProfile.instance.SetPowerCount(Power_Id, UserProfile.instance.GetPowerCount(Power_Id) + PowerCountToAdd, false);
            if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
            {
                GamePlayUI.instance.setGamePowerTextCount(Power_Id);
            }
            UserProfile.DeductCurrency(coinsToPurcahse, false);

            UserProfile.instance.UpdateLevelField(UserProfile.UpdatedLevelDataField.TotalCoinsSpend, coinsToPurcahse);

            // Same deduction and bookkeeping as PowerPurchase, but tagged with the gameplay
            // resource id.
            GameAnalyticsController.instance.UserResourceDetails(GameAnalyticsSDK.GAResourceFlowType.Sink, coinsToPurcahse, GameAnalyticsSDK.GAResourceType.Free, GameAnalyticsSDK.GAResourceId.PowerPurchaseGameplay);
        }
        else
        {
            //Close the gameplayer hint system..

            //StackManager Purchase popup
            ShouldEnableHint = false;
            // The hint flag is cleared before Destroy, so the OnDisable that Destroy triggers
            // already sees it.
            StackManager.instance.PopScreeen();
            StackManager.instance.OpenShopScreen("powerPurchase" + Power_Id);
            Destroy(this.gameObject);
        }
    }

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
    /// Turns off GamePlay's auto-match before back-navigation, which PowerPurchase's OnClose does
    /// not do.
    /// </summary>
    void OnClose()
    {
        if (GamePlay.instance != null)
        {
            GamePlay.instance.isAutoMatchOn = false;
        }
        StackManager.instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
        // Play and hints resume only when a gameplay UI exists and the shop was not opened; the
        // event removal always runs.
        if (GamePlayUI.instance != null && ShouldEnableHint)
        {
            GamePlayUI.instance.isGamePaused = false;
            MatchIndicator.instance.StartHint();
        }
        DataBaseManager.OnUserGoldDetailFetched -= OnUserGoldReceived;
    }
}

/// <summary>
/// Marked Serializable so Unity can edit powerData in the inspector; each instance holds one
/// power's image and tier list.
/// </summary>
[Serializable]
public class gameplayPowers
{
    public int PowerId;
    public Sprite ImgPower;
    public List<gameplayPowerDetails> powerDetails;

    public gameplayPowers(int _powerId, Sprite _imgPower, List<gameplayPowerDetails> _powerdetails)
    {
        PowerId = _powerId;
        ImgPower = _imgPower;
        powerDetails = _powerdetails;
    }
}
/// <summary>
/// One tier: LevelId names its "layer-N" child, OfferValue drives the savings badge when above 0,
/// CoinValue is the price, and PowerCount is the units granted.
/// </summary>
[Serializable]
public class gameplayPowerDetails
{
    public int LevelId;
    public int OfferValue;
    public int CoinValue;
    public int PowerCount;

    public gameplayPowerDetails(int _levelId, int _offerValue, int _coinValue, int _powerCount)
    {
        LevelId = _levelId;
        OfferValue = _offerValue;
        CoinValue = _coinValue;
        PowerCount = _powerCount;
    }
}
