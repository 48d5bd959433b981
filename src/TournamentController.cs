/*
 * Keeps one player's Blast tournament session in step with the server and with PlayerPrefs.
 * InitTournament loads the saved tournament and runs one of two slot checks through
 * DataBaseManager. Their callbacks start the countdown in TournamentTimerController, merge the
 * player into lstTournamentPlayersDetails and request the leaderboard through GetUsersList. While
 * the tournament runs, AfterUsersListFetched recomputes the player's rank and reschedules
 * GetUsersList by name. Once the timer ends, CallAfterTimerStop marks the tournament completed,
 * and the next list result settles league movement and rewards. Static events and the doShow flags
 * tell screens what to show, and ResetTournamentData clears stored and in-memory state together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TournamentController : MonoBehaviour
{
    /// <summary>
    /// The single live instance, set in Awake; other scripts, including the timer, reach the
    /// controller through it.
    /// </summary>
    public static TournamentController instance;


    public static event Action<bool> OnTournamentDataFetched;
    public static event Action OnTournamentUserListFetched;
    /// <summary>
    /// Screen codes raised here: 1 goes with doShowStartScreen, 2 with doShowCloseScreen and 3 with
    /// doShowRewardScreen.
    /// </summary>
    public static event Action<int> OnTournamentScreenStatus;
    public static event Action OnTournamentRankUpdate;
    public static event Action OnTournamentScoreUpdate;
    public static event Action<int> OnTournamentScoreUpdateGameplay;
    /// <summary>
    /// Passes an in-game score on to OnTournamentScoreUpdateGameplay subscribers without changing
    /// TournamentTotalScore.
    /// </summary>
    public void onLeagueScoreUpdateInGameplay(int score) { if (OnTournamentScoreUpdateGameplay != null) OnTournamentScoreUpdateGameplay(score); }

    /// <summary>
    /// Zero means no tournament is joined; InitTournament branches on this value and
    /// ResetTournamentData writes it back.
    /// </summary>
    [HideInInspector] public int TournamentId;
    [HideInInspector] public int TournamentSlotId;
    [HideInInspector] public int TournamentRewardClaimStatus;
    [HideInInspector] public int TournamentTotalScore;
    [HideInInspector] public string TournamentStartTime = string.Empty;
    public bool isTournamentCompleted;
    [HideInInspector] public bool doShowRewardScreen;
    [HideInInspector] public bool doShowStartScreen;
    [HideInInspector] public bool doShowCloseScreen;

    public List<TournamentPlayersDetails> lstTournamentPlayersDetails = new List<TournamentPlayersDetails>();
    /// <summary>
    /// Both slot-check callbacks read this when they run; false sends them to ResetTournamentData.
    /// </summary>
    public bool responseStatus;
    [HideInInspector] public bool isTournamentStarted;
    [HideInInspector] public bool isRewardpopupViewed = true;
    /// <summary>
    /// The player's rank in lstTournamentPlayersDetails, with tied scores sharing a rank;
    /// InitTournament and ResetTournamentData set it back to 1.
    /// </summary>
    [HideInInspector] public int UserRank = 1;

    /// <summary>
    /// When false, score uploads, list requests, claims and resets all do nothing.
    /// </summary>
    public bool isTournamentAvailable = true;

    public string TournamentEndTime = string.Empty;
    /// <summary>
    /// Keeps the first instance as the singleton and destroys the GameObject of any later copy.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        isRewardpopupViewed = true;
    }

    /// <summary>
    /// Does nothing while a tournament is started, so a second call during a session starts no
    /// second check.
    /// </summary>
    public void InitTournament()
    {
        if (isTournamentAvailable && !isTournamentStarted)
        {
            // Goes on only if the player still has levels to unlock, is below the level count
            // stored for this app version, or already has a saved tournament id.
            if ((UserProfile.LastUnlokedLevel < UserProfile.TotalLevels) || (UserProfile.LastUnlokedLevel < PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion) ) || (PlayerPrefs.GetInt("TournamentId", 0) != 0))
            {
                LeagueManager.Instance.GetMinimunDegradeCountForUsers();
                LeagueManager.Instance.DoEntryCountStarted = false;

                // The display name comes from Facebook if the player is logged in, else from the
                // games-services sign-in, else from a short unique id.
                if (FacebookManager.instance != null && FacebookManager.instance.isUserLoggedIn())
                {
                    UserProfile.UserName = FacebookManager.instance.MeName;
                }
                else if (GameServices.instance != null && GameServices.instance.IsuserSignedIn())
                {
                    UserProfile.UserName = GameServices.instance.GPGSName;
                }
                else
                {
                    UserProfile.UserName = UserProfile.instance.GetShortUniqueId();
                }

                // A null or empty name stops here, and the saved tournament is not loaded.
                if (UserProfile.UserName != null && UserProfile.UserName.Length > 0)
                {
                    UserRank = 1;

                    // Restores the last saved session; ResetTournamentData writes these same keys
                    // back to their defaults.
                    TournamentId = PlayerPrefs.GetInt("TournamentId", 0);
                    TournamentSlotId = PlayerPrefs.GetInt("TournamentSlotId", 0);
                    TournamentStartTime = PlayerPrefs.GetString("TournamentStartTime", string.Empty);
                    TournamentRewardClaimStatus = PlayerPrefs.GetInt("TournamentRewardClaimStatus", 0);
                    TournamentTotalScore = PlayerPrefs.GetInt("TournamentTotalScore", 0);

                    if (IpAddressManager.instance.blockLoggingData)
                    {
                    }

                    // With no saved id the player may be entering a new tournament; otherwise the
                    // saved one is checked for time left.
                    if (TournamentId == 0)
                    {
                        StartCoroutine(CheckTournamentEntry());
                    }
                    else
                    {
                        StartCoroutine(CheckForTournamentTime());
                    }
                }
            }
        }
    }
    /// <summary>
    /// *Check For Tournemnt Existance
    /// </summary>
    public IEnumerator CheckTournamentEntry(float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        DataBaseManager.instance.checkForTournamentSlotEntry(UserProfile.uniqueId, TournamentId.ToString(), "Blast", (DataBaseManager.RequestStatus obj) =>
        {
            if (obj == DataBaseManager.RequestStatus.Success)
            {
                // responseStatus, TournamentRewardClaimStatus and the remaining time are read as
                // they stand when the callback fires; isTournamentStarted keeps the player from
                // joining twice.
                if (responseStatus && !isTournamentStarted)
                {
                    if (TournamentRewardClaimStatus == 0)
                    {
                        // If time has already run out, the tournament is marked completed without
                        // starting, but the list is still requested so the final result can be
                        // settled.
                        if (TournamentTimerController.instance.TournamentRemainingTime > 0)
                        {
                            // Only the key's presence matters, so the starting score is uploaded
                            // once until the key is deleted.
                            if (!PlayerPrefs.HasKey("League_DefaultScoreUpdated"))
                            {
                                TournamentTotalScore = LeagueManager.Instance.CurrentScoreForTournamentEntry;
                                CallUpdateTournamentScore();
                                PlayerPrefs.SetInt("League_DefaultScoreUpdated", 0);
                            }
                            TournamentTimerController.instance.StartTimer();

                            // Inserts or updates the player's own row, so the local score is in
                            // the list even before the server list arrives.
                            var index = lstTournamentPlayersDetails.FindIndex(delegate (TournamentPlayersDetails f)
                            {
                                return f.Unique_Id == UserProfile.uniqueId;
                            });

                            if (index == -1)
                            {
                                lstTournamentPlayersDetails.Add(new TournamentPlayersDetails(UserProfile.uniqueId, TournamentId, TournamentSlotId, TournamentTotalScore));
                            }
                            else
                            {
                                lstTournamentPlayersDetails[index].Tournament_Id = TournamentId;
                                lstTournamentPlayersDetails[index].SlotNo = TournamentSlotId;
                                lstTournamentPlayersDetails[index].Score = TournamentTotalScore;
                            }

                            // The ranking in AfterUsersListFetched and SetuserOwnRank relies on
                            // descending order, with equal scores next to each other.
                            lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending(f => f.Score).ToList();

                            if (OnTournamentDataFetched != null)
                            {
                                OnTournamentDataFetched(true);
                            }

                            doShowStartScreen = true;
                            if (OnTournamentScreenStatus != null)
                                OnTournamentScreenStatus(1);

                            // A stored flag of 1 queues the entry-reward screen and records Blast
                            // as the current tournament.
                            if (PlayerPrefs.GetInt("League_EntryRewardGiven", 0) == 1)
                            {
                                LeagueManager.Instance.doShowEntryRewardScreen = true;
                                PlayerPrefs.SetInt("League_TournamentType", 1);
                                LeagueManager.Instance.SetCurrentTournament(LeaderBoardTournaments.Blast);
                            }

                            isTournamentStarted = true;
                            LeagueManager.Instance.doShowLeaderboardScreen = true;
                            LeagueManager.Instance.doShowLeaderboardScreenAfterLevel = true;
                            DataBaseManager.instance.UpdateUserTournamentCount("Blast_Tournament");
                        }
                        else
                        {
                            isTournamentCompleted = true;
                        }
                        GetUsersList();
                    }
                    else
                    {
                        ResetTournamentData();
                    }
                }
                else
                {
                    ResetTournamentData();
                }
            }
        });
    }

    /// <summary>
    /// Sets the timer's remaining seconds to the gap between the parsed time and the server time,
    /// which is formatted and reparsed to drop fractions of a second. Example: a time 90 minutes
    /// ahead gives 5400, while a past time gives a negative value that the checks treat as ended.
    /// </summary>
    public void CalculateTotalSeconds(string time)
    {
        DateTime CompletionDateTime = DateTime.Parse(time);
        DateTime CurrentServerTime = DateTime.Parse(IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"));

        TimeSpan timeRemaining = CompletionDateTime - CurrentServerTime;
        TournamentTimerController.instance.TournamentRemainingTime = timeRemaining.TotalSeconds;
    }

    /// <summary>
    /// Runs the same check as CheckTournamentEntry for a saved tournament. It also refreshes the
    /// player's name, clears TournamentShowRescue and requests the list whether or not time
    /// remains. The request is made before the coroutine's only yield.
    /// </summary>
    public IEnumerator CheckForTournamentTime()
    {
        DataBaseManager.instance.checkForTournamentSlotEntry(UserProfile.uniqueId, TournamentId.ToString(), "Blast", (DataBaseManager.RequestStatus obj) =>
        {
            if (obj == DataBaseManager.RequestStatus.Success)
            {
                if (responseStatus)
                {
                    if (TournamentRewardClaimStatus == 0)
                    {
                        PlayerPrefs.SetInt("TournamentShowRescue", 0);
                        if (TournamentTimerController.instance.TournamentRemainingTime > 0)
                        {
                            isTournamentStarted = true;

                            if (PlayerPrefs.GetInt("League_EntryRewardGiven", 0) == 1)
                            {
                                LeagueManager.Instance.doShowEntryRewardScreen = true;
                                PlayerPrefs.SetInt("League_TournamentType", 1);
                                LeagueManager.Instance.SetCurrentTournament(LeaderBoardTournaments.Blast);
                            }
                            TournamentTimerController.instance.StartTimer();
                            if (OnTournamentDataFetched != null)
                            {
                                OnTournamentDataFetched(true);
                            }
                            LeagueManager.Instance.doShowLeaderboardScreen = true;
                            LeagueManager.Instance.doShowLeaderboardScreenAfterLevel = true;
                        }
                        else
                        {
                            // With time over, the player is taken out of the running state, so the
                            // next list result settles ranks and rewards.
                            isTournamentStarted = false;
                            isTournamentCompleted = true;
                        }

                        var index = lstTournamentPlayersDetails.FindIndex(delegate (TournamentPlayersDetails f)
                        {
                            return f.Unique_Id == UserProfile.uniqueId;
                        });

                        if (index == -1)
                        {
                            lstTournamentPlayersDetails.Add(new TournamentPlayersDetails(UserProfile.uniqueId, TournamentId, TournamentSlotId, TournamentTotalScore));
                        }
                        else
                        {
                            lstTournamentPlayersDetails[index].Tournament_Id = TournamentId;
                            lstTournamentPlayersDetails[index].SlotNo = TournamentSlotId;
                            lstTournamentPlayersDetails[index].Score = TournamentTotalScore;
                            lstTournamentPlayersDetails[index].Name = UserProfile.UserName;
                        }

                        lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending(f => f.Score).ToList();

                        GetUsersList();
                    }
                    else
                    {
                        ResetTournamentData();
                    }
                }
                else
                {
                    ResetTournamentData();
                }
            }
        });
        yield return new WaitForSeconds(0);
    }

    /// <summary>
    /// Main Tournamnet Score Update
    /// </summary>
    public void CallUpdateTournamentScore()
    {
        if (isTournamentAvailable && UserProfile.instance.isInternetAvailable())
        {
            DataBaseManager.instance.UpdateLeaderBoardTournamentScore(TournamentTotalScore, TournamentId.ToString());
        }
    }

    /// <summary>
    /// Requests the leaderboard for the saved start time and the current league.
    /// </summary>
    public void GetUsersList()
    {
        if (isTournamentAvailable && UserProfile.instance.isInternetAvailable())
        {
            // AfterUsersListFetched reschedules this method by name, so any pending call is
            // cancelled first to keep only one poll queued; renaming the method breaks both string
            // calls.
            CancelInvoke("GetUsersList");
            DataBaseManager.instance.GetLeaderBoardTournamentList(TournamentStartTime, LeagueManager.Instance.CurrentLeagueType.ToString());
        }
    }

    /// <summary>
    /// Show Claim Popup
    /// </summary>
    public void CallTournamentCompletePopup()
    {
        doShowRewardScreen = true;
        if (OnTournamentScreenStatus != null)
        {
            OnTournamentScreenStatus(3);
        }
    }

    /// <summary>
    /// The timer calls this when it reaches zero; marking the tournament completed sends the next
    /// AfterUsersListFetched down its completion path.
    /// </summary>
    public void CallAfterTimerStop()
    {
        isTournamentStarted = false;
        isTournamentCompleted = true;
        if (OnTournamentDataFetched != null)
        {
            OnTournamentDataFetched(false);
        }

        GetUsersList();
    }

    /// <summary>
    /// *On Claim
    /// </summary>
    public void CallClaim(System.Action<DataBaseManager.RequestStatus> callback)
    {
        if (isTournamentAvailable)
        {
            DataBaseManager.instance.UpdateLeaderBoardTournamentClaimStatus(TournamentId.ToString(), (DataBaseManager.RequestStatus obj) =>
            {
                if (obj == DataBaseManager.RequestStatus.Success)
                {
                    callback(DataBaseManager.RequestStatus.Success);
                }
                else
                {
                    callback(DataBaseManager.RequestStatus.Exception);
                }
            });
        }
    }

    /// <summary>
    /// Clears the saved keys, in-memory fields, player list and timer together, so a later
    /// InitTournament sees no tournament. The pending list poll is cancelled even when tournaments
    /// are unavailable.
    /// </summary>
    public void ResetTournamentData()
    {
        CancelInvoke("GetUsersList");
        if (isTournamentAvailable)
        {
            PlayerPrefs.SetInt("TournamentId", 0);
            PlayerPrefs.SetInt("TournamentSlotId", 0);
            PlayerPrefs.SetString("TournamentStartTime", string.Empty);
            PlayerPrefs.SetInt("TournamentRewardClaimStatus", 0);
            PlayerPrefs.SetInt("TournamentTotalScore", 0);

            TournamentId = 0;
            TournamentSlotId = 0;
            TournamentRewardClaimStatus = 0;
            TournamentStartTime = string.Empty;
            TournamentTotalScore = 0;
            lstTournamentPlayersDetails.Clear();

            TournamentTimerController.instance.TournamentRemainingTime = 0;
            // Its countdown stops too, or its next tick would end the cleared tournament again.
            TournamentTimerController.instance.CancelInvoke("CalculateTimer");
            isTournamentCompleted = false;
            isTournamentStarted = false;
            doShowRewardScreen = false;
            doShowCloseScreen = false;
            doShowStartScreen = false;
            UserRank = 1;

            if (OnTournamentDataFetched != null)
            {
                OnTournamentDataFetched(false);
            }
            LeagueManager.Instance.ResetCurrentTournamentDetails();
        }
    }

    /// <summary>
    /// * Incrament Game Score
    /// </summary>
    public void IncreamentTournamentScore(int score)
    {
        if (isTournamentAvailable && isTournamentStarted)
        {
            TournamentTotalScore += score;

            if (OnTournamentScoreUpdate != null)
            {
                OnTournamentScoreUpdate();
            }

            CallUpdateTournamentScore();
        }
    }

    /// <summary>
    /// *Show Leaderboard on Hud
    /// </summary>
    public void InvokeOntournamentListFetched()
    {
        if(LeagueManager.Instance.doShowLeaderboardScreen)
        {
            EpisodeScreenManager.instance.ShowTournametLeaderboardScreen(false);
        }

        if (OnTournamentUserListFetched != null)
        {
            OnTournamentUserListFetched();
        }
    }

    /// <summary>
    /// While the tournament runs, this updates the player's rank and schedules the next poll. After
    /// completion, it stops further leaderboard display, works out the final rank and stores the
    /// league-change outcome. It then fetches rewards, shows the close screen or resets.
    /// </summary>
    public void AfterUsersListFetched()
    {
        if (isTournamentCompleted)
        {
            LeagueManager.Instance.doShowLeaderboardScreen = false;
            LeagueManager.Instance.doShowLeaderboardScreenAfterLevel = false;
            int currentRank = 1;
            int currentScore = 0;
            if (lstTournamentPlayersDetails.Count > 0)
            {
                if (lstTournamentPlayersDetails.Count > 1)
                {
                    // Walks the descending list with j pointing at the current distinct score. A
                    // new score sets the rank to its 1-based position, so tied scores share a rank
                    // and the next score skips ahead. Example: scores 50, 50, 30 give scoreList
                    // 50, 30 and ranks 1, 1, 3.
                    List<int> scoreList = lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();

                    int j = 0;
                    for (int i = 0; i < lstTournamentPlayersDetails.Count; i++)
                    {
                        if (scoreList[j] == lstTournamentPlayersDetails[i].Score)
                        {
                            currentRank = currentRank;
                        }
                        else
                        {
                            j++;
                            currentRank = i+1;
                        }

                        // The loop stops at the player's row; if the player's id is absent,
                        // currentRank ends as the last row's rank and currentScore stays 0.
                        if (lstTournamentPlayersDetails[i].Unique_Id == UserProfile.uniqueId)
                        {
                            UserRank = currentRank;
                            currentScore = lstTournamentPlayersDetails[i].Score;
                            break;
                        }

                        if (IpAddressManager.instance.blockLoggingData)
                        {
                        }
                    }
                }
                else
                {
                    currentRank = 1;
                }
            }

            if (IpAddressManager.instance.blockLoggingData)
            {
            }

            PlayerPrefs.SetInt("League_UserRank", UserRank);
            int upgradeRank = LeagueManager.Instance.GetUpgradeRankValue(lstTournamentPlayersDetails.Count);
            int degradeRank = LeagueManager.Instance.GetDegradeRankValue(lstTournamentPlayersDetails.Count);
            // The upgrade test comes first. Example: with upgrade rank 3 and degrade rank 8, rank
            // 2 stores 1, rank 9 stores -1 and rank 5 stores 0.
            int changeRank = currentRank <= upgradeRank ? 1 : currentRank >= degradeRank ? -1 : 0;

            // These keys record the outcome for a league-change popup: the direction, the league,
            // the score and the tournament type.
            PlayerPrefs.SetInt("League_DisaplyChangePopup", 1);
            PlayerPrefs.SetInt("League_ChangeStatusTo", changeRank);
            PlayerPrefs.SetInt("League_CurrentLeague", (int)LeagueManager.Instance.CurrentLeagueType);
            PlayerPrefs.SetInt("League_CurrentScore", currentScore);
            PlayerPrefs.SetInt("League_TournamentType", 1);

            // Ranks 1 to 10 fetch rewards and a lower rank shows the close screen (code 2); an
            // empty list means there is no result, so everything is reset.
            if (lstTournamentPlayersDetails.Count > 0 && currentRank > 0 && currentRank <= 10)
            {
                UserRank = currentRank;
                DataBaseManager.instance.GetBlastRewardsData(currentRank, LeagueManager.Instance.CurrentLeagueType);
            }
            else if (lstTournamentPlayersDetails.Count > 0)
            {
                doShowCloseScreen = true;
                if (OnTournamentScreenStatus != null)
                {
                    OnTournamentScreenStatus(2);
                }
            }
            else
            {
                ResetTournamentData();
            }
        }
        else
        {
            SetuserOwnRank();
            // Polls again after LeagueManager's interval; calling GetUsersList sooner cancels this
            // pending call.
            Invoke("GetUsersList", LeagueManager.Instance.GetReuqestTime());
        }
    }

    /// <summary>
    /// Uses the same tie-aware ranking as the completion path, but only sets UserRank and raises
    /// the rank and score events; an empty list raises neither. A single row gives rank 1 without
    /// checking whose row it is.
    /// </summary>
    private void SetuserOwnRank()
    {
        int currentRank = 1;
        int currentScore = 0;
        if (lstTournamentPlayersDetails.Count > 0)
        {
            if (lstTournamentPlayersDetails.Count > 1)
            {
                List<int> scoreList = lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();

                int j = 0;
                for (int i = 0; i < lstTournamentPlayersDetails.Count; i++)
                {
                    if (scoreList[j] == lstTournamentPlayersDetails[i].Score)
                    {
                        currentRank = currentRank;
                    }
                    else
                    {
                        j++;
                        currentRank = i + 1;
                    }

                    if (lstTournamentPlayersDetails[i].Unique_Id == UserProfile.uniqueId)
                    {
                        UserRank = currentRank;
                        currentScore = lstTournamentPlayersDetails[i].Score;
                        break;
                    }

                    if (IpAddressManager.instance.currentUser != IpAddressManager.User.Prod)
                    {
                    }
                }
            }
            else
            {
                currentRank = 1;
                UserRank = currentRank;
            }
            if (OnTournamentRankUpdate != null)
            {
                OnTournamentRankUpdate();
            }
            if (OnTournamentScoreUpdate != null)
            {
                OnTournamentScoreUpdate();
            }
        }
    }
}
