using System;
using UnityEngine;

/// <summary>
/// The language of the game as one of a fixed set (flag sprites are named after the set), kept in
/// step with LocaleManager: it follows every language change there.
/// </summary>
public class LocaleManager_Balloon : MonoBehaviour
{
	public enum Locales
	{
		ENGLISH,
		CZECH,
		DANISH,
		GERMAN,
		GREEK,
		SPANISH,
		FINNISH,
		FRENCH,
		HUNGARIAN,
		INDONESIAN,
		ITALIAN,
		JAPANESE,
		KOREAN,
		DUTCH,
		NORWEGIAN,
		POLISH,
		PORTUGUESE,
		ROMANIAN,
		RUSSIAN,
		SLOVAK,
		SWEDISH,
		TURKISH,
		VIETNAMESE,
		CHINESE_SIMPLIFIED,
		CHINESE_TRADITIONAL
	}

	public static LocaleManager_Balloon instance;

	public static event Action<Locales> OnLocaleChangedEvent;

	public Locales currentLocale = Locales.ENGLISH;

	// Same order as the Locales values.
	static readonly string[] codes = new string[]
	{
		"EN", "CS", "DA", "DE", "EL", "ES", "FI", "FR", "HU", "IN", "IT", "JA", "KO", "NL", "NO",
		"PL", "PT", "RO", "RU", "SK", "SV", "TR", "VI", "ZHsi", "ZHtr"
	};

	void Awake()
	{
		instance = this;
		LocaleManager.OnLocaleChangedEvent += OnLocaleManagerChanged;
		if (LocaleManager.instance != null && LocaleManager.instance.currentLocale != null)
			currentLocale = FromCode(LocaleManager.instance.currentLocale.languageLocale);
	}

	void OnDestroy()
	{
		LocaleManager.OnLocaleChangedEvent -= OnLocaleManagerChanged;
		if (instance == this)
			instance = null;
	}

	public static Locales FromCode(string code)
	{
		int index = Array.IndexOf(codes, code);
		return index >= 0 ? (Locales)index : Locales.ENGLISH;
	}

	void OnLocaleManagerChanged(Locale locale)
	{
		Locales changed = FromCode(locale.languageLocale);
		currentLocale = changed;
		if (OnLocaleChangedEvent != null)
			OnLocaleChangedEvent(changed);
	}
}
