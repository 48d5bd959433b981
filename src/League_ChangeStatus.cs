/*
 * Shows the league result pop-up. On enable it reads a stored offset from PlayerPrefs and adds it
 * to the league manager's current league value. It then picks a promotion, demotion or same-league
 * message, and writes the new league back when it changed. A first-launch flag set in Awake takes
 * the promotion path without applying any offset and keeps the stored result keys. Each branch
 * schedules one of two animation starters half a second later, and orientation events switch
 * between landscape and portrait containers while the object is enabled. Buttons close through the
 * screen stack after a delay, and OnDisable decides which follow-up pop-up or screen opens.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class League_ChangeStatus : MonoBehaviour
{
    [HideInInspector]
    public LeaderBoardTournaments CurrentTournament;
    public Image img_league;
    public Text txt_msg, txt_title, txt_league;
    public List<Sprite> LeagueImages = new List<Sprite>();
    public int ChangeStatus;
    public Transform LeagueContainer_Landscape;
    public Transform LeagueContainer_Portrait;
    bool IsFirstlauchPopup;
    public AudioClip  fireWorks, BGSound;
    private void Awake()
    {
        // Awake runs before OnEnable, so the flag is ready when the status logic reads it. Moving
        // the key from 1 to 2 means only an instance that wakes while the value is 1 behaves as
        // the first-launch pop-up.
        if (PlayerPrefs.GetInt("League_FirstlaunchEntry") == 1)
        {
            PlayerPrefs.SetInt("League_FirstlaunchEntry", 2);
            IsFirstlauchPopup = true;
        }
    }
    void OnEnable()
    {
        PlayerPrefs.DeleteKey("IsRewardClaimed");
        // Subscribed here and removed in OnDisable, so the handler is registered once per enable.
        OrientationDetector.OnOrientationChanged += OnOrienatationChange;
        PlayerPrefs.SetInt("League_StatusChangeScreen", 1);
        // The stored value is an offset from the current league. For example, current 3 with
        // stored -1 targets 2. A missing key reads as 0, so the target equals the current league
        // and the same-league path runs.
        ChangeStatus = PlayerPrefs.GetInt("League_ChangeStatusTo");
        int Status = (int)Singleton<LeagueManager>.Instance.CurrentLeagueType;
        // First launch skips the check. Otherwise Status + ChangeStatus must be a defined
        // LeagueType value; if it is not, the outer else shows the same-league message without
        // changing anything.
        bool ValueDefined = (IsFirstlauchPopup) ? true : Enum.IsDefined(typeof(LeagueType), Status + ChangeStatus);

        if (ValueDefined)
        {
            if (IsFirstlauchPopup)
            {
                // First-launch path: the league value is not changed. The message names the
                // current league by replacing "###" in the localized text.
                txt_title.setTextWithID("txt_congratulations");
                string CurrentLeagueString = LocaleManager.instance.GetTextFromID("txt_League" + (int)Singleton<LeagueManager>.Instance.CurrentLeagueType);
                string CongratsMsg = LocaleManager.instance.GetTextFromID("txt_leagueUp");
                CongratsMsg = CongratsMsg.Replace("###", CurrentLeagueString);
                txt_msg.text = CongratsMsg;
                if(AudioManager.isSoundEnabled && fireWorks != null)
                {
                    gameObject.transform.audio_playOneShot(BGSound);
                }
                // Invoke looks the method up by its string name, so renaming
                // StartAnimationForUpgrade without updating this string stops the animation with
                // no compile error.
                Invoke("StartAnimationForUpgrade", 0.5f);
            }
            else
            if (Singleton<LeagueManager>.Instance.CurrentLeagueType.Equals((LeagueType)(Status + ChangeStatus)))
            {
                txt_title.setTextWithID("txt_welldone");
                txt_msg.setTextWithID("txt_Sameleague");
                Invoke("StartAnimationForDowngradeAndSameLeague", 0.5f);
            }
            else
            {
                // Target below current: the manager's league is lowered to the target before the
                // texts are set.
                if ((int)Singleton<LeagueManager>.Instance.CurrentLeagueType >(Status + ChangeStatus))
                {
                    Singleton<LeagueManager>.Instance.CurrentLeagueType = (LeagueType)(Status + ChangeStatus);
                    txt_title.setTextWithID("txt_sory");
                    txt_msg.setTextWithID("txt_leagueDown");
                    Invoke("StartAnimationForDowngradeAndSameLeague", 0.5f);
                }
                else if ((int)Singleton<LeagueManager>.Instance.CurrentLeagueType < (Status + ChangeStatus))
                {
                    Singleton<LeagueManager>.Instance.CurrentLeagueType = (LeagueType)(Status + ChangeStatus);
                    txt_title.setTextWithID("txt_congratulations");
                    string CurrentLeagueString = LocaleManager.instance.GetTextFromID("txt_League" + (int)Singleton<LeagueManager>.Instance.CurrentLeagueType);
                    string CongratsMsg = LocaleManager.instance.GetTextFromID("txt_leagueUp");
                    CongratsMsg = CongratsMsg.Replace("###", CurrentLeagueString);
                    txt_msg.text = CongratsMsg;
                    if(AudioManager.isSoundEnabled && fireWorks != null)
                    {
                        gameObject.transform.audio_playOneShot(BGSound);
                    }
                    Invoke("StartAnimationForUpgrade", 0.5f);
                }
                // This point is reached only when the league actually changed, because the equal
                // case was handled above. The new value is persisted locally and then the database
                // update is requested.
                PlayerPrefs.SetInt("League_CurrentLeague", (int)Singleton<LeagueManager>.Instance.CurrentLeagueType);
                DataBaseManager.instance.UpdateUserLeagueStatus(false);
            }
        }
        else
        {
            txt_title.setTextWithID("txt_welldone");
            txt_msg.setTextWithID("txt_Sameleague");
            Invoke("StartAnimationForDowngradeAndSameLeague", 0.5f);
        }
        // The orientation event fires only on later changes, so the current orientation is applied
        // once by hand here.
        OnOrienatationChange(OrientationDetector.instance.currentOrientation);
        // Sprites are indexed by league value minus one, so list index 0 holds league value 1. A
        // league value of 0 gives index -1, and List throws ArgumentOutOfRangeException. The list
        // needs as many sprites as the highest league value.
        img_league.sprite = LeagueImages[(int)Singleton<LeagueManager>.Instance.CurrentLeagueType - 1];
        img_league.SetNativeSize();
        txt_league.setTextWithID("txt_League" + (int)Singleton<LeagueManager>.Instance.CurrentLeagueType);
        // The stored result keys are cleared so the same change is not applied again on the next
        // show. On first launch they are kept.
        if (!IsFirstlauchPopup)
        {
            PlayerPrefs.DeleteKey("League_ChangeStatusTo");
            PlayerPrefs.DeleteKey("League_UserRank");
            PlayerPrefs.DeleteKey("League_DisaplyChangePopup");
            PlayerPrefs.DeleteKey("League_TournamentType");
        }
    }

    /// <summary>
    /// Sets the league image to zero scale and enables the Animator on its parent, then plays the
    /// fireworks clip when sound is on.
    /// </summary>
    void StartAnimationForUpgrade()
    {
        img_league.transform.localScale = Vector3.zero;
        img_league.transform.parent.GetComponent<Animator>().enabled = true;
        if(AudioManager.isSoundEnabled && fireWorks != null)
        {
            transform.audio_playOneShot(fireWorks);
        }
    }

    /// <summary>
    /// The same-league and demotion paths show the image at full scale with no animator.
    /// </summary>
    void StartAnimationForDowngradeAndSameLeague()
    {
        img_league.transform.localScale = Vector3.one;
    }
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Landscape shows the landscape container and leaves MainContent at y 0. Every other
    /// orientation value shows the portrait container and raises MainContent to y 100. A direct
    /// child named "MainContent" with a RectTransform must exist.
    /// </summary>
    private void OnOrienatationChange(ScreenOrientation obj)
    {
        LeagueContainer_Landscape.gameObject.SetActive((obj == ScreenOrientation.Landscape) ? true : false);
        LeagueContainer_Portrait.gameObject.SetActive((obj == ScreenOrientation.Landscape) ? false : true);
        transform.Find("MainContent").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, (obj == ScreenOrientation.Landscape) ? 0 : 100, 0);
    }

    /// <summary>
    /// The canInput gate plus the half-second input block stop repeated taps. OnClose runs after
    /// that same delay.
    /// </summary>
    public void OnOkButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.green_button_type_2);
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnCloseButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);
            Invoke("OnClose", 0.5f);
        }
    }

    /// <summary>
    /// Opens the league info pop-up without closing this one, so this screen stays in the stack.
    /// </summary>
    public void OnInfoButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);
            Singleton<LeagueManager>.Instance.DisplayLeagueInfoPopup();
        }
    }

    /// <summary>
    /// Every close path ends here and goes through the screen stack's back action.
    /// </summary>
    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed();
    }

    /// <summary>
    /// Outside first launch, when the episode screen manager exists, control passes to
    /// callOtherPopupcode. On first launch with tournament time left, a user named "Guest User" or
    /// named with the short unique id gets the set-name screen; anyone else gets the tournament
    /// pop-up check. Otherwise nothing opens.
    /// </summary>
    private void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OnOrienatationChange;
        if ((EpisodeScreenManager.instance != null) && (!IsFirstlauchPopup))
            EpisodeScreenManager.instance.callOtherPopupcode();
        else
        if (IsFirstlauchPopup)
        {
            if (Singleton<StarTournamentTimerController>.Instance != null) 
            {
                if (Singleton<StarTournamentTimerController>.Instance.TournamentRemainingTime > 0)
                {
                    if (UserProfile.instance.GetUserName() == "Guest User" || UserProfile.instance.GetUserName() == UserProfile.instance.GetShortUniqueId())
                    {
                        StackManager.instance.SpawnUIScreen("StarTournamentSetName", false);
                    }
                    else
                    {
                        EpisodeScreenManager.instance.CheckForTournamentPopup();
                    }
                }
            }
        }
    }
}
