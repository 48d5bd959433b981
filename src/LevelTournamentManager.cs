/*
 * Runs the level tournament. It starts a tournament from server event details, restores one from
 * PlayerPrefs on launch, and rolls it into repeat rounds. Tournament state is saved as a
 * colon-joined details string plus separate reward and time keys, and on restore that string is
 * split back into the LevelTournament held in CurrentTournamentDetails. Starting or restoring adds
 * the type to TournamentManager's active list, sets the running name, loads the remaining seconds
 * into LevelTournamentTimer and raises OnTournamentStartEvent with true. The close path raises the
 * same event with false, and StopTournament and EndLevelTournamentEvent clear the saved keys and
 * runtime state.
 */
using LannoLin.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Snapshot of one tournament. Its five scalar fields are what the colon-joined details string
/// stores, in the order type, totalLevels, levelSlot, startTime, endTime.
/// </summary>
[System.Serializable]
public class LevelTournament
{
    public TournamentTypes tournamentType;
    public int totalLevels;
    public string levelSlot;
    public string startTime;
    public string endTime;

    /// <summary>
    /// Filled from a comma-separated reward string through DataBaseManager.GetRewardsList, which is
    /// also stored under its own PlayerPrefs key.
    /// </summary>
    public List<RewardDetails> rewards = new List<RewardDetails>();

    public LevelTournament() { }

    /// <summary>
    /// Rewards comes before endTime in this parameter list, unlike the field order, and the restore
    /// calls follow this order.
    /// </summary>
    public LevelTournament(TournamentTypes _tournamentType, int _totalLevels, string _levelSlot, string _startTime, List<RewardDetails> _rewards,string _endTime)
    {
        tournamentType = _tournamentType;
        totalLevels = _totalLevels;
        levelSlot = _levelSlot;
        startTime = _startTime;
        rewards = _rewards;
        endTime = _endTime;
    }
}

[System.Serializable]
public class RewardDetails
{
    public GameRewardType Id;
    public int Value;
    public int Minutes;

    public RewardDetails() { }

    public RewardDetails(GameRewardType _Id, int _Value,int _Minutes = 0)
    {
        Id = _Id;
        Value = _Value;
        Minutes = _Minutes;
    }
}

public class LevelTournamentManager : Singleton<LevelTournamentManager>
{
    /// <summary>
    /// Set true when a tournament is started or restored with time left, and false by
    /// StopTournament.
    /// </summary>
    [HideInInspector]
    public bool IsTournamentActivated;

    /// <summary>
    /// Runtime-only. StartTournamentLevels loads it from the theme's last level, and StopTournament
    /// zeroes it.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public int CurrentLevelProgress = 1;

    /// <summary>
    /// Replaced whole on each start or restore, and set to null by StopTournament.
    /// </summary>
    [SerializeField]
    public LevelTournament CurrentTournamentDetails = new LevelTournament();

    /// <summary>
    /// Raised with true when a tournament starts or is restored, and with false when its timer runs
    /// out.
    /// </summary>
    public static event Action<TournamentTypes, bool> OnTournamentStartEvent;
    /// <summary>
    /// Inits the level tournament.
    /// </summary>
    public IEnumerator InitLevelTournament_Repeat()
    {
        // Runs only when a saved repeat-round record exists and the player is past
        // Constants.LevelTournamentMinlevel; otherwise the coroutine just yields once.
        if (UserProfile.LastUnlokedLevel > Constants.LevelTournamentMinlevel && PlayerPrefs.HasKey("LevelTournamentDetails_Repeat"))
        {
            string TournamentDetails = PlayerPrefs.GetString("LevelTournamentDetails_Repeat", string.Empty);

            string rewardDetails = PlayerPrefs.GetString("LevelTournamentRewardsDetails_Repeat", string.Empty);
            List<RewardDetails> rewards = DataBaseManager.instance.GetRewardsList(rewardDetails.Split(','));
            // The details string is type:levels:slot:start:end. Index 0 goes through Enum.Parse,
            // which throws on an unknown name, and index 1 goes through TryParseInt with 5 passed
            // in.
            CurrentTournamentDetails = new LevelTournament((TournamentTypes)Enum.Parse(typeof(TournamentTypes), TournamentDetails.Split(':')[0]), TournamentDetails.Split(':')[1].TryParseInt(5), TournamentDetails.Split(':')[2], TournamentDetails.Split(':')[3],rewards,TournamentDetails.Split(':')[4]);
           
            // Server time is the reference, replaced by the unbiased clock in UTC when the device
            // falls back to local time.
            DateTime serverTime = IpAddressManager.instance.GetCurrentServerTime();
            if (IpAddressManager.instance.isLocalTimeUsed)
            {
                serverTime = UnbiasedTime.Instance.Now().ToUniversalTime();
            }

            DateTime completionTime = UserProfile.instance.GetEventCompletionTime(PlayerPrefs.GetString("LevelTournamentStatus", IpAddressManager.instance.GetCurrentServerTime().ToString()), "LevelEventCompleteUnbiased");

            // ts1 is the time left in the whole tournament. ts2 is the time until the repeat round
            // may start, so seconds <= 0 means it is already due.
            TimeSpan ts1 = completionTime - serverTime;

            DateTime repeatstarttime = UserProfile.instance.GetEventCompletionTime(PlayerPrefs.GetString("LevelTournament_RepeatModeStartTime", IpAddressManager.instance.GetCurrentServerTime().ToString()), "LevelTournament_RepeatModeStartTime_Unbiased");
            TimeSpan ts2 = repeatstarttime - serverTime;
            double seconds = ts2.TotalSeconds;
            // Three outcomes, checked in order. With enough tournament time and the repeat start
            // passed, the repeat round starts now. With the repeat start still ahead, both
            // countdowns run. Otherwise the event is over. For example, ts1 = 5000 s with seconds
            // = -30 takes the first branch, and seconds = 120 takes the second whatever ts1 is.
            if (ts1.TotalSeconds > Constants.LT_MinSeconds && seconds <= 0)
            {
                // The type is added to the active list only once, however often this runs.
                if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(CurrentTournamentDetails.tournamentType))
                {
                    Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add(CurrentTournamentDetails.tournamentType);
                }
                Singleton<TournamentManager>.Instance.RunningTournamentName = CurrentTournamentDetails.tournamentType.ToString();
                // RemainingTime must be set before StartLevelTournament_Repeat runs, because that
                // method compares it with Constants.LT_MinSeconds.
                Singleton<LevelTournamentTimer>.Instance.RemainingTime = ts1.TotalSeconds;
                Singleton<LevelTournamentTimer>.Instance.StartTimer();

                PlayerPrefs.DeleteKey("LevelTournamentPopup");
                Singleton<LevelTournamentManager>.Instance.StartLevelTournament_Repeat();
            }
            else if (seconds > 0)
            {
                if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(CurrentTournamentDetails.tournamentType))
                {
                    Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add(CurrentTournamentDetails.tournamentType);
                }
                Singleton<TournamentManager>.Instance.RunningTournamentName = CurrentTournamentDetails.tournamentType.ToString();
                Singleton<LevelTournamentTimer>.Instance.RemainingTime = ts1.TotalSeconds;
                Singleton<LevelTournamentTimer>.Instance.StartTimer();

                // The repeat timer counts down to the repeat start, and at zero it calls
                // StartLevelTournament_Repeat itself.
                Singleton<LevelTournamentTimer_Repeat>.Instance.RemainingTime_Repeat = seconds;
                Singleton<LevelTournamentTimer_Repeat>.Instance.StartTimer_Repeat();
                InvokeTournamentStartEvent(CurrentTournamentDetails.tournamentType);
            }
            else
            {
                // Progress is deleted before EndLevelTournamentEvent clears the repeat keys and
                // removes the type from the active list.
                UserProfile.instance.DeleteAllProgress_Tournament();
                EndLevelTournamentEvent();
            }
        }

        // The single yield lets the method run as a coroutine; all the work happens before it.
        yield return null;
    }

    public void InitLevelTournament()
    {
        // A saved repeat record takes precedence. When it exists, the normal restore below is
        // skipped even if Constants.LevelTournamentWithRepeatMode is false, and in that case
        // nothing is restored.
        if (UserProfile.LastUnlokedLevel > Constants.LevelTournamentMinlevel && PlayerPrefs.HasKey("LevelTournamentDetails_Repeat"))
        {
            if (Constants.LevelTournamentWithRepeatMode)
            {
                StartCoroutine(InitLevelTournament_Repeat());
            }
        }
        else if (UserProfile.LastUnlokedLevel > Constants.LevelTournamentMinlevel && PlayerPrefs.HasKey("LevelTournamentDetails") && !string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty)))
        {
            // Normal restore. It needs the details key and a non-empty LevelTournamentStatus.
            string TournamentDetails = PlayerPrefs.GetString("LevelTournamentDetails", string.Empty);

            string rewardDetails = PlayerPrefs.GetString("LevelTournamentRewardsDetails", string.Empty);
            List<RewardDetails> rewards = DataBaseManager.instance.GetRewardsList(rewardDetails.Split(','));
            CurrentTournamentDetails = new LevelTournament((TournamentTypes)Enum.Parse(typeof(TournamentTypes), TournamentDetails.Split(':')[0]), TournamentDetails.Split(':')[1].TryParseInt(5), TournamentDetails.Split(':')[2], TournamentDetails.Split(':')[3], rewards, TournamentDetails.Split(':')[4]);

            // The completion time is resolved from the saved end time together with the unbiased
            // key written when the tournament started.
            DateTime CompletionTime = UserProfile.instance.GetEventCompletionTime(PlayerPrefs.GetString("LevelTournamentEndTime", IpAddressManager.instance.GetCurrentServerTime().ToString()), "LevelEventCompleteUnbiased");
            DateTime currentTime = UserProfile.instance.GetCurrentTime();
 
            if (PlayerPrefs.HasKey("levelTournament_randomlevels"))
            {
                string levelBins = PlayerPrefs.GetString("levelTournament_randomlevels", string.Empty);
                // Saved entries have the form prefix_n joined by ':', and the number after '_' is
                // kept. For example, "x_3:y_7" gives [3, 7], stored under keys 1 and 2.
                List<int> sLevels = levelBins.Split(':').Select((o) => o.Split('_')[1].TryParseInt(1)).ToList();
                for (int i = 0; i < sLevels.Count; i++)
                {
                    Singleton<TournamentManager>.Instance.RandomlevelDetails.Add(i + 1, sLevels[i]);
                }
            }

            TimeSpan ts = CompletionTime - currentTime;

            // When local time is used and more than 72 hours remain, the end is capped at now + 72
            // h and saved. The remainder is then re-measured against the unbiased clock, so 100 h
            // left becomes about 72 h.
            if (ts.TotalHours > 72 && IpAddressManager.instance.isLocalTimeUsed)
            {
                currentTime = currentTime.AddHours(72);
                PlayerPrefs.SetString("LevelEventCompleteUnbiased", currentTime.ToString());
                CompletionTime = currentTime;
                ts = CompletionTime - UnbiasedTime.Instance.Now().ToUniversalTime();
            }

            // Only a positive remainder reactivates the tournament; otherwise
            // UserProfile.DeleteAllProgress_Tournament runs and nothing is activated.
            if (ts.TotalSeconds > 0)
            {
                IsTournamentActivated = true;
                // Repeat mode is flagged whenever TournamentManager still has repeat rounds
                // counted.
                if (Singleton<TournamentManager>.Instance.RepeatModeCount > 0)
                {
                    Singleton<TournamentManager>.Instance.isRepeatMode = true;
                }
                InvokeTournamentStartEvent(CurrentTournamentDetails.tournamentType);
                if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(CurrentTournamentDetails.tournamentType))
                {
                    Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add(CurrentTournamentDetails.tournamentType);
                }
                Singleton<TournamentManager>.Instance.RunningTournamentName = CurrentTournamentDetails.tournamentType.ToString();
                Singleton<LevelTournamentTimer>.Instance.RemainingTime = ts.TotalSeconds;
                Singleton<LevelTournamentTimer>.Instance.StartTimer();
            }
            else
            {
                UserProfile.instance.DeleteAllProgress_Tournament();
            }
        }
    }
    public void StartLevelTournament(LevelTournamentDetails LevelTournamentEventDetails)
    {
        if (UserProfile.LastUnlokedLevel > Constants.LevelTournamentMinlevel)
        {
            // Progress is cleared before eligibility is known, so an ineligible event still wipes
            // the previous tournament's progress.
            UserProfile.instance.DeleteAllProgress_Tournament();

            LevelTournament TournamentDetails = new LevelTournament();

            if (LevelTournamentEventDetails != null)
            {
                if (Singleton<TournamentManager>.Instance.RepeatModeCount > 0)
                {
                    Singleton<TournamentManager>.Instance.isRepeatMode = true;
                }

                if (LevelTournamentEventDetails.EventType == "Random")
                {
                    // Random.Range with int bounds returns 0 or 1, giving 5 or 10 levels at even
                    // odds. The type is then cast from the number 1 for 5 levels or 2 for 10.
                    TournamentDetails.totalLevels = UnityEngine.Random.Range(0, 2) < 1 ? 5 : 10;
                    TournamentDetails.tournamentType = (TournamentTypes)(TournamentDetails.totalLevels == 5 ? 1 : 2);
                }
                else
                {
                    TournamentDetails.tournamentType = (TournamentTypes)Enum.Parse(typeof(TournamentTypes), LevelTournamentEventDetails.EventType);
                    // Any named type other than Level_5 gets 10 levels.
                    TournamentDetails.totalLevels = (TournamentDetails.tournamentType == TournamentTypes.Level_5 ? 5 : 10);
                }
                DateTime CompletionTime;
                // If EndDate fails to parse, CompletionTime stays DateTime.MinValue, so ts is
                // negative and the tournament is not activated.
                DateTime.TryParse(LevelTournamentEventDetails.EndDate, out CompletionTime);

                TournamentDetails.levelSlot = Singleton<TournamentManager>.Instance.GetNewLevelSlotId(TournamentDetails.tournamentType);
                TournamentDetails.rewards = DataBaseManager.instance.GetRewardsList(LevelTournamentEventDetails.Rewards.Split(','));
                TournamentDetails.startTime = LevelTournamentEventDetails.StartDate;

                TournamentDetails.endTime = LevelTournamentEventDetails.EndDate;

                // Joined with ':' in the same order that InitLevelTournament and
                // InitLevelTournament_Repeat split and index.
                string details = TournamentDetails.tournamentType.ToString() + ":" + TournamentDetails.totalLevels + ":" + TournamentDetails.levelSlot + ":" + TournamentDetails.startTime+":"+ TournamentDetails.endTime;

                TimeSpan ts = CompletionTime - IpAddressManager.instance.GetCurrentServerTime();
                bool Eligible = false;

                // With blockLoggingData set, any positive remainder is enough. Otherwise at least
                // two hours must remain, so 1 h 59 min is rejected.
                if (IpAddressManager.instance.blockLoggingData)
                {
                    Eligible = ts.TotalSeconds > 0 ? true : false;
                }
                else
                {
                    Eligible = ts.TotalHours >= 2 ? true : false;
                }
                if (Eligible)
                {
                    // Adding string.Empty stores the DateTime's ToString() text, which the restore
                    // path later reads back.
                    PlayerPrefs.SetString("LevelTournamentStatus", CompletionTime + string.Empty);
                    PlayerPrefs.SetString("LevelTournamentDetails", details);
                    PlayerPrefs.SetString("LevelTournamentRewardsDetails", LevelTournamentEventDetails.Rewards);
                    PlayerPrefs.SetString("LevelTournamentEndTime", CompletionTime + string.Empty);

                    Singleton<TournamentManager>.Instance.RunningTournamentName = TournamentDetails.tournamentType.ToString();
                    Singleton<LevelTournamentTimer>.Instance.RemainingTime = ts.TotalSeconds;
                    Singleton<LevelTournamentTimer>.Instance.StartTimer();

                    CurrentTournamentDetails = TournamentDetails;

                    IsTournamentActivated = true;
                    // The usage counters are updated only for eligible starts.
                    DataBaseManager.instance.UpdateUserTournamentCount(TournamentDetails.tournamentType + "_Tournament");
                    DataBaseManager.instance.UpdateLevelTournamentUserCount(LevelTournamentEventDetails.Id);
                    
                    if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(CurrentTournamentDetails.tournamentType))
                    {
                        Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add(CurrentTournamentDetails.tournamentType);
                    }
                    InvokeTournamentStartEvent(TournamentDetails.tournamentType);

                    // Saves unbiased UTC now plus the remaining hours under the key that the
                    // restore path passes to GetEventCompletionTime.
                    DateTime currentTime = UnbiasedTime.Instance.Now().ToUniversalTime();
                    currentTime = currentTime.AddHours(ts.TotalHours);
                    PlayerPrefs.SetString("LevelEventCompleteUnbiased", currentTime.ToString());
                }
            }
        }
    }

    public void StartLevelTournament_Repeat()
    {
        // A repeat round is built only while the main timer still has more than
        // Constants.LT_MinSeconds.
        if (Singleton<LevelTournamentTimer>.Instance.RemainingTime > Constants.LT_MinSeconds)
        {

            Singleton<TournamentManager>.Instance.isRepeatMode = true;

            // Rebuilds event details from PlayerPrefs so the same construction as
            // StartLevelTournament can follow. EventType comes from the current tournament, so the
            // type carries over.
            LevelTournamentDetails LevelTournamentEventDetails = new LevelTournamentDetails();

            LevelTournamentEventDetails.EndDate = PlayerPrefs.GetString("LevelTournamentEndTime");
            LevelTournamentEventDetails.StartDate = PlayerPrefs.GetString("LevelTournament_RepeatModeStartTime");
            LevelTournamentEventDetails.EventType = CurrentTournamentDetails.tournamentType.ToString();
            LevelTournamentEventDetails.Rewards = PlayerPrefs.GetString("LevelTournamentRewardsDetails_Repeat");

            if (UserProfile.LastUnlokedLevel > Constants.LevelTournamentMinlevel)
            {
                LevelTournament TournamentDetails = new LevelTournament();

                if (LevelTournamentEventDetails != null)
                {
                    if (LevelTournamentEventDetails.EventType == "Random")
                    {
                        TournamentDetails.totalLevels = UnityEngine.Random.Range(0, 2) < 1 ? 5 : 10;
                        TournamentDetails.tournamentType = (TournamentTypes)(TournamentDetails.totalLevels == 5 ? 1 : 2);
                    }
                    else
                    {
                        TournamentDetails.tournamentType = (TournamentTypes)Enum.Parse(typeof(TournamentTypes), LevelTournamentEventDetails.EventType);
                        TournamentDetails.totalLevels = (TournamentDetails.tournamentType == TournamentTypes.Level_5 ? 5 : 10);
                    }
                    DateTime CompletionTime;
                    DateTime.TryParse(LevelTournamentEventDetails.EndDate, out CompletionTime);

                    string prevDetails = PlayerPrefs.GetString("LevelTournamentDetails_Repeat", string.Empty);
                    // The level slot is reused from the saved repeat details when they have at
                    // least three parts; otherwise it stays null.
                    if (prevDetails.Split(':').Length >= 3)
                    {
                        TournamentDetails.levelSlot = prevDetails.Split(':')[2];
                    }
                    TournamentDetails.rewards = DataBaseManager.instance.GetRewardsList(LevelTournamentEventDetails.Rewards.Split(','));
                    TournamentDetails.startTime = LevelTournamentEventDetails.StartDate;

                    TournamentDetails.endTime = LevelTournamentEventDetails.EndDate;

                    string details = TournamentDetails.tournamentType.ToString() + ":" + TournamentDetails.totalLevels + ":" + TournamentDetails.levelSlot + ":" + TournamentDetails.startTime+":"+ TournamentDetails.endTime;

                    TimeSpan ts = CompletionTime - IpAddressManager.instance.GetCurrentServerTime();
                    bool Eligible = false;

                    if (IpAddressManager.instance.blockLoggingData)
                    {
                        Eligible = ts.TotalSeconds > 0 ? true : false;
                    }
                    else
                    {
                        // Same eligibility rule as StartLevelTournament: any positive remainder
                        // with blockLoggingData, otherwise at least two hours.
                        Eligible = (ts.TotalSeconds > 0 && ts.TotalHours >= 2) ? true : false;
                    }
                    if (Eligible)
                    {
                        PlayerPrefs.SetString("LevelTournamentStatus", CompletionTime + string.Empty);
                        PlayerPrefs.SetString("LevelTournamentDetails", details);
                        PlayerPrefs.SetString("LevelTournamentRewardsDetails", LevelTournamentEventDetails.Rewards);
                        PlayerPrefs.SetString("LevelTournamentEndTime", CompletionTime + string.Empty);

                        Singleton<TournamentManager>.Instance.RunningTournamentName = TournamentDetails.tournamentType.ToString();
                        Singleton<LevelTournamentTimer>.Instance.RemainingTime = ts.TotalSeconds;
                        Singleton<LevelTournamentTimer>.Instance.StartTimer();

                        CurrentTournamentDetails = TournamentDetails;

                        IsTournamentActivated = true;
                        DataBaseManager.instance.UpdateUserTournamentCount(TournamentDetails.tournamentType + "_Tournament");
                        DataBaseManager.instance.UpdateLevelTournamentUserCount(LevelTournamentEventDetails.Id);

                        if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(CurrentTournamentDetails.tournamentType))
                        {
                            Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add(CurrentTournamentDetails.tournamentType);
                        }
                        InvokeTournamentStartEvent(TournamentDetails.tournamentType);

                        DateTime currentTime = UnbiasedTime.Instance.Now().ToUniversalTime();
                        currentTime = currentTime.AddHours(ts.TotalHours);
                        PlayerPrefs.SetString("LevelEventCompleteUnbiased", currentTime.ToString());
                    }
                }
            }

            // The repeat keys are removed whether or not the round was eligible, so each saved
            // repeat record is tried once.
            PlayerPrefs.DeleteKey("LevelTournamentDetails_Repeat");
            PlayerPrefs.DeleteKey("LevelTournamentRewardsDetails_Repeat");
        }
        else
        {
            // Too little time is left for another round, so repeat mode is switched off.
            Singleton<TournamentManager>.Instance.isRepeatMode = false;
        }
    }
    private void InvokeTournamentStartEvent(TournamentTypes type)
    {
        if (OnTournamentStartEvent != null)
        {
            OnTournamentStartEvent.Invoke(type, true);
        }
    }
    /// <summary>
    /// Uses the same event as the start notice, with false marking a close.
    /// </summary>
    public void InvokeTournamentCloseEvent(TournamentTypes type)
    {
        if (OnTournamentStartEvent != null)
        {
            OnTournamentStartEvent.Invoke(type, false);
        }
    }
    /// <summary>
    /// Sets the level status.
    /// </summary>
    public void SetLevelStatus(int currentProgress, bool IsCompleted)
    {
        // A completed level writes the same value to both keys, and StartTournamentLevels reads a
        // mismatch as an unfinished level.
        if (IsCompleted)
        {
            PlayerPrefs.SetInt("Tournament_LevelStarted", currentProgress);
            PlayerPrefs.SetInt("Tournament_LevelCompleted", currentProgress);
        }
        else
        {
            PlayerPrefs.SetInt("Tournament_LevelStarted", currentProgress);
        }
    }

    /// <summary>
    /// Starts the tournament levels.
    /// </summary>
    public void StartTournamentLevels()
    {
        // Only Level_5 tournaments check for an unfinished level. If the started and completed
        // values differ, that level's progress is deleted before resuming.
        if (CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5 && PlayerPrefs.HasKey("Tournament_LevelStarted"))
        {
            int LevelStarted = PlayerPrefs.GetInt("Tournament_LevelStarted", 1);
            int levelCompleted = PlayerPrefs.GetInt("Tournament_LevelCompleted", 1);

            if (levelCompleted != LevelStarted)
            {
                UserProfile.instance.DeleteLevelProgress_Tournament(CurrentTournamentDetails.tournamentType, false);
            }
        }

        Singleton<TournamentManager>.Instance.IsTournamentLevelRunning = true;
        // The tournament type name also serves as the theme name whose progress is loaded.
        string ThemeName = CurrentTournamentDetails.tournamentType.ToString();

        UserProfile.instance.GetThemeLevelDetails(ThemeName);
        CurrentLevelProgress = UserProfile.instance.GetThemeLastLevel(ThemeName);

        // The theme size and last unlocked level are set from the tournament total and the saved
        // progress.
        UserProfile.SetTotalThemeLevels(CurrentTournamentDetails.totalLevels);
        UserProfile.SetThemeLastUnlokedLevel(CurrentLevelProgress);
    }
    /// <summary>
    /// Stops the tournament.
    /// </summary>
    public void StopTournament()
    {
        // Clears the main tournament keys and runtime state. The repeat-round and end-time keys
        // are left for EndLevelTournamentEvent.
        PlayerPrefs.DeleteKey("levelTournament_randomlevels");
        PlayerPrefs.DeleteKey("LevelTournamentDetails");
        PlayerPrefs.DeleteKey("LevelTournamentRewardsDetails");

        IsTournamentActivated = false;
        CurrentLevelProgress = 0;
        Singleton<TournamentManager>.Instance.IsTournamentLevelRunning = false;
        Singleton<TournamentManager>.Instance.RunningTournamentName = string.Empty;
        // CurrentTournamentDetails becomes null here, and EndLevelTournamentEvent reads its type,
        // so that method needs a non-null value when it is called.
        CurrentTournamentDetails = null;
        UserProfile.instance.DeleteAllProgress_Tournament();
    }

    /// <summary>
    /// Ends the level tournament event.
    /// </summary>
    public void EndLevelTournamentEvent()
    {
        // Resets repeat state, deletes every repeat and end-time key, then removes the current
        // type from the active list when it is Level_5 or Level_10.
        Singleton<TournamentManager>.Instance.isRepeatMode = false;
        Singleton<TournamentManager>.Instance.RepeatModeCount = 0;
        PlayerPrefs.DeleteKey("LevelTournamentEndTime");
        PlayerPrefs.DeleteKey("LevelTournamentPopup");
        PlayerPrefs.DeleteKey("LevelTournamentDetails_Repeat");
        PlayerPrefs.DeleteKey("LevelTournamentRewardsDetails_Repeat");
        PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStatus");
        PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime");
        PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime_Unbiased");
        if (CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
        {
            Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Remove(TournamentTypes.Level_5);
        }
        else if (CurrentTournamentDetails.tournamentType == TournamentTypes.Level_10)
        {
            Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Remove(TournamentTypes.Level_10);
        }
    }
}
