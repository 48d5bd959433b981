/*
 * Displays the upcoming-tournament countdown in a Text and switches between the StartsIn and
 * EndsIn labels. On enable it subscribes to GameOnUpcomingTimerController's event and renders the
 * current TournamentUpcomingTime itself. When that time is already zero and GameOnController still
 * marks the tournament as upcoming, it shows "00:00:00", swaps to EndsIn and requests the
 * tournament details. The handler writes each string it receives and swaps the labels when the
 * string is exactly "00:00:00".
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using LannoLin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used to display UpcomingTournaments Timer
/// </summary>
public class GameOnUpcomingTournamentTimer : MonoBehaviour
{
    public Text txtTimer;

    [SerializeField]
    GameObject EndsIn;

    [SerializeField]
    GameObject EndsIn_2;

    [SerializeField]
    GameObject StartsIn;

    private void OnEnable()
    {

        GameOnUpcomingTimerController.GameOnUpcomingTimeUpdateEvent += GameOnUpcomingTimeUpdateEvent;

        if (txtTimer == null)
        {
            txtTimer = GetComponent<Text>();
        }
        double timer = Singleton<GameOnUpcomingTimerController>.Instance.TournamentUpcomingTime;
        if (timer < 0)
        {
            timer = 0;
        }
        if (timer <= 0)
        {
            if (GameOnController.instance.isTournamentUpcoming)
            {
                // The handler already swaps the labels for this string; the block below repeats
                // the same swap.
                GameOnUpcomingTimeUpdateEvent("00:00:00");

                if (StartsIn != null)
                {
                    StartsIn.SetActive(false);

                    if (EndsIn != null)
                    {
                        EndsIn.SetActive(true);
                    }
                }

                //Get Tournament Details
                GameOnController.instance.GetSingleTournamentDetailsAfterUpcomingOver();
            }
        }
        else
        {
            TimeSpan t = TimeSpan.FromSeconds(timer);
            
            if (t.Days >= 1)
            {
                // E.g. 2 days 3 hours gives "02d:03h"; Days is at least 1 here, so nothing is
                // skipped.
                string answer = string.Join(":", string.Format("{0:D2}d:{1:D2}h",
                                t.Days, t.Hours).Split(':').SkipWhile(s => Regex.Match(s, "00\\w").Success).ToArray());

                GameOnUpcomingTimeUpdateEvent(answer);
            }
            else
            {
                // Same unit-less format as the controller, so a leading "00" is kept, e.g.
                // "00:05:03".
                string answer = string.Join(":", string.Format("{0:D2}:{1:D2}:{2:D2}",
                                t.Hours,
                                t.Minutes,
                                t.Seconds).Split(':').SkipWhile(s => Regex.Match(s, "00\\w").Success).ToArray());

                GameOnUpcomingTimeUpdateEvent(answer);
            }

            // Only acts when StartsIn is hidden, restoring the countdown layout after an earlier
            // finished state.
            if (StartsIn != null && !StartsIn.activeInHierarchy)
            {
                StartsIn.SetActive(true);
                EndsIn.SetActive(false);
                txtTimer.GetComponent<RectTransform>().anchoredPosition = new Vector3(-67, 2, 0);
            }
        }

    }
    private void OnDisable()
    {
        GameOnUpcomingTimerController.GameOnUpcomingTimeUpdateEvent -= GameOnUpcomingTimeUpdateEvent;
    }

    private void GameOnUpcomingTimeUpdateEvent(string obj)
    {
        // The exact string "00:00:00" is this display's only signal that the countdown has ended.
        if (obj.Equals("00:00:00") && StartsIn != null)
        {
            StartsIn.SetActive(false);
            if (EndsIn != null)
            {
                EndsIn.SetActive(true);
            }
        }

        txtTimer.text = obj;
    }
}
