/*
 * When the theme is available, each enable shows the spider and triggers its animation after a
 * delay.
 */
using UnityEngine;
using System.Collections;

public class Mainscreen_moonAnim : MonoBehaviour 
{
	public RectTransform spider;
	bool isAwaked = true;
	void Awake()
	{
	}
	void OnEnable()
	{
		if(UserProfile.ThemeAvailble)
		{
			// The first enable waits 2.5 seconds; later ones wait 0.5.
			if(isAwaked)
			{
				isAwaked = false;
				StartCoroutine ("CallSpiderAnim", 2.5f);
			}
		else
				StartCoroutine ("CallSpiderAnim", 0.5f);
		}
	}
	IEnumerator CallSpiderAnim(float delay)
	{
		yield return new WaitForSeconds(delay);
		spider.gameObject.SetActive(true);
		spider.GetComponent<Animator>().SetTrigger ("StartAnim");
	}
}
