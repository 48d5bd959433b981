using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pops in a map level's stars one after another once the level is played. The stars shown are the
/// star object's active children, as the map set them from the level's result.
/// </summary>
public class EpisodeStarAnim : MonoBehaviour
{
	public float starDelay = 0.2f;

	IEnumerator StartStarAnimation(Transform star)
	{
		if (star == null)
			yield break;
		star.gameObject.SetActive(true);
		for (int i = 0; i < star.childCount; i++)
		{
			Transform child = star.GetChild(i);
			if (!child.gameObject.activeSelf)
				continue;
			child.localScale = Vector3.zero;
			child.DOScale(Vector3.one, starDelay);
			yield return new WaitForSeconds(starDelay);
		}
	}
}
