/*
 * Applies a separate scale and anchored position to this UI object for landscape and portrait. It
 * listens to OrientationDetector while enabled, and applies the current orientation as soon as it
 * is enabled. Only LandscapeLeft and Portrait are handled; other orientations leave the transform
 * unchanged.
 */
using UnityEngine;

public class UIPopup : MonoBehaviour {

    public bool doUpdateScale;
    public bool doUpdatePosition;
    public Vector3 LandscapeScale = Vector3.one;
    public Vector3 PortraitScale = Vector3.one;
    public Vector3 LandscapePosition = Vector3.one;
    public Vector3 PortraitPosition = Vector3.one;

	void OnEnable () {

        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
        OnOrientationChanged (OrientationDetector.instance.currentOrientation);
	}

    void OnDisable(){

        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    void OnOrientationChanged(ScreenOrientation currentOrientation){

        if (currentOrientation == ScreenOrientation.LandscapeLeft) {

            if (doUpdateScale) {
                transform.localScale = LandscapeScale;
            }
            if (doUpdatePosition) {
                // Position is set through anchoredPosition3D, so the object needs a RectTransform;
                // the two flags switch scale and position on or off independently.
                GetComponent<RectTransform> ().anchoredPosition3D = LandscapePosition;
            }

        } else if (currentOrientation == ScreenOrientation.Portrait) {
            if (doUpdateScale) {
                transform.localScale = PortraitScale;
            }
            if (doUpdatePosition) {
                GetComponent<RectTransform> ().anchoredPosition3D = PortraitPosition;
            }
        }
    }
}
