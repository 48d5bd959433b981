/*
 * Keeps the player's leaderboard tournament slot in DynamoDB in step with the Blast and Star
 * tournament controllers. A slot row is keyed by player id and tournament id. Entry checks either
 * restore an existing slot into PlayerPrefs and the controller, or create a new slot and bump the
 * tournament's user counts. Later calls change the score, claim state or name by loading the row,
 * editing one field and saving it back. The player list is built by paging a StartTime-League
 * index query, merging rows into the controller's list, and then sorting by score and notifying
 * the controller.
 */
using System;
using System.Collections.Generic;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using System.Linq;
using UnityEngine;

public partial class DataBaseManager : MonoBehaviour
{
    /// <summary>
    /// Decides, for one tournament, whether the player resumes an existing slot or starts a new
    /// entry. Only "Blast" and "Star" names are handled; any other name loads the row and then
    /// changes nothing.
    /// </summary>
    void CheckForLeaderBoardTournamentSlotDetailsHelper(string uniqueId, string tournamentId,string tournamentName)
    {
        if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.NONE)
        {
            LeaderBoardTournamentSlotDetails tournamentData = new LeaderBoardTournamentSlotDetails();
            Context.LoadAsync<LeaderBoardTournamentSlotDetails>(uniqueId, tournamentId, (result) =>
            {
                if (result.Exception == null)
                {

                    tournamentData = result.Result;
                    if (tournamentData != null)
                    {
                        // EndTime is compared with the server clock, not the device clock. For
                        // example, an EndTime of 10:00 and a server time of 09:30 leave 1800
                        // seconds, so the slot is restored. A row that has ended, or whose
                        // TournamentName differs, is neither restored nor re-entered.
                        DateTime dbEndTime = DateTime.Parse(tournamentData.EndTime);
                        TimeSpan remainigTime = dbEndTime - IpAddressManager.instance.GetCurrentServerTime();
                        if (tournamentData.TournamentName == tournamentName && remainigTime.TotalSeconds > 0)
                        {
                            if (tournamentName == "Blast")
                            {
                                // When TryParseInt(-1) returns -1, the stored id is treated as
                                // unusable and the restore is skipped. Otherwise the id is parsed
                                // again with 0 as the fallback before it is saved.
                                if (tournamentData.Tournament_Id.TryParseInt(-1) != -1)
                                {

                                    PlayerPrefs.SetInt("TournamentId", tournamentData.Tournament_Id.TryParseInt(0));
                                    PlayerPrefs.SetInt("TournamentSlotId", tournamentData.SlotNo);
                                    PlayerPrefs.SetString("TournamentStartTime", tournamentData.StartTime);
                                    PlayerPrefs.SetInt("TournamentRewardClaimStatus", tournamentData.isClaim);
                                    PlayerPrefs.SetInt("TournamentTotalScore", tournamentData.Score);
                                    // The score is written to PlayerPrefs and read straight back,
                                    // so the controller receives exactly the value stored in the
                                    // row.
                                    TournamentController.instance.TournamentTotalScore = PlayerPrefs.GetInt("TournamentTotalScore", tournamentData.Score);
                                    // The LeagueManager prefs are taken from the first entry of
                                    // lstTournamentEvents, which must not be empty when this runs.
                                    Singleton<LeagueManager>.Instance.SetBlastTournamentPrefs(lstTournamentEvents[0]);
                                    TournamentController.instance.InitTournament();
                                }
                            }
                            else if (tournamentName == "Star")
                            {
                                if (tournamentData.Tournament_Id.TryParseInt(-1) != -1)
                                {
                                    PlayerPrefs.SetInt("StarTournamentId", tournamentData.Tournament_Id.TryParseInt(0));
                                    PlayerPrefs.SetInt("StarTournamentSlotId", tournamentData.SlotNo);
                                    PlayerPrefs.SetString("StarTournamentStartTime", tournamentData.StartTime);
                                    PlayerPrefs.SetInt("StarTournamentRewardClaimStatus", tournamentData.isClaim);
                                    PlayerPrefs.SetInt("StarTournamentTotalScore", tournamentData.Score);
                                    StarTournamentController.Instance.TournamentTotalScore = PlayerPrefs.GetInt("StarTournamentTotalScore", tournamentData.Score);
                                    Singleton<LeagueManager>.Instance.SetStarTournamentPrefs(lstTournamentEvents[0]);
                                    StarTournamentController.Instance.InitTournament();
                                }
                            }
                        }
                    }
                    else
                    {
                        // When no slot row exists, the tournament id is remembered under a League_
                        // key and LeagueManager starts the entry count. The slot itself is created
                        // later.
                        if (tournamentName == "Blast")
                        {
                            PlayerPrefs.SetString("League_BlastTournamentID", tournamentId);
                            Singleton<LeagueManager>.Instance.StartBlastTournamentEntryCount(lstTournamentEvents[0]);
                        }
                        else if (tournamentName == "Star")
                        {
                            PlayerPrefs.SetString("League_StarTournamentID", tournamentId);
                            Singleton<LeagueManager>.Instance.StartStarTournamentEntryCount(lstTournamentEvents[0]);
                        }
                    }
                }
                else
                {
                    // Load failures are only logged; there is no retry and nothing else changes.
                    DebugLogs("CheckForLeaderBoardTournamentSlotDetailsHelper", result.Exception.ToString());
                }
            });
        }
        else
        {
            StartCoroutine(IpAddressManager.instance.CheckForLocalUser((IpAddressManager.GameUser result) =>
            {
                if (result != IpAddressManager.GameUser.NONE)
                {
                    CheckForLeaderBoardTournamentSlotDetailsHelper(uniqueId, tournamentId, tournamentName);
                }
            }));
        }
    }


    /// <summary>
    /// Resolves the player's slot and reports through callback, creating the slot when none exists.
    /// This takes two loads: first the tournament row, then the slot row.
    /// </summary>
    public void checkForTournamentSlotEntry(string uniqueId, string tournamentId,string TournamentName,System.Action<DataBaseManager.RequestStatus> callback)
    {
        if (IpAddressManager.instance.currentUser != IpAddressManager.GameUser.NONE)
        {
            LeaderBoardTournamentDetails tournamentData = new LeaderBoardTournamentDetails();
            // The tournament row is loaded with the shared currentTournamentID and
            // currentTournamentName fields, while the slot row below uses the tournamentId
            // argument. Both must therefore name the same tournament.
            Context.LoadAsync<LeaderBoardTournamentDetails>(currentTournamentID, currentTournamentName, (result) =>
            {
                if (result.Exception == null)
                {
                    tournamentData = result.Result;

                    LeaderBoardTournamentSlotDetails tournamentSlotData = new LeaderBoardTournamentSlotDetails();

                    Context.LoadAsync<LeaderBoardTournamentSlotDetails>(uniqueId, tournamentId, (result1) =>
                    {
                        if (result1.Exception == null)
                        {
                            tournamentSlotData = result1.Result;
                            if (tournamentSlotData != null)
                            {


                                // For an existing slot, the controller and PlayerPrefs take its
                                // times, id, slot number, score and claim state, and
                                // responseStatus marks the reply as received. Int32.Parse throws
                                // unless Tournament_Id is numeric text.
                                if (TournamentName == "Blast")
                                {
                                    TournamentController.instance.CalculateTotalSeconds(tournamentSlotData.EndTime);
                                    TournamentController.instance.TournamentStartTime = tournamentSlotData.StartTime;
                                    PlayerPrefs.SetString("TournamentStartTime", TournamentController.instance.TournamentStartTime);
                                    TournamentController.instance.TournamentEndTime = tournamentSlotData.EndTime;
                                    TournamentController.instance.TournamentId = System.Int32.Parse(tournamentSlotData.Tournament_Id);
                                    PlayerPrefs.SetInt("TournamentId", TournamentController.instance.TournamentId);
                                    TournamentController.instance.TournamentSlotId = tournamentSlotData.SlotNo;
                                    PlayerPrefs.SetInt("TournamentSlotId", TournamentController.instance.TournamentSlotId);
                                    TournamentController.instance.TournamentTotalScore = tournamentSlotData.Score;
                                    PlayerPrefs.SetInt("TournamentTotalScore", TournamentController.instance.TournamentTotalScore);
                                    TournamentController.instance.TournamentRewardClaimStatus = tournamentSlotData.isClaim;
                                    TournamentController.instance.responseStatus = true;
                                }
                                else if (TournamentName == "Star")
                                {
                                    StarTournamentController.Instance.CalculateTotalSeconds(tournamentSlotData.EndTime);
                                    StarTournamentController.Instance.TournamentStartTime = tournamentSlotData.StartTime;
                                    PlayerPrefs.SetString("StarTournamentStartTime", StarTournamentController.Instance.TournamentStartTime);
                                    StarTournamentController.Instance.TournamentId = System.Int32.Parse(tournamentSlotData.Tournament_Id);
                                    PlayerPrefs.SetInt("StarTournamentId", StarTournamentController.Instance.TournamentId);
                                    StarTournamentController.Instance.TournamentSlotId = tournamentSlotData.SlotNo;
                                    PlayerPrefs.SetInt("StarTournamentSlotId", StarTournamentController.Instance.TournamentSlotId);
                                    StarTournamentController.Instance.TournamentTotalScore = tournamentSlotData.Score;
                                    PlayerPrefs.SetInt("StarTournamentTotalScore", StarTournamentController.Instance.TournamentTotalScore);
                                    StarTournamentController.Instance.TournamentRewardClaimStatus = tournamentSlotData.isClaim;
                                    StarTournamentController.Instance.responseStatus = true;
                                }
                                // The callback only ever receives Success on this path. Load
                                // failures are logged and the callback is never called.
                                if (callback != null)
                                    callback(DataBaseManager.RequestStatus.Success);
                            }
                            else
                            {

                                // Builds a new slot from the tournament row. Start, end and slot
                                // time all come from that row, and the score comes from
                                // LeagueManager's entry score.
                                LeaderBoardTournamentSlotDetails slotData = new LeaderBoardTournamentSlotDetails();
                                slotData.Unique_Id = UserProfile.uniqueId;
                                slotData.TournamentName = tournamentData.TournamentName;
                                slotData.Tournament_Id = tournamentData.Id;
                                string storedName = PlayerPrefs.GetString("GameUserName",string.Empty);

                                // Uses the stored name unless it is empty or "Guest User"; in
                                // those two cases the short unique id is shown instead.
                                slotData.UserName = (string.IsNullOrEmpty(storedName) || storedName == "Guest User") ? UserProfile.instance.GetShortUniqueId() : storedName;
                                slotData.StartTime = tournamentData.StartDate;
                                slotData.EndTime = tournamentData.EndDate;
                                slotData.SlotTime = tournamentData.StartDate;
                                slotData.League = Singleton<LeagueManager>.Instance.CurrentLeagueType.ToString();
                                slotData.isClaim = 0;
                                // Each slot holds 100 players. UserCount values 0 to 99 give slot
                                // 1, and a UserCount of 250 gives slot 3.
                                slotData.SlotNo = (tournamentData.UserCount / 100) + 1;
                                slotData.Score = Singleton<LeagueManager>.Instance.CurrentScoreForTournamentEntry;


                                // The controller is updated only after the insert succeeds. On
                                // Exception this path neither updates the controller nor calls the
                                // callback.
                                InsertLeaderBoardTournamentSlotDetails(slotData, (obj) =>
                                {
                                    if (obj == DataBaseManager.RequestStatus.Success)
                                    {
                                        if (TournamentName == "Blast")
                                        {
                                            TournamentController.instance.CalculateTotalSeconds(slotData.EndTime);
                                            TournamentController.instance.TournamentStartTime = slotData.StartTime;
                                            PlayerPrefs.SetString("TournamentStartTime", TournamentController.instance.TournamentStartTime);
                                            TournamentController.instance.TournamentEndTime = slotData.EndTime;
                                            TournamentController.instance.TournamentId = System.Int32.Parse(slotData.Tournament_Id);
                                            PlayerPrefs.SetInt("TournamentId", TournamentController.instance.TournamentId);
                                            TournamentController.instance.TournamentSlotId = slotData.SlotNo;
                                            PlayerPrefs.SetInt("TournamentSlotId", TournamentController.instance.TournamentSlotId);
                                            TournamentController.instance.TournamentTotalScore = slotData.Score;
                                            PlayerPrefs.SetInt("TournamentTotalScore", TournamentController.instance.TournamentTotalScore);
                                            TournamentController.instance.TournamentRewardClaimStatus = slotData.isClaim;
                                            TournamentController.instance.responseStatus = true;
                                        }
                                        else if (TournamentName == "Star")
                                        {
                                            StarTournamentController.Instance.CalculateTotalSeconds(slotData.EndTime);
                                            StarTournamentController.Instance.TournamentStartTime = slotData.StartTime;
                                            PlayerPrefs.SetString("StarTournamentStartTime", StarTournamentController.Instance.TournamentStartTime);
                                            StarTournamentController.Instance.TournamentId = System.Int32.Parse(slotData.Tournament_Id);
                                            PlayerPrefs.SetInt("StarTournamentId", StarTournamentController.Instance.TournamentId);
                                            StarTournamentController.Instance.TournamentSlotId = slotData.SlotNo;
                                            PlayerPrefs.SetInt("StarTournamentSlotId", StarTournamentController.Instance.TournamentSlotId);
                                            StarTournamentController.Instance.TournamentTotalScore = slotData.Score;
                                            PlayerPrefs.SetInt("StarTournamentTotalScore", StarTournamentController.Instance.TournamentTotalScore);
                                            StarTournamentController.Instance.TournamentRewardClaimStatus = slotData.isClaim;
                                            StarTournamentController.Instance.responseStatus = true;
                                        }
                                        if (callback != null)
                                            callback(DataBaseManager.RequestStatus.Success);
                                    }
                                });
                            }
                        }
                        else
                        {
                            DebugLogs("checkForTournamentTimeHelper 1", result1.Exception.ToString());
                        }
                    });
                }
                else
                {
                    DebugLogs("checkForTournamentTimeHelper 2", result.Exception.ToString());
                }
            });
        }
        else
        {
            StartCoroutine(IpAddressManager.instance.CheckForLocalUser((IpAddressManager.GameUser result) =>
            {
                if (result != IpAddressManager.GameUser.NONE)
                {
                    // The retry passes currentTournamentName rather than the TournamentName
                    // argument received by this call.
                    checkForTournamentSlotEntry(uniqueId, tournamentId, currentTournamentName, callback);
                }
            }));
        }
    }


    /// <summary>
    /// Saves a slot row. On success it starts the user-count increment and then reports Success;
    /// the callback does not wait for the count update to finish. On failure the callback receives
    /// Exception.
    /// </summary>
    public void InsertLeaderBoardTournamentSlotDetails(LeaderBoardTournamentSlotDetails data, System.Action<DataBaseManager.RequestStatus> callback)
    {
        Context.SaveAsync(data, (result) =>
        {
            if (result.Exception != null)
            {
                if (IpAddressManager.instance.blockLoggingData)
                    Debug.LogError("InsertLeaderBoardTournamentSlotDetails Exception: " + result.Exception.Message);

                if (callback != null)
                    callback(DataBaseManager.RequestStatus.Exception);

            }
            else
            {
                UpdateLeaderBoardTournamentUserCount();
                if (callback != null)
                    callback(DataBaseManager.RequestStatus.Success);
            }
        });
    }

    /// <summary>
    /// Loads the slot for tournamentId, sets the new score and display name, and saves the row
    /// back. The result of the save is ignored, and nothing runs without internet.
    /// </summary>
    public void UpdateLeaderBoardTournamentScore(int score, string tournamentId)
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            LeaderBoardTournamentSlotDetails data = new LeaderBoardTournamentSlotDetails();
            Context.LoadAsync<LeaderBoardTournamentSlotDetails>(UserProfile.uniqueId, tournamentId, (result) =>
            {
                if (result.Exception == null)
                {
                    data = result.Result;
                    data.Score = score;
                    // A user name of "Guest User" is replaced by the short unique id, the same
                    // rule used when a slot is created.
                    data.UserName = UserProfile.instance.GetUserName() == "Guest User" ? UserProfile.instance.GetShortUniqueId() : UserProfile.instance.GetUserName();
                    Context.SaveAsync(data, (res) =>
                    {
                        if (res.Exception != null)
                        {

                        }
                        else
                        {

                        }
                    });
                }
                else
                {
                    DebugLogs("UpdateLeaderBoardTournamentScore", result.Exception.ToString());
                }
            });
        }
    }

    /// <summary>
    /// Marks the reward as claimed by setting isClaim to 1 and saving the row. The callback fires
    /// only after a successful save, so a failed load or save leaves the caller with no reply at
    /// all.
    /// </summary>
    public void UpdateLeaderBoardTournamentClaimStatus(string tournamentId, System.Action<DataBaseManager.RequestStatus> callback)
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            LeaderBoardTournamentSlotDetails data = new LeaderBoardTournamentSlotDetails();
            Context.LoadAsync<LeaderBoardTournamentSlotDetails>(UserProfile.uniqueId, tournamentId, (result) =>
            {
                if (result.Exception == null)
                {
                    data = result.Result;
                    data.isClaim = 1;
                    Context.SaveAsync(data, (res) =>
                    {
                        if (res.Exception != null)
                        {

                        }
                        else
                        {
                            if (callback != null)
                                callback(DataBaseManager.RequestStatus.Success);
                        }
                    });
                }
                else
                {
                    DebugLogs("UpdateLeaderBoardTournamentClaimStatus", result.Exception.ToString());
                }
            });
        }
    }

    /// <summary>
    /// Performs a read-modify-write on the current tournament row. UserCount goes up by one, and so
    /// does the counter of the player's league. For a Gold player, UserCount 120 becomes 121 and
    /// League3UserCount rises by one. League types outside the five listed only change UserCount.
    /// </summary>
    public void UpdateLeaderBoardTournamentUserCount()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            LeaderBoardTournamentDetails data = new LeaderBoardTournamentDetails();
            Context.LoadAsync<LeaderBoardTournamentDetails>(currentTournamentID, currentTournamentName, (result) =>
            {
                if (result.Exception == null)
                {
                    data = result.Result;
                    data.UserCount += 1;
                    if (Singleton<LeagueManager>.Instance.CurrentLeagueType == LeagueType.Bronze)
                    {
                        data.League1UserCount += 1;
                    }
                    else if (Singleton<LeagueManager>.Instance.CurrentLeagueType == LeagueType.Silver)
                    {
                        data.League2UserCount += 1;
                    }
                    else if (Singleton<LeagueManager>.Instance.CurrentLeagueType == LeagueType.Gold)
                    {
                        data.League3UserCount += 1;
                    }
                    else if (Singleton<LeagueManager>.Instance.CurrentLeagueType == LeagueType.Emerald)
                    {
                        data.League4UserCount += 1;
                    }
                    else if (Singleton<LeagueManager>.Instance.CurrentLeagueType == LeagueType.Ruby)
                    {
                        data.League5UserCount += 1;
                    }

                    Context.SaveAsync(data, (res) =>
                    {
                        if (res.Exception != null)
                        {

                        }
                        else
                        {

                        }
                    });
                }
                else
                {
                    DebugLogs("UpdateLeaderBoardTournamentClaimStatus", result.Exception.ToString());
                }
            });
        }
    }

    /// <summary>
    /// Renames the player's slot in the current tournament. The row is found by uniqueId and
    /// currentTournamentID, not by an argument.
    /// </summary>
    public void UpdateLeaderBoardTournamentSlotUserName(string userName)
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            LeaderBoardTournamentSlotDetails data = new LeaderBoardTournamentSlotDetails();
            Context.LoadAsync<LeaderBoardTournamentSlotDetails>(UserProfile.uniqueId, currentTournamentID, (result) =>
            {
                if (result.Exception == null)
                {
                    data = result.Result;
                    data.UserName = userName;
                    Context.SaveAsync(data, (res) =>
                    {
                        if (res.Exception != null)
                        {

                        }
                        else
                        {

                        }
                    });
                }
                else
                {
                    DebugLogs("UpdateLeaderBoardTournamentClaimStatus", result.Exception.ToString());
                }
            });
        }
    }

    public void GetLeaderBoardTournamentList(string startDate,string league)
    {
        // Starts paging from the first page by passing no start key.
        GetLeaderBoardTournamentListHelper(new QueryRequest(), null,startDate, league);
    }

    /// <summary>
    /// Queries the StartTime-League index for rows matching both startDate and league. Each page's
    /// items are merged before the next page is requested, and the final sort runs only after the
    /// last page.
    /// </summary>
    void GetLeaderBoardTournamentListHelper(QueryRequest request, Dictionary<string, AttributeValue> lastKeyEvaluated, string startDate, string league)
    {
        request.TableName = "icp_tournamentslot";
        request.IndexName = "StartTime-League-index";
        string keyConditionExpression;
        Dictionary<string, AttributeValue> expressionAttributeValues = new Dictionary<string, AttributeValue>();

            keyConditionExpression = "StartTime = :v_starttime AND League = :v_league";
            expressionAttributeValues.Add(":v_starttime", new AttributeValue() { S = startDate });
            expressionAttributeValues.Add(":v_league", new AttributeValue() { S = league });

        request.KeyConditionExpression = keyConditionExpression;
        request.ExpressionAttributeValues = expressionAttributeValues;
        // ScanIndexForward false asks for descending key order. The final order still comes from
        // the score sort below.
        request.ScanIndexForward = false;
        request.ExclusiveStartKey = lastKeyEvaluated;
        request.ReturnConsumedCapacity = "TOTAL";
        _client.QueryAsync(request, (result) =>
        {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
                {
                    FillTournamentPlayerList(item);
                }
                lastKeyEvaluated = result.Response.LastEvaluatedKey;
                // A non-empty LastEvaluatedKey means more pages remain. The same request object is
                // reused, with that key as ExclusiveStartKey.
                if (lastKeyEvaluated != null && lastKeyEvaluated.Count > 0)
                {
                    GetLeaderBoardTournamentListHelper(request, result.Response.LastEvaluatedKey, startDate, league);
                }
                else
                {
                    // After the last page, the list of the current tournament's controller is
                    // sorted by Score, highest first, and OrderByDescending keeps tied players in
                    // their existing order. The controller is then told the list is ready. A
                    // failed query notifies no one.
                    if (currentTournamentName == "Blast")
                    {
                        TournamentController.instance.lstTournamentPlayersDetails = TournamentController.instance.lstTournamentPlayersDetails.OrderByDescending(f => f.Score).ToList();
                        TournamentController.instance.AfterUsersListFetched();
                        TournamentController.instance.InvokeOntournamentListFetched();
                    }
                    else if (currentTournamentName == "Star")
                    {
                        StarTournamentController.Instance.lstTournamentPlayersDetails = StarTournamentController.Instance.lstTournamentPlayersDetails.OrderByDescending(f => f.Score).ToList();
                        StarTournamentController.Instance.AfterUsersListFetched();
                        StarTournamentController.Instance.InvokeOntournamentListFetched();
                    }
                }
            }
        }, null);
    }

    /// <summary>
    /// Builds one player entry from a query item. Number attributes arrive as text in N and go
    /// through TryParseInt(0); attributes not named in the switch are ignored.
    /// </summary>
    void FillTournamentPlayerList(Dictionary<string, AttributeValue> attributeList)
    {
        TournamentPlayersDetails playersData = new TournamentPlayersDetails();
        foreach (KeyValuePair<string, AttributeValue> kvp in attributeList)
        {
            string attributeName = kvp.Key;
            AttributeValue value = kvp.Value;
            switch (attributeName)
            {
                case "Unique_Id":
                    playersData.Unique_Id = value.S;
                    break;
                case "Tournament_Id":
                    playersData.Tournament_Id = value.N.TryParseInt(0);
                    break;
                case "SlotNo":
                    playersData.SlotNo = value.N.TryParseInt(0);
                    break;
                case "Score":
                    playersData.Score = value.N.TryParseInt(0);
                    break;
                case "UserName":
                    playersData.Name = value.S;
                    break;
                case "TournamentName":
                    playersData.tournamentName = value.S;
                    break;
            }
        }
        // Keeps only rows from the current tournament that share the local player's slot. For
        // example, slot 2 rows are skipped while TournamentSlotId is 3.
        if (playersData.tournamentName == currentTournamentName)
        {
            if (currentTournamentName == "Blast" && playersData.SlotNo == TournamentController.instance.TournamentSlotId)
            {
                // Matching on Unique_Id keeps one entry per player across pages and repeated
                // fetches. Known players are updated in place instead of being added again.
                int index = TournamentController.instance.lstTournamentPlayersDetails.FindIndex(f => f.Unique_Id == playersData.Unique_Id);
                if (index == -1)
                {
                    TournamentController.instance.lstTournamentPlayersDetails.Add(playersData);
                }
                else
                {
                    TournamentController.instance.lstTournamentPlayersDetails[index].Tournament_Id = playersData.Tournament_Id;
                    TournamentController.instance.lstTournamentPlayersDetails[index].SlotNo = playersData.SlotNo;
                    TournamentController.instance.lstTournamentPlayersDetails[index].Score = playersData.Score;
                    // For the local player's own entry, the locally held name replaces the name in
                    // the server row.
                    if (TournamentController.instance.lstTournamentPlayersDetails[index].Unique_Id != UserProfile.uniqueId)
                    {
                        TournamentController.instance.lstTournamentPlayersDetails[index].Name = playersData.Name;
                    }
                    else
                    {
                        TournamentController.instance.lstTournamentPlayersDetails[index].Name = UserProfile.UserName;
                        TournamentController.instance.TournamentTotalScore = TournamentController.instance.TournamentTotalScore;
                    }
                }
            }
            else if (currentTournamentName == "Star" && playersData.SlotNo == StarTournamentController.Instance.TournamentSlotId)
            {
                int index = StarTournamentController.Instance.lstTournamentPlayersDetails.FindIndex(f => f.Unique_Id == playersData.Unique_Id);
                if (index == -1)
                {
                    StarTournamentController.Instance.lstTournamentPlayersDetails.Add(playersData);
                }
                else
                {
                    StarTournamentController.Instance.lstTournamentPlayersDetails[index].Tournament_Id = playersData.Tournament_Id;
                    StarTournamentController.Instance.lstTournamentPlayersDetails[index].SlotNo = playersData.SlotNo;
                    StarTournamentController.Instance.lstTournamentPlayersDetails[index].Score = playersData.Score;
                    if (StarTournamentController.Instance.lstTournamentPlayersDetails[index].Unique_Id != UserProfile.uniqueId)
                    {
                        StarTournamentController.Instance.lstTournamentPlayersDetails[index].Name = playersData.Name;
                    }
                    else
                    {
                        StarTournamentController.Instance.lstTournamentPlayersDetails[index].Name = StarTournamentController.Instance.UserName;
                        StarTournamentController.Instance.TournamentTotalScore = StarTournamentController.Instance.TournamentTotalScore;
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Fetches the Blast reward set for a league and rank. When sync is off, there is no internet,
    /// or no row matches, no popup is shown.
    /// </summary>
    public void GetBlastRewardsData(int UserRank, LeagueType CurrentLeagueType)
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
        {
            BlastLeagueRewards blastLeagueRewards = new BlastLeagueRewards();
            // Loads by hash key league name and range key rank, for example Gold with rank 1.
            Context.LoadAsync<BlastLeagueRewards>(CurrentLeagueType.ToString(), UserRank, (result) =>
            {
                if (result.Exception == null)
                {
                    blastLeagueRewards = result.Result;
                    if (blastLeagueRewards != null)
                    {
                        string rewards = blastLeagueRewards.Rewards;
                        Debug.Log("00League Blast Rewards Fetched from Server For " + UserRank + " :: " + CurrentLeagueType.ToString() + " : " + rewards);
                        // Splits the rewards text on commas and hands the pieces to
                        // GetRewardsList. In debug builds, each parsed entry is logged as
                        // Id:Value:Minutes.
                        List<RewardDetails> rewardsStrings = GetRewardsList(rewards.Split(','));
                        if (Debug.isDebugBuild)
                        {
                            string temp = string.Empty;
                            foreach (RewardDetails item in rewardsStrings)
                            {
                                temp += (item.Id + ":" + item.Value + ":" + item.Minutes + " | ");
                            }
                            Debug.Log("00League All Rewards For Blast Are ::\n " + temp);
                        }
                        // Stores the raw comma-separated string under League_Blast_Rewards before
                        // the completion popup opens, so the popup can read it.
                        PlayerPrefs.SetString("League_Blast_Rewards", blastLeagueRewards.Rewards);
                        TournamentController.instance.CallTournamentCompletePopup();
                    }
                }
                else
                {
                    if (IpAddressManager.instance.blockLoggingData)
                        Debug.LogError("blast rewards exception : " + result.Exception.Message);
                }
            });
        }
    }

}
