/*
 * Each button of this popup plays a tap effect, blocks input for 0.5 seconds and then runs the
 * stack's back action. Input is re-enabled as soon as the popup starts, and one second later the
 * popup is moved to z -1500. When disabled, it may spawn an episode unlock popup for the current
 * episode.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CommonPopup_episodeClaim : MonoBehaviour
{
	public bool UnlockEpisode = true;
	// Use this for initialization
	IEnumerator Start ()
	{
		InputController.instance.EnableInput ();
		yield return new WaitForSeconds (1f);
		GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 0, -1500);
	}

	public void OnClosePressed (Transform clickedButton)
	{
		InputController.instance.DisableInputForDelay (0.5f);
		GameUIController.instance.OnButtonTap (clickedButton, GameUIController.ButtonTypes.close_button, true);
		Invoke ("OnClose", 0.5f);
	}
	
	public void OnPositionPressed (Button clickedButton)
	{
		InputController.instance.DisableInputForDelay (0.5f);
		GameUIController.instance.OnButtonTap (clickedButton, GameUIController.ButtonTypes.green_button_type_2, true);
		Invoke ("OnClose", 0.5f);
	}
	
	public void OnNegativePressed (Button clickedButton)
	{
		InputController.instance.DisableInputForDelay (0.5f);
		GameUIController.instance.OnButtonTap (clickedButton, GameUIController.ButtonTypes.purple_button, true);
		Invoke ("OnClose", 0.5f);
	}
	void OnDisable ()
	{
		// The unlock popup appears only if UnlockEpisode is set, no special theme is running and
		// the last unlocked level is not the total level count.
		if (UnlockEpisode && UserProfile.instance.GetCurrentRunningSpecialTheme () == string.Empty && UserProfile.LastUnlokedLevel != UserProfile.TotalLevels) {
			// Input is blocked for three seconds before the unlock popup is spawned.
			InputController.instance.DisableInputForDelay (3.0f);
			GameObject obj = StackManager.instance.SpawnUIScreen ("EpisodeUnlockPopup", false); 
			if (obj) {
				obj.GetComponent<EpisodeUnlock> ().episodeToUnlock = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
			}
		}
	}
	
	void OnClose ()
	{
		StackManager.instance.OnBackButtonPressed (true);
	}
}
