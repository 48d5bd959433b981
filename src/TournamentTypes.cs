/// <summary>
/// The special tournaments a player can be in. Level_5 and Level_10 keep the values 1 and 2:
/// LevelTournamentManager casts a tournament's level count to them ((TournamentTypes)(5 ? 1 : 2)),
/// and the names are stored as text in PlayerPrefs ("Level_5:5:1_1:...") and parsed back.
/// </summary>
public enum TournamentTypes
{
	None = 0,
	Level_5 = 1,
	Level_10 = 2,
	TrophyTournament = 3,
	BlastTournament = 4,
	LevelGiftTournament = 5
}
