/*
 * While the object is enabled, the "jelly_idle_particle" child is hidden after three seconds and
 * shown again two seconds later, in a loop.
 */
using UnityEngine;
using System.Collections;

public class jellyMonIdleAnim : MonoBehaviour {

	// Use this for initialization
	void OnEnable () {
		StartCoroutine("DisableParticle");
	}
	
	System.Collections.IEnumerator DisableParticle () {
		yield return new WaitForSeconds(3f);
		
		// Each wait may outlast the child, so it is looked up again before each change.
		if(transform != null && transform.Find ("jelly_idle_particle") != null)
		{
			transform.Find ("jelly_idle_particle").gameObject.SetActive (false);
		}
		yield return new WaitForSeconds(2f);
		
		if(transform != null && transform.Find ("jelly_idle_particle") != null)
			transform.Find ("jelly_idle_particle").gameObject.SetActive (true);
		StartCoroutine("DisableParticle");    
	}

	void OnDisable(){
		StopCoroutine("DisableParticle");
	}
}
