/*
 * Shows the tournament-closed message with "###" replaced by 10 and blocks input for one second.
 * Its close button goes back after a 0.5 s tap effect. On disable it resets tournament data and
 * asks LeagueManager to show its status-change screen.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class TournamentClosedScreen : MonoBehaviour
{
    public Text text_Content;
    
    private void Start()
    {
        // Cleared at start, so doShowCloseScreen is false from the time this screen starts.
        TournamentController.instance.doShowCloseScreen = false;
        InputController.instance.DisableInputForDelay(1f);
        text_Content.setFormattedTextWithID( "txt_tournament_closed_msg", new TextFormation("###", "" + 10));

    }
    
    public void OnClosePressed(Transform clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);
        Invoke("OnClose", 0.5f);
    }
    
    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }
    
    private void OnDisable()
    {
        // Both calls run on every disable, however the screen was closed.
        TournamentController.instance.ResetTournamentData();
        LeagueManager.Instance.DisplayLeagueStatusChangeScreen();
    }
}
