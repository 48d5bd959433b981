using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the game by id, in the chosen language. Each language's texts are a text file in
/// Resources/Locales/&lt;code&gt; with one "id = text" line per text ("\n" in a text is a line
/// break, lines starting with # are notes). Ids missing in a language come from English; an id
/// missing everywhere shows as itself. The chosen language is kept in PlayerPrefs.
/// </summary>
public class LocaleManager : MonoBehaviour
{
	public static LocaleManager instance;

	/// <summary>Raised with the new language after a change.</summary>
	public static event Action<Locale> OnLocaleChangedEvent;

	public const string LocalesFolder = "Locales/";
	public const string DefaultLocaleCode = "EN";
	const string SelectedLocaleKey = "SelectedLocale";

	public List<Locale> locales = new List<Locale>()
	{
		new Locale("EN", "English", "English"),
		new Locale("CS", "Czech", "Čeština"),
		new Locale("DA", "Danish", "Dansk"),
		new Locale("DE", "German", "Deutsch"),
		new Locale("EL", "Greek", "Ελληνικά"),
		new Locale("ES", "Spanish", "Español"),
		new Locale("FI", "Finnish", "Suomi"),
		new Locale("FR", "French", "Français"),
		new Locale("HU", "Hungarian", "Magyar"),
		new Locale("IN", "Indonesian", "Bahasa Indonesia"),
		new Locale("IT", "Italian", "Italiano"),
		new Locale("JA", "Japanese", "日本語"),
		new Locale("KO", "Korean", "한국어"),
		new Locale("NL", "Dutch", "Nederlands"),
		new Locale("NO", "Norwegian", "Norsk"),
		new Locale("PL", "Polish", "Polski"),
		new Locale("PT", "Portuguese", "Português"),
		new Locale("RO", "Romanian", "Română"),
		new Locale("RU", "Russian", "Русский"),
		new Locale("SK", "Slovak", "Slovenčina"),
		new Locale("SV", "Swedish", "Svenska"),
		new Locale("TR", "Turkish", "Türkçe"),
		new Locale("VI", "Vietnamese", "Tiếng Việt"),
		new Locale("ZHsi", "Chinese Simplified", "简体中文"),
		new Locale("ZHtr", "Chinese Traditional", "繁體中文")
	};

	public Locale currentLocale;

	Dictionary<string, string> texts = new Dictionary<string, string>();
	Dictionary<string, string> defaultTexts = new Dictionary<string, string>();

	void Awake()
	{
		instance = this;
		defaultTexts = LoadTexts(DefaultLocaleCode);
		string saved = PlayerPrefs.GetString(SelectedLocaleKey, DefaultLocaleCode);
		Locale locale = locales.Find(item => item.languageLocale == saved);
		if (locale == null)
			locale = locales.Find(item => item.languageLocale == DefaultLocaleCode);
		SetLocale(locale);
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>Reads one language's file; an absent file gives no texts.</summary>
	public static Dictionary<string, string> LoadTexts(string code)
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		TextAsset file = Resources.Load<TextAsset>(LocalesFolder + code);
		if (file == null || string.IsNullOrEmpty(file.text))
			return result;
		foreach (string rawLine in file.text.Split('\n'))
		{
			string line = rawLine.TrimEnd('\r');
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
				continue;
			int separator = line.IndexOf('=');
			if (separator <= 0)
				continue;
			string id = line.Substring(0, separator).Trim();
			string text = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
			result[id] = text;
		}
		return result;
	}

	void SetLocale(Locale locale)
	{
		currentLocale = locale;
		texts = locale.languageLocale == DefaultLocaleCode ? defaultTexts : LoadTexts(locale.languageLocale);
	}

	/// <summary>
	/// Switches the game to the language and keeps the choice. Screens showing texts redraw on
	/// OnLocaleChangedEvent; with announceAlways it is raised even when the language stays.
	/// </summary>
	public void ChangeLocale(Locale locale, bool announceAlways = true)
	{
		if (locale == null)
			return;
		bool changed = currentLocale == null || currentLocale.languageLocale != locale.languageLocale;
		SetLocale(locale);
		PlayerPrefs.SetString(SelectedLocaleKey, locale.languageLocale);
		PlayerPrefs.Save();
		if ((changed || announceAlways) && OnLocaleChangedEvent != null)
			OnLocaleChangedEvent(currentLocale);
	}

	public string GetTextFromID(string id)
	{
		if (string.IsNullOrEmpty(id))
			return string.Empty;
		string text;
		if (texts.TryGetValue(id, out text))
			return text;
		if (defaultTexts.TryGetValue(id, out text))
			return text;
		return id;
	}

	public string GetFormattedTextFromID(string id, params TextFormation[] formations)
	{
		string text = GetTextFromID(id);
		if (formations != null)
		{
			foreach (TextFormation formation in formations)
			{
				if (formation != null)
					text = formation.Apply(text);
			}
		}
		return text;
	}
}
