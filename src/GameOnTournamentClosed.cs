/*
 * Tournament-over screen. Each enable logs an analytics screen name. On start it clears the
 * controller's doShowCloseScreen flag, briefly blocks input and fills its localized description.
 * Pressing close plays the button tap, locks input for half a second and then navigates back.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class GameOnTournamentClosed : MonoBehaviour {

	public Text text_Content;

	private void OnEnable()
	{
		FirebaseController.analytics.LogScreenName(ScreenName.ghost_tournament_closed.ToString());
	}

	// Use this for initialization
	void Start () {
    
        // Clears the controller's doShowCloseScreen flag.
        Singleton<GameOnController>.Instance.doShowCloseScreen = false;
		InputController.instance.DisableInputForDelay(1);
        // Passes a formation that pairs the "###" token with "10" to the localized description.
        text_Content.setFormattedTextWithID("txtTournamentOverDesc", new TextFormation("###", "10"));
	}

	public void OnClosePressed (Transform clickedButton) {
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
		// The 0.5 second delay matches the input lock, so the tap feedback finishes before the
		// screen closes.
		Invoke("OnClose", 0.5f);
	}

	private void OnClose()
	{
		StackManager.instance.OnBackButtonPressed(true);
	}
}
