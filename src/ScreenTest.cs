using UnityEngine;

/// <summary>
/// Sorts the device by its screen's shape: phones are long and narrow (long side at least 1.6
/// times the short side), extra-tall phones at least twice as long as wide.
/// </summary>
public class ScreenTest : MonoBehaviour
{
	public static ScreenTest instance;

	public bool isPhone;
	public bool isDeviceExtraTall;

	void Awake()
	{
		instance = this;
		Measure();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void Measure()
	{
		float longSide = Mathf.Max(Screen.width, Screen.height);
		float shortSide = Mathf.Max(1f, Mathf.Min(Screen.width, Screen.height));
		float aspect = longSide / shortSide;
		isPhone = aspect >= 1.6f;
		isDeviceExtraTall = aspect >= 2f;
	}
}
