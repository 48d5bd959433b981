/*
 * Runs the trophy tournament. Its state lives in PlayerPrefs and in TournamentManager's active
 * list. StartTropyTournament begins one from server details, InitTrophyTournament restores it from
 * the saved keys on a later launch, and EndTrophyTournament clears those keys and the list entry.
 * Trophy progress is saved as "count_level" under "TrophyStatus", and GetCurrentTrophyNO turns the
 * count into a trophy number of 1 to 3. Listeners learn of starts and stops from
 * InitTrophyTournament through the static event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;

public class TrophyTournamentManager : Singleton<TrophyTournamentManager>
{
    /// <summary>
    /// Raised with true when InitTrophyTournament finds time left and with false when it finds
    /// none. StartTropyTournament notifies EpisodeScreenManager directly instead.
    /// </summary>
    public static event Action<bool> TrophyTournamentStartStopEvent;

    [SerializeField]
    public TrophyTournament CurrentTournamentDetails = new TrophyTournament();
    public bool isTrophyStart = false;

    /// <summary>
    /// Cached trophy count from the first part of "TrophyStatus"; GetCurrentTrophyNO(true) rereads
    /// the saved value instead.
    /// </summary>
    public int TrophyStatusCount = 0;
    public int TrophyLastLevel = 0;

    public bool isfromEpisodeScreen = false;
    public bool isOpenBoostScreen = false;

    public bool isLossTrophy;

    void OnEnable()
    {
        TrophyStatusCount = GetTrophyStatus();
        if (PlayerPrefs.HasKey("TrophyLevelStatus"))
        {
            int savedLvl = PlayerPrefs.GetInt("TrophyLevelStatus");

            // If the last unlocked level hasn't passed the saved level, progress is reset; for
            // example, saved 40 with level 40 resets it, while level 41 keeps it. Either way the
            // marker is deleted.
            if(savedLvl >= UserProfile.LastUnlokedLevel)
            {
                PlayerPrefs.DeleteKey("TrophyStatus");
                PlayerPrefs.DeleteKey("TrophyLevelStatus");
                TrophyStatusCount = 0;
            }
            else
            {
                PlayerPrefs.DeleteKey("TrophyLevelStatus");
            }
        }
    }

    void OnDisable()
    {
    }

    public int GetTrophyStatus()
    {
        if (PlayerPrefs.HasKey("TrophyStatus"))
        {
            string _trophyStatus = PlayerPrefs.GetString("TrophyStatus");
            int _status = 0;
            // Parses "3_57" into count 3 and sets TrophyLastLevel to 57 as a side effect. A value
            // with fewer than two parts returns 0 and leaves TrophyLastLevel as it was.
            if (_trophyStatus.Split('_').Length >= 2)
            {
                _status = _trophyStatus.Split('_')[0].TryParseInt(1);
                TrophyLastLevel = _trophyStatus.Split('_')[1].TryParseInt();
            }
            return _status;
        }
        return 0;
    }
    /// <summary>
    /// Returns the level part, so "3_57" gives 57; a one-part value or no key gives 0, and the
    /// initial 20 is always overwritten.
    /// </summary>
    public int GetLastTrophyLevel()
    {
        if (PlayerPrefs.HasKey("TrophyStatus"))
        {
            string _trophyStatus = PlayerPrefs.GetString("TrophyStatus");
            int _LastLevel = 20;
            if (_trophyStatus.Split('_').Length >= 2)
            {
                _LastLevel = _trophyStatus.Split('_')[1].TryParseInt(1);
            }
            else
            {
                _LastLevel = 0;
            }
            return _LastLevel;
        }
        return 0;
    }

    /// <summary>
    /// Works only above the minimum level and with details present. Any earlier trophy tournament
    /// is ended first, which also wipes the saved trophy progress.
    /// </summary>
    public void StartTropyTournament(TrophyTournamentDetails Trophy_TournamentDetails)
    {
        if (UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel && Trophy_TournamentDetails != null)
        {
            EndTrophyTournament();
            TrophyTournament _tournamentDetails = new TrophyTournament();
            _tournamentDetails.startTime = Trophy_TournamentDetails.StartDate;
            _tournamentDetails.endTime = Trophy_TournamentDetails.EndDate;
            // Reward text "a,b;c,d" becomes two reward lists, one per ';' part.
            string[] oneLevelRewards = Trophy_TournamentDetails.Rewards.Split(';');
            for (int j = 0; j < oneLevelRewards.Length; j++)
            {
                _tournamentDetails.reward.Add(DataBaseManager.instance.GetRewardsList(oneLevelRewards[j].Split(',')));
            }
            DateTime _endDateTime = IpAddressManager.instance.GetCurrentServerTime();
            // On a parse failure TryParse sets the end to DateTime.MinValue, so the remaining time
            // is negative and the tournament does not start.
            DateTime.TryParse(Trophy_TournamentDetails.EndDate, out _endDateTime);
            TimeSpan _endTime = _endDateTime - IpAddressManager.instance.GetCurrentServerTime();

            bool isValidDate = false;
            if (IpAddressManager.instance.blockLoggingData)
            {
                isValidDate = _endTime.TotalSeconds > 0 ? true : false;
            }
            else
            {
                isValidDate = _endTime.TotalSeconds > 0 ? true : false;
            }

            if (isValidDate)
            {
                isTrophyStart = true;
                PlayerPrefs.SetInt("TrophyTournamentStarted", 1);
                PlayerPrefs.SetString("TrophyTournamentStartTime", Trophy_TournamentDetails.StartDate);
                // The parsed end is saved as DateTime text; InitTrophyTournament reads it back.
                PlayerPrefs.SetString("TrophyTournamentEndTime", _endDateTime + string.Empty);
                PlayerPrefs.SetString("TrophyTournamentStartReward", Trophy_TournamentDetails.Rewards);

                CurrentTournamentDetails = _tournamentDetails;

                Trophy_Timer.Instance.TrophyTime = _endTime.TotalSeconds;
                Trophy_Timer.Instance.StartTrophyTimer();
                if (!TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament))
                {
                    TournamentManager.Instance.CurrentActiveTournaments.Add(TournamentTypes.TrophyTournament);
                }

                EpisodeScreenManager.instance.TrophyTournamentManager_TrophyEvent(true);
                DataBaseManager.instance.UpdateTrophyTournamentUserCount(Trophy_TournamentDetails.Id);
                DataBaseManager.instance.UpdateUserTournamentCount("Trophy_Tournament");
            }
            // Saves an unbiased UTC completion time: now plus the remaining hours, such as now +
            // 30h. It is written even when the start was refused, and InitTrophyTournament passes
            // this key name to GetEventCompletionTime.
            DateTime _eventCompletionTime = UnbiasedTime.Instance.Now().ToUniversalTime();
            _eventCompletionTime = _eventCompletionTime.AddHours(_endTime.TotalHours);
            PlayerPrefs.SetString("TrophyEventCompleteUnbiased", _eventCompletionTime.ToString());
        }
    }
    /// <summary>
    /// Restores a saved tournament only when an end-time key exists, rebuilding the rewards from
    /// the saved reward text.
    /// </summary>
    public void InitTrophyTournament()
    {
        if (UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel)
        {
            if (PlayerPrefs.HasKey("TrophyTournamentEndTime"))
            {
                string _startTime = PlayerPrefs.GetString("TrophyTournamentStartTime", IpAddressManager.instance.GetCurrentServerTime().ToString());
                DateTime _endTime = UserProfile.instance.GetEventCompletionTime(PlayerPrefs.GetString("TrophyTournamentEndTime", IpAddressManager.instance.GetCurrentServerTime().ToString()), "TrophyEventCompleteUnbiased");
                List<List<RewardDetails>> _reward = new List<List<RewardDetails>>();
                string[] rewardDataSet = PlayerPrefs.GetString("TrophyTournamentStartReward").Split(';');
                for (int j = 0; j < rewardDataSet.Length; j++)
                {
                    _reward.Add(DataBaseManager.instance.GetRewardsList(rewardDataSet[j].Split(',')));
                }
                CurrentTournamentDetails = new TrophyTournament(_startTime, _endTime.ToString(), _reward);

                DateTime Now = UserProfile.instance.GetCurrentTime();
                TimeSpan dateDifference = _endTime - Now;

                // When local time is in use, more than 72 hours left is capped. An end 100 hours
                // away is replaced by now + 72 hours and saved, and the remaining time is measured
                // again against unbiased UTC now.
                if (dateDifference.TotalHours > 72 && IpAddressManager.instance.isLocalTimeUsed)
                {
                    Now = Now.AddHours(72);
                    PlayerPrefs.SetString("TrophyEventCompleteUnbiased", Now.ToString());
                    _endTime = Now;
                    dateDifference = _endTime - UnbiasedTime.Instance.Now().ToUniversalTime();
                }


                // The timer gets the remaining seconds; no time left raises the close event and
                // ends the tournament.
                if (dateDifference.TotalSeconds > 0)
                {
                    isTrophyStart = true;
                    if (!TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament))
                    {
                        TournamentManager.Instance.CurrentActiveTournaments.Add(TournamentTypes.TrophyTournament);
                    }

                    Trophy_Timer.Instance.TrophyTime = dateDifference.TotalSeconds;
                    Trophy_Timer.Instance.StartTrophyTimer();

                    InvokeTrophyTournamentStartEvent();
                }
                else
                {
                    InvokeTrophyTournamentCloseEvent();
                    isTrophyStart = false;
                    EndTrophyTournament();
                }
            }
        }
    }
    void InvokeTrophyTournamentStartEvent()
    {
        if (TrophyTournamentStartStopEvent != null)
        {
            TrophyTournamentStartStopEvent(true);
        }
    }
    public void InvokeTrophyTournamentCloseEvent()
    {
        if (TrophyTournamentStartStopEvent != null)
        {
            TrophyTournamentStartStopEvent(false);
        }
    }
    /// <summary>
    /// Deletes the saved keys, except that "TrophyTournamentStarted" is set to 0. It raises no
    /// event itself.
    /// </summary>
    public void EndTrophyTournament()
    {
        isTrophyStart = false;
        TrophyStatusCount = 0;
        PlayerPrefs.SetInt("TrophyTournamentStarted", 0);
        PlayerPrefs.DeleteKey("TrophyTournamentStartTime");
        PlayerPrefs.DeleteKey("TrophyTournamentEndTime");
        PlayerPrefs.DeleteKey("TrophyEventCompleteUnbiased");
        PlayerPrefs.DeleteKey("TrophyTournamentStartReward");
        PlayerPrefs.DeleteKey("TrophyTournamentPopup");
        PlayerPrefs.DeleteKey("TrophyStatus");

        if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.TrophyTournament))
        {
            TournamentManager.Instance.CurrentActiveTournaments.Remove(TournamentTypes.TrophyTournament);
        }
    }

    public int GetCurrentTrophyNO(bool isUpdated = false)
    {
        int trophyNo = 0;

        int _count = 0;

        if (isUpdated)
            _count = GetTrophyStatus();
        else
            _count = TrophyStatusCount;

        // Count bands: 0 or less gives 0, 1–2 gives 1, 3–4 gives 2 and 5 or more gives 3.
        if (_count > 0)
        {
            if (_count < 3)
            {
                trophyNo = 1;
            }
            else if (_count < 5)
            {
                trophyNo = 2;
            }
            else if (_count > 4)
            {
                trophyNo = 3;
            }
        }
        return trophyNo;
    }
    /// <summary>
    /// True when the saved count falls in another band than the cached one; for example, cached 2
    /// and saved 3 go from trophy 1 to 2.
    /// </summary>
    public bool isTrophyChange()
    {
        int _bCur = GetCurrentTrophyNO();
        int _bNew = GetCurrentTrophyNO(true);

        if (_bCur != _bNew)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Needs a running tournament and a saved count of at least 1.
    /// </summary>
    public bool isTrophyProgressStart() { return isTrophyStart && GetCurrentTrophyNO(true) > 0; }

    public void TrophyProgressRemoveScreen()
    {
        // OnClose is called by name after one second, so renaming it stops the call without a
        // compile error.
        Invoke("OnClose", 1.0f);
    }

    /// <summary>
    /// Disables input for half a second, goes back one screen, then may open the boost screen.
    /// </summary>
    void OnClose()
    {
        InputController.instance.DisableInputForDelay(0.5f);
        StackManager.instance.OnBackButtonPressed(true);

        // The episode-screen flag and the trophy-button flag are checked separately, so both can
        // open the boost screen.
        if (TrophyTournamentManager.Instance.isfromEpisodeScreen)
        {
            if (EpisodeScreenManager.instance != null)
            {
                if (TrophyTournamentManager.Instance.isOpenBoostScreen)
                    EpisodeScreenManager.instance.CallOpenBoostScreen(true);
            }

        }
        if (EpisodeScreen.instance.isTrophyBtnPressed)
        {
            if (EpisodeScreenManager.instance != null)
            {
                UserProfile.SetCurrentLevel(UserProfile.LastUnlokedLevel);
                EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
                EpisodeScreenManager.instance.CallOpenBoostScreen(true);
            }
        }
    }
}
