/// <summary>
/// When an episode loads its alternate (easier) level files, as read from the episode XML's
/// AlternateLevels element.
/// </summary>
public class AlternateLevelData
{
	public string name;
	public int EpisodeNo;
	/// <summary>Levels that have an alternate file, comma separated.</summary>
	public string LevelNos;
	public DailyPlaying alternate_NonDailyPlaying = new DailyPlaying();
	public EasyLevels alternateEasyLevels = new EasyLevels();

	/// <summary>After how many days, and then every how many days, the alternate level loads.</summary>
	public class DailyPlaying
	{
		public int loadLevelAfterDay;
		public int loadLevelInterval;
	}

	public class EasyLevels
	{
		public string AlternateLoadStaticCount;
		public int AlternateLoadInterval;
		public string AlternateLoadStaticCount_Paying;
		public int AlternateLoadInterval_Paying;
		public DailyPlaying superAlternate_DailyPlaying = new DailyPlaying();
	}
}
