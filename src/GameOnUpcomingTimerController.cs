/*
 * Counts TournamentUpcomingTime down once a second and broadcasts a formatted string through the
 * static GameOnUpcomingTimeUpdateEvent. StartTimer starts a repeating CalculateTimer with no
 * initial delay. Each tick decrements first, so the first broadcast already shows one second less
 * than the assigned value. At zero it stops repeating, broadcasts "00:00:00", asks
 * GameOnController for the tournament details and destroys its own object one second later.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using LannoLin.Controllers;
using UnityEngine;

/// <summary>
/// Used to manage Game On Upcoming Tournaments
/// </summary>
public class GameOnUpcomingTimerController : Singleton<GameOnUpcomingTimerController>
{
    /// <summary>
    /// Assign when the enter the Upcoming Tournament Section
    /// </summary>
    public double TournamentUpcomingTime;

    private float pauseTime, resumeTime;

    public static event Action<string> GameOnUpcomingTimeUpdateEvent;

    private void Awake()
    {
       
    }

    #region TournamentTimer methods

    /// <summary>
    /// Starting upcoming tournaments
    /// </summary>
    public void StartTimer()
    {
        // Cancelling before re-invoking keeps a single repeating schedule, so repeated StartTimer
        // calls do not decrement more than once a second.
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0, 1.0f);
        }
        else
        {
            InvokeRepeating("CalculateTimer", 0, 1.0f);
        }
    }

    /// <summary>
    /// Logic for upcoming tournament
    /// </summary>
    private void CalculateTimer()
    {
        TournamentUpcomingTime--;

        double timer = TournamentUpcomingTime;
        if (timer < 0)
        {
            timer = 0;
        }

        if (timer <= 0)
        {
            // Stores the clamped value so readers such as the display see zero rather than a
            // negative time.
            TournamentUpcomingTime = timer;
            CancelInvoke("CalculateTimer");

            if (GameOnUpcomingTimeUpdateEvent != null)
            {
                GameOnUpcomingTimeUpdateEvent("00:00:00");
            }

            //Get Tournament Details
            GameOnController.instance.GetSingleTournamentDetailsAfterUpcomingOver();

            Destroy(gameObject, 1);
        }
        else
        {
            // With no subscribers, no string is formatted at all.
            if (GameOnUpcomingTimeUpdateEvent != null)
            {
                TimeSpan t = TimeSpan.FromSeconds(timer);
                if (t.Days >= 1)
                {
                    // E.g. 90000 s is 1 day 1 hour and gives "01d:01h".
                    string answer = string.Join(":", string.Format("{0:D2}d:{1:D2}h", t.Days,t.Hours).Split(':').SkipWhile(s => Regex.Match(s, "00\\w").Success).ToArray());
                    GameOnUpcomingTimeUpdateEvent(answer);
                }
                else
                {
                    // This form has no unit letters, so a leading "00" never matches "00\w" and
                    // nothing is skipped: 0 h 5 m 3 s stays "00:05:03".
                    string answer = string.Join(":", string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds).Split(':').SkipWhile(s => Regex.Match(s, "00\\w").Success).ToArray());
                    GameOnUpcomingTimeUpdateEvent(answer);
                }
            }
        }
    }

    #endregion
}
