/*
 * Start screen for the candy tournament: each enable logs the screen and queues the avatar
 * selection popup when the user has no chosen name. Start clears the controller's
 * doShowStartScreen flag, locks input and plays the screen's sound after 0.75 seconds. Closing
 * goes through the stack manager, and the play button first queues the boost screen.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class CandyTournamentStartScreen : MonoBehaviour
{
    public AudioClip a_audio;

    #region (  State Management  )

    void OnEnable()
    {
        FirebaseController.analytics.LogScreenName(ScreenName.ghost_tournament_start.ToString());

        // A guest name, a name equal to the short unique id, or an empty name counts as no chosen
        // name.
        if (UserProfile.instance.GetUserName() == "Guest User" || UserProfile.instance.GetUserName() == UserProfile.instance.GetShortUniqueId() || string.IsNullOrEmpty(UserProfile.instance.GetUserName()))
        {
            EpisodeScreenManager.AddDetailsInPopupList(new PopupQueue("UserAvatarSelection", true, PopupPriority.RuntimeCondition));
        }
    }

    IEnumerator Start()
    {
        FirebaseController.analytics.LogScreenName(ScreenName.blast_tournament_start.ToString());

        Singleton<CandyTournamentController>.Instance.doShowStartScreen = false;

        InputController.instance.DisableInputForDelay(1f);
        yield return new WaitForSeconds(0.75f);
        if (AudioManager.isSoundEnabled)
        {
            transform.audio_playOneShot(a_audio);
        }
    }
    #endregion (  State Management  )

    #region (  Button Calls  )

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);

            // The play button selects the last unlocked level and queues the boost popup before
            // the screen closes.
            if (clickedButton.name == "btn-play")
            {
                UserProfile.SetCurrentLevel(UserProfile.LastUnlokedLevel);
                EpisodeScreenManager.AddDetailsInPopupList(new PopupQueue("BoostScreen", true, PopupPriority.Boost));
            }

            OnClose();
        }
    }
    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed();
    }

    #endregion (  Button Calls  )

}
