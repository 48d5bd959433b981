/*
 * Pop-up for a closed league entry: it resets the current tournament details when shown, closes
 * through the screen stack half a second after an OK or close tap, and asks the episode screen
 * manager for the tournament pop-up when disabled.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class League_EntryClose : MonoBehaviour
{
    /// <summary>
    /// The closed entry ends the current tournament: its details are reset when the pop-up shows.
    /// </summary>
    void OnEnable()
    {
        Singleton<LeagueManager>.Instance.ResetCurrentTournamentDetails();
    }
    public void OnOkButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.green_button_type_2);
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnCloseButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);
            Invoke("OnClose", 0.5f);
        }
    }

    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed();
    }

    /// <summary>
    /// The null check lets this pop-up close safely when no episode screen manager exists.
    /// </summary>
    private void OnDisable()
    {
        if (EpisodeScreenManager.instance != null)
            EpisodeScreenManager.instance.CheckForTournamentPopup();
    }
}
