using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The value text of an unlimited-lives reward: PowerCount hours, written with the localised
/// "### hours" text (txtID) in the current language.
/// </summary>
public class Textsetter_localize : MonoBehaviour
{
	public string txtID = "txt_HoursLife";
	public int PowerCount;

	void OnEnable()
	{
		LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
		CallLocaleChanged();
	}

	void OnDisable()
	{
		LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
	}

	void OnLocaleChanged(Locale locale)
	{
		CallLocaleChanged();
	}

	public void CallLocaleChanged()
	{
		if (LocaleManager.instance == null)
			return;
		GetComponent<Text>().text = LocaleManager.instance.GetFormattedTextFromID(txtID, new TextFormation("###", PowerCount.ToString()));
	}
}
