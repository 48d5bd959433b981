/*
 * Shop screen that fills its item rows from in-app product data when enabled, tracks how long the
 * player stays, and routes the player back to the screen that opened it. The static lastScreen,
 * which must be set before the screen is enabled, drives the analytics source in Start, the reason
 * id for purchase logging, and which popup OnDisable reopens; OnDisable then clears it. A purchase
 * tap disables input and starts a short coroutine that checks connectivity, records the product
 * description and starts the purchase. OnPurchaseCompletedEvent, subscribed only while enabled,
 * restores input and logs the purchase or shows a failure message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class ShopScreen : MonoBehaviour
{
	public Transform ShopContentRoot;

	/// <summary>
	/// Optional overlay toggled by ShowLoading and FinishLoading; both do nothing when it is
	/// unassigned.
	/// </summary>
	public Transform LoadingScreen;

	/// <summary>
	/// Holds the start time while open, then becomes elapsed whole seconds in OnDisable.
	/// </summary>
	private float spentTime;

	private float pauseStartTime;

	/// <summary>
	/// Semicolon-joined descriptions of the products tapped while open; a length over 1 marks that
	/// a purchase was attempted.
	/// </summary>
	private string clickedInApp = string.Empty;

	private static Dictionary<string, int> cdv;

	private static Dictionary<string, int> cdw;

	private static Dictionary<string, int> cdx;

	/// <summary>
	/// Rows paired by index with InAppData; each needs a StoreSKU component, a child "Text" and a
	/// "btn-buy/Text" label.
	/// </summary>
	public List<Transform> lstShopTransforms = new List<Transform>();

	/// <summary>
	/// Shared across instances: read by Start, OnDisable and the purchase handlers, and reset to
	/// empty at the end of OnDisable.
	/// </summary>
	public static string lastScreen = string.Empty;

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			// OnClose runs after the same 0.5 s that input is blocked, so a second tap cannot
			// queue another back navigation.
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton.transform, GameUIController.ButtonTypes.close_button);
			Invoke("OnClose", 0.5f);
		}
	}

	private void OnClose()
	{
		StackManager.instance.OnBackButtonPressed();
	}

	private void OnEnable()
	{
		InAppDataManager.instance.InitInAppProducts();
		// Subscribed here and removed in OnDisable, so the handler is attached once per enable and
		// a disabled shop gets no purchase results.
		InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
		SetShopData();
		Invoke("AfterSpawnShopscreen", 1f);
		UserProfile.instance.UpdateShopOpenCount();
		// Start point for the time measurement; OnApplicationFocus shifts it to exclude time in
		// the background.
		spentTime = Time.realtimeSinceStartup;
		Invoke("DisplaySalePopup", 0.5f);
	}

	private void DisplaySalePopup()
	{
		// The theme sale shows only while a theme is available, its per-theme shown count is below
		// the required total and the session count is past the threshold; otherwise a pending
		// startup offer is shown.
		if (UserProfile.ThemeAvailble && PlayerPrefs.GetInt("ThemeSpecialSale_" + UserProfile.CurrentTheme + string.Empty, 0) < UserProfile.instance.TotalRequiredSalesCount && UserProfile.instance.TotalDisplaySessionCount > UserProfile.instance.DisplaySessioncount)
		{
			GameObject gameObject = StackManager.instance.SpawnUIScreen("ThemeSale_nonPaying_1", false);
			gameObject.GetComponent<ThemeSale_Single>().lastScreen = "Shop Screen";
			gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, -3000f);
		}
		else if (StartupOfferController.instance.isStartupOfferAvailable && StartupOfferController.instance.doShowOnShopScreen)
		{
			// Cleared before showing so the startup offer appears at most once from this screen.
			StartupOfferController.instance.doShowOnShopScreen = false;
			StartupOfferController.instance.ShowStartupOffer("ShopScreen");
		}
	}

	private void Start()
	{
		if (GamePlayUI.instance != null)
		{
			GamePlayUI.instance.isGamePaused = true;
		}
		// Rescue, life and power sources also set NotEnoughConditionTriggerd to 1; any other
		// source logs nothing.
		switch (lastScreen)
		{
		case "LifeScreen":
			PlayerPrefs.SetInt("NotEnoughConditionTriggerd", 1);
			FlurryController.instance.LogFlurryEvent("Shop_Open", "Main_Shop_Open_From", "Not_Enough_Energy", FlurryController.AnalyticsPlatforms.FBAmazon);
			break;
		case "Rescue":
		case "Rescue-Ad":
			PlayerPrefs.SetInt("NotEnoughConditionTriggerd", 1);
			FlurryController.instance.LogFlurryEvent("Shop_Open", "Main_Shop_Open_From", "Rescue", FlurryController.AnalyticsPlatforms.FBAmazon);
			break;
		case "powerPurchase1":
		case "powerPurchase2":
		case "powerPurchase3":
		case "powerPurchase4":
		case "powerPurchase5":
		case "powerPurchase6":
		case "powerPurchase7":
		case "powerPurchase8":
		case "powerPurchase9":
		case "powerPurchase10":
			PlayerPrefs.SetInt("NotEnoughConditionTriggerd", 1);
			FlurryController.instance.LogFlurryEvent("Shop_Open", "Main_Shop_Open_From", "Power", FlurryController.AnalyticsPlatforms.FBAmazon);
			break;
		case "EpisodeScreen":
			FlurryController.instance.LogFlurryEvent("Shop_Open", "Main_Shop_Open_From", "Episode_Screen", FlurryController.AnalyticsPlatforms.FBAmazon);
			break;
		}
	}

	private void AfterSpawnShopscreen()
	{
		if (lastScreen == "LifeScreen")
		{
			StackManager.instance.invokeScreenStatusMethod(true, base.transform.name);
		}
	}

	private void OnDisable()
	{
		// Label sent to the database as the shop's source.
		string text = string.Empty;
		InAppDataManager.OnPurchaseCompleted -= OnPurchaseCompletedEvent;
		if (lastScreen == "Rescue")
		{
			text = "Rescue";
			StackManager.instance.SpawnUIScreen("Rescue", false, 0.5f);
		}
		else if (lastScreen == "Rescue-Ad")
		{
			text = "Rescue-Ad";
			StackManager.instance.SpawnUIScreen("Rescue-Ad", false, 0.5f);
		}
		else if (lastScreen.Contains("powerPurchase"))
		{
			// Maps "powerPurchaseN" to a label and id N; an unmatched string containing
			// "powerPurchase" leaves num at 0 and reopens nothing.
			int num = 0;
			switch (lastScreen)
			{
			case "powerPurchase1":
				text = "Sugar Surge";
				num = 1;
				break;
			case "powerPurchase2":
				text = "Scoop Power";
				num = 2;
				break;
			case "powerPurchase3":
				text = "Swap Power";
				num = 3;
				break;
			case "powerPurchase4":
				text = "Glacier Maker";
				num = 4;
				break;
			case "powerPurchase5":
				text = "Rocket Power";
				num = 5;
				break;
			case "powerPurchase6":
				text = "Plus Power";
				num = 6;
				break;
			case "powerPurchase7":
				text = "Rainbow";
				num = 7;
				break;
			case "powerPurchase8":
				text = "Bomb + Plus";
				num = 8;
				break;
			case "powerPurchase9":
				text = "Rocket Pop";
				num = 9;
				break;
			case "powerPurchase10":
				text = "Bomb + Stripe";
				num = 10;
				break;
			}
			if (num != 0)
			{
				// A bundle bought in the shop suppresses reopening the power popup, and the flag
				// is reset so it affects only this close.
				bool flag = true;
				if (UserProfile.instance.HasPurchasedPowerBundle)
				{
					flag = false;
					UserProfile.instance.HasPurchasedPowerBundle = false;
				}
				// Ids 7 to 10 reopen PowerPurchase at z -1300; ids 1 to 6 reopen the gameplay
				// variant.
				if (num > 6)
				{
					if (flag)
					{
						GameObject gameObject = StackManager.instance.SpawnUIScreen("PowerPurchase", false, 0.5f);
						if (gameObject != null)
						{
							gameObject.GetComponent<PowerPurchase>().Power_Id = num;
							gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(gameObject.GetComponent<RectTransform>().anchoredPosition3D.x, gameObject.GetComponent<RectTransform>().anchoredPosition3D.y, -1300f);
						}
					}
				}
				else if (flag)
				{
					GameObject gameObject2 = StackManager.instance.SpawnUIScreen("PowerPurchase_Gameplay", false, 0.5f);
					if (gameObject2 != null)
					{
						gameObject2.GetComponent<PowerPurchase_Gameplay>().Power_Id = num;
					}
				}
			}
		}
		else if (lastScreen == "EpisodeScreen")
		{
			text = "Episode";
		}
		else if (lastScreen == "LifeScreen")
		{
			text = "Life";
		}
		else
		{
			text = lastScreen;
		}
		if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
		{
			GamePlayUI.instance.isGamePaused = false;
		}
		// Elapsed seconds rounded up, e.g. 12.3 s becomes 13; a negative result is replaced with a
		// random whole number from 3 to 6.
		spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);
		if (spentTime < 0f)
		{
			spentTime = UnityEngine.Random.Range(3, 7);
		}
		if (Constants.AWSSync)
		{
			DataBaseManager.instance.InsertUserShopDetails(text, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), "Shop Screen");
			// The shop count is reset only after it has been recorded with this visit.
			if (clickedInApp.Length > 1)
			{
				UserProfile.instance.ResetShopCountOnPurchase();
			}
		}
		lastScreen = string.Empty;
	}

	private void ShowLoading()
	{
		if (LoadingScreen != null)
		{
			LoadingScreen.gameObject.SetActive(true);
		}
	}

	private void OnApplicationFocus(bool isFocus)
	{
		if (isFocus)
		{
			// Moving the start forward by the paused span removes it from the elapsed time, e.g.
			// start 100, pause at 130, resume at 190 gives start 160 and a close at 200 counts 40
			// s.
			spentTime += Mathf.Ceil(Time.realtimeSinceStartup) - pauseStartTime;
		}
		else
		{
			pauseStartTime = Mathf.Ceil(Time.realtimeSinceStartup);
		}
	}

	private void FinishLoading()
	{
		if (LoadingScreen != null)
		{
			LoadingScreen.gameObject.SetActive(false);
		}
	}

	private void SetShopData()
	{
		int num = 0;
		foreach (Transform lstShopTransform in lstShopTransforms)
		{
			// InAppData must have at least as many entries as there are rows.
			SkuData skuData = InAppDataManager.instance.InAppData[num];
			lstShopTransform.GetComponent<StoreSKU>().sku = skuData.sku;
			lstShopTransform.GetComponent<StoreSKU>().isConsumable = ((skuData.isconsumable != 1) ? false : true);
			// rewardtext must be an integer; "12500" shows as "12,500", and a value that is not
			// numeric throws a FormatException.
			lstShopTransform.Find("Text").GetComponent<Text>().text = int.Parse(skuData.rewardtext).ToString("##,#", CultureInfo.InvariantCulture);
			lstShopTransform.Find("btn-buy").Find("Text").GetComponent<Text>().text = skuData.price;
			num++;
		}
		// Reordering applies only to players with at least one in-app purchase.
		if (UserProfile.GetTotalInAppCount() < 1)
		{
			return;
		}
		foreach (Transform lstShopTransform2 in lstShopTransforms)
		{
			if (lstShopTransform2.name != "Coin-2" && lstShopTransform2.name != "Coin-5")
			{
				// Each row but Coin-2 and Coin-5 is moved to the top in turn, so those rows end
				// ahead of the two coins in reverse list order.
				lstShopTransform2.SetAsFirstSibling();
			}
		}
	}

	public void OnPurchaseButtonPressed(Button btn)
	{
		// Input stays blocked until OnPurchase fails early or OnPurchaseCompletedEvent restores
		// it.
		InputController.instance.DisableInput();
		GameUIController.instance.OnButtonTap(btn.transform, GameUIController.ButtonTypes.green_button_type_2);
		StartCoroutine("OnPurchase", btn);
	}

	private IEnumerator OnPurchase(Button btn)
	{
		yield return new WaitForSeconds(0.4f);
		if (!UserProfile.instance.isInternetAvailable())
		{
			InputController.instance.EnableInput();
			StackManager.instance.ShowMessage("txt_error", "msg_internet", false);
		}
		else if (btn.transform.parent.GetComponent<StoreSKU>() != null)
		{
			// The SKU and consumable flag come from the StoreSKU that SetShopData filled on the
			// button's parent row.
			string sku = btn.transform.parent.GetComponent<StoreSKU>().sku;
			bool isConsumable = btn.transform.parent.GetComponent<StoreSKU>().isConsumable;
			if (clickedInApp.Length > 1)
			{
				clickedInApp += ";";
			}
			SkuData skuDataForKey = InAppDataManager.instance.GetSkuDataForKey(sku);
			if (skuDataForKey != null)
			{
				clickedInApp += skuDataForKey.inappdescription;
			}
			InAppDataManager.instance.PurchaseProduct(sku);
		}
		else
		{
			InputController.instance.EnableInput();
		}
	}

	private int GetCurrentTimeStamp()
	{
		// Whole seconds since the Unix epoch in UTC, truncated to int.
		return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
	}

	public int GetCurrentDay()
	{
		if (PlayerPrefs.GetString("FirstLaunchTimeStamp", string.Empty) != string.Empty && PlayerPrefs.GetString("FirstLaunchTimeStamp", string.Empty) != string.Empty)
		{
			// Days since the stored first launch, rounded up: 1 s gives day 1, 86401 s gives day
			// 2; -1 when the key is empty. A value that is not numeric makes float.Parse throw.
			float num = (float)GetCurrentTimeStamp() - float.Parse(PlayerPrefs.GetString("FirstLaunchTimeStamp", string.Empty));
			return Mathf.CeilToInt(num / 86400f);
		}
		return -1;
	}

	private int FlurryInappreasonId()
	{
		// Rescue-Ad, powerPurchase7 to 10 and unknown sources fall back to 8, the same id as
		// EpisodeScreen.
		int result = 8;
		switch (lastScreen)
		{
		case "Rescue":
			result = 1;
			break;
		case "powerPurchase1":
			result = 2;
			break;
		case "powerPurchase2":
			result = 3;
			break;
		case "powerPurchase3":
			result = 4;
			break;
		case "powerPurchase4":
			result = 5;
			break;
		case "powerPurchase5":
			result = 6;
			break;
		case "powerPurchase6":
			result = 7;
			break;
		case "EpisodeScreen":
			result = 8;
			break;
		case "LifeScreen":
			result = 9;
			break;
		case "BoostScreen":
			result = 10;
			break;
		}
		return result;
	}

	private void OnPurchaseCompletedEvent(string ProductId, bool didSucceded)
	{
		// Input is restored whatever the result, since OnPurchase leaves it disabled when a
		// purchase starts.
		InputController.instance.EnableInput();
		if (didSucceded)
		{
			// Logging and the failure message happen only when this shop is the top screen, so
			// results arriving while another screen covers it are ignored here.
			if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == base.transform.name)
			{
				int num = FlurryInappreasonId();
				UserProfile.instance.FlurryForInapp(ProductId, lastScreen, num);
			}
		}
		else if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == base.transform.name)
		{
			StackManager.instance.ShowMessage("txt_note", "txt_inapp_fail");
		}
	}

	private string RemoveCurrenncySymbol(string str)
	{
		// Keeps only digits and dots, e.g. "$4.99" becomes "4.99"; a comma decimal such as "4,99"
		// becomes "499".
		str = Regex.Replace(str, "[^0-9.]", string.Empty);
		return str;
	}
}
