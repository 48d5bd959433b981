using UnityEngine;

/// <summary>
/// Game-wide settings read by the screens, the tournaments and the back-end sync.
/// </summary>
public static class Constants
{
	/// <summary>When true, progress, coins and events are synced with the DynamoDB tables.</summary>
	public static bool AWSSync = true;

	/// <summary>Where the levels are read from: "Res" reads the levels bundled in Resources.</summary>
	public static string currentUser = "Res";

	/// <summary>Short name of this game, used to leave its own banner out of the cross promotion.</summary>
	public static string ShortGameName = "ICP";

	/// <summary>The level that opens with the intro (story) flow, compared as text.</summary>
	public static string introLevelNo = "1";

	/// <summary>The level being played, as text.</summary>
	public static string LevelNo {
		get { return UserProfile.CurrentLevel.ToString(); }
	}

	public static bool showHelp = true;
	public static bool isFacebookAvaiable = true;
	public static bool isFacebookInviteAvaiable = true;

	// Tournaments open only once the last unlocked level is above these.
	public static int LevelTournamentMinlevel = 20;
	public static int TrophyTournamentMinlevel = 25;
	public static int GiftTournamentMinlevel = 15;

	public static bool LevelTournamentWithRepeatMode = true;
	/// <summary>Least time (seconds) left on a level tournament for a new one to start.</summary>
	public static int LT_MinSeconds = 1800;
	/// <summary>Seconds after a finished level tournament before the repeat mode starts.</summary>
	public static int LT_RepeatModeStartSeconds = 3600;
	/// <summary>Seconds before the end time at which the repeat mode stops being offered.</summary>
	public static int LT_EndSecondsbeforEndTime = 600;
}
