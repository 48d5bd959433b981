/*
 * Closes a spin help popup: it blocks input for 0.5 seconds, plays the close-button tap, and pops
 * the screen after the same delay.
 */
using UnityEngine;
using LannoLin.Controllers;

public class Spin_Help : MonoBehaviour {

	public void OnClosePressed(Transform clickedButton)
	{
        InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
		Invoke("OnClose", 0.5f);
	}

	void OnClose()
	{
		LannoLin.Controllers.StackManager.instance.OnBackButtonPressed(true);
    }
}
