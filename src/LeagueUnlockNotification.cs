/*
 * Pop-up that shows the level at which leagues unlock and closes through the back-button stack.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class LeagueUnlockNotification : MonoBehaviour
{
    public Text txtUnlockedAt;
    private void Start()
    {
        // Uses the remote config minimum level plus one, so 19 displays as 20.
        txtUnlockedAt.setFormattedTextWithID("txtUnlockAt", new TextFormation("###", (FirebaseController.remoteConfig.league_tournament_min_level+1).ToString()));
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        // Blocks input for half a second, plays the tap, then closes 0.25 s later.
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
            Invoke("OnCloseButton", 0.25f);
        }
    }

    void OnCloseButton()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }
}
