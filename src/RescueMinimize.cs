/*
 * While enabled, keeps the gameplay power and setting panels hidden and turns a tap on the play
 * screen into a back action. When disabled, it reopens the rescue screen.
 */
using LannoLin;
using LannoLin.Controllers;
using UnityEngine;

public class RescueMinimize : UnityEngine.MonoBehaviour
{
    private void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += new System.Action<ScreenOrientation>(ChangeOrientation);
        // The handler is called once at enable so the panels are hidden even before any
        // orientation change.
        ChangeOrientation(OrientationDetector.instance.currentOrientation);
    }

    void ChangeOrientation(ScreenOrientation obj)
    {
        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.HidePowerPanel();
            GamePlayUI.instance.HideSettingPanel();
        }     
    }

    public void TapOnGamePlayScreen()
    {
        if (InputController.canInput)
        {
            // Input is blocked for 0.5 s first, so repeated taps cannot send several back presses.
            InputController.instance.DisableInputForDelay(0.5f);
            StackManager.instance.OnBackButtonPressed(true);
        }
    }

    private void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= new System.Action<ScreenOrientation>(ChangeOrientation);
		if (GamePlayUI.instance != null)
		{
			// Disabling this object is what brings the rescue screen back.
			GamePlayUI.instance.OpenRescueScreen();
		}
	}
}
