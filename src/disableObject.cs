/*
 * Deactivates its own GameObject delay seconds after each enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class disableObject : MonoBehaviour
{
    [SerializeField]
    private float delay;

    private void OnEnable()
    {
        // Stopping the coroutine by name first restarts the countdown on re-enable instead of
        // stacking a second timer.
        StopCoroutine("disableIt");
        StartCoroutine("disableIt");

    }
    IEnumerator disableIt()
    {
        if (this.transform != null && this.transform.gameObject != null)
        {
            yield return new WaitForSeconds(delay);
            this.gameObject.SetActive(false);
        }
    }
}
