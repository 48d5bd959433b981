/*
 * Copies each string from LeagueTimerController's update event into a Text, and unsubscribes while
 * disabled.
 */
using System;
using UnityEngine.UI;
public class LeagueEntryTimer : UnityEngine.MonoBehaviour
{
	public Text txtTimer;

	private void OnEnable()
	{
		LeagueTimerController.OnLeagueTimerUpdateEvent += new Action<string>(OnTimerChange);
		// If no Text was assigned, the Text on this object is used.
		if (txtTimer == null)
		{
			txtTimer = this.GetComponent<Text>();
		}
	}

	private void OnDisable()
	{
		LeagueTimerController.OnLeagueTimerUpdateEvent -= new Action<string>(OnTimerChange);
	}

	private void OnTimerChange(string obj)
	{
		this.txtTimer.text = obj;
	}
}
