/*
 * Shows the event countdown as HH:MM:SS in a Text, updated on every tick from
 * LevelGiftEventTimerController.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LevelGiftEventTimer : MonoBehaviour
{
    public Text txtTimer;

    void OnEnable()
    {
        
        LevelGiftEventTimerController.OnLevelGiftTimerUpdateEvent += LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent;

        // The current time is drawn at once only when txtTimer is unassigned, e.g. 3725 seconds
        // shows "01:02:05"; otherwise the text waits for the next tick.
        if (txtTimer == null)
        {
            txtTimer = GetComponent<Text>();
            double timerInSeconds = LevelGiftEventTimerController.Instance.RemainingTime;
            LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent(((int)timerInSeconds / 3600).ToString("00") + ":" + ((int)(timerInSeconds % 3600) / 60).ToString("00") + ":" + ((int)(timerInSeconds % 3600) % 60).ToString("00"));
        }
    }

    void LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent(string obj)
    {
        txtTimer.text = obj;
    }

    void OnDisable()
    {
        LevelGiftEventTimerController.OnLevelGiftTimerUpdateEvent -= LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent;
    }
}
