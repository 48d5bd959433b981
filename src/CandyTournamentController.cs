/*
 * Runs the player's timed tournament on the client. It restores the saved tournament from
 * PlayerPrefs, checks the entry with the server through DataBaseManager, and keeps a local list of
 * players sorted by score, from which the player's rank is computed. InitTournament picks either
 * the first-entry check or the returning-player check, and both callbacks seed the local player
 * row, start the shared timer and request the player list. When CandyTournamentTimerController
 * counts down to zero it calls CallAfterTimerStop, which marks the tournament completed and
 * fetches the list again so AfterUsersListFetched can choose the Win or Close screen. A claimed
 * reward or a failed check ends in ResetTournamentData, which clears both the saved and the
 * in-memory state, and UI follows all of this through the static events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Facebook.Unity;
using Facebook.MiniJSON;

public class CandyTournamentController : Singleton<CandyTournamentController> {

	#region Tournament_Inilizations 
	[HideInInspector]
	public int TournamentId 			= 0;
	[HideInInspector]
	public int TournamentSlotId 		= 0;
	[HideInInspector]
	public string TournamentStartTime 	= string.Empty;
	[HideInInspector]
	public int TournamentRewardClaimStatus = 0;
	[HideInInspector]
	public int TournamentTotalScore = 0;
	[HideInInspector]
	public bool isTournamentCompleted = false;
	[HideInInspector]
	public string Tournament_Rewards = string.Empty;
	[HideInInspector]
	public bool doShowRewardScreen = false;
	[HideInInspector]
	public bool doShowStartScreen = false;
	[HideInInspector]
	public bool doShowCloseScreen = false;
	[HideInInspector]
	public bool isTournamentStarted = false;
	/// <summary>
	/// Kept sorted by descending score after every change. SaveUserRank and the completion ranking
	/// walk it in that order and rely on it being sorted.
	/// </summary>
	public List<TournamentPlayersDetails> lstTournamentPlayersDetails = new List<TournamentPlayersDetails>();
	/// <summary>
	/// One-shot flag set by both entry checks. The next list parse uses it to store the rank in
	/// PlayerPrefs and to take the server's score for the local player, then clears it.
	/// </summary>
	public bool shouldSaveRank = false;
	public bool doShowLeaderboardInEpisode = false;

	[HideInInspector]
	public bool isRewardpopupViewed = true;
	[HideInInspector]
	public int UserRank = 1;
	bool isTournamentAvailable = true;
	[HideInInspector]
	public string UserName = string.Empty;
	public bool doShowLeaderboardAfterLevelComplete = true;
	public bool isFirstLevelCompleted = false;
	/// <summary>
	/// Read, not written, by the entry-check callbacks to decide whether the slot entry still
	/// holds.
	/// </summary>
	public bool responseStatus;
	#endregion

	#region TournamentEvents
	/// <summary>
	/// Raised with true when a running tournament is confirmed, and with false when it ends or is
	/// reset.
	/// </summary>
	public static event Action<bool> OnTournamentDataFetched;
	public static event Action OnTournamentUserListFetched;
	public static event Action OnTournamentRankUpdate;
	public static event Action OnTournamentScoreUpdate;
	public static event Action<int> OnTournamentScoreUpdateGameplay;
	public static event Action<TournamentScreen> OnTournamentScreenStatus;
	#endregion

	#region Tournament_Initialize_Methods

	/// <summary>
	/// Resets the rank, then goes on when the tournament is available, not yet started, and the
	/// player still has levels ahead or has a saved id. Because of how the || groups,
	/// LevelTournamentManager reporting an activated tournament is also enough on its own. A
	/// logged-in Facebook user is named by the Facebook name and anyone else by a short unique id;
	/// an empty name stops here.
	/// </summary>
	public void InitTournament()
	{
		UserRank = 1;
		if (isTournamentAvailable && !isTournamentStarted && (UserProfile.LastUnlokedLevel < UserProfile.TotalLevels || (UserProfile.LastUnlokedLevel < PlayerPrefs.GetInt ("LevelUpdateForVersion_" + UserProfile.instance.AppVersion)) || PlayerPrefs.GetInt ("TournamentId", 0) != 0) || Singleton<LevelTournamentManager>.Instance.IsTournamentActivated) {
			if (Constants.isFacebookAvaiable && FacebookManager.instance != null && FacebookManager.instance.isUserLoggedIn ()) {
				UserProfile.UserName = FacebookManager.instance.MeName;
			} else {
				UserProfile.UserName = UserProfile.instance.GetShortUniqueId ();
			}
			
			if (UserProfile.UserName != null && UserProfile.UserName.Length > 0) {
				{
					TournamentId = PlayerPrefs.GetInt("CandyTournamentId", 0);
					TournamentSlotId =  PlayerPrefs.GetInt("CandyTournamentSlotId", 0);
					TournamentStartTime = PlayerPrefs.GetString("CandyTournamentStartTime", string.Empty);
					TournamentRewardClaimStatus =  PlayerPrefs.GetInt("CandyTournamentRewardClaimStatus", 0);
					TournamentTotalScore = PlayerPrefs.GetInt("CandyTournamentTotalScore", 0);
					Tournament_Rewards =  PlayerPrefs.GetString("CandyTournament_Rewards", string.Empty);
					// An id of 0 means no tournament is saved, so the first-entry check runs;
					// otherwise the returning-player check runs.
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
	/// Picks the reward band for a rank from the saved reward string, which holds bands separated
	/// by ';' and items within a band separated by ','. Ranks 1, 2 and 3 each have their own band,
	/// 4 to 6 share the fourth and 7 to 10 share the fifth, so for "a,b;c;d;e;f" rank 5 gives the
	/// items of "e". Any other rank, or an empty string, returns an empty list, and the string must
	/// hold at least as many bands as the rank needs.
	/// </summary>
	public List<RewardDetails> GetCurrentUserRewards(int currentRank)
	{
		List<RewardDetails> lstReward = new List<RewardDetails> ();
		string Rewards = PlayerPrefs.GetString("CandyTournament_Rewards", string.Empty);
		if (Rewards.Length > 0) {
			string[] allRewards = Rewards.Split (new char[]{ ';' });
			switch (currentRank)
			{
			case 1:
				lstReward = DataBaseManager.instance.GetRewardsList(allRewards[0].Split(new char[]{ ',' }));
				break;
			case 2 :
				lstReward = DataBaseManager.instance.GetRewardsList(allRewards[1].Split(new char[]{ ',' }));
				break;
			case 3 :
				lstReward = DataBaseManager.instance.GetRewardsList(allRewards[2].Split(new char[]{ ',' }));
				break;
			case 4:
			case 5:
			case 6:
				lstReward = DataBaseManager.instance.GetRewardsList(allRewards[3].Split(new char[]{ ',' }));
				break;
			case 7:
			case 8:
			case 9:
			case 10:
				lstReward = DataBaseManager.instance.GetRewardsList(allRewards[4].Split(new char[]{ ',' }));
				break;
			}
		}	
		return lstReward;
	}
	#endregion

	#region CheckTournamentEntry For First Time

	/// <summary>
	/// Waits the given delay, then asks the server about the slot entry. Only a successful request
	/// is acted on; any other status leaves all state as it was.
	/// </summary>
	public IEnumerator CheckTournamentEntry(float delay = 0)
	{
		yield return new WaitForSeconds(delay);
		DataBaseManager.instance.checkForCandyTournamentSlotEntry (UserProfile.uniqueId, TournamentId.ToString (), delegate(DataBaseManager.RequestStatus obj) {
			if (obj == DataBaseManager.RequestStatus.Success) {
				if (responseStatus && !isTournamentStarted) {
					if (TournamentRewardClaimStatus == 0) {
						// With time left, the player joins: the timer starts, the player's row is
						// added as "Guest User" or updated, the list is resorted, and the start
						// screen is flagged and announced. Without time left the rows stay as they
						// are, but the list is still fetched.
						if (Singleton<CandyTournamentTimerController>.Instance.TournamentRemainingTime > 0) {
							Singleton<CandyTournamentTimerController>.Instance.StartTimer ();
							int UserIndex = lstTournamentPlayersDetails.FindIndex (f => f.Unique_Id == (UserProfile.uniqueId));
							if (UserIndex == -1) {
								lstTournamentPlayersDetails.Add (new TournamentPlayersDetails (UserProfile.uniqueId, TournamentId, TournamentSlotId, TournamentTotalScore, string.Empty, "Guest User"));
							} else {
								lstTournamentPlayersDetails [UserIndex].Tournament_Id = TournamentId;
								lstTournamentPlayersDetails [UserIndex].SlotNo = TournamentSlotId;
								lstTournamentPlayersDetails [UserIndex].Score = TournamentTotalScore;
							}
							
							lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending (f => f.Score).ToList ();
							if (OnTournamentDataFetched != null) {
								OnTournamentDataFetched (true);
							}
                            doShowStartScreen = true;
							if (OnTournamentScreenStatus != null) {
								OnTournamentScreenStatus(TournamentScreen.Start);
							}
							doShowLeaderboardAfterLevelComplete = true;
							doShowLeaderboardInEpisode = true;
							isTournamentStarted = true;
							
							
							// Clears the saved rescue flag and reports one more user for this
							// tournament id to the server.
							PlayerPrefs.SetInt("CandyTournamentShowRescue" , 0);
							DataBaseManager.instance.UpdateCandyTournamentUserCount(TournamentId.ToString());
						}
						// Lets the coming list fetch save the rank and adopt the server score
						// once.
						shouldSaveRank = true;
						GetUsersList ();
					} else {
						ResetTournamentData ();
					}
				} else {
					ResetTournamentData ();
				}
			}
		});
		
	}
	#endregion 
	
	/// <summary>
	/// Sets the timer's remaining seconds to the time from the server's current time to the given
	/// time. The server time is formatted to whole seconds and parsed again, so both values compare
	/// as plain date-times; a time 90 minutes ahead gives 5400, and a past time gives a negative
	/// value.
	/// </summary>
	public void CalculateTotalSeconds(string time)
	{
		DateTime ab = DateTime.Parse(time);
		DateTime cd = DateTime.Parse (IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"));
		
		TimeSpan duration = (ab - cd);
		Singleton<CandyTournamentTimerController>.Instance.TournamentRemainingTime =	duration.TotalSeconds;
	}
	
	#region CheckTournamentEntry after first time
	/// <summary>
	/// Returning-player check. Unlike the first-entry check it also runs when already started,
	/// flags the tournament completed when no time is left, and always writes the player's row,
	/// including the current user name. The coroutine itself only waits a frame; the work happens
	/// in the callback.
	/// </summary>
	public IEnumerator CheckForTournamentTime()
	{
		DataBaseManager.instance.checkForCandyTournamentSlotEntry (UserProfile.uniqueId, TournamentId.ToString (), delegate(DataBaseManager.RequestStatus obj) {
			if (obj == DataBaseManager.RequestStatus.Success) {
				if (responseStatus) {
					if (TournamentRewardClaimStatus == 0) {
						PlayerPrefs.SetInt("TournamentShowRescue" , 0);
						if (Singleton<CandyTournamentTimerController>.Instance.TournamentRemainingTime > 0) {
							isTournamentStarted = true;
							// Ghost progress UI and particles are switched on only for instances
							// that exist at this moment.
							if(GamePlayUI.instance !=null)
							{
								GamePlayUI.instance.SetGhostCandyProgressContainerStatus(true);
							}
							if(GamePlay.instance != null)
							{
								GamePlay.instance.ShowGhostTournamentParticle = true;
							}
							Singleton<CandyTournamentTimerController>.Instance.StartTimer ();
							if (OnTournamentDataFetched != null) {
								OnTournamentDataFetched (true);
							}
						} else {
							isTournamentStarted = false;
							isTournamentCompleted = true;
						}

						int UserIndex = lstTournamentPlayersDetails.FindIndex (f => f.Unique_Id == (UserProfile.uniqueId));
						if (UserIndex == -1) {
							lstTournamentPlayersDetails.Add (new TournamentPlayersDetails (UserProfile.uniqueId, TournamentId, TournamentSlotId, TournamentTotalScore, string.Empty, "Guest User"));
						} else {
							lstTournamentPlayersDetails [UserIndex].Tournament_Id = TournamentId;
							lstTournamentPlayersDetails [UserIndex].SlotNo = TournamentSlotId;
							lstTournamentPlayersDetails [UserIndex].Score = TournamentTotalScore;
							lstTournamentPlayersDetails [UserIndex].Name = UserProfile.UserName;
						}
						
						lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending (f => f.Score).ToList ();
						doShowLeaderboardAfterLevelComplete = true;
						doShowLeaderboardInEpisode = true;
						shouldSaveRank = true;
						GetUsersList ();
					} else {
						ResetTournamentData ();
					}
				} else {
					ResetTournamentData ();
				}
			}
		});
		yield return new WaitForSeconds(0);
	}
	#endregion

	#region UpdateTournamentScoreInDB
	/// <summary>
	/// Sends the current total for this tournament id only when the tournament is available and
	/// there is internet; otherwise the score is held only locally.
	/// </summary>
	public void CallUpdateTournamentScore()
	{
		if (isTournamentAvailable && UserProfile.instance.isInternetAvailable()) {
			StartCoroutine (UpdateTournamentScore ());
			DataBaseManager.instance.UpdateCandyTournamentScore(TournamentTotalScore, TournamentId.ToString());
		}
	}
	
	public IEnumerator UpdateTournamentScore()
	{
		yield return new WaitForSeconds (0);
	}
	#endregion
	
	#region FetchPlayerData
	/// <summary>
	/// Cancels any pending Invoke of this method, so a delayed call does not repeat the request,
	/// then asks the server for players by start time and slot.
	/// </summary>
	public void GetUsersList()
	{
		if (isTournamentAvailable && UserProfile.instance.isInternetAvailable()) {
			CancelInvoke("GetUsersList");
			DataBaseManager.instance.GetCandyTournamentUserList(TournamentStartTime,TournamentSlotId.ToString());
		}
	}
	
	/// <summary>
	/// Posts the player's id, tournament, slot, start time, score and name, then reads a response
	/// whose "data" holds one dictionary per player.
	/// </summary>
	public IEnumerator GetUsersListHelper()
	{
		string getUserListPath = string.Empty;
		WWWForm form = new WWWForm ();
		form.AddField ("uid", UserProfile.uniqueId);
		form.AddField ("tournamentid", TournamentId);
		form.AddField ("slotno", TournamentSlotId);
		form.AddField ("starttime", TournamentStartTime);
		form.AddField ("score", TournamentTotalScore);
		form.AddField ("username", UserProfile.UserName);
		
		WWW www = new WWW (getUserListPath, form);
		yield return www;
		
		if (www.text != null && www.error != null && www.error == null) {
			Dictionary<string, object> responseData = (Dictionary<string, object>)Json.Deserialize (www.text);
			if (responseData.ContainsKey("data")) {
				List<object> tournamentplayers = (List<object>)responseData ["data"];
				
				foreach (Dictionary<string, object> item in tournamentplayers) {
					TournamentPlayersDetails playerData = new TournamentPlayersDetails ();
					playerData.Name = "Guest User";
					// Each key of a player entry maps to a nested dictionary. The outer key picks
					// the field and every nested value is written to it, so the last one wins.
					foreach (KeyValuePair<string, object> keyVal in item) {
						
						Dictionary<string, object> element = (Dictionary<string, object>)keyVal.Value;
						foreach (KeyValuePair<string, object> current in element) {
							
							switch (keyVal.Key) {
							case "Unique_Id":
								playerData.Unique_Id = current.Value.ToString ();
								break;
							case "Tournament_Id":
								playerData.Tournament_Id = int.Parse (current.Value.ToString ());
								break;
							case "SlotNo":
								playerData.SlotNo = int.Parse (current.Value.ToString ());
								break;
							case "Score":
								playerData.Score = int.Parse (current.Value.ToString ());
								break;
							case "UserName":
								playerData.Name = (current.Value.ToString ());
								break;
							}
						}
					}
					
					// Players already listed keep their row object. The local player's name comes
					// from the profile rather than from the server.
					int UserIndex = lstTournamentPlayersDetails.FindIndex (f => f.Unique_Id == (playerData.Unique_Id));
					if (UserIndex == -1) {
						lstTournamentPlayersDetails.Add (playerData);
					} else {

						lstTournamentPlayersDetails[UserIndex].Tournament_Id= playerData.Tournament_Id ;
						lstTournamentPlayersDetails[UserIndex].SlotNo = playerData.SlotNo;
						lstTournamentPlayersDetails[UserIndex].Score = playerData.Score;

						if (lstTournamentPlayersDetails[UserIndex].Unique_Id != UserProfile.uniqueId) {
							lstTournamentPlayersDetails[UserIndex].Name = playerData.Name; // set name to other member of the league
						} else {
							lstTournamentPlayersDetails[UserIndex].Name = UserProfile.UserName;
							if(shouldSaveRank){
								TournamentTotalScore = playerData.Score; // reload score from databse
							}
						}
					}
				
				}
				lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending(f=>f.Score).ToList();
				SaveUserRank ();
				
				if (shouldSaveRank) {
					shouldSaveRank = false;
					PlayerPrefs.SetInt ("TournamentUserRank", UserRank);
				}
				if (OnTournamentUserListFetched != null) {
					OnTournamentUserListFetched();
				}
				
			}
			// Completion ranking, worked the same way as in AfterUsersListFetched.
			if (isTournamentCompleted) {
				
				int Rank = 1;
				if (lstTournamentPlayersDetails.Count > 0) {
					if (lstTournamentPlayersDetails.Count > 1) {
						
						List<int> distinctScore = lstTournamentPlayersDetails.Select (f => f.Score).Distinct ().ToList ();
						int currentIndex = 0;
						for (int i = 0; i < lstTournamentPlayersDetails.Count; i++) {
							if (distinctScore [currentIndex] == lstTournamentPlayersDetails [i].Score) {
								Rank = Rank;
							} else {
								currentIndex++;
								Rank = i + 1;
							}
							if (lstTournamentPlayersDetails [i].Unique_Id == UserProfile.uniqueId) {
								UserRank = Rank;
								break;
							}
						}
					} else {
						Rank = 1; // for one user so the rank is 1
					}
				}
				
				if (Rank > 0 && Rank < 11) {
					UserRank = Rank;
					doShowRewardScreen = true;
					if (OnTournamentScreenStatus != null) {
						OnTournamentScreenStatus(TournamentScreen.Win);
					}
				} else if (lstTournamentPlayersDetails.Count > 0) {
					doShowCloseScreen = true;
					if (OnTournamentScreenStatus != null) {
						OnTournamentScreenStatus(TournamentScreen.Close);
					}
				} else {
					ResetTournamentData();
				}
			} else {
				if(EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeInHierarchy && doShowLeaderboardInEpisode)
				{
				}	
			}
			
		}
		yield return new WaitForSeconds (0);
	}

	/// <summary>
	/// After a completed tournament, ranks the sorted list so that ties share a rank and the next
	/// rank skips: scores 50, 50, 30, 30, 10 give ranks 1, 1, 3, 3, 5. A found player ranked 1 to
	/// 10, the ranks GetCurrentUserRewards pays, gets the Win screen. Otherwise a non-empty list
	/// gives the Close screen and an empty one resets the tournament; nothing happens while the
	/// tournament still runs.
	/// </summary>
	public void AfterUsersListFetched()
	{
		if (isTournamentCompleted) {
			
			int Rank = 1;
			bool userFound = false;
			if (lstTournamentPlayersDetails.Count > 0) {
				if (lstTournamentPlayersDetails.Count > 1) {
					
					List<int> distinctScore = lstTournamentPlayersDetails.Select (f => f.Score).Distinct ().ToList ();
					int currentIndex = 0;
					// distinctScore keeps the scores in list order, so currentIndex moves on
					// exactly when the score changes, and Rank then jumps to the 1-based position
					// i + 1.
					for (int i = 0; i < lstTournamentPlayersDetails.Count; i++) {
						if (distinctScore [currentIndex] == lstTournamentPlayersDetails [i].Score) {
							Rank = Rank;
						} else {
							currentIndex++;
							Rank = i + 1;
						}
						if (lstTournamentPlayersDetails [i].Unique_Id == UserProfile.uniqueId) {
							UserRank = Rank;
							userFound = true;
							break;
						}
					}
				} else {
					Rank = 1; // for one user so the rank is 1
					// With a single row, the player counts as found only if that row is theirs.
					userFound = lstTournamentPlayersDetails [0].Unique_Id == UserProfile.uniqueId;
				}
			}
			
			if (userFound && Rank > 0 && Rank < 11) {
				UserRank = Rank;
				doShowRewardScreen = true;
				if (OnTournamentScreenStatus != null) {
					OnTournamentScreenStatus(TournamentScreen.Win);
				}
			} else if (lstTournamentPlayersDetails.Count > 0) {
				doShowCloseScreen = true;
				if (OnTournamentScreenStatus != null) {
					OnTournamentScreenStatus(TournamentScreen.Close);
				}
			} else {
				ResetTournamentData();
			}
		} else {	
		}
	}

	/// <summary>
	/// Raises the list-fetched event so listeners can redraw the leaderboard.
	/// </summary>
	public void InvokeOntournamentListFetched()
	{
		if (OnTournamentUserListFetched != null) {
			OnTournamentUserListFetched();
		}
		if(EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeInHierarchy && doShowLeaderboardInEpisode)
		{
		}
	}

	#endregion
	
	#region CommonTournamentMethods
	/// <summary>
	/// Computes the player's rank in the sorted list the same way as AfterUsersListFetched; if the
	/// player has no row, UserRank keeps its old value. The rank and score events are raised only
	/// for a non-empty list.
	/// </summary>
	public void SaveUserRank()
	{
		int Rank = 1;
		
		if (lstTournamentPlayersDetails.Count > 0) {
			List<int> distinctScore = lstTournamentPlayersDetails.Select (f => f.Score).Distinct ().ToList ();
			int currentIndex = 0;
			for (int i = 0; i < lstTournamentPlayersDetails.Count; i++) {
				if (distinctScore [currentIndex] == lstTournamentPlayersDetails [i].Score) {
					Rank = Rank;
				} else {
					currentIndex++;
					Rank = i + 1;
				}
				if (lstTournamentPlayersDetails [i].Unique_Id == UserProfile.uniqueId) {
					UserRank = Rank;
					break;
				}
			}
			if (OnTournamentRankUpdate != null) {
				OnTournamentRankUpdate();
			}
			if (OnTournamentScoreUpdate != null) {
				OnTournamentScoreUpdate();
			}
		}
	}
	
	/// <summary>
	/// Called by the timer at zero. The isTournamentStarted guard makes later calls do nothing, and
	/// the list is fetched again so the final ranking runs on fresh scores.
	/// </summary>
	public void CallAfterTimerStop()
	{
		if (isTournamentStarted) {
			isTournamentStarted = false;
			isTournamentCompleted = true;
			if(OnTournamentDataFetched != null) {
				OnTournamentDataFetched(false);
			}
			GetUsersList();
		}
	}
	
	/// <summary>
	/// Both the claim request and the claim-status update report back, but the callback reports
	/// success at most once for one claim.
	/// </summary>
	public void CallClaim(Action<DataBaseManager.RequestStatus> callback)
	{
		// claimSucceeded is shared by both callbacks. After the first success, further reports are
		// dropped, while either path can still report a failure before that.
		if (isTournamentAvailable) {
			bool claimSucceeded = false;
			StartCoroutine(ClaimReward(delegate(DataBaseManager.RequestStatus obj) {
				if(obj == DataBaseManager.RequestStatus.Success)
				{
					if(!claimSucceeded)
					{
						claimSucceeded = true;
						callback(DataBaseManager.RequestStatus.Success);
					}
				}else if(!claimSucceeded)
				{
					callback(DataBaseManager.RequestStatus.Exception);
				}
			}));
			
			// On success from this path the reset happens here; on the claim path it happens
			// inside ClaimReward.
			DataBaseManager.instance.UpdateCandyTournamentClaimStatus(TournamentId.ToString(), delegate(DataBaseManager.RequestStatus obj) {
						if(obj == DataBaseManager.RequestStatus.Success)
				{
					if(!claimSucceeded)
					{
						claimSucceeded = true;
						doShowRewardScreen = false;
						ResetTournamentData();
						callback(DataBaseManager.RequestStatus.Success);
					}
				}else if(!claimSucceeded)
				{
					callback(DataBaseManager.RequestStatus.Exception);
				}
			});
		}
	}
	
	/// <summary>
	/// Posts the player's id and tournament id and parses the "Message" field as a boolean, e.g.
	/// "True". This local responseStatus, not the field, holds the result, and a transport error
	/// calls no callback.
	/// </summary>
	public IEnumerator ClaimReward(Action<DataBaseManager.RequestStatus> callback)
	{
		bool responseStatus = false;
		string ClaimRewardPath = string.Empty;
		WWWForm form = new WWWForm ();
		form.AddField ("uid", UserProfile.uniqueId);
		form.AddField ("tournamentid", TournamentId);
		WWW www = new WWW (ClaimRewardPath,form);
		yield return www;
		if (www.error == null) {
			
			Dictionary<string, object> responseData = (Dictionary<string, object>)Json.Deserialize (www.text.Trim());
			foreach (KeyValuePair<string, object> keyVal in responseData) {
				
				switch (keyVal.Key) {
				case "Message":
					responseStatus = bool.Parse (keyVal.Value.ToString ().ToString ());
					break;
				} 
			}
			if (responseStatus) {
				doShowRewardScreen = false;
				ResetTournamentData ();
				callback(DataBaseManager.RequestStatus.Success);
			}
			else
			{
				callback(DataBaseManager.RequestStatus.Exception);
			}
		}
		yield return new WaitForSeconds(0);
	}
	#endregion

	/// <summary>
	/// Deletes the saved ghost scores in every case. When the tournament is available it also
	/// zeroes the saved and in-memory tournament, empties the player list and sets the remaining
	/// time to 0, so a running timer stops on its next tick. It then clears all screen flags, sets
	/// the rank to -1 and announces that no tournament runs.
	/// </summary>
	public void ResetTournamentData()
	{
		PlayerPrefs.DeleteKey ("GhostTournamentScore");
		PlayerPrefs.DeleteKey ("GhostTournamentScore_Level_1");
		PlayerPrefs.DeleteKey ("GhostTournamentScore_Level_2");
		PlayerPrefs.DeleteKey ("GhostTournamentScore_Level_3");
		PlayerPrefs.DeleteKey ("GhostTournamentScore_Level_4");
		PlayerPrefs.DeleteKey ("GhostTournamentScore_Level_5");
		if(isTournamentAvailable )
		{
			PlayerPrefs.SetInt("CandyTournamentId", 0);
			PlayerPrefs.SetInt("CandyTournamentSlotId", 0);
			PlayerPrefs.SetString("CandyTournamentStartTime",string.Empty);
			PlayerPrefs.SetInt("CandyTournamentRewardClaimStatus", 0);
			PlayerPrefs.SetInt("CandyTournamentTotalScore", 0);
			TournamentId = 0;
			TournamentSlotId = 0;
			TournamentRewardClaimStatus = 0;
			TournamentStartTime =string.Empty;
			TournamentTotalScore = 0;
			lstTournamentPlayersDetails.Clear();
			Singleton<CandyTournamentTimerController>.Instance.TournamentRemainingTime = 0;
			isTournamentCompleted = false;
			isTournamentStarted = false;
			
			doShowRewardScreen = false;
			doShowCloseScreen = false;
			doShowStartScreen = false;
			UserRank = -1;
			if (OnTournamentDataFetched != null) {
				OnTournamentDataFetched(false);
			}
		}
	}
#region LeagueScoreIncrementMethods
	/// <summary>
	/// For a Level_5 tournament, adds the saved ghost score to the total.
	/// </summary>
	public void IncrementLeagueScoreLevel5()
	{
		if(isTournamentStarted && Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
		{
			IncreamentTournamentScore(PlayerPrefs.GetInt("GhostTournamentScore", 0));
		}
	}
	
	/// <summary>
	/// Works only while the tournament is started. It adds to the total (120 plus 30 gives 150),
	/// copies the total to the player's row, resorts the list, recomputes the rank and sends the
	/// score.
	/// </summary>
	public void IncreamentTournamentScore(int score)
	{
		if(isTournamentAvailable && isTournamentStarted)
		{	
			TournamentTotalScore += score;
			int userTournamentIndex = lstTournamentPlayersDetails.FindIndex(f=>f.Unique_Id == UserProfile.uniqueId);
			if(userTournamentIndex > -1)
			{
				lstTournamentPlayersDetails[userTournamentIndex].Score = TournamentTotalScore;
			}
			lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending (f => f.Score).ToList ();
			SaveUserRank();
			CallUpdateTournamentScore();
		}
	}
	/// <summary>
	/// Forwards an in-level score to listeners without changing the tournament total.
	/// </summary>
	public void onLeagueScoreUpdateInGameplay(int score)
	{
		if (OnTournamentScoreUpdateGameplay != null) {
			OnTournamentScoreUpdateGameplay(score);
		}
	}
#endregion

	public enum TournamentScreen
	{
		Start,Close,Win
	}
}
