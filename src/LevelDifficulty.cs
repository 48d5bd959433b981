/// <summary>
/// Difficulty group of a level, from the level difficulty data.
/// </summary>
public enum LevelDifficulty
{
	Easy,
	EasyMedium,
	Medium,
	MediumPlus,
	Hard
}
