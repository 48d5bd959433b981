/*
 * Prepares and drives the screen shown before a level starts. On each enable it loads the current
 * level's XML and fills the objective panel from its flags. It shows the level's stars, works out
 * which of boosts 7 to 10 are unlocked, and offers a rewarded video and trophy-tournament rewards.
 * The player's boost choices live in powerDetails and trophyPowerDetails, which StartGame hands to
 * a GameProcess component added to the gameplay panel before this window is despawned.
 * displayObjectives renames the child slots it fills, and OnDisable renames them back to
 * "objective-N", because free slots are found by those names on the next enable. The first-time
 * help overlay shares Handparent, blackbg and ShowBoostHelpNo between onShowBoostHelp,
 * SetPowerData, onHideBoostHelp and OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class BoostScreen : MonoBehaviour, INavigationController
{
    /// <summary>
    /// Filled 0.1 s after each enable by SetTitleText with the localized level label.
    /// </summary>
    public Text levelTitle;
    /// <summary>
    /// Holds the generic objective slots named objective-1 and up, plus an ObjectiveContent child.
    /// Boss levels hide the whole container; table, ice-bag and pretzel orders hide only
    /// ObjectiveContent.
    /// </summary>
    public Transform ObjectiveRootContainer;
    /// <summary>
    /// Background sprites for TableObjectiveContainer, chosen by order ids 33, 42 and 43
    /// respectively.
    /// </summary>
    public Sprite cakeOjecectiveSprite;
    public Sprite popsicleOjecectiveSprite;
    public Sprite yogurtOjecectiveSprite;
    /// <summary>
    /// A second set of objective-N slots used only by order ids 33, 41, 42 and 43. Its Image is
    /// enabled while such an order is shown and disabled again in OnDisable.
    /// </summary>
    public Transform TableObjectiveContainer;
    /// <summary>
    /// Moved to x -96 when any ordinary order fills a root slot and back to x -225 in OnDisable.
    /// Its children are reset the same way as the table slots.
    /// </summary>
    public Transform dustbinContainer;
    /// <summary>
    /// At most one of these three panels is turned on, by objective flag 8 or 10 in
    /// displayObjectives, and OnDisable turns all three off.
    /// </summary>
    public GameObject BossObjectiveContainer;
    public GameObject YetiObjectiveContainer;
    public GameObject SmallYetiObjectiveContainer;
    /// <summary>
    /// Set by displayObjectives when objective flag 8 or 10 is on, and passed to the video reward
    /// popup.
    /// </summary>
    private bool isBossLevel = false;
    /// <summary>
    /// Shown by OnEnable only when a boost-screen video ad is available. Its parent also holds
    /// btn-play, where SetTrophyOnPlayButton finds the trophy badge.
    /// </summary>
    public GameObject btnVideo;
    /// <summary>
    /// Single-count panels for order ids 40 and 48; both are hidden again in OnDisable.
    /// </summary>
    public Transform IceBagContainer,PretzelObjectiveContainer;
    public GameObject Trolly,Table;
    /// <summary>
    /// Objective flags parsed from the level XML's comma list. displayObjectives replaces this
    /// array with the parsed one, so its length follows the XML and indexes above 2 are
    /// length-checked before use.
    /// </summary>
    private bool[] objectives = new bool[5];
    /// <summary>
    /// Parallel with orderCounts: entry i pairs an order id from Orders/No with its target count
    /// from Orders/Counts, filled only when flag 2 is on.
    /// </summary>
    private List<int> orderNo = new List<int>();
    private List<int> orderCounts = new List<int>();
    /// <summary>
    /// Per-boost state for ids 7 to 10, rebuilt by GetPowerData and toggled by OnPowerClick.
    /// StartGame passes these same objects to GameProcess.
    /// </summary>
    [HideInInspector]
    public List<PowerDetails> powerDetails = new List<PowerDetails>();
    /// <summary>
    /// Rewards from the running trophy tier, added as unlocked entries and passed to GameProcess
    /// alongside powerDetails.
    /// </summary>
    public List<PowerDetails> trophyPowerDetails = new List<PowerDetails>();
    public Transform powerContainer;
    /// <summary>
    /// Coin price per boost, indexed by id minus 7: power-7 costs 10, power-8 costs 8, power-9
    /// costs 15 and power-10 costs 10.
    /// </summary>
    private List<int> powerCostValues = new List<int>() { 10, 8, 15, 10 };

    public AudioClip powerTapSound;
    /// <summary>
    /// The help pointer. It moves under the highlighted boost while help shows and returns under
    /// BoostHelpBox in onHideBoostHelp and OnDisable; OnDisable also clears it.
    /// </summary>
    private Transform Handparent;
    /// <summary>
    /// Set when any BlockTag in the level holds a value from 53 to 58. It switches the stone
    /// objective to its themed sprite and is cleared at the end of OnEnable.
    /// </summary>
    private bool isTripleLayerStoneUsed;
    /// <summary>
    /// Id of the boost whose first-time help is active, or 0. While it matches a boost that is
    /// already selected, OnPowerClick will not deselect that boost.
    /// </summary>
    private int ShowBoostHelpNo;
    private Transform blackbg;
    private bool isHelpShown;
    /// <summary>
    /// Level XML loaded by displayObjectives and read again by setOrderSprite for order id 41, so
    /// it has to be loaded before any order sprite is set.
    /// </summary>
    private XDocument xDoc;
    /// <summary>
    /// Bird sound object created for objective flag 4 and destroyed in OnDisable.
    /// </summary>
    private GameObject birdSound;
    /// <summary>
    /// Runs once, before any enable, so the tap particle child and the price labels of power-7 to
    /// power-10 are set a single time. The label for power-n comes from powerCostValues[n - 7]; for
    /// example, power-8 shows 8.
    /// </summary>
    void Awake()
    {
        for (int i = 7; i <= 10; i++)
        {
            Transform _Particles = powerContainer.Find("power-" + i + "/particle_power");
            _Particles.Find("boost_tap_tablet").gameObject.SetActive(true);
            powerContainer.Find("power-" + i + "/add-button/txt-value").GetComponent<Text>().text = powerCostValues[i - 7].ToString();
        }
    }
    /// <summary>
    /// Rebuilds all screen state each time the screen is shown. displayObjectives runs before
    /// GetPowerData, and on boss levels it swaps which of power-9 and power-10 is visible. The
    /// video button is set after GetPowerData, so ad availability decides its final state.
    /// </summary>
    void OnEnable()
    {
        // Ad events are subscribed here and removed in OnDisable, so rewards are only handled
        // while the screen is active.
        AdMobController.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;
        // Per-level state is cleared so values from the previous level do not carry over. The
        // objective array and order lists are replaced again by displayObjectives.
        isBossLevel = false;
        powerDetails.Clear();
        trophyPowerDetails.Clear();
        orderNo = new List<int>();
        orderCounts = new List<int>();
        objectives = new bool[5];
        Invoke("SetTitleText", 0.1f);
        displayObjectives();
        displayStars();
        // In LandscapeLeft the content is raised to y 100 when a user is logged in and to y 70
        // otherwise. Other orientations keep the laid-out position until the orientation handler
        // runs.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            if (FacebookManager.instance.isUserLoggedIn())
                transform.Find("BoostScreen-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 100f);
            else
                transform.Find("BoostScreen-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 70);
        }
        // Removed again in OnDisable, so the handler only runs while the screen is active.
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelComplete;
        GetPowerData();
        // In a special episode with a Valentine theme, power-10 shows img-power_T instead of
        // img-power. In every other case the plain image is restored, because the same object is
        // reused across enables.
        if (EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode && UserProfile.CurrentTheme.Contains("Valentine"))
        {
            if (transform.Find("BoostScreen-Content/MainContent/power-panel/power-10") != null)
            {
                transform.Find("BoostScreen-Content/MainContent/power-panel/power-10/img-power").gameObject.SetActive(false);
                transform.Find("BoostScreen-Content/MainContent/power-panel/power-10/img-power_T").gameObject.SetActive(true);
            }
        }
       
        else if (transform.Find("BoostScreen-Content/MainContent/power-panel/power-10")!=null)
        {
            transform.Find("BoostScreen-Content/MainContent/power-panel/power-10/img-power").gameObject.SetActive(true);
            transform.Find("BoostScreen-Content/MainContent/power-panel/power-10/img-power_T").gameObject.SetActive(false);
        }

        // Checked after GetPowerData, which may have hidden the button, so this line decides
        // whether the button shows.
        if (AdMobController.Instance.IsAdAvailable(AdMobController.AdPlacement.BoostScreen,AdMobController.AdType.Video))
            btnVideo.SetActive(true);
        else
            btnVideo.SetActive(false);

        SetTrophyOnPlayButton();
        // The tournament help is offered only while Show_PreviousLevel_Help is unset or 0. The
        // condition groups as (entry count started and Star tournament) or (star timer still
        // running). Input stays off until CheckForTournamentHelp runs a second later and turns it
        // back on.
        if (!(PlayerPrefs.GetInt("Show_PreviousLevel_Help", 0) != 0))
        {
            if (Singleton<LeagueManager>.Instance.DoEntryCountStarted && LeagueManager.CurrentTournament.Equals(LeaderBoardTournaments.Star) || Singleton<StarTournamentTimerController>.Instance.TournamentRemainingTime > 0)
            {
                InputController.instance.DisableInput();
                Invoke("CheckForTournamentHelp", 1);
            }
        }
        // Cleared only after displayObjectives has used it, so the next enable starts from false.
        isTripleLayerStoneUsed = false;
    }

    /// <summary>
    /// Turns input back on first, then opens the star tournament help only if the current level
    /// already has at least one star. Setting Show_PreviousLevel_Help to 1 stops OnEnable from
    /// scheduling it again. A level with no stars leaves the flag unset, so a later enable can try
    /// again.
    /// </summary>
    private void CheckForTournamentHelp()
    {
        InputController.instance.EnableInput();
         LevelData thisLevelDataa = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, string.Empty);
        if (thisLevelDataa != null && thisLevelDataa.LevelStar > 0)
        {
            PlayerPrefs.SetInt("Show_PreviousLevel_Help", 1);
            GameObject pre = StackManager.instance.SpawnUIScreen("StarTournament_Help", false);
            // The popup is parented under Stars-Content, which displayStars has already activated,
            // and placed at y -120 with a 5000 by 5000 size.
            pre.transform.SetParent(transform.Find("BoostScreen-Content/MainContent/Stars-Content"), false);
            pre.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -120, 0);
            pre.GetComponent<RectTransform>().sizeDelta = new Vector2(5000, 5000);
            pre.GetComponent<StarTournament_Help>().thisLevelData = thisLevelDataa;
        }
    }

    void SetTrophyOnPlayButton()
    {
        // Status values 1 to 2, 3 to 4, and above 4 choose which of three badge children is shown.
        int state = Singleton<TrophyTournamentManager>.Instance.GetTrophyStatus();
        Transform _TrophyBtn = btnVideo.transform.parent.Find("btn-play").Find("Trophy");
        _TrophyBtn.gameObject.SetActive(false);
        // The badge shows only when all of these hold: no special theme runs, the last unlocked
        // level is above the trophy minimum, the trophy timer has time left, the status is
        // positive, and the current level is past the last trophy level and at or beyond the last
        // unlocked level. GetPowerData uses the same test for trophy rewards.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel && Singleton<Trophy_Timer>.Instance.TrophyTime > 0 && Singleton<TrophyTournamentManager>.Instance != null && state > 0 && UserProfile.CurrentLevel >= (Singleton<TrophyTournamentManager>.Instance.GetLastTrophyLevel() + 1) && UserProfile.CurrentLevel >= UserProfile.LastUnlokedLevel)
        {
            // Child "1" marks status 1 or 2, "2" marks 3 or 4, and "3" marks anything above 4; for
            // example, status 4 shows child 2. Status 0 or less never reaches here, so the badge
            // stays hidden.
            if (state == 1 || state == 2)
            {
                _TrophyBtn.Find("1").gameObject.SetActive(true);
                _TrophyBtn.Find("2").gameObject.SetActive(false);
                _TrophyBtn.Find("3").gameObject.SetActive(false);
            }
            else if (state == 3 || state == 4)
            {
                _TrophyBtn.Find("1").gameObject.SetActive(false);
                _TrophyBtn.Find("2").gameObject.SetActive(true);
                _TrophyBtn.Find("3").gameObject.SetActive(false);
            }
            else if (state > 4)
            {
                _TrophyBtn.Find("1").gameObject.SetActive(false);
                _TrophyBtn.Find("2").gameObject.SetActive(false);
                _TrophyBtn.Find("3").gameObject.SetActive(true);
            }

            _TrophyBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Decides which boosts are unlocked and stores that in PlayerPrefs keys Power_7_Status to
    /// Power_10_Status. It then rebuilds powerDetails and trophyPowerDetails, redraws each boost
    /// tile, and may schedule the first-time help. The unlock levels are 7, 12, 14 and 24 for
    /// boosts 7, 8, 9 and 10.
    /// </summary>
    public void GetPowerData()
    { 
        // Under a special theme a boost unlocks only once the last unlocked level is strictly
        // above its unlock level; for example, last unlocked 13 unlocks boosts 7 and 8. No help is
        // scheduled here, and a status already set to 1 is never set back.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            OrientationDetector.instance.DebugLogError("special episode");

            if (UserProfile.LastUnlokedLevel > 7)
            {
                PlayerPrefs.SetInt("Power_7_Status", 1);
            }

            if (UserProfile.LastUnlokedLevel > 12)
            {
                PlayerPrefs.SetInt("Power_8_Status", 1);
            }
            
            if (UserProfile.LastUnlokedLevel > 14)
            {
                PlayerPrefs.SetInt("Power_9_Status", 1);
            }
            
            if (UserProfile.LastUnlokedLevel > 24)
            {
                PlayerPrefs.SetInt("Power_10_Status", 1);
            }
        }
        else
        {
            // Each block below runs only while its boost is still stored as locked. A boost
            // unlocks when the player is on its unlock level or has passed it. Help is scheduled
            // only on a first attempt at that level as the newest unlocked level; for example,
            // level 12 with last unlocked 12 and no retries sets ShowBoostHelpNo to 8.
            LevelData thisLevelDataa = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, string.Empty);
            if (PlayerPrefs.GetInt("Power_7_Status", 0) == 0)
            {    
                if (UserProfile.CurrentLevel == 7 || UserProfile.LastUnlokedLevel > 7)
                { 
                    if (UserProfile.CurrentLevel == 7 && UserProfile.LastUnlokedLevel == 7 && thisLevelDataa.LevelRetry == 0)
                    {
                        ShowBoostHelpNo = 7;
                    }
                    PlayerPrefs.SetInt("Power_7_Status", 1);
                }
                else
                {
                    // Below the unlock level, the status is written as 0 only when that level's
                    // data exists with a retry count of 0; the key was already 0 for this branch
                    // to run.
                    var prevLevelData = UserProfile.instance.GetLevelData(7, string.Empty);
                    if (UserProfile.CurrentLevel < 7 && prevLevelData is  { LevelRetry: 0 })
                    {
                        PlayerPrefs.SetInt("Power_7_Status", 0);
                    }
                }

                // Hidden whenever this boost was still locked when the check began. When called
                // from OnEnable, the ad check that follows sets the button again.
                btnVideo.SetActive(false);
            }

            if (PlayerPrefs.GetInt("Power_8_Status", 0) == 0)
            {
                if (UserProfile.CurrentLevel == 12 || UserProfile.LastUnlokedLevel > 12)
                { 
                    if (UserProfile.CurrentLevel == 12 && UserProfile.LastUnlokedLevel == 12 && thisLevelDataa.LevelRetry == 0)
                    {
                        ShowBoostHelpNo = 8;
                    }
                    PlayerPrefs.SetInt("Power_8_Status", 1);
                }
                else
                {
                    var prevLevelData  = UserProfile.instance.GetLevelData(12, string.Empty);
                    if (UserProfile.CurrentLevel < 12 && prevLevelData is  { LevelRetry: 0 })
                    {
                        PlayerPrefs.SetInt("Power_8_Status", 0);
                    }
                }

                btnVideo.SetActive(false);
            }

            if (PlayerPrefs.GetInt("Power_9_Status", 0) == 0)
            {
                if (UserProfile.CurrentLevel == 14 || UserProfile.LastUnlokedLevel > 14)
                {
                    if (UserProfile.CurrentLevel == 14 && UserProfile.LastUnlokedLevel == 14 && thisLevelDataa.LevelRetry == 0)
                        ShowBoostHelpNo = 9;
                    PlayerPrefs.SetInt("Power_9_Status", 1);
                }
                else
                {
                    var prevLevelData  = UserProfile.instance.GetLevelData(14, string.Empty);
                    if (UserProfile.CurrentLevel < 14 && prevLevelData is  { LevelRetry: 0 })
                    {
                        PlayerPrefs.SetInt("Power_9_Status", 0);
                    }
                }

                btnVideo.SetActive(false);
            }

            if (PlayerPrefs.GetInt("Power_10_Status", 0) == 0)
            {
                if (UserProfile.CurrentLevel == 24 || UserProfile.LastUnlokedLevel > 24)
                {
                    if (UserProfile.CurrentLevel == 24 && UserProfile.LastUnlokedLevel == 24 && thisLevelDataa.LevelRetry == 0)
                    {
                        ShowBoostHelpNo = 10;
                    }
                    PlayerPrefs.SetInt("Power_10_Status", 1);
                }
                else
                {
                    var prevLevelData  = UserProfile.instance.GetLevelData(24, string.Empty);
                    if (UserProfile.CurrentLevel < 24 && prevLevelData is { LevelRetry: 0 })
                    {
                        PlayerPrefs.SetInt("Power_10_Status", 0);
                    }
                }
                btnVideo.SetActive(false);
            }
        }
        // For each boost, the profile's stored count is copied into an existing entry or a new
        // entry is appended, and a locked boost is forced to unselected. Boosts with no profile
        // data get no entry, and SetPowerData then draws them as locked.
        for (int i = 7; i <= 10; i++)
        {
            PowerData _tempPowerData = UserProfile.instance.GetPowerDetails(i);
            // A missing status key reads as 0 and counts as locked.
            bool _isLocked = (PlayerPrefs.GetInt("Power_" + i + "_Status", 0) == 0) ? true : false;
            if (_tempPowerData != null)
            {
                // Matching by id keeps one entry per boost when GetPowerData runs again without
                // the list being cleared.
                int index = powerDetails.FindIndex(o => o.power_id == _tempPowerData._powerId);
                if (index != -1)
                {
                    powerDetails[index].power_count = _tempPowerData._powerCount;
                    powerDetails[index].isLocked = _isLocked;
                    if (_isLocked)
                        powerDetails[index].isUsed = false;
                }
                else
                {
                    powerDetails.Add(new PowerDetails(i, _tempPowerData._powerCount, _isLocked, 0, false, false, 0, false));
                }
            }
            SetPowerData(i);
        }

        // TrophyStatusCount picks the reward tier: below 3 gives tier 1, 3 or 4 gives tier 2, and
        // 5 or more gives tier 3. Tier n reads reward list n - 1, so a count of 4 reads reward[1].
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel && Singleton<TrophyTournamentManager>.Instance != null && Singleton<Trophy_Timer>.Instance.TrophyTime > 0 && Singleton<TrophyTournamentManager>.Instance.GetTrophyStatus() > 0 && UserProfile.CurrentLevel >= (Singleton<TrophyTournamentManager>.Instance.GetLastTrophyLevel() + 1) && UserProfile.CurrentLevel >= UserProfile.LastUnlokedLevel)
        {
            List<List<RewardDetails>> myTot = Singleton<TrophyTournamentManager>.Instance.CurrentTournamentDetails.reward;
            int TrophyStatus = Singleton<TrophyTournamentManager>.Instance.TrophyStatusCount;
            int myValue = 0;
            if (TrophyStatus < 3)
                myValue = 1;
            else if (TrophyStatus < 5)
                myValue = 2;
            else
                myValue = 3;

            List<RewardDetails> tempList = myTot[myValue - 1];
            foreach(RewardDetails r in tempList)
            {
                // Each reward becomes an unlocked entry holding the reward id and its Value, with
                // the sixth constructor argument true, unlike the entries built for powerDetails.
                trophyPowerDetails.Add(new PowerDetails((int)r.Id, 0, false, 0, false, true, r.Value, false));
            }
        }

        // Help starts only when the scheduled boost is not yet selected and has a positive count.
        // Otherwise ShowBoostHelpNo is reset, so OnPowerClick and SetPowerData treat help as off.
        if(ShowBoostHelpNo > 0 && !powerDetails.Find(o => o.power_id == ShowBoostHelpNo).isUsed && powerDetails.Find(o => o.power_id == ShowBoostHelpNo).power_count > 0)
        {
            // Input is held for one second, which covers the 0.7 s wait inside onShowBoostHelp.
            InputController.instance.DisableInputForDelay(1f);
            StartCoroutine(onShowBoostHelp(ShowBoostHelpNo, 0.7f));
        }
        else
        {
            ShowBoostHelpNo = 0;
        }
    }
    /// <summary>
    /// Redraws one boost tile from its powerDetails entry. An unlocked boost shows the checkmark
    /// when selected, the count button when unselected with a count above 0, and the add (price)
    /// button when unselected with a count of 0. A missing or locked entry shows the lock, hides
    /// all three buttons and the tap particle, and still writes the profile count into the hidden
    /// count text.
    /// </summary>
    public void SetPowerData(int powerNumber)
    {
        Transform _tempPower = powerContainer.Find("power-" + powerNumber);
        PowerDetails _power = powerDetails.Find(o => o.power_id == powerNumber);
        if (_tempPower != null)
        {
            if (_power != null && !_power.isLocked)
            {
                // Selecting the boost that the help points at closes the overlay; ShowBoostHelpNo
                // itself stays set.
                if(ShowBoostHelpNo > 0 && _power.isUsed)
                {
                    onHideBoostHelp();
                }
                _tempPower.Find("img-locked").gameObject.SetActive(false);
                _tempPower.Find("checkmark").gameObject.SetActive(_power.isUsed);
                // For example, unselected with count 0 shows only the add button, and with count 2
                // shows only the count button reading 2.
                _tempPower.Find("add-button").gameObject.SetActive(_power.isUsed ? false : ((_power.power_count > 0) ? false : true));
                _tempPower.Find("count-button").gameObject.SetActive(_power.isUsed ? false : ((_power.power_count > 0) ? true : false));
                _tempPower.Find("count-button/txt-count").GetComponent<Text>().text = _power.power_count.ToString();
            }
            else
            {
                _tempPower.Find("checkmark").gameObject.SetActive(false);
                _tempPower.Find("add-button").gameObject.SetActive(false);
                _tempPower.Find("count-button").gameObject.SetActive(false);
                _tempPower.Find("count-button/txt-count").GetComponent<Text>().text = UserProfile.instance.GetPowerCount(powerNumber).ToString();
                _tempPower.Find("img-locked").gameObject.SetActive(true);
                _tempPower.Find("particle_power").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Blocks input for the delay, then highlights one boost. The setup is skipped when blackbg is
    /// already active, so a second call while help is visible changes only isHelpShown.
    /// </summary>
    IEnumerator onShowBoostHelp(int powerNumber, float delaytime = 0.7f)
    {
        InputController.instance.DisableInput();
        yield return new WaitForSeconds(delaytime);
        InputController.instance.EnableInput();


        isHelpShown = true;
        Transform powerObj = powerContainer.Find("power-" + powerNumber);
        blackbg = powerContainer.Find("blackbg");
        if (!blackbg.gameObject.activeSelf)
        {
            // The layout group is switched off before reordering so that moving siblings changes
            // only draw order, not tile positions. blackbg is moved last and then the boost, so
            // the boost draws above the dark background.
            powerContainer.GetComponent<HorizontalLayoutGroup>().enabled = false;
            blackbg.SetAsLastSibling();
            powerObj.SetAsLastSibling();
            blackbg.gameObject.SetActive(true);
            // The pointer is reparented under the boost and placed at its position, which is why
            // it has to be moved back under BoostHelpBox when help ends.
            Handparent = blackbg.Find("BoostHelpBox/handParent");
            Handparent.SetParent(powerObj);
            Handparent.SetAsLastSibling();
            Handparent.position = powerObj.position;
            Handparent.gameObject.SetActive(true);
            
            // Each boost id has its own localized help text key; ids outside 7 to 10 leave the
            // text unchanged.
            if (powerNumber == 7)
                blackbg.Find("BoostHelpBox/girl1/HelpBox/HelpText").GetComponent<Text>().setTextWithID("txt_pwrPurchse8");
            else if (powerNumber == 8)
                blackbg.Find("BoostHelpBox/girl1/HelpBox/HelpText").GetComponent<Text>().setTextWithID("txt_pwrPurchse6");
            else if (powerNumber == 9)
                blackbg.Find("BoostHelpBox/girl1/HelpBox/HelpText").GetComponent<Text>().setTextWithID("txt_pwrPurchse5");
            else if (powerNumber == 10)
                blackbg.Find("BoostHelpBox/girl1/HelpBox/HelpText").GetComponent<Text>().setTextWithID("txt_pwrPurchse9");

        }
    }

    /// <summary>
    /// Undoes the help overlay: the pointer goes back under BoostHelpBox and blackbg is hidden,
    /// while the layout group stays disabled. It also runs when help was never shown. Handparent is
    /// only non-null after onShowBoostHelp has set blackbg.
    /// </summary>
    void onHideBoostHelp()
    {
        powerContainer.GetComponent<HorizontalLayoutGroup>().enabled = false;
        if (Handparent != null)
        {
            Handparent.SetParent(blackbg.Find("BoostHelpBox"));
        }
        if (blackbg != null)
            blackbg.gameObject.SetActive(false);

        if (isHelpShown)
        {
            isHelpShown = false;
        }
    }

    /// <summary>
    /// Turns input back on and shows the localized no-internet message.
    /// </summary>
    void CallInternetPopup()
    {
        
        InputController.instance.EnableInput();
        StackManager.instance.ShowMessage("txt_error", "msg_internet", false);
    }

    /// <summary>
    /// Handles a tap on boost tile powerNumber, from 7 to 10; locked or unknown boosts ignore it.
    /// With a stored count above 0 the tap toggles selection. With a count of 0 it buys one boost
    /// for coins and selects it, and a second tap on a boost bought this way refunds it and
    /// deselects it.
    /// </summary>
    public void OnPowerClick(int powerNumber)
    {
        PowerDetails _tempPower = powerDetails.Find(o => o.power_id == powerNumber);
        if (_tempPower != null)
        {
            if (!_tempPower.isLocked)
            {
                // Input is blocked for 0.5 s after each tap on an unlocked boost.
                InputController.instance.DisableInputForDelay(0.5f);
                Transform _tempPowerTransofrm = powerContainer.Find("power-" + powerNumber);
                if (_tempPower.power_count > 0)
                {
                    // The toggle is allowed unless help is on for this boost and the boost is
                    // already selected. During first-time help the player can therefore select the
                    // boost but not deselect it.
                    if (ShowBoostHelpNo == 0 || ShowBoostHelpNo != _tempPower.power_id || (ShowBoostHelpNo == _tempPower.power_id && !_tempPower.isUsed))
                    {
                        if (!_tempPower.isUsed)
                        {
                            // Turning the particle off and on again restarts it on each selection.
                            _tempPowerTransofrm.Find("particle_power").gameObject.SetActive(false);
                            _tempPowerTransofrm.Find("particle_power").gameObject.SetActive(true);

                            if (AudioManager.isSoundEnabled)
                                transform.audioSource().PlayOneShot(powerTapSound);
                        }
                        else
                        {
                            if (AudioManager.isSoundEnabled)
                                GameUIController.instance.transform.audioSource().PlayOneShot(GameUIController.instance.ButtonTapSound2);
                        }
                        _tempPower.isUsed = !_tempPower.isUsed;
                        SetPowerData(_tempPower.power_id);
                    }
                }
                else if (_tempPower.isFromDirectPurchase)
                {
                    _tempPower.isFromDirectPurchase = false;
                    UserProfile.AddCurrency(powerCostValues[powerNumber - 7], false, "Purchased", null);
                    UserProfile.UpdateCurrencyBalance();
                    UserProfile.instance.SetPowerCount(powerNumber, UserProfile.instance.GetPowerCount(powerNumber) - 1, false);
                    _tempPower.isUsed = !_tempPower.isUsed;
                    SetPowerData(_tempPower.power_id);
                    if (AudioManager.isSoundEnabled)
                        GameUIController.instance.transform.audioSource().PlayOneShot(GameUIController.instance.ButtonTapSound2);
                }
                else
                {
                    if (AudioManager.isSoundEnabled)
                        transform.audioSource().PlayOneShot(powerTapSound);
                    // Buying needs a balance at least equal to the price from powerCostValues. The
                    // boost is selected and redrawn before isFromDirectPurchase is set and the
                    // profile count is raised by one.
                    if (UserProfile.CurrencyBalance >= powerCostValues[powerNumber - 7])
                    {
                        UserProfile.DeductCurrency(powerCostValues[powerNumber - 7], false);
                        UserProfile.UpdateCurrencyBalance();
                        _tempPower.isUsed = !_tempPower.isUsed;
                        SetPowerData(_tempPower.power_id);
                        _tempPower.isFromDirectPurchase = true;
                        UserProfile.instance.SetPowerCount(powerNumber, UserProfile.instance.GetPowerCount(powerNumber) + 1, false);
                    }
                    else
                    {
                        // The shop is opened with a source tag of BoostScreen followed by the
                        // boost id, for example BoostScreen9.
                        StackManager.instance.OpenShopScreen("BoostScreen" + powerNumber);
                    }
                }
            }
        }
    }

    public void SetPosition()
    {

    }

    /// <summary>
    /// Replaces ### in the txt_level text with the current level number.
    /// </summary>
    void SetTitleText()
    {
        levelTitle.setFormattedTextWithID("txt_level",new TextFormation("###",UserProfile.CurrentLevel.ToString()));
    }

    /// <summary>
    /// Repositions the content after an orientation change, outside special episodes only: y 100
    /// when a user is logged in, otherwise y 80, in landscape-left and in other orientations alike.
    /// </summary>
    public void HandleOnOrientationChangedLevelComplete(ScreenOrientation obj)
    {
        if (EpisodeScreenManager.instance != null)
        {
            if (!EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
            {
                if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                {
                    if (FacebookManager.instance.isUserLoggedIn())
                        transform.Find("BoostScreen-Content").GetComponent<RectTransform>().anchoredPosition =
                            new Vector2(0f, 100f);
                    else
                        transform.Find("BoostScreen-Content").GetComponent<RectTransform>().anchoredPosition =
                            new Vector2(0f, 80f);
                }
                else
                {
                    if (FacebookManager.instance.isUserLoggedIn())
                        transform.Find("BoostScreen-Content").GetComponent<RectTransform>().anchoredPosition =
                            new Vector2(0f, 100f);
                    else
                        transform.Find("BoostScreen-Content").GetComponent<RectTransform>().anchoredPosition =
                            new Vector2(0f, 80f);
                }
            }
        }
    }

    /// <summary>
    /// Lights star-1 to star-3 by scaling each star-active image to one or zero. The star count
    /// comes from the current level's entry in the theme list or the regular list. A level other
    /// than the newest unlocked one shows at least one star: 0 stars on level 5 with level 8
    /// unlocked shows 1, while 0 stars on the newest level shows none. A level missing from the
    /// list shows no stars.
    /// </summary>
    void displayStars()
    {
        int currentLevelIndex = -1;
            
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            currentLevelIndex = UserProfile.ThemelevelDetails.FindIndex(o => o.LevelNo == UserProfile.CurrentLevel);
        
        }
        else
        { 
            currentLevelIndex = UserProfile.LevelDetails.FindIndex(o => o.LevelNo == UserProfile.CurrentLevel);
       
        }


        int total = 0;
        if (currentLevelIndex != -1)
        {

            if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
            {
                total = UserProfile.ThemelevelDetails[currentLevelIndex].LevelStar;
                total = UserProfile.ThemelevelDetails[currentLevelIndex].LevelNo != UserProfile.Theme_LastUnlokedLevel ? total == 0 ? 1 : total : total;
            }
            else
            {
                total = UserProfile.LevelDetails[currentLevelIndex].LevelStar;
                total = UserProfile.LevelDetails[currentLevelIndex].LevelNo != UserProfile.LastUnlokedLevel ? total == 0 ? 1 : total : total;
            }
           
        }
        Transform _starBack = transform.Find("BoostScreen-Content/MainContent/Stars-Content/Stars-Back");
        // Stars-Content is activated here; it is also the parent CheckForTournamentHelp uses for
        // its popup.
        _starBack.parent.gameObject.SetActive(true);
        for (int i = 1; i <= 3; i++)
        {
            _starBack.Find("star-" + i + "/star-active").localScale = (total >= i) ? Vector3.one : Vector3.zero;
        }
    }

    /// <summary>
    /// Runs when a rewarded video finishes while the screen is active. It passes 1 to the profile's
    /// free-coin update and records the completion, then opens BoostVideoReward with this screen
    /// and isBossLevel.
    /// </summary>
    void SupersonicAds_OnAdVideoCompleted()
    {
        UserProfile.instance.UpdateFreeCoinsInLevel(1);
        DataBaseManager.instance.UpdateAdViewData(DataBaseManager.AdResponse.Completed);
        InputController.instance.DisableInputForDelay(1f);
        StackManager.instance.SpawnUIScreen("BoostVideoReward", false).GetComponent<BoostVideoReward>().SetVariables(gameObject,isBossLevel);
       
    }

    /// <summary>
    /// A failed video only records the failure; the video button stays as ShowVideoAd left it.
    /// </summary>
    void SupersonicAds_OnAdVideoFailed()
    {
        DataBaseManager.instance.UpdateAdViewData(DataBaseManager.AdResponse.Failed);
    }

    /// <summary>
    /// Resets everything that displayObjectives and the help overlay changed, so the next OnEnable
    /// finds the same hierarchy. Visibility goes back to power-10 shown and power-9 hidden, undoing
    /// the boss-level swap.
    /// </summary>
    void OnDisable()
    {
        AdMobController.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;

        // The pointer is moved back before the help is hidden so it sits under BoostHelpBox for
        // the next help.
        if (Handparent != null)
        {
            Handparent.SetParent(blackbg.Find("BoostHelpBox"));
            Handparent = null;
        }

        // Clearing ShowBoostHelpNo here means the next enable starts with help off.
        ShowBoostHelpNo = 0;
        onHideBoostHelp();
        powerContainer.Find("power-10").gameObject.SetActive(true);
        powerContainer.Find("power-9").gameObject.SetActive(false);
        ObjectiveRootContainer.gameObject.SetActive(true);
        ObjectiveRootContainer.Find("ObjectiveContent").gameObject.SetActive(true);
        TableObjectiveContainer.GetComponent<Image>().enabled = false;
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelComplete;
        powerContainer.Find("power-7/particle_power").gameObject.SetActive(false);
        powerContainer.Find("power-8/particle_power").gameObject.SetActive(false);
        powerContainer.Find("power-9/particle_power").gameObject.SetActive(false);
        powerContainer.Find("power-10/particle_power").gameObject.SetActive(false);
        PretzelObjectiveContainer.gameObject.SetActive(false);
        IceBagContainer.gameObject.SetActive(false);
        // Set to null; OnEnable creates new ones before they are read.
        orderNo = null;
        orderCounts = null;
        objectives = null;
        if (birdSound != null)
        {
            Destroy(birdSound);
            birdSound = null;
        }
        // Slots in the root container are renamed back to objective-1, objective-2 and so on in
        // sibling order, skipping ObjectiveContent, because displayObjectives finds free slots by
        // those names and renames the ones it fills. Running tweens are stopped, and each image is
        // returned to position 0,0 with size 65 by 65, undoing the jelly layout.
        int i = 1;
        foreach (Transform child in ObjectiveRootContainer)
        {
            if (child.name != "ObjectiveContent")
            {
                iTween.Stop(child.gameObject, true);
                child.gameObject.SetActive(false);
                child.name = "objective-" + String.Concat(i);
                child.Find("txt-Count").gameObject.SetActive(true);
                child.Find("img-status").gameObject.SetActive(false);
                child.Find("img-objective").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
                child.Find("img-objective").GetComponent<RectTransform>().sizeDelta = new Vector2(65f, 65f);
                i++;
            }
        }
        // Table and dustbin slots are renamed the same way, and their count backgrounds are shown
        // again.
        int j = 1;
        foreach (Transform _order in TableObjectiveContainer)
        {
            iTween.Stop(_order.gameObject, true);
            _order.gameObject.SetActive(false);
            _order.name = "objective-" + String.Concat(j);
            _order.Find("txt-Count").gameObject.SetActive(true);
            _order.transform.Find("img-count-bg").gameObject.SetActive(true);
            _order.Find("img-status").gameObject.SetActive(false);
            j++;
        }
        int k = 1;
        foreach (Transform _order in dustbinContainer)
        {
            iTween.Stop(_order.gameObject, true);
            _order.gameObject.SetActive(false);
            _order.name = "objective-" + String.Concat(k);
            _order.Find("txt-Count").gameObject.SetActive(true);
            _order.transform.Find("img-count-bg").gameObject.SetActive(true);
            _order.Find("img-status").gameObject.SetActive(false);
            k++;
        }
        // Returns the dustbin to x -225, undoing the -96 shift for ordinary orders; the y value is
        // taken from localPosition.
        dustbinContainer.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-225f, dustbinContainer.localPosition.y);
        BossObjectiveContainer.SetActive(false);
        YetiObjectiveContainer.SetActive(false);
        SmallYetiObjectiveContainer.SetActive(false);
    }

    /// <summary>
    /// Ignored while input is blocked. Otherwise it plays the orange button tap, blocks input for
    /// one second, and calls ShowVideoAd after the tap delay.
    /// </summary>
    public void OnVideoButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(1f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Circlebutton_orange, true);
            Invoke("ShowVideoAd", GameUIController.instance.OnButtonClickMethodInvokeDelay);
        }
    }

    /// <summary>
    /// The button is hidden before the ad shows so it cannot be pressed again. Completion and
    /// failure come back through the handlers subscribed in OnEnable.
    /// </summary>
    void ShowVideoAd()
    {
        btnVideo.SetActive(false);
        AdMobController.Instance.ShowRewardedVideo(AdMobController.AdPlacement.BoostScreen);
    }

    /// <summary>
    /// Blocks input with no timeout and starts StartGame by name for the current level.
    /// </summary>
    public void OnPlayButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInput();
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.green_button_type_2,true);
            StartCoroutine("StartGame", UserProfile.CurrentLevel);
        }
    }

    public void ResetCurrencyOnExit()
    {
    }

    /// <summary>
    /// Blocks input for 0.5 s and, after the close-button tap delay, returns through the stack
    /// manager's back handling.
    /// </summary>
    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button,true);
            ResetCurrencyOnExit();
            Invoke("OnClose", GameUIController.instance.OnButtonClickMethodInvokeDelay);
        }
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// Always returns true.
    /// </summary>
    public bool OnBackButton()
    {
        return true;
    }


    /// <summary>
    /// Starts the same coroutine as the play button, but without the tap animation or the input
    /// check.
    /// </summary>
    public void StartGameWithDelay()
    {
        InputController.instance.DisableInput();
        StartCoroutine(StartGame(UserProfile.CurrentLevel));
    }
    /// <summary>
    /// Spends one life and requests the level's leaderboard details right away. After 0.4 s it
    /// spawns the GamePlay screen and builds its components. GameProcess is added and given both
    /// boost lists before GamePlay, LevelReader and MatchIndicator are added. PowerDetails is a
    /// class, so GameProcess receives the same objects this screen toggled.
    /// </summary>
    IEnumerator StartGame(int level)
    {
        LifeController.instance.ReduceLife(1);
        Singleton<LeaderBoardManager_LC>.Instance.GetLevelDetailsOnlevelStart(level);
        yield return new WaitForSeconds(0.4f);
        StackManager.instance.SpawnUIScreen("GamePlay", true, 1.5f);
        PlayerPrefs.SetInt("FirstLaunchLevelPlay", 2);
        GameObject GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
        GamePlayScreen.AddComponent<GameProcess>();
        GamePlayScreen.GetComponent<GameProcess>().powerDetails.AddRange(powerDetails);
        GamePlayScreen.GetComponent<GameProcess>().TrophyPowerDetails.AddRange(trophyPowerDetails);
        GamePlayScreen.AddComponent<GamePlay>();
        GamePlayScreen.AddComponent<LevelReader>();
        GamePlayScreen.AddComponent<MatchIndicator>();
        // The episode screen is disabled and this window is despawned once the gameplay panel is
        // set up.
        StackManager.instance.DisableEpisodeScreen();
        gameObject.OnWindowDepawned();
        // When no tournament level is running and the trophy timer has time left, the level is
        // stored in TrophyLevelStatus. This happens only if TrophyTournamentPopup exists and no
        // level has been stored yet.
        if(!Singleton<TournamentManager>.Instance.IsTournamentLevelRunning && Singleton<Trophy_Timer>.Instance.TrophyTime > 0)
        { 
            if(PlayerPrefs.HasKey("TrophyTournamentPopup") && !PlayerPrefs.HasKey("TrophyLevelStatus"))
            {        
                PlayerPrefs.SetInt("TrophyLevelStatus", level);                		
            }
        }
    }
    /// <summary>
    /// Loads the level XML, or its alternate, and fills the objective panel from its flags. Each
    /// generic objective type takes the first inactive slot named objective-1 to objective-4 (up to
    /// 5 for flowers) and renames it. The filling order (jelly, stone, ordinary orders, ingredient,
    /// flower, sp, then princess) therefore decides slot positions. Flags 8 and 10 hide the whole
    /// generic panel in favour of a boss or yeti panel.
    /// </summary>
    void displayObjectives()
    {
        bool loadAlternate = false;
        LevelData thisLevelDataa = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, UserProfile.instance.GetCurrentRunningSpecialTheme());
        int loseCount = 0;
        // An alternate layout is considered only for a level with no score yet that has been lost
        // at least once.
        if (thisLevelDataa != null && thisLevelDataa.LevelScore == 0)
        {
            loseCount = thisLevelDataa.LevelRetry;
            if (loseCount > 0)
            {
                // The episode is the level number divided by 15, rounded up; for example, level 22
                // gives episode 2. Episode 1 switches on every 3rd loss and episode 2 on every
                // 4th. Episode 3 switches on losses 15, 27 and 37, then every 10 after 37 (47, 57,
                // ...). Later episodes never switch.
                int currentEpisode = Mathf.CeilToInt(float.Parse(Constants.LevelNo) / 15);
                if (currentEpisode == 1)
                {
                    if (loseCount % 3 == 0)
                        loadAlternate = true;
                }
                else if (currentEpisode == 2)
                {
                    if (loseCount % 4 == 0)
                        loadAlternate = true;
                }
                else if (currentEpisode == 3)
                {
                    if (loseCount == 15 || loseCount == 27 || loseCount == 37)
                        loadAlternate = true;
                    else if (loseCount > 37 && ((loseCount - 37) % 10) == 0)
                        loadAlternate = true;
                }
            }
        }

        xDoc = GetLevelXML(loadAlternate);

        // Flags come from a comma list of true/false values, and bool.Parse throws on any other
        // text. Indexes 1 and 2 are read without a length check, so the list needs at least three
        // entries.
        objectives = xDoc.Root.Element("Objectives").Value.Split(',').Select(bool.Parse).ToArray();

        if (objectives[2])
        {
            // orderCounts[i] is read for each orderNo[i], so No and Counts have to list the same
            // number of values.
            orderNo = xDoc.Root.Element("Orders").Element("No").Value.Split(',').Select(int.Parse).ToArray().ToList();
            orderCounts = xDoc.Root.Element("Orders").Element("Counts").Value.Split(',').Select(int.Parse).ToArray().ToList();
        }
        // Every BlockTag element anywhere in the document is scanned, and each comma-separated
        // value has to parse as an integer. Values 18, 19, 20, 36, 37 and 38 each add one to
        // delCandy, which later becomes the count shown for order id 49. Values 53 to 58 set
        // isTripleLayerStoneUsed, and other values are ignored.
        var blockTags = from blogTag in xDoc.Descendants("BlockTag") select blogTag;
        int delCandy = 0;
        foreach (XElement _element in blockTags)
        {
            string[] BlockTags = _element.Value.Split(',');
            foreach (string s in BlockTags)
            {
                switch (Int32.Parse(s.ToString()))
                {
                    case 18:
                    case 19:
                    case 20:
                    case 36:
                    case 37:
                    case 38:
                        delCandy++;
                        break;
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57:
                    case 58:
                        isTripleLayerStoneUsed = true;
                        break;
                }
            }
        }
        if (objectives[1])
        {
            // The jelly slot also gets a smaller 54 by 51 image lowered by 9; OnDisable restores
            // it to 65 by 65 at 0,0.
            int jellyOjCount = int.Parse(xDoc.Root.Element("JellyObjectiveCount").Value);
            for (int i = 1; i <= 4; i++)
            {
                Transform _objective = ObjectiveRootContainer.Find("objective-" + i);
                if (_objective != null && !_objective.gameObject.activeSelf)
                {
                    _objective.gameObject.SetActive(true);
                    _objective.name = "ObjJelly";
                    _objective.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objLayer");
                    _objective.Find("txt-Count").GetComponent<Text>().text = jellyOjCount.ToString();
                    _objective.Find("img-objective").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -9f);
                    _objective.Find("img-objective").GetComponent<RectTransform>().sizeDelta = new Vector2(54f, 51f);
                    break;
                }
            }
        }
        if (objectives.Length > 3 && objectives[3])
        {
            int stoneOjCount = int.Parse(xDoc.Root.Element("StoneObjectiveCount").Value);
            for (int i = 1; i <= 4; i++)
            {
                Transform _objective = ObjectiveRootContainer.Find("objective-" + i);
                if (_objective != null && !_objective.gameObject.activeSelf)
                {
                    _objective.gameObject.SetActive(true);
                    _objective.name = "ObjStone";
                    // The stone objective uses objWalnut_T in a special episode, in special-mode
                    // testing, or when the level has block tags 53 to 58; otherwise it uses
                    // objWalnut.
                    if((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting ||isTripleLayerStoneUsed)
                        _objective.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objWalnut_T");
                    else
                        _objective.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objWalnut");
                    _objective.Find("txt-Count").GetComponent<Text>().text = stoneOjCount.ToString();
                    break;
                }
            }
        }
        // Ordinary orders go into root slots, ids 33, 41, 42 and 43 into the table container, and
        // ids 40 and 48 into their single-count panels. The last three kinds hide
        // ObjectiveContent.
        if (objectives[2])
        {
            for (int i = 0; i < orderNo.Count; i++)
            {
                for (int j = 1; j <= 4; j++)
                {
                    // For table orders, the container sprite and the position of table objective-1
                    // are set per id; id 41 changes neither. The first inactive table slot then
                    // gets the order's sprite and count and is renamed, so the next table order
                    // takes the following slot.
                    if (orderNo[i] == 33 || orderNo[i] == 41 || orderNo[i] == 42 || orderNo[i] == 43)
                    {
                        if (orderNo[i] == 33)
                        {
                            ObjectiveRootContainer.Find("ObjectiveContent").gameObject.SetActive(false);
                            TableObjectiveContainer.GetComponent<Image>().enabled = true;
                            TableObjectiveContainer.GetComponent<Image>().sprite = cakeOjecectiveSprite;
                            TableObjectiveContainer.Find("objective-1").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 140f);
                        }
                        else if (orderNo[i] == 42)
                        {
                            ObjectiveRootContainer.Find("ObjectiveContent").gameObject.SetActive(false);
                            TableObjectiveContainer.GetComponent<Image>().enabled = true;
                            TableObjectiveContainer.GetComponent<Image>().sprite = popsicleOjecectiveSprite;
                            TableObjectiveContainer.Find("objective-1").GetComponent<RectTransform>().anchoredPosition = new Vector2(-10f, 135f);
                        }
                        else if (orderNo[i] == 43)
                        {
                            ObjectiveRootContainer.Find("ObjectiveContent").gameObject.SetActive(false);
                            TableObjectiveContainer.GetComponent<Image>().enabled = true;
                            TableObjectiveContainer.GetComponent<Image>().sprite = yogurtOjecectiveSprite;
                            TableObjectiveContainer.Find("objective-1").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 137f);
                        }
                        Transform _order = TableObjectiveContainer.Find("objective-" + j);
                        if (_order != null && !_order.gameObject.activeSelf)
                        {
                            _order.gameObject.SetActive(true);
                            _order.name = "img-gameobjective-" + orderNo[i];
                            setOrderSprite(_order.Find("img-objective"), orderNo[i]);
                            _order.Find("txt-Count").GetComponent<Text>().text = orderCounts[i].ToString();
                            break;
                        }
                    }
                    else if (orderNo[i] == 40)
                    {
                        // Ice-bag and pretzel orders show only their count in a dedicated panel
                        // and use no slot.
                        ObjectiveRootContainer.Find("ObjectiveContent").gameObject.SetActive(false);
                        IceBagContainer.gameObject.SetActive(true);
                        IceBagContainer.Find("txt-Count").GetComponent<Text>().text = orderCounts[i].ToString();
                    }
                    else if (orderNo[i] == 48)
                    {
                        ObjectiveRootContainer.Find("ObjectiveContent").gameObject.SetActive(false);
                        PretzelObjectiveContainer.gameObject.SetActive(true);
                        PretzelObjectiveContainer.Find("txt-Count").GetComponent<Text>().text = orderCounts[i].ToString();
                    }
                    else
                    {
                        // Any ordinary order moves the dustbin to x -96. Order id 49 shows
                        // delCandy, the BlockTag tally, instead of its XML count.
                        dustbinContainer.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-96f, dustbinContainer.localPosition.y);
                        Transform _order = ObjectiveRootContainer.Find("objective-" + j);
                        if (_order != null && !_order.gameObject.activeSelf)
                        {
                            _order.gameObject.SetActive(true);
                            _order.name = "img-gameobjective-" + orderNo[i];
                            setOrderSprite(_order.Find("img-objective"), orderNo[i]);
                            if (orderNo[i] == 49)
                            {
                                _order.Find("txt-Count").GetComponent<Text>().text = delCandy.ToString();
                            }
                            else
                                _order.Find("txt-Count").GetComponent<Text>().text = orderCounts[i].ToString();
                            break;
                        }
                    }
                }

            }
        }
        if (objectives.Length > 5 && objectives[5])
        {
            // The ingredient count is read from the Ingredient element and shown with the objFish
            // sprite.
            int ingredientOjCount = int.Parse(xDoc.Root.Element("Ingredient").Value);
            for (int i = 1; i <= 4; i++)
            {
                Transform _objective = ObjectiveRootContainer.Find("objective-" + i);
                if (_objective != null && !_objective.gameObject.activeSelf)
                {
                    _objective.gameObject.SetActive(true);
                    _objective.name = "ObjIng";
                    _objective.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objFish");
                    _objective.Find("txt-Count").GetComponent<Text>().text = ingredientOjCount.ToString();
                    break;
                }
            }

        }
        if (objectives.Length > 6 && objectives[6])
        {
            int flowerOjCount = int.Parse(xDoc.Root.Element("FlowerObjectiveCount").Value);
            // Flowers search up to objective-5, one slot further than the other objective types.
            for (int i = 1; i <= 5; i++)
            {
                Transform _objective = ObjectiveRootContainer.Find("objective-" + i);
                if (_objective != null && !_objective.gameObject.activeSelf)
                {
                    _objective.gameObject.SetActive(true);
                    _objective.name = "ObjFlower";
                    _objective.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objFlower");
                    _objective.Find("txt-Count").GetComponent<Text>().text = flowerOjCount.ToString();
                    break;
                }
            }

        }
        if (objectives.Length > 7 && objectives[7])
        {
            int SPOjCount = int.Parse(xDoc.Root.Element("spObjCount").Value);
            for (int i = 1; i <= 4; i++)
            {
                Transform _objective = ObjectiveRootContainer.Find("objective-" + i);
                if (_objective != null && !_objective.gameObject.activeSelf)
                {
                    _objective.gameObject.SetActive(true);
                    _objective.name = "spObj";
                    _objective.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "spObj");
                    _objective.Find("txt-Count").GetComponent<Text>().text = SPOjCount.ToString();
                    break;
                }
            }
        }
        // Flag 8 swaps power-10 for power-9 and shows the boss panel. Flag 10 does the same swap
        // and shows the yeti panel when there is no smallYetiMoveCount element; with that element
        // only the small yeti panel shows, and the boosts stay as they were. In every case
        // isBossLevel is set and the generic panel is hidden.
        if ((objectives.Length > 8 && objectives[8]) || (objectives.Length > 10 && objectives[10]))
        {
            isBossLevel = true;
            if (objectives.Length > 8 && objectives[8])
            {
                powerContainer.Find("power-10").gameObject.SetActive(false);
                powerContainer.Find("power-9").gameObject.SetActive(true);
                BossObjectiveContainer.SetActive(true);
            }
            else if (objectives.Length > 10 && objectives[10])
            {
                XElement SPOjCount = xDoc.Root.Element("smallYetiMoveCount");
                if(SPOjCount == null)
                {
                    powerContainer.Find("power-10").gameObject.SetActive(false);
                    powerContainer.Find("power-9").gameObject.SetActive(true);
                    YetiObjectiveContainer.SetActive(true); 
                }
                else
                {
                    SmallYetiObjectiveContainer.SetActive(true);
                }
                
            }
            ObjectiveRootContainer.gameObject.SetActive(false);
        }
        if (objectives.Length > 9 && objectives[9])
        {
            Transform _objective = ObjectiveRootContainer.Find("ObjBear");
            if (_objective != null)
            {

            }
        }
        if (objectives.Length > 4 && objectives[4])
        {
            // Flag 4 reuses StoneObjectiveCount, showing it with the Candy_1 sprite in its own
            // slot.
            int StoneOjCount = int.Parse(xDoc.Root.Element("StoneObjectiveCount").Value);
            for (int i = 1; i <= 4; i++)
            {
                Transform _objective = ObjectiveRootContainer.Find("objective-" + i);
                if (_objective != null && !_objective.gameObject.activeSelf)
                {
                    _objective.gameObject.SetActive(true);
                    _objective.name = "ObjPrincess";
                    _objective.Find("img-objective").GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_1");
                    _objective.Find("txt-Count").GetComponent<Text>().text = StoneOjCount.ToString();
                    break;
                }
            }
            // The sound object is parented to this screen and is destroyed in OnDisable.
            GameObject _sound = Instantiate(Resources.Load("Prefabs/GamePlay/birdSound")) as GameObject;
            _sound.transform.SetParent(transform);
            birdSound = _sound;
        }
    }
    /// <summary>
    /// Chooses where the level XML comes from. With GameEditor.localPath set, it reads, in order of
    /// precedence, a creator file from persistent data, a runtime episode file, a theme resource
    /// for special episodes, or the bundled level resource. Otherwise it reads bundled resources
    /// when currentUser is Res, or loads over the network from a path built from currentUser and
    /// the level number. The result can be null when nothing is loaded.
    /// </summary>
    XDocument GetLevelXML(bool loadAlternate = false)
    {
        XDocument xDoc = null;
        if (GameEditor.localPath)
        {
            if (GameEditor.withCreator)
            {
                // Creator levels are read from persistentDataPath as Level-N.xml, for example
                // Level-12.xml for level 12.
                xDoc = XDocument.Load(Application.persistentDataPath + "/" + "Level" + "-" + UserProfile.CurrentLevel + ".xml");
            }
            else if (UserProfile.isRuntimeEpisode)
            {
                string _LevelName = string.Empty;
                bool _hasLvl = false;
                // isSpecialLevel starts true and is passed to the parser; only a lookup made with
                // false clears it.
                bool isSpecialLevel = true;
                // When no alternate file exists, the base level is used, so an alternate request
                // still yields a level whenever the base file exists.
                if (loadAlternate)
                {
                    // Lookup order is "_1" with false, then "_1" with true, then the base name
                    // with false, then the base name with true. A file found through a false
                    // lookup clears isSpecialLevel; a set one reads the file from the episode folder.
                    if (UserProfile.instance.CheckIfLevelExists("Level-" + UserProfile.CurrentLevel.ToString() + "_1", false))
                    {
                        _hasLvl = true;
                        isSpecialLevel = false;
                        _LevelName = "Level-" + UserProfile.CurrentLevel.ToString() + "_1";
                    }
                    else if (UserProfile.instance.CheckIfLevelExists("Level-" + UserProfile.CurrentLevel.ToString() + "_1", true))
                    {
                        _hasLvl = true;
                        _LevelName = "Level-" + UserProfile.CurrentLevel.ToString() + "_1";
                    }
                    else if (UserProfile.instance.CheckIfLevelExists("Level-" + UserProfile.CurrentLevel.ToString(), false))
                    {
                        _hasLvl = true;
                        loadAlternate = false;
                        isSpecialLevel = false;
                        _LevelName = "Level-" + UserProfile.CurrentLevel.ToString();
                    }
                    else if (UserProfile.instance.CheckIfLevelExists("Level-" + UserProfile.CurrentLevel.ToString(), true))
                    {
                        _hasLvl = true;
                        loadAlternate = false;
                        _LevelName = "Level-" + UserProfile.CurrentLevel.ToString();
                    }
                    
                }
                else if (UserProfile.instance.CheckIfLevelExists("Level-" + UserProfile.CurrentLevel.ToString(), false))
                {
                    _hasLvl = true;
                    isSpecialLevel = false;
                    _LevelName = "Level-" + UserProfile.CurrentLevel.ToString();
                }
                else if (UserProfile.instance.CheckIfLevelExists("Level-" + UserProfile.CurrentLevel.ToString(), true))
                {
                    _hasLvl = true;
                    _LevelName = "Level-" + UserProfile.CurrentLevel.ToString();
                }

                
                if (_hasLvl)
                {
                    // The parser receives the encrypted file name, not the plain one. '/'
                    // characters in it are replaced with '#', so the name contains no path
                    // separator, and encrypt is always true here.
                    string encrpItem = _LevelName;
                    bool encrypt = true;
                    encrpItem = DataEncryptor.Encrypt(_LevelName + ".xml").Replace('/', '#');
                    xDoc = XMLParser.ParseXML(encrpItem, XMLParser.FileLocation.PersistantResource, encrypt, isSpecialLevel);
                }
                else
                {
                    // When no file is found, only an error log is written and xDoc stays null.
                    OrientationDetector.instance.DebugLogError("inside download level from server");
                }
            }
            else if(EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
            {
                // Special episodes always read the theme variant Level-N_THM_1 from Resources,
                // whatever loadAlternate is.
                xDoc = XDocument.Parse(((TextAsset)Resources.Load("Xmls/Levels/ThemeLevels/Level-" + UserProfile.CurrentLevel + "_THM_1")).ToString());
            }
            else
            {
                // Level_5 and Level_10 tournament themes return null before any resource is read.
                if (UserProfile.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString() ||
                    UserProfile.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_10.ToString())
                {
                    return xDoc;
                }

                // The alternate is used when Resources holds Level-N_1; otherwise the base Level-N
                // is loaded.
                if (loadAlternate)
                {
                    if (Resources.Load("Xmls/Levels/" + "Level-" + UserProfile.CurrentLevel + "_1") != null)
                        xDoc = XDocument.Parse(((TextAsset)Resources.Load("Xmls/Levels/" + "Level-" + UserProfile.CurrentLevel + "_1")).ToString());
                    else
                    {
                        loadAlternate = false;
                        xDoc = XDocument.Parse(((TextAsset)Resources.Load("Xmls/Levels/" + "Level-" + UserProfile.CurrentLevel)).ToString());
                    }
                }
                else
                    xDoc = XDocument.Parse(((TextAsset)Resources.Load("Xmls/Levels/" + "Level-" + UserProfile.CurrentLevel)).ToString());
            }
        }
        else
        {
            // Res selects the bundled resources, with the same fallback from the alternate to the
            // base level.
            if (Constants.currentUser.Equals("Res"))
            {
                if (loadAlternate)
                {
                    if (Resources.Load("Xmls/Levels/" + "Level-" + UserProfile.CurrentLevel + "_1") != null)
                        xDoc = XDocument.Parse(((TextAsset)Resources.Load("Xmls/Levels/" + "Level-" + UserProfile.CurrentLevel + "_1")).ToString());
                    else
                    {
                        loadAlternate = false;
                        xDoc = XDocument.Parse(((TextAsset)Resources.Load("Xmls/Levels/" + "Level-" + UserProfile.CurrentLevel)).ToString());
                    }
                }
                else
                    xDoc = XDocument.Parse(((TextAsset)Resources.Load("Xmls/Levels/" + "Level-" + UserProfile.CurrentLevel)).ToString());
            }
            else
            {
                // Any other currentUser loads the level over the network from that user's Levels
                // folder.
                xDoc = XDocument.Load("http://203.0.113.10/" + "and-apk/Unity/Match3Levels/" + "creatorsTestingLevels/" + Constants.currentUser + "/Levels/" + "Level" + "-" + UserProfile.CurrentLevel + ".xml");
            }
        }

        return xDoc;
    }

    /// <summary>
    /// Sets an order slot's image from its order id, using the Game-Objectives sheet. Ids 33, 41
    /// and 48 take the sprite's native size, and ids 40, 47 and 49 set fixed sizes; id 47 also
    /// moves the image. Ids without a branch, such as 35 to 38, 42 and 43, leave the image as it
    /// was.
    /// </summary>
    void setOrderSprite(Transform t, int i)
    {


        // Ids 0 to 6 map to Candy_1 to Candy_7, offset by one.
        if (i == 0)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_1");

        }
        else if (i == 1)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_2");
        }
        else if (i == 2)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_3");

        }
        else if (i == 3)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_4");
        }
        else if (i == 4)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_5");
        }
        else if (i == 5)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_6");

        }
        else if (i == 6)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_7");

        }
        else if (i == 7)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Stripe-+-Stripe");

        }
        else if (i == 8)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Stripe-+-Blast");

        }
        else if (i == 9)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Stripe-+-Rainbow");

        }
        else if (i == 10)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Stripe-+-Special");
        }
        else if (i == 11)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Blast-+-Blast");
        }
        else if (i == 12)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Blast-+-Rainbow");

        }
        else if (i == 13)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Blast-+-Special");

        }
        else if (i == 14)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Rainbow-+-Rainbow");

        }
        else if (i == 15)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Rainbow-+-Special");

        }
        else if (i == 16)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Special-+-Special");

        }
        else if (i == 17)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objArrow");
        }
        else if (i == 18)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objGranade");
        }
        else if (i == 19)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "butterfly");
        }
        else if (i == 20)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objSurprisePower");
        }
        else if (i == 21)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Licorice");
        }
        else if (i == 22)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objHoneyComb");
        }
        else if (i == 23)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objOpenClose");
        }
        else if (i == 24)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objLock");
        }
        else if (i == 25)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "SpecialCandy");
        }
        else if (i == 26)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "bugPositive");
        }
        else if (i == 27)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "bugNagative");
        }
        else if (i == 28)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "eggPositive");
        }
        else if (i == 29)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "eggNegative");
        }
        else if (i == 30)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objObjectB");
        }
        else if (i == 31)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objObjectA");
        }
        else if (i == 32)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_1_Cherry");
        }
        else if (i == 33)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objRinggg");
            t.GetComponent<Image>().SetNativeSize();
        }
        else if (i == 34)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objSixLayer");
        }
        else if (i == 39)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "party-pack");
        }
        else if (i == 40)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "special-object");
            t.GetComponent<RectTransform>().sizeDelta = new Vector2(173f, 114f);
        }
        else if (i == 41)
        {
            // Id 41 builds its sprite name from two XML values with their first two characters
            // dropped; if the remainders are 3 and 2, the name is Delicious3_2. This reads the
            // xDoc field, so displayObjectives has to load it first.
            int coneSizeRow = Convert.ToInt32(xDoc.Root.Element("coneSizeRow").Value.Substring(2));
            int coneVariationId = Convert.ToInt32(xDoc.Root.Element("coneVariationId").Value.Substring(2));

            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Delicious" + coneSizeRow + "_" + coneVariationId);
            t.GetComponent<Image>().SetNativeSize();
        }
        else if (i == 44)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "star-object");
        }
        else if (i == 45)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_1_bag3");
        }
        else if (i == 46)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objButterflyObj");
        }
        else if (i == 47)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objRobot");
            t.GetComponent<RectTransform>().sizeDelta = new Vector2(72f, 55f);
            t.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -12f, -0.1f);
        }
        else if (i == 48)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "pretzelJar");
            t.GetComponent<Image>().SetNativeSize();
        }
        else if (i == 49)
        {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "spread-object");
            t.GetComponent<RectTransform>().sizeDelta = new Vector2(60f, 60f);
        }

        // In a special episode or special-mode testing, id 5 is switched to Candy_6_T after the
        // chain above has set Candy_6.
        if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
        {
            if (i == 5)
            {
                t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_6_T");
            }

        }

    }
}
