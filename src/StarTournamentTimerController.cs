/*
 * Counts the tournament time down by one second per tick and broadcasts it as hh:mm:ss. StartTimer
 * starts a repeating tick right away and cancels any tick already running first, so only one tick
 * runs. Each tick pushes the text to event subscribers and to an optional text field. At zero it
 * clamps the time, stops ticking and notifies the tournament controller. Focus and pause handlers
 * subtract the whole seconds spent away.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
public class StarTournamentTimerController : Singleton<StarTournamentTimerController> {

	public static event Action<string> OnTournamentTimerUpdateEvent;

	public double TournamentRemainingTime;

	private float pauseTime;
	private float resumeTime;

	public Text txtTimer;

	void Awake () 
	{	
	}
	
	public void StartTimer()
	{
		// Both branches end in the same InvokeRepeating call; the cancel only prevents a second
		// tick from stacking.
		if(IsInvoking("CalculateTimer")){
			CancelInvoke("CalculateTimer");
			InvokeRepeating("CalculateTimer", 0, 1f);
		}
		else{
			InvokeRepeating("CalculateTimer", 0, 1f);
		}
	}
	void CalculateTimer(){
		TournamentRemainingTime--;
		UpdateTimer();

		if(TournamentRemainingTime <= 0)
		{ 
			TournamentRemainingTime = 0;
			CancelInvoke("CalculateTimer");
			
			Singleton<StarTournamentController>.Instance.CallAfterTimerStop();
		}
	}	
	void UpdateTimer()
	{
		if (OnTournamentTimerUpdateEvent != null) 
		{
			// For example, 3725 seconds gives 3725/3600 = 1 hour, 125 % 60 = 5 seconds and 125/60
			// = 2 minutes, so "01:02:05". Hours do not wrap, so 90000 shows "25:00:00".
			OnTournamentTimerUpdateEvent(((int)TournamentRemainingTime / 3600).ToString("00") +":"+ (((int)TournamentRemainingTime % 3600) / 60).ToString("00") +":"+ (((int)TournamentRemainingTime % 3600) % 60).ToString("00"));
		}

		if(txtTimer != null)
		{
			txtTimer.text = (((int)TournamentRemainingTime / 3600).ToString("00") +":"+ (((int)TournamentRemainingTime % 3600) / 60).ToString("00") +":"+ (((int)TournamentRemainingTime % 3600) % 60).ToString("00"));
		}
	}

	void OnApplicationFocus(bool isFocus) 
	{
		if(isFocus==false)
		{
			//pause
			pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
		}
		else
		{
			resumeTime  = Mathf.Floor(Time.realtimeSinceStartup);
			// Time spent away, in whole seconds, is taken off on return; focus and pause both do
			// this, and the pause mark is moved up so one trip away is counted once.
			TournamentRemainingTime -= resumeTime - pauseTime;
			pauseTime = resumeTime;
		}
	}
	
	void OnApplicationPause(bool isPause) 
	{
		if(isPause==true)
		{
			//pause
			pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
		}
		else
		{
			resumeTime  = Mathf.Floor(Time.realtimeSinceStartup);
			TournamentRemainingTime -= resumeTime - pauseTime;
			pauseTime = resumeTime;
		}
	}
}
