/*
 * Sets this object's particle start size from screen orientation, 0.55 for LandscapeLeft and 0.35
 * for any other, on enable and on each orientation change while enabled.
 */
using UnityEngine;

public class ManageParticleScale : MonoBehaviour {
	void OnEnable () {
		OrientationDetector.OnOrientationChanged += HandleOnOrientationChanged;
		// Applies the current orientation at once, since the event only fires on later changes.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			transform.GetComponent<ParticleSystem>().startSize = 0.55f;
		} else {
			transform.GetComponent<ParticleSystem>().startSize = 0.35f;
		}
	}
	
	void OnDisable () {
		// Unsubscribing keeps the static event from calling this object while it is disabled.
		OrientationDetector.OnOrientationChanged -= HandleOnOrientationChanged;
	}
	
	public void HandleOnOrientationChanged (ScreenOrientation obj) {
		if (obj == ScreenOrientation.LandscapeLeft) {
			transform.GetComponent<ParticleSystem>().startSize = 0.55f;
		} else {
			transform.GetComponent<ParticleSystem>().startSize = 0.35f;
		}
	}
}
