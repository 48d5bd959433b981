/*
 * Deactivates its own object delayToDestroy seconds after each enable, so a reused effect switches
 * itself off.
 */
using UnityEngine;

public class s_deactiveateParticles : MonoBehaviour
{
    public float delayToDestroy=0.5f;

    void OnEnable()
    {
        Invoke("deactivateObject", delayToDestroy);


    }
    void deactivateObject()
    {
        gameObject.SetActive(false);
    }
}
