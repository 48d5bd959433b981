/*
 * Counts down a timed in-app offer and closes or hides the offer UI when it runs out. checkTimer
 * reads the offer start time from PlayerPrefs and adds InAppoffersManager's offerTimeout. It then
 * either starts the StartTimer coroutine with the remaining seconds or ends the offer at once.
 * Ending stores offerFinishedFor (2 for paying users, 1 otherwise), then either pops this screen
 * when it is the SuperSaleShopScreen on top of the stack or deactivates container. Offer status
 * events and resuming from pause stop the coroutine and run checkTimer again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class s_specialOfferTimer : MonoBehaviour
{
    public Text timerText;
    public Text txt_salevalue;
    public GameObject container;
    private int TotalSeconds;

    /// <summary>
    /// Makes the focus and pause callbacks, which can both report one interruption, act only once
    /// per pause and once per resume.
    /// </summary>
    bool PauseCalled = false;

    void OnEnable()
    {
        checkTimer();
        // The sale label depends only on whether IsOfferActive returns 1; any other value shows
        // 40%.
        if(InAppoffersManager.instance.IsOfferActive()==1){
            txt_salevalue.text = "80%";
        }else{
            txt_salevalue.text = "40%";
        }
        InAppoffersManager.InAppOfferStatus += InAppoffersManager_InAppOfferStatus;
    }
    
    void InAppoffersManager_InAppOfferStatus(bool arg1, int arg2)
    {
        // The status arguments are not used; any status change restarts the countdown from stored
        // data.
        if (this.gameObject != null)
        {
            StopCoroutine("StartTimer");
            checkTimer();
        }
	}

    void OnDisable()
    {
        StopCoroutine("StartTimer");
        InAppoffersManager.InAppOfferStatus -= InAppoffersManager_InAppOfferStatus;
    }

    void checkTimer()
    {
        long lastSavedTime=0;
        bool OfferActive=false;
        // The paying start time wins when both keys are set; a stored "0" or a missing key means
        // no offer of that kind.
        if(PlayerPrefs.GetString("payingOfferStartTime","0")!= "0")
        {
            OfferActive=true;
            long.TryParse(PlayerPrefs.GetString("payingOfferStartTime", "0"), out lastSavedTime);
        }
        else if(PlayerPrefs.GetString("nonPayingOfferStartTime","0")!= "0")
        {
            OfferActive=true;
            long.TryParse(PlayerPrefs.GetString("nonPayingOfferStartTime", "0"), out lastSavedTime);
        }
        long curTimeStamp = InAppoffersManager.instance.GetCurrentTimeStamp();
        // lastSavedTime stays 0 when neither key is set or when TryParse fails, so a start time
        // that is set but unparsable falls through to the OfferActive branch and ends the offer.
        if (lastSavedTime != 0)
        {            
            // Remaining seconds, e.g. start 1000, timeout 3600 and now 2000 give 2600; zero or
            // less means the offer has run out.
            long difference = lastSavedTime + InAppoffersManager.instance.offerTimeout - curTimeStamp;
            if (difference > 0)
            {
                // Started by string name so the StopCoroutine("StartTimer") calls elsewhere can
                // stop it.
                StartCoroutine("StartTimer", difference);
            }
            else
            {
                if (InAppoffersManager.instance.UserType == "paying")
                {
                    PlayerPrefs.SetInt("offerFinishedFor", 2);
                }
                else
                {
                    PlayerPrefs.SetInt("offerFinishedFor", 1);
                }
                
                // Only the shop screen closes itself, and only when it is the topmost screen, so a
                // different screen on top is not popped.
                if (this.transform.name == "SuperSaleShopScreen")
                {
                    if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == this.transform.name)
                    {
                        StackManager.instance.OnBackButtonPressed(true);
                    }
                }
                else
                {
                    if (container != null)
                        container.SetActive(false);
                }
            }
        }
        else if(OfferActive)
        {
            if (InAppoffersManager.instance.UserType == "paying")
            {
                PlayerPrefs.SetInt("offerFinishedFor", 2);
            }
            else
            {
                PlayerPrefs.SetInt("offerFinishedFor", 1);
            }
                
            if (this.transform.name == "SuperSaleShopScreen")
            {
                if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == this.transform.name)
                {
                    StackManager.instance.OnBackButtonPressed(true);
                }
            }
            else
            {
                if (container != null)
                    container.SetActive(false);
            }
        }
        else
        {
            // With no offer ever started, the shop screen is left open while other hosts hide
            // their container.
            if (this.transform.name == "SuperSaleShopScreen")
            {
            }
            else
            {
                if (container != null)
                    container.SetActive(false);
            }
        }
    }

    IEnumerator StartTimer(long TotalSeconds)
    {
        // A nonzero offerFinishedFor means the offer already ended, so the coroutine skips
        // counting and only runs the close-or-hide step.
        if (PlayerPrefs.GetInt("offerFinishedFor", 0) == 0)
        {
            while (TotalSeconds > 0)
            {
                TimeSpan t = TimeSpan.FromSeconds(TotalSeconds);
                if (timerText != null)
                {
					// The label is written before each wait, so it shows the full count at once;
					// hours are not padded, e.g. 3661 seconds shows 1:01:01 and 90000 shows
					// 25:00:00.
					timerText.text =string.Format ("{0:D1}:{1:D2}:{2:D2}", t.Hours+t.Days*24, t.Minutes, t.Seconds);
                }
                yield return new WaitForSeconds(1);
                TotalSeconds--;
            }

            if (TotalSeconds <= 0)
            {
                if (InAppoffersManager.instance.UserType == "paying")
                {
                    PlayerPrefs.SetInt("offerFinishedFor", 2);
                }
                else
                {
                    PlayerPrefs.SetInt("offerFinishedFor", 1);
                }
                if (this.transform.name == "SuperSaleShopScreen")
                {
                    if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == this.transform.name)
                    {
                        StackManager.instance.OnBackButtonPressed(true);
                    }
                }
                else
                {
                    if (container != null)
                        container.SetActive(false);
                }
            }
        }
        else
        {
            if (this.transform.name == "SuperSaleShopScreen")
            {
                if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == this.transform.name)
                {
                    StackManager.instance.OnBackButtonPressed(true);
                }
            }
            else
            {
                if (container != null)
                    container.SetActive(false);
            }
        }
    }
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (PauseCalled)
            {
                PauseCalled = false;
                CallFromPause(!focus);
            }
        }
        else
        {
            if (!PauseCalled)
            {
                PauseCalled = true;
                CallFromPause(!focus);
            }
        }
    }
    void OnApplicationPause(bool ispaused)
    {
        if (ispaused)
        {
            if (!PauseCalled)
            {
                PauseCalled = true;
                CallFromPause(ispaused);
            }
        }
        else
        {
            if (PauseCalled)
            {
                PauseCalled = false;
                CallFromPause(ispaused);
            }
        }
    }
    void CallFromPause(bool IsPaused)
    {
        if (IsPaused)
        {
            if (PlayerPrefs.GetInt("offerFinishedFor", 0) == 0)
            {
                // The pause time is stored five seconds early, so a resume reading up to five
                // seconds behind the pause reading still counts as time moving forward.
                PlayerPrefs.SetString("lastTime", (InAppoffersManager.instance.GetCurrentTimeStamp() - 5).ToString());
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("offerFinishedFor", 0) == 0)
            {
                long curTimeStamp = InAppoffersManager.instance.GetCurrentTimeStamp();
                long lastSavedTime = long.Parse(PlayerPrefs.GetString("lastTime", "0"));
                // A resume time earlier than the saved pause time ends the offer instead of
                // recomputing it, e.g. pausing at 5000 saves 4995; resuming at 5100 recomputes,
                // while resuming at 4900 ends the offer.
                if (curTimeStamp >= lastSavedTime)
                {
                    StopCoroutine("StartTimer");
                    checkTimer();
                }
                else
                {
                    if (InAppoffersManager.instance.UserType == "paying")
                    {
                        PlayerPrefs.SetInt("offerFinishedFor", 2);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("offerFinishedFor", 1);
                    }
                    if (this.transform.name == "SuperSaleShopScreen")
                    {
                        if (StackManager.instance.PeekScreen() != null && StackManager.instance.PeekScreen().name == this.transform.name)
                        {
                            StackManager.instance.OnBackButtonPressed(true);
                        }
                    }
                    else
                    {
                        if (container != null)
                            container.SetActive(false);
                    }
                }
            }
        }
    }
}
