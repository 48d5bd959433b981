/*
 * Sets this object's Canvas sortingOrder from the screen orientation. It applies the current
 * orientation once in Start, then follows each OrientationDetector change while enabled.
 */
using UnityEngine;

public class MoonSortingLayer : MonoBehaviour {

    // Use this for initialization
    void Start () {
        OrientationDetector_OnOrientationChanged(OrientationDetector.instance.currentOrientation);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;

    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
    }

    void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        // Portrait gives order 0 and LandscapeLeft gives -1; any other orientation leaves the
        // order unchanged.
        if (obj == ScreenOrientation.Portrait)
        {           
            GetComponent<Canvas>().sortingOrder = 0;
        }else if (obj == ScreenOrientation.LandscapeLeft)
        {
            GetComponent<Canvas>().sortingOrder = -1;
        }
    }
}
