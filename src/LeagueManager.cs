using System;
using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// Singleton owning league entry state; most values persist in PlayerPrefs under "League_" keys,
/// and ResetCurrentTournamentDetails clears them for the next tournament.
/// </summary>
public class LeagueManager : Singleton<LeagueManager>
{
    /// <summary>
    /// Used As Accessor to get current rolling tournament type
    /// </summary>
    public static LeaderBoardTournaments CurrentTournament
    {
        get
        {
            // Static backing field, so the value is shared and readable without an instance; only
            // SetCurrentTournament and ResetCurrentTournamentDetails change it.
            return _currentRunningTournament;
        }
    }

    [HideInInspector]
    /// <summary>
    /// Flag to determine is to display popup in InGame 
    /// </summary>
    public bool doShowEntryScreen;

    [HideInInspector]
    /// <summary>
    /// Flag to determine is to display popup in InGame 
    /// </summary>
    public bool doShowEntryCloseScreen;

    [HideInInspector]
    /// <summary>
    /// Flag to determine is to display popup in InGame 
    /// </summary>
    public bool doShowEntryRewardScreen;

    [HideInInspector]
    /// <summary>
    /// Flag to determine is to start tournament time in InGame 
    /// </summary>
    public bool DoEntryCountStarted = false;

    [HideInInspector]
    public bool DoShowedLeagueWinnerPopup = false;

    /// <summary>
    /// NonSerialized keeps the inspector from overriding 20; Awake replaces it only when
    /// "League_MinimumScore" was saved earlier.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    /// <summary>
    /// Stores Minimum Score For Entry Value
    /// </summary>
    public int MinScoreForEntry = 20;

    [HideInInspector]
    /// <summary>
    /// Stores Current score For Entry For Matching
    /// </summary>
    public int CurrentScoreForTournamentEntry;

    /// <summary>
    /// Percentage of players promoted once the board has MinimumUsersForDegrade or more entries;
    /// see GetUpgradeRankValue.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    /// <summary>
    /// Stores old Upgrade Value
    /// </summary>
    public int UpgradeValue = 10;

    /// <summary>
    /// Percentage used as 100 - DegradeValue in GetDegradeRankValue, so 50 puts the demotion cutoff
    /// at the midpoint of the board.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    /// <summary>
    /// Stores old Degrade Value
    /// </summary>
    public int DegradeValue = 50;

    public bool doShowLeaderboardScreen;
    // Flag to determine if to show leaderboard screen for first time from level
    public bool doShowLeaderboardScreenAfterLevel;
    public bool didPlayedLevel;
    /// <summary>
    /// Determine the current league
    /// </summary>
    public LeagueType CurrentLeagueType = LeagueType.Bronze;

    [NonSerialized]
    [HideInInspector]
    public int MinimumTimeFotTournamentEntry = 2 * 60 * 60;   // Two hours
    /// <summary>
    /// Boards smaller than this use the fixed per-league counts from GetMinimunDegradeCountForUsers
    /// instead of percentages.
    /// </summary>
    [NonSerialized]
    public int MinimumUsersForDegrade = 15;
    [NonSerialized]
    public int UpgradeCountForMinimumUsers = 5;
    [NonSerialized]
    public int DegradeCountForMinimumUsers = 5;

    #region ________________________ EVENTS ___________________

    /// <summary>
    /// Event to notify listeners on Tournament Start Event
    /// </summary>
    public event Action<bool> OnTournamentEntryStart;

    /// <summary>
    /// Event to notify listeners on Tournament Entry Reward Screen True/False
    /// </summary>
    public event Action<bool> OnTournamentEntryRewardScreen;

    /// <summary>
    /// Event to notify listeners on Tournament Entry Close Screen True/False
    /// </summary>
    public event Action<bool> OnTournamentEntryCloseScreen;

    #endregion

    //Variable Used to Track with tournaments user have entried
    private static LeaderBoardTournaments _currentRunningTournament = LeaderBoardTournaments.None;

    /// <summary>
    /// Sets Current Tournament Of Type
    /// </summary>
    /// <param name="_tournament">Tournament.</param>
    public void SetCurrentTournament(LeaderBoardTournaments _tournament)
    {
        _currentRunningTournament = _tournament;
    }

    #region ________________________UNITY________________________

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Awake()
    {
        if (!PlayerPrefs.HasKey("League_Firstlaunch"))
        {
            PlayerPrefs.SetInt("League_Firstlaunch", 1);
            CurrentLeagueType = LeagueType.Bronze;
        }
        // The league the player was in at the end of the last tournament, or went to since.
        CurrentLeagueType = (LeagueType)PlayerPrefs.GetInt("League_CurrentLeague", (int)CurrentLeagueType);

        if (PlayerPrefs.HasKey("League_MinimumScore"))
        {
            // Defaults in GetInt are never used here because HasKey is checked first; note the
            // upgrade default 15 differs from the field's 10.
            MinScoreForEntry = PlayerPrefs.GetInt("League_MinimumScore", 20);
        }

        if (PlayerPrefs.HasKey("League_UpgradeValue"))
        {
            UpgradeValue = PlayerPrefs.GetInt("League_UpgradeValue", 15);
        }

        if (PlayerPrefs.HasKey("League_DegradeValue"))
        {
            DegradeValue = PlayerPrefs.GetInt("League_DegradeValue", 50);
        }
    }

    /// <summary>
    /// Reset all the Current entry tournaments Values
    /// </summary>
    public void ResetCurrentTournamentDetails()
    {
        doShowEntryRewardScreen = false;
        doShowEntryScreen = false;
        _currentRunningTournament = LeaderBoardTournaments.None;
        DoEntryCountStarted = false;

        // Removing these keys makes Awake fall back to field defaults and lets entry score, start
        // screen and entry popup start over for the next tournament.
        PlayerPrefs.DeleteKey("League_DegradeValue");
        PlayerPrefs.DeleteKey("League_UpgradeValue");
        PlayerPrefs.DeleteKey("League_MinimumScore");
        PlayerPrefs.DeleteKey("League_EntryScore");

        PlayerPrefs.DeleteKey("League_BlastTournamentID");
        PlayerPrefs.DeleteKey("League_StarTournamentID");

        PlayerPrefs.DeleteKey("League_startScreen");
        PlayerPrefs.DeleteKey("League_DefaultScoreUpdated");

        PlayerPrefs.DeleteKey("IsShowedLeagueEntryPopup");
    }

    public int GetReuqestTime() {
        // Stored in minutes, returned in seconds: the default 5 gives 300.
        return (PlayerPrefs.GetInt("LeaderboardRequestTime", 5) * 60);
    }

    /// <summary>
    /// Sets the fixed counts used for boards below MinimumUsersForDegrade; must run after
    /// CurrentLeagueType is set, and an unknown league keeps the previous counts.
    /// </summary>
    public void GetMinimunDegradeCountForUsers() {

        switch (CurrentLeagueType) {
            case LeagueType.Bronze: {
                    // for bronze need to add  10 users for up gradation
                    UpgradeCountForMinimumUsers = 10;
                    DegradeCountForMinimumUsers = 0;
                    break;
                }
            case LeagueType.Silver: {
                    // for silver need to Add 7 Users For Upgrade
                    // Need to remove 2 users for degrade
                    UpgradeCountForMinimumUsers = 7;
                    DegradeCountForMinimumUsers = 2;
                    break;
                }
            case LeagueType.Gold: {
                    // for gold need to Add 5 Users For Upgrad  
                    // Need to remove 3 users for degrade
                    UpgradeCountForMinimumUsers = 5;
                    DegradeCountForMinimumUsers = 3;
                    break;
                }
            case LeagueType.Emerald: {
                    // for Emerald need to Add 3 Users For Upgrade
                    // Need to remove 5 users for degrade
                    UpgradeCountForMinimumUsers = 3;
                    DegradeCountForMinimumUsers = 5;
                    break;
                }
            case LeagueType.Ruby: {
                    // for ruby no need to upgrade
                    // Need to remove 7 users for degrade
                    UpgradeCountForMinimumUsers = 0;
                    DegradeCountForMinimumUsers = 7;
                    break;
                }
            default:
                break;
        }
    }

    #endregion

    #region _______________________PUBLIC METHODS_________________

    /// <summary>
    /// Displaies the entry screen.
    /// </summary>
    public void DisplayEntryScreen()
    {
        // The very first call shows the info popup instead of the entry screen and returns, so the
        // entry screen appears from the second call on.
        if (!PlayerPrefs.HasKey("League_FirstlaunchIntro"))
        {
            PlayerPrefs.SetInt("League_FirstlaunchIntro", 1);
            DisplayLeagueInfoPopup();
            return;
        }

        // Cleared before spawning so a pending flag does not show the screen twice; with no Blast
        // or Star tournament nothing is shown but the flag is still cleared.
        doShowEntryScreen = false;

        if (_currentRunningTournament.Equals(LeaderBoardTournaments.Blast))
        {

            // Input is blocked for a second so taps do not fall through while the screen spawns.
            InputController.instance.DisableInputForDelay(1);
           
            StackManager.instance.SpawnUIScreen("League_Entry_Blast");
        }
        else if (_currentRunningTournament.Equals(LeaderBoardTournaments.Star))
        {

            InputController.instance.DisableInputForDelay(1);

            StackManager.instance.SpawnUIScreen("League_Entry_Star");
        }
    }

    public void DisplayFirstlaunchLeagueEntry()
    {
        InputController.instance.DisableInputForDelay(1);
        PlayerPrefs.SetInt("League_FirstlaunchEntry", 1);
        StackManager.instance.SpawnUIScreen("League_Upgrade");
    }

    /// <summary>
    /// Displaies the Upgrade and Degrade Message
    /// </summary>
    public void DisplayLeagueStatusChangeScreen()
    {
        // Reads the type saved by the Set...Prefs or Start... methods, not the in-memory current
        // tournament, so it still works after ResetCurrentTournamentDetails clears that.
        LeaderBoardTournaments currentTour = (LeaderBoardTournaments)PlayerPrefs.GetInt("League_TournamentType", (int)LeaderBoardTournaments.None);
        InputController.instance.DisableInputForDelay(1);
        if (currentTour == LeaderBoardTournaments.Blast)
        {
            StackManager.instance.SpawnUIScreen("League_Upgrade");
        }
        else if (currentTour == LeaderBoardTournaments.Star)
        {
            StackManager.instance.SpawnUIScreen("League_Upgrade");
        }
    }

    /// <summary>
    /// Displaies the League info popup.
    /// </summary>
    public void DisplayLeagueInfoPopup(bool DoShowTimer = false)
    {
        LeaderBoardTournaments currentTour = (LeaderBoardTournaments)PlayerPrefs.GetInt("League_TournamentType", (int)LeaderBoardTournaments.None);
        InputController.instance.DisableInputForDelay(1);
        League_Intro leagueIntro = StackManager.instance.SpawnUIScreen("League_Intro").GetComponent<League_Intro>();
        leagueIntro.isIntroPopup = DoShowTimer;
    }

    /// <summary>
    /// Displaies the entry reward screen.
    /// </summary>
    public void DisplayEntryRewardScreen()
    {
        // Only the value 2 suppresses the screen; this class writes 1 when entry unlocks.
        if (PlayerPrefs.GetInt("League_EntryRewardGiven", 0) != 2)
        { // If entry reward not given then only show the screen
            doShowEntryRewardScreen = false;

            if (_currentRunningTournament.Equals(LeaderBoardTournaments.Blast))
            {
                InputController.instance.DisableInputForDelay(1);
                StackManager.instance.SpawnUIScreen("League_EntryRewards");
            }
            else if (_currentRunningTournament.Equals(LeaderBoardTournaments.Star))
            {
                InputController.instance.DisableInputForDelay(1);
                StackManager.instance.SpawnUIScreen("League_EntryRewards");
            }
        }
    }

    /// <summary>
    /// Displaies the tournament failed screen.
    /// </summary>
    public void DisplayEntryClosePopup()
    {
        doShowEntryCloseScreen = false;

        if (_currentRunningTournament.Equals(LeaderBoardTournaments.Blast))
        {
            InputController.instance.DisableInputForDelay(1);
            StackManager.instance.SpawnUIScreen("League_Over_Blast");
        }
        else if (_currentRunningTournament.Equals(LeaderBoardTournaments.Star))
        {
            InputController.instance.DisableInputForDelay(1);
            StackManager.instance.SpawnUIScreen("League_Over_Star");
        }
    }

    /// <summary>
    /// On the tournament timer completed.
    /// </summary>
    public void OnTournamentTimerCompleted()
    {
    }

    /// <summary>
    /// Adds a level's score to the persisted entry total while the entry window is open; once the
    /// total reaches MinScoreForEntry it raises the reward event and stops counting.
    /// </summary>
    public void UpdateTournamentEntryScore(int Score)
    {
        if (DoEntryCountStarted)
        {
            // With 7200 seconds or less left, the score is not added and the close screen is
            // flagged instead.
            if (Singleton<LeagueTimerController>.Instance.LeagueRemainingTime > MinimumTimeFotTournamentEntry)
            {
                // Reloaded from PlayerPrefs each time so the total survives restarts and stays in
                // step with the saved value.
                CurrentScoreForTournamentEntry = PlayerPrefs.GetInt("League_EntryScore", 0);

                CurrentScoreForTournamentEntry += Score;

                PlayerPrefs.SetInt("League_EntryScore", CurrentScoreForTournamentEntry);

                if (CurrentScoreForTournamentEntry >= MinScoreForEntry)
                {
                    doShowEntryRewardScreen = true;
                    doShowEntryScreen = false;

                    PlayerPrefs.SetInt("League_EntryRewardGiven", 1); // Setting a flag to detect that entry is unlocked

                    if (OnTournamentEntryRewardScreen != null)
                    {
                        OnTournamentEntryRewardScreen(true);
                    }
                    // Counting stops here so later scores are not added and the reward is not
                    // raised again.
                    DoEntryCountStarted = false;
                    // Tournament setup is skipped offline; the Start... methods retry it later
                    // because the saved score already meets the minimum.
                    if (UserProfile.instance.isInternetAvailable())
                    {
                        if (CurrentTournament == LeaderBoardTournaments.Blast)
                        {
                            TournamentController.instance.InitTournament();
                        }
                        else if (CurrentTournament == LeaderBoardTournaments.Star)
                        {
                            Singleton<StarTournamentController>.Instance.InitTournament();
                        }
                    }
                }
            }
            else
            {
                doShowEntryCloseScreen = true;

                if (OnTournamentEntryCloseScreen != null)
                {
                    OnTournamentEntryCloseScreen(true);
                }
            }
        }
    }

    /// <summary>
    /// Sets up grade and de grade values.
    /// </summary>
    /// <param name="upGradeValue">Up grade value.</param>
    /// <param name="deGradeValue">De grade value.</param>
    private void SetUpGradeAndDeGradeValues(string upGradeValue, string deGradeValue)
    {
        #region __________________UPGRADE___________________

        // Input is ';'-separated entries, each "<League>_<value>", and the entry whose text
        // contains the current league name wins. Example: "Bronze_10;Silver_15" in Silver gives
        // 15.
        string[] upgradeResult = upGradeValue.Split(';');

        string upgradeValueTemp = "10";

        foreach (string result in upgradeResult)
        {
            if (result.Contains(CurrentLeagueType.ToString()))
            {
                // The part after the first '_' is taken; an entry without '_' throws
                // IndexOutOfRange.
                upgradeValueTemp = result.Split('_')[1];
            }
        }

        // Unparsable or missing values fall back to 10, and the result is persisted for Awake.
        UpgradeValue = upgradeValueTemp.TryParseInt(10);
        PlayerPrefs.SetInt("League_UpgradeValue", UpgradeValue);

        #endregion

        #region ____________________DEGRADE_________________

        string[] degradeResult = deGradeValue.Split(';');

        string degradeValueTemp = string.Empty;

        foreach (string result in degradeResult)
        {
            if (result.Contains(CurrentLeagueType.ToString()))
            {
                degradeValueTemp = result.Split('_')[1];
            }
        }

        // An empty string here, from no matching league, falls back to 50.
        DegradeValue = degradeValueTemp.TryParseInt(50);
        PlayerPrefs.SetInt("League_DegradeValue", DegradeValue);

        #endregion
    }

    /// <summary>
    /// Sets the blast tournament preference for later use
    /// </summary>
    /// <param name="tournamentDetails">Tournament details.</param>
    public void SetBlastTournamentPrefs(LeaderBoardTournamentDetails tournamentDetails)
    {
        MinScoreForEntry = tournamentDetails.MinimumScore;
        PlayerPrefs.SetInt("League_MinimumScore", MinScoreForEntry);

        SetUpGradeAndDeGradeValues(tournamentDetails.UpgradeValue, tournamentDetails.DegradeValue);
        PlayerPrefs.SetInt("League_TournamentType", (int)LeaderBoardTournaments.Blast);
    }

    /// <summary>
    /// Sets the star tournament preference for later use
    /// </summary>
    /// <param name="tournamentDetails">Tournament details.</param>
    public void SetStarTournamentPrefs(LeaderBoardTournamentDetails tournamentDetails)
    {
        MinScoreForEntry = tournamentDetails.MinimumScore;
        PlayerPrefs.SetInt("League_MinimumScore", MinScoreForEntry);

        SetUpGradeAndDeGradeValues(tournamentDetails.UpgradeValue, tournamentDetails.DegradeValue);
        PlayerPrefs.SetInt("League_TournamentType", (int)LeaderBoardTournaments.Star);
    }

    #region ___________________________BLAST________________

    /// <summary>
    /// Starts the entry count.
    /// </summary>
    public void StartBlastTournamentEntryCount(LeaderBoardTournamentDetails tournamentDetails)
    {
        // Config and upgrade/degrade values are refreshed on every call, even when counting has
        // already started.
        MinScoreForEntry = tournamentDetails.MinimumScore;
        PlayerPrefs.SetInt("League_MinimumScore", MinScoreForEntry);

        SetUpGradeAndDeGradeValues(tournamentDetails.UpgradeValue, tournamentDetails.DegradeValue);

        if (!DoEntryCountStarted)
        {
            CurrentScoreForTournamentEntry = PlayerPrefs.GetInt("League_EntryScore", 0);

            // A saved score already at the minimum means entry was earned earlier: the reward
            // screen shows once, then later calls go on to tournament lookup or the time check.
            if (CurrentScoreForTournamentEntry >= MinScoreForEntry)
            {
                // The key's presence, not its value, marks the reward as already raised.
                if (!PlayerPrefs.HasKey("League_EntryRewardGiven"))
                {
                    doShowEntryRewardScreen = true;
                    PlayerPrefs.SetInt("League_TournamentType", (int)LeaderBoardTournaments.Blast);
                    PlayerPrefs.SetInt("League_EntryRewardGiven", 1); // Setting a flag to detect that entry is unlocked
                    SetCurrentTournament(LeaderBoardTournaments.Blast);


                    if (OnTournamentEntryRewardScreen != null)
                    {
                        OnTournamentEntryRewardScreen(true);
                    }
                }
                else if (PlayerPrefs.GetInt("TournamentId", 0) == 0)
                {
                    TournamentController.instance.StartCoroutine("CheckTournamentEntry");
                }
                else
                {
                    TournamentController.instance.StartCoroutine("CheckForTournamentTime");
                }
            }
            else
            {
                // Set before the time check, so counting stays on even when too little time
                // remains; UpdateTournamentEntryScore then flags the close screen.
                DoEntryCountStarted = true;


                DateTime currentDate = IpAddressManager.instance.GetCurrentServerTime();
                // If EndDate fails to parse, TryParse writes DateTime.MinValue, timeLeft turns
                // negative and the close branch is taken.
                DateTime endDate = IpAddressManager.instance.GetCurrentServerTime();
                DateTime.TryParse(tournamentDetails.EndDate, out endDate);

                TimeSpan timeLeft = endDate.Subtract(currentDate);


                if (timeLeft.TotalSeconds > MinimumTimeFotTournamentEntry)
                {
                    // The timer counts down from the server-based gap, so device clock changes do
                    // not affect it.
                    Singleton<LeagueTimerController>.Instance.LeagueRemainingTime = timeLeft.TotalSeconds;
                    PlayerPrefs.SetInt("League_TournamentType", (int)LeaderBoardTournaments.Blast);
                    SetCurrentTournament(LeaderBoardTournaments.Blast);
                    Singleton<LeagueTimerController>.Instance.StartTimer();
                    if (!PlayerPrefs.HasKey("League_startScreen")) {
                        doShowEntryScreen = true;
                    }
                    if (OnTournamentEntryStart != null) {
                        OnTournamentEntryStart(true);
                    }
                }
                else
                {
                    if (PlayerPrefs.HasKey("League_startScreen")) {
                        //Display entry close popup only if the start popup is displayed once, this flag will disable entry close screen for first time.
                        doShowEntryCloseScreen = true;
                    }
                }
            }
        }
    }

    #endregion

    #region _________________________________STAR__________________

    /// <summary>
    /// Starts the entry count.
    /// </summary>
    public void StartStarTournamentEntryCount(LeaderBoardTournamentDetails tournamentDetails)
    {
        MinScoreForEntry = tournamentDetails.MinimumScore;
        PlayerPrefs.SetInt("League_MinimumScore", MinScoreForEntry);

        SetUpGradeAndDeGradeValues(tournamentDetails.UpgradeValue, tournamentDetails.DegradeValue);

        if (!DoEntryCountStarted)
        {
            CurrentScoreForTournamentEntry = PlayerPrefs.GetInt("League_EntryScore", 0);

            if (CurrentScoreForTournamentEntry >= MinScoreForEntry)
            {
                // As in Blast, this branch sets "League_EntryRewardGiven", so the reward screen is
                // flagged only once.
                if (!PlayerPrefs.HasKey("League_EntryRewardGiven"))
                {
                    doShowEntryRewardScreen = true;
                    PlayerPrefs.SetInt("League_TournamentType", (int)LeaderBoardTournaments.Star);
                    PlayerPrefs.SetInt("League_EntryRewardGiven", 1); // Setting a flag to detect that entry is unlocked
                    SetCurrentTournament(LeaderBoardTournaments.Star);

                    if (OnTournamentEntryRewardScreen != null)
                    {
                        OnTournamentEntryRewardScreen(true);
                    }
                }
                else if (PlayerPrefs.GetInt("StarTournamentId", 0) == 0)
                {
                    Singleton<StarTournamentController>.Instance.CheckStarTournamentEntryCall();
                }
                else
                {
                    Singleton<StarTournamentController>.Instance.StartCoroutine("CheckForTournamentTime");
                }
            }
            else
            {
                DoEntryCountStarted = true;


                DateTime currentDate = IpAddressManager.instance.GetCurrentServerTime();
                DateTime endDate = IpAddressManager.instance.GetCurrentServerTime();
                DateTime.TryParse(tournamentDetails.EndDate, out endDate);

                TimeSpan timeLeft = endDate.Subtract(currentDate);

                if (timeLeft.TotalSeconds > MinimumTimeFotTournamentEntry)
                {
                    Singleton<LeagueTimerController>.Instance.LeagueRemainingTime = timeLeft.TotalSeconds;
                    PlayerPrefs.SetInt("League_TournamentType", (int)LeaderBoardTournaments.Star);
                    SetCurrentTournament(LeaderBoardTournaments.Star);
                    Singleton<LeagueTimerController>.Instance.StartTimer();
                    if (!PlayerPrefs.HasKey("League_startScreen"))
                    {
                        doShowEntryScreen = true;
                    }
                    if (OnTournamentEntryStart != null)
                    {
                        OnTournamentEntryStart(true);
                    }
                }
                else
                {
                    if (PlayerPrefs.HasKey("League_startScreen"))
                    {
                        //Display entry close popup only if the start popup is displayed once, this flag will disable entry close screen for first time.
                        doShowEntryCloseScreen = true;
                    }
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// Gets the upgrade rank value.
    /// </summary>
    /// <returns>The upgrade rank value.</returns>
    /// <param name="totalValues">Totalvalues.</param>
    public int GetUpgradeRankValue(int totalValues)
    {
        // Small boards return the fixed count, which may be 0, as in Ruby; large boards take
        // UpgradeValue percent, rounded down, at least 1. Example: 40 players at 10 gives 4.
        int value = 1;
        if (totalValues < MinimumUsersForDegrade)
        {
            value = UpgradeCountForMinimumUsers;
        }
        else
        {
            value = (totalValues * UpgradeValue) / 100;

            if (value <= 0)
            {
                value = 1;
            }
        }

        return value;
    }

    /// <summary>
    /// Gets the degrade rank value.
    /// </summary>
    /// <returns>The degrade rank value.</returns>
    /// <param name="totalValues">Totalvalues.</param>
    public int GetDegradeRankValue(int totalValues)
    {
        // Returns the first rank that is demoted: 40 players at 50 gives 20. Large boards get at
        // least 2; small boards demote their last fixed count of players, none for Bronze.
        int value = 2;
        if (totalValues < MinimumUsersForDegrade)
        {
            value = totalValues - DegradeCountForMinimumUsers + 1;
        }
        else
        {
            value = (totalValues * (100 - DegradeValue)) / 100;

            if (value <= 1)
            {
                value = 2;
            }
        }

        return value;
    }

    /// <summary>
    /// Calls the entry reward event.
    /// </summary>
    public void CallEntryRewardEvent()
    {
        if (OnTournamentEntryRewardScreen != null)
        {
            OnTournamentEntryRewardScreen(true);
        }
    }
    #endregion
}
