/*
 * Fires a one-off cannon effect by cloning a template particle object in place, showing the clone
 * and destroying it after five seconds.
 */
using UnityEngine;

public class s_cannon : MonoBehaviour
{
    public GameObject CannonParticle;

    void ActiveParticle()
    {
		GameObject parti = (GameObject)Instantiate(CannonParticle);
		// The clone takes the template's parent and world position and is activated itself, so the
		// template can stay inactive.
		parti.transform.SetParent(CannonParticle.transform.parent);
		parti.transform.position = CannonParticle.transform.position;
		parti.gameObject.SetActive(true);
		Destroy(parti.gameObject,5);
    }
    void DeActiveParticle()
    {
    }
}
