/*
 * Replays the assigned particle system and its children every RepeatRate seconds, starting
 * StartDelay seconds after enabling, and stops scheduling when disabled.
 */
using UnityEngine;

public class StarTournamentParticleLooping : MonoBehaviour {

    public ParticleSystem thisParticle;
    public float RepeatRate = 4f;
    public float StartDelay = 1f;


    private void OnEnable()
    {
      
        
            InvokeRepeating("AniminateParticle", StartDelay, RepeatRate);
    }

    private void OnDisable()
    {
        CancelInvoke("AniminateParticle");
    }

    private void AniminateParticle()
    {
        thisParticle.Play(true);
    }
}
