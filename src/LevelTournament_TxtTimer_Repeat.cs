/*
 * Mirrors the repeat-mode timer on this object's own Text. The label shows "00:00:00" when
 * enabled, then takes each string LevelTournamentTimer_Repeat sends. It listens only while
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTournament_TxtTimer_Repeat : MonoBehaviour
{
    Text txtTimer_Repeat;

    void OnEnable()
    {
        LevelTournamentTimer_Repeat.OnLevelTournamentRepeatModeTimerUpdateEvent += LevelTournamentTimer_OnLevelTournamentRepeatTimerUpdateEvent;
        // The Text always comes from this object; the null check repeats the same lookup.
        txtTimer_Repeat = transform.GetComponent<Text>();
        if (txtTimer_Repeat == null)
        {
            txtTimer_Repeat = GetComponent<Text>();
        }
        txtTimer_Repeat.text = "00:00:00";
    }

    void LevelTournamentTimer_OnLevelTournamentRepeatTimerUpdateEvent(string obj)
    {
        txtTimer_Repeat.text = obj;
    }

    void OnDisable()
    {
        LevelTournamentTimer_Repeat.OnLevelTournamentRepeatModeTimerUpdateEvent -= LevelTournamentTimer_OnLevelTournamentRepeatTimerUpdateEvent;
    }
}
