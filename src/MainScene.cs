/*
 * Drives the main menu. Once the static isGameLoaded flag turns true, it pushes itself onto the
 * StackManager screen stack, picks at most one launch popup and lays out the Play and
 * Facebook-connect buttons for the current login, network and orientation state. The bonus and
 * Facebook popups re-check that this menu is the top screen and that Play was not tapped, then
 * re-enable input. Each enable re-runs the language and first-launch checks and subscribes to
 * Facebook and bonus events, which OnDisable removes. A Play tap leads to the level 1 intro, the
 * creator gameplay flow or the episode map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin;
using LannoLin.Controllers;
using System.Linq;
using System;


public class MainScene : MonoBehaviour, INavigationController
{
	/// <summary>
	/// Android plugin class and current activity. Both stay null until CheckForUserLanguage creates
	/// them, so getCountryCode must not run before that.
	/// </summary>
	private AndroidJavaClass plugin;
	private AndroidJavaObject activity;

	/// <summary>
	/// Suffix of the screen CreateStoryStep spawns: the default 2 gives "StoryStep-2".
	/// </summary>
	public int storystepcount = 2;
	public GameObject btnFacebookConnect;
	public GameObject btnPlay;
	public AudioClip playButtonTapSound;
	/// <summary>
	/// Set once Start has seen loading finish, so a later enable lets InitEnabledStuff trigger the
	/// idle animation.
	/// </summary>
	bool logoAnimationDone;
	public AudioClip LogoSound;
	public GameObject loadingScreen;
	float startTime;
	static internal bool isGameLoaded = false;
	static public bool isPlayButtonPressed;
	/// <summary>
	/// Instance flag that stops the bonus, Facebook and language popups once a Play tap is acted
	/// on. InitEnabledStuff clears it on every enable, unlike the static isPlayButtonPressed.
	/// </summary>
	bool PlayButtonPressed = false;
	static public int dataLoadProgress = 0;
	/// <summary>
	/// Counts InitEnabledStuff runs, so the first showing can be told apart from later ones.
	/// </summary>
	int enableCount = 0;

	void Awake()
	{
		// Heard while the menu is hidden under the map too, whose top screen the handler checks.
		TournamentController.OnTournamentScreenStatus += TournamentController_OnTournamentScreenStatus;
	}

	IEnumerator Start()
	{
		// Everything below needs loaded game data, so Start resumes on the first frame that
		// isGameLoaded is true.
		yield return new WaitUntil(() => isGameLoaded == true);
		// Particles come on three seconds later only when a theme is available and its name lacks
		// "Halloween".
		if (UserProfile.ThemeAvailble && !UserProfile.CurrentTheme.Contains("Halloween"))
        {
			Invoke("EnableParticles", 3.0f);
		}
		logoAnimationDone = true;
		// Input stays off after this point; InitStartStuff and the bonus check it schedules turn
		// it back on.
		Invoke("InitStartStuff", 0.05f);
		if (InputController.instance != null)
			InputController.instance.DisableInput();
	}


	public string getCountryCode()
	{
		// The plugin reports no country as "0", which is returned as an empty string so callers
		// can test against string.Empty.
		string result = "0";
		result = plugin.CallStatic<string>("getCountryCode", activity);
		if (result.Equals("0"))
			return string.Empty;
		return result;
	}

	void EnableParticles()
	{
		// A Valentine theme switches on the rose petals under "heaven particle" and hides the
		// plain menu particles. Any other theme turns "heaven particle" off and shows the menu
		// particles. Each branch does nothing if its lookup finds no object.
		if (UserProfile.CurrentTheme.Contains("Valentine"))
		{

			if (transform.Find("heaven particle/rose patels") != null)
			{
				transform.Find("heaven particle/rose patels").gameObject.SetActive(true);
				transform.Find("main_menu_particles").gameObject.SetActive(false);
			}
		}
		else
		{
			if (transform.Find("heaven particle") != null)
			{
				transform.Find("heaven particle").gameObject.SetActive(false);
				transform.Find("main_menu_particles").gameObject.SetActive(true);
			}
		}
	}
	public void EnablePlayButton()
	{
		btnPlay.SetActive(true);
	}

	void InitStartStuff()
	{

		// First, push the MainMenu screen to Screen Stack
		// so that it can be the 1st screen to go back to, if pressed back key on any screen.
		if (StackManager.instance != null)
		{
			StackManager.instance.PushScreen(gameObject);
		}
		else
		{
			Debug.Log("Stack Not Ready..");
		}
		// CheckForMegabonus runs 0.2 s later, after the launch counter below has been raised, so
		// its modulo test sees this launch's count.
		Invoke("CheckForMegabonus", 0.2f);
		// Counted once the first-launch check of OnEnable has read it.
		PlayerPrefs.SetInt("appLaunchCount", PlayerPrefs.GetInt("appLaunchCount", 0) + 1);

		if (InputController.instance != null)
			InputController.instance.DisableInputForDelay(2.6f);
		OrientationDetector.instance.UnlockOrientation(true);
		if (transform.Find("rainbow") != null)
		{
			Destroy(transform.Find("rainbow").gameObject);
		}
        if (GameObject.Find("Inappdatamanager") !=null && UserProfile.instance != null)
        {
			// Moves Inappdatamanager under the same parent as UserProfile. This is skipped when
			// either object is missing.
			GameObject.Find("Inappdatamanager").transform.SetParent(UserProfile.instance.transform.parent);
		}
    }

    #region Language Selection Popup
    bool popEnabled = false;
	/// <summary>
	/// Runs only while the systemLanguageOnLaunch preference is 0, which is also its value when
	/// never set. A non-English device code is looked up in LocaleManager's locales by
	/// languageLocale; an index of -1 keeps the current locale.
	/// </summary>
	void CheckForLanguage()
	{
		if (PlayerPrefs.GetInt("systemLanguageOnLaunch", 0) == 0)
		{
			string lang = getSystemLanguage();
			if (lang != "EN")
			{
				int foundIndex = LocaleManager.instance.locales.FindIndex((item) =>
				{
					return item.languageLocale == lang;
				});
				if (foundIndex != -1)
					LocaleManager.instance.ChangeLocale(LocaleManager.instance.locales[foundIndex], false);
			}
		}
		
	}

	/// <summary>
	/// For English devices, looks for a suggested language first from the in-app currency, then
	/// from the device country through the plugin, which is created here on first use. The popup
	/// can only follow while this menu is on top and Play was not tapped.
	/// </summary>
	void CheckForUserLanguage()
    {
		string systemLanguage = getSystemLanguage();

		if (systemLanguage == "EN")
		{
			string language = InAppDataManager.instance.getLanguageFromCurrancyCode();
			bool gotLangFromCurrency = false;
			if (language != string.Empty)
			{
				gotLangFromCurrency = true;
			}
            else
            {
				if (plugin == null)
				{
					plugin = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
					AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				}
				language = getCountryCode();
				if (language != string.Empty)
				{
					// The country code is upper-cased before the alpha-code lookup; an empty
					// result counts as no suggestion.
					language = InAppDataManager.instance.GetcountryFromAlphaCode(language.ToUpper());
					gotLangFromCurrency = language == string.Empty ? false : true;
				}
			}

			gotLangFromCurrency = false;

            if (gotLangFromCurrency)
			{
				InputController.instance.DisableInputForDelay(1f);
				if (language!=string.Empty && StackManager.instance.PeekScreen() == gameObject && !PlayButtonPressed)
				{
					StartCoroutine("CallLanguagePopUp", language);
				}
			}
		}
	}

	/// <summary>
	/// Waits 0.3 s and then re-checks the stack and the Play flag, since either may change during
	/// the wait. The spawned screen gets EN as its default code.
	/// </summary>
	IEnumerator CallLanguagePopUp(string SuggestedLanguageCode)
	{
		yield return new WaitForSeconds(.3f);
		if (StackManager.instance.PeekScreen() == gameObject && !PlayButtonPressed)
		{
			GameObject obj = StackManager.instance.SpawnUIScreen("languageSelection_new");
			if (obj != null)
			{
				obj.GetComponent<languageSelectionForLaunch>().DefaultLanguageCode = "EN";
				obj.GetComponent<languageSelectionForLaunch>().SuggestedLanguageCode = SuggestedLanguageCode;
			}
		}
	}
	#endregion

	void GoogleLogin()
	{
		transform.parent.Find("GoogleLoginSuccessful").gameObject.SetActive(true);
	}

	/// <summary>
	/// Maps Unity's Application.systemLanguage name to a locale code by substring, with the first
	/// match winning. Plain Chinese, Unknown and any language not listed fall back to "EN", as
	/// English does.
	/// </summary>
	public string getSystemLanguage()
	{
		string lang = "EN";
		string lang2 = Application.systemLanguage.ToString();
		if (lang2.Contains("Czech"))
			lang = "CS";
		else if (lang2.Contains("Danish"))
			lang = "DA";
		else if (lang2.Contains("German"))
			lang = "DE";
		else if (lang2.Contains("Greek"))
			lang = "EL";
		else if (lang2.Contains("English"))
			lang = "EN";
		else if (lang2.Contains("Spanish"))
			lang = "ES";
		else if (lang2.Contains("Finnish"))
			lang = "FI";
		else if (lang2.Contains("French"))
			lang = "FR";
		else if (lang2.Contains("Hungarian"))
			lang = "HU";
		else if (lang2.Contains("Indonesian"))
			lang = "IN";
		else if (lang2.Contains("Italian"))
			lang = "IT";
		else if (lang2.Contains("Japanese"))
			lang = "JA";
		else if (lang2.Contains("Korean"))
			lang = "KO";
		else if (lang2.Contains("Dutch"))
			lang = "NL";
		else if (lang2.Contains("Norwegian"))
			lang = "NO";
		else if (lang2.Contains("Polish"))
			lang = "PL";
		else if (lang2.Contains("Portuguese"))
			lang = "PT";
		else if (lang2.Contains("Romanian"))
			lang = "RO";
		else if (lang2.Contains("Russian"))
			lang = "RU";
		else if (lang2.Contains("Slovak"))
			lang = "SK";
		else if (lang2.Contains("Swedish"))
			lang = "SV";
		else if (lang2.Contains("Turkish"))
			lang = "TR";
		else if (lang2.Contains("Vietnamese"))
			lang = "VI";
		else if (lang2.Contains("ChineseSimplified"))
			lang = "ZHsi";
		else if (lang2.Contains("ChineseTraditional"))
			lang = "ZHtr";
		else
			lang = "EN";

		return lang;
	}
	/// <summary>
	/// Nothing happens while GameEditor.withCreator is set. Otherwise only the first true case
	/// acts: a pending mega bonus, then a daily bonus, then the login offer to an online guest,
	/// else input is simply re-enabled. With fb_popup_freq_launch 3, counts 3, 6 and 9 give 0 and
	/// offer the login.
	/// </summary>
	void CheckForMegabonus()
	{
		if (!GameEditor.withCreator)
		{
			if (MegaBonusManager.instance.ShowMegaBonus)
			{
				MegabonusActivated(MegaBonusManager.instance.ShowMegaBonus, MegaBonusManager.instance.CurrentMegaBonus);
			}
			else if (MegaBonusManager.instance.ShowDailyBonus)
			{
				dailyBonusActivated(MegaBonusManager.instance.ShowDailyBonus);
			}
			else if (UserProfile.instance.isInternetAvailable() && !FacebookManager.instance.isUserLoggedIn() && PlayerPrefs.GetInt("appLaunchCount", 0) % FirebaseController.remoteConfig.fb_popup_freq_launch == 0)
			{
				// Every fb_popup_freq_launch-th launch offers a guest the Facebook login.
				Invoke("SpawnFacebookPopup", 1.0f);
			}
			else
			{
				if (InputController.instance != null)
					InputController.instance.EnableInput();
			}
		}
	}



	/// <summary>
	/// Reached from CheckForMegabonus and the DailybonusActivated event. The reward screen follows
	/// a second later only if the flag is set and this menu is on top; otherwise input is
	/// re-enabled at once.
	/// </summary>
	void dailyBonusActivated(bool arg1)
	{
		if (arg1 && StackManager.instance.PeekScreen() == gameObject)
		{
			Invoke("SpawnDailyBonus", 1.0f);
		}
		else
		{
			InputController.instance.EnableInput();
		}
	}

	void spawnOtherGamesPopup()
	{
		StackManager.instance.SpawnUIScreen("TryOtherGameScreen");
	}
	void SpawnDailyBonus()
	{
		if (StackManager.instance.PeekScreen() == gameObject && !PlayButtonPressed)
		{
			StackManager.instance.SpawnUIScreen("DailyRewards");
		}
		InputController.instance.EnableInput();
	}


	/// <summary>
	/// Reached from CheckForMegabonus and the MegabonusActivated event. The mega bonus screen
	/// follows in 0.5 s only if the menu is on top, the flag is set and the bonus number is not 0.
	/// In every other non-creator case, input is re-enabled.
	/// </summary>
	void MegabonusActivated(bool arg1, int arg2)
	{
		if (!GameEditor.withCreator)
		{
			if (StackManager.instance.PeekScreen() == gameObject)
			{
				if (arg1 && arg2 != 0)
				{
					Invoke("CallMegabonbus", 0.5f);

				}
				else
				{
					InputController.instance.EnableInput();
				}
			}
			else
			{
				InputController.instance.EnableInput();
			}


		}

	}



	/// <summary>
	/// Runs by Invoke and re-checks the stack and Play flag after the delay. It re-enables input
	/// whether or not the login screen appears.
	/// </summary>
	public void SpawnFacebookPopup()
	{
		if (StackManager.instance.PeekScreen() == gameObject && !PlayButtonPressed)
		{
			StackManager.instance.SpawnUIScreen("FacebookLogin");
		}
		InputController.instance.EnableInput();
	}

	/// <summary>
	/// Same check-then-enable pattern, for the MegaBonus screen.
	/// </summary>
	void CallMegabonbus()
	{
		if (StackManager.instance.PeekScreen() == gameObject && !PlayButtonPressed)
		{
			StackManager.instance.SpawnUIScreen("MegaBonus");
		}
		InputController.instance.EnableInput();
	}

	public void CreateStoryStep()
	{
		StackManager.instance.SpawnUIScreen("StoryStep-" + storystepcount);
	}


	/// <summary>
	/// In creator mode no enable work runs, so the Facebook and bonus events are never subscribed.
	/// </summary>
	void OnEnable()
	{
		if (!GameEditor.withCreator)
		{
			StartCoroutine(InitEnableStuff());
		}
	}

    /// <summary>
    /// Closing the first-launch IAPConfirmation panel is what starts the English-device language
    /// suggestion.
    /// </summary>
    public void OnMessageClose()
    {
		transform.Find("IAPConfirmation").gameObject.SetActive(false);
		CheckForUserLanguage();
	}
	IEnumerator InitEnableStuff()
	{
		#region Langauge Selection
		CheckForLanguage();
		#endregion
		if (!GameEditor.withCreator)
		{
			Debug.Log("AppLaunchCount " + PlayerPrefs.GetInt("appLaunchCount", 0));
			// A count of 0 means no launch has been counted yet, so this is the first run and the
			// Android IAP confirmation panel is shown.
			if (PlayerPrefs.GetInt("appLaunchCount", 0)==0)
			{
				transform.Find("IAPConfirmation").gameObject.SetActive(true);
				transform.Find("IAPConfirmation/Android").gameObject.SetActive(true);
			}
		}
			// Before loading ends, the connect button is left as it is; HandleConnectBtn sets it
			// later.
			if (isGameLoaded)
		{
			if (FacebookManager.instance != null && FacebookManager.instance.isUserLoggedIn())
			{
				btnFacebookConnect.SetActive(false);
			}
			else
			{
				btnFacebookConnect.SetActive(true);
			}
		}
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			transform.Find("MainMenu-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -630f);
		}
		// The coroutine suspends until loading ends, then schedules InitEnabledStuff 0.1 s later.
		yield return new WaitUntil(() => isGameLoaded == true);
		
		Invoke("InitEnabledStuff", 0.1f);
	}

	void InitEnabledStuff()
	{
		enableCount++;
		// A count above 1 means the menu is being shown again, so the Animator is sent straight to
		// "idle".
		if (enableCount > 1)
		{
			if (logoAnimationDone && GetComponent<Animator>() != null)
			{
				GetComponent<Animator>().SetTrigger("idle");
			}
		}

		PlayButtonPressed = false;
		// Subscribed on every enable and removed in OnDisable, so each handler is registered once
		// per showing.
		FacebookManager.OnInitCompleted += OnInitCompleted;
		FacebookManager.OnLoginCompleted += OnLoginCompleted;
		MegaBonusManager.MegabonusActivated += MegabonusActivated;
		MegaBonusManager.DailybonusActivated += dailyBonusActivated;


		Invoke("HandleConnectBtn", 0.1f);

		if (InputController.instance != null)
			InputController.instance.DisableInputForDelay(1.5f);
	}

	/// <summary>
	/// Content offsets, portrait then landscape: an online guest gets (0,-750)/(0,-630); a
	/// logged-in user gets (0,-800)/(0,-680) with the connect button hidden; offline gets
	/// (20,-750)/(50,-630) with the button shown. Online with no FacebookManager takes the
	/// logged-in layout.
	/// </summary>
	void HandleConnectBtn()
	{
		if (btnFacebookConnect != null)
		{
			if (UserProfile.instance.isInternetAvailable())
			{
				if (FacebookManager.instance != null && !FacebookManager.instance.isUserLoggedIn())
				{
					btnFacebookConnect.SetActive(true);
					transform.Find("MainMenu-Content/btn-play").gameObject.SetActive(true);
					if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
					{
						transform.Find("MainMenu-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -630f);
					}
					else
					{
						transform.Find("MainMenu-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -750f);
					}
				}
				else
				{
					btnFacebookConnect.SetActive(false);
					transform.Find("MainMenu-Content/btn-play").gameObject.SetActive(true);
					if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
					{
						transform.Find("MainMenu-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -680f);
					}
					else
					{
						transform.Find("MainMenu-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -800f);
					}
				}
			}
			else
			{
					btnFacebookConnect.SetActive(true);
					transform.Find("MainMenu-Content/btn-play").gameObject.SetActive(true);
					if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
					{
						transform.Find("MainMenu-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(50f, -630f);
					}
					else
					{
						transform.Find("MainMenu-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(20f, -750f);
					}
			}
		}
	}



	/// <summary>
	/// Statuses other than 1, 2 and 3 are ignored.
	/// </summary>
	private void TournamentController_OnTournamentScreenStatus(int status)
	{
		// The Blast league's screens, as TournamentController raises them: 1 start, 2 closed, 3 won.
		if (status == 1)
			ShowTournamentStartScreen();
		else if (status == 2)
			ShowTournamentCloseScreen();
		else if (status == 3)
			ShowTournamentCompleteScreen();
	}
	
	/// <summary>
	/// The winner rewards screen is spawned over any top screen, but only while
	/// IsLeagueRewardClaimed is still 0.
	/// </summary>
	void ShowTournamentCompleteScreen()
	{
		if (PlayerPrefs.GetInt("IsLeagueRewardClaimed", 0) == 0)
        {
			// Spawn reward screen.
			StackManager.instance.SpawnUIScreen("League_Winner_Rewards");
		}
	}

	/// <summary>
	/// Shown only over screens named MainMenu or EpisodeScreen.
	/// </summary>
	void ShowTournamentStartScreen()
    {
		if (StackManager.instance.PeekScreen().name.Equals("MainMenu") || StackManager.instance.PeekScreen().name.Equals("EpisodeScreen"))
		{
			// Spawn start screen.
			StackManager.instance.SpawnUIScreen("TournamentStartScreen");
		}
    }

	void ShowTournamentCloseScreen()
	{
		if (StackManager.instance.PeekScreen().name.Equals("MainMenu") || StackManager.instance.PeekScreen().name.Equals("EpisodeScreen"))
		{
			StackManager.instance.SpawnUIScreen("TournamentClosedScreen");
		}
	}

	/// <summary>
	/// Undoes the subscriptions made in InitEnabledStuff and turns the hide-particles object on.
	/// </summary>
	void OnDisable()
	{
		FacebookManager.OnInitCompleted -= OnInitCompleted;
		FacebookManager.OnLoginCompleted -= OnLoginCompleted;
		MegaBonusManager.MegabonusActivated -= MegabonusActivated;
		MegaBonusManager.DailybonusActivated -= dailyBonusActivated;
		transform.Find("Particles/hide-particles").gameObject.SetActive(true);
	}

	void OnDestroy()
	{
		TournamentController.OnTournamentScreenStatus -= TournamentController_OnTournamentScreenStatus;
	}
	void OnInitCompleted(bool isLoggedIn)
	{
		Invoke("HandleConnectBtn", 0f);
	}

	/// <summary>
	/// A successful login is also logged as a Social event. Either way, the button layout is redone
	/// for the new login state.
	/// </summary>
	void OnLoginCompleted(bool isSuccess)
	{

		if (isSuccess)
		{
			FlurryController.instance.LogFlurryEvent("Social", "1_Facebook_Login_From", "Main_Screen", FlurryController.AnalyticsPlatforms.Flurry);
		}
		Invoke("HandleConnectBtn", 0f);
	}
	#region For Play Region

	public void OnPlayButtonPressed(Button clickedButton)
	{
		StartCoroutine(PlayButtonPressd(clickedButton));
	}

	

	/// <summary>
	/// isPlayButtonPressed is set even when the tap is then ignored because input is blocked.
	/// </summary>
	IEnumerator PlayButtonPressd(Button clickedButton)
	{
		isPlayButtonPressed = true;
		// A tap before loading shows the loading screen and waits for loading to finish. The
		// routing below requires InputController.canInput unless the tap waited for loading.
		bool waitedForLoad = !isGameLoaded;
		if (waitedForLoad)
		{
			loadingScreen.SetActive(true);
			yield return new WaitUntil(() => isGameLoaded == true);
			if (AudioManager.isSoundEnabled)
				GameUIController.instance.transform.audioSource().PlayOneShot(playButtonTapSound);
			PlayButtonPressed = true;
		}
		else if (InputController.canInput)
		{
			if (AudioManager.isSoundEnabled)
				GameUIController.instance.transform.audioSource().PlayOneShot(playButtonTapSound);
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1);
			PlayButtonPressed = true;
		}
		if (waitedForLoad || InputController.canInput)
		{
			// Input is blocked for 7 s while the next screen spawns, and the loading screen is
			// hidden after half a second.
			InputController.instance.DisableInputForDelay(7f);

			yield return new WaitForSeconds(0.5f);
			loadingScreen.SetActive(false);

			// Entered whenever LastUnlokedLevel is 1. While Level1PlayedFirstTime is 0, this marks
			// level 1 as played, runs StackManager's StartIntroAnim coroutine and ends. Later taps
			// fall through to the routing below.
			if (PlayerPrefs.GetInt("FirstLaunchLevelPlay") == 0 && UserProfile.LastUnlokedLevel == 1|| UserProfile.LastUnlokedLevel == 1)
            {
                if (PlayerPrefs.GetInt("Level1PlayedFirstTime",0)==0)
                {
					PlayerPrefs.SetInt("Level1PlayedFirstTime",1);
					PlayerPrefs.SetInt("FirstLaunchLevelPlay" ,0);
					StackManager.instance.StartCoroutine("StartIntroAnim");
					yield break;
				}
            }
            {
				PlayerPrefs.SetInt("FirstLaunchLevelPlay", 1);
				if (GameEditor.withCreator && GameEditor.enableSortFlow)
				{
					if (UserProfile.LevelName != string.Empty)
					{
						// The level is the part of LevelName before the first underscore, so
						// "12_hard" sets level 12. An empty name is filled from CurrentLevel
						// instead.
						UserProfile.SetCurrentLevel(int.Parse(UserProfile.LevelName.Split(new char[] { '_' })[0]));
					}
                    else
                    {
						UserProfile.LevelName = UserProfile.CurrentLevel.ToString();
						UserProfile.SetCurrentLevel(UserProfile.CurrentLevel);
					}

					StackManager.instance.SpawnUIScreen("GamePlay", true, 0.7f);
					// GamePlayUI.instance is read right after the spawn, to reach the panel that
					// receives the four gameplay components.
					GameObject gp = GamePlayUI.instance.GamePlayRootPanel;
					gp.AddComponent<GameProcess>();
					gp.AddComponent<GamePlay>();
					gp.AddComponent<LevelReader>();
					gp.AddComponent<MatchIndicator>();
				}
				else
				{
					if (EpisodeScreenManager.instance != null)
					{
						// The episode map starts from episode number 0 each time it is opened from
						// here.
						if (EpisodeScreenManager.instance.EpisodeData != null) EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
					}
					StackManager.instance.SpawnUIScreen("EpisodeScreen", true, 2f);
					this.gameObject.OnWindowDepawned();
				}
			}


		}
	}

	/// <summary>
	/// Pushes the prespawned EpisodeScreen, then BoostScreen, before spending one life and spawning
	/// GamePlay with the same components, then hides the menu. SingleOrDefault yields null when no
	/// prespawned screen has the name and throws if two have it.
	/// </summary>
	void playFirstlaunch()
    {
		PrespawedScreen ss = StackManager.instance.prespawedScreens.SingleOrDefault(item => item.screenName == "EpisodeScreen");
		if (ss != null && ss.screenObject != null)
		{
			StackManager.instance.PushScreen(ss.screenObject);
		}


		PrespawedScreen boostScreenObj = StackManager.instance.prespawedScreens.SingleOrDefault(item => item.screenName == "BoostScreen");
		if (boostScreenObj != null && boostScreenObj.screenObject != null)
		{
			StackManager.instance.PushScreen(boostScreenObj.screenObject);
		}
		LifeController.instance.ReduceLife(1);
		StackManager.instance.SpawnUIScreen("GamePlay", true, 1.5f);
        GameObject gp = GamePlayUI.instance.GamePlayRootPanel;
		gp.AddComponent<GameProcess>();
		gp.AddComponent<GamePlay>();
		gp.AddComponent<LevelReader>();
		gp.AddComponent<MatchIndicator>();
		transform.gameObject.SetActive(false);
	}

	#endregion
	#region For Connect Region

	/// <summary>
	/// Acts only while input is allowed. It blocks input for 0.5 s, plays the tap animation and
	/// calls connectButtonTap 0.4 s later.
	/// </summary>
	public void OnConnectButtonPressed(Button clickedButton)
	{
		if (InputController.canInput)
		{

			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.blue_button_type_fconnect, true);
			Invoke("connectButtonTap", 0.4f);
		}
	}

    /// <summary>
    /// Offline, Facebook-Connection opens with isConnectionCalled false. An online guest gets the
    /// same screen with 1.0 instead of 0.5. A logged-in user gets nothing.
    /// </summary>
    void connectButtonTap()
    {
		if (!UserProfile.instance.isInternetAvailable())
		{
			GameObject obj = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f);
			obj.GetComponent<LoginToFacebook>().isConnectionCalled = false;
		}
		else if (!FacebookManager.instance.isUserLoggedIn())
		{
			StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 1.0f);
		}
	}

	#endregion
	public void SetCanvasOrder()
	{
		transform.Find("Particles/hide-particles").gameObject.SetActive(true);
	}

	/// <summary>
	/// Returns false while the IAPConfirmation panel is active and true otherwise.
	/// </summary>
	public bool OnBackButton()
	{
		if (transform.Find("IAPConfirmation").gameObject.activeSelf)
		{
			return false;
		}
		return true;
	}
}
