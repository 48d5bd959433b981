/*
 * Fills the theme reward popup's text from the last unlocked theme level and handles its OK and
 * Claim buttons, each guarded by InputController.canInput and a half-second input lock.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class ThemeReward : MonoBehaviour
{
    public Text txtReward;

    void Start()
    {
        var levelData =  UserProfile.instance.GetLevelData(UserProfile.Theme_LastUnlokedLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
        // With no level data for that level and theme, txtReward keeps the text it was authored
        // with.
        if(levelData != null)
        {
            if(UserProfile.Theme_LastUnlokedLevel == UserProfile.TotalThemeLevles && levelData.LevelScore > 0)
            {
                txtReward.text = LocaleManager.instance.GetTextFromID("txt_treasurebox_locked");
            }
            else
            {
                txtReward.text = LocaleManager.instance.GetTextFromID("txt_treasurebox_locked");
            }
        }
    }

    public void OnOkPressed(GameObject button)
    {
        if(InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(button.transform, GameUIController.ButtonTypes.Green_button_type_1, true);
            // OkClick is called by name after 0.5 s, matching the input lock, so the tap animation
            // plays before the screen is popped; renaming OkClick stops this call.
            Invoke("OkClick", 0.5f);
        }
    }

    void OkClick()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    public void OnClaimPressed(GameObject button)
    {
        if(InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(button.transform, GameUIController.ButtonTypes.Green_button_type_1, true);
        }
    }
}
