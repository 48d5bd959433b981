/*
 * Fires the Animator trigger readyToBlast after 4 to 7 seconds, then every 7 to 10 seconds;
 * integer Random.Range excludes its maximum.
 */
using System.Collections;
using UnityEngine;

public class CounterAnim: MonoBehaviour
{
	Animator anim;

	IEnumerator Start()
	{
		anim = GetComponent<Animator> ();
		if (anim != null)
		{
			yield return new WaitForSeconds (Random.Range(4 ,8));
			StartCoroutine (recursionAnim());
		}
	}

	IEnumerator recursionAnim()
	{
		anim.SetTrigger ("readyToBlast");
		yield return new WaitForSeconds (Random.Range (7 ,11));
		StartCoroutine (recursionAnim());
	}
}
