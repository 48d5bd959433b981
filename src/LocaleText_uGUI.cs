using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a UI Text showing the text of txtID in the current language, also after a language
/// change.
/// </summary>
public class LocaleText_uGUI : MonoBehaviour
{
	public string txtID;

	protected Text textComponent;

	protected virtual void Awake()
	{
		textComponent = GetComponent<Text>();
	}

	protected virtual void OnEnable()
	{
		LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
		Refresh();
	}

	protected virtual void OnDisable()
	{
		LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
	}

	void OnLocaleChanged(Locale locale)
	{
		Refresh();
	}

	public virtual void Refresh()
	{
		if (string.IsNullOrEmpty(txtID) || LocaleManager.instance == null)
			return;
		if (textComponent == null)
			textComponent = GetComponent<Text>();
		textComponent.text = LocaleManager.instance.GetTextFromID(txtID);
	}
}
