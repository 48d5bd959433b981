/// <summary>
/// The result of the level just won (its number, score and stars), as the level-complete screen
/// holds it; the leaderboard screen that opens after it reads it here.
/// </summary>
public static class LevelComplete
{
	public static LevelData levData
	{
		get { return LevelTournament_LevelComplete.levData; }
		set { LevelTournament_LevelComplete.levData = value; }
	}
}
