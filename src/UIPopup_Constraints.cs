/*
 * Sets constraintCount on this object's GridLayoutGroup to LandscapeConstraint for LandscapeLeft
 * and to PortraitConstraint for every other orientation, including LandscapeRight. It applies once
 * on enable, then again `delay` seconds after each OrientationDetector event, through Invoke by
 * method name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Constraints : MonoBehaviour {

	public int LandscapeConstraint = 1;
	public int PortraitConstraint = 1;
    public float delay = 0.5f;

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;

        ChangSize();
    }

    void OnOrientationChanged(ScreenOrientation obj)
    {
        Invoke("ChangSize", delay);
    }

    void ChangSize()
    {		
        ScreenOrientation currentOrientation = OrientationDetector.instance.currentOrientation;

		if(currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			GetComponent<GridLayoutGroup>().constraintCount = LandscapeConstraint;
		}
		else
		{
			GetComponent<GridLayoutGroup>().constraintCount = PortraitConstraint;
		}
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }
}
