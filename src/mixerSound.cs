using UnityEngine;
using LannoLin.Controllers;

public class mixerSound : MonoBehaviour {

	public void playMixerSound()
	{
		// Checking sound is on or off
		if(AudioManager.isSoundEnabled){
			// Needs an AudioSource on this object; nothing plays while sound is off.
			gameObject.transform.GetComponent<AudioSource>().Play();
		}
	}
}
