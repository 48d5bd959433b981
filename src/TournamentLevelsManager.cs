/*
 * Defines a ScriptableObject asset that holds tournament level slots. Each slot has a sequence id
 * and a user-progress range, plus a list of slot details. Each slot detail names a tournament type
 * and its level count. It also lists difficulty data and loading-tip ids for level ranges. These
 * classes only hold serialized data; none of them reads or checks it.
 */
using UnityEngine;
using System.Collections.Generic;
using LannoLin.Controllers;
using System;

[CreateAssetMenu(fileName = "TournamentLevelsManager", menuName = "GPScriptables/TournamentLevelsManager", order = 2)]
public class TournamentLevelsManager : ScriptableObject
{
    [Header("All Level Slots")]
    [SerializeField]
    public List<TournamentLevelSlots> lstAllSlots = new List<TournamentLevelSlots>();
}

//Tournament Slot
[Serializable]
public class TournamentLevelSlots
{
    /// <summary>
    /// The progress minimum and maximum are stored as given; nothing here compares them.
    /// </summary>
    public int seqId;

    //user progress check details
    public int userProgress_Min;
    public int userProgress_Max;

    //Slot details
    public List<LevelSlotsDetails> lstSlotDetails = new List<LevelSlotsDetails>();

    public TournamentLevelSlots()
    {
    }

    /// <summary>
    /// The _slotName parameter is not stored, since this class has no name field.
    /// </summary>
    public TournamentLevelSlots(int _seqId, string _slotName, int _userProgress_Min, int _userProgress_Max, List<LevelSlotsDetails> _lstSlotDetails)
    {
        this.seqId = _seqId;
        this.userProgress_Min = _userProgress_Min;
        this.userProgress_Max = _userProgress_Max;

        this.lstSlotDetails = _lstSlotDetails;
    }
}

//details of each slot
[Serializable]
public class LevelSlotsDetails
{
    public int slotId;
    public string slotName;
    public TournamentTypes tournamentType;
    /// <summary>
    /// totalLevels is independent of the list sizes below; nothing here keeps them in step.
    /// </summary>
    public int totalLevels;

    //list of levels inside slot.
    public List<LevelDifficultiesData> lstLevelDifficulties = new List<LevelDifficultiesData>();

    public List<LoadingTipDetails> lstLoadingHintDetails = new List<LoadingTipDetails>();

    public LevelSlotsDetails()
    {
    }

    public LevelSlotsDetails(int _slotId, string _slotName, TournamentTypes _tournamentType, int _totalLevels, List<LevelDifficultiesData> _lstLevelDifficulties, List<LoadingTipDetails> _lstLoadingHintDetails)
    {
        this.slotId = _slotId;
        this.slotName = _slotName;
        this.tournamentType = _tournamentType;
        this.totalLevels = _totalLevels;
        this.lstLevelDifficulties = _lstLevelDifficulties;
        this.lstLoadingHintDetails = _lstLoadingHintDetails;
    }
}

//Class containing Levels with their difficulty data
[Serializable]
public class LevelDifficultiesData
{
    //Range of levels
    public string Levels;

    /// <summary>
    /// This class has only the two-argument constructor; the level range is kept as text and is not
    /// parsed here.
    /// </summary>
    public LevelDifficulty levelDifficulty;

    public LevelDifficultiesData(string _levelNos, LevelDifficulty _levelDifficulty)
    {
        this.Levels = _levelNos;
        this.levelDifficulty = _levelDifficulty;
    }
}

[Serializable]
public class LoadingTipDetails
{
    //Range of levels
    public string Levels;

    /// <summary>
    /// TipId is 0 unless the inspector or the two-argument constructor sets it.
    /// </summary>
    public int TipId = 0;

    public LoadingTipDetails()
    {
    }
    public LoadingTipDetails(string _Levels, int _Tipid)
    {
        this.Levels = _Levels;
        this.TipId = _Tipid;
    }
}
