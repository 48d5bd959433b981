/*
 * Screen handlers where the close and OK buttons run the same sequence. Each one acts only while
 * input is enabled, blocks input briefly, plays the close-button tap, and then, after a short
 * delay, pops this screen through the stack manager.
 */
using UnityEngine;
using LannoLin.Controllers;

#region GameSpecificDisplayInfoScreen
public class GameOnInfoScreen : MonoBehaviour
{
    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            // The 0.5 s block outlasts the 0.3 s wait before OnClose, so input stays off until the
            // close has run.
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
            // Invoke looks up OnClose by its string name, so renaming that method stops the close
            // without a compile error.
            Invoke("OnClose", 0.3f);
        }
    }

    public void OnOkButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
            Invoke("OnClose", 0.3f);
        }
    }

    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }
}
#endregion
