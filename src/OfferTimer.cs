/*
 * Copies each countdown string from TimerController's offer event into a Text, by default the Text
 * on this object, and only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfferTimer : MonoBehaviour {
    public Text txtTimer;

    void OnEnable () {
        TimerController.OfferTimerUpdateEvent += OfferTimerUpdateEvent;
        if (txtTimer == null) {
            txtTimer = GetComponent<Text> ();
        }
    }

    void OnDisable () {
        TimerController.OfferTimerUpdateEvent -= OfferTimerUpdateEvent;
    }

    void OfferTimerUpdateEvent(string time){
        txtTimer.text = time;
    }
}
