/*
 * Chooses which level slot a 5- or 10-level tournament uses and, when a slot group is replayed, a
 * shuffled order of that slot's levels. The choices are kept in PlayerPrefs keys per tournament
 * type and slot group. GetNewLevelSlotId fills RandomlevelDetails, which HardLevels reads together
 * with LevelTournamentManager's current details to find the Hard positions.
 * CurrentActiveTournaments is shared state: TrophyTournamentManager adds and removes its own type
 * there, and the lookups here read it to tell which level tournament is running. A repeat counter,
 * also kept in PlayerPrefs, climbs from 1 to 3 through SetLTRepeatModeStatus and is loaded into
 * RepeatModeCount on Start.
 */
using UnityEngine;
using System.Linq;
using Facebook.Unity;
using System.Collections.Generic;

public class TournamentManager : Singleton<TournamentManager>
{
    /// <summary>
    /// Slot data asset, loaded from Resources by HardLevels or GetNewLevelSlotId the first time
    /// either of them needs it.
    /// </summary>
    public TournamentLevelsManager TournamentLevelSlotDetails;
    /// <summary>
    /// Tournament types now running. TrophyTournamentManager edits this list too, and the lookups
    /// below check Level_5 before Level_10.
    /// </summary>
    public List<TournamentTypes> CurrentActiveTournaments = new List<TournamentTypes>();
    public string RunningTournamentName = string.Empty;
    public bool IsTournamentLevelRunning = false;

    /// <summary>
    /// Play positions (1-based) of the running level tournament whose level is Hard in its slot's
    /// data. A position plays the level RandomlevelDetails maps it to, else the level of its own
    /// number; a level the slot data leaves out is Medium, as in GetNewLevelSlotId.
    /// </summary>
    public List<int> HardLevels
    {
        get
        {
            List<int> hardLevels = new List<int>();
            LevelTournament details = LevelTournamentManager.Instance.CurrentTournamentDetails;
            // Missing details or an empty slot id give an empty list rather than an exception.
            if (details == null || string.IsNullOrEmpty(details.levelSlot))
                return hardLevels;
            if (TournamentLevelSlotDetails == null)
                TournamentLevelSlotDetails = Resources.Load<TournamentLevelsManager>("DataFiles/TournamentLevelsManager");
            //levelSlot is seqId+"_"+slotId
            string[] ids = details.levelSlot.Split('_');
            // For "3_2" the group with seqId 3 is taken, then slot 2 of the same tournament type
            // inside it; the slot id is always the last part after '_'.
            TournamentLevelSlots slots = TournamentLevelSlotDetails.lstAllSlots.Find(o => o.seqId == ids[0].TryParseInt());
            LevelSlotsDetails slot = slots == null ? null : slots.lstSlotDetails.Find(o => o.slotId == ids[ids.Length - 1].TryParseInt() && o.tournamentType == details.tournamentType);
            // The slot check sits in the loop condition, so a missing group or slot also yields an
            // empty list; positions run from 1 to totalLevels.
            for (int position = 1; slot != null && position <= details.totalLevels; position++)
            {
                int level;
                // RandomlevelDetails stays empty unless GetNewLevelSlotId took its replay branch,
                // so position 3 then plays level 3.
                if (!RandomlevelDetails.TryGetValue(position, out level))
                    level = position;
                // The first difficulty entry whose comma list holds the level decides. For
                // example, Levels "2,7" marked Hard makes position 1 Hard when RandomlevelDetails
                // maps 1 to 7.
                LevelDifficultiesData data = slot.lstLevelDifficulties.Find(o => o.Levels.Split(',').Any(s => s.TryParseInt() == level));
                if (data != null && data.levelDifficulty == LevelDifficulty.Hard)
                    hardLevels.Add(position);
            }
            return hardLevels;
        }
    }

    /// <summary>
    /// Maps play position (1-based) to level number for the current tournament. Only
    /// GetNewLevelSlotId clears it, and only its replay branch refills it, also saving the same
    /// pairs as text in PlayerPrefs.
    /// </summary>
    public Dictionary<int, int> RandomlevelDetails = new Dictionary<int, int>();



    public bool isRepeatMode;
    public int RepeatModeCount;

    public TournamentManager()
    {

    }

    void Start()
    {
        // Restores the saved repeat count so it survives a restart.
        RepeatModeCount = GetCurrentLTRepeatMode();
    }

    ///gets repeatMode Status  repeat-times i.e repeat-1 or repeat-2 
    public int GetCurrentLTRepeatMode()
    {
        if (PlayerPrefs.HasKey("LevelTournament_RepeatModeStatus"))
        {
            string RepeatId = PlayerPrefs.GetString("LevelTournament_RepeatModeStatus", string.Empty);
            if (!string.IsNullOrEmpty(RepeatId))
            {
                // SetLTRepeatModeStatus stores the end-time text, a dash and the count, so the
                // element after the first '-' is parsed; for example, "X-2" gives 2. No key or an
                // empty value gives 0.
                int NowEvent = RepeatId.Split('-')[1].TryParseInt(0);
                return NowEvent;
            }
        }
        return 0;
    }

    ///sets repeatmode counts i.e from repeatmode-1 to repeatmode-3
    public void SetLTRepeatModeStatus()
    {
        int tempCurRepeatCount = GetCurrentLTRepeatMode();
        // The count stops at 3: 0 becomes 1, 1 becomes 2 and 2 becomes 3. At 3 nothing is written
        // and RepeatModeCount is set to 3 again.
        if (tempCurRepeatCount < 3)
        {
            if (tempCurRepeatCount == 0)
            {
                // Each write puts the current LevelTournamentEndTime text in front of the count.
                PlayerPrefs.SetString("LevelTournament_RepeatModeStatus", PlayerPrefs.GetString("LevelTournamentEndTime") + "-1");
                tempCurRepeatCount = 1;
            }
            else
            {
                tempCurRepeatCount = tempCurRepeatCount + 1;
                PlayerPrefs.SetString("LevelTournament_RepeatModeStatus", PlayerPrefs.GetString("LevelTournamentEndTime") + "-" + tempCurRepeatCount);
            }
        }

        RepeatModeCount = tempCurRepeatCount;
    }

    // function to level timer after repeat mode ended
    public void StartRepeatModeTimer()
    {
        // Runs LevelTournamentManager's repeat routine as a coroutine of this object, so it stops
        // if this GameObject is deactivated or destroyed.
        StartCoroutine(LevelTournamentManager.Instance.InitLevelTournament_Repeat());
    }
    /// <summary>
    /// Returns "seqId_slotId" for the given type; only Level_5 and Level_10 are handled, and any
    /// other type gets "1_1". The slot group is the one whose userProgress range holds the last
    /// unlocked level, falling back to the highest seqId. A first-time player gets "1_1". Later
    /// calls walk through the group's slots of this type in list order and record each one used.
    /// Once all are used, the replay branch takes over, which cycles the slots again and shuffles
    /// the level order.
    /// </summary>
    public string GetNewLevelSlotId(TournamentTypes currentType)
    {
        if (TournamentLevelSlotDetails == null)
            TournamentLevelSlotDetails = Resources.Load<TournamentLevelsManager>("DataFiles/TournamentLevelsManager");
        int maxSeqId = TournamentLevelSlotDetails.lstAllSlots.Max(o => o.seqId);
        if (TournamentLevelSlotDetails != null)
        {
            // Sets the last group's upper bound to the player's total level count so the range
            // search below can match it up to that count. This changes the loaded asset in memory.
            TournamentLevelSlotDetails.lstAllSlots.Find(o => o.seqId == maxSeqId).userProgress_Max = UserProfile.TotalLevels;
        }
        string finalSlotId = "1_1";//seqId+"_"+slotId (1_1,2_1,3_1,.........)

        if (currentType == TournamentTypes.Level_5 || currentType == TournamentTypes.Level_10)
        {
            // One-time move of the old per-group keys "Slot_<seq>" to one key per type, such as
            // "Slot_Level_5_2" and "Slot_Level_10_2", both holding the old value. The "Slot_set"
            // flag stops the move from running again.
            if (!PlayerPrefs.HasKey("Slot_set"))//set the data in playerprefs
            {
                PlayerPrefs.SetInt("Slot_set", 1);

                for (int i = 1; i <= maxSeqId; i++)
                {
                    if (PlayerPrefs.HasKey("Slot_" + i))
                    {
                        PlayerPrefs.SetString("Slot_" + TournamentTypes.Level_5 + "_" + i, PlayerPrefs.GetString("Slot_" + i, string.Empty));
                        PlayerPrefs.SetString("Slot_" + TournamentTypes.Level_10 + "_" + i, PlayerPrefs.GetString("Slot_" + i, string.Empty));
                        PlayerPrefs.DeleteKey("Slot_" + i);
                    }
                }
            }


            // Cleared first because the replay branch fills it with Add, which throws on a
            // duplicate key; the other branches leave it empty.
            RandomlevelDetails.Clear();
            // Takes the first group whose userProgress_Min..userProgress_Max range holds the last
            // unlocked level; for example, level 45 picks a group spanning 41..60.
            var currentSlot = TournamentLevelSlotDetails.lstAllSlots.Find(o => UserProfile.LastUnlokedLevel >= o.userProgress_Min && UserProfile.LastUnlokedLevel <= o.userProgress_Max);

            if (currentSlot == null)
            {
                int seq = TournamentLevelSlotDetails.lstAllSlots.Max(o => o.seqId);
                currentSlot = TournamentLevelSlotDetails.lstAllSlots.Find(o => o.seqId == seq);
            }

            if (currentSlot != null)
            {
                // Slots of this type in the group, in list order; the [0] indexes below need at
                // least one entry.
                List<LevelSlotsDetails> AllTournamenttypeData = currentSlot.lstSlotDetails.FindAll(o => o.tournamentType == currentType);

                // Stays true only when the player has the first-time flag but no record for this
                // group, or when the walk finds no unused slot. The block at the end then starts
                // the group's record with its first slot.
                bool isRandomGenerate = true;//flag to check 
                string ltype = currentType.ToString();

                if (PlayerPrefs.HasKey("Slot_" + ltype + "_" + currentSlot.seqId) && PlayerPrefs.HasKey("firstTimeUser_" + ltype))
                {
                    // The record is ':'-joined "seq_slot" entries; for example, "2_1:2_3" gives
                    // used slot ids 1 and 3.
                    List<int> usedSlots = PlayerPrefs.GetString("Slot_" + ltype + "_" + currentSlot.seqId, string.Empty).Split(':').ToList().Select(o => o.Split('_')[1].TryParseInt(-1)).ToList();

                    // New slots are handed out while the group has more than one slot of this type
                    // and fewer records than slots; otherwise the replay branch runs.
                    if (AllTournamenttypeData.Count > 1 && usedSlots.Count < AllTournamenttypeData.Count)
                    {
                        var unUsedSlots = AllTournamenttypeData.FindAll(o => !usedSlots.Contains(o.slotId)).ToList();
                        if (unUsedSlots.Count > 0)
                        {
                            isRandomGenerate = false;
                            // Takes the first unused slot in list order and appends it to the
                            // record, so "2_1" becomes "2_1:2_2".
                            finalSlotId = currentSlot.seqId + "_" + unUsedSlots[0].slotId.ToString();
                            string str = PlayerPrefs.GetString("Slot_" + ltype + "_" + currentSlot.seqId, string.Empty);
                            str = str + ":" + finalSlotId;
                            PlayerPrefs.SetString("Slot_" + ltype + "_" + currentSlot.seqId, str);
                        }
                    }
                    else
                    {
                        LevelSlotsDetails finalSlotDetails = null;

                        // Replay keeps its own record under "usedSlots_" so the slots cycle again.
                        // The first call takes the first slot and later calls take the first one
                        // not yet recorded. Once all are recorded, the record restarts at the
                        // first slot.
                        if (!PlayerPrefs.HasKey("usedSlots_" + ltype + "_" + currentSlot.seqId))
                        {
                            finalSlotId = currentSlot.seqId + "_" + AllTournamenttypeData[0].slotId;
                            PlayerPrefs.SetString("usedSlots_" + ltype + "_" + currentSlot.seqId, finalSlotId);
                            finalSlotDetails = AllTournamenttypeData[0];
                        }
                        else
                        {
                            List<int> usedRandomSlots = PlayerPrefs.GetString("usedSlots_" + ltype + "_" + currentSlot.seqId, string.Empty).Split(':').ToList().Select(o => o.Split('_')[1].TryParseInt(-1)).ToList();
                            var unUsedRandomSlots = AllTournamenttypeData.FindAll(o => !usedRandomSlots.Contains(o.slotId)).ToList();
                            if (unUsedRandomSlots.Count > 0)
                            {
                                finalSlotDetails = unUsedRandomSlots[0];
                                string str = PlayerPrefs.GetString("usedSlots_" + ltype + "_" + currentSlot.seqId, string.Empty);
                                str = str + ":" + currentSlot.seqId + "_" + finalSlotDetails.slotId;
                                PlayerPrefs.SetString("usedSlots_" + ltype + "_" + currentSlot.seqId, str);
                            }
                            else
                            {
                                finalSlotId = currentSlot.seqId + "_" + AllTournamenttypeData[0].slotId;
                                PlayerPrefs.SetString("usedSlots_" + ltype + "_" + currentSlot.seqId, finalSlotId);
                                finalSlotDetails = AllTournamenttypeData[0];
                            }
                        }

                        isRandomGenerate = false;
                        finalSlotId = currentSlot.seqId + "_" + finalSlotDetails.slotId.ToString();

                        List<int> tempList = new List<int>();
                        // Positions to shuffle: 1..5 for Level_5 and 1..10 for Level_10.
                        int UpperValue = currentType == TournamentTypes.Level_5 ? 5 : 10;
                        
                        for (int i = 1; i <= UpperValue; i++)
                        {
                            tempList.Add(i);
                        }

                        tempList = ShuffleGenericList(tempList);
                        List<int> finalTempList = new List<int>();

                        Dictionary<int, LevelDifficulty> difficultiesdata = new Dictionary<int, LevelDifficulty>();

                        // Builds a level-to-difficulty map from the slot data. Zeros from parsing
                        // are dropped, and a level listed twice keeps its first difficulty.
                        foreach (var levelDifficultyData in finalSlotDetails.lstLevelDifficulties)
                        {
                            //convert levels string to list levels
                            List<int> levels = levelDifficultyData.Levels.Split(',').ToArray().Select(s => s.TryParseInt()).ToList();
                            //remove all 0's in list
                            levels = levels.FindAll(o => o != 0).ToList();

                            foreach (var level in levels)
                            {
                                if (!difficultiesdata.ContainsKey(level))
                                {
                                    finalTempList.Add(level);
                                    difficultiesdata.Add(level, levelDifficultyData.levelDifficulty);
                                }
                            }
                        }

                        // Every number from 1 to N that the data leaves out gets Medium, so
                        // afterwards each of them is a key; levels above N from the data stay in
                        // the map.
                        if (currentType == TournamentTypes.Level_5)
                        {
                            List<int> tempLevels = new List<int>() { 1, 2, 3, 4, 5 };
                            finalTempList.ForEach(o =>
                            {
                                if (tempLevels.Contains(o))
                                {
                                    tempLevels.Remove(o);
                                }
                            });

                            if (tempLevels.Count > 0)
                            {
                                tempLevels.ForEach(o =>
                                {
                                    if (!difficultiesdata.ContainsKey(o))
                                        difficultiesdata.Add(o, LevelDifficulty.Medium);
                                });
                            }

                        }
                        else
                        {
                            List<int> tempLevels = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
                            finalTempList.ForEach(o =>
                            {
                                if (tempLevels.Contains(o))
                                {
                                    tempLevels.Remove(o);
                                }
                            });

                            if (tempLevels.Count > 0)
                            {
                                tempLevels.ForEach(o =>
                                {
                                    if (!difficultiesdata.ContainsKey(o))
                                        difficultiesdata.Add(o, LevelDifficulty.Medium);
                                });
                            }
                        }
                            

                        // If the shuffled first level isn't EasyMedium, a random EasyMedium level
                        // is swapped into first place. For example, [3,1,5,2,4] with 3 Medium and
                        // 4 picked becomes [4,1,5,2,3].
                        if (difficultiesdata.ContainsKey(tempList[0]))
                        {
                            LevelDifficulty levelDifficulty = difficultiesdata[tempList[0]];
                            if (levelDifficulty != LevelDifficulty.EasyMedium)
                            {
                                List<int> questLevels = difficultiesdata.Where(o => o.Value == LevelDifficulty.EasyMedium).Select(k => k.Key).ToList();
                                if (questLevels.Count > 0)
                                {
                                    int levelNo = questLevels[Random.Range(0, questLevels.Count)];
                                    int levelindex = tempList.FindIndex(o => o == levelNo);
                                    int temp = tempList[0];
                                    tempList[0] = levelNo;
                                    tempList[levelindex] = temp;
                                }
                            }
                        }
                        string data = string.Empty;

                        // Fills RandomlevelDetails with position-to-level pairs and saves the same
                        // pairs as text, such as "1_4 : 2_1 : 3_5 : 4_2 : 5_3".
                        for (int i = 0; i < tempList.Count; i++)
                        {
                            RandomlevelDetails.Add(i + 1, tempList[i]);
                            if (i == tempList.Count - 1)
                            {
                                data = data + (i + 1).ToString() + "_" + tempList[i];
                            }
                            else
                            {
                                data = data + (i + 1).ToString() + "_" + tempList[i] + " : ";
                            }
                        }
                        PlayerPrefs.SetString("levelTournament_randomlevels", data);
                    }
                }
                else if (!PlayerPrefs.HasKey("firstTimeUser_" + ltype))
                {
                    // A player without the first-time flag for this type starts on "1_1". It is
                    // recorded under group 1 whichever group the level fell into.
                    PlayerPrefs.SetInt("firstTimeUser_" + ltype, 1);//flag marks as it is a first time user
                    finalSlotId = 1 + "_" + 1;
                    PlayerPrefs.SetString("Slot_" + ltype + "_" + 1, finalSlotId + string.Empty);

                    isRandomGenerate = false;
                }


                if (isRandomGenerate)
                {
                    // Starts or resets this group's record with its first slot of this type.
                    finalSlotId = currentSlot.seqId + "_" + AllTournamenttypeData[0].slotId;
                    PlayerPrefs.SetString("Slot_" + ltype + "_" + currentSlot.seqId, finalSlotId + string.Empty);
                }
            }
        }

        return finalSlotId;
    }

    ///function to check whether level tournament running or not
    bool isLevelTournamentRunning()
    {
        if (CurrentActiveTournaments.Contains(TournamentTypes.Level_5) || CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
        {
            return true;
        }
        return false;
    }

    ///Returns current LT blast tournament type
    TournamentTypes GetCurrentLevelTournament()
    {
        // Level_5 is checked first, so it wins if both are active; None is returned when neither
        // is.
        if (CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
        {
            return TournamentTypes.Level_5;
        }
        else if (CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
        {
            return TournamentTypes.Level_10;
        }

        return TournamentTypes.None;
    }
    /// <summary>
    /// Same order as GetCurrentLevelTournament, but returns the enum name, or an empty string when
    /// no level tournament runs.
    /// </summary>
    public string GetCurrentRunningLevelTournamentName()
    {
        if (CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
        {
            return TournamentTypes.Level_5.ToString();
        }
        else if (CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
        {
            return TournamentTypes.Level_10.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// An active Level_5 or Level_10 returns the list object held by LevelTournamentManager's
    /// current details, so changes to it show there. Every other case, including inactive types and
    /// the BlastTournament and LevelGiftTournament branches, gets a new empty list.
    /// </summary>
    public List<RewardDetails> GetTournamentRewards(TournamentTypes type)
    {
        if (CurrentActiveTournaments.Contains(type))
        {
            if (type == TournamentTypes.Level_5 || type == TournamentTypes.Level_10)
            {
                return LevelTournamentManager.Instance.CurrentTournamentDetails.rewards;
            }
            else if (type == TournamentTypes.BlastTournament)
            {

            }
            else if (type == TournamentTypes.LevelGiftTournament)
            {

            }
        }
        return new List<RewardDetails>();
    }

    /// <summary>
    /// Shuffles in place and returns the same list. Walking i from Count down to 1, it swaps slot
    /// i-1 with a random index from i-1 to Count-1.
    /// </summary>
    public List<T> ShuffleGenericList<T>(List<T> list)
    {
        System.Random rnd = new System.Random();

        //All the indexes in the generic list will be swapped with another random index in the list
        for (int i = list.Count; i >= 1; i--)
        {
            int j = rnd.Next(i - 1, list.Count);
            T value = list[j];
            list[j] = list[i - 1];
            list[i - 1] = value;
        }
        return list;
    }

}
