/*
 * Sets this transform's local Euler rotation to LandscapeRotation or PortraitRotation when
 * OrientationDetector reports LandscapeLeft or Portrait. It does this on the event with no delay
 * and once on enable. Nothing rotates unless doUpdateRotation is set, and other orientations keep
 * the last rotation.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIPopup_Rotation : MonoBehaviour {

    public bool doUpdateRotation;
    public Vector3 LandscapeRotation = Vector3.zero;
    public Vector3 PortraitRotation = Vector3.zero;

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;

        OnOrientationChanged(OrientationDetector.instance.currentOrientation);
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    private void OnOrientationChanged(ScreenOrientation currentOrientation)
    {
        if (currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            if (doUpdateRotation)
            {
                // These are local angles, so the rotation is relative to the parent.
                transform.localEulerAngles = LandscapeRotation;
            }
        }
        else if (currentOrientation == ScreenOrientation.Portrait)
        {
            if (doUpdateRotation)
            {
                transform.localEulerAngles = PortraitRotation;
            }
        }
    }
}
