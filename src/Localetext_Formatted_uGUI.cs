using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A localised text with one value put into it (the "###" of "### players"); it is written again
/// in the new language after a change.
/// </summary>
public class Localetext_Formatted_uGUI : LocaleText_uGUI
{
	TextFormation formation;

	public void setText(string pattern, string value)
	{
		formation = new TextFormation(pattern, value);
		Refresh();
	}

	public override void Refresh()
	{
		if (string.IsNullOrEmpty(txtID) || LocaleManager.instance == null)
			return;
		if (textComponent == null)
			textComponent = GetComponent<Text>();
		textComponent.text = formation != null
			? LocaleManager.instance.GetFormattedTextFromID(txtID, formation)
			: LocaleManager.instance.GetTextFromID(txtID);
	}
}
