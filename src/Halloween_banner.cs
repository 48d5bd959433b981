using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;
using UnityEngine.UI;

public class Halloween_banner : MonoBehaviour {
    // Use this for initialization
    IEnumerator Start () {
        // Waits one second, then snaps the banner to its on-screen position, briefly blocking
        // input so the arrival is not tapped through.
        yield return new WaitForSeconds(1f);
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -1500f);
        InputController.instance.DisableInputForDelay(0.2f);
    }

    public void OnClosePressed(Transform clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
        // The delay matches the 0.5 s input lock, so the tap feedback plays before the banner
        // leaves.
        Invoke("OnClose", 0.5f);
    }

    public void OnOkButtonPressed(Button clickedButton)
    {        
        InputController.instance.DisableInputForDelay(0.5f);       
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.green_button_type_2, true);
        Invoke("CallThemeEpisode", 0.5f);
    }

    void CallThemeEpisode()
    {
        // The comparison is strict: a player whose last unlocked level equals the unlock level is
        // not sent to the theme episode.
        // The banner is popped in both branches, whether or not the episode opened, before the
        // pre-level screen opens over the map.
        StackManager.instance.OnBackButtonPressed(true);
        if (UserProfile.LastUnlokedLevel > UserProfile.UnlockLevelForTheme)
        {
            EpisodeScreenManager.instance.callThemeEpisode();
            EpisodeScreenManager.instance.CallOpenBoostScreen(false);
        }
    }
    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
        EpisodeScreenManager.instance.CallOpenBoostScreen(true);
    }
}
