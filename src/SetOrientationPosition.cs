/*
 * Resizes this object's RectTransform between two sizes set in the inspector, chosen by screen
 * orientation. Start applies the size for the orientation that OrientationDetector.instance
 * already reports, and while the object is enabled the static OnOrientationChanged event reapplies
 * the size on each change.
 */
using DG.Tweening;
using UnityEngine;

public class SetOrientationPosition : MonoBehaviour
{
    public Vector2 LandscapeWidth_Height;
    public Vector2 PortraitWidth_Height;
    void OnEnable()
    {
        // The handler is added on enable and removed in OnDisable, so a disabled object is not
        // resized.
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelComplete;
    }

    void Start()
    {
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape)
        {
            GetComponent<RectTransform>().sizeDelta = LandscapeWidth_Height;
        }
        else
        {
            GetComponent<RectTransform>().sizeDelta = PortraitWidth_Height;
        }      
    }
    void HandleOnOrientationChangedLevelComplete(ScreenOrientation obj)
    {
        if (obj == ScreenOrientation.Landscape)
        {
            GetComponent<RectTransform>().sizeDelta = LandscapeWidth_Height;
        }
        else
        {
            GetComponent<RectTransform>().sizeDelta = PortraitWidth_Height;
        }
    }
    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelComplete;
    }
}
