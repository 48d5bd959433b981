/*
 * Shows the tournament-over screen: Start clears the controller's close-screen flag, resets its
 * tournament data and fills the description text with "10" in place of "###".
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class CandyTournamentClosed : MonoBehaviour 
{
	public Text text_Content;
	void OnEnable()
	{
		FirebaseController.analytics.LogScreenName(ScreenName.ghost_tournament_closed.ToString());
	}
	void Start()
	{
		Singleton<CandyTournamentController>.Instance.doShowCloseScreen = false;
		InputController.instance.DisableInputForDelay (1f);
		Singleton<CandyTournamentController>.Instance.ResetTournamentData ();
		text_Content.setFormattedTextWithID ("txtTournamentOverDesc", new TextFormation ("###", "10"));
	}
	public void OnClosePressed (Transform clickedButton) 
	{
		InputController.instance.DisableInputForDelay (0.5f);
		GameUIController.instance.OnButtonTap (clickedButton, GameUIController.ButtonTypes.close_button, true);
		// OnClose runs by name after 0.5 seconds, the same span for which input was just disabled.
		Invoke ("OnClose", 0.5f);
	}
	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed (true);
	}
}
