/*
 * Plays a tick clip on 2D collisions while sound is enabled, skipping consecutive hits from
 * objects with the same name.
 */
using UnityEngine;

public class SpinTikSound : MonoBehaviour {

    public AudioClip collisionSound;
    string s = "1";
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (s != coll.gameObject.name && LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
            transform.audio_playOneShot(collisionSound);
            s = coll.gameObject.name;
        }
    }
}
