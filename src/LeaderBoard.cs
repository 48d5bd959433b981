using System.Collections.Generic;

/// <summary>
/// One rival on the level leaderboard: the best score per level (level number to score), as kept
/// in the leaderboard range XMLs.
/// </summary>
public class LeaderBoard
{
	public string uId;
	public string userName;
	public Dictionary<int, int> levelDetails;
	public int avatarId;

	public LeaderBoard(string _uId, string _userName, Dictionary<int, int> _levelDetails, int _avatarId)
	{
		uId = _uId;
		userName = _userName;
		levelDetails = _levelDetails ?? new Dictionary<int, int>();
		avatarId = _avatarId;
	}
}

/// <summary>
/// A player found near the user's furthest level, a candidate rival for the level leaderboard.
/// </summary>
public class ReferenceUserClassForLeaderBoard
{
	public string UniqueId = string.Empty;
	public string userName = string.Empty;
	public int avatarId;
	public int lastUnlockedLevel;
}
