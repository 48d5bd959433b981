/*
 * Keeps a Text showing the tournament countdown and switches to 00:00:00 once time runs out; for
 * Blast tournaments it shows entry progress when enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentTimer : MonoBehaviour
{
	public Text txtTimer;
	void OnEnable()
	{
		TournamentTimerController.OnTournamentTimerUpdateEvent += OnTournamentTimerUpdateEvent;
		if(txtTimer == null)
		{
			txtTimer = GetComponent<Text>();
		}
		if(TournamentTimerController.instance.TournamentRemainingTime <= 0)
		{
			txtTimer.text = "00:00:00";
		}
		if(Singleton<LeagueManager>.Instance.DoEntryCountStarted)
		{
			// update required txt-timer only for blast
			if(LeagueManager.CurrentTournament.Equals(LeaderBoardTournaments.Blast))
			{
				// Shows the current entry score, capped at the minimum, over the minimum: 7 of 10
				// shows "7/10" and 12 shows "10/10". The next timer tick overwrites it with the
				// time string.
				txtTimer.text = (Singleton<LeagueManager>.Instance.CurrentScoreForTournamentEntry <= Singleton<LeagueManager>.Instance.MinScoreForEntry?Singleton<LeagueManager>.Instance.CurrentScoreForTournamentEntry.ToString():Singleton<LeagueManager>.Instance.MinScoreForEntry.ToString())
				 + "/" + Singleton<LeagueManager>.Instance.MinScoreForEntry.ToString();
			}
		}
	}
	void OnDisable()
	{
		TournamentTimerController.OnTournamentTimerUpdateEvent -= OnTournamentTimerUpdateEvent;
	}

	void OnTournamentTimerUpdateEvent (string obj)
	{
		if(TournamentTimerController.instance.TournamentRemainingTime > 0)
		{
			txtTimer.text = obj;
		}
		else
		{
			txtTimer.text = "00:00:00";
		}
	}
}
