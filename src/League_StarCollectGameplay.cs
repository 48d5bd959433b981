/*
 * Flies the star along a curved path to a target, then spawns a pooled particle, lights the first
 * stars in the game UI's star panel, and hides and resets itself.
 */
using DG.Tweening;
using UnityEngine;

public class League_StarCollectGameplay : MonoBehaviour
{
	public Transform StarPos;

	public Transform CurrentStar;

	public int TotalCollectedStar = 1;

	public void StartStarAnimation()
	{
		// The Animator is turned off so it does not keep writing the transform while the tween
		// moves it.
		GetComponent<Animator>().enabled = false;
		Vector3 position = CurrentStar.position;
		Vector3 pos = StarPos.position;
		// For a star at (0,0,0), the path runs through (0.2,-0.9) and (0.6,3.1), because y minus
		// -0.9 plus 2.2 gives 3.1. It ends at StarPos with the star's own z.
		Vector3[] path = new Vector3[3]
		{
			new Vector3(position.x + 0.2f, position.y - 0.9f, position.z),
			new Vector3(position.x + 0.6f, position.y - -0.9f + 2.2f, position.z),
			new Vector3(pos.x, pos.y, position.z)
		};
		CurrentStar.DOPath(path, 0.8f, PathType.CatmullRom, PathMode.Ignore, 10).OnComplete(delegate
		{
			Transform transform = ParticleSpawner.ParticlePool.Spawn("star_level_map");
			transform.localPosition = pos;
			// Stars star-1 up to star-TotalCollectedStar are turned on. A value of 0 or less turns
			// none on.
			for (int i = 1; i <= TotalCollectedStar; i++)
			{
				GamePlayUI.instance.StarPanel.Find("star-" + i).gameObject.SetActive(true);
			}
			base.gameObject.SetActive(false);
			base.transform.position = Vector3.zero;
		});
	}

	private void OnEnable()
	{
		// The clip only plays for an object named star_spacks that has an AudioSource.
		if (base.transform.name == "star_spacks" && GetComponent<AudioSource>() != null)
		{
			base.transform.audio_playOneShot(GetComponent<AudioSource>().clip);
		}
	}

	public void DisableSpecsObj()
	{
		base.gameObject.SetActive(false);
		base.gameObject.transform.position = Vector3.zero;
	}
}
