/*
 * Handlers for a mole's Animator. The two loop methods replay a state from a fixed normalized
 * offset while its bool parameter stays set, and the sound and particle methods pass the request
 * on to MoleAudio.instance.
 */
using UnityEngine;
using LannoLin.Controllers;

public class moleAnim : MonoBehaviour {
	public void objectThrowInLoop()
	{
		// Checking boolean is true or false
		if(GetComponent<Animator>().GetBool("object_throw")){
			GetComponent<Animator>().Play("Mole_Object_Throw",0,0.07815637f);
		}

	}

	public void dizzinessInLoop(){
		
		if(GetComponent<Animator>().GetBool("dizziness")){
			GetComponent<Animator>().Play("Mole_Dizziness",0,0.08661962f);
		}
	}

	public void fallDownInLoop(){

	}

	// Playing sound
	public void PlayClip(AudioClip clip){
		
		if(AudioManager.isSoundEnabled){
			// Playing sound
			MoleAudio.instance.playAudioOneShot(clip);
		}
	}

	// Playing sound in loop
	public void PlayClipInLoop(AudioClip clip){
		if(AudioManager.isSoundEnabled){
			// Playing sound
			MoleAudio.instance.playAudioLoop(clip);
		}
	}

	/// <summary>
	/// Not gated by the sound setting, so a loop started earlier can still be stopped.
	/// </summary>
	public void stopAudioLoop(){

		MoleAudio.instance.stopAudioLoop ();
	}

	public void ThrowAnimParticles(){

		// The coroutine is started by name on MoleAudio, so it runs on that object.
		MoleAudio.instance.StartCoroutine ("moleobjectThrowAnim1");
	}
}
