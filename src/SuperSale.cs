/*
 * Shows a sale popup whose price, discount text and product SKU depend on whether the in-app offer
 * manager reports an active offer. Tapping buy disables input and, after 0.5 s, either shows a
 * no-internet message or starts the purchase. The purchase-completed event, subscribed while the
 * popup is enabled, re-enables input, records the purchase and closes the popup if it is on top of
 * the stack. On disable, it returns to a rescue screen it came from and, when Constants.AWSSync is
 * on, logs the time spent and any product bought.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperSale : MonoBehaviour
{

	string sku = string.Empty;
	string price = string.Empty;
	string offervalue = string.Empty;
	[HideInInspector]
	public string lastScreen = string.Empty;
	/// <summary>
	/// Stays empty unless a successful purchase found SKU data; OnDisable treats a length over 1 as
	/// a purchase having been made and resets the shop count.
	/// </summary>
	string clickedInApp = string.Empty;
	public Text txt_coins;
	public Text txt_offer;
	public Text txt_offertime;
	public Text txt_timer;
	public Button btnBuy;

	/// <summary>
	/// Holds the realtime value at enable, and OnDisable turns it into elapsed whole seconds.
	/// </summary>
	private float spentTime = 0;
	private float pauseStartTime = 0;

	private string screenNameForDB = string.Empty;

	void OnEnable()
	{
		InAppDataManager.OnPurchaseCompleted += OnPurchaseCompletedEvent;
		UserProfile.instance.UpdateShopOpenCount();
		LocalizationExtention.setTextWithID(txt_coins, "txt_coins_TB");
		LocalizationExtention.setTextWithID(txt_offertime, "txt_specialoffertime");
		//set sku to be purchased

		if (InAppoffersManager.instance.IsOfferActive() == 1)
		{
			btnBuy.transform.Find("Text").GetComponent<Text>().text = "$ 0.99";
			txt_offer.text = "80%";
			// The localized texts carry a "###" placeholder that is replaced with a number. Both
			// branches use the same numbers, so only the price label, discount text and SKU differ
			// between them.
			txt_offertime.text = txt_offertime.text.Replace("###", "48");
			txt_coins.text = txt_coins.text.Replace("###", "80");
			sku = "com.icecream.match.3.puzzle.specialoffer02";
		}
		else
		{
			btnBuy.transform.Find("Text").GetComponent<Text>().text = "$ 2.99";
			txt_offer.text = "40%";
			txt_offertime.text = txt_offertime.text.Replace("###", "48");
			txt_coins.text = txt_coins.text.Replace("###", "80");
			sku = "com.icecream.match.3.puzzle.specialoffer01";
		}
		spentTime = Time.realtimeSinceStartup;
	}

	void Start()
	{
		// Start runs once, after the first OnEnable, so only the lastScreen value set by then
		// counts. Any value other than "Rescue", including "Rescue-Ad", is logged as "Episode".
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
		if (lastScreen == "Rescue")
			LannoLin.Controllers.StackManager.instance.SpawnUIScreen("Rescue", false, 0.7f);
		else if (lastScreen == "Rescue-Ad")
		{
			LannoLin.Controllers.StackManager.instance.SpawnUIScreen("Rescue-Ad", false, 0.7f);
		}

		// For example, enabled at 100.2 s and disabled at 112.7 s gives Ceil(12.5) = 13 seconds. A
		// negative result is replaced by a random whole number from 3 to 6.
		spentTime = Mathf.Ceil(Time.realtimeSinceStartup - spentTime);
		if (spentTime < 0)
		{
			spentTime = Random.Range(3, 7);
		}
		if (Constants.AWSSync)
		{
			DataBaseManager.instance.InsertUserShopDetails(screenNameForDB, spentTime, clickedInApp, UserProfile.instance.GetShopCountBeforePurchase(), "Super Sale");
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
			// Adding the unfocused gap to the stored start time leaves that gap out of the elapsed
			// time. For example, enabled at 10, focus lost at 20 and regained at 50 gives
			// spentTime 40, so a disable at 60 logs 20 seconds.
			spentTime = spentTime + (Mathf.Ceil(Time.realtimeSinceStartup) - pauseStartTime);
		}
		else
		{
			pauseStartTime = Mathf.Ceil(Time.realtimeSinceStartup);
		}
	}

	public void OnBuyButtonPressed(Transform clicked)
	{
		LannoLin.Controllers.InputController.instance.DisableInput();
		LannoLin.Controllers.GameUIController.instance.OnButtonTap(clicked.transform, LannoLin.Controllers.GameUIController.ButtonTypes.green_button_type_2, true);
		// The delay lets the button tap effect play before the purchase or error message appears.
		Invoke("OnPurchase", 0.5f);
	}

	void OnPurchase()
	{
		if (!UserProfile.instance.isInternetAvailable())
		{
			LannoLin.Controllers.InputController.instance.EnableInput();
			LannoLin.Controllers.StackManager.instance.ShowMessage("txt_error", "msg_internet", false);
		}
		else
		{
			if (sku != string.Empty)
				InAppDataManager.instance.PurchaseProduct(sku);
		}
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (LannoLin.Controllers.InputController.canInput)
		{
			LannoLin.Controllers.InputController.instance.DisableInputForDelay(0.5f);
			LannoLin.Controllers.GameUIController.instance.OnButtonTap(clickedButton.transform, LannoLin.Controllers.GameUIController.ButtonTypes.close_button, true);
			Invoke("OnClose", 0.5f);
		}
	}

	void OnClose()
	{
		LannoLin.Controllers.StackManager.instance.OnBackButtonPressed(true);
	}

	void OnPurchaseCompletedEvent(string ProductId, bool didSucceded)
	{
		// Input is re-enabled on both success and failure, because OnBuyButtonPressed disabled it
		// with no timeout.
		LannoLin.Controllers.InputController.instance.EnableInput();
		if (didSucceded)
		{
			bool isOpenRescue = false;
			OrientationDetector.instance.DebugLogError("super sale lastScreen : " + lastScreen);
			// Clearing lastScreen stops OnDisable from respawning the rescue screen itself.
			// Instead, the stack manager is flagged through doOpenRescueAfterSuccess when a
			// product id is present.
			if (lastScreen == "Rescue" || lastScreen == "Rescue-Ad")
			{
				isOpenRescue = true;
				lastScreen = string.Empty;
			}
			if (ProductId != string.Empty)
			{
				LannoLin.Controllers.StackManager.instance.doOpenRescueAfterSuccess = isOpenRescue;
				SkuData data = InAppDataManager.instance.GetSkuDataForKey(ProductId);
				if (data != null)
					UserProfile.instance.CreatePurchaseDetailsNode(ProductId, data.price, UserProfile.CurrencyBalance, -1);
				PlayerPrefs.SetInt("PurchaseStatus", 1);
				if (data != null)
				{
					clickedInApp = data.inappdescription;
				}
			}
			OrientationDetector.instance.DebugLogError("super sale OpenRescue : " + isOpenRescue);
			// The popup closes itself only when it is the screen on top of the stack.
			if (LannoLin.Controllers.StackManager.instance.PeekScreen() != null &&
				 LannoLin.Controllers.StackManager.instance.PeekScreen().name == transform.name)
			{
				LannoLin.Controllers.StackManager.instance.OnBackButtonPressed(true);
			}

			if (PlayerPrefs.GetInt("offerFinishedFor", 0) > 0)
			{
				EpisodeScreen.instance.transform.Find("left-side-panel/sale-container/btn-sale").parent.gameObject.SetActive(false);
			}
		}
		else
		{
			LannoLin.Controllers.StackManager.instance.ShowMessage("txt_note", "txt_inapp_fail", false);
		}
	}
}
