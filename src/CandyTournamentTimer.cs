/*
 * Shows the tournament countdown in a Text by listening to CandyTournamentTimerController's update
 * event. While remaining time is above zero it displays the string it receives, and otherwise the
 * localized "txtfinished" text.
 */
using System;
using UnityEngine.UI;
public class CandyTournamentTimer : UnityEngine.MonoBehaviour
{
	public Text txtTimer;

	private void OnEnable()
	{
		CandyTournamentTimerController.OnTournamentTimerUpdateEvent += new Action<string>(OnTournamentTimerUpdateEvent);
		// If no Text was assigned in the inspector, the Text on this same object is used.
		if (txtTimer == null)
		{
			txtTimer = this.GetComponent<Text>();
		}
		// The event may not fire once time is up, so an expired tournament shows the finished text
		// at once, except on an object named "img-entry".
		if (Singleton<CandyTournamentTimerController>.Instance.TournamentRemainingTime <= 0 && transform.name != "img-entry")
		{
			txtTimer.text = LocaleManager.instance.GetTextFromID("txtfinished");
		}
	}

	private void OnDisable()
	{
		CandyTournamentTimerController.OnTournamentTimerUpdateEvent -= new Action<string>(OnTournamentTimerUpdateEvent);
	}

	private void OnTournamentTimerUpdateEvent(string obj)
	{
		if (Singleton<CandyTournamentTimerController>.Instance.TournamentRemainingTime > 0)
		{
			this.txtTimer.text = obj;
		}
		else
		{
			txtTimer.text = LocaleManager.instance.GetTextFromID("txtfinished");
		}
	}
}
