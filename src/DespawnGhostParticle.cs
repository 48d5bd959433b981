/*
 * Each time it is enabled, waits Delay seconds, then returns this pooled ghost particle to
 * GhostParticleSpawner's pool and reparents it under that spawner's pool root.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class DespawnGhostParticle : MonoBehaviour
{
    public float Delay;
    void OnEnable()
    {
        // Stopping the coroutine by name first means a quick re-enable restarts the countdown
        // instead of running two timers.
        StopCoroutine("DespawnObject");
        StartCoroutine("DespawnObject");
    }


    IEnumerator DespawnObject()
    {
        if (this.transform != null && this.transform.gameObject != null)
        {
            yield return new WaitForSeconds(Delay);

            GhostParticleSpawner.ParticlePool.Despawn(this.transform);
            this.transform.SetParent(GhostParticleSpawner.PartiplePoolRoot);
        }
    }
}
