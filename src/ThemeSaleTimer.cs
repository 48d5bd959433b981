/*
 * Holds a timer label and a popup flag; its enable, disable, focus and pause handlers take no
 * action, and StartTimer yields one one-second wait and then ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class ThemeSaleTimer : MonoBehaviour
{
    private float Difference;
    public Text txt_timer;
    public bool IsPopup;
    private bool PauseCalled;

    private void OnEnable()
    {
    }

    public void OnTimeStart()
    {
    }

    private void OnDisable()
    {
    }

    private void OnApplicationFocus(bool focus)
    {
    }

    private void OnApplicationPause(bool ispaused)
    {
    }

    private void CallFromPause(bool IsPaused)
    {
    }

    IEnumerator StartTimer()
    {
        yield return new WaitForSeconds(1);
    }
}
