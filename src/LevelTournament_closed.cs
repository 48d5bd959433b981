/*
 * Handles the tournament-closed popup. On enable it raises the close event for the current
 * tournament type, clears the stack's close-flow flag, and shows the image for that type. On
 * disable it stops the tournament and restarts the episode state while the episode screen is
 * active. It also pops a boost screen left on top of the stack.
 */
using UnityEngine;

using LannoLin.Controllers;
using UnityEngine.UI;

public class LevelTournament_closed : MonoBehaviour
{
    public Image img_level5;
    public Image img_Level10;

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton.transform, GameUIController.ButtonTypes.close_button);
            OnClose();
        }
    }
    private void OnEnable()
    {
        Singleton<LevelTournamentManager>.Instance.InvokeTournamentCloseEvent(Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType);
        StackManager.instance.DoCheckTournamentCloseFlow = false;
        // Level_5 shows the level-5 image; any other type shows the level-10 image.
        if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
        {
            img_level5.gameObject.SetActive(true);
            img_Level10.gameObject.SetActive(false);
        }
        else
        {
            img_Level10.gameObject.SetActive(true);
            img_level5.gameObject.SetActive(false);
        }
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
        // This runs only when the episode screen exists and its GameObject is active. It stops the
        // tournament, resets the episode number, and restarts StateManager.
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.transform.gameObject.activeSelf)
        {
            Singleton<LevelTournamentManager>.Instance.StopTournament();
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
        if (StackManager.instance.PeekScreen() != null)
        {
            // A boost screen for either tournament type left on top of the stack is popped, so it
            // does not stay after the popup closes.
            if (StackManager.instance.PeekScreen().name == "LevelTournament_5_Boost" || StackManager.instance.PeekScreen().name == "LevelTournament_10_Boost")
            {
                StackManager.instance.PopScreeen();
            }
        }
    }
}
