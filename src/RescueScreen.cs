/*
 * Runs the rescue popup shown when a level run stops, and offers the player coins, a rewarded ad,
 * a spin, minimizing or closing. OnEnable pauses and fades the gameplay music, sums the remaining
 * objective counts, chooses a content container (trophy, boss, no-objective, objective list or
 * five-level strip), fills the event badge strip, prices the coin rescue and lays out the screen
 * for the current orientation. The layout flags, Content and DestroyCollection set during OnEnable
 * are read later by SetPosition, OnWatchButtonPress and OnCloseOnFail. Each path ends by popping
 * the screen from StackManager and calling GamePlayUI.OnGameRescueFinished, either as resumed
 * (coins through RescueComplete, ad through WatchAdPlay) or as failed (OnCloseOnFail, OnClose).
 * The ad and orientation events are subscribed in OnEnable and removed in OnDisable, so callbacks
 * only reach an enabled popup.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RescueScreen : MonoBehaviour
{
    /// <summary>
    /// Inspector references. OnEnable shows LifeButton only when the life count is zero, and
    /// MainContent is the root under which the title, scroll view and content containers are found
    /// by path.
    /// </summary>
    public Transform LifeButton, CoinButton, MainContent;
    /// <summary>
    /// Looked up under MainContent at the start of OnEnable. Content can then be swapped for the
    /// boss or no-objective container, and every later Find on Content goes to whichever container
    /// is current.
    /// </summary>
    private Transform TitalBar, ScrollBar, ScrollContent, Content;
    public Text txtCoinValue;
    /// <summary>
    /// Layout flags that choose the offsets in SetPosition and OnWatchButtonPress. isBossLevel and
    /// isWithOutObjective are set while OnEnable picks the content, and isThereAnyEvent is set by
    /// SetEventData. This class only ever assigns them true.
    /// </summary>
    private bool isThereAnyEvent, isWithOutObjective, isBossLevel;

    /// <summary>
    /// Its parent becomes Content on boss levels, and its child "BossObj" marks where the cloned
    /// boss object is placed.
    /// </summary>
    public Transform BossContainer;
    /// <summary>
    /// Played once for each event badge as it plays its losing animation in OnCloseOnFail.
    /// </summary>
    public AudioClip icon_Puff_Sound;

    [Header("Event fields")]
    public Transform LevelContainer;
    /// <summary>
    /// Sprites that DisplayLevelStatus puts on the five-level strip children of LevelContainer. A
    /// hard level always gets icon_HardLevel, whether it is completed or current.
    /// </summary>
    public Sprite icon_HardLevel, icon_CurrentLevel, icon_CompletedLevel;
    /// <summary>
    /// The coin price of a rescue. This starting value is replaced in OnEnable, and
    /// CheckForCoinValue deducts whatever value it holds when play-on is pressed.
    /// </summary>
    private int coinsToRescue = 12;
    /// <summary>
    /// isFreeSpin is decided by SetSpinUI and picks the free or paid spin visuals.
    /// isMinimizaPressed is set by the minimize button so that OnClose opens the minimized screen
    /// instead of failing the level.
    /// </summary>
    private bool isFreeSpin = true, isMinimizaPressed = false;

    /// <summary>
    /// Holds the event badges that SetEventData enabled, in the order they were added.
    /// OnCloseOnFail plays a losing animation on each one in that order.
    /// </summary>
    private List<Transform> DestroyCollection = new List<Transform>();

    private static TweenCallback bns;

    private void Start()
    {
        // Pauses gameplay only when the gameplay UI exists and a game is actually in play. Start
        // runs once per instance, so a popup that is enabled again does not run this a second
        // time.
        if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
            GamePlayUI.instance.isGamePaused = true;
    }

    private void OnEnable()
    {

        // Picks the analytics screen name. A run without a special theme logs the plain rescue
        // name. Otherwise Level_10 is checked before Level_5, and if neither tournament is active
        // nothing is logged.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty)
            FirebaseController.analytics.LogScreenName(ScreenName.rescue.ToString());
        else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
            FirebaseController.analytics.LogScreenName(ScreenName.level_10_rescue.ToString());
        else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
            FirebaseController.analytics.LogScreenName(ScreenName.level_5_rescue.ToString());

        // These handlers are removed again in OnDisable, so an ad finishing after the popup closes
        // does not restart play.
        AdMobController.OnAdVideoCompleted += AdMobController_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed += AdMobController_OnAdVideoFailed;
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;

        // Sums the counts shown on every active objective entry in both objective containers.
        // int.Parse throws if an entry's count text is not a plain integer. Example: entries
        // showing "3" and "4" give 7, which is above 5, so the title becomes txt_outmoves and a
        // normal level gets the no-objective layout.
        int totalMoves = 0;
        foreach (Transform temp in GamePlayUI.instance.ObjectiveRoot)
        {
            if (temp.gameObject.activeSelf)
                totalMoves += int.Parse(temp.Find("txt-Count").GetComponent<Text>().text);
        }
        foreach (Transform temp in GamePlayUI.instance.TableObjectiveContainer)
        {
            if (temp.gameObject.activeSelf)
                totalMoves += int.Parse(temp.Find("txt-Count").GetComponent<Text>().text);
        }

        // These must be found before SetEventData, which enables badges under ScrollContent, and
        // before the layout branches below, which use Content.
        TitalBar = MainContent.Find("Tital");
        ScrollBar = MainContent.Find("Scroll View");
        ScrollContent = ScrollBar.Find("Viewport/Content");
        Content = MainContent.Find("Content");

        // Must run before SetPosition at the end of OnEnable, because it decides isThereAnyEvent
        // and so whether the scroll strip is shown at all.
        SetEventData();

        // When LifeController is absent, LifeButton keeps whatever active state it already had.
        if (LifeController.instance != null)
        {
            int c = LifeController.instance.livesCount;

            if (c == 0)
                LifeButton.gameObject.SetActive(true);
            else
                LifeButton.gameObject.SetActive(false);
        }

        // Sets the price with the per-use surcharge on every enable, because Start runs only
        // once. Example: with RescueUseCountInLevel 2, this makes it 12 + 2*3 = 18.
        coinsToRescue = 12 + (GamePlay.instance.RescueUseCountInLevel * 3);
        // Cleared each time the popup opens, so a finished rescue from an earlier popup is not
        // counted again.
        GamePlayUI.instance.isRescueDone = false;
        // Blocks taps for half a second while the popup opens, so a tap meant for the board cannot
        // hit a popup button.
        InputController.instance.DisableInputForDelay(0.5f);
        // Fades the gameplay music to 0.3 over half a second and then stops it. RescueComplete and
        // WatchAdPlay start it again and fade it back to full.
        GamePlayUI.instance.gameplayBG.DOFade(0.3f, 0.5f).OnComplete(() => { GamePlayUI.instance.gameplayBG.Stop(); });
        if (AudioManager.isMusicEnabled)
            transform.audioSource().Play();

        // The threshold is strictly above 5. A total of 6 shows txt_outmoves, and a total of 5 or
        // less shows txt_soclose.
        if (totalMoves > 5)
        {
            MainContent.Find("Tital/Text-title").GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txt_outmoves");
        }
        else
        {
            MainContent.Find("Tital/Text-title").GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txt_soclose");
        }

        // The main branch covers runs with no special theme and special episodes. The Level_5
        // branch shows the five-level strip. The last branch, for a special theme that is not a
        // special episode and has no Level_5 tournament, repeats the boss, no-objective and
        // objective selection of the main branch.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty || (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode))
        {
            // The trophy layout needs both no special theme and trophy progress running. A special
            // episode that has a theme always falls through to the boss and objective checks.
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && Singleton<TrophyTournamentManager>.Instance != null && Singleton<TrophyTournamentManager>.Instance.isTrophyProgressStart())
            {
                // Shows only the child whose name equals the current trophy number and hides every
                // sibling, so each trophy variant must be a direct child named by its number.
                Transform trophyTemp = Content.Find("Top-Content/Trophy-Content/Trophy");
                foreach (Transform temp in trophyTemp)
                {
                    if (temp.name == Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO().ToString())
                        temp.gameObject.SetActive(true);
                    else
                        temp.gameObject.SetActive(false);
                }
                Content.Find("Top-Content/Comman-Content").gameObject.SetActive(false);
                Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(true);
                Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(false);
            }
            else
            {
                // A boss level is one where the mole or yeti character's parent is active in the
                // hierarchy and small yeti mode is off. The default Content is hidden and
                // BossContainer's parent becomes Content, so the coin label and spin lookups below
                // search the boss container.
                if ((GamePlayUI.instance.MoleCharacter.parent.gameObject.activeInHierarchy || GamePlayUI.instance.YetiCharacter.parent.gameObject.activeInHierarchy) && !GamePlay.instance.isSmallYetiMode)
                {
                    isBossLevel = true;
                    Content.gameObject.SetActive(false);
                    Content = BossContainer.parent;
                    Content.gameObject.SetActive(true);
                    // Only the names "Mole" and "Yeti" switch the images. Any other name leaves
                    // both images in their current state.
                    if (GamePlayUI.instance.CharacterName == "Mole")
                    {
                        BossContainer.Find("img-mole").gameObject.SetActive(true);
                        BossContainer.Find("img-yeti").gameObject.SetActive(false);
                    }
                    else if (GamePlayUI.instance.CharacterName == "Yeti")
                    {
                        BossContainer.Find("img-mole").gameObject.SetActive(false);
                        BossContainer.Find("img-yeti").gameObject.SetActive(true);
                    }
                    if (!GamePlay.instance.isSmallYetiMode)
                    {
                        // Clones the gameplay's bossObj into BossContainer. SetParent with false
                        // keeps the clone's local values, then its world position is moved onto
                        // the BossObj marker and its scale is reset to one.
                        GameObject boss = Instantiate(GamePlayUI.instance.Cart.transform.parent.Find("bossObj")).gameObject;
                        boss.transform.SetParent(BossContainer.transform, false);
                        boss.transform.position = BossContainer.Find("BossObj").position;
                        boss.transform.localScale = Vector3.one;
                    }
                }
                else if (totalMoves > 5)
                {
                    // The no-objective layout is used when more than 5 objective items remain,
                    // with Content switched to "Content-withOutObj".
                    isWithOutObjective = true;
                    Content.gameObject.SetActive(false);
                    Content = MainContent.Find("Content-withOutObj");
                    Content.gameObject.SetActive(true);
                }
                else
                {
                    // The objective list layout. ShowLevelObjective clones its entries under the
                    // current Content, so it has to run after Content is final.
                    Content.Find("Top-Content/Comman-Content").gameObject.SetActive(true);
                    Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(false);
                    Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(false);
                    ShowLevelObjective();
                }
            }
        }
        else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
        {
            // The Level_5 tournament layout swaps sections inside the default Content and fills
            // the five-level status strip.
            Content.Find("Top-Content/Comman-Content").gameObject.SetActive(false);
            Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(false);
            Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(true);
            DisplayLevelStatus();
        }
        else
        {
            // Mirrors the boss and no-objective selection of the main branch. Any change to one
            // copy needs the same change in the other.
            if ((GamePlayUI.instance.MoleCharacter.parent.gameObject.activeInHierarchy || GamePlayUI.instance.YetiCharacter.parent.gameObject.activeInHierarchy) && !GamePlay.instance.isSmallYetiMode)
            {
                isBossLevel = true;
                Content.gameObject.SetActive(false);
                Content = BossContainer.parent;
                Content.gameObject.SetActive(true);
                if (GamePlayUI.instance.CharacterName == "Mole")
                {
                    BossContainer.Find("img-mole").gameObject.SetActive(true);
                    BossContainer.Find("img-yeti").gameObject.SetActive(false);
                }
                else if (GamePlayUI.instance.CharacterName == "Yeti")
                {
                    BossContainer.Find("img-mole").gameObject.SetActive(false);
                    BossContainer.Find("img-yeti").gameObject.SetActive(true);
                }
                if (!GamePlay.instance.isSmallYetiMode)
                {
                    GameObject boss = Instantiate(GamePlayUI.instance.Cart.transform.parent.Find("bossObj")).gameObject;
                    boss.transform.SetParent(BossContainer.transform, false);
                    boss.transform.position = BossContainer.Find("BossObj").position;
                    boss.transform.localScale = Vector3.one;
                }
            }
            else if (totalMoves > 5)
            {
                isWithOutObjective = true;
                Content.gameObject.SetActive(false);
                Content = MainContent.Find("Content-withOutObj");
                Content.gameObject.SetActive(true);
            }
            else
            {
                Content.Find("Top-Content/Comman-Content").gameObject.SetActive(true);
                Content.Find("Top-Content/Trophy-Content").gameObject.SetActive(false);
                Content.Find("Top-Content/5-Level-Content").gameObject.SetActive(false);
                ShowLevelObjective();
            }
        }

        // Replaces the inspector value with the label under the current Content. Every container
        // that can become Content must therefore contain btn-playon/Reward-Panel/Text.
        txtCoinValue = Content.Find("btn-playon/Reward-Panel/Text").GetComponent<Text>();
        txtCoinValue.text = coinsToRescue.ToString();
        // Must run before the check below, because it decides isFreeSpin and may start the spin
        // countdown.
        SetSpinUI();
        // A paid spin shows the paid icon, the win-moves text and the countdown. A free spin shows
        // the free icon and hides the countdown.
        if (!isFreeSpin)
        {
            Content.Find("Spin/btn-spin/Text-extramove").GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txtWinMoves");
            Content.Find("Spin/btn-spin/spin/Free").gameObject.SetActive(false);
            Content.Find("Spin/btn-spin/spin/Paid").gameObject.SetActive(true);
            Content.Find("SpinTimer").gameObject.SetActive(true);
        }
        else
        {
            Content.Find("Spin/btn-spin/Text-extramove").GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("txtFreeMoves");
            Content.Find("Spin/btn-spin/spin/Free").gameObject.SetActive(true);
            Content.Find("Spin/btn-spin/spin/Paid").gameObject.SetActive(false);
            Content.Find("SpinTimer").gameObject.SetActive(false);
        }
        // Sets the first layout. Later rotations arrive through OnOrientationChanged while the
        // popup is enabled.
        SetPosition(OrientationDetector.instance.currentOrientation);
    }

    /// <summary>
    /// Ignores the passed value and reads the detector's current orientation, the same source
    /// OnEnable uses.
    /// </summary>
    private void OnOrientationChanged(ScreenOrientation orientation)
    {
        SetPosition(OrientationDetector.instance.currentOrientation);
    }

    /// <summary>
    /// Works as a table of anchored offsets keyed by the object's tag ("Rescue-Video" or "Rescue"),
    /// by whether any event badge is shown, by orientation and by layout type. Other tags, and
    /// orientations other than Portrait and LandscapeLeft, leave the positions unchanged. Example:
    /// tag "Rescue" with events in portrait on a boss level puts the title at 205, the scroll strip
    /// at 80 and Content at -255.
    /// </summary>
    private void SetPosition(ScreenOrientation orientation)
    {
        print("In Set Position.. : " + transform.tag);

        if (transform.tag == "Rescue-Video")
        {
            print("In Rescue-Ad..");
            if (!isThereAnyEvent)
            {
                print("In Rescue-Ad..No Event");
                // With no event badges the strip is hidden, and only the title and Content are
                // moved.
                ScrollBar.gameObject.SetActive(false);
                if (orientation == ScreenOrientation.Portrait)
                {
                    print("In Rescue-Ad..No Event..p");
                    if (isBossLevel)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 230);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }
                    else if (isWithOutObjective)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 300);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    }
                    else
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 300);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    }
                }
                else if (orientation == ScreenOrientation.LandscapeLeft)
                {
                    print("In Rescue-Ad..No Event..L");
                    if (isBossLevel)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -130);
                    }
                    else if (isWithOutObjective)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 120);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -80);
                    }
                    else
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 210);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -80);
                    }
                }
            }
            else
            {
                print("In Rescue-Ad..Yes Event");
                // With badges the strip sits between the title and Content, so all three get
                // offsets.
                ScrollBar.gameObject.SetActive(true);
                if (orientation == ScreenOrientation.Portrait)
                {
                    print("In Rescue-Ad..Yes Event..P");
                    if (isBossLevel)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 270);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -235);
                    }
                    else if (isWithOutObjective)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 270);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }
                    else
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 370);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 245);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }
                }
                else if (orientation == ScreenOrientation.LandscapeLeft)
                {
                    print("In Rescue-Ad..Yes Event..L");
                    if (isBossLevel)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 200);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 75);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
                    }
                    else if (isWithOutObjective)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 175);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 50);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
                    }
                    else
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 250);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 128);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }
                }
            }
        }
        else if (transform.tag == "Rescue")
        {
            print("In Rescue..");
            // Same structure as the "Rescue-Video" branch, with offsets for the popup tagged
            // "Rescue".
            if (!isThereAnyEvent)
            {
                print("In Rescue..No Event");
                ScrollBar.gameObject.SetActive(false);
                if (orientation == ScreenOrientation.Portrait)
                {
                    print("In Rescue..No Event..P");
                    if (isBossLevel)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -180);
                    }
                    else if (isWithOutObjective)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    }
                    else
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 240);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    }
                }
                else if (orientation == ScreenOrientation.LandscapeLeft)
                {
                    print("In Rescue..No Event..L");
                    if (isBossLevel)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -130);
                    }
                    else if (isWithOutObjective)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 150);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    }
                    else
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 175);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    }
                }
            }
            else
            {
                print("In Rescue..Yes Event");
                ScrollBar.gameObject.SetActive(true);
                if (orientation == ScreenOrientation.Portrait)
                {
                    print("In Rescue..Yes Event..P");
                    if (isBossLevel)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 205);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 80);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -255);
                    }
                    else if (isWithOutObjective)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 205);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 80);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }
                    else
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 325);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 200);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }
                }
                else if (orientation == ScreenOrientation.LandscapeLeft)
                {
                    print("In Rescue-..Yes Event..L");
                    if (isBossLevel)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 205);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 80);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -195);
                    }
                    else if (isWithOutObjective)
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 205);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 80);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }
                    else
                    {
                        TitalBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 257);
                        ScrollBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 135);
                        Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Enables a badge in the scroll strip for each running event this level feeds. Each enabled
    /// badge is added to DestroyCollection and raises count, and count decides isThereAnyEvent.
    /// </summary>
    private void SetEventData()
    {
        int count = 0;

        // Starts as the stars earned in this run. When the star tournament has started and the
        // level already has a saved score, earning no more than the saved stars gives zero or a
        // negative value, which hides the star badge. Example: 2 earned against a saved 3 gives
        // -1, so no badge. Earning more keeps the full count: 3 earned against a saved 1 stays 3.
        int gameStarCount = GamePlay.instance.starsInLevel;
        if (Singleton<StarTournamentController>.Instance != null && Singleton<StarTournamentController>.Instance.isTournamentStarted)
        {
            LevelData levelData = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);
            // In a special theme the saved score comes from that theme's level data instead of the
            // main one.
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
                levelData = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
            if (levelData != null && levelData.LevelScore > 0)
            {
                if (GamePlay.instance.starsInLevel - levelData.LevelStar <= 0)
                {
                    gameStarCount = (GamePlay.instance.starsInLevel - levelData.LevelStar);
                }
            }
        }

        // Same conditions as the trophy layout in OnEnable, but this call passes true to
        // GetCurrentTrophyNO, so the badge can show a different trophy child than the header.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && Singleton<TrophyTournamentManager>.Instance != null && Singleton<TrophyTournamentManager>.Instance.isTrophyProgressStart())
        {
            count++;
            Transform trophyTemp = ScrollContent.Find("Trophy");
            foreach (Transform temp in trophyTemp.Find("bg/Trophy"))
            {
                if (temp.name == Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO(true).ToString())
                    temp.gameObject.SetActive(true);
                else
                    temp.gameObject.SetActive(false);
            }
            trophyTemp.gameObject.SetActive(true);
            DestroyCollection.Add(trophyTemp);
        }
        // Checks that the candy tournament controller exists, but reads the remaining time from
        // the candy timer controller. The ghost count is only shown when this run added to it.
        if (Singleton<CandyTournamentController>.Instance != null && Singleton<CandyTournamentTimerController>.Instance.TournamentRemainingTime > 0 && GamePlay.instance.SeasonTournamentCounter > 0)
        {
            count++;
            ScrollContent.Find("Ghost").gameObject.SetActive(true);
            DestroyCollection.Add(ScrollContent.Find("Ghost"));
            // In the Level_5 theme the stored tournament score is added to this run's counter.
            // Otherwise only the run's counter is shown, rounded up.
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() == "Level_5")
                ScrollContent.Find("Ghost/bg/Text").GetComponent<Text>().text = Mathf.CeilToInt(PlayerPrefs.GetInt("GhostTournamentScore", 0) + GamePlay.instance.SeasonTournamentCounter).ToString();
            else
                ScrollContent.Find("Ghost/bg/Text").GetComponent<Text>().text = Mathf.CeilToInt(GamePlay.instance.SeasonTournamentCounter).ToString();
        }
        // The star, blast and gift badges need an episode manager and a non-special episode.
        if (EpisodeScreenManager.instance != null && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {
            // Shows 5 points per star. Example: 3 stars show 15, and in the Level_5 theme 15 plus
            // the stored star tournament score.
            if (gameStarCount > 0 && Singleton<StarTournamentTimerController>.Instance.TournamentRemainingTime > 0)
            {
                count++;
                ScrollContent.Find("Star").gameObject.SetActive(true);
                DestroyCollection.Add(ScrollContent.Find("Star"));
                if (UserProfile.instance.GetCurrentRunningSpecialTheme() == "Level_5")
                    ScrollContent.Find("Star/bg/Text").GetComponent<Text>().text = (PlayerPrefs.GetInt("StarTournamentScore", 0) + (gameStarCount * 5)).ToString();
                else
                    ScrollContent.Find("Star/bg/Text").GetComponent<Text>().text = (gameStarCount * 5).ToString();
            }
            // Shown only when the blast tournament is running and this run added blasts. The
            // Level_5 theme adds the stored blast score before rounding up.
            if (TournamentController.instance != null && TournamentTimerController.instance.TournamentRemainingTime > 0 && GamePlay.instance.TournamentBlastCounter > 0)
            {
                count++;
                ScrollContent.Find("Blast").gameObject.SetActive(true);
                DestroyCollection.Add(ScrollContent.Find("Blast"));
                if (UserProfile.instance.GetCurrentRunningSpecialTheme() == "Level_5")
                    ScrollContent.Find("Blast/bg/Text").GetComponent<Text>().text = Mathf.CeilToInt(PlayerPrefs.GetInt("BlastTournamentScore", 0) + GamePlay.instance.TournamentBlastCounter).ToString();
                else
                    ScrollContent.Find("Blast/bg/Text").GetComponent<Text>().text = (Mathf.CeilToInt(GamePlay.instance.TournamentBlastCounter)).ToString();
            }
            // The badge is counted and shown on any gift level. When the next box type is None the
            // GiftBoxes children keep their previous states. Gold and Silver have their own child,
            // and any other type shows Wood.
            if (Singleton<LevelGiftEventController>.Instance != null && Singleton<LevelGiftEventController>.Instance.CheckIfGiftLevel(UserProfile.CurrentLevel))
            {
                Transform boxTemp = ScrollContent.Find("Gift");
                LevelGiftEventController.GiftboxType boxType = Singleton<LevelGiftEventController>.Instance.GetNextGiftBoxType(UserProfile.CurrentLevel);
                if (boxType != LevelGiftEventController.GiftboxType.None)
                {
                    // Hides every box first, so exactly one box image is visible once a type is
                    // chosen.
                    Transform boxes = boxTemp.Find("bg/GiftBoxes");
                    foreach (Transform item in boxes)
                    {
                        item.gameObject.SetActive(false);
                    }
                    if (boxType == LevelGiftEventController.GiftboxType.Gold)
                        boxes.Find("Gold").gameObject.SetActive(true);
                    else if (boxType == LevelGiftEventController.GiftboxType.Silver)
                        boxes.Find("Silver").gameObject.SetActive(true);
                    else
                        boxes.Find("Wood").gameObject.SetActive(true);
                }
                count++;
                boxTemp.gameObject.SetActive(true);
                DestroyCollection.Add(boxTemp);
            }
        }
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty && EpisodeScreenManager.instance != null && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
        {
            // Shows levels completed in the five-level run as "n/5", using the current level minus
            // one. Example: on level 3 the text holds "2/5". Level 1 gets no badge, and the
            // Level_10 case adds nothing.
            if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5) && UserProfile.CurrentLevel != 1)
            {
                count++;
                ScrollContent.Find("5_Level").gameObject.SetActive(true);
                DestroyCollection.Add(ScrollContent.Find("5_Level"));
                ScrollContent.Find("5_Level/bg/Text").GetComponent<Text>().text = LocaleManager.instance.GetFormattedTextFromID("txt_level", new TextFormation("###", ((UserProfile.CurrentLevel - 1) + "/5")));
            }
            else if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
            {
            }
        }
        // Any badge at all turns on the strip layout in SetPosition and the losing animations in
        // OnCloseOnFail.
        if (count > 0)
            isThereAnyEvent = true;
    }

    /// <summary>
    /// Clones the objective template once for each active entry in the gameplay objective
    /// containers, copying its icon sprite and count text. The clones are added under the
    /// template's parent with scale one and a local position of Vector3.one. The boss container is
    /// copied only in small yeti mode.
    /// </summary>
    private void ShowLevelObjective()
    {
        Transform ObjectiveTemplate = Content.Find("Top-Content/Comman-Content/Objectives-Content/Objective_Template");

        foreach (Transform temp in GamePlayUI.instance.ObjectiveRoot)
        {
            if (temp.gameObject.activeSelf)
            {
                Transform tempObjective = Instantiate(ObjectiveTemplate);
                tempObjective.SetParent(ObjectiveTemplate.parent);
                tempObjective.localScale = Vector3.one;
                tempObjective.localPosition = Vector3.one;
                tempObjective.Find("Image").GetComponent<Image>().sprite = temp.Find("img-objective").GetComponent<Image>().sprite;
                tempObjective.Find("Text").GetComponent<Text>().text = temp.Find("txt-Count").GetComponent<Text>().text;
                // A count of zero or less swaps the number for a check mark from the "CommonIcons"
                // sheet. Only entries from ObjectiveRoot get this, and int.Parse throws if the
                // text is not an integer.
                if (int.Parse(tempObjective.Find("Text").GetComponent<Text>().text) <= 0)
                {
                    tempObjective.Find("img-status").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("CommonIcons", "cheak-mark");
                    tempObjective.Find("Text").gameObject.SetActive(false);
                    tempObjective.Find("img-status").gameObject.SetActive(true);
                }
                tempObjective.gameObject.SetActive(true);
            }
        }
        foreach (Transform temp in GamePlayUI.instance.TableObjectiveContainer)
        {
            if (temp.gameObject.activeSelf)
            {
                Transform tempObjective = Instantiate(ObjectiveTemplate);
                tempObjective.SetParent(ObjectiveTemplate.parent);
                tempObjective.localScale = Vector3.one;
                tempObjective.localPosition = Vector3.one;
                tempObjective.Find("Text").GetComponent<Text>().text = temp.Find("txt-Count").GetComponent<Text>().text;
                tempObjective.Find("Image").GetComponent<Image>().sprite = temp.Find("img-objective").GetComponent<Image>().sprite;
                // Table and boss icons are resized to their native sprite size, and sprites whose
                // names contain one of the three listed substrings are then scaled down to 0.7.
                tempObjective.Find("Image").GetComponent<Image>().SetNativeSize();
                if (tempObjective.Find("Image").GetComponent<Image>().sprite.name.Contains("objRinggg") ||
                    tempObjective.Find("Image").GetComponent<Image>().sprite.name.Contains("special-object") ||
                    tempObjective.Find("Image").GetComponent<Image>().sprite.name.Contains("objParachute"))
                {
                    tempObjective.Find("Image").GetComponent<Image>().transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                }
                tempObjective.gameObject.SetActive(true);
            }
        }
        // Boss objectives appear in the list only in small yeti mode. In every other boss case the
        // boss layout is used instead of this list.
        if (GamePlay.instance.isSmallYetiMode)
        {
            foreach (Transform temp in GamePlayUI.instance.BossObjectiveContainer)
            {
                if (temp.gameObject.activeSelf)
                {
                    Transform tempObjective = Instantiate(ObjectiveTemplate);
                    tempObjective.SetParent(ObjectiveTemplate.parent);
                    tempObjective.localScale = Vector3.one;
                    tempObjective.localPosition = Vector3.one;
                    tempObjective.Find("Text").GetComponent<Text>().text = temp.Find("txt-Count").GetComponent<Text>().text;
                    tempObjective.Find("Image").GetComponent<Image>().sprite = temp.Find("img-objective").GetComponent<Image>().sprite;
                    tempObjective.Find("Image").GetComponent<Image>().SetNativeSize();
                    if (tempObjective.Find("Image").GetComponent<Image>().sprite.name.Contains("objRinggg") ||
                        tempObjective.Find("Image").GetComponent<Image>().sprite.name.Contains("special-object") ||
                        tempObjective.Find("Image").GetComponent<Image>().sprite.name.Contains("objParachute"))
                    {
                        tempObjective.Find("Image").GetComponent<Image>().transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                    }
                    tempObjective.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Colors each "level-N" child of Level-Back against Theme_LastUnlokedLevel. Levels below it
    /// are completed with a check mark, the level equal to it is current, and higher levels are
    /// disabled with a grey outline. Hard levels keep the hard icon and their own outline color.
    /// Example: with 3 unlocked, level-1 and level-2 are completed, level-3 is current, and level-4
    /// and up are greyed.
    /// </summary>
    public void DisplayLevelStatus()
    {
        // Does nothing unless the Level_5 tournament is active, so it is safe to call from
        // OnEnable's Level_5 branch only.
        if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
        {
            foreach (Transform level in LevelContainer.Find("Level-Back"))
            {
                if (level.name.Contains("level-"))
                {
                    // Parses the text after the first '-' in the child's name, with 0 on failure,
                    // and skips index 0. Children named without a number are left as they are.
                    int _levelIndex = level.name.Split('-')[1].TryParseInt(0);
                    if (_levelIndex != 0)
                    {
                        bool isHardLevel = false;
                        if (Singleton<TournamentManager>.Instance.HardLevels.Contains(_levelIndex))
                            isHardLevel = true;

                        if (_levelIndex < UserProfile.Theme_LastUnlokedLevel)
                        {
                            level.Find("enable").gameObject.SetActive(true);
                            level.Find("checkMark").gameObject.SetActive(true);
                            if (isHardLevel)
                            {
                                level.Find("enable").GetComponent<Image>().sprite = icon_HardLevel;
                                level.Find("txt-level").GetComponent<Outline>().effectColor = new Color(131f / 255f, 35f / 255f, 195f / 255f);
                            }
                            else
                            {
                                level.Find("enable").GetComponent<Image>().sprite = icon_CompletedLevel;
                                level.Find("txt-level").GetComponent<Outline>().effectColor = new Color(131f / 255f, 64f / 255f, 0f / 255f);
                            }
                        }
                        else if (_levelIndex == UserProfile.Theme_LastUnlokedLevel)
                        {
                            level.Find("enable").gameObject.SetActive(true);
                            level.Find("checkMark").gameObject.SetActive(false);
                            if (isHardLevel)
                            {
                                level.Find("enable").GetComponent<Image>().sprite = icon_HardLevel;
                                level.Find("txt-level").GetComponent<Outline>().effectColor = new Color(131f / 255f, 35f / 255f, 195f / 255f);
                            }
                            else
                            {
                                level.Find("enable").GetComponent<Image>().sprite = icon_CurrentLevel;
                                level.Find("txt-level").GetComponent<Outline>().effectColor = new Color(57f / 255f, 103f / 255f, 0f / 255f);
                            }
                        }
                        else
                        {
                            level.Find("enable").gameObject.SetActive(false);
                            level.Find("checkMark").gameObject.SetActive(false);
                            level.Find("txt-level").GetComponent<Outline>().effectColor = new Color(95f / 255f, 95f / 255f, 95f / 255f);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Decides whether the spin is free from the stored "PaidSpinEndTime". A missing key or "0"
    /// deletes the key and makes the spin free. A stored end time in the future keeps the spin paid
    /// and starts Spin_Timer. A past or unparseable time deletes the key and makes the spin free
    /// again.
    /// </summary>
    private void SetSpinUI()
    {
        if (PlayerPrefs.HasKey("PaidSpinEndTime"))
        {
            isFreeSpin = false;
            string temp = PlayerPrefs.GetString("PaidSpinEndTime", "0");
            if (temp != "0")
            {
                System.DateTime endTimeTemp = UnbiasedTime.Instance.Now().ToUniversalTime();
                // The key exists at this point, so the fallback text is not used. If parsing
                // fails, DateTime.TryParse sets the out value to DateTime.MinValue, the remaining
                // time comes out negative, and the spin falls back to free.
                System.DateTime.TryParse(PlayerPrefs.GetString("PaidSpinEndTime", endTimeTemp.ToString()), out endTimeTemp);

                System.DateTime currentTime = UnbiasedTime.Instance.Now().ToUniversalTime();
                System.TimeSpan timer = endTimeTemp - currentTime;
                // Caps the remaining wait at the remote spin_timer hours and saves the shortened
                // end time. Example: with a cap of 4 and an end time 10 hours ahead, the stored
                // end becomes 4 hours from now.
                if (timer.TotalHours > FirebaseController.remoteConfig.spin_timer)
                {
                    endTimeTemp = currentTime.AddHours(FirebaseController.remoteConfig.spin_timer);
                    PlayerPrefs.SetString("PaidSpinEndTime", endTimeTemp.ToString());
                    timer = endTimeTemp - UnbiasedTime.Instance.Now().ToUniversalTime();
                }
                // Spin_Timer gets the remaining seconds and counts down on its own, independently
                // of this popup.
                if (timer.TotalSeconds > 0)
                {
                    isFreeSpin = false;
                    Spin_Timer.Instance.SpinTimer = timer.TotalSeconds;
                    Spin_Timer.Instance.StartSpinTimer();
                }
                else
                {
                    PlayerPrefs.DeleteKey("PaidSpinEndTime");
                    isFreeSpin = true;
                }
            }
            else
            {
                PlayerPrefs.DeleteKey("PaidSpinEndTime");
                isFreeSpin = true;
            }
        }
        else
        {
            PlayerPrefs.DeleteKey("PaidSpinEndTime");
            isFreeSpin = true;
        }
    }

    // Rescue-Ads
    private void AdMobController_OnAdVideoCompleted()
    {
        DataBaseManager.instance.UpdateAdViewData(DataBaseManager.AdResponse.Completed);
        GamePlayUI.instance.HasWatchedVideoInRescue = true;
        UserProfile.instance.UpdateLevelField(UserProfile.UpdatedLevelDataField.FreeRescue, 1);
        OnPlay(true);
    }

    private void AdMobController_OnAdVideoFailed()
    {
    }

    /// <summary>
    /// The ad path resumes at once through WatchAdPlay. The coin path waits half a second and calls
    /// RescueComplete by its string name, so renaming that method breaks the delay.
    /// </summary>
    private void OnPlay(bool CallWatchAdPlay)
    {
        if (CallWatchAdPlay)
        {
            WatchAdPlay();
        }
        else
        {
            Invoke("RescueComplete", 0.5f);
        }
    }

    /// <summary>
    /// Resumes the level after a coin rescue. It marks the rescue as used, raises the rescue count,
    /// plays the recovery animations, reports the rescue as successful, clears the game-over and
    /// completion flags, unpauses, closes this popup and restores music, panels and hints.
    /// WatchAdPlay repeats these steps, with no isRescueUsed and a second argument to
    /// OnGameRescueFinished, so the two must be kept in step.
    /// </summary>
    private void RescueComplete()
    {
        GamePlayUI.instance.HasWatchedVideoInRescue = true;
        GamePlayUI.instance.doShowTournamentRescue = true;
        GameProcess.instance.isRescueUsed = true;
        GameProcess.instance.isRescueUsedCount = GameProcess.instance.isRescueUsedCount + 1;
        if (GamePlayUI.instance.CatAndPandaCharacter.gameObject.activeInHierarchy)
        {
            GamePlayUI.instance.CatAndPandaCharacter.GetComponent<CatAndPandaAnimatorController>().PlaySadReverseAnimation();
        }
        if (GamePlayUI.instance.GirlCharacter.gameObject.activeInHierarchy)
        {
            GamePlayUI.instance.GirlCharacter.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Happy", false);
        }
        GamePlayUI.instance.OnGameRescueFinished(true);
        // These flags are cleared only after OnGameRescueFinished(true), so the level is back in
        // play before gameplay checks run again.
        GamePlay.instance.gameOver = false;
        GamePlay.instance.gameComplete = false;
        GamePlay.instance.askedOnce = false;
        GamePlay.instance.sugerCrushComplete = false;
        GameProcess.instance.levelResultCalled = false;
        GamePlayUI.instance.isGamePaused = false;
        // Closes this popup through the screen stack. The music restart and panel calls below
        // still run in this same call.
        StackManager.instance.OnBackButtonPressed(true);
        if (AudioManager.isMusicEnabled)
        {
            GamePlayUI.instance.gameplayBG.Play();
            GamePlayUI.instance.gameplayBG.DOFade(1f, 1f);
        }
        GamePlayUI.instance.ShowPowerPanel();
        GamePlayUI.instance.ShowSettingPanel();
        // Stopping before starting restarts the hint timer, so a hint does not show straight after
        // play resumes.
        MatchIndicator.instance.StopHint();
        MatchIndicator.instance.StartHint();
    }

    /// <summary>
    /// Opens the spin help screen over the popup and leaves the popup open.
    /// </summary>
    public void OnSpinHelpButtonClick()
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            StackManager.instance.SpawnUIScreen("Spin_Help");
        }
    }

    /// <summary>
    /// Pops this popup from the stack before spawning the spin screen, then destroys this object,
    /// so the rescue flow continues on the spin screen.
    /// </summary>
    public void OnSpinButtonPress(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            StackManager.instance.PopScreeen();
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton);
            StackManager.instance.SpawnUIScreen("SpinScreen");
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Locks input for 2 seconds so no other button starts during the badge animations, then plays
    /// them and fails the level.
    /// </summary>
    public void OnCloseButtonPress(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            float waitTime = 0.5f;

            InputController.instance.DisableInputForDelay(2f);
            GameUIController.instance.OnButtonTap(clickedButton);
            StartCoroutine(OnCloseOnFail());
        }
    }

    /// <summary>
    /// For the popup tagged "Rescue-Video", a video already watched here is cleared before
    /// minimizing. OnClose is called by string name after half a second, with isMinimizaPressed
    /// steering it to the minimized screen.
    /// </summary>
    public void OnMinimizeButtonPress(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(1f);
            GameUIController.instance.OnButtonTap(clickedButton);
            isMinimizaPressed = true;
            if (GamePlayUI.instance != null)
            {
                if (GamePlayUI.instance.HasWatchedVideoInRescue)
                {
                    if (transform.tag == "Rescue-Video")
                        GamePlayUI.instance.HasWatchedVideoInRescue = false;
                }
            }
            Invoke("OnClose", 0.5f);
        }
    }

    /// <summary>
    /// With internet and a rescue video ready, the watch button is hidden and its siblings
    /// btn-playon and Spin are moved into the space it leaves. Each sibling's stored
    /// per-orientation position is updated for later rotations, and the position for the current
    /// orientation is applied now. Without internet or a ready video, the popup is swapped for
    /// "CommonPopup_rescue" and destroyed.
    /// </summary>
    public void OnWatchButtonPress(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton);
            if (UserProfile.instance.isInternetAvailable() && AdMobController.Instance.IsAdAvailable(AdMobController.AdPlacement.Rescue, AdMobController.AdType.Video))
            {
                clickedButton.gameObject.SetActive(false);

                // On a boss level only btn-playon moves in landscape. The Spin button changes only
                // its portrait position.
                if (isBossLevel)
                {
                    clickedButton.parent.Find("btn-playon").GetComponent<UIRectPosition>().PortraitAnchoredPosition = new Vector2(0, 30);
                    clickedButton.parent.Find("btn-playon").GetComponent<UIRectPosition>().LandScapeAnchoredPosition = new Vector2(0, -10);
                    clickedButton.parent.Find("Spin").GetComponent<UIRectPosition>().PortraitAnchoredPosition = new Vector2(0, -160);
                    if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                    {
                        clickedButton.parent.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -10);
                    }
                    else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
                    {
                        clickedButton.parent.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 30);
                        clickedButton.parent.Find("Spin").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -160);
                    }
                }
                else if (isWithOutObjective)
                {
                    clickedButton.parent.Find("btn-playon").GetComponent<UIRectPosition>().PortraitAnchoredPosition = new Vector2(0, 75);
                    clickedButton.parent.Find("btn-playon").GetComponent<UIRectPosition>().LandScapeAnchoredPosition = new Vector2(0, 75);
                    clickedButton.parent.Find("Spin").GetComponent<UIRectPosition>().PortraitAnchoredPosition = new Vector2(0, -100);
                    if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                    {
                    }
                    else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
                    {
                        clickedButton.parent.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 75);
                        clickedButton.parent.Find("Spin").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
                    }
                }
                else
                {
                    // The default layout positions btn-playon through UIPopup_Position and not
                    // UIRectPosition, so its stored positions use that component's fields.
                    clickedButton.parent.Find("btn-playon").GetComponent<UIPopup_Position>().PortraitPostion = new Vector2(0, -10);
                    clickedButton.parent.Find("btn-playon").GetComponent<UIPopup_Position>().LandscapePosition = new Vector2(0, -45);
                    clickedButton.parent.Find("Spin").GetComponent<UIRectPosition>().PortraitAnchoredPosition = new Vector2(0, -20);
                    if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                    {
                        clickedButton.parent.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -45);
                    }
                    else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
                    {
                        clickedButton.parent.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -10);
                        clickedButton.parent.Find("Spin").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -20);
                    }
                }

                // The result arrives later through the OnAdVideoCompleted handler. The popup stays
                // open while the video plays.
                AdMobController.Instance.ShowRewardedVideo(AdMobController.AdPlacement.Rescue);
            }
            else
            {
                StackManager.instance.PopScreeen();
                StackManager.instance.SpawnUIScreen("CommonPopup_rescue");
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Locks input for 2 seconds so a double tap cannot charge the rescue twice before the popup
    /// closes.
    /// </summary>
    public void OnPlayOnButtonPress(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(2f);
            GameUIController.instance.OnButtonTap(clickedButton);
            CheckForCoinValue();
        }
    }

    /// <summary>
    /// Plays the losing animation on each event badge before failing the level. It waits 0.4 s,
    /// then for each badge fires the "LooseEvent" trigger, waits 0.2 s and plays the puff sound,
    /// then waits 1 s. Example: 3 badges take 0.4 + 0.6 + 1 = 2 s. Each badge needs an Animator
    /// component. With no badges it closes at once.
    /// </summary>
    private IEnumerator OnCloseOnFail()
    {
        if (DestroyCollection != null && DestroyCollection.Count > 0)
        {
            yield return new WaitForSeconds(0.4f);
            foreach (Transform temp in DestroyCollection)
            {
                temp.GetComponent<Animator>().SetTrigger("LooseEvent");
                yield return new WaitForSeconds(0.2f);
                StartCoroutine(GamePlay.instance.PlayClip(icon_Puff_Sound, 0f));
            }
            yield return new WaitForSeconds(1f);
        }

        // Reports the rescue as declined only after the popup is popped, so the level end runs
        // once the popup is gone.
        InputController.instance.DisableInputForDelay(1f);
        StackManager.instance.OnBackButtonPressed(true);
        GamePlayUI.instance.OnGameRescueFinished(false);
    }

    /// <summary>
    /// On minimize, the object is renamed "RescueMinimize" before it is popped and the minimized
    /// screen is spawned. Without minimize, the popup is popped and the rescue is reported as
    /// declined, ending the level.
    /// </summary>
    private void OnClose()
    {
        if (isMinimizaPressed)
        {
            name = "RescueMinimize";
            StackManager.instance.OnBackButtonPressed(true);
            StackManager.instance.SpawnUIScreen("RescueMinimize");
        }
        else
        {
            StackManager.instance.OnBackButtonPressed(true);
            GamePlayUI.instance.OnGameRescueFinished(false);
        }
    }

    /// <summary>
    /// Turns off common sync with false and shows the no-internet error message.
    /// </summary>
    private void StartThresholdTimer()
    {
        DataBaseManager.instance.DisableCommonSync(false);
        StackManager.instance.ShowMessage("txt_error", "msg_internet");
    }

    /// <summary>
    /// The price is charged when the balance is at least the price. Example: a balance of 20 and a
    /// price of 15 leave 5. The spend is recorded on the level and in analytics, and
    /// "RescueUsingGems" is raised. From the third paid rescue on the user property is set to
    /// "&gt;2". A short balance swaps this popup for the shop, opened with "Rescue", and destroys
    /// it.
    /// </summary>
    private void CheckForCoinValue()
    {
        if (UserProfile.CurrencyBalance >= coinsToRescue)
        {
            UserProfile.DeductCurrency(coinsToRescue);
            UserProfile.instance.UpdateLevelField(UserProfile.UpdatedLevelDataField.TotalCoinsSpend, coinsToRescue);
            UserProfile.UpdateCurrencyBalance();
            FirebaseController.analytics.LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.Rescue, coinsToRescue);
            // This counter is kept in PlayerPrefs, so it carries across levels and sessions.
            int rescueUsingGems = PlayerPrefs.GetInt("RescueUsingGems", 0);
            rescueUsingGems++;
            PlayerPrefs.SetInt("RescueUsingGems", rescueUsingGems);
            if (rescueUsingGems > 2)
                FirebaseController.analytics.SetUserProperty(UserProperty.RescueUser, ">2");
            OnPlay(false);
        }
        else
        {
            StackManager.instance.PopScreeen();
            StackManager.instance.OpenShopScreen("Rescue");
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Resumes the level after a rewarded video. It follows the same steps as RescueComplete but
    /// reports the finish with a second true argument and leaves isRescueUsed unchanged.
    /// </summary>
    private void WatchAdPlay()
    {
        GamePlayUI.instance.HasWatchedVideoInRescue = true;
        GamePlayUI.instance.doShowTournamentRescue = true;
        GameProcess.instance.isRescueUsedCount = GameProcess.instance.isRescueUsedCount + 1;
        if (GamePlayUI.instance.CatAndPandaCharacter.gameObject.activeInHierarchy)
        {
            GamePlayUI.instance.CatAndPandaCharacter.GetComponent<CatAndPandaAnimatorController>().PlaySadReverseAnimation();
        }
        if (GamePlayUI.instance.GirlCharacter.gameObject.activeInHierarchy)
        {
            GamePlayUI.instance.GirlCharacter.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Happy", false);
        }
        GamePlayUI.instance.OnGameRescueFinished(true, true);
        GamePlay.instance.gameOver = false;
        GamePlay.instance.gameComplete = false;
        GamePlay.instance.askedOnce = false;
        GamePlay.instance.sugerCrushComplete = false;
        GameProcess.instance.levelResultCalled = false;
        GamePlayUI.instance.isGamePaused = false;
        StackManager.instance.OnBackButtonPressed(true);
        if (AudioManager.isMusicEnabled)
        {
            GamePlayUI.instance.gameplayBG.Play();
            GamePlayUI.instance.gameplayBG.DOFade(1f, 1f);
        }
        GamePlayUI.instance.ShowPowerPanel();
        GamePlayUI.instance.ShowSettingPanel();
        MatchIndicator.instance.StopHint();
        MatchIndicator.instance.StartHint();
    }

    /// <summary>
    /// Mirrors the three subscriptions in OnEnable, so every enable and disable pair leaves no
    /// handler behind on the static events.
    /// </summary>
    private void OnDisable()
    {
        AdMobController.OnAdVideoCompleted -= AdMobController_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed -= AdMobController_OnAdVideoFailed;
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }
}
