/*
 * Drives a character's reactions during play. Each event name passed to playAudio fires an
 * Animator trigger and, for most events, picks a voice clip that plays once on the attached
 * AudioSource when sound is enabled. Star and Power also play a clapping clip on top of the voice
 * line. The two loop events only fire triggers, and StopLoop ends a loop with a stop trigger.
 */
using UnityEngine;
using LannoLin.Controllers;

public class s_GamePlayPlatForm : MonoBehaviour
{

    public AudioClip[] LevelCompleteSound, ObjectiveSound, MotivationSound,BallonSuggest;
    public AudioClip PowerSound, LevelFailedSound, GirlClapping;
    Animator GirlAnimation;

    void OnEnable()
    {
        // The Animator is fetched on each enable, so playAudio needs an Animator on this same
        // object and OnEnable to have run first.
        GirlAnimation = GetComponent<Animator>();
    }

    /// <summary>
    /// audioType must match a case exactly; an unknown string leaves audioClip null, so no trigger
    /// fires and nothing plays. audioNumber is read only for Star.
    /// </summary>
    public void playAudio(string audioType, int audioNumber = 0)
    {
        AudioClip audioClip=null;
        switch (audioType)
        {
            case "LevelComplete":
                    GirlAnimation.SetTrigger("jump");
                    audioClip = LevelCompleteSound[1];
                break;
            case "LevelFailed":
                GirlAnimation.SetTrigger("sad");
                audioClip=LevelFailedSound;
                break;
            case "Power":
                GirlAnimation.SetTrigger("clap");
                if (AudioManager.isSoundEnabled)
                {
                    GetComponent<AudioSource>().PlayOneShot(GirlClapping);
                }
                    audioClip = PowerSound;
                 
                break;
            case "Star":
                GirlAnimation.SetTrigger("clap");
                if (AudioManager.isSoundEnabled)
                {
                    GetComponent<AudioSource>().PlayOneShot(GirlClapping);
                }
                // audioNumber is 1-based, so 2 picks MotivationSound[1]. A value of 0 picks at
                // random, and integer Random.Range excludes its upper bound, so any index from 0
                // to Length-1 can come out.
                if (audioNumber != 0) {
                    audioClip = MotivationSound[audioNumber - 1];
                }
                else
                {
                    audioClip = MotivationSound[UnityEngine.Random.Range(0, MotivationSound.Length)];
                }
                break;
			case "Objective":
			GirlAnimation.SetTrigger("hi");
                audioClip = ObjectiveSound[UnityEngine.Random.Range(0, ObjectiveSound.Length)];
                break;
			case "IdealState":
			GirlAnimation.SetTrigger("hi");
                audioClip = BallonSuggest[UnityEngine.Random.Range(0, BallonSuggest.Length)];
                break;
			case "LoopAnimationJump":
				GirlAnimation.SetTrigger("LoopAnimationJump");
				break;
			case "LoopAnimationClap":
				GirlAnimation.SetTrigger("LoopAnimationClap");
				break;
		}

		// The clip plays only if one was chosen and sound is on; the loop cases always reach this
		// line with null.
		if (audioClip != null  && AudioManager.isSoundEnabled)
        {
            GetComponent<AudioSource>().PlayOneShot(audioClip);
        }
    }


	/// <summary>
	/// Stops the looping animation
	/// </summary>
	public void StopLoop()
	{
		GirlAnimation.SetTrigger ("stop");
	}

}
