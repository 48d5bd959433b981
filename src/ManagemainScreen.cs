/*
 * Sets up the main screen canvas at start. In portrait, extra-tall devices get a CanvasScaler
 * match of 0 (width) and others 1 (height); landscape leaves the scaler as it is. It then locks
 * the orientation and has GameUIController enable the UI background sound half a second later.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
public class ManagemainScreen : MonoBehaviour {

    public GameObject bg_P;
    public GameObject bg_L;
    // Use this for initialization
    void Start () {

        ScreenOrientation initialOrientation = (Screen.width > Screen.height) ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;

        if (initialOrientation == ScreenOrientation.LandscapeLeft)
        {
            #region for Landscape
            #endregion

        }
        else
        {
            #region for portrait
            if (ScreenTest.instance.isDeviceExtraTall)
            {
                GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
            }
            else 
            {
                GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            }

            #endregion

        }
        OrientationDetector.instance.LockOrientation(true);
        GameUIController.instance.Invoke("EnableBGSoundForUI", 0.5f);

}
}
