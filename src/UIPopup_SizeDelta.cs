/*
 * Sets this RectTransform's sizeDelta to PortraitSize in Portrait and to LandscapeSize in every
 * other orientation. It does this once on enable and again `delay` seconds after each
 * OrientationDetector event, through Invoke by name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIPopup_SizeDelta : MonoBehaviour {
	public bool DoUpdateSize = true;
	public Vector2 LandscapeSize = Vector2.zero;
	public Vector2 PortraitSize = Vector2.zero;
    public float delay = 0.5f;
	
	void OnEnable()
	{
		OrientationDetector.OnOrientationChanged += OnOrientationChanged;
		
		ChangSize();
    }
	
	void OnOrientationChanged(ScreenOrientation obj)
	{
		Invoke("ChangSize",delay);
	}
	
	void ChangSize()
	{		
		ScreenOrientation currentOrientation = OrientationDetector.instance.currentOrientation;
		
		// PortraitUpsideDown falls to the landscape branch.
		if(currentOrientation == ScreenOrientation.Portrait)
		{
			GetComponent<RectTransform>().sizeDelta = PortraitSize;
		}
		else
		{
			GetComponent<RectTransform>().sizeDelta = LandscapeSize;
		}
	}
	
	void OnDisable()
	{
		OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
	}
}
