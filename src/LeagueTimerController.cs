using System;
/// <summary>
/// Counts down LeagueRemainingTime once a second and publishes it as HH:MM:SS.
/// </summary>
public class LeagueTimerController : Singleton<LeagueTimerController>
{
    /// <summary>
    /// Stores tournament datat time
    /// </summary>
	public double LeagueRemainingTime;

    #region _____________________ LOCAL VAR _____________
    float pauseTime = 0f;
    float resumeTime = 0f;
    public UnityEngine.UI.Text txtTimer;
    #endregion
    /// <summary>
    /// TIMER UPDATE EVENT
    /// </summary>
    public static event System.Action<string> OnLeagueTimerUpdateEvent;

    /// <summary>
    /// Starts the timer.
    /// </summary>
    public void StartTimer()
    {
        // Cancelling first keeps only one repeating invoke, which would otherwise tick twice per
        // second; the first tick runs at once.
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0.0f, 1.0f);
        }
        else
        {
            InvokeRepeating("CalculateTimer", 0.0f, 1.0f);
        }
    }

    /// <summary>
    /// Stops the timer.
    /// </summary>
    public void StopTimer()
    {
        CancelInvoke("CalculateTimer");
    }

    /// <summary>
    /// Calculates  timer.
    /// </summary>
    private void CalculateTimer()
    {
        // One second per tick; time spent paused or unfocused is subtracted by the application
        // callbacks, since invokes do not run then.
        LeagueRemainingTime--;

        UpdateTimer();

        if (LeagueRemainingTime <= 0)
        {
            LeagueRemainingTime = 0;
            CancelInvoke("CalculateTimer");
            Singleton<LeagueManager>.Instance.OnTournamentTimerCompleted();
        }
    }

    /// <summary>
    /// Updates the timer.
    /// </summary>
    private void UpdateTimer()
    {
        if (OnLeagueTimerUpdateEvent != null)
        {
            // Hours are not wrapped at 24: 90061 seconds shows as "25:01:01".
            OnLeagueTimerUpdateEvent(
                                        ((int)LeagueRemainingTime / 3600).ToString("00") + ":" +
                                        ((int)(LeagueRemainingTime % 3600) / 60).ToString("00") + ":" +
                                        ((int)(LeagueRemainingTime % 3600) % 60).ToString("00")

                                    );
        }

        if (txtTimer != null)
        {
            txtTimer.text = ((int)LeagueRemainingTime / 3600).ToString("00") + ":" +
                                          ((int)(LeagueRemainingTime % 3600) / 60).ToString("00") + ":" +
                                          ((int)(LeagueRemainingTime % 3600) % 60).ToString("00");
        }
    }

    /// <summary>
    /// Raises the application focus event.
    /// </summary>
    /// <param name="isFocus">If set to <c>true</c> is focus.</param>
    void OnApplicationFocus(bool isFocus)
    {
        if (!isFocus)
        {
            // Focus and pause can both fire on one suspend; after a resume subtracts the gap,
            // pauseTime moves to the resume time so the other resume subtracts nothing more.
            // A value below zero is clamped on the next tick.
            pauseTime = UnityEngine.Mathf.Floor(UnityEngine.Time.realtimeSinceStartup);
        }
        else
        {
            resumeTime = UnityEngine.Mathf.Floor(UnityEngine.Time.realtimeSinceStartup);
            LeagueRemainingTime = LeagueRemainingTime - (resumeTime - pauseTime);
            pauseTime = resumeTime;
        }

    }

    /// <summary>
    /// Raises the application pause event.
    /// </summary>
    /// <param name="isPause">If set to <c>true</c> is pause.</param>
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            pauseTime = UnityEngine.Mathf.Floor(UnityEngine.Time.realtimeSinceStartup);
        }
        else
        {
            resumeTime = UnityEngine.Mathf.Floor(UnityEngine.Time.realtimeSinceStartup);
            LeagueRemainingTime = LeagueRemainingTime - (resumeTime - pauseTime);
            pauseTime = resumeTime;
        }
    }
}
