/*
 * Marks the league entry popup as shown and plays a start sound when sound is enabled. It then
 * lays out its content for the current orientation and does so again whenever the orientation
 * detector raises a change. In landscape-left the main content sits at y 0, and in any other
 * orientation it moves up to y 100. The league containers are swapped to match only once the
 * first-launch key exists. On disable it unsubscribes, then shows the first-launch league entry if
 * that key is missing, otherwise the set-name screen for a placeholder name, otherwise the
 * tournament popup check.
 */
using UnityEngine;
using LannoLin.Controllers;


/*
	Script used for start the first Star Tournament.
*/
public class StarTournamentStartScreen : MonoBehaviour 
{
	public Transform 	LeagueContainer_Portrait;
	public Transform 	LeagueContainer_Landscape;

	public AudioClip StartSound;
	
	// Use this for initialization
	void OnEnable () 
	{
		PlayerPrefs.SetInt("IsShowedLeagueEntryPopup",1);
		if(AudioManager.isSoundEnabled && GetComponent<AudioSource>() != null && StartSound != null){
			transform.audio_playOneShot(StartSound);
		}
		OrientationDetector.OnOrientationChanged += OnOrienatationChange;
		// The direct call lays out the screen now instead of waiting for the first orientation
		// event.
		OnOrienatationChange(OrientationDetector.instance.currentOrientation);
	}
	private void OnOrienatationChange(ScreenOrientation obj )
	{
		if(PlayerPrefs.HasKey("League_FirstlaunchEntry")){
			// Only landscape-left picks the landscape container; landscape-right and both portrait
			// orientations get the portrait one.
			LeagueContainer_Landscape.gameObject.SetActive(obj == ScreenOrientation.LandscapeLeft);
			LeagueContainer_Portrait.gameObject.SetActive(!(obj == ScreenOrientation.LandscapeLeft));
		}
		transform.Find("MainContent").GetComponent<RectTransform>().anchoredPosition = new Vector3(0 , obj == ScreenOrientation.LandscapeLeft ? 0 : 100);
	}
	void Start () 
	{
		// Clearing this flag keeps the controller from asking for this screen again.
		Singleton<StarTournamentController>.Instance.doShowStartScreen = false;
		InputController.instance.DisableInputForDelay(1f);	
		if(PlayerPrefs.HasKey("League_FirstlaunchEntry")){
			OnOrienatationChange(OrientationDetector.instance.currentOrientation );
		}
	}

	public void OnClosePressed(Transform clickedButton)
	{
		if(InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button,true);
			OnClose();
		}
	}
	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed(true);
	}

	void OnDisable()
	{
		OrientationDetector.OnOrientationChanged -= OnOrienatationChange;
		//Show League Firstlaunch Entry popup
		if(!PlayerPrefs.HasKey("League_FirstlaunchEntry")){
			Singleton<LeagueManager>.Instance.DisplayFirstlaunchLeagueEntry();
		}
		//Show set user name
		else if(UserProfile.instance.GetUserName()=="Guest User" || UserProfile.instance.GetUserName()==UserProfile.instance.GetShortUniqueId()){
			// The name counts as unset when it is "Guest User" or equals the short unique id.
			StackManager.instance.SpawnUIScreen("StarTournamentSetName");
		}
		else{
			EpisodeScreenManager.instance.CheckForTournamentPopup();	
		}
	}
	#region ButtonClicksCallbacks

	public void OnhelpButtonPressed(Transform clickedButton)
	{
		if(InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);	
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.purple_button,true);
			Singleton<LeagueManager>.Instance.DisplayLeagueInfoPopup(false);
		}
	}

	#endregion
}
