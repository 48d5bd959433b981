/*
 * Shows the localized next-free-spin text, filling its "##:##:##" placeholder with the latest time
 * from Spin_Timer while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Spin_TimerText : MonoBehaviour
{
	public Text spinText;

	void OnEnable()
	{
		// Subscribes on enable and unsubscribes on disable, so hidden labels get no updates; the
		// text starts at "00:00:00".
		Spin_Timer.OnSpinTimerTextUpdate += UpdateSpinTimerText;
		spinText = transform.GetComponent<Text>();
		spinText.text = LocaleManager.instance.GetFormattedTextFromID("txtNextFreeSpin", new TextFormation("##:##:##", "00:00:00"));
	}


	private void UpdateSpinTimerText(string obj)
	{
		if (spinText != null)
		{
			spinText.text = LocaleManager.instance.GetFormattedTextFromID("txtNextFreeSpin", new TextFormation("##:##:##", obj));
		}
	}

	void OnDisable()
	{
		Spin_Timer.OnSpinTimerTextUpdate -= UpdateSpinTimerText;
	}
}
