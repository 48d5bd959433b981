/*
 * Shows a generic popup with a title, content and three buttons, and pauses gameplay while it is
 * enabled. Every button plays its tap effect and blocks input for 0.5 seconds. After the same
 * delay, it runs the stack's back action and starts the match hint if one exists. On disable, the
 * game stays paused if the next screen is a shop, rescue, power purchase or sale screen.
 * Otherwise, or when the stack is empty, the game is unpaused.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class CommonPopup : MonoBehaviour {
	public Text txtTitle;
	public Text txtContent;
	public Button btnPositive;
	public Button btnNegative;
	public Button btnClose;
	// Use this for initialization.
	IEnumerator Start () {
		// One second after start, the popup is centred and moved to z -1500, rather than at once.
		yield return new WaitForSeconds (1f);
		GetComponent <RectTransform>().anchoredPosition3D = new Vector3 (0, 0, -1500);
	}
	public void OnClosePressed (Transform clickedButton) {
		InputController.instance.DisableInputForDelay (0.5f);
		GameUIController.instance.OnButtonTap ( clickedButton,GameUIController.ButtonTypes.close_button,true );
		Invoke ("OnClose",0.5f);
	}

	public void OnPositionPressed ( Button clickedButton ) {
		InputController.instance.DisableInputForDelay (0.5f);
		GameUIController.instance.OnButtonTap ( clickedButton,GameUIController.ButtonTypes.green_button_type_2,true );
		Invoke ("OnClose",0.5f);
	}

	public void OnNegativePressed ( Button clickedButton ) {
		InputController.instance.DisableInputForDelay (0.5f);
		GameUIController.instance.OnButtonTap ( clickedButton,GameUIController.ButtonTypes.purple_button,true );
		Invoke ("OnClose",0.5f);
	}

	void OnEnable () {
		if (GamePlayUI.instance) {
			GamePlayUI.instance.isGamePaused = true;
		}
	}
	
	void OnDisable () {
		GameObject screenStack = LannoLin.Controllers.StackManager.instance.PeekScreen ();
		if (screenStack && screenStack.name != "ShopScreen" && screenStack.name != "Rescue" &&
			!screenStack.name.Contains("PowerPurchase") && screenStack.name !="SuperSaleShopScreen") {
			if (GamePlayUI.instance) {
				GamePlayUI.instance.isGamePaused = false;
			}
		}else {
			if (!screenStack && GamePlayUI.instance) {
				GamePlayUI.instance.isGamePaused = false;
			}
		}
	}
	
	void OnClose () {
		LannoLin.Controllers.StackManager.instance.OnBackButtonPressed (true);
		if(MatchIndicator.instance != null)
		{
			MatchIndicator.instance.StartHint ();
		}
	}
}
