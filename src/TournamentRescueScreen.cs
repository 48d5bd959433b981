/*
 * Shows the tournament blast count when a tournament game needs rescue. Continue sets a flag that
 * makes OnDisable spawn the "Rescue" screen; any other way of closing reports the rescue as
 * finished without continuing. The toggle handler flips the PlayerPrefs value
 * "TournamentShowRescue" between 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class TournamentRescueScreen : MonoBehaviour
{
    public Text txtScore;
    /// <summary>
    /// Set only by Continue and read in OnDisable, which clears it, so a later close of this screen
    /// defaults to finishing the rescue.
    /// </summary>
    private bool isContinueButtonClicked;

    private void OnEnable()
    {
        txtScore.text = GamePlay.instance.TournamentBlastCounter.ToString();
        // isRescueDone is cleared each time this screen is enabled.
        GamePlayUI.instance.isRescueDone = false;
        InputController.instance.DisableInputForDelay(1f);
    }

    public void OnSelectAllButtonPressed(bool state)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
        }
        // The state argument is not used; each call flips the stored value, so a missing key, read
        // as 0, becomes 1.
        if (PlayerPrefs.GetInt("TournamentShowRescue", 0) == 0)
        {
            PlayerPrefs.SetInt("TournamentShowRescue", 1);
        }
        else
        {
            PlayerPrefs.SetInt("TournamentShowRescue", 0);
        }
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnContinuePressed(Transform clickedButton)
    {
        OrientationDetector.instance.DebugLogError("CanInput: " + InputController.canInput);
        if (InputController.canInput)
        {
            // The flag is set before the delayed close, so it is already true when OnDisable runs.
            isContinueButtonClicked = true;
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1);
            Invoke("OnClose", 0.5f);
        }
    }

    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    private void OnDisable()
    {
        if (isContinueButtonClicked)
        {
            isContinueButtonClicked = false;
            // Opens the "Rescue" screen once this screen is gone; closing by any other route calls
            // OnGameRescueFinished(false, false) instead.
            StackManager.instance.SpawnUIScreen("Rescue", false, 0f);
        }
        else
        {
            GamePlayUI.instance.OnGameRescueFinished(false, false);
        }
    }
}
