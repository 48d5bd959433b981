/*
 * Shows a countdown for an infinite-lives period in place of the normal lives display by swapping
 * which UI objects are active. The StartTimer coroutine asks LifeController for the remaining
 * seconds and counts down once a second. At zero it records the end in PlayerPrefs, restores the
 * lives widgets and asks the parent LifePanel to refresh. Enabling, OnInfiteTimeStart, a locale
 * change and returning from pause all restart the coroutine, so each restart reads the remaining
 * time again instead of continuing the old count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class infinteLifeTimer : MonoBehaviour
{

    [Header(" Things To Enable")]
    public Text InfinteLifeTime;
    public Image InfinteIcon;
    public GameObject Timerbar;

    [Header(" Things To Disable")]
    public Text LivesCount;
    public GameObject LivesBgPanel;
    public GameObject PlusBtn;
    public GameObject FullText;

    private float Difference;

    /// <summary>
    /// Set when the app loses focus or pauses, so the focus and pause callbacks, which can both
    /// fire for one interruption, stop and restart the timer only once.
    /// </summary>
    bool PauseCalled =false;

    void OnEnable() {

        StartCoroutine ("StartTimer");
        LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
    }

    public void OnInfiteTimeStart(){
      StopCoroutine ("StartTimer");
      StartCoroutine ("StartTimer");

    }
    void OnLocaleChanged(Locale obj)
    {
        StopCoroutine ("StartTimer");
        StartCoroutine ("StartTimer");
    }
    void OnDisable() {

        StopCoroutine ("StartTimer"); 
        LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if(PauseCalled)
            {
                PauseCalled=false;
                CallFromPause(!focus);
            }
        }
        else
        {
            if(!PauseCalled)
            {
                PauseCalled=true;
                CallFromPause(!focus);
            }
        }
    }
    void OnApplicationPause(bool ispaused)
    {
        if (ispaused)
        {
            if(!PauseCalled)
            {
                PauseCalled=true;
                CallFromPause(ispaused);
            }
        }
        else
        {
            if(PauseCalled)
            {
                PauseCalled=false;
                CallFromPause(ispaused);
            }
        }
    }
    void CallFromPause(bool IsPaused){
        if(IsPaused){
            StopCoroutine ("StartTimer");
        }else{
            StartCoroutine ("StartTimer");
        }
    }

    IEnumerator StartTimer()
    {

      // Reading the value here is what makes every restart pick up the current remaining time;
      // zero or less skips straight to the ended state.
      Difference = LifeController.instance.CheckForInfiniteEnergyTimer();

         if(Difference>0)
            {

              LivesCount.gameObject.SetActive (false);
              LivesBgPanel.SetActive (false);
              PlusBtn.SetActive (false);
              FullText.SetActive (false);

              InfinteLifeTime.gameObject.SetActive (true);   
              InfinteIcon.gameObject.SetActive (true);   
              Timerbar.gameObject.SetActive (true);
              while (Difference > 0)
              {
                  yield return new WaitForSeconds(1);
                  TimeSpan t = TimeSpan.FromSeconds(Difference);
                  // Days are folded into hours, e.g. 90061 seconds is 1 day 1:01:01 and displays
                  // as 25:01:01; because the wait comes first, the label is first written one
                  // second after the start.
                  InfinteLifeTime.text =string.Format ("{0:D2}:{1:D2}:{2:D2}", t.Hours+t.Days*24, t.Minutes, t.Seconds);
                  Difference--;
              }
            }

            if (Difference <= 0)
            {

              PlayerPrefs.SetString("InfinteEnergyTimerState","ended");
              InfinteLifeTime.gameObject.SetActive (false);   
              InfinteIcon.gameObject.SetActive (false);   
              Timerbar.gameObject.SetActive (false);

              LivesCount.gameObject.SetActive (true);
              LivesBgPanel.SetActive (true);
              PlusBtn.SetActive (true);
              FullText.SetActive (true);

              transform.parent.GetComponent<LifePanel> ().callonLocalchange ();    

            }


        }

    }
