using UnityEngine;

/// <summary>
/// A screen spawned once at start and kept (hidden when closed) for the whole run, found by name
/// in StackManager.prespawedScreens.
/// </summary>
[System.Serializable]
public class PrespawedScreen
{
	public string screenName;
	public GameObject screenObject;

	public PrespawedScreen(string _screenName, GameObject _screenObject)
	{
		screenName = _screenName;
		screenObject = _screenObject;
	}
}
