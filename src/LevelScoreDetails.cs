/// <summary>
/// One player's score on one level, as a row of the level leaderboard.
/// </summary>
public class LevelScoreDetails
{
	public string userName;
	public int avatarId;
	public int score;
	public int rank;
	/// <summary>Rank shown while the board animates the player's move.</summary>
	public int rankToDisplay_anim;
	public string uID;

	public LevelScoreDetails()
	{
		userName = string.Empty;
		uID = string.Empty;
	}

	public LevelScoreDetails(string _userName, int _avatarId, int _score, int _rank, string _uID)
	{
		userName = _userName;
		avatarId = _avatarId;
		score = _score;
		rank = _rank;
		rankToDisplay_anim = _rank;
		uID = _uID;
	}
}
