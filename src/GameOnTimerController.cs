/*
 * Counts down a tournament's remaining seconds once per second and broadcasts each value as
 * display text through a static event. At zero it stops, sends localized finished text, tells
 * GameOnController the time is over and destroys its own GameObject one second later.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class GameOnTimerController : Singleton<GameOnTimerController>
{

    #region public variable declarations
    /// <summary>
    /// Remaining time in seconds, lowered by one on each tick and read by TimeSpan.FromSeconds.
    /// </summary>
    public double TournamentRemainingTime = 0;
	#endregion

	#region private variable declarations
	float pauseTime;
	float resumeTime;
	#endregion

	#region event callbacks

	/// <summary>
	/// Receives either the formatted remaining time or the localized "txtfinished" text.
	/// </summary>
	public static event Action<string> GameOnTimerUpdateEvent;

	#endregion

    #region Unity Callbacks
    void Awake()
    {
    }
    #endregion

    #region public APIs

    /// <summary>
    /// Any pending schedule is cancelled first, so repeated calls never stack extra ticks. Both
    /// branches end with the same one-second repeat.
    /// </summary>
    public void StartTimer()
	{
		if (IsInvoking("CalculateTimer"))
		{
			CancelInvoke("CalculateTimer");
			InvokeRepeating("CalculateTimer", 1, 1);
		}
		else
		{
			InvokeRepeating("CalculateTimer", 1, 1);
		}
	}
    #endregion

    /// <summary>
    /// Runs once per second, the first call a second after the start, and takes off one second. The
    /// time is clamped at zero.
    /// </summary>
    void CalculateTimer()
	{
        TournamentRemainingTime--;
        double tempTime = TournamentRemainingTime;
        if(tempTime<0)
        {
            tempTime = 0;
        }
        // At zero the field is pinned to 0, so no later tick can push it negative.
        if(tempTime <= 0)
        {
            TournamentRemainingTime = tempTime;
            CancelInvoke("CalculateTimer");
            Debug.LogError("CalculateTimer");
            if (GameOnTimerUpdateEvent != null) GameOnTimerUpdateEvent(LocaleManager.instance.GetTextFromID("txtfinished"));
            GameOnController.instance.CallAfterTimeOver();
            // The one-second delay gives event listeners and the controller callback time to run
            // before the object goes.
            Destroy(gameObject, 1);
        }
        else
        {
            // Formatting is skipped when nobody is subscribed.
            if (GameOnTimerUpdateEvent != null)
            {
                TimeSpan t = TimeSpan.FromSeconds(tempTime);
                // 90061 seconds is 1 day and 1 hour, giving "01d:01h". Under a day, 3725 seconds
                // gives "01:02:05". SkipWhile drops leading segments that match the pattern.
                if (t.Days >= 1)
                {
                    string[] result = string.Format("{0:D2}d:{1:D2}h", t.Days, t.Hours)
                    .Split(new char[] { ':' })
                    .SkipWhile(s => Regex.Match(s, @"00\w").Success)
                    .ToArray();
                    string timeString = string.Join(":", result);
                    GameOnTimerUpdateEvent(timeString);
                }
                else
                {
                    string[] result = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds)
                    .Split(new char[] { ':' })
                    .SkipWhile(s => Regex.Match(s, @"00\w").Success)
                    .ToArray();
                    string timeString = string.Join(":", result);
                    GameOnTimerUpdateEvent(timeString);
                }
            }
        }
    }
}
