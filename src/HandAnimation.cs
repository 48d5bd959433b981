using System.Collections;
using UnityEngine;

/// <summary>
/// The tutorial hand (prefab Prefabs/GamePlay/handParent). startHandAnim puts it over a candy and
/// has it tap there a number of times, then removes it.
/// </summary>
public class HandAnimation : MonoBehaviour
{
	public static HandAnimation instance;

	/// <summary>Seconds for one tap: press down, then lift.</summary>
	public float tapTime = 0.6f;

	private Vector3 baseScale = Vector3.one;

	void Awake()
	{
		instance = this;
		baseScale = transform.localScale;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// Places the hand on the target, offset by (offsetX, offsetY), in front of it, and taps
	/// tapCount times before the hand is destroyed. A null target destroys the hand at once.
	/// </summary>
	public void startHandAnim(GameObject target, float offsetX, float offsetY, int tapCount)
	{
		StopAllCoroutines();
		if (target == null)
		{
			Destroy(gameObject);
			return;
		}
		transform.SetParent(target.transform);
		transform.localPosition = new Vector3(offsetX, offsetY, -1f);
		gameObject.SetActive(true);
		StartCoroutine(Tap(tapCount));
	}

	IEnumerator Tap(int tapCount)
	{
		for (int i = 0; i < tapCount; i++)
		{
			float t = 0f;
			while (t < tapTime)
			{
				t += Time.deltaTime;
				// The hand shrinks to 80% at mid-tap and comes back.
				float k = 1f - 0.2f * Mathf.Sin(Mathf.Clamp01(t / tapTime) * Mathf.PI);
				transform.localScale = baseScale * k;
				yield return null;
			}
			transform.localScale = baseScale;
		}
		Destroy(gameObject);
	}
}
