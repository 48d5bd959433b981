using UnityEngine;

/// <summary>
/// Remote switches of the game, read from the remote config once it is fetched; before that, and
/// for a switch the config does not hold, the caller's default.
/// </summary>
public class KeyManager : Singleton<KeyManager>
{
	public bool GetFieldValue_bool(string fieldName, bool defaultValue)
	{
		if (FirebaseController.remoteConfig == null)
			return defaultValue;
		return FirebaseController.remoteConfig.GetBoolValue(fieldName, defaultValue);
	}
}
