/*
 * Counts down the trophy tournament's remaining seconds once per second and broadcasts them as
 * HH:MM:SS to any listener. When the count reaches zero, it stops, pops the tournament screen if
 * that is on top, ends the tournament and hides the episode screen's button. Pause and focus loss
 * stop the countdown, and resuming subtracts the whole seconds spent away.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LannoLin;
using LannoLin.Controllers;

public class Trophy_Timer : Singleton<Trophy_Timer>
{
    /// <summary>
    /// Remaining seconds, decremented by one on each tick.
    /// </summary>
    public double TrophyTime;

    private float pauseTime;
    private float resumeTime;
    private bool isPausedCalled;
    private bool wasTimerRunning;

    public static event Action<string> onTrophyTournamentTimerUpdateText;

    /// <summary>
    /// Cancels any running repeat before starting a new one, so a restart never doubles the tick
    /// rate. The first tick fires immediately.
    /// </summary>
    public void StartTrophyTimer()
    {
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0, 1);
        }
        else
        {
            InvokeRepeating("CalculateTimer", 0, 1);
        }
    }

    void CalculateTimer()
    {
        TrophyTime--;

        UpdateTimer();

        if (TrophyTime <= 0)
        {
            TrophyTime = 0f;

            CancelInvoke("CalculateTimer");

            if (onTrophyTournamentTimerUpdateText != null)
            {
                onTrophyTournamentTimerUpdateText("00:00:00");
            }

            if (StackManager.instance.PeekScreen() != null)
            {
                GameObject trophyUI = StackManager.instance.PeekScreen();
                if (trophyUI.name == "TrophyTournament")
                {
                    StackManager.instance.OnBackButtonPressed(true);
                }
            }

            if (TrophyTournamentManager.Instance != null)
            {
                TrophyTournamentManager.Instance.EndTrophyTournament();
            }

            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.btn_TrophyTournament.gameObject.SetActive(false);
            }
        }
    }

    IEnumerator EndTrophyTournament()
    {
        yield return new WaitForSeconds(1);
    }

    void UpdateTimer()
    {
        if (onTrophyTournamentTimerUpdateText != null)
        {
            // For example, 3725 s formats as 01:02:05.
            onTrophyTournamentTimerUpdateText((((int)TrophyTime / 3600)).ToString("00") + ":" + (((int)(TrophyTime % 3600) / 60)).ToString("00") + ":" + (((int)(TrophyTime % 3600) % 60)).ToString("00"));
        }
    }

    /// <summary>
    /// Pause and focus changes both route into callFromPause, and isPausedCalled lets only the
    /// first of a matching pair act.
    /// </summary>
    private void OnApplicationPause(bool ispaused)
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

    void callFromPause(bool isPause)
    {
        if (!isPause)
        {
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
            // Whole seconds spent away are taken off TrophyTime; a result at or below zero is
            // clamped and ends the tournament on the next tick. The restarted timer waits 1 s
            // before that tick.
            TrophyTime -= (resumeTime - pauseTime);
            if (wasTimerRunning)
            {
                wasTimerRunning = false;
                InvokeRepeating("CalculateTimer", 1, 1);
            }
        }
        else
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
            wasTimerRunning = IsInvoking("CalculateTimer");
            CancelInvoke("CalculateTimer");
        }
    }
}
