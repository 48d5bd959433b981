using UnityEngine;

/// <summary>
/// Remote switches of the game. A fetched value is kept in PlayerPrefs under "Key_" and the
/// switch's name; a switch never fetched gives the caller's default.
/// </summary>
public class KeyManager : Singleton<KeyManager>
{
	const string Prefix = "Key_";

	public bool GetFieldValue_bool(string fieldName, bool defaultValue)
	{
		if (!PlayerPrefs.HasKey(Prefix + fieldName))
			return defaultValue;
		string value = PlayerPrefs.GetString(Prefix + fieldName, defaultValue.ToString());
		bool result;
		if (bool.TryParse(value, out result))
			return result;
		int number;
		if (int.TryParse(value, out number))
			return number != 0;
		return defaultValue;
	}
}
