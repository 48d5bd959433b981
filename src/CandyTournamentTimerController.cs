/*
 * Counts the tournament's remaining seconds down once a second, sends each value to listeners as
 * hh:mm:ss, and at zero hands over to CandyTournamentController.CallAfterTimerStop. Pause and
 * focus loss stop the countdown; on return, the whole seconds spent away are subtracted before it
 * resumes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Facebook.Unity;
using Facebook.MiniJSON;

public class CandyTournamentTimerController : Singleton<CandyTournamentTimerController>
{

	#region TournamentTimerStuff
	/// <summary>
	/// Set by CandyTournamentController and counted down here.
	/// </summary>
	public double TournamentRemainingTime;
	public static event Action<string> OnTournamentTimerUpdateEvent;
	private float pauseTime;
	private float resumeTime;
	public Text txtTimer;
	bool isPauseCalled = false;
	bool wasTimerRunning;

	/// <summary>
	/// Restarts the repeating tick so only one runs; the first tick comes at once and takes a
	/// second off immediately.
	/// </summary>
	public void StartTimer(){
		if (IsInvoking ("CalculateTimer")) {
			CancelInvoke("CalculateTimer");
			InvokeRepeating ("CalculateTimer", 0, 1f);
		} else {
			InvokeRepeating ("CalculateTimer", 0, 1f);
		}
		
	}
	
	/// <summary>
	/// At or below zero the value is clamped to 0, and the tick stops before the controller is
	/// told.
	/// </summary>
	void CalculateTimer()
	{
		TournamentRemainingTime--;
		UpdateTimer();
		if (TournamentRemainingTime <= 0) {
			TournamentRemainingTime = 0;
			CancelInvoke("CalculateTimer");
			Singleton<CandyTournamentController>.Instance.CallAfterTimerStop();
		}
	}
	void UpdateTimer()
	{
		if (OnTournamentTimerUpdateEvent != null) {
			// 3725 seconds shows as 01:02:05; hours do not wrap at 24.
			OnTournamentTimerUpdateEvent (((int)TournamentRemainingTime / 3600).ToString ("00") + ":" + (((int)TournamentRemainingTime % 3600) / 60).ToString ("00") + ":" + (((int)TournamentRemainingTime % 3600) % 60).ToString ("00"));
		}
	}

	/// <summary>
	/// isPauseCalled makes focus loss and pause, which can both fire, count as one absence.
	/// </summary>
	void OnApplicationFocus (bool focus)
	{
		if (focus) {
			if(isPauseCalled)
			{
				isPauseCalled = false;
				CallFromPause(!focus);
			}
			
		} else {
			if (!isPauseCalled) {
				isPauseCalled = true;
				CallFromPause(!focus);
			}
		}
	}

	void OnApplicationPause (bool ispaused)
	{
		if (!ispaused) {
			if(isPauseCalled)
			{
				isPauseCalled = false;
				CallFromPause(ispaused);
			}
		} else {
			if (!isPauseCalled) {
				isPauseCalled = true;
				CallFromPause(ispaused);
			}
		}
	}
	
	/// <summary>
	/// Times are floored to whole seconds, so pausing at 100.7 and resuming at 160.2 takes 60 off.
	/// The tick restarts after one second, and only if it ran before the pause.
	/// </summary>
	private void CallFromPause(bool IsPaused)
	{
		if (!IsPaused) {
			resumeTime = Mathf.Floor (Time.realtimeSinceStartup);
			TournamentRemainingTime = TournamentRemainingTime - (resumeTime - pauseTime);
			if (wasTimerRunning) {
				wasTimerRunning = false;
				InvokeRepeating ("CalculateTimer", 1f, 1f);
			}
		} else {
			pauseTime = Mathf.Floor (Time.realtimeSinceStartup);
			wasTimerRunning = IsInvoking ("CalculateTimer");
			CancelInvoke ("CalculateTimer");
		}
	}
	#endregion
}
