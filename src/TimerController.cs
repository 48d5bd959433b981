/*
 * Counts an offer down one second per tick and broadcasts the remaining time as an hh:mm:ss
 * string. When the count reaches zero the timer destroys its own object, and OnDisable then resets
 * the stored offer data. Losing focus or quitting passes the remaining seconds to OfferController
 * for a notification, and regaining focus subtracts the whole seconds spent away.
 */
using System;
using UnityEngine;

public class TimerController : MonoBehaviour
{
    private float pauseTime;
    private float resumeTime;

    public double OfferRemainingTime;


    public static event Action<string> OfferTimerUpdateEvent;
	void Awake ()
    {
	
	}

    public void StartTimer()
    {
        // A running repetition is cancelled first so only one tick loop exists; the first tick
        // fires at once.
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
    void CalculateTimer()
    {
        OfferRemainingTime--;
        UpdateTimer();
        if (OfferRemainingTime <= 0)
        {
            OfferRemainingTime = 0;
            CancelInvoke("CalculateTimer");
            Destroy(gameObject);
        }
    
    }

    void OnDisable()
    {
        if (OfferRemainingTime == 0)
        {
            DataBaseManager.instance.ResetOfferData();
        }
    }
    void UpdateTimer()
    {
        if (OfferTimerUpdateEvent != null)
        {
            // 3725 seconds gives 01:02:05; hours are not wrapped, so 100 hours or more shows three
            // digits.
            OfferTimerUpdateEvent((((int)OfferRemainingTime / 3600).ToString("00")) + ":" + (((int)(OfferRemainingTime) % 3600) / 60).ToString("00") + ":" + (((int)(OfferRemainingTime) % 3600) % 60).ToString("00"));
        }
    }

    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus == false)
        {
            pauseTime = Time.realtimeSinceStartup;
            OfferController.instance.SetOfferNotification(OfferRemainingTime);
        }
        else
        {
            resumeTime = Time.realtimeSinceStartup;
            OfferRemainingTime = OfferRemainingTime - (Mathf.Floor(resumeTime - pauseTime));
        }
    }

    void OnApplicationQuit()
    {
        OfferController.instance.SetOfferNotification(OfferRemainingTime);
    }
}
