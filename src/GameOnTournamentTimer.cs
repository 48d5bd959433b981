/*
 * Shows the tournament's remaining time in a Text and moves that text around the optional "ends
 * in" labels. On enable it subscribes to GameOnTimerController.GameOnTimerUpdateEvent and also
 * renders the current TournamentRemainingTime itself, so the text is filled before the next event
 * arrives. Each event writes the given string as is. Once the controller's remaining time is zero
 * or less, the labels are hidden and the text is moved to the origin.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using LannoLin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used to display game on Tournament Timer
/// </summary>
public class GameOnTournamentTimer : MonoBehaviour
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
        GameOnTimerController.GameOnTimerUpdateEvent += OnTournamentTimerUpdateEvent;

        if (txtTimer == null)
        {
            txtTimer = GetComponent<Text>();
        }
        double timer = Singleton<GameOnTimerController>.Instance.TournamentRemainingTime;
        if (timer < 0)
        {
            // Negative remaining time is clamped so it takes the finished branch below.
            timer = 0;
        }
        if (timer <= 0)
        {
            string txtfinished = LocaleManager.instance.GetTextFromID("txtfinished");
            OnTournamentTimerUpdateEvent(txtfinished);
            
            if (EndsIn != null)
            {
                EndsIn.SetActive(false);
                // If both labels are assigned, the EndsIn_2 position set below overrides this one.
                txtTimer.GetComponent<RectTransform>().anchoredPosition = new Vector3(-67, 2, 0);
            }
            if (EndsIn_2 != null)
            {
                EndsIn_2.SetActive(false);
                txtTimer.GetComponent<RectTransform>().anchoredPosition = new Vector3(20, 0, 0);
            }
        }
        else
        {
            TimeSpan t = TimeSpan.FromSeconds(timer);
            
            if (t.Days >= 1)
            {
               // SkipWhile drops leading parts that are "00" plus a unit letter; here Days is at
               // least 1, so e.g. 1 day 5 hours gives "01d:05h" with nothing dropped.
               string answer = string.Join(":", string.Format("{0:D2}d:{1:D2}h",
                                 t.Days, t.Hours).Split(':').SkipWhile(s => Regex.Match(s, "00\\w").Success).ToArray());

                OnTournamentTimerUpdateEvent(answer);
            }
            else
            {
                // E.g. 0 h 5 m 3 s formats as "00h:05m:03s"; the leading "00h" matches and is
                // dropped, giving "05m:03s", and 9 s alone gives "09s".
                string answer = string.Join(":", string.Format("{0:D2}h:{1:D2}m:{2:D2}s",
                                t.Hours,
                                t.Minutes,
                                t.Seconds).Split(':').SkipWhile(s => Regex.Match(s, "00\\w").Success).ToArray());
                
                OnTournamentTimerUpdateEvent(answer);
            }
            // Only switches labels when the label is not already showing, so re-enabling does not
            // reposition the text again.
            if (EndsIn != null && !EndsIn.activeInHierarchy)
            {
                StartsIn.SetActive(false);
                EndsIn.SetActive(true);
                txtTimer.GetComponent<RectTransform>().anchoredPosition = new Vector3(-67, 2, 0);
            }
            if (EndsIn_2 != null && !EndsIn_2.activeInHierarchy)
            {
                StartsIn.SetActive(false);
                EndsIn_2.SetActive(true);
                txtTimer.GetComponent<RectTransform>().anchoredPosition = new Vector3(55, 0, 0);
            }
        }

    }
    private void OnDisable()
    {
        GameOnTimerController.GameOnTimerUpdateEvent -= OnTournamentTimerUpdateEvent;
    }

    private void OnTournamentTimerUpdateEvent(string obj)
    {
        txtTimer.text = obj;
        // Decides by the controller's remaining time, not by the string received, so any event
        // after expiry applies the finished layout.
        if (Singleton<GameOnTimerController>.Instance.TournamentRemainingTime <= 0)
        {
            if (EndsIn != null)
            {
                EndsIn.SetActive(false);
                // Finished state centres the text at the origin, unlike the offsets OnEnable uses.
                txtTimer.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
            }
            if (EndsIn_2 != null)
            {
                EndsIn_2.SetActive(false);
                txtTimer.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
            }
        }
    }
}
