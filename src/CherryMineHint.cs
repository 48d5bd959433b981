/*
 * Shows a landscape hint sprite only for LandscapeLeft and a portrait one for every other
 * orientation, listening for orientation changes only while enabled and resizing the image to the
 * sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin;

public class CherryMineHint : MonoBehaviour
{
    public Image imgToSet;
    public Sprite cherryMineP, cherryMineL;

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChanged;
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChanged;
    }

    public void HandleOnOrientationChanged(ScreenOrientation obj)
    {
        if (obj == ScreenOrientation.LandscapeLeft)
        {
            imgToSet.sprite = cherryMineL;
        }
        else
        {
            imgToSet.sprite = cherryMineP;
        }
        imgToSet.SetNativeSize();
    }
}
