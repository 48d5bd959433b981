/*
 * Shows the tournament start popup. Enabling it records that the league entry popup was shown,
 * plays a start sound, reveals the episode screen's tournament button and lays out content for the
 * current orientation, following later orientation changes until disabled. The portrait and
 * landscape containers are switched only once the League_FirstlaunchEntry key exists. Without that
 * key, disabling the popup opens the first-launch league entry instead.
 */
using UnityEngine;
using LannoLin.Controllers;

public class TournamentStartScreen : MonoBehaviour
{
	public Transform LeagueContainer_Portrait;
	public Transform LeagueContainer_Landscape;
	public AudioClip StartSound;
    void OnEnable()
    {
        PlayerPrefs.SetInt("IsShowedLeagueEntryPopup", 1);
        // The sound plays only with sound enabled, an AudioSource on this object and an assigned
        // clip.
        if (AudioManager.isSoundEnabled && GetComponent<AudioSource>() != null && StartSound != null)
            transform.audio_playOneShot(StartSound);
		
		EpisodeScreen.instance.btn_tournament.gameObject.SetActive(true);
		OrientationDetector.OnOrientationChanged += OnOrienatationChange;
		OnOrienatationChange(OrientationDetector.instance.currentOrientation);
    }

	void OnOrienatationChange(ScreenOrientation obj)
	{
		// Only LandscapeLeft counts as landscape; every other orientation, LandscapeRight
		// included, gets the portrait layout and a 100 offset for MainContent.
		if(PlayerPrefs.HasKey("League_FirstlaunchEntry"))
		{
			LeagueContainer_Landscape.gameObject.SetActive((obj == ScreenOrientation.LandscapeLeft) ? true : false);
			LeagueContainer_Portrait.gameObject.SetActive((obj == ScreenOrientation.LandscapeLeft) ? false : true);
		}
		((RectTransform)transform.Find("MainContent")).anchoredPosition = new Vector3(0, (obj == ScreenOrientation.LandscapeLeft) ? 0 : 100);
	}

    void Start()
    {
        // Clears the controller's start-screen flag when the popup first starts.
        TournamentController.instance.doShowStartScreen = false;
        InputController.instance.DisableInputForDelay(1);
		if(PlayerPrefs.HasKey("League_FirstlaunchEntry"))
		{
			OnOrienatationChange(OrientationDetector.instance.currentOrientation);
        }
    }


    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);
            Invoke("OnClose", 0.5f);
        }
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
		OrientationDetector.OnOrientationChanged -= OnOrienatationChange;
		if(!PlayerPrefs.HasKey("League_FirstlaunchEntry"))
		{
			Singleton<LeagueManager>.Instance.DisplayFirstlaunchLeagueEntry();
        }
    }

    public void OnhelpButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.purple_button);
            // Unlike close, the info popup opens straight away, without the 0.5 s delay.
            Singleton<LeagueManager>.Instance.DisplayLeagueInfoPopup(false);
        }
    }
}
