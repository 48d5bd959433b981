/*
 * Moves a particle system's renderer to the "particle" sorting layer when enabled, and back to
 * "Default" after Duration seconds or on disable.
 */
using UnityEngine;

public class EpisodeParticleLayerChange : MonoBehaviour
{
	public float Duration=2.0f;
	
	void OnEnable()
	{
		transform.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "particle";
		
		// Zero keeps the particle layer until disable.
		if(Duration != 0.0f)
		{
			CancelInvoke("DisableThisObject");
			Invoke("DisableThisObject", Duration);
		}
	}

	void OnDisable()
	{
		transform.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Default";
	}
	
	private void DisableThisObject()
	{
        transform.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Default";
    }
}
