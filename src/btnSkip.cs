/*
 * Moves the skip button between two stored anchored positions whenever OrientationDetector reports
 * a change, listening only while enabled.
 */
using UnityEngine;
using LannoLin.Controllers;
public class btnSkip : MonoBehaviour {
	public static btnSkip instance;
	[HideInInspector] public Vector3 PortraitSkipBtnPosition = Vector3.zero;
	/// <summary>
	/// Both positions stay at zero unless assigned elsewhere.
	/// </summary>
	[HideInInspector] public Vector3 LandScapeSkipBtnPosition = Vector3.zero;
	
	void OnEnable()
	{
		// Paired with the unsubscribe in OnDisable so that no handler remains once the button is
		// disabled.
		OrientationDetector.OnOrientationChanged += HandleOnOrientationChanged;
	}

	void Awake()
	{
		if (instance == null) 
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}


	public void HandleOnOrientationChanged(ScreenOrientation obj)
	{
		// Only LandscapeLeft uses the landscape position; every other orientation uses the
		// portrait one.
		if (obj == ScreenOrientation.LandscapeLeft)
		{
		    transform.GetComponent<RectTransform>().anchoredPosition3D = LandScapeSkipBtnPosition;
			
		}
		else
		{
			 transform.GetComponent<RectTransform>().anchoredPosition3D = PortraitSkipBtnPosition;
		}
	}
	
	void OnDisable()
	{
		OrientationDetector.OnOrientationChanged -= HandleOnOrientationChanged;
	}
}
