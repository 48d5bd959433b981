/// <summary>
/// The tournament a league leaderboard belongs to; stored as int in PlayerPrefs
/// "League_TournamentType" (0 none, 1 blast, 2 star).
/// </summary>
public enum LeaderBoardTournaments
{
	None = 0,
	Blast = 1,
	Star = 2
}
