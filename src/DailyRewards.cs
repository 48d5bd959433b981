/*
 * Runs the daily reward window, where the player opens one of several boxes to win a random
 * reward. On enable, level progress unlocks reward kinds through PlayerPrefs flags, and a box tap
 * builds a weighted pool from those flags. BoxAnimation shuffles the pool and grants the reward at
 * index 0, or a fixed currency grant when arriving from level complete. It then calls
 * EnableShareButton, which shows the Facebook and Twitter share buttons. The share fields track
 * each share so that a second completed share closes the window, and so that OnDisable can log
 * shares that were started but not finished.
 */
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewards : MonoBehaviour
{

    /// <summary>
    /// Set once one share has completed, either in this window or from an earlier Twitter share
    /// stored in PlayerPrefs, so that the next completed share closes the window.
    /// </summary>
    bool isOtherShare;

    public Transform BoxContainer;
    public AudioClip bagTouch;                              // bag touch Audio clip
    public AudioClip bagOpen;                               // bag open audio clip
    public AudioClip bagZoom;                               // bag zoom in audio clip
    public AudioClip rewardSound;                           // reward audio clip

    /// <summary>
    /// Weighted reward pool, where each value repeats as many times as its weight; after
    /// BoxAnimation shuffles it, element 0 is the reward and picks the banner for the Facebook
    /// share.
    /// </summary>
    List<int> lstShuffle;
    Transform ButtonContainer;
    bool isLoginCalled;
    /// <summary>
    /// Share progress: 0 means untouched, 1 means the dialog was opened, and 2 means the share
    /// completed; OnDisable logs any share left at 1.
    /// </summary>
    int facebooksharestatus;
    int twittersharestatus;
    bool isFacebookShareSuccessfully;
    bool isTwitterShareSuccessfully;
    /// <summary>
    /// Panel that shows the won reward icon; EnableShareButton moves it to this window's root.
    /// </summary>
    RectTransform powerbg;
    bool isShareClicked;

    #region private methods

    private void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so login results only arrive while the window
        // is active.
        FacebookManager.OnLoginCompleted += OnLoginCompleted;
        facebooksharestatus = 0;
        twittersharestatus = 0;

        // Each flag is set when the player is on the given level or has unlocked past it, and it
        // is never cleared here; for example, LastUnlokedLevel 12 sets Power_1 (12 >= 11) and
        // Power_7 (12 > 7), but not Power_8, which needs more than 12.
        if (UserProfile.CurrentLevel == 16 || UserProfile.LastUnlokedLevel >= 17)
            PlayerPrefs.SetInt("Power_2_Status", 1);
        if (UserProfile.CurrentLevel == 1800 || UserProfile.LastUnlokedLevel >= 1801)
            PlayerPrefs.SetInt("Power_3_Status", 1);
        if (UserProfile.CurrentLevel == 10 || UserProfile.LastUnlokedLevel >= 11)
            PlayerPrefs.SetInt("Power_1_Status", 1);
        if (UserProfile.CurrentLevel == 22 || UserProfile.LastUnlokedLevel >= 23)
            PlayerPrefs.SetInt("Power_4_Status", 1);
        if (UserProfile.CurrentLevel == 1000 || UserProfile.LastUnlokedLevel >= 1001)
            PlayerPrefs.SetInt("Power_5_Status", 1);
        if (UserProfile.CurrentLevel == 27 || UserProfile.LastUnlokedLevel >= 28)
            PlayerPrefs.SetInt("Power_6_Status", 1);
        if (UserProfile.LastUnlokedLevel > 7)
            PlayerPrefs.SetInt("Power_7_Status", 1);
        if (UserProfile.LastUnlokedLevel > 12)
            PlayerPrefs.SetInt("Power_8_Status", 1);
        if (UserProfile.LastUnlokedLevel > 14)
            PlayerPrefs.SetInt("Power_9_Status", 1);
        if (UserProfile.LastUnlokedLevel > 24)
            PlayerPrefs.SetInt("Power_10_Status", 1);
    }

    private void OnDisable()
    {
        FacebookManager.OnLoginCompleted -= OnLoginCompleted;

        // A status still at 1 means the dialog opened but no completion callback moved it to 2, so
        // the share is logged as not completed.
        if (twittersharestatus == 1)
        {
            // 1 -> Twitter Share Not Completed 
            DataBaseManager.instance.InsertSharingData("DailyReward", "Twitter", false, false);
        }

        if (facebooksharestatus == 1)
        {
            // 1 -> Facebook Share Not Completed 
            DataBaseManager.instance.InsertSharingData("DailyReward", "Facebook", false, false);
        }
    }

    public void OnClosePressed(Transform clickedButton)
    {

        // The half-second input lock matches the Invoke delay below, so the tap animation finishes
        // before the window is popped.
        InputController.instance.DisableInputForDelay(.5f);
        GameUIController.instance.OnButtonTap(clickedButton, LannoLin.Controllers.GameUIController.ButtonTypes.close_button);
        Invoke("OnClose", 0.5f);
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    void Start()
    {
        MegaBonusManager.instance.ShowDailyBonus = false;
        // The first-launch stamp is stored as a string; a missing or unparseable value leaves 0,
        // which skips the day bucketing.
        int currentTimeStamp = (int)MegaBonusManager.instance.GetCurrentTimeStamp();

        int launchTimeStamp = 0;
        int.TryParse(PlayerPrefs.GetString("FirstLaunchTimeStamp", string.Empty), out launchTimeStamp);

        if (launchTimeStamp > 0)
        {

            // Elapsed seconds are rounded up to whole days; for example, 90000 s / 86400 = 1.04,
            // which gives day 2, and any partial day counts as a full one.
            int day = Mathf.CeilToInt(float.Parse((currentTimeStamp - launchTimeStamp).ToString()) / 86400.0f);


            if (day != 0)
            {
                string analyticString = DayCalculation(day);
            }

        }

    }

    /// <summary>
    /// Buckets the day count into an analytics label: days 1 to 10 each get their own label, 11 to
    /// 30 are grouped in fives, and over 30 is one group; 0 or a negative value returns an empty
    /// string.
    /// </summary>
    string DayCalculation(int days)
    {
        string analyticString = string.Empty;

        if (days > 30)
        {
            analyticString = "User_Come_More_Than_30_Day_For_Daily_Reward";
        }
        else if (days <= 30 && days >= 26)
        {
            analyticString = "User_Come_From_26_To_30_Day_For_Daily_Reward";
        }
        else if (days <= 25 && days >= 21)
        {
            analyticString = "User_Come_From_21_To_25_Day_For_Daily_Reward";
        }
        else if (days <= 20 && days >= 16)
        {
            analyticString = "User_Come_From_16_To_20_Day_For_Daily_Reward";
        }
        else if (days <= 15 && days >= 11)
        {
            analyticString = "User_Come_From_11_To_15_Day_For_Daily_Reward";
        }
        else
        {
            switch (days)
            {
                case 1:
                    analyticString = "User_Come_1st_Day_For_Daily_Reward";
                    break;
                case 2:
                    analyticString = "User_Come_2nd_Day_For_Daily_Reward";
                    break;
                case 3:
                    analyticString = "User_Come_3rd_Day_For_Daily_Reward";
                    break;
                case 4:
                    analyticString = "User_Come_4th_Day_For_Daily_Reward";
                    break;
                case 5:
                    analyticString = "User_Come_5th_Day_For_Daily_Reward";
                    break;
                case 6:
                    analyticString = "User_Come_6th_Day_For_Daily_Reward";
                    break;
                case 7:
                    analyticString = "User_Come_7th_Day_For_Daily_Reward";
                    break;
                case 8:
                    analyticString = "User_Come_8th_Day_For_Daily_Reward";
                    break;
                case 9:
                    analyticString = "User_Come_9th_Day_For_Daily_Reward";
                    break;
                case 10:
                    analyticString = "User_Come_10th_Day_For_Daily_Reward";
                    break;
            }

        }

        return analyticString;
    }

    public void OnBoxpressed(Transform ClickedButton)
    {
        // The close button stays hidden until EnableShareButton runs, so the window can't close
        // mid-animation.
        transform.Find("MainContent/Top-Panel/btn-close").gameObject.SetActive(false);

        // The pool is rebuilt on each tap from the unlock flags, always starting with ten entries
        // of 1, the timed life reward; for example, with only Power_1 and Power_2 unlocked it
        // holds 10 + 11 + 9 + 5 = 35 entries, so a life has a 10/35 chance.
        lstShuffle = new List<int>();

        for (int i = 0; i < 10; i++)
        {
            lstShuffle.Add(1);
        }

        if (PlayerPrefs.GetInt("Power_1_Status", 0) == 1)
        {
            for (int i = 0; i < 11; i++)
            {
                lstShuffle.Add(9);
            }
        }

        if (PlayerPrefs.GetInt("Power_2_Status", 0) == 1)
        {
            for (int i = 0; i < 9; i++)
            {
                lstShuffle.Add(10);
            }
            for (int i = 0; i < 5; i++)
            {
                lstShuffle.Add(4);
            }
        }

        if (PlayerPrefs.GetInt("Power_4_Status", 0) == 1)
        {
            for (int i = 0; i < 5; i++)
            {
                lstShuffle.Add(12);
            }
        }

        if (PlayerPrefs.GetInt("Power_6_Status", 0) == 1)
        {
            for (int i = 0; i < 8; i++)
            {
                lstShuffle.Add(11);
            }
        }

        if (PlayerPrefs.GetInt("Power_7_Status", 0) == 1)
        {
            for (int i = 0; i < 13; i++)
            {
                lstShuffle.Add(5);
            }
            for (int i = 0; i < 7; i++)
            {
                lstShuffle.Add(3);
            }
        }

        if (PlayerPrefs.GetInt("Power_8_Status", 0) == 1)
        {
            for (int i = 0; i < 10; i++)
            {
                lstShuffle.Add(6);
            }
        }

        if (PlayerPrefs.GetInt("Power_9_Status", 0) == 1)
        {
            for (int i = 0; i < 8; i++)
            {
                lstShuffle.Add(7);
            }
            for (int i = 0; i < 9; i++)
            {
                lstShuffle.Add(2);
            }
        }

        if (PlayerPrefs.GetInt("Power_10_Status", 0) == 1)
        {
            for (int i = 0; i < 5; i++)
            {
                lstShuffle.Add(8);
            }
        }

        if (ClickedButton != null)
        {
            // Input stays off through the whole open animation and is turned back on in
            // EnableShareButton.
            InputController.instance.DisableInput();

            // The box number comes from the parent's name after the first '-', so a parent name
            // without '-' would throw here; the animation only runs when the parsed value is not
            // -1.
            int index = ((ClickedButton.parent.name.Split('-')[1]).TryParseInt(-1));
            if (index != -1)
            {
                Transform Box = BoxContainer.Find("BoxContainer").Find("Box-" + index);

                Box.GetChild(0).gameObject.SetActive(false);
                transform.Find("blackBG").gameObject.SetActive(true);
                RectTransform animationObject = BoxContainer.Find("AnimationObjects").GetComponent<RectTransform>();

                // Parenting to the box makes the copied anchoredPosition of its "box" child apply
                // in the same space; moving back to BoxContainer with SetParent's default keeps
                // the world position, so the animated box starts exactly over the tapped one.
                animationObject.SetParent(Box.transform);
                animationObject.anchoredPosition = animationObject.parent.Find("box").GetComponent<RectTransform>().anchoredPosition;

                animationObject.SetParent(BoxContainer.transform);
                animationObject.gameObject.SetActive(true);

                // Overriding sorting onto the "particle" layer draws the zooming box above the
                // black background and the other boxes.
                animationObject.GetComponent<Canvas>().overrideSorting = true;
                animationObject.GetComponent<Canvas>().sortingLayerName = "particle";
                Invoke("PlayBoxZoomSound", 0.3f);
                // The move and the scale run together after the same 0.2 s delay: the box grows
                // from half size while easing to position 0,0, and when the move ends iTween calls
                // BoxAnimation with the box index.
                iTween.MoveTo(animationObject.gameObject, iTween.Hash("delay", 0.2f, "x", 0, "y", 0, "time", 0.6f, "easeType", iTween.EaseType.easeInOutBack, "oncomplete", "BoxAnimation", "oncompletetarget", gameObject, "oncompleteparams", index));
                iTween.ScaleFrom(animationObject.gameObject, iTween.Hash("delay", 0.2f, "x", .5f, "y", .5f, "time", 0.6f, "easeType", iTween.EaseType.easeInOutBack));
            }
        }
    }

    void PlayBoxZoomSound()
    {
        if (AudioManager.isSoundEnabled)
        {
            transform.audioSource().PlayOneShot(bagZoom);
        }
    }

    /// <summary>
    /// Plays the open sequence on a fixed timeline: 0.5 s, then the box opens with its sound; 0.15
    /// s, then the reward icon is chosen; 0.4 s, then the icon slides up; 0.5 s, then the reward is
    /// granted and the box halves fade, with the share buttons shown 1 s later.
    /// </summary>
    IEnumerator BoxAnimation(int boxId)
    {
        yield return new WaitForSeconds(0.5f);

        Transform AnimObj = BoxContainer.Find("AnimationObjects");

        AnimObj.Find("box-open-UI").gameObject.SetActive(true);
        AnimObj.Find("BigBox").gameObject.SetActive(false);
        AnimObj.Find("box-lower").gameObject.SetActive(true);

        if (AudioManager.isSoundEnabled)
        {
            transform.audioSource().PlayOneShot(bagOpen);
        }

        yield return new WaitForSeconds(0.15f);

        powerbg = AnimObj.Find("box-lower/maskObject/powerbg").GetComponent<RectTransform>();
        // The shuffle happens here rather than at tap time, so the reward is only fixed once the
        // box opens.
        lstShuffle = ShuffleGenericList(lstShuffle);

        // Coming from level complete shows icon13 and skips the pool, matching the fixed currency
        // grant below.
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.isFromLevelComplete)
            powerbg.Find("icon13").gameObject.SetActive(true);
        else
            powerbg.Find("icon" + lstShuffle[0]).gameObject.SetActive(true);

        yield return new WaitForSeconds(0.4f);

        if (AudioManager.isSoundEnabled)
        {
            transform.audioSource().PlayOneShot(rewardSound);
        }

        // Slides the reward panel's y from -198 to 63 over 0.5 s; if a value fails to parse, it
        // uses 63, the end position.
        iTween.ValueTo(gameObject, iTween.Hash("from", -198.0f, "to", 63.0f, "time", 0.5f, "easetype", "linear", "onupdate", (System.Action<object>)((newVal) =>
        {
            powerbg.anchoredPosition = new Vector2(powerbg.anchoredPosition.x, newVal.ToString().TryParseFloat(63.0f));
        })));

        yield return new WaitForSeconds(0.5f);

        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.isFromLevelComplete)
        {
            // The flag is cleared here so that only one box opening per level completion gets the
            // fixed grant.
            EpisodeScreenManager.instance.isFromLevelComplete = false;
            UserProfile.AddCurrency(10, false, "Free");
            GameAnalyticsController.instance.UserResourceDetails(GameAnalyticsSDK.GAResourceFlowType.Source, 10, GameAnalyticsSDK.GAResourceType.Free, GameAnalyticsSDK.GAResourceId.DailyReward);
        }
        else
        {
            if (lstShuffle.Count > 0)
            {
                // Maps each pool value to a power slot and an amount: for example, 4 gives two of
                // power 2, 10 gives one of power 2, and 9 gives one of power 1; values 3 and 5
                // both give power 7, and values 2 and 7 both give power 9.
                switch (lstShuffle[0])
                {
                    case 1:
                        // Value 1 grants the timed life instead of a power, and it hides the
                        // badge, which has no count to show.
                        UserProfile.instance.InFinteLife(3600);
                        powerbg.Find("bg/img-badge").gameObject.SetActive(false);
                        break;
                    case 2:
                        UserProfile.instance.SetPowerCount(9, (UserProfile.instance.GetPowerCount(9) + 1));
                        UserProfile.instance.UpdateFreeCoinsInLevel(1);
                        break;
                    case 3:
                        UserProfile.instance.SetPowerCount(7, (UserProfile.instance.GetPowerCount(7) + 1));
                        UserProfile.instance.UpdateFreeCoinsInLevel(1);
                        break;
                    case 4:
                        UserProfile.instance.SetPowerCount(2, (UserProfile.instance.GetPowerCount(2) + 2));
                        UserProfile.instance.UpdateFreeCoinsInLevel(2);
                        break;
                    case 5:
                        UserProfile.instance.SetPowerCount(7, (UserProfile.instance.GetPowerCount(7) + 1));
                        UserProfile.instance.UpdateFreeCoinsInLevel(1);
                        break;
                    case 6:
                        UserProfile.instance.SetPowerCount(8, (UserProfile.instance.GetPowerCount(8) + 1));
                        UserProfile.instance.UpdateFreeCoinsInLevel(1);
                        break;
                    case 7:
                        UserProfile.instance.SetPowerCount(9, (UserProfile.instance.GetPowerCount(9) + 1));
                        UserProfile.instance.UpdateFreeCoinsInLevel(1);

                        break;
                    case 8:
                        UserProfile.instance.SetPowerCount(10, (UserProfile.instance.GetPowerCount(10) + 1));
                        UserProfile.instance.UpdateFreeCoinsInLevel(1);
                        break;
                    case 9:
                        UserProfile.instance.SetPowerCount(1, (UserProfile.instance.GetPowerCount(1) + 1));
                        UserProfile.instance.UpdateFreeCoinsInLevel(1);
                        break;
                    case 10:
                        UserProfile.instance.SetPowerCount(2, (UserProfile.instance.GetPowerCount(2) + 1));
                        UserProfile.instance.UpdateFreeCoinsInLevel(1);
                        break;
                    case 11:
                        UserProfile.instance.SetPowerCount(6, (UserProfile.instance.GetPowerCount(6) + 1));
                        UserProfile.instance.UpdateFreeCoinsInLevel(1);
                        break;
                    case 12:
                        UserProfile.instance.SetPowerCount(4, (UserProfile.instance.GetPowerCount(4) + 1));
                        UserProfile.instance.UpdateFreeCoinsInLevel(1);
                        break;
                }
            }
        }

        // The box drops its sorting override while the reward panel takes one, so the icon stays
        // on top as the box halves fade out.
        AnimObj.GetComponent<Canvas>().overrideSorting = false;
        powerbg.GetComponent<Canvas>().overrideSorting = true;
        AnimObj.Find("menu common rays").gameObject.SetActive(true);

        // Fades both box halves from alpha 1 to 0 over 0.3 s; if a value fails to parse, it uses
        // 0, fully clear.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.3f, "easetype", "linear", "onupdate", (System.Action<object>)((newVal) =>
        {
            AnimObj.Find("box-lower/Upper").GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, newVal.ToString().TryParseFloat(0.0f));
            AnimObj.Find("box-lower/Lower").GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, newVal.ToString().TryParseFloat(0.0f));
        })));

        Invoke("EnableShareButton", 1.0f);
    }

    /// <summary>
    /// Runs 1 s after the reward; the null check covers a call before BoxAnimation has set powerbg.
    /// </summary>
    void EnableShareButton()
    {
        if (powerbg != null)
        {
            // Reparenting to the window root and making it the last sibling draws the reward icon
            // above the panels that are shown next.
            powerbg.SetParent(transform);
            powerbg.SetAsLastSibling();
        }

        InputController.instance.EnableInput();
        ButtonContainer = transform.Find("Bottom-Panel");
        transform.Find("btn-close").gameObject.SetActive(true);
        ButtonContainer.Find("btn-TW-share").gameObject.SetActive(true);
        ButtonContainer.Find("btn-FB-share").gameObject.SetActive(true);

        if ((PlayerPrefs.GetInt("isFacebookLoginSucessfully", 0)) == 1)
            ButtonContainer.Find("btn-FB-share/container/img-coin").gameObject.SetActive(false);

        ButtonContainer.Find("btn-FB-share/container/img-coin").gameObject.SetActive(false);

        // A Twitter share done in an earlier session hides the Twitter button for good and counts
        // as the first share, so a Facebook share then closes the window.
        if (PlayerPrefs.GetInt("isDailyRewardTwitterShare", 0) == 1)
        {
            isOtherShare = true;
            if (ButtonContainer.Find("btn-TW-share") != null)
            {
                ButtonContainer.Find("btn-TW-share").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turns input back on before popping the window, and runs the despawn hook only when a
    /// WindowTransition component is present.
    /// </summary>
    void DespawnWindow()
    {
        InputController.instance.EnableInput();
        if (GetComponent<WindowTransition>() != null)
        {
            gameObject.OnWindowDepawned();
        }
        StackManager.instance.OnBackButtonPressed(true);
    }

    #endregion

    #region FB_SHARE_FUNCTIONALITY

    public void OnFbShareClick(GameObject button)
    {
        // Taps are ignored while input is locked, which prevents double taps during the 0.5 s
        // delay.
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(.5f);
            GameUIController.instance.OnButtonTap(button.transform, LannoLin.Controllers.GameUIController.ButtonTypes.blue_button_type_1);
            Invoke("FBShare", 0.5f);
        }
    }

    void FBShare()
    {
        // The rays are hidden before any share screen opens over the window.
        BoxContainer.Find("AnimationObjects/menu common rays").gameObject.SetActive(false);
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject g = StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f);
            // When offline, a connection screen opens with isConnectionCalled cleared, and no
            // share is attempted.
            g.GetComponent<LoginToFacebook>().isConnectionCalled = false;

        }
        else
        {
            isShareClicked = true;

            if (FacebookManager.instance.isUserLoggedIn())
            {
                ShareDialogCalled();
            }
            else
            {
                // Marks that this window started the login, so OnLoginCompleted handles only
                // logins it asked for.
                isLoginCalled = true;
                PlayerPrefs.SetInt("FBLoginScreenValue", 1);
                StackManager.instance.SpawnUIScreen("Facebook-Connection", false, 0.5f);
            }
        }
    }

    void ShareDialogCalled()
    {
        // Login is checked again because OnLoginCompleted invokes this even after a failed login;
        // in that case nothing happens.
        if (FacebookManager.instance.isUserLoggedIn())
        {
            facebooksharestatus = 1;

            string fbImageURL = FacebookManager.instance.FBBanner_Path + "daily_reward_banner_0.jpg";
            // Pool values 1 to 12 each have their own banner image; any other value uses banner 0.
            switch (lstShuffle[0])
            {
                case 13:
                    fbImageURL = FacebookManager.instance.FBBanner_Path + "daily_reward_banner_0.jpg";
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                    fbImageURL = FacebookManager.instance.FBBanner_Path + "daily_reward_banner_" + lstShuffle[0] + ".jpg";
                    break;
                default:
                    fbImageURL = FacebookManager.instance.FBBanner_Path + "daily_reward_banner_0.jpg";
                    break;
            }
            FacebookManager.instance.ShareMessage("FREE DAILY REWARD",
                    "Received daily reward in Ice Cream Paradise by RV AppStudios! Play now",
                   FacebookManager.instance.FBStoreLink,
                   fbImageURL,
                   OnShareCompleted);
        }
    }

    private void OnLoginCompleted(bool isSuccess)
    {
        // Login events from other screens are ignored unless this window started the login.
        if (isLoginCalled == true)
        {
            if (isSuccess)
            {
                OrientationDetector.instance.DebugLogError("inside on LoginSuccess");
                // On success, the login screen is popped off the stack before the share dialog
                // opens 1 s later.
                StackManager.instance.OnBackButtonPressed(true);
                if ((PlayerPrefs.GetInt("isFacebookLoginSucessfully", 0)) == 1)
                    ButtonContainer.Find("btn-FB-share/container/img-coin").gameObject.SetActive(false);
            }
            PlayerPrefs.SetInt("FBLoginScreenValue", 0);
            Invoke("ShareDialogCalled", 1.0f);
            isLoginCalled = false;
        }
    }

    private void OnShareCompleted(bool isDone)
    {
        // The guard ignores repeated callbacks, so the share is logged only once per window.
        if (isDone && !isFacebookShareSuccessfully)
        {
            isFacebookShareSuccessfully = true;
            FlurryController.instance.LogFlurryEvent("Social", "2_Facebook_Share", "Mega_Bonus", FlurryController.AnalyticsPlatforms.Flurry);

            if (PlayerPrefs.GetInt("isDailyRewardTwitterShare", 0) == 1)
            {
                isOtherShare = true;
            }

            // If another share has already completed, this second one closes the window; otherwise
            // only the Facebook button is hidden.
            if (isOtherShare)
            {
                StackManager.instance.OnBackButtonPressed(true);
            }
            else
            {
                ButtonContainer.Find("btn-FB-share").gameObject.SetActive(false);
                isOtherShare = true;
            }

            // Moving the status to 2 stops OnDisable from logging the share as not completed.
            facebooksharestatus = 2;
            DataBaseManager.instance.InsertSharingData("DailyReward", "Facebook", false, true);
        }
    }

    #endregion

    #region TW_SHARE_FUNCTIONALITY

    public void OnTwShareClick(GameObject button)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(.5f);
            GameUIController.instance.OnButtonTap(button.transform, LannoLin.Controllers.GameUIController.ButtonTypes.blue_button_type_1);
            Invoke("TwShare", 0.5f);
        }
    }

    void TwShare()
    {
        BoxContainer.Find("AnimationObjects/menu common rays").gameObject.SetActive(false);

        if (UserProfile.instance.isInternetAvailable())
        {
            // The Twitter post dialog opens only after a successful login; when offline, an error
            // message is shown instead.
            FacebookManager.instance.twitterInstance.Login(onTwitterLoginSuccessfully);
        }
        else
        {
            StackManager.instance.ShowMessage("txt_error", "msg_internet");
        }
    }

    /// <summary>
    /// OnTwitters the login successfully.
    /// </summary>
    /// <param name="isResult">If set to <c>true</c> is result.</param>
    /// <param name="twsession">Twsession.</param>
    void onTwitterLoginSuccessfully(bool isResult, TwitterKit.Unity.TwitterSession twsession)
    {
        // A failed login leaves the share status untouched, so nothing is logged as not completed.
        if (isResult)
        {
            OnSuccessfullyTwittwePost(twsession);
        }
    }

    void OnSuccessfullyTwittwePost(TwitterKit.Unity.TwitterSession twsession)
    {

        // Status 1 is set before the dialog opens, so closing the window with the dialog
        // unfinished logs a share that was not completed.
        twittersharestatus = 1;

        string analyticString = "txtTwDrMsg1";
        string tweetMessage = LocaleManager.instance.GetTextFromID(analyticString) + " " + UserProfile.instance.TWITTERLINK;
        FacebookManager.instance.twitterInstance.PostDialog(tweetMessage, twsession, (isShare) =>
        {
            if (isShare && !isTwitterShareSuccessfully)
            {
                isTwitterShareSuccessfully = true;

                twittersharestatus = 2;

                // The currency is granted only on the first Twitter share ever, because the
                // PlayerPrefs flag set below persists across sessions.
                if (PlayerPrefs.GetInt("isDailyRewardTwitterShare", 0) == 0)
                {
                    UserProfile.AddCurrency(10, false, "Free");

                    DataBaseManager.instance.InsertSharingData("DailyReward", "Twitter", true, true);
                    GameAnalyticsController.instance.UserResourceDetails(GameAnalyticsSDK.GAResourceFlowType.Source, 10, GameAnalyticsSDK.GAResourceType.Free, GameAnalyticsSDK.GAResourceId.TwitterShare);
                }
                PlayerPrefs.SetInt("isDailyRewardTwitterShare", 1);

                // If a Facebook share already completed, this second share closes the window;
                // either way, the Twitter button is hidden.
                if (isOtherShare)
                {
                    StackManager.instance.OnBackButtonPressed(true);
                }
                isOtherShare = true;
                ButtonContainer.Find("btn-TW-share").gameObject.SetActive(false);
            }
        });
    }

    #endregion

    #region Shuffle_List

    /// <summary>
    /// Shuffles the list in place and returns the same instance: walking n down from Count-1 to 0,
    /// it swaps slot n with a random slot in [n, Count); for example, with 3 items, slot 2 stays
    /// put, slot 1 swaps with 1 or 2, and slot 0 swaps with any of 0 to 2; an empty list is
    /// returned unchanged.
    /// </summary>
    List<T> ShuffleGenericList<T>(List<T> list)
    {
        System.Random r = new System.Random();

        int n = list.Count;
        T temp;
        while (n >= 1)
        {
            n--;
            int k = r.Next(n, list.Count);
            temp = list[k];
            list[k] = list[n];
            list[n] = temp;
        }

        return list;
    }
    #endregion

}
