/// <summary>
/// League ladder, lowest first. Values are 1-based (TournamentScreen maps type 1 to LeagueImages[0]);
/// a promotion adds 1 and a demotion takes 1, and Enum.IsDefined tells the ends of the ladder.
/// </summary>
public enum LeagueType
{
	Bronze = 1,
	Silver = 2,
	Gold = 3,
	Emerald = 4,
	Ruby = 5
}
