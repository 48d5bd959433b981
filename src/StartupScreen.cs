/*
 * Shows a startup offer screen that picks one of three products from the offer show count and
 * fills in either the coin panel or the bundle panel from that product's data. The buy button
 * disables input and starts a short coroutine, which either reports a missing connection or asks
 * InAppDataManager to buy the SKU stored on the button. A success callback records the purchase
 * and closes the screen if it is on top of the stack. Disabling the screen sends time and purchase
 * analytics when AWS sync is on.
 */
using UnityEngine;
using LannoLin.Controllers;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;

public class StartupScreen : MonoBehaviour
{

	private float spentTime;
	private float pauseStartTime;
	public Transform CoinsContent, BundleContent;
	private int purchaseStatus;
	public string lastScreen = string.Empty;
	string clickedInApp = string.Empty;
	

	void OnEnable()
	{
		// Paired with the unsubscribe in OnDisable, so purchase callbacks reach this screen only
		// while it is active.
		InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
		SetStarterPackData();
	}

	public void OnCloseButtonPressed(Transform clickedButton){

		if (InputController.canInput) {

			InputController.instance.DisableInputForDelay (1);
			GameUIController.instance.OnButtonTap (clickedButton.transform, GameUIController.ButtonTypes.close_button, true);

			StackManager.instance.OnBackButtonPressed (true);
		}
	}

	void SetStarterPackData()
	{
		UserProfile.instance.UserInAppCardType = GameAnalyticsSDK.GAInAppCardType.StartUpOffer;
		UserProfile.instance.UserInAppItemType = GameAnalyticsSDK.GAInAppItemType.Coins;
		
        var skuvalue = "com.icecream.match.3.puzzle.startupofferbundle1";
        // The offer rotates on the show count modulo 3: 1 picks coin1, 2 picks coin2, and 0 picks
        // the bundle. For example, a count of 4 gives 1, so the coin offer is shown. OnDisable
        // repeats this mapping for its analytics label, so the two must change together.
        if (StartupOfferController.instance.GetOfferShowCount() % 3 == 1)
        {
            skuvalue = "com.icecream.match.3.puzzle.startupoffercoin1";
        }
        else if (StartupOfferController.instance.GetOfferShowCount() % 3 == 2)
        {
            skuvalue = "com.icecream.match.3.puzzle.startupoffercoin2";
        }
        else
        {
            UserProfile.instance.UserInAppItemType = GameAnalyticsSDK.GAInAppItemType.Bundle;
            skuvalue= "com.icecream.match.3.puzzle.startupofferbundle1";
        }
		// The choice of panel depends only on whether the SKU string contains "coin".
		if(skuvalue.Contains("coin"))
		{
			
			SkuData val= InAppDataManager.instance.GetSkuDataForKey(skuvalue);
            CoinsContent.parent.Find("Sale-Container/Image-sale-tag/Text-offer").GetComponent<Text>().text = val.discount.ToString() + "%";
            // rewardtext must parse as an integer, and "##,#" adds group separators, so 25000
            // becomes "25,000".
            CoinsContent.Find("Text-Content/Text-coins-value").GetComponent<Text>().text = int.Parse(val.rewardtext).ToString("##,#", CultureInfo.InvariantCulture);
			CoinsContent.parent.Find("btn-buy/Text").GetComponent<Text>().text = val.price;
			CoinsContent.parent.Find("btn-buy").GetComponent<StoreSKU>().sku = val.sku;
			CoinsContent.parent.Find("btn-buy").GetComponent<StoreSKU>().isConsumable = val.isconsumable==1?true:false;
			CoinsContent.parent.Find("btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text>().text = InAppDataManager.instance.GetActualPriceFromDiscount(val.price,val.discount.ToString());
			CoinsContent.gameObject.SetActive(true);
		}
		else
		{
			SkuData val= InAppDataManager.instance.GetSkuDataForKey(skuvalue);
			BundleContent.parent.Find("Sale-Container/Image-sale-tag/Text-offer").GetComponent<Text>().text = val.discount.ToString() + "%";
			string _Content = int.Parse(val.rewardtext).ToString("##,#", CultureInfo.InvariantCulture);
			_Content = LocaleManager.instance.GetTextFromID("txt_coins_TB").Replace("###", _Content);
			// Only non-coin rewards with a nonzero value are counted, and that count replaces
			// "###" in the powers text.
			List<PurchaseRewards> powerupsList = val.purchaserewardsdata.FindAll(f => f.rewardtype != "coin" && f.rewardvalue!=0);
			_Content = _Content +" + "+ LocaleManager.instance.GetTextFromID("txtPowers").Replace("###",powerupsList.Count.ToString());
			BundleContent.Find("Text").GetComponent<Text>().text = _Content;
			BundleContent.parent.Find("btn-buy/Text").GetComponent<Text>().text = val.price;
			BundleContent.parent.Find("btn-buy").GetComponent<StoreSKU>().sku = val.sku;
			BundleContent.parent.Find("btn-buy").GetComponent<StoreSKU>().isConsumable = val.isconsumable==1?true:false;
			BundleContent.parent.Find("btn-buy/previous-discount/txt-prevoius-discount").GetComponent<Text>().text = InAppDataManager.instance.GetActualPriceFromDiscount(val.price,val.discount.ToString());
			BundleContent.gameObject.SetActive(true);
		}
	}

	void OnDisable()
	{
		InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;

		// Rounded up to whole seconds; a negative result becomes a random integer from 3 to 6,
		// since the integer Range excludes its maximum.
		spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);
		if (spentTime < 0) {
			spentTime = UnityEngine.Random.Range (3, 7);
		}
		if (Constants.AWSSync) {
            DataBaseManager.instance.InsertUserShopDetails (lastScreen, spentTime, clickedInApp,
                UserProfile.instance.GetShopCountBeforePurchase(), "Startup Offer Screen");
            // clickedInApp is set only by a successful startup-offer purchase, so a non-trivial
            // value means one happened.
            if (clickedInApp.Length > 1)
            {
				UserProfile.instance.ResetShopCountOnPurchase ();
			}

			if (StartupOfferController.instance.GetOfferShowCount () % 3 == 1) {
				DataBaseManager.instance.InsertStarterOfferData("coin1",purchaseStatus);
			}
            else if (StartupOfferController.instance.GetOfferShowCount() % 3 == 2)
            {
				DataBaseManager.instance.InsertStarterOfferData("coin2", purchaseStatus);
			} else {
				DataBaseManager.instance.InsertStarterOfferData("bundle1", purchaseStatus);
			}
		}

	}

	public void OnBuyButtonPressed(Transform clicked)
	{

		// Input stays off until the no-connection branch below or OnPurchaseCompletedEvent enables
		// it again.
		InputController.instance.DisableInput ();

		GameUIController.instance.OnButtonTap (clicked.transform, GameUIController.ButtonTypes.green_button_type_2, true);
		// Started by name, so the string must match the coroutine method's name.
		StartCoroutine ("OnPurchase", clicked);

	}

	IEnumerator OnPurchase(Transform btn)
	{

		yield return new WaitForSeconds (0.4f);

		if (!UserProfile.instance.isInternetAvailable ()) {

			InputController.instance.EnableInput ();
			StackManager.instance.ShowMessage ("txt_error", "msg_internet", false);
		
		} else {
			// The SKU comes from the StoreSKU that SetStarterPackData filled in on this button.
			InAppDataManager.instance.PurchaseProduct (btn.GetComponent<StoreSKU> ().sku);
		}

	}

	void OnPurchaseCompletedEvent (string ProductId, bool didSucceded)
	{


		// Input is enabled again for every completed purchase, including products other than this
		// offer.
		InputController.instance.EnableInput ();
		if (didSucceded) {
			
			// Only SKUs containing "startupoffer" are recorded and close the screen; failures of
			// any product still show the failure message.
			if (ProductId.Contains ("startupoffer")) {

				if (ProductId != string.Empty) {
					SkuData _Data = InAppDataManager.instance.GetSkuDataForKey (ProductId);
					UserProfile.instance.CreatePurchaseDetailsNode (ProductId, _Data.price, UserProfile.CurrencyBalance, -1);

					PlayerPrefs.SetInt ("PurchaseStatus", 1);

					if (_Data != null) {					
						clickedInApp = _Data.inappdescription;
					}
				}

				purchaseStatus = 1;

				// Closes only when the top stacked screen has this object's name, so a screen
				// opened above it is not popped.
				if (StackManager.instance.PeekScreen () != null && StackManager.instance.PeekScreen ().name == transform.name) {
					StackManager.instance.OnBackButtonPressed (true);
				}

			}

		} else {

			StackManager.instance.ShowMessage ("txt_note", "txt_inapp_fail", false);
		}

	}

}
