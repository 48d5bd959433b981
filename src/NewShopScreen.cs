/*
 * Runs the in-app shop screen: on enable it fills the shop rows from the loaded product data, adds
 * any current offer panels at the top, logs where the shop was opened from and starts a timer. Buy
 * buttons start a short coroutine that records the clicked product and asks the in-app manager to
 * buy it; the manager's completion event re-enables input, logs the sale and updates offer
 * records. On disable it unhooks both events, reopens the screen that led to the shop, resumes
 * gameplay and reports the open time and clicked products. The shared ShopScreen.lastScreen value
 * picks those branches and is cleared last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using LannoLin.Controllers;
using System;
using System.Globalization;


/// <summary>
/// Groups one reward transform with its bonus transforms and the power rewards it grants; the
/// constructor keeps the given list references rather than copying them.
/// </summary>
[System.Serializable]
public class ObjectList
{
	public Transform RewardObject;
	public List<Transform> BonusObjects;	
	public List<RewardDetails> RewardData;

	public ObjectList(Transform _RewardObj, List<Transform> _BonusObjs, List<RewardDetails> _RewardData)
	{	
		RewardObject = _RewardObj;
		BonusObjects = _BonusObjs;
		RewardData = _RewardData;
	}

	/// <summary>
	/// One power reward as a power id and how many of it are granted.
	/// </summary>
	[System.Serializable]
	public class RewardDetails
	{
		public int PowerId;
		public int PowerCount;
	}	
}
public class NewShopScreen : MonoBehaviour
{
	public Transform ShopContentRoot;
	/// <summary>
	/// Matched by index to InAppDataManager.InAppData, so the data list must hold at least as many
	/// entries as this list has rows.
	/// </summary>
	public List<Transform> lstShopTransforms = new List<Transform>();
	/// <summary>
	/// Looked up by object name, which must equal a reward's rewardtype, such as "coin"; matched
	/// entries are moved under the bundle panel's layouts.
	/// </summary>
	public List<RectTransform> lstBundlePowers = new List<RectTransform>();
	public Transform LoadingScreen;
	public Transform OfferTitlePanel;

	/// <summary>
	/// Holds the open time while the shop is shown and becomes the elapsed whole seconds in
	/// OnDisable.
	/// </summary>
	private float spentTime;
	private float pauseStartTime;
	/// <summary>
	/// Descriptions of every product tapped during this visit, joined with ";"; any text here also
	/// resets the shop-count-before-purchase on close.
	/// </summary>
	private string clickedInApp = string.Empty;

	private DataBaseManager.PurchaseType purchaseType;

	/// <summary>
	/// Input is blocked for the same half second that OnClose waits, so the tap feedback plays
	/// before the screen is popped and a second tap cannot queue another close.
	/// </summary>
	public void OnCloseButtonPressed (Transform clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay (.5f);
			GameUIController.instance.OnButtonTap (clickedButton.transform, GameUIController.ButtonTypes.close_button);
			Invoke("OnClose", 0.5f);
		}
	}

	private void OnClose()
	{
		StackManager.instance.OnBackButtonPressed (true);
	}

	/// <summary>
	/// Each handler added here is removed in OnDisable, so reopening the shop never leaves a
	/// handler attached twice.
	/// </summary>
	private void OnEnable()
	{
		InAppDataManager.instance.InitInAppProducts();
		OfferController.OnOfferCompleted += OfferController_OnOfferCompleted;
		InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;

		SetShopData();
		Invoke("AfterSpawnShopscreen",1f);

		UserProfile.instance.UpdateShopOpenCount();

		// Life, rescue and power origins also set the NotEnoughConditionTriggerd preference to 1,
		// while an episode origin only logs.
		switch(ShopScreen.lastScreen)
		{	
		case "LifeScreen" :
			UnityEngine.PlayerPrefs.SetInt("NotEnoughConditionTriggerd", 1);
			FlurryController.instance.LogFlurryEvent("Shop_Open" ,"Main_Shop_Open_From","Not_Enough_Energy",FlurryController.AnalyticsPlatforms.FBAmazon);
			break;
		case "Rescue" :
		case "Rescue-Ad" :
			UnityEngine.PlayerPrefs.SetInt("NotEnoughConditionTriggerd", 1);
			FlurryController.instance.LogFlurryEvent("Shop_Open" ,"Main_Shop_Open_From","Rescue",FlurryController.AnalyticsPlatforms.FBAmazon);
			break;
		case "powerPurchase1" :
		case "powerPurchase2" :
		case "powerPurchase3" :
		case "powerPurchase4" :
		case "powerPurchase5" :
		case "powerPurchase6" :
		case "powerPurchase7":
		case "powerPurchase8" :
		case "powerPurchase9" :
		case "powerPurchase10" :
			UnityEngine.PlayerPrefs.SetInt("NotEnoughConditionTriggerd", 1);
			FlurryController.instance.LogFlurryEvent("Shop_Open" ,"Main_Shop_Open_From","Power",FlurryController.AnalyticsPlatforms.FBAmazon);
			break;
		case "EpisodeScreen" :
			FlurryController.instance.LogFlurryEvent("Shop_Open" ,"Main_Shop_Open_From","Episode_Screen",FlurryController.AnalyticsPlatforms.FBAmazon);
			break;
		default :
			break;
		}

		// Start time for the visit; OnApplicationFocus shifts it forward by time spent in the
		// background.
		spentTime = Time.realtimeSinceStartup;
	}
	/// <summary>
	/// Spawns the sale screen only while TotalDisplaySessionCount is above DisplaySessioncount,
	/// pushed back to z -3000 and told it came from the shop.
	/// </summary>
	private void DisplaySalePopup()
	{
		if( UserProfile.instance.TotalDisplaySessionCount > UserProfile.instance.DisplaySessioncount)
		{
			GameObject ThemeSingleObj = StackManager.instance.SpawnUIScreen("ThemeSale_nonPaying_1",false);
			ThemeSingleObj.GetComponent<ThemeSale_Single>().lastScreen = "Shop Screen";
			ThemeSingleObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,0,-3000);
		}
	}
	/// <summary>
	/// A finished offer blocks input for one second and closes the shop through the same path as
	/// the close button.
	/// </summary>
	void OfferController_OnOfferCompleted()
	{
		InputController.instance.DisableInputForDelay(1);
		OnClose();
	}

	private void Start()
	{
		// Gameplay is paused only if a gameplay UI exists; OnDisable resumes it only when that UI
		// is in gameplay.
		if(GamePlayUI.instance != null)
		{
			GamePlayUI.instance.isGamePaused=true;
		}
	}

	/// <summary>
	/// Runs one second after enable, through the Invoke in OnEnable, to report the screen status
	/// for a shop opened from the life screen.
	/// </summary>
	private void AfterSpawnShopscreen()
	{		
		if (ShopScreen.lastScreen=="LifeScreen")
		{	
			StackManager.instance.invokeScreenStatusMethod(true,transform.name);
		}
	}

	private void OnDisable()
	{
		// Label sent with the shop record, taken from the screen that opened the shop.
		string LastStack = string.Empty;

		InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
		OfferController.OnOfferCompleted -= OfferController_OnOfferCompleted;


		if (ShopScreen.lastScreen == "Rescue")
		{
			LastStack="Rescue";
			StackManager.instance.SpawnUIScreen("Rescue", false,0.5f);
		}
		else if (ShopScreen.lastScreen == "Rescue-Ad")
		{
			LastStack="Rescue-Ad";
			StackManager.instance.SpawnUIScreen("Rescue", false,0.5f);
		}
		else if (ShopScreen.lastScreen.Contains("powerPurchase"))
		{
			// Stays 0 for any unlisted "powerPurchase" name, which skips the respawn below.
			int PowerId = 0;
			switch (ShopScreen.lastScreen)
			{
			case "powerPurchase1" :
				LastStack = "Sugar Surge";
				PowerId = 1;
				break;
			case "powerPurchase2" :
				LastStack = "Scoop Power";
				PowerId = 2;
				break;
			case "powerPurchase3" :
				LastStack = "Swap Power";
				PowerId = 3;
				break;
			case "powerPurchase4" :
				LastStack = "Glacier Maker";
				PowerId = 4;
				break;
			case "powerPurchase5" :
				LastStack = "Rocket Power";
				PowerId = 5;
				break;
			case "powerPurchase6" :
				LastStack = "Plus Power";
				PowerId = 6;
				break;
			case "powerPurchase7" :
				LastStack = "Rainbow";
				PowerId = 7;
				break;
			case "powerPurchase8" :
				LastStack = "Bomb + Plus";
				PowerId = 8;
				break;
			case "powerPurchase9" :
				LastStack = "Rocket Pop";
				PowerId = 9;
				break;
			case "powerPurchase10" :
				LastStack = "Bomb + Stripe";
				PowerId = 10;
				break;
			default :
				break;
			}

			if(PowerId != 0)
			{
				bool CheckRelaunchDays = true;
				// A power bundle bought during this visit stops the power screen from reopening
				// once, and the flag is cleared so the next visit behaves normally.
				if (UserProfile.instance.HasPurchasedPowerBundle)
				{
					CheckRelaunchDays = false;
					UserProfile.instance.HasPurchasedPowerBundle = false;
				}
				// Ids 7 to 10 reopen the "PowerPurchase" screen at z -1300; ids 1 to 6 reopen
				// "PowerPurchase_Gameplay".
				if (PowerId > 6)
				{
					if (CheckRelaunchDays)
					{
						GameObject obj=StackManager.instance.SpawnUIScreen("PowerPurchase",false,0.5f);

						if(obj != null)
						{
							obj.GetComponent<PowerPurchase>().Power_Id = PowerId;
							obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(obj.GetComponent<RectTransform>().anchoredPosition3D.x,obj.GetComponent<RectTransform>().anchoredPosition3D.y,-1300);
						}
					}
				}
				else if(CheckRelaunchDays)
				{
					GameObject obj=StackManager.instance.SpawnUIScreen("PowerPurchase_Gameplay",false,0.5f);

					if(obj != null)
					{
						obj.GetComponent<PowerPurchase_Gameplay>().Power_Id = PowerId;
					}
				}
			}
		}
		else if (ShopScreen.lastScreen == "EpisodeScreen")
		{
			LastStack="Episode";
		}
		else if (ShopScreen.lastScreen == "LifeScreen")
		{
			LastStack="Life";
		}
		else
		{
			LastStack=ShopScreen.lastScreen;
		}

		if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
		{
			GamePlayUI.instance.isGamePaused=false;
		}

		// Turns the stored start time into whole elapsed seconds, for example a start of 40.2 and
		// a close at 60.0 give Ceil(19.8) = 20.
		spentTime = Mathf.Ceil (Time.realtimeSinceStartup - spentTime);
		if (spentTime < 0)
		{
			// The integer overload of Random.Range excludes its upper bound, so this gives 3 to 6
			// seconds.
			spentTime = UnityEngine.Random.Range (3, 7);
		}

		if (Constants.AWSSync)
		{	DataBaseManager.instance.InsertUserShopDetails (LastStack, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase (),
				"Shop Screen");
			// Shop-count-before-purchase is read for the record first and only then reset, so the
			// record keeps the count that led up to this purchase.
			if (clickedInApp.Length > 1)
			{
				UserProfile.instance.ResetShopCountOnPurchase ();
			}

			if (purchaseType == DataBaseManager.PurchaseType.Offer)
			{
				DataBaseManager.instance.UpdateIndividualOfferTable (purchaseType, DataBaseManager.OfferPurchasedFrom.ShopScreen, false);
				DataBaseManager.instance.UpdateAllUsersOfferTable ("Offer_" + DataBaseManager.instance.UserOfferId + "_" +
				OfferController.instance.GetOfferDynamoDbName (), purchaseType, DataBaseManager.OfferPurchasedFrom.ShopScreen, false);
			}
		}
			
		// Cleared last because every branch above, and FlurryInappreasonId during purchases, read
		// it.
		ShopScreen.lastScreen = string.Empty;
	}

	private void ShowLoading()
	{
		if (LoadingScreen != null)
		{
			LoadingScreen.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Moves the start time forward by the time spent unfocused, so background time is not counted.
	/// Example: opened at 10, focus lost at 20, regained at 50, so spentTime becomes 40 and a close
	/// at 60 reports 20 seconds.
	/// </summary>
	private void OnApplicationFocus(bool isFocus)
	{
		if (isFocus)
		{
			spentTime = spentTime + (Mathf.Ceil (Time.realtimeSinceStartup) - pauseStartTime);
		}
		else
		{
			pauseStartTime = Mathf.Ceil (Time.realtimeSinceStartup);		
		}
	}

	private void FinishLoading()
	{
		if (LoadingScreen != null)
		{
			LoadingScreen.gameObject.SetActive (false);
		}
	}


	private void SetShopData()
	{
		UserProfile.instance.UserInAppCardType = GameAnalyticsSDK.GAInAppCardType.OfferShopScreen;

		// Index into InAppData, kept in step with the row order of lstShopTransforms.
		int i=0;
		foreach (var item in lstShopTransforms)
		{
			SkuData data = InAppDataManager.instance.InAppData[i];
			item.Find ("Button/btn-buy").GetComponent<StoreSKU> ().sku = data.sku;
			item.Find ("Button/btn-buy").GetComponent<StoreSKU> ().isConsumable = data.isconsumable==1?true:false;
			// Groups thousands with a comma regardless of the device locale, for example "1500"
			// shows as "1,500"; rewardtext must be an integer string.
			item.Find ("Text/Text").GetComponent<Text> ().text = int.Parse (data.rewardtext).ToString ("##,#",CultureInfo.InvariantCulture) ;
			item.Find ("Button/btn-buy").Find ("Text").GetComponent<Text> ().text = data.price;
			i++;
		}

		if(UserProfile.GetTotalInAppCount() >= 1)
		{
			// Moving each row to the front in turn puts all rows ahead of the rest in reverse list
			// order; offer panels added below are moved ahead of them again.
			foreach (var item in lstShopTransforms)
			{
				item.SetAsFirstSibling();
			}	
		}

		if (OfferController.instance.isOfferAvailable)
		{
			OfferTitlePanel.gameObject.SetActive (true);

			//Set Title panel based on Language
			if (LocaleManager.instance.currentLocale.languageLocale == "EN")
			{
				OfferTitlePanel.Find ("Text").GetComponent<Text> ().text = OfferController.instance.GetOfferTitle ();
			}
			else
			{
				OfferTitlePanel.Find ("Text").GetComponent<Text> ().text = LocaleManager.instance.GetTextFromID ("txtOfferTitle");
			}

			// For "Both", the coin offer is SKU 1 and the bundle SKU 0; the bundle is enabled
			// last, so it ends up first on screen.
			if (OfferController.instance.GetOfferType () == "Both")
			{
				EnableOfferCoin (OfferController.instance.OfferInAppSkus [1]);
				EnableOfferBundle (OfferController.instance.OfferInAppSkus [0]);
			}
			else if (OfferController.instance.GetOfferType () == "Bundle")
			{
				EnableOfferBundle (OfferController.instance.OfferInAppSkus [0]);
			}
			else
			{
				EnableOfferCoin (OfferController.instance.OfferInAppSkus [0]);
			}
		}
	}

	/// <summary>
	/// Fills the coin offer panel from the SKU data and moves it to the top of the shop content.
	/// </summary>
	private void EnableOfferCoin(string sku)
	{
		SkuData data = InAppDataManager.instance.GetSkuDataForKey (sku);
		Transform panel = ShopContentRoot.Find ("Content-Coin");

		string coinTxt = int.Parse(data.rewardtext).ToString ("##,#",CultureInfo.InvariantCulture);
		 // The localized text carries a "###" slot that receives the formatted coin count.
		 coinTxt = LocaleManager.instance.GetTextFromID("txt_coins_TB").Replace("###",coinTxt);
		panel.Find ("Left/Text").GetComponent<Text> ().text = coinTxt;
		panel.Find ("Right/btn-buy").Find ("Text").GetComponent<Text> ().text = data.price;
		panel.Find("Right/btn-buy").GetComponent<StoreSKU>().sku = data.sku;
		panel.Find("Right/btn-buy").GetComponent<StoreSKU>().isConsumable = data.isconsumable==1?true:false;
		int coinValue=int.Parse (data.rewardtext);

		// Picks one of three coin images by amount: 250 shows Image-Coin-3, 150 shows Image-Coin-2
		// and 80 shows Image-Coin-1.
		if (coinValue>=200)
		{
			panel.Find ("Right/Image-Coin-3").gameObject.SetActive (true);
		}
		else if (coinValue>=100)
		{
			panel.Find ("Right/Image-Coin-2").gameObject.SetActive (true);
		}
		else
		{
			panel.Find ("Right/Image-Coin-1").gameObject.SetActive (true);
		}

		panel.Find ("Right/btn-buy/Image-offer/Text").GetComponent<Text> ().text = data.discount+"%";
		panel.gameObject.SetActive (true);
		panel.SetAsFirstSibling ();
	}

	/// <summary>
	/// Fills the bundle offer panel, moving matching power icons into its layout rows, then moves
	/// it to the top of the shop content.
	/// </summary>
	private void EnableOfferBundle(string sku)
	{
		SkuData data = InAppDataManager.instance.GetSkuDataForKey (sku);
		Transform panel = ShopContentRoot.Find ("Content-Bundle");

		// The "power-20" reward is shown as an hours badge below, not as an icon, and rewards of
		// zero are hidden.
		List<PurchaseRewards> lstRewards = data.purchaserewardsdata.FindAll (f => f.rewardtype != "power-20" && f.rewardvalue!=0);
		for (int i = 0; i < lstRewards.Count; i++)
		{
			var reward = lstBundlePowers.Find (f => f.name == lstRewards[i].rewardtype);
			reward.Find ("Text").GetComponent<Text> ().text = lstRewards [i].rewardvalue.ToString ();
			reward.gameObject.SetActive (true);
			// Up to three icons per row: rewards 0 to 2 go in Layout-1, 3 to 5 in Layout-2 and the
			// rest in Layout-3.
			if (i <= 2)
			{
				reward.SetParent (panel.Find ("Left/Powers-Content/Layout-1"));
			}
			else if (i <= 5)
			{
				reward.SetParent (panel.Find ("Left/Powers-Content/Layout-2"));
			}
			else
			{
				reward.SetParent (panel.Find ("Left/Powers-Content/Layout-3"));
			}
		}

		panel.Find ("Right/btn-buy").Find ("Text").GetComponent<Text> ().text = data.price;
		panel.Find("Right/btn-buy").GetComponent<StoreSKU>().sku = data.sku;
		panel.Find("Right/btn-buy").GetComponent<StoreSKU>().isConsumable = data.isconsumable==1?true:false;

		int coinValue= lstRewards.Find(f => f.rewardtype == "coin").rewardvalue;
		int hoursValue = data.purchaserewardsdata.Find(f => f.rewardtype == "power-20").rewardvalue;

		// The coin amount picks the badge image, for example 600 coins with a power-20 value of 2
		// show Image-Bundle-6 with "2h".
		if (coinValue > 1000)
		{
			panel.Find ("Right/Image-Bundle-7").gameObject.SetActive (true);
			panel.Find ("Right/Image-Bundle-7/Text").GetComponent<Text> ().text = hoursValue+"h";

		}
		else if (coinValue>500)
		{
			panel.Find ("Right/Image-Bundle-6").gameObject.SetActive (true);
			panel.Find ("Right/Image-Bundle-6/Text").GetComponent<Text> ().text = hoursValue+"h";
		}
		else if (coinValue>400)
		{
			panel.Find ("Right/Image-Bundle-5").gameObject.SetActive (true);
			panel.Find ("Right/Image-Bundle-5/Text").GetComponent<Text> ().text = hoursValue+"h";
		}
		else if (coinValue>300)
		{
			panel.Find ("Right/Image-Bundle-4").gameObject.SetActive (true);
			panel.Find ("Right/Image-Bundle-4/Text").GetComponent<Text> ().text = hoursValue+"h";
		}
		else if (coinValue >= 100)
		{
			panel.Find ("Right/Image-Bundle-3").gameObject.SetActive (true);
			panel.Find ("Right/Image-Bundle-3/Text").GetComponent<Text> ().text = hoursValue+"h";
		}
		else if (coinValue>=50)
		{
			panel.Find ("Right/Image-Bundle-2").gameObject.SetActive (true);
			panel.Find ("Right/Image-Bundle-2/Text").GetComponent<Text> ().text = hoursValue+"h";
		}
		else
		{
			panel.Find ("Right/Image-Bundle-1").gameObject.SetActive (true);
			panel.Find ("Right/Image-Bundle-1/Text").GetComponent<Text> ().text = hoursValue+"h";
		}

		panel.Find ("Right/btn-buy/Image-offer/Text").GetComponent<Text> ().text = data.discount+"%";
		panel.gameObject.SetActive (true);
		panel.SetAsFirstSibling ();
	}

	/// <summary>
	/// Input stays blocked until OnPurchase re-enables it on an early exit or the purchase
	/// completion event does.
	/// </summary>
	public void OnPurchaseButtonPressed(Button btn)
	{
		InputController.instance.DisableInput ();
		GameUIController.instance.OnButtonTap (btn.transform, GameUIController.ButtonTypes.green_button_type_2);
		StartCoroutine ("OnPurchase",btn);
	}

	private IEnumerator OnPurchase(Button btn)
	{
		// Lets the tap animation play before the connection check and store call.
		yield return new WaitForSeconds (0.4f);
		if (!UserProfile.instance.isInternetAvailable())
		{
			InputController.instance.EnableInput ();
			StackManager.instance.ShowMessage ("txt_error", "msg_internet");
			yield break;
		}			

		if (btn.transform.GetComponent<StoreSKU> () != null)
		{
			string sku = btn.transform.GetComponent<StoreSKU> ().sku;
			bool consumable = btn.transform.GetComponent<StoreSKU> ().isConsumable;

			// Appends a separator only when earlier text exists, so two taps give "A;B" with no
			// leading ";".
			if (clickedInApp.Length > 1)
			{
				clickedInApp = clickedInApp + ";";				
			}

			SkuData data = InAppDataManager.instance.GetSkuDataForKey (sku);
			if (data != null)
			{
				clickedInApp = clickedInApp + data.inappdescription;
			}

			// Every SKU counts as coins unless its name contains "bundle".
			UserProfile.instance.UserInAppItemType = GameAnalyticsSDK.GAInAppItemType.Coins;
			if (sku.Contains ("bundle"))
			{				
				UserProfile.instance.UserInAppItemType = GameAnalyticsSDK.GAInAppItemType.Bundle;
			}

			InAppDataManager.instance.PurchaseProduct (sku);

		}
		else
		{
			InputController.instance.EnableInput ();
			yield break;
		}
	}
		
	int GetCurrentTimeStamp()
	{
		// Whole seconds since the Unix epoch in UTC, cut down to int.
		int timestamp = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
		return timestamp;
	}

	/// <summary>
	/// Returns -1 when no first-launch time is stored, otherwise days since first launch rounded
	/// up: 90000 seconds gives Ceil(1.04) = 2, while 0 seconds gives 0.
	/// </summary>
	public int GetCurrentDay()
	{
		if (PlayerPrefs.GetString ("FirstLaunchTimeStamp", string.Empty) == string.Empty || PlayerPrefs.GetString ("FirstLaunchTimeStamp", string.Empty) == string.Empty)
		{
			return -1;
		}

		float timeSpan = GetCurrentTimeStamp () - float.Parse (PlayerPrefs.GetString ("FirstLaunchTimeStamp", string.Empty));
		return Mathf.CeilToInt (timeSpan / 86400);
	}

	/// <summary>
	/// Reason id for the purchase log; Rescue-Ad, powerPurchase7 to 10 and any other name fall back
	/// to 8, the same id as EpisodeScreen.
	/// </summary>
	private int FlurryInappreasonId()
	{
		int Id;
		switch(ShopScreen.lastScreen)
		{
		case "Rescue" : Id = 1;
			break;
		case "powerPurchase1" : Id = 2;
			break;
		case "powerPurchase2" : Id = 3;
			break;
		case "powerPurchase3" : Id = 4;
			break;
		case "powerPurchase4" : Id = 5;
			break;
		case "powerPurchase5" : Id = 6;
			break;
		case "powerPurchase6" : Id = 7;
			break;
		case "EpisodeScreen" : Id = 8;
			break;
		case "LifeScreen" : Id = 9;
			break;
		case "BoostScreen" : Id = 10;
			break;
		default : Id = 8;
			break;
		}
		return Id;
	}

	private void OnPurchaseCompletedEvent(string ProductId, bool didSucceded)
	{
		// Re-enabled on success and failure alike, ending the block set in
		// OnPurchaseButtonPressed.
		InputController.instance.EnableInput ();
		if (didSucceded)
		{
			//Log sales only if shopscreen is active.
			if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == transform.name)
			{
				UserProfile.instance.FlurryForInapp(ProductId , ShopScreen.lastScreen , FlurryInappreasonId());
			}

			// Sets purchaseType before the offer tables below are updated, since they send that
			// value.
			CheckInAppPurchaseStatus (ProductId);

			if (ProductId.Contains ("spuseroffer")) //this product is setcoinoffer and set bundle offer.
			{
				DataBaseManager.instance.UpdateIndividualOfferTable (purchaseType, DataBaseManager.OfferPurchasedFrom.ShopScreen, false);
				DataBaseManager.instance.UpdateAllUsersOfferTable ("Offer_" + DataBaseManager.instance.UserOfferId + "_" +
				OfferController.instance.GetOfferDynamoDbName (), purchaseType, DataBaseManager.OfferPurchasedFrom.ShopScreen, false);
			}

		}
		else
		{
			//Show failure message only if shopscreen is active.
			if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == transform.name)
			{
				StackManager.instance.ShowMessage("txt_note","txt_inapp_fail");
			}

		}
	}

	/// <summary>
	/// Keeps only digits and dots, for example "$4.99" becomes "4.99".
	/// </summary>
	private string RemoveCurrenncySymbol(string str)
	{		
		str = 	Regex.Replace(str, "[^0-9.]", string.Empty);
		return str;
	}

	/// <summary>
	/// Any SKU whose name contains "coin" is recorded as coins; every other SKU counts as a bundle.
	/// </summary>
	private void CheckInAppPurchaseStatus(string sku)
	{
		if (sku.Contains ("coin"))
		{
			purchaseType = DataBaseManager.PurchaseType.Coins;
		}
		else
		{
			purchaseType = DataBaseManager.PurchaseType.Bundle;
		}
	}
}
