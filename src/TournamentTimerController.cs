/*
 * Counts down the tournament's remaining seconds once per second and shows them as HH:MM:SS
 * through an event and an optional Text. When time runs out it tells TournamentController.
 * TournamentController sets TournamentRemainingTime and calls StartTimer; time spent with the app
 * paused or unfocused is subtracted on return.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TournamentTimerController : MonoBehaviour
{
    public static TournamentTimerController instance;

    public double TournamentRemainingTime;
    private float pauseTime;
    private float resumeTime;
    public static event Action<string> OnTournamentTimerUpdateEvent;

    public Text txtTimer;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Restarts the one-second repeat; the first tick has no delay, so starting takes a second off
    /// at once.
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

    /// <summary>
    /// At zero the value is clamped, the repeat stops and TournamentController.CallAfterTimerStop
    /// runs once.
    /// </summary>
    private void CalculateTimer()
    {
        TournamentRemainingTime -= 1;
        UpdateTimer();
        if (TournamentRemainingTime <= 0)
        {
            TournamentRemainingTime = 0;
            CancelInvoke("CalculateTimer");
            TournamentController.instance.CallAfterTimerStop();
        }
    }

    /// <summary>
    /// Example: 3725 seconds shows 01:02:05; hours are not wrapped, so 90000 shows 25:00:00.
    /// </summary>
    private void UpdateTimer()
    {
        if (OnTournamentTimerUpdateEvent != null)
        {
            OnTournamentTimerUpdateEvent(((int)TournamentRemainingTime / 3600).ToString("00") + ":" + ((int)(TournamentRemainingTime % 3600) / 60).ToString("00") + ":" + ((int)(TournamentRemainingTime % 3600) % 60).ToString("00"));
        }

        if (txtTimer != null)
        {
            txtTimer.text = ((int)TournamentRemainingTime / 3600).ToString("00") + ":" + ((int)(TournamentRemainingTime % 3600) / 60).ToString("00") + ":" + ((int)(TournamentRemainingTime % 3600) % 60).ToString("00");
        }
    }

    /// <summary>
    /// Subtracts the whole seconds of real time between losing and regaining focus. Setting
    /// pauseTime to resumeTime means that if the pause handler also fires on return, it subtracts
    /// zero rather than the gap again. Example: away from 100.7 to 160.2 subtracts 160 - 100 = 60.
    /// </summary>
    private void OnApplicationFocus(bool isFocus)
    {
        if (!isFocus)
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
        else
        {
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);

            TournamentRemainingTime -= (resumeTime - pauseTime);
            pauseTime = resumeTime;
        }
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
        else
        {
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);

            TournamentRemainingTime -= (resumeTime - pauseTime);
            pauseTime = resumeTime;
        }
    }
}
