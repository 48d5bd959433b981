/*
 * Runs the failed-level screen of a level tournament. On enable it pauses gameplay and switches to
 * this screen's own music. It also records the failure on the current level's stored data: retry
 * count, level type, coin balance and a log of the remaining objective counts. It then picks the
 * girl or mole/yeti artwork, hides some powers and subscribes to orientation and login events. For
 * a five-level tournament it marks the level path and resets progress to level one. OnDisable
 * undoes the artwork and subscriptions and restores the episode map. Both buttons leave through
 * OnClose after a delay while input is locked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using LannoLin.Controllers;
using System;
using Facebook.Unity;
using System.Runtime.CompilerServices;
using DG.Tweening;

public class LevelTournament_LevelFail : MonoBehaviour ,INavigationController 
{

	/// <summary>
	/// Its "Level-Back" child holds the "level-N" markers and the "failParticle" object used by
	/// DisplayLevelStatus and StartCrossAnimation.
	/// </summary>
	public Transform LevelContainer;
	public Sprite icon_CurrentLevel, icon_CompletedLevel;

	public AudioClip CrossMarkAudio;
	/// <summary>
	/// Other code sets this before the screen is enabled, and EnableMole reads it. OnDisable sets
	/// it back to false, so it has to be set again each time the screen is shown.
	/// </summary>
	[NonSerialized]
	public bool IsMoleEnabled = false;
	int GetCurrentLevel = 1;
	public bool OnBackButton ()
	{
		return true;
	}
	/// <summary>
	/// Ignored while input is locked. Otherwise it locks input for 0.5 s, plays the close tap and
	/// calls OnClose once that same 0.5 s has passed.
	/// </summary>
	public void OnCloseButtonPressed (Transform clickedButton){
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay (0.5f);
			GameUIController.instance.OnButtonTap (clickedButton, GameUIController.ButtonTypes.close_button);
			Invoke ("OnClose", 0.5f);
		}

	}
	public void OnReplayButtonPressed(Transform clickedButton){
		if (!InputController.canInput)
			return;
		InputController.instance.DisableInputForDelay (0.5f);

		// When the episode screen exists, it is told to show the boost screen next. A player on
		// the intro level while the episode number is 0 is moved to episode 1.
		if (EpisodeScreenManager.instance != null) {
			
			EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;

			if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber == 0 && UserProfile.CurrentLevel == ExtentionMenthods.TryParseInt (Constants.introLevelNo)) {

				EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 1;
			}
		}

		GameUIController.instance.OnButtonTap (clickedButton, GameUIController.ButtonTypes.Green_button_type_1);
		// Leaves after 0.4 s, slightly before the 0.5 s input lock ends.
		Invoke ("OnClose", 0.4f);
	}
		
	/// <summary>
	/// Waits 0.4 s and spawns the gameplay screen, then adds the four gameplay components to its
	/// root panel. After that it despawns this window and shows the objective one second later.
	/// </summary>
	IEnumerator StartGame(int level)
	{
		yield return new WaitForSeconds(0.4f);
		StackManager.instance.SpawnUIScreen("GamePlay",true,0.7f);
		GameObject GamePlayScreen=GamePlayUI.instance.GamePlayRootPanel;
		GamePlayScreen.AddComponent<GameProcess>();
		GamePlayScreen.AddComponent<GamePlay>();
		GamePlayScreen.AddComponent<LevelReader>();
		GamePlayScreen.AddComponent<MatchIndicator>();
		this.gameObject.OnWindowDepawned ();
		GamePlayUI.instance.Invoke("ShowGameObjective",1);

	}
	/// <summary>
	/// Stops this screen's music before handing back-navigation to the stack manager.
	/// </summary>
	void OnClose (){
		this.transform.audioSource ().Stop ();
		StackManager.instance.OnBackButtonPressed(true);
	}
	void Start ()
	{
		// Runs only on level 1, outside a special episode and with no special theme running. If
		// this screen is on top, it pops itself and the screen beneath, then pushes both back in
		// the same order.
		if (UserProfile.CurrentLevel == 1 && (EpisodeScreenManager.instance == null || !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
			&& UserProfile.instance.GetCurrentRunningSpecialTheme () == string.Empty) {

			//pop current screen and and push 

			if (StackManager.instance.PeekScreen().name == this.gameObject.name) {

				StackManager.instance.PopScreeen ();
				GameObject go = StackManager.instance.PopScreeen ();

				if (StackManager.instance.PeekScreen ().name == "MainMenu") {

					// SingleOrDefault throws if more than one prespawned screen is named
					// "BoostScreen". When the main menu is exposed, the boost screen is pushed
					// first so it sits under the popped screen.
					PrespawedScreen prespawedScreen = StackManager.instance.prespawedScreens.SingleOrDefault (item => item.screenObject.name == "BoostScreen");

					// If no boost screen is prespawned, neither popped screen is pushed back.
					if (prespawedScreen != null) {

						StackManager.instance.PushScreen (prespawedScreen.screenObject);
						StackManager.instance.PushScreen (go);
						StackManager.instance.PushScreen (this.gameObject);
					}
				} else {

					StackManager.instance.PushScreen (go);
					StackManager.instance.PushScreen (this.gameObject);
				}
			}


		}
	}
	void OnEnable(){

		StartupOfferController.instance.doShowPopup = true;
		//kill mole animations
		if (MoleAudio.instance != null) {
			MoleAudio.instance.destroymoleobjectThrowAnim ();
		}

		// The game stays paused while this screen shows, and the gameplay background music is
		// swapped for this screen's source.
		GamePlayUI.instance.isGamePaused = true;
		GamePlayUI.instance.HasWatchedVideoInRescue = false;
		GamePlayUI.instance.gameplayBG.Stop ();
		if (AudioManager.isMusicEnabled) {
			this.transform.audioSource ().Play ();
		}
		LevelData _levelReference=null;

		// Special episodes keep their level records in ThemelevelDetails; other levels use
		// LevelDetails.
		if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) {
			_levelReference = UserProfile.ThemelevelDetails.Find (o => o.LevelNo == UserProfile.CurrentLevel);
		} else {
			_levelReference = UserProfile.LevelDetails.Find (o => o.LevelNo == UserProfile.CurrentLevel);
		}
		if (_levelReference != null) {
			// Retries only count while the level has no score. For example, LevelScore 0 with
			// LevelRetry 2 stores 3, while a positive score leaves it at 2.
			int retrycount = _levelReference.LevelScore <= 0 ? _levelReference.LevelRetry + 1
				: _levelReference.LevelRetry;

			_levelReference.LevelRetry = retrycount;
			_levelReference.LevelType = GamePlayUI.instance.levelType;
			if (_levelReference.LevelScore <= 0) {
				_levelReference.CoinBalance = UserProfile.CurrencyBalance;
			}
			if (_levelReference.LevelScore <= 0) {
				// Joins the count text of each active objective with underscores, skipping
				// ObjFlower and img-gameobjective-33. Counts "5" and "12" build "5_12_", and the
				// trailing underscore is trimmed below.
				string remainingObjectives = string.Empty;
				foreach (Transform obj in GamePlayUI.instance.ObjectiveRoot) {

					if (obj.gameObject.activeSelf && obj.name!="ObjFlower") {
						string str = obj.Find ("txt-Count").GetComponent<Text> ().text;
						remainingObjectives += str;
						remainingObjectives += "_";
					}
				}
				foreach (Transform obj in GamePlayUI.instance.TableObjectiveContainer) {
					if (obj.gameObject.activeSelf && obj.name!="img-gameobjective-33") {
						string str = obj.Find ("txt-Count").GetComponent<Text> ().text;
						remainingObjectives += str;
						remainingObjectives += "_";
					}
				}
				// With no active objectives nothing is recorded.
				if (remainingObjectives.Length > 0) {
					remainingObjectives = remainingObjectives.Substring (0, remainingObjectives.Length - 1);
					// A stored "0" means no earlier entry, so the record is replaced; otherwise
					// the new entry is appended after ';'. Non-Regular types prefix "type-". For
					// example, "5_12" followed by a Regular "3_4" becomes "5_12;3_4".
					if (_levelReference.RemainingObjectives == "0") {
						if (GamePlayUI.instance.levelType.Contains ("Regular")) {
							_levelReference.RemainingObjectives = remainingObjectives;
						} else {
							_levelReference.RemainingObjectives = GamePlayUI.instance.levelType + "-" + remainingObjectives;
						}
							
					} else {
						if (GamePlayUI.instance.levelType.Contains ("Regular")) {
							_levelReference.RemainingObjectives = _levelReference.RemainingObjectives + ";" + remainingObjectives;
						} else {
							_levelReference.RemainingObjectives += ";" + GamePlayUI.instance.levelType + "-" + remainingObjectives;
						}
						
					}
				}
			}
		}

		EnableMole ();
		// Both handlers are removed again in OnDisable, so each enable adds exactly one
		// subscription.
		OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelFail;
		FacebookManager.OnLoginCompleted += OnLoginCompleted;

		// Hide powerups not to be used in level stars
		if (PowerPanel.instance != null) {
			// Hides every power whose name contains "4" or "5".
			for(int i = 0; i < PowerPanel.instance.powersList.Count; i++){
				if(PowerPanel.instance.powersList[i].name.Contains("4") || PowerPanel.instance.powersList[i].name.Contains("5")){
					PowerPanel.instance.powersList[i].gameObject.SetActive(false);
				}
			}
		}

		// Levels left in the tournament: 4 by default, or 5 or 10 minus the current level for
		// those types. Failing level 3 of a Level_5 tournament gives 2.
		int starsThisWeek = 4;
		if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5) 
		{
			starsThisWeek = 5 - UserProfile.CurrentLevel;

			if (EpisodeScreenManager.instance != null) {
				EpisodeScreenManager.instance.ResetEventProgress = UserProfile.CurrentLevel;
			}
		} else if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_10) 
		{
			starsThisWeek = 10 - UserProfile.CurrentLevel;
		}

		DisplayLevelStatus ();

	}

	/// <summary>
	/// Places the content at y 70 in right landscape and y 80 in any other orientation.
	/// </summary>
	public void HandleOnOrientationChangedLevelFail(ScreenOrientation obj) {
		if (obj == ScreenOrientation.LandscapeRight) {
			if (FacebookManager.instance.isUserLoggedIn ()) {
				this.transform.Find ("LevelFailed-Content").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 70f);
			} else {
				this.transform.Find ("LevelFailed-Content").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 70f);
			}
		} else {
			this.transform.Find ("LevelFailed-Content").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 80f);
		}
	}

	/// <summary>
	/// Mole mode hides the objectives panel and drops the mole content to y -180. It shows the yeti
	/// image only for the "Yeti" character and the mole image for any other name. OnDisable
	/// reverses these changes.
	/// </summary>
	public void EnableMole() {
		Transform topParent = this.transform.Find("LevelFailed-Content/MainContent/Top-Panel");
		if (!IsMoleEnabled) 
		{
			topParent.Find("Girl-Content").gameObject.SetActive (true);
			topParent.Find("Mole-Content").gameObject.SetActive(false);

		}
		else 
		{
			topParent.Find("Girl-Content").gameObject.SetActive (false);
			topParent.Find("Mole-Content").gameObject.SetActive (true);
			// The layout changes are skipped when a parent object is inactive.
			if (topParent.Find("Mole-Content").gameObject.activeInHierarchy) 
			{
				topParent.parent.Find("Objectives-Content").gameObject.SetActive(false);

				topParent.Find("Mole-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(topParent.Find("Mole-Content").GetComponent<RectTransform>().anchoredPosition.x, -180.0f);

				if (GamePlayUI.instance.CharacterName == "Mole") {
					topParent.Find("Mole-Content").Find("img-mole").gameObject.SetActive(true);
					topParent.Find("Mole-Content").Find("img-yeti").gameObject.SetActive(false);
				} else if (GamePlayUI.instance.CharacterName == "Yeti") {
					topParent.Find("Mole-Content").Find("img-yeti").gameObject.SetActive(true);
					topParent.Find("Mole-Content").Find("img-mole").gameObject.SetActive(false);
				} else {
					topParent.Find("Mole-Content").Find("img-mole").gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// A successful login logs an analytics event naming this screen as its source; failed logins
	/// log nothing.
	/// </summary>
	void OnLoginCompleted (bool isSuccess)
	{
		if (isSuccess) {
			FlurryController.instance.LogFlurryEvent ("Social", "1_Facebook_Login_From", "Level_Fail", FlurryController.AnalyticsPlatforms.Flurry);
		}	
	}

	/// <summary>
	/// Only Level_5 tournaments are handled. Markers numbered below the current level get the
	/// completed icon, the current one gets the fail particle and the cross, and later ones are
	/// cleared. Names that parse to 0 are skipped. At current level 3, levels 1–2 are completed, 3
	/// is crossed and 4–5 are cleared.
	/// </summary>
	public void DisplayLevelStatus() 
	{
		if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
		{
			foreach (Transform level in LevelContainer.Find("Level-Back")) 
			{
				if (level.name.Contains ("level-")) 
				{
					int order = level.name.Split ('-') [1].TryParseInt ();
					if (order != 0) {
						if (order < (UserProfile.CurrentLevel)) {
							//finished level
							level.Find ("enable").gameObject.SetActive (true);
							level.Find ("enable").GetComponent<Image> ().sprite = icon_CompletedLevel;
						} else if (order == (UserProfile.CurrentLevel)) {
								level.Find ("enable").gameObject.SetActive (false);
								LevelContainer.Find ("Level-Back").Find ("failParticle").GetComponent<RectTransform> ().anchoredPosition = level.GetComponent<RectTransform> ().anchoredPosition;
								// Starts by name, passing the marker as the coroutine's single
								// argument.
								StartCoroutine ("StartCrossAnimation", level);
						} else {
							//reset
							level.Find ("enable").gameObject.SetActive (false);
						}
					}
				}
			}

			// Runs after the markers are drawn, because the loop above still needs the failed
			// level number before progress resets to 1.
			UserProfile.SetThemeLastUnlokedLevel (1);
			Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress = 1;
			UserProfile.SetCurrentLevel (1);
			UserProfile.instance.GetThemeLevelDetails (UserProfile.instance.GetCurrentRunningSpecialTheme ());
		}
	}

	/// <summary>
	/// After one second, plays the cross sound if sound is on, moves the particle to the marker's
	/// world position and shows it.
	/// </summary>
	IEnumerator StartCrossAnimation(Transform t)
	{
		yield return new WaitForSeconds (1f);
		if (AudioManager.isSoundEnabled) {
			this.transform.audio_playOneShot (CrossMarkAudio);
		}
		LevelContainer.Find ("Level-Back").Find ("failParticle").transform.position = t.transform.position;
		LevelContainer.Find ("Level-Back").Find ("failParticle").gameObject.SetActive (true);
	}


	void OnDisable(){
		Transform topParent = this.transform.Find ("LevelFailed-Content/MainContent/Top-Panel");
		// Restores the objectives panel, the mole content's y of -98 and the hidden mole and yeti
		// images that EnableMole changed.
		topParent.parent.Find("Objectives-Content").gameObject.SetActive(true);
		if (topParent.Find("Mole-Content").gameObject.activeInHierarchy) 
		{	
			topParent.Find("Mole-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(topParent.Find("Mole-Content").GetComponent<RectTransform>().anchoredPosition.x, -98);
			topParent.Find ("Mole-Content").Find ("img-mole").gameObject.SetActive (false);
			topParent.Find ("Mole-Content").Find ("img-yeti").gameObject.SetActive (false);
		}

		IsMoleEnabled = false;
		GamePlayUI.instance.isGamePaused = true;
		OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelFail;
		FacebookManager.OnLoginCompleted -= OnLoginCompleted;

		// Back on level 1 with the episode map present, the map is flagged as coming from a failed
		// level. Its zoomed child, particles and scale are reset when no other special theme is
		// running.
		if (UserProfile.CurrentLevel == 1 && EpisodeScreenManager.instance != null) {
			
			EpisodeScreenManager.instance.EpisodeData._isFromlevelFailed = true;

			if (UserProfile.instance.GetCurrentRunningSpecialTheme () == string.Empty || UserProfile.instance.GetCurrentRunningSpecialTheme () == UserProfile.CurrentTheme) {
				if (EpisodeScreenManager.instance.episodeZoom.transform.childCount > 0) {
					EpisodeScreenManager.instance.episodeZoom.transform.GetChild (0).localScale = Vector3.one;
					
						if (EpisodeScreenManager.instance.episodeZoom.transform.GetChild (0).Find ("ParticleContainer") != null) {
							EpisodeScreenManager.instance.episodeZoom.transform.GetChild (0).Find ("ParticleContainer").gameObject.SetActive (true);
						}
				}
			}

			EpisodeScreenManager.instance.gameObject.transform.localScale = Vector3.one;
		}
	}
}
