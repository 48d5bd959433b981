using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//Description : class containes Star tournament Main controller

public class StarTournamentController : Singleton<StarTournamentController>{

    public static event Action<bool> OnTournamentDataFetched;
    public static event Action OnTournamentUserListFetched;
    public static event Action OnTournamentRankUpdate;
    public static event Action OnTournamentScoreUpdate;
    public static event Action<int> OnTournamentScoreUpdateGameplay;
    public void onLeagueScoreUpdateInGameplay(int score) { if (OnTournamentScoreUpdateGameplay != null) OnTournamentScoreUpdateGameplay(score); }
    public static event Action<TournamentScreen> OnTournamentScreenStatus;


    [HideInInspector]
    public int TournamentId;

    [HideInInspector]
    public int TournamentSlotId;

    [HideInInspector]
    public string TournamentStartTime = string.Empty;

    [HideInInspector]
    public int TournamentRewardClaimStatus; // 0 = not claimed; 1 = claimed  

    [HideInInspector]
    public int TournamentTotalScore; 
    
    [HideInInspector]
    public bool isTournamentCompleted;
    
    [HideInInspector]
    public bool doShowRewardScreen;
    
    [HideInInspector]
    public bool doShowStartScreen;
    
    [HideInInspector]
    public bool doShowCloseScreen;
    
    [HideInInspector]
    public bool isTournamentStarted;
    
    public  List<TournamentPlayersDetails> lstTournamentPlayersDetails = new List<TournamentPlayersDetails>(); // List of users playing in this tournament

    public bool responseStatus;
    [HideInInspector]
    public bool isRewardpopupViewed=true;
    [HideInInspector]
    public int UserRank = 1; 
    [HideInInspector]
    public string UserName = string.Empty; 

    //should the tournament be available or not
    [HideInInspector]
    public bool isTournamentAvailable = true;

    [HideInInspector]
    public int ScoreMultiplier = 10;


    #region Init Tournament

    /// <summary>
    /// Initilize the tournament CheckTournamentEntry method
    /// </summary>
    public void InitTournament()
    {
        if (isTournamentAvailable)
        {
            if (!isTournamentStarted)
            {
                // Entry is only tried while levels remain to unlock, or a tournament id is already
                // stored from an earlier session.
                if (UserProfile.LastUnlokedLevel < UserProfile.TotalLevels || UserProfile.LastUnlokedLevel < PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion) || PlayerPrefs.GetInt("StarTournamentId", 0) != 0)
                {
                    UserName = UserProfile.instance.GetUserName();
                    // A guest or empty name falls back to the short unique id, so the leaderboard
                    // always has a name to show.
                    if(UserName=="Guest User" || string.IsNullOrEmpty(UserName))
                    {
                        UserName = UserProfile.instance.GetShortUniqueId();
                    }
                    if (UserName != null && UserName.Length > 0)
                    {
                        UserRank = 1;
                        TournamentId = PlayerPrefs.GetInt("StarTournamentId", 0);
                        TournamentSlotId = PlayerPrefs.GetInt("StarTournamentSlotId", 0);
                        TournamentStartTime = PlayerPrefs.GetString("StarTournamentStartTime", string.Empty);
                        TournamentRewardClaimStatus = PlayerPrefs.GetInt("StarTournamentRewardClaimStatus", 0);
                        TournamentTotalScore = PlayerPrefs.GetInt("StarTournamentTotalScore", 0);
                        // Id 0 means no stored tournament, so a new slot entry is requested.
                        // Otherwise the stored one is resumed.
                        if (TournamentId == 0)
                        {

                            StartCoroutine(CheckTournamentEntry(0f));
                        }
                        else
                        {
                            //If Tournament time is up then Timer Class will end the Tournament
                            StartCoroutine(CheckForTournamentTime());
                        }
                    }
                }
            }
        }
    }

    public void CheckStarTournamentEntryCall()
    {
       
        StartCoroutine(CheckTournamentEntry(0f));
       
    }

    /// <summary>
    /// Sends a slot entry check for the Star tournament with the unique id and the tournament id.
    /// If Tournament is already rewarded then will call ResetTournamentData().
    /// </summary>
    /// <returns></returns>
    public IEnumerator CheckTournamentEntry(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        DataBaseManager.instance.checkForTournamentSlotEntry(UserProfile.uniqueId, TournamentId.ToString(), "Star", (obj) => {
            if (obj == DataBaseManager.RequestStatus.Success)
            {


                // responseStatus is read inside the success callback, so the database call is
                // expected to set it before invoking the callback.
                if (responseStatus && !isTournamentStarted)
                {
                    //If User Claimed the Tournament Reward would be '1'                                   
                    if (TournamentRewardClaimStatus == 0)
                    {
                        if (StarTournamentTimerController.Instance.TournamentRemainingTime > 0)
                        {
                            // The league entry score is posted only once per install. The key is
                            // only tested for existence, so the value 0 still marks it as done.
                            if (!PlayerPrefs.HasKey("League_DefaultScoreUpdated"))
                            {
                                // The starting score comes from the league entry score, not from
                                // zero.
                                TournamentTotalScore = LeagueManager.Instance.CurrentScoreForTournamentEntry;

                                CallUpdateTournamentScore();

                                PlayerPrefs.SetInt("League_DefaultScoreUpdated", 0);
                            }
                            //Disable the Previous level reward help screen if there is Star or Fire tournament in progress
                            PlayerPrefs.SetInt("Show_PreviousLevel_Help",0);
                            //If Tournamnet User is playing the previous Tournament then we need to start timer and play the Tournamnet
                            StarTournamentTimerController.Instance.StartTimer();
                              
                            // The local player is inserted or updated before the server list
                            // arrives, so the ranking can show them right away.
                            int currentUserIndex = lstTournamentPlayersDetails.FindIndex(f => f.Unique_Id == UserProfile.uniqueId);
                            if (currentUserIndex == -1)
                            {
                                lstTournamentPlayersDetails.Add(new TournamentPlayersDetails(UserProfile.uniqueId, TournamentId, TournamentSlotId, TournamentTotalScore, "Star", "Guest User"));
                            }
                            else
                            {
                                lstTournamentPlayersDetails[currentUserIndex].Tournament_Id = TournamentId;
                                lstTournamentPlayersDetails[currentUserIndex].SlotNo = TournamentSlotId;
                                lstTournamentPlayersDetails[currentUserIndex].Score = TournamentTotalScore;
                            }
                            // Ranking code elsewhere depends on this list being sorted by
                            // descending score.
                            lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending(f => f.Score).ToList();


                            if (OnTournamentDataFetched != null)
                                OnTournamentDataFetched(true);

                            doShowStartScreen = true;

                            //Make the start leaderboard popup appear once
                            if (PlayerPrefs.GetInt("League_EntryRewardGiven", 0) == 1)
                            {
                                //Make the popup appear once
                                LeagueManager.Instance.doShowEntryRewardScreen = true;
                                //Let the Entry reward popup know that the user has enetered leaderboard of s tournament
                                PlayerPrefs.SetInt("League_TournamentType", 2);
                                //Set lastset tournament as star for the stepwise rewards page
                                LeagueManager.Instance.SetCurrentTournament(LeaderBoardTournaments.Star);
                            }
                            LeagueManager.Instance.doShowLeaderboardScreen = true;
                            //Make sure leaderboard appears after level
                            LeagueManager.Instance.doShowLeaderboardScreenAfterLevel = true;
                            isTournamentStarted = true;

                            //Rescue from not enough star popup
                            PlayerPrefs.SetInt("StarTournamentShowRescue", 0);

                            //Cache the info to DB, So that on next time on GetData Call Star Tournament Prefs are filled with zero 
                            //at the response
                            DataBaseManager.instance.UpdateUserTournamentCount("Star_Tournament");


                        }
                        else
                        {
                            isTournamentCompleted = true;
                        }
                        // The player list is fetched even when no time is left, so a finished
                        // tournament can still be ranked.
                        GetUsersList();

                    }
                    else
                    {
                        //If Tournament is already rewarded then will call ResetTournamentData().
                        ResetTournamentData();
                    }
                }
                else
                {
                    // A failed entry response (responseStatus false) or an already started
                    // tournament leads to a full reset.
                    ResetTournamentData();
                }
            }
        });
    }

    /// <summary>
    ///   using TournamentStartTime and Current time we need to decide weather Tournament has been started or not.
    ///   by calling 'CalculateTotalSeconds()' and TournamentRemainingTime 
    /// </summary>
    public void CalculateTotalSeconds(string time)
    {
        // Both times are parsed as local DateTimes with no zone, so the server time is formatted
        // and reparsed to match. A negative result means the end time has passed.
        DateTime dtFromPrefs = DateTime.Parse(time);
        DateTime dtToday = DateTime.Parse(IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"));
        TimeSpan ts = dtFromPrefs - dtToday;

        StarTournamentTimerController.Instance.TournamentRemainingTime = ts.TotalSeconds;
    }

    /// <summary>
    /// This method will be called at game start again to check and display the Tournamnet
    /// </summary>
    /// <returns></returns>
    public IEnumerator CheckForTournamentTime()
    {
        DataBaseManager.instance.checkForTournamentSlotEntry(UserProfile.uniqueId, TournamentId.ToString(), "Star", (obj) => {
            if (obj == DataBaseManager.RequestStatus.Success)
            {
                if (responseStatus)
                {
                    if (TournamentRewardClaimStatus == 0)
                    {
                        // The not-enough-star rescue flag is cleared for any unclaimed tournament,
                        // whether or not time remains.
                        PlayerPrefs.SetInt("StarTournamentShowRescue", 0);
                        if (StarTournamentTimerController.Instance.TournamentRemainingTime > 0)
                        {
                            isTournamentStarted = true;
                            //Make sure leaderboard appears after the level they have unlocked tournament
                            if (PlayerPrefs.GetInt("League_EntryRewardGiven", 0) == 1)
                            {
                                //Make the popup appear once
                                LeagueManager.Instance.doShowEntryRewardScreen = true;
                                //Let the Entry reward popup know that the user has enetered leaderboard of s tournament
                                PlayerPrefs.SetInt("League_TournamentType", 2);
                                //Set lastset tournament as star for the stepwise rewards page
                                LeagueManager.Instance.SetCurrentTournament(LeaderBoardTournaments.Star);
                            }
                            PlayerPrefs.SetInt("Show_PreviousLevel_Help", 0);
                            StarTournamentTimerController.Instance.StartTimer();

                            if (OnTournamentDataFetched != null)
                                OnTournamentDataFetched(true);

                            LeagueManager.Instance.doShowLeaderboardScreen = true;
                            //Make sure leaderboard appears after level
                            LeagueManager.Instance.doShowLeaderboardScreenAfterLevel = true;
                        }
                        else
                        {
                            // With no time left, the tournament is marked complete, and
                            // GetUsersList below goes on to handle results and rewards.
                            isTournamentStarted = false;
                            isTournamentCompleted = true;
                        }

                        int currentUserIndex = lstTournamentPlayersDetails.FindIndex(f => f.Unique_Id == UserProfile.uniqueId);
                        if (currentUserIndex == -1)
                        {
                            lstTournamentPlayersDetails.Add(new TournamentPlayersDetails(UserProfile.uniqueId, TournamentId, TournamentSlotId, TournamentTotalScore, "Star", UserName));
                        }
                        else
                        {
                            lstTournamentPlayersDetails[currentUserIndex].Tournament_Id = TournamentId;
                            lstTournamentPlayersDetails[currentUserIndex].SlotNo = TournamentSlotId;
                            lstTournamentPlayersDetails[currentUserIndex].Score = TournamentTotalScore;
                            lstTournamentPlayersDetails[currentUserIndex].Name = UserName;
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
        // The request runs through its callback, so this coroutine finishes at once and does not
        // wait for the reply.
        yield return new WaitForSeconds(0f);
    }

    #endregion


    #region Additional methods
    /// <summary>
    /// Update user score on attempting every level. Send request  
    /// </summary>
    public void CallUpdateTournamentScore()
    {
       
            if (isTournamentAvailable)
            {
                if (UserProfile.instance.isInternetAvailable())
                {
                    DataBaseManager.instance.UpdateLeaderBoardTournamentScore(TournamentTotalScore, TournamentId.ToString());
                }
            }
        
    }



    /// <summary>
    /// Get's updated userlist for the respective Tournament
    /// </summary>

    public void GetUsersList()
    {
        if (isTournamentAvailable) {
            switch (UserProfile.instance.isInternetAvailable())
            {
                case true:
                    // Any pending polling Invoke is cancelled before a fresh request, so polls do
                    // not stack up. Nothing happens when offline.
                    CancelInvoke("GetUsersList");
                    DataBaseManager.instance.GetLeaderBoardTournamentList(TournamentStartTime, LeagueManager.Instance.CurrentLeagueType.ToString());
                    break;
            }
        }

    }
    
    /// <summary>
    /// calls to set Tournament data to null.
    /// </summary>
    public void CallAfterTimerStop()
    {
        // The guard makes this run only once per tournament, turning a running tournament into a
        // completed one.
        if (isTournamentStarted)
        {
            isTournamentStarted = false;
            isTournamentCompleted = true;

            if (OnTournamentDataFetched != null)
                OnTournamentDataFetched(false);
            GetUsersList();
        }
    }

    #endregion


    #region Tournament Claim methods

    /// <summary>
    /// User will be sent at the leaderboard screen.
    /// </summary>
    public void CallClaim(Action<DataBaseManager.RequestStatus> callback)
    {
        if (isTournamentAvailable)
        {
            DataBaseManager.instance.UpdateLeaderBoardTournamentClaimStatus (TournamentId.ToString(),(obj)=>{
                if(obj==DataBaseManager.RequestStatus.Success)
                {
                TournamentRewardClaimStatus = 1;
                callback(DataBaseManager.RequestStatus.Success);
                }
                else
                callback(DataBaseManager.RequestStatus.Exception);
          });
        }
    }

    /// <summary>
    /// Set's Star Tournament data to null.
    /// </summary>
    public void ResetTournamentData()
    {
        // The poll is cancelled even when the tournament is unavailable.
        CancelInvoke("GetUsersList");
        if (isTournamentAvailable)
        {
            PlayerPrefs.SetInt("Show_PreviousLevel_Help", 1);
            PlayerPrefs.SetInt("StarTournamentId", 0);
            PlayerPrefs.SetInt("StarTournamentSlotId", 0);
            PlayerPrefs.SetString("StarTournamentStartTime", string.Empty);
            PlayerPrefs.SetInt("StarTournamentRewardClaimStatus", 0);
            PlayerPrefs.SetInt("StarTournamentTotalScore", 0);
            TournamentId = 0;
            TournamentSlotId = 0;
            TournamentRewardClaimStatus = 0;
            TournamentStartTime = string.Empty;
            TournamentTotalScore = 0;
            //Reset the list of user
            lstTournamentPlayersDetails.Clear();

            StarTournamentTimerController.Instance.TournamentRemainingTime = 0;

            isTournamentCompleted = false;

            isTournamentStarted = false;

            doShowRewardScreen = false;
            doShowCloseScreen=false;
            doShowStartScreen=false;

            // Rank -1 marks the player as having no rank, unlike the 1 set at init.
            UserRank = -1;

            if (OnTournamentDataFetched != null)
                OnTournamentDataFetched(false);
            
            LeagueManager.Instance.ResetCurrentTournamentDetails();
        }
    }

    #endregion


    #region Star Tournament Incrementing Score During Game

    /// <summary>
    /// Called when the user scores during a level.
    /// </summary>
    public void IncreamentTournamentScore(int score)
    {
        if (isTournamentAvailable && isTournamentStarted)
        {
            // Each point earned in a level is worth ScoreMultiplier tournament points, so 3 stars
            // with the default of 10 add 30.
            TournamentTotalScore += (score* ScoreMultiplier);
            
            // call event for real time ranking system
            if (OnTournamentScoreUpdate != null)
                OnTournamentScoreUpdate();

            //Update the star tournament Score during game play
            CallUpdateTournamentScore();
        }
    }

    #endregion


    #region Star Tournament Invoke dependies



    public void CallTournamentCompletePopup()
    {
        doShowRewardScreen = true;
        
        if (OnTournamentScreenStatus != null)
            OnTournamentScreenStatus(TournamentScreen.Win);
    }


    public void InvokeOntournamentListFetched()
    {
        //Make sure that the Leaderboard opens evrytime its to be opened after user list fetch is success
        if (LeagueManager.Instance.doShowLeaderboardScreen)
        {
            // The leaderboard screen reopens after every successful list fetch while the flag is
            // set.
            EpisodeScreenManager.instance.ShowTournametLeaderboardScreen(false);
        }
        if (OnTournamentUserListFetched != null)
            OnTournamentUserListFetched();

    }


    /// <summary>
    /// After user list is fetched, GetStarRewardsData api will give correct star tournament reward status as it checks
    /// if another user won a higher rank prize or not based on scores
    /// </summary>
    public void AfterUsersListFetched()
    {

        // After completion, the leaderboard flags are turned off so the finished tournament's
        // popup does not come back during the next tournament.
        if (isTournamentCompleted)
        {
            //Make sure that the Tournament Complete Popup is not shown with levels when user is playing for next tournament
            LeagueManager.Instance.doShowLeaderboardScreen = false;
            LeagueManager.Instance.doShowLeaderboardScreenAfterLevel = false;

            // rankCopy starts at 1 and stays 1 when the list holds one player or none. If the loop
            // never reaches the user, it holds the rank of the last row walked.
            int rankCopy=1,myScore=0;
            if (lstTournamentPlayersDetails.Count > 0)
            {
                if (lstTournamentPlayersDetails.Count > 1)
                {
                    // Ranks are dense over distinct scores but reported competition style: with
                    // scores 50, 50, 30 the ranks come out 1, 1, 3. This relies on the list
                    // already being sorted by descending score, so the order of Distinct matches
                    // the walk.
                    List<int> scores = lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();
                    int counter=0;
                    //Succeful execuion where we will get correct tournament rank or users
                    for (int i = 0; i < lstTournamentPlayersDetails.Count; i++)
                    {
                        if (scores[counter] == lstTournamentPlayersDetails[i].Score)
                        {
                            // A score equal to the current distinct score keeps the previous rank,
                            // which is how tied players share one.
                            rankCopy = rankCopy;
                        }
                        else
                        {
                            counter++;
                            // A new score takes the 1-based position, so any ties before it are
                            // skipped. With 50, 50, 30 the third player gets 3, not 2.
                            rankCopy = i + 1;
                        }
                        
                        
                        if (lstTournamentPlayersDetails[i].Unique_Id == UserProfile.uniqueId)
                        {
                            UserRank = rankCopy;
                            myScore = lstTournamentPlayersDetails[i].Score;
                            break;
                        }
                    }
                }
                else
                {
                    // A lone player is always rank 1. UserRank is not touched here and keeps its
                    // earlier value.
                    rankCopy = 1;
                }
            }

            // The rank is saved before the league limits are read, so UserRank is still the value
            // from the loop or from an earlier call.
            PlayerPrefs.SetInt("League_UserRank", UserRank);
            
            int upgradeRank,degradeRank,currentStatus;
            upgradeRank = LeagueManager.Instance.GetUpgradeRankValue(lstTournamentPlayersDetails.Count);
            degradeRank = LeagueManager.Instance.GetDegradeRankValue(lstTournamentPlayersDetails.Count);
           
            //If user or lesser rank..means user has been upgraded , if user is higher than degrade rank panel then user has been degraded,
            //otherwise blue oval shape leaderboard panel will be shown with currency rewards
            currentStatus = rankCopy <= upgradeRank ? 1 : rankCopy >= (degradeRank) ? -1 : 0;


            //Setting these value before this fetch will do the job of showing the popups properly 
            PlayerPrefs.SetInt("League_DisaplyChangePopup", 1);
            PlayerPrefs.SetInt("League_ChangeStatusTo", currentStatus);
            PlayerPrefs.SetInt("League_CurrentLeague", (int)LeagueManager.Instance.CurrentLeagueType);
            PlayerPrefs.SetInt("League_CurrentScore", myScore);
            PlayerPrefs.SetInt("League_TournamentType", 1);


            // Only ranks 1 to 10 ask the server for star rewards. Any other rank shows the close
            // screen, or resets everything when the list is empty.
            if (lstTournamentPlayersDetails.Count > 0 && rankCopy > 0 && rankCopy <= 10)
            {
                UserRank = rankCopy;
                //If user has won star tournament then do this
                DataBaseManager.instance.GetStarRewardsData(rankCopy, LeagueManager.Instance.CurrentLeagueType);
            }
            else if (lstTournamentPlayersDetails.Count > 0)
            {
                //If not the reward candidate then show the close screen
                doShowCloseScreen = true;
                if (OnTournamentScreenStatus != null)
                    OnTournamentScreenStatus(TournamentScreen.Close);
            }
            else
            {
                // No players at all means nothing to show, so the tournament data is cleared.
                ResetTournamentData();
            }
        }
        else
        {
            SetuserOwnRank();
             

            // While the tournament runs, the leaderboard is polled again after the league request
            // interval. GetUsersList cancels this pending Invoke, so only one poll is ever queued.
            Invoke("GetUsersList", (float)LeagueManager.Instance.GetReuqestTime());
        }
    }

    /// <summary>
    /// Works out the player's live rank during a running tournament and notifies listeners.
    /// </summary>
    void SetuserOwnRank()
    {
        int rankCopy = 1,myScore=0;
        if (lstTournamentPlayersDetails.Count > 0)
        {
            if (lstTournamentPlayersDetails.Count > 1)
            {
                // This is the same tie-aware ranking as in AfterUsersListFetched. It needs the
                // list sorted by descending score.
                List<int> scores = lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();
                int counter = 0;
                //Succeful execuion where we will get correct tournament rank or users
                for (int i = 0; i < lstTournamentPlayersDetails.Count; i++)
                {
                    if (scores[counter] == lstTournamentPlayersDetails[i].Score)
                    {
                        rankCopy = rankCopy;
                    }
                    else
                    {
                        counter++;
                        rankCopy = i + 1;
                    }


                    if (lstTournamentPlayersDetails[i].Unique_Id == UserProfile.uniqueId)
                    {
                        UserRank = rankCopy;
                        myScore = lstTournamentPlayersDetails[i].Score;
                        break;
                    }
                }
            }
            else
            {
                rankCopy = 1;
                UserRank = rankCopy;
            }
           
            // The rank and score events fire only when the list is not empty.
            if (OnTournamentRankUpdate != null)
                OnTournamentRankUpdate();

            if (OnTournamentScoreUpdate != null)
                OnTournamentScoreUpdate();
        }

    }

    #endregion


    /// <summary>
    /// Enum to hold the star tournament popups
    /// </summary>
    public enum TournamentScreen
    {
        Start,
        Close,
        Win
    }

}
