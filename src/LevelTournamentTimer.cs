/*
 * Two singleton countdowns for the level tournament: LevelTournamentTimer counts down the whole
 * tournament, and LevelTournamentTimer_Repeat counts down to the next repeat round. Each ticks
 * once a second through InvokeRepeating and broadcasts the remaining time as HH:MM:SS. On reaching
 * zero, each deals with the open screen and hands control back to LevelTournamentManager. Both
 * stop ticking when the app loses focus or pauses, and on return they subtract the whole seconds
 * spent away.
 */
using LannoLin.Controllers;
using System;
using System.Collections;
using UnityEngine;

public class LevelTournamentTimer : Singleton<LevelTournamentTimer>
{

    public double RemainingTime;
    float pauseTime;
    float resumeTime;
    private bool isPauseCalled;
    private bool wasTimerRunning;


    public static event Action<string> OnLevelTournamentTimerUpdateEvent;
    /// <summary>
    /// Any running tick is cancelled first so a restart never runs two schedules. The 0 s delay
    /// makes the first tick, and its decrement, happen at once.
    /// </summary>
    public void StartTimer()
    {
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0f, 1f);
        }
        else
        {
            InvokeRepeating("CalculateTimer", 0f, 1f);
        }
    }

    private void CalculateTimer()
    {
        RemainingTime--;
        UpdateTimer();
        // At zero the count is clamped and ticking stops. A final 00:00:00 is sent, and the close
        // event fires before screens are handled.
        if (RemainingTime <= 0)
        {
            RemainingTime = 0;
            CancelInvoke("CalculateTimer");
            bool repeatLevelTournament = false;
            if (OnLevelTournamentTimerUpdateEvent != null)
            {
                OnLevelTournamentTimerUpdateEvent("00:00:00");
            }
            Singleton<LevelTournamentManager>.Instance.InvokeTournamentCloseEvent(Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType);
            // On the episode screen with a special theme running, a closed notice is shown. On a
            // tournament start screen, that screen is popped. On the plain episode screen, both
            // tournament buttons are hidden.
            if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == "EpisodeScreen" && UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
            {
                repeatLevelTournament = true;
                StackManager.instance.SpawnUIScreen("LevelTournament_Closed", false);
            }
            else if (StackManager.instance.PeekScreen() != null)
            {
                GameObject peekScreen = StackManager.instance.PeekScreen();
                if (peekScreen != null && peekScreen.name == "LevelTournament_5_Start" || peekScreen.name == "LevelTournament_10_Start")
                {
                    repeatLevelTournament = true;
                    StackManager.instance.OnBackButtonPressed(true);
                }
                else if (peekScreen != null && peekScreen.name == "EpisodeScreen" && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && EpisodeScreenManager.instance != null)
                {
                    if (EpisodeScreenManager.instance.btn_5LevelTournament != null)
                    {
                        EpisodeScreenManager.instance.btn_5LevelTournament.gameObject.SetActive(false);
                    }
                    if (EpisodeScreenManager.instance.btn_10LevelTournament != null)
                    {
                        EpisodeScreenManager.instance.btn_10LevelTournament.gameObject.SetActive(false);
                    }
                }
            }
            // repeatLevelTournament is set only where the open screen was dealt with above; in
            // every other case StackManager is flagged to run its tournament close flow.
            if (!repeatLevelTournament)
            {
                StackManager.instance.DoCheckTournamentCloseFlow = true;
            }
        }
    }

    private void UpdateTimer()
    {
        if (OnLevelTournamentTimerUpdateEvent != null)
        {
            // Integer split of the seconds, so 3725 gives 01:02:05. Hours are not capped at 24.
            OnLevelTournamentTimerUpdateEvent(((int)RemainingTime / 3600).ToString("00") + ":" + (((int)RemainingTime % 3600) / 60).ToString("00") + ":" + (((int)RemainingTime % 3600) % 60).ToString("00"));
        }
    }

    /// <summary>
    /// Focus and pause callbacks can both fire for one switch. isPauseCalled lets only the first
    /// pause and the first resume of each switch reach CallFromPause.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (isPauseCalled == true)
            {
                isPauseCalled = false;
                CallFromPause(!focus);
            }
        }
        else
        {
            if (isPauseCalled == false)
            {
                isPauseCalled = true;
                CallFromPause(!focus);
            }
        }
    }

    void OnApplicationPause(bool ispaused)
    {
        if (!ispaused)
        {
            if (isPauseCalled == true)
            {
                isPauseCalled = false;
                CallFromPause(ispaused);
            }
        }
        else
        {
            if (isPauseCalled == false)
            {
                isPauseCalled = true;
                CallFromPause(ispaused);
            }
        }
    }

    private void CallFromPause(bool IsPaused)
    {
        if (!IsPaused)
        {
            // The whole seconds spent away are subtracted, so pausing at 100 and resuming at 160
            // removes 60. This happens even if the timer was not ticking.
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
            RemainingTime -= resumeTime - pauseTime;
            if (wasTimerRunning)
            {
                wasTimerRunning = false;
                // Ticking resumes after 1 s only if it was running at pause, and a remainder at or
                // below zero is handled on that tick.
                InvokeRepeating("CalculateTimer", 1f, 1f);
            }
        }
        else
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
            // Remembers whether ticking was active, so resume does not restart a timer that had
            // already stopped.
            wasTimerRunning = IsInvoking("CalculateTimer");
            CancelInvoke("CalculateTimer");
        }
    }
}
/// <summary>
/// Same countdown and pause handling as LevelTournamentTimer, but at zero it starts the next repeat
/// round instead of closing the tournament.
/// </summary>
public class LevelTournamentTimer_Repeat : Singleton<LevelTournamentTimer_Repeat>
{

    public double RemainingTime_Repeat;
    float pauseTime;
    float resumeTime;
    private bool isPauseCalled;
    private bool wasTimerRunning;


    public static event Action<string> OnLevelTournamentRepeatModeTimerUpdateEvent;
    public void StartTimer_Repeat()
    {
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0f, 1f);
        }
        else
        {
            InvokeRepeating("CalculateTimer", 0f, 1f);
        }
    }

    private void CalculateTimer()
    {
        RemainingTime_Repeat--;
        UpdateTimer();
        if (RemainingTime_Repeat <= 0)
        {
            RemainingTime_Repeat = 0;
            CancelInvoke("CalculateTimer");
            if (OnLevelTournamentRepeatModeTimerUpdateEvent != null)
            {
                OnLevelTournamentRepeatModeTimerUpdateEvent("00:00:00");
            }
            if (StackManager.instance.PeekScreen() != null)
            {
                GameObject peekScreen = StackManager.instance.PeekScreen();
                // An open rematch screen is closed before the next round is attempted.
                if (peekScreen.name == "LevelTournament_5_Rematch" || peekScreen.name == "LevelTournament_10_Rematch")
                {
                    StackManager.instance.OnBackButtonPressed(true);
                }
            }
            if (Singleton<LevelTournamentManager>.Instance != null)
            {
                StartCoroutine("StartRepeatLevelTournament");
            }
        }
    }
    IEnumerator StartRepeatLevelTournament()
    {
        // After a one-second wait, the popup flag is cleared and StartLevelTournament_Repeat
        // decides whether a new round starts.
        yield return new WaitForSeconds(1f);
        PlayerPrefs.DeleteKey("LevelTournamentPopup");
        Singleton<LevelTournamentManager>.Instance.StartLevelTournament_Repeat();
    }
    private void UpdateTimer()
    {
        if (OnLevelTournamentRepeatModeTimerUpdateEvent != null)
        {

            OnLevelTournamentRepeatModeTimerUpdateEvent(((int)RemainingTime_Repeat / 3600).ToString("00") + ":" + (((int)RemainingTime_Repeat % 3600) / 60).ToString("00") + ":" + (((int)RemainingTime_Repeat % 3600) % 60).ToString("00"));
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (isPauseCalled == true)
            {
                isPauseCalled = false;
                CallFromPause(!focus);
            }
        }
        else
        {
            if (isPauseCalled == false)
            {
                isPauseCalled = true;
                CallFromPause(!focus);
            }
        }
    }

    void OnApplicationPause(bool ispaused)
    {
        if (!ispaused)
        {
            if (isPauseCalled == true)
            {
                isPauseCalled = false;
                CallFromPause(ispaused);
            }
        }
        else
        {
            if (isPauseCalled == false)
            {
                isPauseCalled = true;
                CallFromPause(ispaused);
            }
        }
    }

    private void CallFromPause(bool IsPaused)
    {
        if (!IsPaused)
        {
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
            RemainingTime_Repeat -= resumeTime - pauseTime;
            // As in the main timer, the time away is subtracted either way, but ticking restarts
            // only if it was running at pause.
            if (wasTimerRunning)
            {
                wasTimerRunning = false;
                InvokeRepeating("CalculateTimer", 1f, 1f);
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
