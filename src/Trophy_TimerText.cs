/*
 * Mirrors Trophy_Timer's countdown text into this object's Text while it is enabled, showing
 * 00:00:00 until the first tick. It unsubscribes from the static event on disable, so no later
 * update reaches it.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin;

public class Trophy_TimerText : MonoBehaviour
{
    Text txtTimer_Repeat;

    private void OnEnable()
    {
        Trophy_Timer.onTrophyTournamentTimerUpdateText += TrophyTimer_OnUpdateEvent;

        txtTimer_Repeat = transform.GetComponent<Text>();

        if (txtTimer_Repeat == null)
        {
            txtTimer_Repeat = GetComponent<Text>();
        }

        txtTimer_Repeat.text = "00:00:00";
    }

    void TrophyTimer_OnUpdateEvent(string obj)
    {
        txtTimer_Repeat.text = obj;
    }

    void OnDisable()
    {
        Trophy_Timer.onTrophyTournamentTimerUpdateText -= TrophyTimer_OnUpdateEvent;
    }
}
