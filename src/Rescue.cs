/*
 * Runs the rescue popup that appears when a level is lost, offering extra moves for coins or for
 * watching a rewarded video. OnEnable prices the rescue and picks one panel to show: trophy, boss,
 * normal, "so close" or one of two tournament panels. It then writes the price into that panel's
 * label and subscribes to gold, offer, ad and orientation events, which OnDisable removes again.
 * Every button path ends in one of three ways. OnPlay resumes the level with extra moves, OnClose
 * reports the rescue as declined, and the sale, shop and no-internet paths destroy this popup and
 * open another screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using LannoLin.Controllers;

/// <summary>
/// Shows exactly one content panel at a time, and the handlers look up children of that panel by
/// fixed names such as "btn-playon/Reward-Panel/Text", "btn-close" and "btn-sale", so the prefab
/// hierarchy must keep those names.
/// </summary>
public class Rescue : MonoBehaviour, INavigationController {
	/// <summary>
	/// Points at the price label of whichever panel OnEnable chose; it is reassigned on each enable
	/// and written only once, just before the enable sound is scheduled.
	/// </summary>
	private Text rescueCoinsText;
	/// <summary>
	/// Row cloned once per active objective by ShowLevelObjective; its parent is hidden when table
	/// or boss objectives take over.
	/// </summary>
	public Transform ObjectiveTemplate;
	public Transform TableObjectivesContainer;
	public GameObject NormalContainer;
	public GameObject SoCloseContainer;
	public GameObject BossObjectiveContainer;
	public GameObject TrophyContainer;
	/// <summary>
	/// Set by OnSale just before destroying this popup, so that OnDisable leaves the game paused
	/// while the sale screen opens.
	/// </summary>
	private bool doOpenSalePopup;
	public AudioClip EnableSound;
	[Header("Event Data")]
	public Sprite icon_CompletedLevel;
	[Header("Event Data")]
	public Sprite icon_CurrentLevel;
	/// <summary>
	/// Optional; when it is null, DisplayLevelStatus does nothing.
	/// </summary>
	public Transform LevelContainer;



	/// <summary>
	/// Rescue price in coins: 12 plus 3 for each rescue used in this level, set on every enable.
	/// </summary>
	private int coinsToRescue = 12;

	void OnEnable () 
	{
		// With two rescues already used in this level, the price is 12 + 2 * 3 = 18 coins.
		coinsToRescue = 12 + GamePlay.instance.RescueUseCountInLevel * 3;
		GamePlayUI.instance.isRescueDone = false;
		InputController.instance.EnableInput ();
		GamePlayUI.instance.gameplayBG.Stop ();
		// These four subscriptions are matched one for one in OnDisable; the orientation handler
		// is added separately at the end of this method, after the panel layout is done.
		DataBaseManager.OnUserGoldDetailFetched += OnUserGoldReceived;
		InAppoffersManager.InAppOfferStatus += SpecialOfferStatus;
		AdMobController.OnAdVideoCompleted += AdMobController_OnAdVideoCompleted;
		AdMobController.OnAdVideoFailed += AdMobController_OnAdVideoFailed;

		if (AudioManager.isSoundEnabled) {
			transform.audioSource().PlayOneShot(EnableSound);
		}

		bool isTrophyPopupOpen = false;


		// Theme path: taken when no special theme is running, or when the running special theme is
		// the current one. Any other case falls through to the Level_10 or Level_5 tournament
		// panels, in that order of preference.
		if (UserProfile.instance.GetCurrentRunningSpecialTheme () == string.Empty || UserProfile.instance.GetCurrentRunningSpecialTheme () == UserProfile.CurrentTheme) {
			
		
			// The trophy panel needs every one of these conditions: no special theme, progress
			// past the tournament minimum level, a live timer, at least one trophy, and the player
			// at or beyond both the level after the last trophy level and the last unlocked level.
			if (UserProfile.instance.GetCurrentRunningSpecialTheme () == string.Empty && UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel && Singleton<TrophyTournamentManager>.Instance != null
				&& Singleton<Trophy_Timer>.Instance.TrophyTime > 0 && Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount > 0 
				&& UserProfile.CurrentLevel >= (Singleton<TrophyTournamentManager>.Instance.GetLastTrophyLevel () + 1) 
				&& UserProfile.CurrentLevel >= UserProfile.LastUnlokedLevel) {
				// If TrophyContainer is unassigned, no panel is switched here and
				// isTrophyPopupOpen stays false, so ShowLevelObjective still runs below.
				if (TrophyContainer != null) {
					isTrophyPopupOpen = true;
					NormalContainer.SetActive (false);
					SoCloseContainer.SetActive (false);
					BossObjectiveContainer.SetActive (false);
					TrophyContainer.SetActive (true);

					// Picks the figure on the trophy panel to match the active boss character. The
					// girl and her two hand objects are the fallback when neither the Mole nor the
					// Yeti is both active and named.
					if (GamePlayUI.instance.MoleCharacter.parent.gameObject.activeInHierarchy && GamePlayUI.instance.CharacterName == "Mole") {
						TrophyContainer.transform.Find ("girl").gameObject.SetActive (false);
						TrophyContainer.transform.Find ("Mole").gameObject.SetActive (true);
						TrophyContainer.transform.Find ("Yeti").gameObject.SetActive (false);
						TrophyContainer.transform.Find ("girl-hand-L").gameObject.SetActive(false);
						TrophyContainer.transform.Find ("girl-hand-R").gameObject.SetActive (false);
					}else if (GamePlayUI.instance.YetiCharacter.parent.gameObject.activeInHierarchy && GamePlayUI.instance.CharacterName == "Yeti") {
						TrophyContainer.transform.Find ("girl").gameObject.SetActive (false);
						TrophyContainer.transform.Find ("Mole").gameObject.SetActive (false);
						TrophyContainer.transform.Find ("Yeti").gameObject.SetActive (true);
						TrophyContainer.transform.Find ("girl-hand-L").gameObject.SetActive(false);
						TrophyContainer.transform.Find ("girl-hand-R").gameObject.SetActive (false);
					}else {
						TrophyContainer.transform.Find ("girl").gameObject.SetActive (true);
						TrophyContainer.transform.Find ("Mole").gameObject.SetActive (false);
						TrophyContainer.transform.Find ("Yeti").gameObject.SetActive (false);
						TrophyContainer.transform.Find ("girl-hand-L").gameObject.SetActive(true);
						TrophyContainer.transform.Find ("girl-hand-R").gameObject.SetActive (true);
					}

					// Maps the trophy count to one of three trophy images: 1 or 2 shows "1", 3 or
					// 4 shows "2", and 5 or more shows "3". For example, a count of 3 shows only
					// "2". The outer condition already guarantees a count above 0.
					int i = Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount;
					Transform TrophiesRoot = TrophyContainer.transform.Find ("TrophyContent").Find ("Trophy");
					if (i == 1 || i == 2) {
						TrophiesRoot.Find ("1").gameObject.SetActive (true);
						TrophiesRoot.Find ("2").gameObject.SetActive (false);
						TrophiesRoot.Find ("3").gameObject.SetActive (false);
					} else if (i == 3 || i == 4) {
						TrophiesRoot.Find ("1").gameObject.SetActive (false);
						TrophiesRoot.Find ("2").gameObject.SetActive (true);
						TrophiesRoot.Find ("3").gameObject.SetActive (false);
					} else if (i > 4) {
						TrophiesRoot.Find ("1").gameObject.SetActive (false);
						TrophiesRoot.Find ("2").gameObject.SetActive (false);
						TrophiesRoot.Find ("3").gameObject.SetActive (true);
					}

					rescueCoinsText = TrophyContainer.transform.Find ("btn-playon/Reward-Panel/Text").GetComponent<Text>();

					// LandscapeLeft moves the close button to x = -10, and every other orientation
					// uses x = -80; OnOrientationChanged keeps the same two positions later.
					if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
						TrophyContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-10, 15f);
					} else {
						TrophyContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-80f, 15f);
					}
						
				}
			} else if (GamePlayUI.instance.MoleCharacter.parent.gameObject.activeInHierarchy || GamePlayUI.instance.YetiCharacter.parent.gameObject.activeInHierarchy) {
				NormalContainer.SetActive (false);
				TrophyContainer.SetActive (false);
				SoCloseContainer.SetActive (false);
				BossObjectiveContainer.SetActive (true);

				if (GamePlayUI.instance.CharacterName == "Mole") {
					BossObjectiveContainer.transform.Find ("mole").gameObject.SetActive (true);
					BossObjectiveContainer.transform.Find ("yeti").gameObject.SetActive (false);
				}else if (GamePlayUI.instance.CharacterName == "Yeti") {
					BossObjectiveContainer.transform.Find ("mole").gameObject.SetActive (false);
					BossObjectiveContainer.transform.Find ("yeti").gameObject.SetActive (true);
				}

				// Outside small-yeti mode, the gameplay "bossObj" next to the cart is cloned into
				// this panel and moved to the world position of the "BossObj" marker. Its scale is
				// then reset so it is not shown at the cart's scale.
				if (!GamePlay.instance.isSmallYetiMode) {
					GameObject go = Instantiate (GamePlayUI.instance.Cart.transform.parent.Find ("bossObj")).gameObject;
					go.transform.SetParent (BossObjectiveContainer.transform, false);
					go.transform.position = BossObjectiveContainer.transform.Find ("BossObj").position;
					go.transform.localScale = Vector3.one;
				}

				rescueCoinsText = BossObjectiveContainer.transform.Find ("btn-playon/Reward-Panel/Text").GetComponent<Text>();

				if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
					BossObjectiveContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-10, 15f);
				} else {
					BossObjectiveContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-80f, 15f);
				}
			} else { 
				BossObjectiveContainer.SetActive (false);

				// Adds up the remaining counts shown on every active objective and table
				// objective. int.Parse throws if any "txt-Count" label is not a plain integer.
				int objectivesCount = 0;

				foreach (Transform value in GamePlayUI.instance.ObjectiveRoot) {	
					if (value.gameObject.activeSelf) {
						objectivesCount += int.Parse (value.Find ("txt-Count").GetComponent<Text> ().text);
					}
				}

				foreach (Transform value in GamePlayUI.instance.TableObjectiveContainer) {	
					if (value.gameObject.activeSelf) {
						objectivesCount += int.Parse (value.Find ("txt-Count").GetComponent<Text> ().text);
					}	
				}

				// More than 5 items left selects the normal panel; 5 or fewer selects the "so
				// close" panel. For example, objectives of 3 and 2 total 5, which gives "so
				// close", while 3 and 3 gives normal.
				if (objectivesCount > 5) {
					SoCloseContainer.SetActive (false);
					TrophyContainer.SetActive (false);
					NormalContainer.SetActive (true);
					rescueCoinsText = NormalContainer.transform.Find ("btn-playon/Reward-Panel/Text").GetComponent<Text> ();

					if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
						NormalContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-10, 15f);
					} else {
						NormalContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-80f, 15f);
					}
				} else {
					NormalContainer.SetActive (false);
					TrophyContainer.SetActive (false);
					SoCloseContainer.SetActive (true);
					rescueCoinsText = SoCloseContainer.transform.Find ("btn-playon/Reward-Panel/Text").GetComponent<Text> ();

					if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
						SoCloseContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-10, 15f);
					} else {
						SoCloseContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-80f, 15f);
					}
				}
			}

			// In the theme path both tournament panels, which are siblings of the theme panels,
			// are always hidden, so a previous tournament layout does not linger.
			SoCloseContainer.transform.parent.Find ("MainContentTournamentLevel10").gameObject.SetActive(false);
			SoCloseContainer.transform.parent.Find ("MainContentTournamentLevel5").gameObject.SetActive(false);

			// The trophy panel has no objective list, so objectives are cloned only for the other
			// theme panels.
			if (!isTrophyPopupOpen) {
				ShowLevelObjective ();
			}
		} else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains (TournamentTypes.Level_10)) {
			SoCloseContainer.transform.parent.Find ("MainContentTournamentLevel10").gameObject.SetActive(true);
			SoCloseContainer.transform.parent.Find ("MainContentTournamentLevel5").gameObject.SetActive(false);
			SoCloseContainer.gameObject.SetActive (false);
			NormalContainer.gameObject.SetActive (false);
			TrophyContainer.SetActive (false);
			BossObjectiveContainer.gameObject.SetActive (false);
			rescueCoinsText = SoCloseContainer.transform.parent.Find ("MainContentTournamentLevel10/btn-playon/Reward-Panel/Text").GetComponent<Text>();
		}else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains (TournamentTypes.Level_5)) {
			SoCloseContainer.transform.parent.Find ("MainContentTournamentLevel5").gameObject.SetActive(true);
			SoCloseContainer.transform.parent.Find ("MainContentTournamentLevel10").gameObject.SetActive(false);
			SoCloseContainer.gameObject.SetActive (false);
			NormalContainer.gameObject.SetActive (false);
			TrophyContainer.SetActive (false);
			BossObjectiveContainer.gameObject.SetActive (false);
			rescueCoinsText = SoCloseContainer.transform.parent.Find ("MainContentTournamentLevel5/btn-playon/Reward-Panel/Text").GetComponent<Text>();
		}

		// Shows the price as plain digits, for example "18".
		rescueCoinsText.text = coinsToRescue + string.Empty;

		// Schedules the music to start once the one-shot enable clip has had time to finish; the
		// delay is the clip length even when sound is off.
		Invoke ("AfterEnableSound", EnableSound.length);

		// The cheer loop starts only when the Mole is active at enable time.
		if (GamePlayUI.instance.MoleCharacter.gameObject.activeInHierarchy) {
			StartCoroutine ("MoleHappyAnimation");
		}
			
		// Offers are checked only outside special themes and when no theme is available. A
		// positive offer id shows the sale button on the current panel; the conditional passed
		// here is always true inside this branch.
		if (!UserProfile.ThemeAvailble && UserProfile.instance.GetCurrentRunningSpecialTheme () == string.Empty) {
			InAppoffersManager.instance.CheckOffers ();
			int Offer = InAppoffersManager.instance.IsOfferActive ();
			if (Offer > 0) {
				SpecialOfferStatus (Offer > 0 ? true : false,Offer);
			}
		}

		OrientationDetector.OnOrientationChanged += OnOrientationChanged;
		DisplayLevelStatus ();
	}

	/// <summary>
	/// Completing the video grants the rescue without a coin check: OnPlay(true) skips the
	/// deduction and adds 3 moves instead of 5.
	/// </summary>
	void AdMobController_OnAdVideoCompleted ()
	{
		DataBaseManager.instance.UpdateAdViewData (DataBaseManager.AdResponse.Completed);
		GamePlayUI.instance.HasWatchedVideoInRescue = true;
		UserProfile.instance.UpdateLevelField (UserProfile.UpdatedLevelDataField.FreeRescue, 1);
		OnPlay (true);
	}

	/// <summary>
	/// The popup object named "Rescue-Ad" never shows or hides a sale button. Otherwise only the
	/// first active panel, checked in the order normal, so close, boss and trophy, is changed.
	/// Showing the button also needs internet, but hiding it does not.
	/// </summary>
	void SpecialOfferStatus (bool arg1, int arg2)
	{
		if (transform.name != "Rescue-Ad") {
			if (arg1) {
				if (UserProfile.instance.isInternetAvailable ())
				{
					if (NormalContainer.gameObject.activeSelf)
					{
						NormalContainer.transform.Find ("btn-sale").gameObject.SetActive (true);
					}
					else if (SoCloseContainer.activeSelf)
					{
						SoCloseContainer.transform.Find ("btn-sale").gameObject.SetActive (true);
					}
					else if (BossObjectiveContainer.activeSelf)
					{
						BossObjectiveContainer.transform.Find ("btn-sale").gameObject.SetActive (true);
					}
					else if (TrophyContainer.activeSelf)
					{
						TrophyContainer.transform.Find ("btn-sale").gameObject.SetActive (true);
					}
				}
			} else {
				if (NormalContainer.gameObject.activeSelf)
				{
					NormalContainer.transform.Find ("btn-sale").gameObject.SetActive (false);
				}
				else if (SoCloseContainer.activeSelf)
				{
					SoCloseContainer.transform.Find ("btn-sale").gameObject.SetActive (false);
				}
				else if (BossObjectiveContainer.activeSelf)
				{
					BossObjectiveContainer.transform.Find ("btn-sale").gameObject.SetActive (false);
				}
				else if (TrophyContainer.activeSelf)
				{
					TrophyContainer.transform.Find ("btn-sale").gameObject.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// Plays the cheer jump after 5 seconds and then restarts itself 2 seconds later, so it repeats
	/// about every 7 seconds while the Mole stays active. It is restarted by name so that
	/// StopCoroutine("MoleHappyAnimation") in OnDisable can end it.
	/// </summary>
	private IEnumerator MoleHappyAnimation(){
		yield return new WaitForSeconds (5.0f);
		if (GamePlayUI.instance.MoleCharacter.gameObject.activeInHierarchy) {
			GamePlayUI.instance.MoleCharacter.GetComponent<MoleAnimationController> ().PlayMoleAnimation ("Mole_Cheer_Jump", false, 0.0f);
			yield return new WaitForSeconds (2.0f);
			StartCoroutine ("MoleHappyAnimation");
		}
	}

	/// <summary>
	/// A failed video only records the failure; the popup stays open for another choice.
	/// </summary>
	void AdMobController_OnAdVideoFailed ()
	{
		DataBaseManager.instance.UpdateAdViewData (DataBaseManager.AdResponse.Failed);
	}

	/// <summary>
	/// Repositions the close button on all four theme panels, active or not, so a later panel
	/// switch is already laid out. Orientations other than LandscapeLeft and Portrait leave the
	/// buttons where they are.
	/// </summary>
	void OnOrientationChanged (ScreenOrientation currentOrientation)
	{
		if (currentOrientation == ScreenOrientation.LandscapeLeft) {
			SoCloseContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-10, 15f);
			NormalContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-10, 15f);
			BossObjectiveContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-10, 15f);
			TrophyContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-10, 15f);
		} else if (currentOrientation == ScreenOrientation.Portrait) {
			SoCloseContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-80f, 15f);
			NormalContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-80f, 15f);
			BossObjectiveContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-80f, 15f);
			TrophyContainer.transform.Find ("btn-close").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-80f, 15f);
		}
	}

	void OnDisable () 
	{
		InAppoffersManager.InAppOfferStatus -= SpecialOfferStatus;
		AdMobController.OnAdVideoCompleted -= AdMobController_OnAdVideoCompleted;
		AdMobController.OnAdVideoFailed -= AdMobController_OnAdVideoFailed;
		OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
		DataBaseManager.OnUserGoldDetailFetched -= OnUserGoldReceived;
		// When the popup is being replaced by the sale screen, the game is not unpaused and the
		// mole loop keeps its schedule.
		if (!doOpenSalePopup) {
			if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay) {
				GamePlayUI.instance.isGamePaused = false;
			}
			if (GamePlayUI.instance.MoleCharacter.gameObject.activeInHierarchy) {
				StopCoroutine ("MoleHappyAnimation");
			}
		}
	}

	/// <summary>
	/// Start runs once, after the first OnEnable, so the panel choice is already made here. It
	/// pauses the game and then looks for the moves text on whichever of the normal, so close or
	/// boss panels is active; the trophy and tournament panels are not checked.
	/// </summary>
	void Start()
	{
		StartCoroutine ("enableTouch");
		if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay) {
			GamePlayUI.instance.isGamePaused = true;
		}

		Text movesText = null;
		if (NormalContainer.activeInHierarchy) {
			movesText = NormalContainer.transform.Find ("Text-Moves").GetComponent<Text> ();
		} else if (SoCloseContainer.activeInHierarchy) {
			movesText = SoCloseContainer.transform.Find ("Text-Moves").GetComponent<Text> ();
		} else if (BossObjectiveContainer.activeInHierarchy) {
			movesText = BossObjectiveContainer.transform.Find ("Text-Moves").GetComponent<Text> ();
		}

		if (movesText != null) {
			string movesCountStr = movesText.text;
			// Uses Unity rich text to draw the "+5" in the moves line larger and coloured; text
			// without "+5" is left unchanged.
			movesCountStr = movesCountStr.Replace ("+5", "<color=#AE0C61FF><size=50>+5</size></color>");
			movesText.text = movesCountStr;
		}
	}

	/// <summary>
	/// Calls EnableInput eight times, one second apart, so input stays enabled for about eight
	/// seconds even if other code disables it. The close and play-on paths stop this routine by
	/// name before they disable input.
	/// </summary>
	IEnumerator enableTouch(){
		yield return new WaitForSeconds (1.0f);
		InputController.instance.EnableInput ();
		yield return new WaitForSeconds (1.0f);
		InputController.instance.EnableInput ();
		yield return new WaitForSeconds (1.0f);
		InputController.instance.EnableInput ();
		yield return new WaitForSeconds (1.0f);
		InputController.instance.EnableInput ();
		yield return new WaitForSeconds (1.0f);
		InputController.instance.EnableInput ();
		yield return new WaitForSeconds (1.0f);
		InputController.instance.EnableInput ();
		yield return new WaitForSeconds (1.0f);
		InputController.instance.EnableInput ();
		yield return new WaitForSeconds (1.0f);
		InputController.instance.EnableInput ();
	}

	/// <summary>
	/// Starts the clip already assigned to this object's audio source, not the enable clip, and
	/// only if music is on.
	/// </summary>
	void AfterEnableSound ()
	{
		if (AudioManager.isMusicEnabled)
		{
			transform.audioSource().Play();
		}
	}

	/// <summary>
	/// Fills the objective list on the chosen panel by cloning template rows from the gameplay HUD,
	/// copying each objective's sprite and remaining count. A row whose count is 0 or less gets the
	/// check-mark sprite.
	/// </summary>
	void ShowLevelObjective () {
		
		foreach (Transform objective in GamePlayUI.instance.ObjectiveRoot) {	
			if (objective.gameObject.activeSelf) {
				Transform go = Instantiate (ObjectiveTemplate) as Transform;
				go.SetParent (ObjectiveTemplate.parent);
				go.localScale = Vector3.one;
				go.localPosition = Vector3.one;
				go.Find ("Image").GetComponent<Image> ().sprite = objective.Find ("img-objective").GetComponent<Image> ().sprite;
				go.Find ("Text").GetComponent<Text> ().text = objective.Find ("txt-Count").GetComponent<Text> ().text;
				if (int.Parse (go.Find ("Text").GetComponent<Text> ().text) <= 0) {
					go.Find ("img-status").GetComponent<Image> ().sprite = SpriteLoader.GetSpriteFromSheet ("CommonIcons", "cheak-mark");
				}
				go.gameObject.SetActive (true);
			}
		}

		// Any active table objective hides the normal objective row and adds cloned table rows
		// instead, each sized to its sprite.
		foreach (Transform tableObjective in GamePlayUI.instance.TableObjectiveContainer) {	
			if (tableObjective.gameObject.activeSelf) {
				ObjectiveTemplate.parent.gameObject.SetActive (false);
				Transform go = Instantiate (TableObjectivesContainer) as Transform;
				go.SetParent (TableObjectivesContainer.parent);
				go.localScale = Vector3.one;
				go.localPosition = Vector3.one;
				go.Find ("Text").GetComponent<Text> ().text = tableObjective.Find ("txt-Count").GetComponent<Text> ().text;
				go.Find ("Image").GetComponent<Image> ().sprite = tableObjective.Find ("img-objective").GetComponent<Image> ().sprite;
				go.Find ("Image").GetComponent<Image> ().SetNativeSize();
				go.gameObject.SetActive (true);
			}	
		}
			
		// Dustbin rows are addressed by child index: 0 is the image, 1 is the count and 2 is the
		// status icon. They are parented and shown only while the second child of the first
		// dustbin entry is active in the hierarchy.
		foreach (Transform dustbinobj in GamePlayUI.instance.dustbinContainer) {	
			if (dustbinobj.gameObject.activeSelf) {
				Transform go = Instantiate (ObjectiveTemplate) as Transform;
				if (GamePlayUI.instance.dustbinContainer.GetChild(0).GetChild(1).gameObject.activeInHierarchy) {
					go.SetParent (ObjectiveTemplate.parent);
					go.localScale = Vector3.one;
					go.localPosition = Vector3.one;
					go.GetChild (0).GetComponent<Image>().sprite = dustbinobj.Find ("img-objective").GetComponent<Image> ().sprite;
					(go.GetChild (1).GetComponent<Text> ()).text = dustbinobj.Find ("txt-Count").GetComponent<Text> ().text;
					if (int.Parse (go.GetChild (1).GetComponent<Text> ().text) <= 0) {
						go.GetChild (2).GetComponent<Image> ().sprite = SpriteLoader.GetSpriteFromSheet ("CommonIcons", "cheak-mark");
					}
					go.gameObject.SetActive (true);
				}
			}
		}

		// One active boss objective is enough to swap the objective row for the boss panel, so the
		// loop stops at the first match.
		foreach (Transform bossObjective in GamePlayUI.instance.BossObjectiveContainer) {	
			if (bossObjective.gameObject.activeSelf) {
				ObjectiveTemplate.parent.gameObject.SetActive (false);
				BossObjectiveContainer.gameObject.SetActive (true);
				break;
			}
		}	
	}

	/// <summary>
	/// Stops the repeated input enabling and blocks input for 0.5 s, then runs OnClose after the
	/// shared button-tap delay so the tap animation can play.
	/// </summary>
	public void OnCloseButtonPressed (Transform clickedButton)
	{
		StopCoroutine ("enableTouch");
		InputController.instance.DisableInputForDelay (0.5f);
		GameUIController.instance.OnButtonTap (clickedButton, GameUIController.ButtonTypes.close_button, true);
		Invoke ("OnClose", GameUIController.instance.OnButtonClickMethodInvokeDelay);
	}

	void OnClose ()
	{
		// Pops this popup first and then tells gameplay the rescue was declined; both flags passed
		// are false.
		StackManager.instance.OnBackButtonPressed (true);
		GamePlayUI.instance.OnGameRescueFinished (false, false);
	}

	public void OnSaleButtonPressed (Transform clickedButton)
	{
		if (InputController.canInput) {
			GameUIController.instance.OnButtonTap (clickedButton, GameUIController.ButtonTypes.Circlebutton_orange, true);
			InputController.instance.DisableInputForDelay (0.5f);
			Invoke ("OnSale", GameUIController.instance.OnButtonClickMethodInvokeDelay);
		}
	}

	/// <summary>
	/// doOpenSalePopup must be set before Destroy so that OnDisable keeps the game paused. Unity
	/// defers Destroy to the end of the frame, so transform.name is still readable afterwards and
	/// tells the sale screen which popup to return to.
	/// </summary>
	void OnSale ()
	{
		StackManager.instance.PopScreeen ();
		doOpenSalePopup = true;
		Destroy (gameObject);
		GameObject superSaleScreen = StackManager.instance.SpawnUIScreen ("SuperSaleShopScreen", false);
		if (transform.name == "Rescue-Ad") {
			superSaleScreen.GetComponent<SuperSale> ().lastScreen = "Rescue-Ad";
		} else {
			superSaleScreen.GetComponent<SuperSale> ().lastScreen = "Rescue";
		}
	}

	/// <summary>
	/// When gold may be used directly, OnPlay runs at once without the tap animation. Otherwise the
	/// tap plays and the purchase continues through CheckGoldOnServer after the button delay.
	/// </summary>
	public void OnPlayOnButtonPressed (Button clickedButton)
	{
		if (InputController.canInput) {
			if (!UserProfile.allowToUseGoldDirectly) {
				StopCoroutine ("enableTouch");
				InputController.instance.DisableInputForDelay (0.5f);
				GameUIController.instance.OnButtonTap (clickedButton, GameUIController.ButtonTypes.Green_button_type_1, true);
				Invoke ("CheckGoldOnServer", GameUIController.instance.OnButtonClickMethodInvokeDelay);
			} else {
				OnPlay (false);
			}
		}
	}

	void CheckGoldOnServer(){
		OnUserGoldReceived (true);
	}

	/// <summary>
	/// Also subscribed to DataBaseManager.OnUserGoldDetailFetched while the popup is enabled, so a
	/// gold fetch triggers OnPlay as well. The received flag does not change the outcome.
	/// </summary>
	void OnUserGoldReceived(bool isReceived){
		DataBaseManager.instance.DisableCommonSync (false);
		CancelInvoke ("StartThresholdTimer");
		OnPlay (false);
	}

	/// <summary>
	/// Re-enables common sync and shows the no-internet error; the key names are passed to
	/// StackManager.
	/// </summary>
	void StartThresholdTimer(){
		DataBaseManager.instance.DisableCommonSync (false);
		StackManager.instance.ShowMessage ("txt_error", "msg_internet", false);
	}
	/// <summary>
	/// Proceeds when the balance covers the price or an ad was watched. For example, a balance of
	/// 15 against a price of 18 without an ad goes to the shop branch.
	/// </summary>
	void OnPlay (bool HasSeenAd = false)
	{
		if (UserProfile.CurrencyBalance >= coinsToRescue || HasSeenAd) {
			if (GamePlayUI.instance.CatAndPandaCharacter.gameObject.activeInHierarchy) {
				GamePlayUI.instance.CatAndPandaCharacter.GetComponent<Animator>().SetBool("sad", false);
			}

			if (GamePlayUI.instance.GirlCharacter.gameObject.activeInHierarchy) {
				GamePlayUI.instance.GirlCharacter.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Happy", false, 0.0f);
			}

			if (!DataBaseManager.allowTouch) {
				DataBaseManager.instance.EnableAllowTouch ();
			}

			GamePlayUI.instance.doShowTournamentRescue = true;
			GameProcess.instance.isRescueUsed = true;
			GameProcess.instance.isRescueUsedCount = GameProcess.instance.isRescueUsedCount + 1;
			FlurryController.instance.LogFlurryEvent ("Rescue_Used", "1_Rescue_Used", UserProfile.CurrentLevel.ToString (), FlurryController.AnalyticsPlatforms.Flurry);

			// A lifetime rescue count kept in PlayerPrefs, separate from the per-level count that
			// sets the price.
			int rescueCount = PlayerPrefs.GetInt ("TotalRescueCount", 0);
			rescueCount++;
			PlayerPrefs.SetInt ("TotalRescueCount", rescueCount);

			UserProfile.instance.UpdateLevelField (UserProfile.UpdatedLevelDataField.TotalSuccessRescue, 1);

		

			// Paid rescue: deducts the coins, refreshes the balance, records the spend and
			// analytics sink, and adds 5 moves. Ad rescue adds 3 moves and tells
			// OnGameRescueFinished that the video path was used.
			if (!HasSeenAd) {
				UserProfile.DeductCurrency (coinsToRescue, false);
				UserProfile.UpdateCurrencyBalance ();
				UserProfile.instance.UpdateLevelField (UserProfile.UpdatedLevelDataField.TotalCoinsSpend, coinsToRescue);
				GameAnalyticsController.instance.UserResourceDetails (GameAnalyticsSDK.GAResourceFlowType.Sink, coinsToRescue, GameAnalyticsSDK.GAResourceType.Free, GameAnalyticsSDK.GAResourceId.RescueScreen);
				GamePlayUI.instance.moveCount = GamePlayUI.instance.moveCount + 5;
				GamePlayUI.instance.updateMovesCountText (5, false);
				GamePlayUI.instance.OnGameRescueFinished (true, false);
			} else {
				GamePlayUI.instance.moveCount = GamePlayUI.instance.moveCount + 3;
				GamePlayUI.instance.updateMovesCountText (3, false);
				GamePlayUI.instance.OnGameRescueFinished (true, true);
			}


			// Clears the end-of-level flags so the resumed level can finish or fail again. The
			// hint is stopped before being started so it restarts from the beginning.
			GamePlay.instance.gameOver = false;
			GamePlay.instance.gameComplete = false;
			GamePlay.instance.isAutoMatchOn = false;
			GamePlay.instance.askedOnce = false;
			GamePlay.instance.sugerCrushComplete = false;
			GameProcess.instance.levelResultCalled = false;
			GamePlayUI.instance.isGamePaused = false;
			StackManager.instance.OnBackButtonPressed (true);
			if (AudioManager.isMusicEnabled)
			{
				GamePlayUI.instance.gameplayBG.Play ();
			}
			GamePlayUI.instance.ShowPowerPanel ();
			GamePlayUI.instance.ShowSettingPanel ();
			MatchIndicator.instance.StopHint ();
			MatchIndicator.instance.StartHint ();
		} else {
			// Not enough coins: replaces this popup with the shop and passes the popup's name, so
			// the shop knows whether it came from "Rescue-Ad" or the normal rescue.
			StackManager.instance.PopScreeen ();
			if (transform.name == "Rescue-Ad") {
				StackManager.instance.OpenShopScreen ("Rescue-Ad");
			} else {
				StackManager.instance.OpenShopScreen ("Rescue");
			}
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// With internet, input is blocked for 3 s while the video starts. Without internet, this popup
	/// is replaced by the rescue common popup.
	/// </summary>
	public void OnVideoButtonClicked (Button clickedButton)
	{
		if (InputController.canInput) {
			if (UserProfile.instance.isInternetAvailable ()) {
				InputController.instance.DisableInputForDelay (3.0f);
				GameUIController.instance.OnButtonTap (clickedButton, GameUIController.ButtonTypes.Circlebutton_orange, true);
				StartCoroutine ("ShowVideo", clickedButton.transform);
			} else {
				StackManager.instance.PopScreeen ();
				StackManager.instance.SpawnUIScreen ("CommonPopup_rescue", false);
				Destroy (gameObject);
			}
		}
	}

	/// <summary>
	/// Waits 0.5 s for the tap animation and hides the button so it cannot be pressed twice. The
	/// outcome arrives through the completed and failed handlers subscribed in OnEnable.
	/// </summary>
	private IEnumerator ShowVideo (Transform clickedButton)
	{
		yield return new WaitForSeconds (0.5f);
		clickedButton.gameObject.SetActive(false);
		AdMobController.Instance.ShowRewardedVideo(AdMobController.AdPlacement.Rescue);
	}

	public bool OnBackButton ()
	{
		return true;
	}

	/// <summary>
	/// Runs only when LevelContainer is set and the Level_5 tournament is active. It reads the
	/// level number from each "level-N" child name, and a parsed value of 0 is skipped. With
	/// Theme_LastUnlokedLevel at 3, levels 1 and 2 show the completed icon with a check, level 3
	/// shows the current icon, and level 4 and above are hidden.
	/// </summary>
	public void DisplayLevelStatus() {
		if (LevelContainer != null && Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains (TournamentTypes.Level_5)) {
			foreach(Transform LevelRoot in LevelContainer.Find("Level-Back"))
			{
				if (LevelRoot.name.Contains ("level-")) {
					int level = ExtentionMenthods.TryParseInt(LevelRoot.name.Split ('-') [1],0);
					if(level != 0)
					{
						if (level < UserProfile.Theme_LastUnlokedLevel) 
						{
							LevelRoot.Find("enable").gameObject.SetActive (true);
							LevelRoot.Find("checkMark").gameObject.SetActive (true);
							LevelRoot.Find("enable").GetComponent<Image> ().sprite = icon_CompletedLevel;
						} else if (level == UserProfile.Theme_LastUnlokedLevel) {
							LevelRoot.Find("enable").gameObject.SetActive (true);
							LevelRoot.Find("checkMark").gameObject.SetActive (false);
							LevelRoot.Find("enable").GetComponent<Image> ().sprite = icon_CurrentLevel;
						} else {
							LevelRoot.Find("enable").gameObject.SetActive (false);
							LevelRoot.Find("checkMark").gameObject.SetActive (false);
						}
					}
				}
			}
		}
	}
}
