/*
 * Plays one clip once on the attached AudioSource when sound is enabled; each public method has
 * its own clip, one for shaking and one for appearing.
 */
using UnityEngine;
using LannoLin.Controllers;

public class s_eggObject : MonoBehaviour {
    public AudioClip EggShaking;
    public AudioClip Appear;
    
    public void PlayShakingSound ()
    {
        if (AudioManager.isSoundEnabled) {
            GetComponent<AudioSource>().PlayOneShot(EggShaking);
        }
    }

    public void PlayAppearSound()
    {
        if (AudioManager.isSoundEnabled) {
            GetComponent<AudioSource>().PlayOneShot(Appear);
        }
    }
}
