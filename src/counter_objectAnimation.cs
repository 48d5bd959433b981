using UnityEngine;
using System.Collections.Generic;
public class counter_objectAnimation : MonoBehaviour {
	public Animator currentAnim;

	// List which will give 10% probability
	List <int> probabilityList = new List<int> {0,0,0,1,0,0,0,0,0,0};

	public void StartEyeBlinkAnimation(){
		// Acts only while layer 0 is in the idle state.
		if (currentAnim.GetCurrentAnimatorStateInfo (0).IsName ("counter_blue_idle")) {
			// Picking a random entry from the list
			int randomValue = probabilityList [UnityEngine.Random.Range (0, probabilityList.Count)];
			// Nine of the ten entries are 0, so the idle restarts on about nine calls in ten; the
			// single 1 skips it.
			if(randomValue == 0){
				// Restarting idle animation
				currentAnim.Play("counter_blue_idle",0,0.0f);
			}
		}
	}
}
