/*
 * Shows the level tournament's remaining time on a UI Text, resetting it to "00:00:00" on enable
 * and replacing it with each string the timer event sends.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTournament_TxtTimer : MonoBehaviour
{
    public Text txtTimer;

    void OnEnable()
    {
        LevelTournamentTimer.OnLevelTournamentTimerUpdateEvent += LevelTournamentTimer_OnLevelTournamentTimerUpdateEvent;

        if (txtTimer == null)
        {
            // When no Text is assigned in the inspector, the Text on this object is used.
            txtTimer = GetComponent<Text>();
        }
        txtTimer.text = "00:00:00";
    }

    void LevelTournamentTimer_OnLevelTournamentTimerUpdateEvent(string obj)
    {
        txtTimer.text = obj;
    }

    void OnDisable()
    {
        LevelTournamentTimer.OnLevelTournamentTimerUpdateEvent -= LevelTournamentTimer_OnLevelTournamentTimerUpdateEvent;
    }
}
