/*
 * Every six seconds, spawns a pooled "highlights" particle just in front of the object, at z minus
 * 0.01.
 */
using UnityEngine;

public class highLightButterfly : MonoBehaviour {

	// Use this for initialization
	void Start () {
		 StartCoroutine("highLight");
	}

	System.Collections.IEnumerator highLight(){
		
		Transform highlightParticle = ParticleSpawner.ParticlePool.Spawn("highlights");	
		highlightParticle.position = new Vector3 (transform.position.x, transform.position.y , transform.position.z - 0.01f);
		yield return new WaitForSeconds(6);
		StartCoroutine("highLight");	

	}
	void OnDisable(){
		StopCoroutine("highLight");	
		// Removing the component means the highlight does not run again unless the component is
		// added anew.
		Destroy(gameObject.GetComponent<highLightButterfly>());
	}
}
