/*
 * While this object is active, hides the power and settings panels and marks help as on. When it
 * is disabled, it restores those panels where allowed, clears the flag, and restarts placed boosts
 * and hints.
 */
using LannoLin.Controllers;
using UnityEngine;
public class PowerHide : MonoBehaviour
{
    bool isSpecialMode = false;
    void OnEnable()
    {
        GamePlayUI.instance.HidePowerPanel();
        GamePlayUI.instance.HideSettingPanel();
        InputController.instance.isHelpOn = true;
    }
    void OnDisable()
    {
        if (EpisodeScreenManager.instance != null)
        {
            // Recomputed only when EpisodeScreenManager exists; otherwise the previous value,
            // initially false, is kept. A non-empty running theme means special mode.
            isSpecialMode = UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty ? true : false;
        }
        // The panels return only outside level 1 and outside a special theme.
        if (UserProfile.CurrentLevel != 1 && !isSpecialMode)
        {
            GamePlayUI.instance.ShowPowerPanel();
            GamePlayUI.instance.ShowSettingPanel();
        }
        if (InputController.instance != null)
        {
            InputController.instance.isHelpOn = false;
        }
        if (GamePlay.instance != null)
        {
            GamePlay.instance.callPlaceboostPower();
        }
        if (MatchIndicator.instance != null)
        {
            MatchIndicator.instance.StartHint();
        }
    }
}
