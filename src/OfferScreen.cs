/*
 * Shows a limited-time offer for one in-app product and fills either the bundle panel or the coins
 * panel from that product's data. It passes buy taps to the purchase manager and reports analytics
 * when the screen is disabled. Start calls SetShopData, which chooses the product and calls
 * SetOfferScreenType to classify the screen from lastScreen. DatabaseUpdate then records the
 * opening time, which OnDisable turns into time spent. A successful purchase of an "spuseroffer"
 * product sets clickedInApp and purchaseType, and OnDisable later reads both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using GameAnalyticsSDK;
using System;
using System.Globalization;

public class OfferScreen : MonoBehaviour {

	bool isBunldeContent = false;
	public Transform BundleContent;
	public Transform CoinsContent;
	/// <summary>
	/// Holds the opening timestamp from DatabaseUpdate until OnDisable replaces it with the elapsed
	/// seconds.
	/// </summary>
	float spentTime;
	float pauseStartTime;
	/// <summary>
	/// Set only by CheckInAppPurchaseStatus after a successful offer purchase.
	/// </summary>
	DataBaseManager.PurchaseType purchaseType;
	[HideInInspector] public string lastScreen = string.Empty;
	/// <summary>
	/// Holds the purchased product's inappdescription, and OnDisable treats a length over 1 as a
	/// purchase.
	/// </summary>
	string clickedInApp = string.Empty;
	string offerCondition = string.Empty;
	/// <summary>
	/// SetShopData overwrites this through SetOfferScreenType before anything reads it.
	/// </summary>
	DataBaseManager.OfferPurchasedFrom offerScreenType = DataBaseManager.OfferPurchasedFrom.OfferPopup;

	public Text txtTitle;
	[HideInInspector] public bool isPopupClicked = false;

	/// <summary>
	/// SetShopData runs before DatabaseUpdate, so screen classification and popup counting happen
	/// before the timer starts. English uses OfferController's title, and other locales use the
	/// "txtOfferTitle" entry.
	/// </summary>
	IEnumerator Start () {
		UserProfile.instance.DisplaySessioncount++;
		SetShopData ();
		DatabaseUpdate ();
		if (txtTitle != null) {
			if (LocaleManager.instance.currentLocale.languageLocale == "EN") {
				txtTitle.text = OfferController.instance.GetOfferTitle ();
			} else {
				txtTitle.text = LocaleManager.instance.GetTextFromID ("txtOfferTitle");

			}
		}

		yield return new WaitForSeconds (1f);
	}

	/// <summary>
	/// Ignored while input is blocked, then blocks input for one second so repeated taps cannot pop
	/// the stack twice.
	/// </summary>
	public void OnCloseButtonPressed (Transform clickedButton) {
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay (1.0f);
			GameUIController.instance.OnButtonTap (clickedButton.transform, GameUIController.ButtonTypes.close_button, true);
			StackManager.instance.OnBackButtonPressed (true);
		}
	}

	void OnEnable () {
		InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
		OfferController.OnOfferCompleted += OfferController_OnOfferCompleted;
	}

	/// <summary>
	/// Only screens opened from a level-fail screen destroy themselves when the offer completes.
	/// Input pauses for one second in every case.
	/// </summary>
	void OfferController_OnOfferCompleted () {
		InputController.instance.DisableInputForDelay (1.0f);
		if (lastScreen.Contains ("LevelFail")) {
			Destroy (this.gameObject);
		}
	}

	void OnDisable () {
		InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
		OfferController.OnOfferCompleted -= OfferController_OnOfferCompleted;
		// Example: opened at 100.2 s and disabled at 112.5 s gives Ceil(12.3) = 13.
		spentTime = Mathf.Ceil (Time.realtimeSinceStartup - spentTime);
		if (spentTime < 0) {
			// The integer Range overload excludes its upper bound, so this yields 3 to 6.
			spentTime = UnityEngine.Random.Range (3, 7);
		}
		// Nothing is reported unless AWSSync is on, and shop details are sent only for the popup
		// variant.
		if (Constants.AWSSync) {
			if (offerScreenType == DataBaseManager.OfferPurchasedFrom.OfferPopup) {
				DataBaseManager.instance.InsertUserShopDetails (lastScreen, spentTime, clickedInApp,
					UserProfile.instance.GetShopCountBeforePurchase (),offerScreenType.ToString());
			}
			if (clickedInApp.Length > 1) {
				UserProfile.instance.ResetShopCountOnPurchase ();
			}
			if (purchaseType == DataBaseManager.PurchaseType.Coins) {
				DataBaseManager.instance.UpdateIndividualOfferTable(purchaseType, offerScreenType, isPopupClicked);
				DataBaseManager.instance.UpdateAllUsersOfferTable(offerCondition, purchaseType, offerScreenType, isPopupClicked);
			}
		}
	}

	void DatabaseUpdate () {
		UserProfile.instance.UpdateShopOpenCount ();
		spentTime = Time.realtimeSinceStartup;
		offerCondition = "Offer_" + DataBaseManager.instance.UserOfferId 
			+ "_" + OfferController.instance.GetOfferDynamoDbName ();

	}

	/// <summary>
	/// Both panels are hidden first, and only the one matching the chosen product is shown again.
	/// </summary>
	void SetShopData () {
		List<SkuData> skuList = Paying_NonPayingMangaer.instance.GetNextHighestSku ();
		BundleContent.gameObject.SetActive (false);
		CoinsContent.gameObject.SetActive (false);
		UserProfile.instance.UserInAppCardType = GAInAppCardType.LimitedTimeOffer;
		int temp = 0;
		string sku = string.Empty;
		if (OfferController.instance.GetOfferType () == "Both") {
			// Range(1, 101) yields 1 to 100, so values 51 to 100 pick the first product and 1 to
			// 50 pick the second, an even split.
			temp = UnityEngine.Random.Range (1, 101);
			if (temp > 50) {
				sku = OfferController.instance.OfferInAppSkus [0];
			} else {
				sku = OfferController.instance.OfferInAppSkus [1];
			}
		} else {
			sku = OfferController.instance.OfferInAppSkus [0];
		}
		SetOfferScreenType ();
		SkuData skuData = InAppDataManager.instance.InAppData.Find (f => f.sku == sku);
		// A product id containing "bundle" selects the bundle panel, and any other id selects the
		// coins panel.
		if (sku.Contains ("bundle")) {
			isBunldeContent = true;
			BundleContent.gameObject.SetActive (true);
			BundleContent.parent.Find ("Sale-Container/Image-sale-tag/Text-offer").GetComponent<Text> ().text = skuData.discount.ToString () + "%";
			// rewardtext must parse as an int, and with the "##,#" format 1500 becomes "1,500".
			string coinsText = int.Parse (skuData.rewardtext).ToString ("##,#", CultureInfo.InvariantCulture);
			coinsText = LocaleManager.instance.GetTextFromID ("txt_coins_TB").Replace("###", coinsText);
			// Counts only nonzero rewards that are neither coins nor the power-20 life reward.
			List<PurchaseRewards> purchaseData = skuData.purchaserewardsdata.FindAll (f => f.rewardtype != "coin" && f.rewardtype != "power-20" && f.rewardvalue != 0);
			// With eight or more such rewards, the text says all powers, with an "X" multiplier
			// taken from the first one when it is above 1. Otherwise it states the count.
			if (purchaseData.Count >= 8) {
				if (purchaseData [0].rewardvalue > 1) {
					coinsText = coinsText + " + " + LocaleManager.instance.GetTextFromID ("txtAllXPower").Replace ("###", "X" + purchaseData [0].rewardvalue);
				} else {
					coinsText = coinsText + " + " + LocaleManager.instance.GetTextFromID ("txtAllPowers");
				}
			}
			else{
				coinsText = coinsText + " + " + LocaleManager.instance.GetTextFromID ("txtPowers").Replace("###", purchaseData.Count.ToString());
			}
			// The power-20 value is hours of life: 1 uses the singular text, above 1 the plural
			// text with the number, and 0 adds nothing.
			int liveValue = skuData.purchaserewardsdata.Find (f => f.rewardtype == "power-20").rewardvalue;
			if (liveValue == 1) {
				coinsText = coinsText + " + " + LocaleManager.instance.GetTextFromID ("txt1HrLife");
			}else if(liveValue > 1 ){
				coinsText = coinsText + " + " + LocaleManager.instance.GetTextFromID ("txtHrsLife").Replace("###", liveValue.ToString());
			}
			BundleContent.Find ("Text").GetComponent<Text> ().text = coinsText;

			// This pass covers every reward, including coin and power-20, and reveals the icon
			// child whose name equals the reward type.
			purchaseData = skuData.purchaserewardsdata;
			Transform PowerContent = BundleContent.Find ("Power-Container");
			foreach (PurchaseRewards reward in purchaseData) {
				string powerName = reward.rewardtype;
				if (PowerContent.Find (powerName) != null) {
					PowerContent.Find (powerName).gameObject.SetActive (true);
					if (powerName == "power-20") {
						PowerContent.Find (powerName).GetChild (0).GetComponent<Text> ().text = reward.rewardvalue + "h";
					}
					// The coin icon's extra child is shown only for 100 coins or more.
					if (powerName == "coin" && reward.rewardvalue >= 100) {
						PowerContent.Find (powerName).GetChild (0).gameObject.SetActive (true);
					}
				}
			}

			BundleContent.parent.Find ("btn-buy/Text").GetComponent<Text> ().text = skuData.price;
			BundleContent.parent.Find ("btn-buy").GetComponent<StoreSKU> ().sku = skuData.sku;
			BundleContent.parent.Find ("btn-buy").GetComponent<StoreSKU> ().isConsumable = skuData.isconsumable == 1 ? true : false;
			// The pre-discount price comes from actualprice.
			BundleContent.parent.Find ("btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text> ().text = skuData.actualprice.ToString();
		} else {
			isBunldeContent = false;
			CoinsContent.gameObject.SetActive (true);
			CoinsContent.parent.Find ("Sale-Container/Image-sale-tag/Text-offer").GetComponent<Text> ().text = skuData.discount.ToString () + "%";
			CoinsContent.Find ("Text-Content/Text-coins-value").GetComponent<Text> ().text = int.Parse (skuData.rewardtext).ToString ("##,#", CultureInfo.InvariantCulture);
			CoinsContent.parent.Find ("btn-buy/Text").GetComponent<Text> ().text = skuData.price;
			CoinsContent.parent.Find ("btn-buy").GetComponent<StoreSKU> ().sku = skuData.sku;
			CoinsContent.parent.Find ("btn-buy").GetComponent<StoreSKU> ().isConsumable = skuData.isconsumable == 1 ? true : false;
			CoinsContent.parent.Find ("btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text> ().text = skuData.actualprice.ToString();
		}
	}

	void SetOfferScreenType () {
		// Only Episode or ShopScreen origins count as the popup and increment its show count. Any
		// other origin, including an empty one, falls through to the level-fail banner.
		if (lastScreen.Contains ("Episode") || lastScreen.Contains("ShopScreen")) {
			offerScreenType = DataBaseManager.OfferPurchasedFrom.OfferPopup;
			OfferController.instance.UpdatePopupShowCount ();
		} else if (lastScreen.Contains ("LevelComplete")) {
			offerScreenType = DataBaseManager.OfferPurchasedFrom.LevelCompleteBanner;
		} else {
			offerScreenType = DataBaseManager.OfferPurchasedFrom.LevelFailBanner;
		}
	}

	public void OnBuyButtonPressed (Transform clicked) {
		// Input stays disabled until the purchase result or the connection error path re-enables
		// it.
		InputController.instance.DisableInput ();
		GameUIController.instance.OnButtonTap (clicked.transform, GameUIController.ButtonTypes.green_button_type_2, true);
		StartCoroutine ("OnPurchase", clicked);
	}

	IEnumerator OnPurchase (Transform btn) {
		yield return new WaitForSeconds (0.4f);
		if (!UserProfile.instance.isInternetAvailable ()) {
			InputController.instance.EnableInput ();
			StackManager.instance.ShowMessage ("txt_error", "msg_internet");
		} else {
			InAppDataManager.instance.PurchaseProduct (btn.GetComponent<StoreSKU> ().sku);
		}
	}


	/// <summary>
	/// Runs for every completed purchase while enabled. Input is re-enabled on both outcomes, but
	/// only product ids containing "spuseroffer" are recorded.
	/// </summary>
	void OnPurchaseCompletedEvent (string ProductId, bool didSucceded) {
		InputController.instance.EnableInput ();
		if (didSucceded) {
			OrientationDetector.instance.DebugLogError (ProductId);
			if (ProductId != string.Empty && ProductId.Contains ("spuseroffer")) {
				SkuData skuData = InAppDataManager.instance.GetSkuDataForKey (ProductId);

				UserProfile.instance.CreatePurchaseDetailsNode (ProductId, skuData != null ? skuData.price : string.Empty, UserProfile.CurrencyBalance, -1);

				PlayerPrefs.SetInt ("PurchaseStatus", 1);
				if (skuData != null) {
					clickedInApp = skuData.inappdescription;
				}

				CheckInAppPurchaseStatus (ProductId);
				Debug.Log ("Success called");
				// The popup variant closes itself after a purchase, and the banner variants stay
				// open.
				if (offerScreenType == DataBaseManager.OfferPurchasedFrom.OfferPopup) {
					StackManager.instance.OnBackButtonPressed (true);
				}

				DataBaseManager.instance.UpdateIndividualOfferTable (purchaseType, offerScreenType, isPopupClicked);
				DataBaseManager.instance.UpdateAllUsersOfferTable (offerCondition, purchaseType, offerScreenType, isPopupClicked);
			}
		} else {
			StackManager.instance.ShowMessage ("txt_note", "txt_inapp_fail");
		}
	}

	void CheckInAppPurchaseStatus (string sku) {
		// Any sku containing "coin" counts as Coins, and everything else counts as Bundle.
		if (sku.Contains ("coin")) {
			purchaseType = DataBaseManager.PurchaseType.Coins;
		} else {
			purchaseType = DataBaseManager.PurchaseType.Bundle;
		}
	}

}
