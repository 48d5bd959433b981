using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

/// <summary>
/// Small helpers used all over the game: tolerant number parsing, localised texts and the sound
/// source of an object.
/// </summary>
public static class ExtentionMenthods
{
	/// <summary>The number in the text, or defaultValue when the text is not a whole number.</summary>
	public static int TryParseInt(this string value, int defaultValue = 0)
	{
		int result;
		if (value != null && int.TryParse(value.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result))
			return result;
		return defaultValue;
	}

	/// <summary>The number in the text, or defaultValue when the text is not a number.</summary>
	public static float TryParseFloat(this string value, float defaultValue = 0f)
	{
		float result;
		if (value != null && float.TryParse(value.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
			return result;
		return defaultValue;
	}

	/// <summary>
	/// Shows the text of the current language for the id. With followLanguage, the Text's
	/// LocaleText_uGUI keeps the id too, so the text changes with the language.
	/// </summary>
	public static void setTextWithID(this Text text, string id, bool followLanguage = false)
	{
		if (text == null)
			return;
		if (followLanguage)
			LocalizationExtention.setTextWithID(text, id);
		else if (LocaleManager.instance != null)
			text.text = LocaleManager.instance.GetTextFromID(id);
		else
			text.text = id;
	}

	/// <summary>The object's AudioSource, added the first time it is asked for.</summary>
	public static AudioSource audioSource(this Transform transform)
	{
		AudioSource source = transform.GetComponent<AudioSource>();
		if (source == null)
			source = transform.gameObject.AddComponent<AudioSource>();
		return source;
	}

	/// <summary>Plays the clip once on the object's AudioSource, when sound is switched on.</summary>
	public static void audio_playOneShot(this Transform transform, AudioClip clip)
	{
		if (clip == null || !AudioManager.isSoundEnabled)
			return;
		transform.audioSource().PlayOneShot(clip);
	}
}
