/// <summary>
/// A language the game offers: its code (the name of its text file, as MainScene's codes),
/// its name in English and its own name.
/// </summary>
[System.Serializable]
public class Locale
{
	public string languageLocale;
	public string languageName;
	public string languageTitle;

	public Locale(string _languageLocale, string _languageName, string _languageTitle)
	{
		languageLocale = _languageLocale;
		languageName = _languageName;
		languageTitle = _languageTitle;
	}

	public override string ToString()
	{
		return languageLocale;
	}
}
