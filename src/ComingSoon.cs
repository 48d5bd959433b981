/*
 * Pauses gameplay while a coming-soon screen is shown. When the screen is disabled, it sets the
 * current episode number and unpauses unless a shop screen is on top of the stack. Each button
 * handler plays a tap effect and blocks input for half a second. After that same delay, OnClose
 * runs the stack's back action, so the back step waits for the tap effect.
 */
using UnityEngine;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine.UI;

public class ComingSoon : MonoBehaviour {
	/// <summary>
	/// A value of -1 means unset, and OnDisable then falls back to the profile's in-game episode
	/// count.
	/// </summary>
	public int CurrentEpisodeNumber = -1;

	public void OnClosePressed (Transform clickedButton) {
		
		InputController.instance.DisableInputForDelay (0.5f);
		GameUIController.instance.OnButtonTap ( clickedButton,GameUIController.ButtonTypes.close_button,true );
		Invoke ("OnClose",0.5f);
	}

	public void OnPositionPressed ( Button clickedButton ) {
		InputController.instance.DisableInputForDelay (0.5f);
		GameUIController.instance.OnButtonTap ( clickedButton,GameUIController.ButtonTypes.green_button_type_2,true );
		Invoke ("OnClose", 0.5f);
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
		EpisodeScreenManager.instance.EnableNavigationbutton ();
		EpisodeScreenManager.instance.PagingForComingSoon ();
	}

	void OnDisable () {
		if(CurrentEpisodeNumber != -1){
			EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = CurrentEpisodeNumber;
		}else {
		EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.InGameEpisodes;
		}
		GameObject screenStack = LannoLin.Controllers.StackManager.instance.PeekScreen ();
		// The game stays paused if a ShopScreen is left on top. If the stack is empty, the game is
		// unpaused.
		if (screenStack && screenStack.name != "ShopScreen") {
			if (GamePlayUI.instance) {
				GamePlayUI.instance.isGamePaused = false;
			}
		} else {
			if (!screenStack && GamePlayUI.instance) {
				GamePlayUI.instance.isGamePaused = false;
			}
		}
		EpisodeScreenManager.instance.EnableNavigationbutton ();
		EpisodeScreenManager.instance.PagingForComingSoon ();
	}

	void OnClose () {
		LannoLin.Controllers.StackManager.instance.OnBackButtonPressed (true);
	}
}
