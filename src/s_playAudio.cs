/*
 * Sets up and starts sound on the attached AudioSource on enable, but only if sound is on. In
 * order of priority, the sound is a one-shot, a delayed play, a one-shot repeated every AudioDelay
 * seconds after startDelay, or a plain play. Disabling cancels the repeat, and PlayAudioFish plays
 * its clip on every second counted call.
 */
using UnityEngine;
using System.Collections;
using LannoLin.Controllers;

public class s_playAudio : MonoBehaviour
{
    public AudioClip audioClip;
    public bool loopingEnabled;
    public bool PlayOneShot;
    public bool PlayAudio = true;
    public float PlayDelay;
    public float AudioDelay;
    public float startDelay;

    int i;
    void OnEnable()
    {
        if (GetComponent<AudioSource>() != null && AudioManager.isSoundEnabled)
        {
            GetComponent<AudioSource>().loop = loopingEnabled;
            if (PlayOneShot)
            {
                GetComponent<AudioSource>().PlayOneShot(audioClip);
            }
            else
            {
                GetComponent<AudioSource>().loop = loopingEnabled;
                // A nonzero PlayDelay wins over PlayAudio, so the clip plays delayed even when
                // PlayAudio is false.
                if (PlayDelay != 0)
                {
                    GetComponent<AudioSource>().clip = audioClip;
                    GetComponent<AudioSource>().PlayDelayed(PlayDelay);
                }
                else if (PlayAudio)
                {
                    GetComponent<AudioSource>().clip = audioClip;
                    // With AudioDelay above 0, looping is forced off and the repeat takes over.
                    // For example, with startDelay 2 and AudioDelay 3, the clip plays at 2.1, 5.1,
                    // 8.1 s and so on.
                    if (AudioDelay > 0)
                    {
                        GetComponent<AudioSource>().loop = false;
                        StartCoroutine("OnStartDelay",startDelay);
                    }
                    else
                    {
                        GetComponent<AudioSource>().Play();
                    }
                }
            }
        }

    }

    IEnumerator OnStartDelay(float StartDelay)
    {
        yield return new WaitForSeconds(StartDelay);
        InvokeRepeating("PlayAudioWithDelay", 0.1f, AudioDelay);
    }

    void OnDisable()
    {
        CancelInvoke("PlayAudioWithDelay");
    }

    void PlayAudioWithDelay()
    {
        GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
    }


    public void PlayAudioTrempoline()
    {
        if (AudioManager.isSoundEnabled)
        {

        }
    }

    public void PlayAudioFish()
    {
        if (AudioManager.isSoundEnabled)
        {
            // i counts calls only while sound is on, so the clip plays on the 2nd, 4th and later
            // even-numbered counted calls; the count carries over a disable and re-enable.
            i++;
            if (i % 2 == 0)
            {
                GetComponent<AudioSource>().PlayOneShot(audioClip);
            }
        }
    }
}
