/*
 * Start popup for a new gift event: on enable it plays a start sound, writes each box's level into
 * the text for its tier, and listens for the event completing so it can close itself. On disable
 * it either clears the start flag and refreshes the giftboxes on the episode screen, or, when time
 * has already run out, opens the close screen instead.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using LannoLin;
using LannoLin.Controllers;

public class LevelGiftEventStart : MonoBehaviour
{
    [SerializeField]
    Text txt_Gift1;
    [SerializeField]
    Text txt_Gift2;
    [SerializeField]
    Text txt_Gift3;
    public AudioClip StartSound;

    void OnEnable()
    {
        // The sound needs sound enabled, an AudioSource on this object and a clip.
        if (AudioManager.isSoundEnabled && GetComponent<AudioSource>() != null && StartSound != null)
        {
            transform.audio_playOneShot(StartSound);
        }

        foreach (LevelGiftEventRewards details in LevelGiftEventController.Instance.lstLevelGiftDetails)
        {
            if (details.GiftType == LevelGiftEventController.GiftboxType.Gold)
            {
                // Shows Level + 1 in place of "###", so a gold box stored at level 34 reads as 35.
                txt_Gift3.text = LocaleManager.instance.GetTextFromID("txt_level").Replace("###", (details.Level + 1).ToString());
            }
            else if (details.GiftType == LevelGiftEventController.GiftboxType.Silver)
            {
                txt_Gift2.text = LocaleManager.instance.GetTextFromID("txt_level").Replace("###", (details.Level + 1).ToString());
            }
            else if (details.GiftType == LevelGiftEventController.GiftboxType.Wood)
            {
                txt_Gift1.text = LocaleManager.instance.GetTextFromID("txt_level").Replace("###", (details.Level + 1).ToString());
            }
        }
        // OnDisable removes this handler, so it lives only while the popup is open.
        LevelGiftEventController.OnLevelGiftEventCompleted += HandleOnLevelGiftEventCompleted;
    }

    void HandleOnLevelGiftEventCompleted()
    {
        OnClose();
    }

    public void OnOkPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1, true);
            OnClose();
        }
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
        LevelGiftEventController.OnLevelGiftEventCompleted -= HandleOnLevelGiftEventCompleted;

        // doShowCloseScreen is set when the timer hits zero, so in that case the close screen
        // follows instead of the episode refresh.
        if (!LevelGiftEventController.Instance.doShowCloseScreen)
        {
            LevelGiftEventController.Instance.doShowStartScreen = false;
            if (EpisodeScreenManager.instance != null)
            {
                // The episode screen instance is checked for null before its giftboxes are
                // refreshed.
                EpisodeScreenManager.instance.SetLevelGiftboxes(0f, true);
            }
        }
        else
        {
            StackManager.instance.SpawnUIScreen("LevelGiftEventClose", false);
        }
    }
}
