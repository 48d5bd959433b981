/*
 * Handlers for a soda object. Shake and scale clips play as one-shots through the transform's
 * audioSource() helper when sound is on and both source and clip exist. startAnimation fires the
 * sodaAnim trigger on the Animator cached in Awake.
 */
using UnityEngine;

public class soda_sound : MonoBehaviour {

	public 	AudioClip 	shake_sound;
	public 	AudioClip 	scale_sound;
	private Animator    soda_animator;

	void Awake(){
		if (this.GetComponent<Animator> ()) {
			soda_animator = this.GetComponent<Animator> ();
		}
	}

	public void playShakeSound()
	{
		if (LannoLin.Controllers.AudioManager.isSoundEnabled) {
			if (this.transform.audioSource () != null && shake_sound != null) {
				this.transform.audioSource ().PlayOneShot (shake_sound);
			}
		}
	}

	public void playScaleSound()
	{
		if (LannoLin.Controllers.AudioManager.isSoundEnabled) {
			if (this.transform.audioSource () != null && scale_sound != null) {
				this.transform.audioSource ().PlayOneShot (scale_sound);
			}
		}
	}

	public void startAnimation() {
		soda_animator.SetTrigger ("sodaAnim");
	}
}
