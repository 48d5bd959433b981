using System;
using UnityEngine;

/// <summary>
/// Follows the screen's shape: landscape (LandscapeLeft) when wider than tall, else portrait. While
/// locked, a change is held back and reported on unlock. Layout scripts read currentOrientation and
/// listen to OnOrientationChanged.
/// </summary>
public class OrientationDetector : MonoBehaviour
{
	public static OrientationDetector instance;

	/// <summary>Raised with the new orientation after the screen turns (while unlocked).</summary>
	public static event Action<ScreenOrientation> OnOrientationChanged;

	public ScreenOrientation currentOrientation = ScreenOrientation.Portrait;

	/// <summary>Logs error lines only when set (debug builds).</summary>
	public bool showDebugLogs = false;

	bool isLocked = false;

	void Awake()
	{
		instance = this;
		currentOrientation = DetectOrientation();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	ScreenOrientation DetectOrientation()
	{
		// A square screen counts as portrait, as ManagemainScreen does.
		return (Screen.width > Screen.height) ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
	}

	void Update()
	{
		if (!isLocked)
			CheckOrientation();
	}

	void CheckOrientation()
	{
		ScreenOrientation detected = DetectOrientation();
		if (detected != currentOrientation)
		{
			currentOrientation = detected;
			if (OnOrientationChanged != null)
				OnOrientationChanged(currentOrientation);
		}
	}

	/// <summary>Holds the present orientation (during animations and the end of a level).</summary>
	public void LockOrientation(bool keepCurrent = true)
	{
		isLocked = true;
		if (!keepCurrent)
			currentOrientation = DetectOrientation();
	}

	/// <summary>Lets the orientation follow the screen again; with applyNow a held-back turn is reported at once.</summary>
	public void UnlockOrientation(bool applyNow = true)
	{
		isLocked = false;
		if (applyNow)
			CheckOrientation();
	}

	public void DebugLogError(string message)
	{
		if (showDebugLogs)
			Debug.LogError(message);
	}
}
