/*
 * Counts RemainingTime down in seconds with a repeating invoke and broadcasts it as HH:MM:SS on
 * each tick. At zero it flags the close screen and calls LevelGiftEventController.OnTimerStopped.
 * While the app is paused or unfocused the tick is stopped, and the elapsed real time is
 * subtracted on return.
 */
using System;

public class LevelGiftEventTimerController : Singleton<LevelGiftEventTimerController>
{
    public double RemainingTime;

    public static event Action<string> OnLevelGiftTimerUpdateEvent;

    private float pauseTime;
    private float resumeTime;
    /// <summary>
    /// Shared by the focus and pause callbacks, so losing focus and pausing together count as one
    /// pause.
    /// </summary>
    private bool isPauseCalled = false;
    private bool wasTimerRunning;

    /// <summary>
    /// Cancelling first keeps a single schedule; the first tick runs at once and already takes off
    /// one second.
    /// </summary>
    public void StartTimer()
    {
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0f, 1f);
        }
        else
            InvokeRepeating("CalculateTimer", 0f, 1f);
    }

    private void CalculateTimer()
    {
        RemainingTime--;
        UpdateTimer();
        // Clamped to zero and stopped; the close flag is set before OnTimerStopped, so listeners
        // see it.
        if (RemainingTime <= 0)
        {
            RemainingTime = 0;
            CancelInvoke("CalculateTimer");
            LevelGiftEventController.Instance.doShowCloseScreen = true;
            LevelGiftEventController.Instance.OnTimerStopped();
        }
    }

    private void UpdateTimer()
    {
        if (OnLevelGiftTimerUpdateEvent != null)
        {
            // Hours are not wrapped, so 266400 seconds shows "74:00:00".
            OnLevelGiftTimerUpdateEvent(((int)RemainingTime / 3600).ToString("00") + ":" + ((int)(RemainingTime % 3600) / 60).ToString("00") + ":" + ((int)(RemainingTime % 3600) % 60).ToString("00"));
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (isPauseCalled)
            {
                isPauseCalled = false;
                CallFromPause(!focus);
            }
        }
        else
        {
            if (!isPauseCalled)
            {
                isPauseCalled = true;
                CallFromPause(!focus);
            }
        }
    }

    void OnApplicationPause(bool ispaused)
    {
        if (ispaused)
        {
            if (!isPauseCalled)
            {
                isPauseCalled = true;
                CallFromPause(ispaused);
            }
        }
        else
        {
            if (isPauseCalled)
            {
                isPauseCalled = false;
                CallFromPause(ispaused);
            }
        }
    }

    void CallFromPause(bool IsPaused)
    {
        if (!IsPaused)
        {
            resumeTime = UnityEngine.Mathf.Floor(UnityEngine.Time.realtimeSinceStartup);
            // Whole seconds between pause and resume are taken off, e.g. paused at 100 and resumed
            // at 160 removes 60; the restarted tick then handles any result at or below zero.
            RemainingTime -= (resumeTime - pauseTime);
            if (wasTimerRunning)
            {
                wasTimerRunning = false;
                InvokeRepeating("CalculateTimer", 1f, 1f);
            }
        }
        else
        {
            pauseTime = UnityEngine.Mathf.Floor(UnityEngine.Time.realtimeSinceStartup);
            // Remembers whether to restart the tick on resume.
            wasTimerRunning = IsInvoking("CalculateTimer");
            CancelInvoke("CalculateTimer");
        }
    }
}
