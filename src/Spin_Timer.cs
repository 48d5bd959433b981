/*
 * Counts a paid-spin cooldown down in whole seconds and broadcasts it as hh:mm:ss text. A
 * repeating one second invoke decrements SpinTimer, and text updates go out only while the top
 * screen's name contains "RescueScreen". At zero it stops, deletes the saved end-time key, sends
 * "00:00:00", and reopens a topmost screen named "RescueScreen". Time spent paused or unfocused is
 * subtracted on resume.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using LannoLin.Controllers;

public class Spin_Timer : Singleton<Spin_Timer>
{
	public double SpinTimer;

	public static event Action<string> OnSpinTimerTextUpdate;


	float pauseTime = 0f, resumeTime = 0f;
	bool isPausedCalled = false;

	public void StartSpinTimer() {
		// Restarting cancels any running countdown first, so two repeating invokes never run at
		// once.
		if (IsInvoking("CalculateTimer")) {
			CancelInvoke("CalculateTimer");
			InvokeRepeating("CalculateTimer",0, 1f);
		}else
			InvokeRepeating("CalculateTimer", 0, 1f);
	}

	void CalculateTimer() {

		SpinTimer--;
		if (StackManager.instance.PeekScreen() != null)
			if (StackManager.instance.PeekScreen().name.Contains("RescueScreen"))
				UpdateTimer();
		

		if (SpinTimer <= 0) {
			SpinTimer = 0;
			CancelInvoke("CalculateTimer");
			PlayerPrefs.DeleteKey("PaidSpinEndTime");
			if (OnSpinTimerTextUpdate != null)
				OnSpinTimerTextUpdate("00:00:00");
			if(StackManager.instance.PeekScreen() != null)
			{
				GameObject topscreen = StackManager.instance.PeekScreen();
				if(topscreen.name=="RescueScreen")
				{
					GameObject Rescue =  StackManager.instance.PopScreeen();
					Destroy(Rescue);
					GamePlayUI.instance.OpenRescueScreen();
				}
			}
		}
	}

	void UpdateTimer()
	{
		// Example: 3725 seconds gives 3725/3600 = 1, 125/60 = 2 and 125%60 = 5, shown as
		// "01:02:05".
		if (OnSpinTimerTextUpdate!= null)
		OnSpinTimerTextUpdate(((int)SpinTimer / 3600).ToString("00") + ":" + ((int)(SpinTimer % 3600) / 60).ToString("00") + ":" + ((int)(SpinTimer % 3600) % 60).ToString("00"));
	}








	/// <summary>
	/// isPausedCalled lets pause and focus loss share one pause record. Whichever event comes first
	/// sets pauseTime, and the first resume or focus gain subtracts the gap only once.
	/// </summary>
	void OnApplicationPause(bool ispaused)
	{
		if (ispaused)
		{
			if (!isPausedCalled)
			{
				isPausedCalled = true;
				callFromPause(ispaused);
			}
		}
		else
		{
			if (isPausedCalled)
			{
				isPausedCalled = false;
				callFromPause(ispaused);
			}
		}
	}

	void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			if (isPausedCalled)
			{
				isPausedCalled = false;
				callFromPause(!focus);
			}
		}
		else
		{
			if (!isPausedCalled)
			{
				isPausedCalled = true;
				callFromPause(!focus);
			}
		}
	}


	private void callFromPause(bool isPause)
	{

		if (!isPause)
		{
			
			resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
			// Uses floored realtime seconds: pausing at 100.4 and resuming at 160.9 removes 60
			// seconds. The timer can go below zero here, and the next tick clamps it to 0.
			SpinTimer -=  resumeTime - pauseTime;
		}
		else
		{
			
			pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
		}
	}
}
