using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writing localised texts into UI Texts. A Text carrying a LocaleText_uGUI gets the id as well,
/// so it follows later language changes.
/// </summary>
public static class LocalizationExtention
{
	public static void setTextWithID(Text text, string id)
	{
		if (text == null)
			return;
		LocaleText_uGUI localeText;
		if (text.TryGetComponent<LocaleText_uGUI>(out localeText))
			localeText.txtID = id;
		text.text = LocaleManager.instance != null ? LocaleManager.instance.GetTextFromID(id) : id;
	}

	public static void setFormattedTextWithID(this Text text, string id, TextFormation formation)
	{
		if (text == null)
			return;
		Localetext_Formatted_uGUI formatted;
		if (text.TryGetComponent<Localetext_Formatted_uGUI>(out formatted))
		{
			formatted.txtID = id;
			formatted.setText(formation.pattern, formation.value);
			return;
		}
		text.text = LocaleManager.instance != null ? LocaleManager.instance.GetFormattedTextFromID(id, formation) : id;
	}
}
