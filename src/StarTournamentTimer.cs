/*
 * Shows the tournament countdown in a text, using this object's own Text if none is assigned. On
 * enable it subscribes to the timer controller's tick event and writes zeros if time is already
 * up. While a star tournament entry count is running, it shows entry progress instead, capped at
 * the minimum, so 7 of 5 shows "5/5". Later ticks replace that with the given time text, or with
 * zeros once no time remains.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class StarTournamentTimer : MonoBehaviour 
{
	public Text txtTimer;
	void OnEnable()
	{
		StarTournamentTimerController.OnTournamentTimerUpdateEvent += OnTournamentTimerUpdateEvent;

		if(txtTimer == null){
			txtTimer = GetComponent<Text>();
		}
		if(Singleton<StarTournamentTimerController>.Instance.TournamentRemainingTime <= 0 ){
			txtTimer.text = "00:00:00";
		}

		if(Singleton<LeagueManager>.Instance.DoEntryCountStarted){
			if(LeagueManager.CurrentTournament.Equals(LeaderBoardTournaments.Star))
			{
				txtTimer.text = (Singleton<LeagueManager>.Instance.CurrentScoreForTournamentEntry <= Singleton<LeagueManager>.Instance.MinScoreForEntry ? Singleton<LeagueManager>.Instance.CurrentScoreForTournamentEntry : Singleton<LeagueManager>.Instance.MinScoreForEntry) +"/"+Singleton<LeagueManager>.Instance.MinScoreForEntry;
			}
		}
	}

	void OnDisable()
	{
		StarTournamentTimerController.OnTournamentTimerUpdateEvent -= OnTournamentTimerUpdateEvent;
	}

	void OnTournamentTimerUpdateEvent (string text)
	{
		if(Singleton<StarTournamentTimerController>.Instance.TournamentRemainingTime > 0){
			txtTimer.text = text;
		}
		else{	
			txtTimer.text = "00:00:00";
		}
	}
}
