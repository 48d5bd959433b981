/*
 * Runs the level-complete popup for tournament levels. When the popup is enabled it stops the
 * gameplay music and starts UpdateLevelData, which advances tournament progress right away. It
 * also picks the mole/yeti or girl artwork from the active objectives and subscribes to
 * orientation and login events. After a 1.5 s wait the coroutine starts a score count-up, which
 * Update drives against real time until a 1.5 s deadline, then shows the exact score and an
 * interstitial ad. Each button checks InputController.canInput and delays its action by 0.5 s with
 * Invoke, and OnDisable undoes the subscriptions and resets stars, buttons and score state.
 */
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
public class LevelTournament_LevelComplete : MonoBehaviour, INavigationController {

    public Text levelTitle;
    public Animator StarAnimations;
    public Transform Levelparticle;
    public Transform star1;
    public Transform star2;
    public Transform star3;
    public Text ScoreTitleText;
    public Text ScoreText;
    public AudioClip scoreLoop;
    public AudioClip popupparticle;
    public AudioClip starSound;
    public Sprite imgLike, imgLikeDisabled;
    public Sprite imgDislike, imgDislikeDisabled;
    public Transform buttonLike, buttonDislike;
    /// <summary>
    /// Set in OnEnable when any child of the boss objective container is active, read by EnableMole
    /// to choose the top-panel artwork, and cleared in OnDisable.
    /// </summary>
    public bool IsMoleEnabled = false;
    /// <summary>
    /// Set in OnEnable when any child of the table objective container is active, and cleared in
    /// OnDisable.
    /// </summary>
    bool IsCakeEnabled = false;
    /// <summary>
    /// The value currently shown by the count-up. Each frame of the count-up starts from it, and
    /// OnDisable sets it back to 0.
    /// </summary>
    int CurrentScoreToUpdate = 0;
    bool EnableScoreAnimation = false;
    /// <summary>
    /// Holds an absolute Time.realtimeSinceStartup deadline, not a length of time. Update compares
    /// the clock against it to end the count-up.
    /// </summary>
    float ScoreAnimationDuration = 0;
    bool LevelUpdated = false;
    /// <summary>
    /// Makes like and dislike a single choice per showing: whichever button is pressed first locks
    /// out both until OnDisable clears it.
    /// </summary>
    bool isLevelStatusReceived = false;
    /// <summary>
    /// Static level data read by the star and score steps. When it is null, StarAnimation shows one
    /// star and UpdateLevelData never starts the score count-up.
    /// </summary>
    public static LevelData levData;
    void OnEnable() {

        FacebookManager.OnLoginCompleted += OnLoginCompleted;
        GamePlayUI.instance.gameplayBG.Stop();
        LifeController.instance.OnLifeRefilled(1, false);
        // StartCoroutine runs UpdateLevelData at once up to its first yield, so tournament
        // progress is already updated before the objective loops below run.
        StartCoroutine("UpdateLevelData");

        // The first active child is enough to turn on mole mode, so the loop stops there. The
        // flags are only ever set to true here, and OnDisable turns them off.
        foreach (Transform item in GamePlayUI.instance.BossObjectiveContainer) {
            if (item.gameObject.activeSelf) {
                IsMoleEnabled = true;
                break;
            }
        }
        foreach (Transform table in GamePlayUI.instance.TableObjectiveContainer) {
            if (table.gameObject.activeSelf) {
                IsCakeEnabled = true;
                break;
            }
        }

        // Must come after the loop above, because EnableMole reads IsMoleEnabled.
        EnableMole();
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelComplete;
        // SetUnlockOrientation runs one second after enable, not immediately.
        Invoke("SetUnlockOrientation", 1);
        if (PowerPanel.instance != null) {
            for (int i = 0; i < PowerPanel.instance.powersList.Count; i++) {
                // This is a substring test, so an entry named "power14" is hidden as well as
                // "power4".
                if (PowerPanel.instance.powersList[i].name.Contains("4") || PowerPanel.instance.powersList[i].name.Contains("5")) {
                    PowerPanel.instance.powersList[i].gameObject.SetActive(false);
                }
            }
        }
        GamePlayUI.instance.HasWatchedVideoInRescue = false;
    }

    void ShowInterstitialAd() {
        InputController.instance.EnableInput();
        AdMobController_Interstitial.Instance.ShowInterstitial();
    }

    /// <summary>
    /// Waits 1.06 s after being started, then turns on the star's "star-active" child.
    /// </summary>
    IEnumerator ResetStar(Transform star) {
        yield return new WaitForSeconds(1f + 0.06f);
        star.Find("star-active").gameObject.SetActive(true);
    }

    /// <summary>
    /// Star i is found as the sibling "star-" + i, so levelStars must not exceed the number of such
    /// siblings. Each star takes 0.6 s: for 3 stars the effects appear at 0.3, 0.9 and 1.5 s, the
    /// sounds play at 0.6, 1.2 and 1.8 s, and each star turns active 1.06 s after its sound.
    /// </summary>
    IEnumerator startStarAnimation(int levelStars) {
        for(int i = 1; i <= levelStars; i++) {
            yield return new WaitForSeconds(0.3f);
            star1.parent.Find("star-" + i).Find("star_levelComplete").gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            if (AudioManager.isSoundEnabled) {
                ExtentionMenthods.audioSource(transform).PlayOneShot(starSound);
            }
            StartCoroutine(ResetStar(star1.parent.Find("star-" + i)));
        }
    }

    /// <summary>
    /// Starts the star sequence with the stars from levData, or one star when levData is null, and
    /// finishes after a single frame.
    /// </summary>
    IEnumerator StarAnimation() {
        if (levData != null) {
            StartCoroutine(startStarAnimation(levData.LevelStar));
        }
        else {
            StartCoroutine(startStarAnimation(1));
        }
        yield return 0;
    }

    /// <summary>
    /// Clears the power-in-use flag and releases the orientation lock that was held while the popup
    /// opened.
    /// </summary>
    void SetUnlockOrientation() {
        GamePlayUI.instance.isPowerInUse = false;
        OrientationDetector.instance.UnlockOrientation(true);

    }
    /// <summary>
    /// LandscapeLeft puts the like/dislike group on the left at (-500, -130). Every other
    /// orientation centres it, 40 units lower when the user is logged in (-340 against -300).
    /// </summary>
    public void HandleOnOrientationChangedLevelComplete(ScreenOrientation obj) {
        if (obj == ScreenOrientation.LandscapeLeft) {
            transform.Find("LevelComplete-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 50.0f);
            buttonLike.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-500.0f, -130.0f);
        }
        else {
            transform.Find("LevelComplete-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 50.0f);
            if (FacebookManager.instance.isUserLoggedIn()) {
                buttonLike.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -340.0f);
            }
            else {
                buttonLike.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -300.0f);
            }
        }
    }
    /// <summary>
    /// Applies the same layout as the orientation handler, based on the current orientation. It
    /// then fills the title by replacing "###" with the current level and picks the "new best" or
    /// "score" label from GameProcess.isHighScore, which OnDisable clears.
    /// </summary>
    public void SetTitleText() {
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
            transform.Find("LevelComplete-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 50.0f);
        }
        levelTitle.setFormattedTextWithID("txt_levelComplete", new TextFormation("###", UserProfile.CurrentLevel.ToString()));
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
            buttonLike.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-500.0f, -130.0f);
        }
        else {
            if (FacebookManager.instance.isUserLoggedIn()) {
                buttonLike.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -340.0f);
            }
            else {
                buttonLike.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -300.0f);
            }
        }
        if (GameProcess.instance.isHighScore) {
            ScoreTitleText.setTextWithID("txt_newbest");
        }
        else {
            ScoreTitleText.setTextWithID("txt_score");
        }
    }
    /// <summary>
    /// The girl and mole panels are always set to opposite states. The character name "Yeti" shows
    /// the yeti image; "Mole" or any other name shows the mole image.
    /// </summary>
    public void EnableMole() {

        Transform topPanel = transform.Find("LevelComplete-Content/MainContent/Top-Panel");
        topPanel.Find("Girl-Content").gameObject.SetActive(!IsMoleEnabled);
        topPanel.Find("Mole-Content").gameObject.SetActive(IsMoleEnabled);
        
        if (IsMoleEnabled) {
            if (GamePlayUI.instance.CharacterName == "Mole") {
                topPanel.Find("Mole-Content").Find("img-mole").gameObject.SetActive(true);
                topPanel.Find("Mole-Content").Find("img-yeti").gameObject.SetActive(false);
            }
            else if (GamePlayUI.instance.CharacterName == "Yeti") {
                topPanel.Find("Mole-Content").Find("img-yeti").gameObject.SetActive(true);
                topPanel.Find("Mole-Content").Find("img-mole").gameObject.SetActive(false);
            }
            else {
                // This branch leaves the yeti image untouched; OnDisable is what hides it.
                topPanel.Find("Mole-Content").Find("img-mole").gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Progress moves on only when the finished level is the last unlocked one. For example,
    /// finishing level 4 when the last unlocked level is 4 and the tournament has 10 levels raises
    /// CurrentLevelProgress to 5 and stores it as the last unlocked level. Finishing level 10 of 10
    /// does not advance progress.
    /// </summary>
    public IEnumerator UpdateLevelData() {
        ScoreText.text = "0";
        int CurrentEpisodeLastLevel = 0;
        if (UserProfile.CurrentLevel <= UserProfile.TotalThemeLevles) {
            LevelUpdated = false;
            if (UserProfile.CurrentLevel == UserProfile.Theme_LastUnlokedLevel) {
                int NextLevelNo = UserProfile.CurrentLevel + 1;
                NextLevelNo = (NextLevelNo >= UserProfile.TotalThemeLevles) ? UserProfile.TotalThemeLevles : NextLevelNo;
                LevelUpdated = true;
                if (EpisodeScreenManager.instance != null && UserProfile.CurrentLevel == UserProfile.Theme_LastUnlokedLevel && UserProfile.CurrentLevel < LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels) { //Update theme'd last level
                    EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
                    LevelTournamentManager.Instance.CurrentLevelProgress = (LevelTournamentManager.Instance.CurrentLevelProgress  + 1);
                    UserProfile.SetThemeLastUnlokedLevel(LevelTournamentManager.Instance.CurrentLevelProgress);
                }
                // This block runs even when the tournament check above failed. It sets the unlock
                // flag for any level except the theme's final one.
                if (EpisodeScreenManager.instance != null && UserProfile.CurrentLevel != UserProfile.TotalThemeLevles) {  
                    EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
                }
            }
        }
        // The wait lets the popup appear before the score starts counting. The progress update
        // above has already run inside OnEnable.
        yield return new WaitForSeconds(1.5f);
        if(levData != null) {
            EnableScoreAnimation = true;
            if (AudioManager.isSoundEnabled) {
                ExtentionMenthods.audioSource(transform).loop = true;
                ExtentionMenthods.audioSource(transform).clip = scoreLoop;
                ExtentionMenthods.audioSource(transform).Play();
            }
            // The count-up stops 1.5 s of real time from here, even if the game is paused or
            // time-scaled.
            ScoreAnimationDuration = Time.realtimeSinceStartup + 1.5f;
        }
    }
    /// <summary>
    /// AllowBrag is set to 0 at the very start, so the AllowBrag check further down always passes
    /// in this call. To go on, the player's own entry must be in the friend list, internet must be
    /// available, the current level must be above the stored BragLevel, and the level must not be
    /// the game's last.
    /// </summary>
    public void BragFriend() {
        PlayerPrefs.SetInt("AllowBrag",0);
        int UserIndex = FacebookManager.instance.lstPlayingFriendsData.FindIndex(f => f.id == FacebookManager.instance.MeId);
        if (UserIndex > -1 && UserProfile.instance.isInternetAvailable() && UserProfile.CurrentLevel > PlayerPrefs.GetInt("BragLevel", 0) && UserProfile.CurrentLevel != UserProfile.TotalLevels) {
            // UserIndex points at the player's own entry, so this value is the player's last
            // unlocked level minus one.
            int FriendLastLevel = FacebookManager.instance.lstPlayingFriendsData[UserIndex].LastUnlockedLevel - 1;
            if (FacebookManager.instance.isUserLoggedIn() && UserProfile.CurrentLevel >= FriendLastLevel && PlayerPrefs.GetInt("AllowBrag", 0) == 0) {
                if (FacebookManager.instance.lstPlayingFriendsData.Count > 1) {
                    // Finds other friends who are at or past the current level. For example, at
                    // level 7, friends on 7 or 9 count and a friend on 5 does not.
                    List<PlayingFriendsData> AheadOfFriends = FacebookManager.instance.lstPlayingFriendsData.FindAll(data => data.LastUnlockedLevel >= UserProfile.CurrentLevel && data.id != FacebookManager.instance.MeId);
                    if (AheadOfFriends.Count > 0) {
                        PlayerPrefs.SetInt("NumberOfBrag", 0);
                        // The ahead-of-friends screen is shown only when some friend is on exactly
                        // the current level, and only then is that level stored as BragLevel.
                        List<PlayingFriendsData> EqualFriends = FacebookManager.instance.lstPlayingFriendsData.FindAll(data1 => data1.LastUnlockedLevel == UserProfile.CurrentLevel && data1.id != FacebookManager.instance.MeId);
                        if (EqualFriends.Count > 0) {
                            GameObject go = StackManager.instance.SpawnUIScreen("Facebook-AheadOfFriends", false);
                            go.GetComponent<FacebookAheadFriend>().SetAhedadFriendData(UserProfile.CurrentLevel, false);
                            PlayerPrefs.SetInt("BragLevel", UserProfile.CurrentLevel);
                        }
                    }
                    else {
                        // When no friend is ahead, BragLevel is recorded only the first time
                        // (NumberOfBrag still 0), and NumberOfBrag then marks that this has
                        // happened.
                        if (PlayerPrefs.GetInt("NumberOfBrag", 0) == 0) {
                            PlayerPrefs.SetInt("BragLevel", UserProfile.CurrentLevel);
                        }
                        PlayerPrefs.SetInt("NumberOfBrag", 1);
                    }
                }
                else {
                    // A friend list holding only the player resets the counter.
                    PlayerPrefs.SetInt("NumberOfBrag", 0);
                }
            }
        }
    }
    public void OnCompleteTransition() {
        if (AudioManager.isSoundEnabled) {
            ExtentionMenthods.audioSource(transform).PlayOneShot(popupparticle);
        }
        // Sets the particle effect to the origin at depth -50 before turning it on.
        Levelparticle.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0.0f, 0.0f, -50.0f);
        Levelparticle.gameObject.SetActive(true);
    }

    /// <summary>
    /// Like records 1 and dislike records -1 for the current level. Both handlers stop both
    /// animators, and only the chosen button gets its active sprite; OnDisable restores the
    /// disabled sprites and the animators.
    /// </summary>
    public void OnLikeLevelButtonPressed() {
        if (!isLevelStatusReceived) {
            isLevelStatusReceived = true;
            if (AudioManager.isSoundEnabled) {
                ExtentionMenthods.audioSource(GameUIController.instance.transform).PlayOneShot(GameUIController.instance.ButtonTapSound2);
            }
            FlurryController.instance.LogFlurryEvent("Like_This_Level", "1_Like_Level", UserProfile.CurrentLevel + "", FlurryController.AnalyticsPlatforms.Flurry);
            buttonLike.GetComponent<Image>().sprite = imgLike;
            buttonLike.GetComponent<Animator>().enabled = false;
            buttonDislike.GetComponent<Animator>().enabled = false;
            UserProfile.instance.SetLevelLikeStatus(UserProfile.CurrentLevel, 1);
        }
    }
    public void OnDislikeLevelButtonPressed() {
        if (!isLevelStatusReceived) {
            isLevelStatusReceived = true;
            if (AudioManager.isSoundEnabled) {
                ExtentionMenthods.audioSource(GameUIController.instance.transform).PlayOneShot(GameUIController.instance.ButtonTapSound2);
            }
            FlurryController.instance.LogFlurryEvent("Like_This_Level", "2_Dislike_Level", UserProfile.CurrentLevel + "", FlurryController.AnalyticsPlatforms.Flurry);
            buttonDislike.GetComponent<Image>().sprite = imgDislike;
            buttonLike.GetComponent<Animator>().enabled = false;
            buttonDislike.GetComponent<Animator>().enabled = false;
            UserProfile.instance.SetLevelLikeStatus(UserProfile.CurrentLevel, -1);
        }
    }
    /// <summary>
    /// Within tournament bounds, this sets the boost-screen flag and moves the current level to
    /// CurrentLevelProgress, which UpdateLevelData may already have raised. For example, after
    /// finishing level 4 as the last unlocked level, the next level opened is 5. Without the
    /// episode screen, it only sets LaunchBoost to 1 if it is still 0.
    /// </summary>
    public void OnNextButtonPressed(Transform clickedButton) {
        if (InputController.canInput) {
            InputController.instance.DisableInputForDelay(0.5f);
            if (EpisodeScreenManager.instance != null) {
                if (LevelTournamentManager.Instance.CurrentLevelProgress <= LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels && UserProfile.CurrentLevel < LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels) {
                    EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
                    UserProfile.SetCurrentLevel(LevelTournamentManager.Instance.CurrentLevelProgress);
                    
                }
            }
            else {
                if (PlayerPrefs.GetInt("LaunchBoost") == 0) {
                    PlayerPrefs.SetInt("LaunchBoost", 1);
                }
            }
            
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1, true);
            // The 0.5 s delay matches the input lock, so the tap animation plays before the popup
            // closes.
            Invoke("OnClose", 0.5f);
        }
    }
    public void OnrateClick(Transform clickedButton) {
        if (InputController.canInput) {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Circlebutton_orange, true);
            // Opens the review page after the same 0.5 s delay used by the other buttons.
            Invoke("Onrate", 0.5f);
        }
    }

    void Onrate() {
        UserProfile.instance.OpenApplicationReviewPage();
    }

    /// <summary>
    /// Mathf.Lerp with t = deltaTime closes that fraction of the remaining gap each frame, and the
    /// int cast drops the fraction. For example, from 0 towards 10000 with deltaTime 0.016, the
    /// shown value becomes 160. The format string groups thousands with commas, so 12345 shows as
    /// "12,345".
    /// </summary>
    void Update() {
        if (EnableScoreAnimation) {
            if ((CurrentScoreToUpdate < GameProcess.instance.TotalLevelScore)) {
                if (Time.realtimeSinceStartup < ScoreAnimationDuration) {
                    int newScoreUpdate = (int)Mathf.Lerp(CurrentScoreToUpdate, GameProcess.instance.TotalLevelScore, Time.deltaTime);
                    ScoreText.text = newScoreUpdate.ToString("##,#", CultureInfo.InvariantCulture);
                    CurrentScoreToUpdate = newScoreUpdate;
                }
                else {

                    // Once the deadline passes, the loop sound stops, the exact total replaces the
                    // partial value, and the interstitial ad is shown with input re-enabled.
                    EnableScoreAnimation = false;
                    ExtentionMenthods.audioSource(transform).loop = false;
                    ExtentionMenthods.audioSource(transform).Stop();
                    ScoreText.text = GameProcess.instance.TotalLevelScore.ToString("##,#", CultureInfo.InvariantCulture);
                    ShowInterstitialAd();
                }
            }
        }
    }

    /// <summary>
    /// Uses the same 0.5 s input lock and deferred call as the other buttons, here ending in
    /// ShareButtonClickCalled.
    /// </summary>
    public void OnShareButtonPressed(Button clickedButton) {
        if (InputController.canInput) {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.blue_button_type_1, true);
            Invoke("ShareButtonClickCalled", 0.5f);
        }
    }
    void ShareButtonClickCalled() {
    }
    private void OnLoginCompleted(bool isSuccess) {
    }
    void ShareDialogCalled() {
    }
    private void OnShareCompleted(bool isDone) {
        if (isDone) {
        }
    }
    /// <summary>
    /// Always returns true to the navigation controller.
    /// </summary>
    public bool OnBackButton() {
        return true;
    }
    public void OnCloseButtonPressed(Transform clickedButton) {
        if (InputController.canInput) {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
            Invoke("OnClose", 0.5f);
        }
    }
    /// <summary>
    /// Closes the popup by sending a back action through StackManager.
    /// </summary>
    void OnClose() {
        StackManager.instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// Resets everything OnEnable and the coroutines changed: artwork, stars, like buttons, score
    /// count-up, event subscriptions and the high-score and score totals in GameProcess. This way,
    /// the next enable starts from the same state.
    /// </summary>
    void OnDisable() {

        Transform topPanel = transform.Find("LevelComplete-Content/MainContent/Top-Panel");
        topPanel.Find("Girl-Content").gameObject.SetActive(false);
        topPanel.Find("Mole-Content").gameObject.SetActive(false);
        topPanel.Find("Mole-Content").Find("img-mole").gameObject.SetActive(false);
        topPanel.Find("Mole-Content").Find("img-yeti").gameObject.SetActive(false);
        StopCoroutine("StarAnimation");
        IsMoleEnabled = false;
        IsCakeEnabled = false;
        FacebookManager.OnLoginCompleted -= OnLoginCompleted;
        CurrentScoreToUpdate = 0;
        EnableScoreAnimation = false;
        GamePlayUI.instance.ShowSettingPanel();
        Levelparticle.gameObject.SetActive(false);
        isLevelStatusReceived = false;
        buttonLike.GetComponent<Image>().sprite = imgLikeDisabled;
        buttonDislike.GetComponent<Image>().sprite = imgDislikeDisabled;
        buttonLike.GetComponent<Animator>().enabled = true;
        buttonDislike.GetComponent<Animator>().enabled = true;
        star1.Find("star_levelComplete").gameObject.SetActive(false);
        star2.Find("star_levelComplete").gameObject.SetActive(false);
        star3.Find("star_levelComplete").gameObject.SetActive(false);
        star1.Find("star-active").gameObject.SetActive(false);
        star2.Find("star-active").gameObject.SetActive(false);
        star3.Find("star-active").gameObject.SetActive(false);
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelComplete;
        // These GameProcess values are shared; SetTitleText and Update read them, so they are
        // cleared here after the popup closes.
        GameProcess.instance.isHighScore = false;
        GameProcess.instance.TotalLevelScore = 0;
    }
}
