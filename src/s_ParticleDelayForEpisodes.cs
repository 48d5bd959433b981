/*
 * Shows a particle effect again and again at random intervals while enabled. A coroutine waits 4
 * to 8 seconds, activates the effect with optional sound, waits TimeToCallDelayAgain, then starts
 * itself again. Each activation schedules Disableparticle after the particle system's duration or,
 * when the object has no ParticleSystem, after the clip's length. Disabling the component stops
 * the cycle and hides the effect at once.
 */
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;

public class s_ParticleDelayForEpisodes : MonoBehaviour
{
    public GameObject particleObject;
    public AudioClip ClipToPlay;
    public float TimeToCallDelayAgain = 4.0f;
    public bool DoLoopSound;
    public bool PlaySound=true;
    void OnEnable()
    {
        StartCoroutine("CallParticle");
    }

    IEnumerator CallParticle()
    {
        // Integer Random.Range excludes 9, so the wait is a whole number of seconds from 4 to 8.
        yield return new WaitForSeconds(Random.Range(4, 9));
        ActiveParticle();
        yield return new WaitForSeconds(TimeToCallDelayAgain);
        // The restart reuses the same name, so the single StopCoroutine call in OnDisable ends
        // whichever link of the chain is running.
        StartCoroutine("CallParticle");
    }

    void ActiveParticle()
    {
        particleObject.SetActive(true);
        if (particleObject.GetComponent<ParticleSystem>())
        {
            Invoke("Disableparticle", particleObject.GetComponent<ParticleSystem>().duration);
            if (PlaySound && AudioManager.isSoundEnabled)
            {
                // A looping sound keeps playing until Disableparticle stops it. A one-shot plays
                // once, layered over whatever the source is already playing.
                if (DoLoopSound)
                {
                    particleObject.GetComponent<AudioSource>().clip = ClipToPlay;
                    particleObject.GetComponent<AudioSource>().loop = true;
                    particleObject.GetComponent<AudioSource>().Play();
                }
                else
                {
                    particleObject.GetComponent<AudioSource>().PlayOneShot(ClipToPlay);
                }
            }
        }
        else
        {
            // Without a ParticleSystem, the hide is timed by ClipToPlay.length, so ClipToPlay must
            // be set for such objects.
            Invoke("Disableparticle", ClipToPlay.length);
            if (PlaySound && AudioManager.isSoundEnabled)
            {
                if (DoLoopSound)
                {
                    particleObject.GetComponent<AudioSource>().clip = ClipToPlay;
                    particleObject.GetComponent<AudioSource>().loop = true;
                    particleObject.GetComponent<AudioSource>().Play();
                }
                else
                {
                    particleObject.GetComponent<AudioSource>().PlayOneShot(ClipToPlay);
                }
            }
        }


    }

    void Disableparticle()
    {
        particleObject.gameObject.SetActive(false);
        // Stopping and clearing loop happen only while the source is playing; the clip assigned
        // for looping stays on the source.
        if (particleObject.GetComponent<AudioSource>().isPlaying)
        {
            particleObject.GetComponent<AudioSource>().Stop();
            particleObject.GetComponent<AudioSource>().loop = false;
        }
    }
    void OnDisable()
    {
        StopCoroutine("CallParticle");
        // Hides the effect right away so it is not left showing when the cycle stops.
        Disableparticle();
    }
    
}
