/*
 * Runs the level-failed popup for a tournament level. When it is enabled, it pauses gameplay and
 * copies the gameplay objectives into its own list. It also adds a retry and the remaining
 * objective counts to the current level's saved data, optionally syncs that data, and subscribes
 * to orientation and login events. OnDisable reverses the layout changes, destroys the cloned
 * objectives and unsubscribes. The close and replay buttons lock input briefly, play a tap effect,
 * and after a delay stop the popup's audio and pop it off the screen stack. ShowLevelObjective
 * sets IsMoleEnabled, and EnableMole reads it later to choose the header art.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using System;
using System.Linq;

/// <summary>
/// Screen component that takes part in the screen stack through INavigationController; its
/// OnBackButton returns true unconditionally.
/// </summary>
public class LevelTournament_10_LevelFail : MonoBehaviour,INavigationController
{
	#region New level synopsis panel
	/// <summary>
	/// Clones of this template are parented to its parent, one per active gameplay objective.
	/// OnDisable destroys every active child of that parent, so the template survives only while it
	/// stays inactive.
	/// </summary>
	public Transform ObjectiveTemplate;
    /// <summary>
    /// Set to true by ShowLevelObjective when any boss objective is active, read by EnableMole to
    /// choose the mole header, and reset to false in OnDisable.
    /// </summary>
    public bool IsMoleEnabled;
    #endregion
	
	public bool OnBackButton () 
	{
		return true;
	}

	/// <summary>
	/// Ignored while input is locked. The 0.5 second lock matches the delay before OnClose runs, so
	/// a second tap cannot queue another close.
	/// </summary>
	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton,GameUIController.ButtonTypes.close_button,true);
			Invoke("OnClose",0.5f);
		}
	}

	public void OnReplayButtonPressed(Transform clickedButton)
	{
		// Like close, replay is ignored while input is locked.
		if (!InputController.canInput)
			return;
		InputController.instance.DisableInputForDelay(0.5f);
		// With an episode manager present, the boost screen is flagged to be called. On the intro
		// level (Constants.introLevelNo parsed as an int), an episode number of 0 is moved to 1.
		if(EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
            if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber == 0 && UserProfile.CurrentLevel == Constants.introLevelNo.TryParseInt())
                EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 1;
        }
        GameUIController.instance.OnButtonTap(clickedButton,GameUIController.ButtonTypes.Green_button_type_1,true);
        // OnClose runs after 0.4 seconds, inside the 0.5 second input lock, so input is still
        // disabled when the popup is popped.
        Invoke("OnClose",0.4f);
	}

	/// <summary>
	/// Waits 0.4 seconds, spawns the GamePlay screen, and then attaches the gameplay components to
	/// the root panel GamePlayUI exposes. Only after that does it despawn this window and schedule
	/// the objective display one second later.
	/// </summary>
	IEnumerator StartGame(int level)
	{
		yield return new WaitForSeconds(0.4f);
		StackManager.instance.SpawnUIScreen("GamePlay", true, 0.7f);
		
		GameObject GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
        GamePlayScreen.AddComponent<GameProcess>();
		GamePlayScreen.AddComponent<GamePlay>();
		GamePlayScreen.AddComponent<LevelReader>();
		GamePlayScreen.AddComponent<MatchIndicator>();
		gameObject.OnWindowDepawned();
		GamePlayUI.instance.Invoke("ShowGameObjective",1.0f);
	
	}

	/// <summary>
	/// Stops the popup music that OnEnable may have started, then asks the stack to go back as if
	/// the back button were pressed.
	/// </summary>
	void OnClose()
	{
		transform.audioSource().Stop();
		StackManager.instance.OnBackButtonPressed(true);
	}
	
	/// <summary>
	/// Runs only on level 1, outside a special episode (or with no episode manager), and only while
	/// this popup is on top of the stack. If the screen below is MainMenu and a prespawned
	/// BoostScreen exists, the stack is rebuilt as MainMenu, BoostScreen, previous screen, popup.
	/// Only in that case are the two popped screens pushed back on that branch.
	/// </summary>
	void Start()
	{
		if(UserProfile.CurrentLevel == 1 && (EpisodeScreenManager.instance == null || !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
		   && StackManager.instance.PeekScreen().name == this.gameObject.name)
		{
			 
		    // The first pop removes this popup itself, since the peek just matched its name; the
		    // second returns the screen beneath it.
		    StackManager.instance.PopScreeen();
			var previousScreen = StackManager.instance.PopScreeen();
			if(StackManager.instance.PeekScreen().name == "MainMenu"){
			    var boostScreen = StackManager.instance.prespawedScreens.SingleOrDefault( item=>{
			                return item.screenObject.name == "BoostScreen";
			            });
			    if (boostScreen != null)
			    {
			        StackManager.instance.PushScreen(boostScreen.screenObject);
				    StackManager.instance.PushScreen(previousScreen);
				    StackManager.instance.PushScreen(gameObject);
			    }
			}else{
				StackManager.instance.PushScreen(previousScreen);
				StackManager.instance.PushScreen(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Order matters here: the objectives are built before EnableMole, because ShowLevelObjective
	/// decides IsMoleEnabled.
	/// </summary>
	private void OnEnable()
	{
        if (MoleAudio.instance != null)
        {
            MoleAudio.instance.destroymoleobjectThrowAnim();
        }
        GamePlayUI.instance.isGamePaused = true;
        GamePlayUI.instance.HasWatchedVideoInRescue = false;
        GamePlayUI.instance.gameplayBG.Stop();  //Turning off game play BG.
		             
        ShowLevelObjective();
		
		if(AudioManager.isMusicEnabled == true)
			transform.audioSource().Play();
		
		/* Adding extra code for updating reatry count */
		LevelData currentLevelData = null;
        // Special episodes keep level data in ThemelevelDetails, others in LevelDetails. Find
        // returns null when no entry matches the current level, and then all the stat updates
        // below are skipped.
        if (EpisodeScreenManager.instance!=null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {
            currentLevelData = UserProfile.ThemelevelDetails.Find(o => o.LevelNo == UserProfile.CurrentLevel);
        }
        else
        {
            currentLevelData = UserProfile.LevelDetails.Find(o => o.LevelNo == UserProfile.CurrentLevel);
        }
        if(currentLevelData != null) {                   

            // The retry counter grows only while the level has never scored. For example,
            // LevelRetry 2 with LevelScore 0 becomes 3, but with LevelScore 150 it stays 2. The
            // coin snapshot, analytics and objective record below use the same condition.
            int currentRetryCount = currentLevelData.LevelScore <= 0 ? currentLevelData.LevelRetry + 1 : currentLevelData.LevelRetry;
            currentLevelData.LevelRetry = currentRetryCount;
            
            currentLevelData.LevelType = GamePlayUI.instance.levelType;
            if (currentLevelData.LevelScore <= 0){
                currentLevelData.CoinBalance = UserProfile.CurrencyBalance;
            }           

            if (currentLevelData.LevelScore <= 0){
                // The retry event is logged only for episode 1 levels in a regular episode with an
                // episode manager present.
                if(UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel,string.Empty) == 1 && EpisodeScreenManager.instance!=null && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
                FlurryController.instance.LogFlurryEvent("Episode_1_Level_Retry_Total","Level_No",UserProfile.CurrentLevel.ToString(),FlurryController.AnalyticsPlatforms.Flurry);
            } 

            if(currentLevelData.LevelScore <= 0){
                // This is to add remaining objectives of levels.
                string objectivesCount = string.Empty;
                // Builds an underscore-separated list of the active objective counts, first from
                // ObjectiveRoot (skipping ObjFlower), then from TableObjectiveContainer (skipping
                // img-gameobjective-33). Counts 5, 0 and 12 give "5_0_12_", and the trailing
                // underscore is trimmed below.
                foreach (Transform obj in GamePlayUI.instance.ObjectiveRoot)
                {
                    if (obj.gameObject.activeSelf && obj.name !="ObjFlower")
                    {
                        string count = obj.Find("txt-Count").GetComponent<Text>().text;
                        objectivesCount += count; 
                        objectivesCount += "_";
                    }                   
                }

                foreach (Transform obj in GamePlayUI.instance.TableObjectiveContainer)
                {
                    if (obj.gameObject.activeSelf && obj.name != "img-gameobjective-33")
                    {
                        string count = obj.Find("txt-Count").GetComponent<Text>().text;
                        objectivesCount += count;
                        objectivesCount += "_";
                    }
                }

                if (objectivesCount.Length > 0)
                {
                    objectivesCount = objectivesCount.Substring(0, objectivesCount.Length - 1);
                    // A stored value of "0" means nothing is recorded yet, so the first entry
                    // replaces it and later entries are appended after ";". Level types that do
                    // not contain "Regular" are prefixed with the type and "-". For example, "0"
                    // with type T and counts "5_12" gives "T-5_12", and a later Regular fail with
                    // count "3" gives "T-5_12;3".
                    if (currentLevelData.RemainingObjectives == "0")
                    {
                        if (!GamePlayUI.instance.levelType.Contains("Regular"))
                        {
                            currentLevelData.RemainingObjectives = GamePlayUI.instance.levelType + "-" + objectivesCount;
                        }
                        else
                        {
                            currentLevelData.RemainingObjectives = objectivesCount;
                        }
                    }
                    else
                    {
                        if (!GamePlayUI.instance.levelType.Contains("Regular"))
                        {
                            currentLevelData.RemainingObjectives += ";" + GamePlayUI.instance.levelType + "-" + objectivesCount;
                        }
                        else
                        {
                            currentLevelData.RemainingObjectives = currentLevelData.RemainingObjectives + ";" + objectivesCount;
                        }
                    }
                }
            }
        }
		/* Adding extra code for updating reatry count */
			
		// Updating the retry count to AWS
		if(Constants.AWSSync && UserProfile.instance.isInternetAvailable()
		   &&  EpisodeScreenManager.instance!=null && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
		{
            // Updating Current retry count.
            DataBaseManager.instance.UpdateUserLevelData(currentLevelData);
			
			// If the user has purchased anything than we will update the coin balance.	
			if(UserProfile.GetTotalInAppCount() > 0)
				DataBaseManager.instance.UpdateUserProfileData(false, null, false);
		}

        // Must follow ShowLevelObjective so that IsMoleEnabled reflects the boss objectives.
        EnableMole();


        // Invoke calls the method by its name string, so renaming SetTitleText stops the title
        // from being set without any compile error.
        Invoke("SetTitleText", 0.1f);


        // These subscriptions are removed in OnDisable, so enabling the popup repeatedly does not
        // stack duplicate handlers.
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelFail;
        FacebookManager.OnLoginCompleted += OnLoginCompleted;

        if (PowerPanel.instance != null)
        {
            // Hides every power whose name contains "4" or "5". This is a substring match, so any
            // name with either digit anywhere is hidden.
            for (int i = 0; i < PowerPanel.instance.powersList.Count; i++)
            {
                if (PowerPanel.instance.powersList[i].name.Contains("4") || PowerPanel.instance.powersList[i].name.Contains("5"))
                {
                    PowerPanel.instance.powersList[i].gameObject.SetActive(false);
                }
            }
        }

        // In a Level_5 tournament, the current level is recorded as the episode manager's
        // ResetEventProgress.
        if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
        {
            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.ResetEventProgress = UserProfile.CurrentLevel;
            }

        }
    }

    /// <summary>
    /// Fills the header text from the "txt_levelFailed" text ID, passing a TextFormation that pairs
    /// "###" with the current level number.
    /// </summary>
    void SetTitleText()
    {
        transform.Find("LevelFailed-Content/MainContent/Top-Panel/Image-Header")
            .Find("Text").GetComponent<Text>().setFormattedTextWithID("txt_levelFailed",
             new TextFormation("###", UserProfile.CurrentLevel.ToString()));
    }
	
	#region New level synopsis panel
	/// <summary>
	/// LandscapeLeft puts the content at y 70 whether or not the user is logged in; every other
	/// orientation uses y 80.
	/// </summary>
	public void HandleOnOrientationChangedLevelFail(ScreenOrientation obj){

		if(obj == ScreenOrientation.LandscapeLeft)
		{
			if(FacebookManager.instance.isUserLoggedIn())
			{
                transform.Find("LevelFailed-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 70f);
			}
			else
			{
                transform.Find("LevelFailed-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 70f);
            }
		}
		else
		{
            transform.Find("LevelFailed-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 80f);
        }
	}

    /// <summary>
    /// Shows either the girl or the mole content, never both. The activeInHierarchy check also
    /// depends on the parents being active. When the mole shows, the objective list is hidden and
    /// the mole content moves to y -180 with its x kept; OnDisable restores -98 and shows the list
    /// again.
    /// </summary>
    public void EnableMole()
    {
        Transform topPanel = transform.Find("LevelFailed-Content/MainContent/Top-Panel");
        topPanel.Find("Girl-Content").gameObject.SetActive(!IsMoleEnabled);

        topPanel.Find("Mole-Content").gameObject.SetActive(IsMoleEnabled);

        if (transform.Find("LevelFailed-Content/MainContent/Top-Panel/Mole-Content").gameObject.activeInHierarchy)
        {
            transform.Find("LevelFailed-Content/MainContent/Objectives-Content").gameObject.SetActive(false);
            transform.Find("LevelFailed-Content/MainContent/Top-Panel/Mole-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(topPanel.Find("Mole-Content").GetComponent<RectTransform>().anchoredPosition.x, -180f);
            // The character name picks the image. An unrecognised name shows the mole image
            // without touching the yeti image.
            if (GamePlayUI.instance.CharacterName == "Mole")
            {
                transform.Find("LevelFailed-Content/MainContent/Top-Panel/Mole-Content/img-mole").gameObject.SetActive(true);
                transform.Find("LevelFailed-Content/MainContent/Top-Panel/Mole-Content/img-yeti").gameObject.SetActive(false);
            }
            else if (GamePlayUI.instance.CharacterName == "Yeti")
            {
                transform.Find("LevelFailed-Content/MainContent/Top-Panel/Mole-Content/img-yeti").gameObject.SetActive(true);
                transform.Find("LevelFailed-Content/MainContent/Top-Panel/Mole-Content/img-mole").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("LevelFailed-Content/MainContent/Top-Panel/Mole-Content/img-mole").gameObject.SetActive(true);
            }
        }
    }

    #endregion

    /// <summary>
    /// Only successful logins are logged.
    /// </summary>
    private void OnLoginCompleted(bool isSuccess)
	{
		// Flurry event to track convertion rate from level fail
		if(isSuccess)
			   FlurryController.instance.LogFlurryEvent("Social","1_Facebook_Login_From","Level_Fail",FlurryController.AnalyticsPlatforms.Flurry);
	}

    /// <summary>
    /// Resets the layout that EnableMole changed, but the mole position and images are restored
    /// only if Mole-Content is still active in the hierarchy. The game is left paused.
    /// </summary>
    void OnDisable()
    {
       		            
        // This is to reset all the objectives (new level synopsis panel)
        Transform topPanel = transform.Find("LevelFailed-Content/MainContent/Top-Panel");
        transform.Find("LevelFailed-Content/MainContent/Objectives-Content").gameObject.SetActive(true);
        if (topPanel.Find("Mole-Content").gameObject.activeInHierarchy)
        {
            topPanel.Find("Mole-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(topPanel.Find("Mole-Content").GetComponent<RectTransform>().anchoredPosition.x, -98f);
            topPanel.Find("Mole-Content/img-mole").gameObject.SetActive(false);
            topPanel.Find("Mole-Content/img-yeti").gameObject.SetActive(false);
        }

        IsMoleEnabled = false;
        GamePlayUI.instance.isGamePaused = true;

        // Destroying the objectives.
        foreach (Transform objective in ObjectiveTemplate.parent)
        {
            if (objective.gameObject.activeSelf)
                Destroy(objective.gameObject);
        }

        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelFail;
        FacebookManager.OnLoginCompleted -= OnLoginCompleted;

        //This is for level diffculty
        if (UserProfile.CurrentLevel == 1 && EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.EpisodeData._isFromlevelFailed = true;
            if (EpisodeScreenManager.instance.episodeZoom.transform.childCount > 0)
                EpisodeScreenManager.instance.episodeZoom.transform.GetChild(0).localScale = Vector3.one;
            if (EpisodeScreenManager.instance.episodeZoom.transform.childCount > 0 && EpisodeScreenManager.instance.episodeZoom.transform.GetChild(0).Find("ParticleContainer") != null)
                EpisodeScreenManager.instance.episodeZoom.transform.GetChild(0).Find("ParticleContainer").gameObject.SetActive(true);
            EpisodeScreenManager.instance.transform.localScale = Vector3.one;

        }
    }

	#region New level synopsis panel

	/// <summary>
	/// Clones the template once per active objective. Child 0 gets the sprite, child 1 the count
	/// text, and child 2 the "cheak-mark" sprite when the count is zero or less. int.Parse throws
	/// if a count text is not an integer.
	/// </summary>
	private void ShowLevelObjective()
    {		
        // Level objectives
		foreach (Transform obj in GamePlayUI.instance.ObjectiveRoot)
		{
			if(obj.gameObject.activeSelf)
			{
				Transform _objective = Instantiate(ObjectiveTemplate) as Transform;
				_objective.SetParent(ObjectiveTemplate.parent);
				_objective.localScale = Vector3.one;
				_objective.localPosition = Vector3.one;
				_objective.GetChild(0).GetComponent<Image>().sprite = obj.Find("img-objective").GetComponent<Image>().sprite;
                // The objRobot sprite is drawn at native size.
                if (_objective.GetChild(0).GetComponent<Image>().sprite.name == "objRobot")
                {
                    _objective.GetChild(0).GetComponent<Image>().SetNativeSize();
                }
				_objective.GetChild(1).GetComponent<Text>().text = obj.Find("txt-Count").GetComponent<Text>().text;
				if (int.Parse(_objective.GetChild(1).GetComponent<Text>().text) <= 0)
				{
					_objective.GetChild(2).GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("CommonIcons", "cheak-mark");
				}
				_objective.gameObject.SetActive(true);
			}
		}	
        // Table objectives
		foreach (Transform obj in GamePlayUI.instance.TableObjectiveContainer)
		{
			if(obj.gameObject.activeSelf)
			{
				Transform _objective = Instantiate(ObjectiveTemplate) as Transform;
				_objective.SetParent(ObjectiveTemplate.parent);
				_objective.localScale = Vector3.one;
				_objective.localPosition = Vector3.one;
				_objective.GetChild(0).GetComponent<Image>().sprite = obj.Find("img-objective").GetComponent<Image>().sprite;
				_objective.GetChild(1).GetComponent<Text>().text = obj.Find("txt-Count").GetComponent<Text>().text;
				if (int.Parse(_objective.GetChild(1).GetComponent<Text>().text) <= 0)
				{
					_objective.GetChild(2).GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("CommonIcons", "cheak-mark");
				}
                // These sprites are drawn at native size and then scaled down, to 0.8 for the
                // first three and 0.7 for special-object.
                if (_objective.GetChild(0).GetComponent<Image>().sprite.name == "objYogurt" ||
				    _objective.GetChild(0).GetComponent<Image>().sprite.name == "objParachute" ||
				    _objective.GetChild(0).GetComponent<Image>().sprite.name == "objRinggg")
                {
                    _objective.GetChild(0).GetComponent<Image>().SetNativeSize();
                    _objective.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(.8f, .8f, 1);
                }
                else if (_objective.GetChild(0).GetComponent<Image>().sprite.name == "special-object")
                {
                    _objective.GetChild(0).GetComponent<Image>().SetNativeSize();
                    _objective.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(.7f, .7f, 1);
                }
				_objective.gameObject.SetActive(true);
			}
		}	
        // Dustbin objectives 
        foreach (Transform obj in GamePlayUI.instance.dustbinContainer)
        {
            if (obj.gameObject.activeSelf)
            {
                // The same check is made for every active dustbin child: each is cloned only while
                // the second child of the container's first child is active in the hierarchy.
                if (GamePlayUI.instance.dustbinContainer.GetChild(0).GetChild(1).gameObject.activeInHierarchy)
                {
                    Transform _objective = Instantiate(ObjectiveTemplate) as Transform;
                    _objective.SetParent(ObjectiveTemplate.parent);
                    _objective.localScale = Vector3.one;
                    _objective.localPosition = Vector3.one;
                    _objective.GetChild(0).GetComponent<Image>().sprite = obj.Find("img-objective").GetComponent<Image>().sprite;
                    _objective.GetChild(1).GetComponent<Text>().text = obj.Find("txt-Count").GetComponent<Text>().text;
                    if (int.Parse(_objective.GetChild(1).GetComponent<Text>().text) <= 0)
                    {
                        _objective.GetChild(2).GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("CommonIcons", "cheak-mark");
                    }
                    _objective.gameObject.SetActive(true);
                }
            }
        }
        // Boss level objectives
        foreach (Transform obj in GamePlayUI.instance.BossObjectiveContainer)
        {
            if (obj.gameObject.activeSelf)
            {
                IsMoleEnabled = true;
                break;
            }
        }		
	}
	
	#endregion
}
