/*
 * Shows a connection error popup that keeps gameplay paused while it is up and opens the Rescue
 * screen when it goes away. Every button plays its own tap style and then, after 0.5 seconds,
 * closes the popup through StackManager's back action. Disabling the object unpauses the game and
 * spawns Rescue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class rescue_connectionError : MonoBehaviour {
    public Button btnPositive;
    public Button btnNegative;
    public Button btnClose;
    /// <summary>
    /// The pause flag is set again after one second, and then the popup is moved to z -700 in its
    /// RectTransform.
    /// </summary>
    IEnumerator Start () {
		if(GamePlayUI.instance != null)
			GamePlayUI.instance.isGamePaused =true;
		yield return new WaitForSeconds(1);
		if(GamePlayUI.instance != null)
			GamePlayUI.instance.isGamePaused =true;
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,0,-700);
	}
	
    public void OnClosePressed(Transform clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
        Invoke("OnClose", 0.5f);
    }
    public void OnPositionPressed(Button clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.green_button_type_2, true);
        Invoke("OnClose", 0.5f);
    }
    public void OnNegativePressed(Button clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.purple_button, true);
        Invoke("OnClose", 0.5f);
    }

    void OnEnable()
    {
        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.isGamePaused = true;
        }
    }
    void OnDisable()
    {
        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.isGamePaused = false;
        }
        // This runs on any disable, not only after a button press.
        StackManager.instance.SpawnUIScreen("Rescue", false, 0.7f);
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }
}
