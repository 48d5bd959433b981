/*
 * Runs a timed level-gift event with three gift boxes: wood, silver and gold. Each box is placed
 * on a level a random distance past the player's last unlocked level, and it pays power counts or
 * infinite life once its level is reported through CheckIfGiftLevelCompleted and then claimed.
 * AssignLevelGiftEvent creates an event only when none is stored, and InitLevelGiftEvent rebuilds
 * lstLevelGiftDetails from PlayerPrefs and restarts the countdown. CheckIfGiftLevelCompleted marks
 * a box, ClaimLevelGift pays it out, and CallOnGiftTimerComplete wipes everything. State is shared
 * through the GiftEventLevels string, in which a claimed box becomes "0", through rewardForLevel
 * and through the public screen flags that the UI reads, while LevelGiftEventTimerController
 * counts down and calls OnTimerStopped at zero.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class LevelGiftEventController : Singleton<LevelGiftEventController>
{
    /// <summary>
    /// Box tier; the values follow the order boxes are created in, wood first, and None is what
    /// GetNextGiftBoxType returns for a level with no box.
    /// </summary>
    public enum GiftboxType
    {
        Wood = 0,
        Silver = 1,
        Gold = 2,
        None = -1
    }

    /// <summary>
    /// True only while the countdown runs; CheckIfGiftLevelCompleted ignores every level while it
    /// is false, so no box can be earned once time is up.
    /// </summary>
    bool doCheckGiftEvent = false;
    /// <summary>
    /// Set when a passed box is waiting to be claimed; it also stops the reset paths in
    /// AssignLevelGiftEvent and InitLevelGiftEvent from wiping that pending reward.
    /// </summary>
    public bool doShowRewardScreen = false;
    /// <summary>
    /// Set when time is up, by InitLevelGiftEvent or by the timer controller; LevelGiftEventStart
    /// reads it on close to decide whether to open the close screen.
    /// </summary>
    public bool doShowCloseScreen = false;
    /// <summary>
    /// Raised when a new event starts; LevelGiftEventStart clears it when it closes without a close
    /// screen pending.
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool doShowStartScreen = false;

    /// <summary>
    /// One entry per box still in play; entries are removed as boxes are claimed, and the list is
    /// replaced with a new one, not cleared, whenever it is rebuilt.
    /// </summary>
    [UnityEngine.SerializeField]
    public List<LevelGiftEventRewards> lstLevelGiftDetails = new List<LevelGiftEventRewards>();

    /// <summary>
    /// Event end time as text, parsed with DateTime.TryParse; it is loaded from and saved under the
    /// "GiftEventCompleteTime" key.
    /// </summary>
    [UnityEngine.HideInInspector]
    public string GiftEventCompletionTime = string.Empty;
    /// <summary>
    /// Format "wood,silver,gold" level numbers, e.g. "22,28,35"; a "0" marks a box already claimed
    /// or dropped, and an empty string means no event is stored.
    /// </summary>
    public string GiftEventLevels = string.Empty;
    /// <summary>
    /// Boxes are separated by ';', rewards inside a box by ',', and each reward is "Type_count";
    /// the default gives wood one entry, silver two and gold three.
    /// </summary>
    public string GiftEventRewards = string.Empty;

    /// <summary>
    /// Level number, as text, of the box whose reward is to be shown and claimed; it is compared as
    /// a string, and CallOnGiftTimerComplete leaves it unchanged.
    /// </summary>
    private string rewardForLevel = "0";

    // Called when Timer has stopped
    public static event System.Action OnLevelGiftTimerStopped;
    /// <summary>
    /// Raised by AssignLevelGiftEvent once a new event's timer has been started.
    /// </summary>
    public static event System.Action OnLevelGiftEventStarted;
    /// <summary>
    /// Raised by OnTimerStopped only when unclaimed boxes remain.
    /// </summary>
    public static event System.Action OnLevelGiftEventCompleted;
    /// <summary>
    /// Raised by ClaimLevelGift with the claimed level number as text.
    /// </summary>
    public static event System.Action<string> OnLevelGiftCollected;

    /// <summary>
    /// Restores the stored event so InitLevelGiftEvent can rebuild it; the reward string falls back
    /// to the default only when its key has never been written.
    /// </summary>
    void OnEnable()
    {
        GiftEventLevels = UnityEngine.PlayerPrefs.GetString("GiftEventLevels", string.Empty);
        GiftEventCompletionTime = UnityEngine.PlayerPrefs.GetString("GiftEventCompleteTime", string.Empty);
        GiftEventRewards = UnityEngine.PlayerPrefs.GetString("GiftEventRewards", "BombPlus_1;Rainbow_1,Rocket_1;BombPlus_1,PlusOne_1,hammer_1");
    }

    /// <summary>
    /// Each Level_CapLimit argument is "min_max" for one box and is added to the last unlocked
    /// level; duration is in hours and sets the unbiased end time.
    /// </summary>
    public void AssignLevelGiftEvent(string Level_CapLimit_1, string Level_CapLimit_2, string Level_CapLimit_3, int GiftEventId, double duration, bool doAllowGift = false)
    {
        // Events are offered only past Constants.GiftTournamentMinlevel, unless doAllowGift forces
        // one.
        if (UserProfile.LastUnlokedLevel > Constants.GiftTournamentMinlevel || doAllowGift)
        {
            // A stored event, meaning a non-empty GiftEventLevels, is never replaced here;
            // InitLevelGiftEvent resumes it instead.
            if (string.IsNullOrEmpty(GiftEventLevels))
            {
                string[] rewards = GiftEventRewards.Split(';');

                lstLevelGiftDetails = null;
                lstLevelGiftDetails = new List<LevelGiftEventRewards>();
                // Random.Range with ints excludes the maximum, so with last unlocked level 20 and
                // "2_4" the wood box lands on level 22 or 23.
                int minCap = ExtentionMenthods.TryParseInt(Level_CapLimit_1.Split('_')[0], 2);
                int maxCap = ExtentionMenthods.TryParseInt(Level_CapLimit_1.Split('_')[1], 4);
                int giftLevel_1 = UserProfile.LastUnlokedLevel + UnityEngine.Random.Range(minCap, maxCap);
                minCap = ExtentionMenthods.TryParseInt(Level_CapLimit_2.Split('_')[0], 7);
                maxCap = ExtentionMenthods.TryParseInt(Level_CapLimit_2.Split('_')[1], 10);
                int giftLevel_2 = UserProfile.LastUnlokedLevel + UnityEngine.Random.Range(minCap, maxCap);
                minCap = ExtentionMenthods.TryParseInt(Level_CapLimit_3.Split('_')[0], 15);
                maxCap = ExtentionMenthods.TryParseInt(Level_CapLimit_3.Split('_')[1], 18);
                int giftLevel_3 = (UserProfile.LastUnlokedLevel + UnityEngine.Random.Range(minCap, maxCap));

                // The event is created only if the level after the gold box still exists; with 500
                // levels, gold may be at most 499.
                if (IsLastGiftLevelInEpisode(giftLevel_3))
                {
                    lstLevelGiftDetails.Add(new LevelGiftEventRewards(giftLevel_1, GiftboxType.Wood, GetLevelRewards(rewards[0].Split(','))));
                    lstLevelGiftDetails.Add(new LevelGiftEventRewards(giftLevel_2, GiftboxType.Silver, GetLevelRewards(rewards[1].Split(','))));
                    lstLevelGiftDetails.Add(new LevelGiftEventRewards(giftLevel_3, GiftboxType.Gold, GetLevelRewards(rewards[2].Split(','))));
                    // Written before the time check, so when that check fails
                    // CallOnGiftTimerComplete clears it again.
                    GiftEventLevels = giftLevel_1 + "," + giftLevel_2 + "," + giftLevel_3;

                    System.DateTime dateTime = IpAddressManager.instance.GetCurrentServerTime();
                    // TryParse overwrites dateTime; an unparsable completion time yields
                    // DateTime.MinValue, a negative TS and no event.
                    System.DateTime.TryParse(GiftEventCompletionTime, out dateTime);
                    System.TimeSpan TS = dateTime - IpAddressManager.instance.GetCurrentServerTime();
                    bool IsTimeStillLeft = false;
                    // With blockLoggingData any time left starts the event; otherwise at least two
                    // hours must remain, so 90 minutes left means no event.
                    if(IpAddressManager.instance.blockLoggingData)
                    {
                        IsTimeStillLeft = (TS.TotalSeconds > 0) ? true : false;
                    }
                    else
                    {
                        IsTimeStillLeft = (TS.TotalSeconds > 0 && TS.TotalHours >= 2) ? true : false;
                    }

                    if (IsTimeStillLeft)
                    {
                        // The countdown is in seconds, so a 3-hour window starts at 10800.
                        LevelGiftEventTimerController.Instance.RemainingTime = TS.TotalSeconds;
                        LevelGiftEventTimerController.Instance.StartTimer();

                        doCheckGiftEvent = true;
                        // An id of zero or less skips the server-side participation counters.
                        if (GiftEventId > 0)
                        {
                            DataBaseManager.instance.UpdateUserTournamentCount("Gift_Tournament");
                            DataBaseManager.instance.UpdateGiftEventUserCount(GiftEventId);
                        }
                        doShowStartScreen = true;
                        if (OnLevelGiftEventStarted != null)
                            OnLevelGiftEventStarted();

                        // Persisting the levels, end time and rewards lets InitLevelGiftEvent
                        // resume the event after a restart.
                        PlayerPrefs.SetString("GiftEventLevels", GiftEventLevels);
                        PlayerPrefs.SetString("GiftEventCompleteTime", GiftEventCompletionTime);
                        PlayerPrefs.SetString("GiftEventRewards", GiftEventRewards);

                        // A second end time is UnbiasedTime in UTC plus duration hours;
                        // InitLevelGiftEvent passes this key to GetEventCompletionTime.
                        System.DateTime CurrentTime = UnbiasedTime.Instance.Now().ToUniversalTime();
                        CurrentTime = CurrentTime.AddHours(duration);
                        PlayerPrefs.SetString("GiftEventCompleteUnbiased", CurrentTime.ToString());                        
                    }
                    else if (!doShowRewardScreen)
                    {
                        // With too little time and no reward waiting, everything just built is
                        // cleared.
                        CallOnGiftTimerComplete();
                    }
                }
            }
        }
    }

    /// <summary>
    /// A box whose level is at or above the last unlocked level is still pending, and a passed box
    /// not marked "0" is unclaimed and becomes rewardForLevel. When several boxes are passed, only
    /// the latest is kept: with "22,28,35" at level 30, wood is set to "0", silver (28) waits for
    /// its claim and gold stays pending.
    /// </summary>
    public void InitLevelGiftEvent()
    {
        if (!string.IsNullOrEmpty(GiftEventLevels))
        {
            string[] rewards = GiftEventRewards.Split(';');
            string[] levels = GiftEventLevels.Split(',');

            lstLevelGiftDetails = null;
            lstLevelGiftDetails = new List<LevelGiftEventRewards>();
            if (ExtentionMenthods.TryParseInt(levels[0], 0) >= UserProfile.LastUnlokedLevel)
            {
                lstLevelGiftDetails.Add(new LevelGiftEventRewards(ExtentionMenthods.TryParseInt(levels[0], 0), GiftboxType.Wood, GetLevelRewards(rewards[0].Split(','))));
            }
            else if (levels[0] != "0")
            {
                doShowRewardScreen = true;
                rewardForLevel = levels[0];
                lstLevelGiftDetails.Add(new LevelGiftEventRewards(ExtentionMenthods.TryParseInt(levels[0], 0), GiftboxType.Wood, GetLevelRewards(rewards[0].Split(','))));
            }

            if (ExtentionMenthods.TryParseInt(levels[1], 0) >= UserProfile.LastUnlokedLevel)
            {
                lstLevelGiftDetails.Add(new LevelGiftEventRewards(ExtentionMenthods.TryParseInt(levels[1], 0), GiftboxType.Silver, GetLevelRewards(rewards[1].Split(','))));
            }
            else if (levels[1] != "0")
            {
                // A second passed box replaces the first: wood is marked "0" and the list is
                // emptied, so only silver is offered.
                if (doShowRewardScreen)
                {
                    levels[0] = "0";
                    lstLevelGiftDetails = null;
                    lstLevelGiftDetails = new List<LevelGiftEventRewards>();
                }
                else
                    doShowRewardScreen = true;
                rewardForLevel = levels[1];
                lstLevelGiftDetails.Add(new LevelGiftEventRewards(ExtentionMenthods.TryParseInt(levels[1], 0), GiftboxType.Silver, GetLevelRewards(rewards[1].Split(','))));
            }

            if (ExtentionMenthods.TryParseInt(levels[2], 0) >= UserProfile.LastUnlokedLevel)
            {
                lstLevelGiftDetails.Add(new LevelGiftEventRewards(ExtentionMenthods.TryParseInt(levels[2], 0), GiftboxType.Gold, GetLevelRewards(rewards[2].Split(','))));
            }
            else if (levels[2] != "0")
            {
                // A passed gold box likewise empties the list, so it alone is offered.
                if (doShowRewardScreen)
                {
                    lstLevelGiftDetails = null;
                    lstLevelGiftDetails = new List<LevelGiftEventRewards>();
                }
                else
                    doShowRewardScreen = true;
                rewardForLevel = levels[2];
                lstLevelGiftDetails.Add(new LevelGiftEventRewards(ExtentionMenthods.TryParseInt(levels[2], 0), GiftboxType.Gold, GetLevelRewards(rewards[2].Split(','))));
            }

            // An empty list means every box is claimed or dropped; the event is then cleared
            // unless a reward still waits.
            if (lstLevelGiftDetails.Count > 0)
            {
                // Writes back any box marked "0" above.
                PlayerPrefs.SetString("GiftEventLevels", levels[0] + "," + levels[1] + "," + levels[2]);
                GiftEventLevels = levels[0] + "," + levels[1] + "," + levels[2];

                // The end time comes from UserProfile, using both the stored text and the unbiased
                // key written by AssignLevelGiftEvent.
                System.DateTime dateTime = UserProfile.instance.GetEventCompletionTime(GiftEventCompletionTime, "GiftEventCompleteUnbiased");

                System.DateTime CurrentTime = UserProfile.instance.GetCurrentTime();

                System.TimeSpan TS = dateTime - CurrentTime;

                // When local time is in use, a window over 72 hours is cut to 72 hours from now,
                // saved back under the unbiased key, and TS is then measured against UnbiasedTime.
                if (TS.TotalHours > 72 && IpAddressManager.instance.isLocalTimeUsed)
                {
                    CurrentTime = CurrentTime.AddHours(72);
                    PlayerPrefs.SetString("GiftEventCompleteUnbiased", CurrentTime.ToString());
                    dateTime = CurrentTime;
                    TS = dateTime - UnbiasedTime.Instance.Now().ToUniversalTime();
                }

                // Time left restarts the countdown; otherwise the close screen is flagged unless a
                // reward screen takes priority.
                if (TS.TotalSeconds > 0)
                {
                    LevelGiftEventTimerController.Instance.RemainingTime = TS.TotalSeconds;
                    LevelGiftEventTimerController.Instance.StartTimer();
                    doCheckGiftEvent = true;
                }
                else if (!doShowRewardScreen)
                {
                    doShowCloseScreen = true;
                }
            }
            else if (!doShowRewardScreen)
            {
                CallOnGiftTimerComplete();
            }
        }
    }

    /// <summary>
    /// An empty levelNo looks up rewardForLevel; levels are compared as strings, and null means no
    /// such box remains.
    /// </summary>
    public LevelGiftEventRewards GetCompletedLevelRewardDetails(string levelNo = "")
    {
        int index = -1;
        if (string.IsNullOrEmpty(levelNo))
            index = lstLevelGiftDetails.FindIndex(f => f.Level.ToString() == rewardForLevel);
        else
            index = lstLevelGiftDetails.FindIndex(f => f.Level.ToString() == levelNo);
        if (index > -1)
        {
            return lstLevelGiftDetails[index];
        }
        return null;
    }

    /// <summary>
    /// Each "Type_count" entry becomes a RewardDetails, e.g. "Rocket_1" gives Rocket with value 1;
    /// Enum.Parse throws on a name that is not a GameRewardType member.
    /// </summary>
    private List<RewardDetails> GetLevelRewards(string[] rewards)
    {
        List<RewardDetails> Rewards = new List<RewardDetails>();
        foreach (string i in rewards)
        {
            Rewards.Add(new RewardDetails((GameRewardType)Enum.Parse(typeof(GameRewardType), i.Split('_')[0]), ExtentionMenthods.TryParseInt(i.Split('_')[1], 1), 0));
        }

        return Rewards;
    }

    /// <summary>
    /// True when the level after lastGiftLevel is still within UserProfile.TotalLevels.
    /// </summary>
    private bool IsLastGiftLevelInEpisode(int lastGiftLevel)
    {
        if((lastGiftLevel + 1) > UserProfile.TotalLevels) 
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Called by the timer controller at zero; the completed event fires only if boxes are left
    /// unclaimed.
    /// </summary>
    public void OnTimerStopped()
    {
        doCheckGiftEvent = false;
        if (LevelGiftEventController.OnLevelGiftTimerStopped != null)
            LevelGiftEventController.OnLevelGiftTimerStopped();
        if (lstLevelGiftDetails.Count > 0)
        {
            if (LevelGiftEventController.OnLevelGiftEventCompleted != null)
                LevelGiftEventController.OnLevelGiftEventCompleted();
        }
    }

    /// <summary>
    /// Acts only while the timer runs, and marks a box as won when levelNo matches its level
    /// exactly.
    /// </summary>
    public void CheckIfGiftLevelCompleted(int levelNo)
    {
        if (doCheckGiftEvent)
        {
            int index = lstLevelGiftDetails.FindIndex(f => f.Level == levelNo);
            if (index > -1)
            {
                doShowRewardScreen = true;
                rewardForLevel = lstLevelGiftDetails[index].Level.ToString();
            }
        }
    }

    /// <summary>
    /// Pays out the box named by rewardForLevel, then removes it and either ends the event or
    /// stores that box as "0" in GiftEventLevels.
    /// </summary>
    public void ClaimLevelGift()
    {
        int index = lstLevelGiftDetails.FindIndex(f => f.Level == ExtentionMenthods.TryParseInt(rewardForLevel, 0));
        if (index > -1)
        {
            foreach (RewardDetails r in lstLevelGiftDetails[index].Rewards)
            {
                // Each power type adds its value to a fixed power slot index in UserProfile; a
                // type with no case changes no power count.
                switch (r.Id)
                {
                    case GameRewardType.PlusOne:
                        UserProfile.instance.SetPowerCount(1, (UserProfile.instance.GetPowerCount(1) + r.Value), false);
                        break;
                    case GameRewardType.hammer:
                        UserProfile.instance.SetPowerCount(2, (UserProfile.instance.GetPowerCount(2) + r.Value), false);
                        break;
                    case GameRewardType.FillTray:
                        UserProfile.instance.SetPowerCount(4, (UserProfile.instance.GetPowerCount(4) + r.Value), false);
                        break;
                    case GameRewardType.PlusPower:
                        UserProfile.instance.SetPowerCount(6, (UserProfile.instance.GetPowerCount(6) + r.Value), false);
                        break;
                    case GameRewardType.Rainbow:
                        UserProfile.instance.SetPowerCount(7, (UserProfile.instance.GetPowerCount(7) + r.Value), false);
                        break;
                    case GameRewardType.BombPlus:
                        UserProfile.instance.SetPowerCount(8, (UserProfile.instance.GetPowerCount(8) + r.Value), false);
                        break;
                    case GameRewardType.Rocket:
                        UserProfile.instance.SetPowerCount(9, (UserProfile.instance.GetPowerCount(9) + r.Value), false);
                        break;
                    case GameRewardType.BombStripe:
                        UserProfile.instance.SetPowerCount(10, (UserProfile.instance.GetPowerCount(10) + r.Value), false);
                        break;
                    case GameRewardType.InfiniteLife:
                        // Infinite life values are hours converted to seconds, so 2 becomes 7200.
                        UserProfile.instance.InFinteLife(r.Value * 3600);
                        break;
                }
                if (r.Id != GameRewardType.InfiniteLife)
                    UserProfile.instance.UpdateFreePowersInLevel(r.Value, true);
            }
            // Counts claimed boxes; CallOnGiftTimerComplete reports completion only when this is
            // above zero.
            int count = PlayerPrefs.GetInt("CompletedGifts", 0);
            count++;
            PlayerPrefs.SetInt("CompletedGifts", count);
            lstLevelGiftDetails.RemoveAt(index);
            // Claiming the last box ends the event at once.
            if (lstLevelGiftDetails.Count == 0)
            {
                CallOnGiftTimerComplete();
            }
            else
            {
                // Claiming 28 turns "22,28,35" into "22,0,35", so after a restart that box is not
                // offered again.
                string[] levels = GiftEventLevels.Split(',');
                string gift_Levels = string.Empty;
                for (int i = 0; i < levels.Length; i++)
                {
                    if (levels[i] == rewardForLevel)
                        levels[i] = "0";

                    if (gift_Levels == string.Empty)
                        gift_Levels = levels[i];
                    else
                        gift_Levels = gift_Levels + "," + levels[i];
                }
                GiftEventLevels = gift_Levels;

                PlayerPrefs.SetString("GiftEventLevels", GiftEventLevels);
            }

            // Still carries the claimed level after the reset above, since that reset does not
            // clear rewardForLevel.
            if (OnLevelGiftCollected != null)
                OnLevelGiftCollected(rewardForLevel);
        }
    }

    /// <summary>
    /// Ends the event by clearing the stored levels and rewards, all in-memory state and every
    /// screen flag, then reports to the server when the CompletedGifts counter is above zero.
    /// </summary>
    public void CallOnGiftTimerComplete()
    {
        // AssignLevelGiftEvent and InitLevelGiftEvent take an empty GiftEventLevels to mean no
        // event.
        PlayerPrefs.SetString("GiftEventLevels", string.Empty);
        PlayerPrefs.SetString("GiftEventRewards", string.Empty);
        lstLevelGiftDetails = null;
        lstLevelGiftDetails = new List<LevelGiftEventRewards>();

        GiftEventCompletionTime = string.Empty;
        GiftEventLevels = string.Empty;
        GiftEventRewards = string.Empty;

        doCheckGiftEvent = false;
        doShowCloseScreen = false;
        doShowRewardScreen = false;
        doShowStartScreen = false;

        if (PlayerPrefs.GetInt("CompletedGifts", 0) > 0)
        {
            DataBaseManager.instance.UpdateGiftEventCompleteUser(PlayerPrefs.GetString("GiftEventId", "0"), false);
        }
    }

    /// <summary>
    /// Returns the tier for a level that still has a box, or None.
    /// </summary>
    public GiftboxType GetNextGiftBoxType(int levelNo) { int index = lstLevelGiftDetails.FindIndex(f => f.Level == levelNo); return index > -1 ? lstLevelGiftDetails[index].GiftType : GiftboxType.None; }

    /// <summary>
    /// True only if an unclaimed box sits on levelNo.
    /// </summary>
    public bool CheckIfGiftLevel(int levelNo)
    {
        int index = lstLevelGiftDetails.FindIndex(f => f.Level == levelNo);
        if (index > -1)
        {
            return true;
        }
        return false;
    }
}

/// <summary>
/// One gift box: the level it sits on, its tier and the rewards it pays; marked serializable so the
/// controller's list shows in the Inspector.
/// </summary>
[System.Serializable]
public class LevelGiftEventRewards
{
    public int Level;
    public LevelGiftEventController.GiftboxType GiftType;
    public List<RewardDetails> Rewards = new List<RewardDetails>();

    public LevelGiftEventRewards(int _level, LevelGiftEventController.GiftboxType _type, List<RewardDetails> _rewards)
    {
        this.Level = _level;
        this.GiftType = _type;
        this.Rewards = _rewards;
    }
}
