/*
 * Plays one clip once on the attached AudioSource when sound is enabled; each public method has
 * its own clip, one for down and one for up.
 */
using UnityEngine;
using LannoLin.Controllers;

public class s_Trempoline : MonoBehaviour {
    public AudioClip TrempolineDown;
    public AudioClip TrempolineUp;

    public void PlayDownSound ()
    {
        if (AudioManager.isSoundEnabled) {
            GetComponent<AudioSource>().PlayOneShot(TrempolineDown);
        }
    }
    public void PlayUpSound ()
    {
        if (AudioManager.isSoundEnabled) {
            GetComponent<AudioSource>().PlayOneShot(TrempolineUp);
        }
    }
}
