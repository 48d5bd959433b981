/*
 * Shows the sprite that matches the current league type on the child "img-league", both on enable
 * and when changeLeagueImage is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin;

public class ChangeLeagueIcon : UnityEngine.MonoBehaviour
{
	public List<Sprite> leagueImages;

	private void OnEnable()
	{
		// League types count from 1, so type n uses leagueImages[n - 1]. For example, type 3 needs
		// at least three sprites and shows index 2.
		if (leagueImages.Count >= (int)Singleton<LeagueManager>.Instance.CurrentLeagueType)
		{
			transform.Find("img-league").GetComponent<Image>().sprite = (Sprite)leagueImages[(int)Singleton<LeagueManager>.Instance.CurrentLeagueType - 1];
		}
	}

	public void changeLeagueImage()
	{
		if (leagueImages.Count >= (int)Singleton<LeagueManager>.Instance.CurrentLeagueType)
		{
			transform.Find("img-league").GetComponent<Image>().sprite = (Sprite)leagueImages[(int)Singleton<LeagueManager>.Instance.CurrentLeagueType - 1];
		}
	}
}
