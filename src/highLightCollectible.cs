/*
 * Hides the "matal_glass_shine" child for a random six to ten seconds, then shows it for 1.2
 * seconds, and repeats.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class highLightCollectible : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		 StartCoroutine("highLight");
	}

	IEnumerator highLight(){
		transform.Find ("matal_glass_shine").gameObject.SetActive (false);
		yield return new WaitForSeconds(Random.Range(6f,10f));
		transform.Find ("matal_glass_shine").gameObject.SetActive (true);
		yield return new WaitForSeconds(1.2f);
		StartCoroutine("highLight");	

	}
	void OnDisable(){
		StopCoroutine("highLight");	
		// Removing the component on disable ends the shine loop for good.
		Destroy(gameObject.GetComponent<highLightCollectible>());
	}
}
