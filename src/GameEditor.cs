/// <summary>
/// Switches for the level editor and the designers' test builds. A player build reads its levels
/// the normal way: from the game's own and downloaded files (localPath), with the creator off.
/// </summary>
public static class GameEditor
{
	/// <summary>True only in the editor with the level creator attached: levels come from the
	/// creator's files and the player's saved data is left alone.</summary>
	public static bool withCreator = false;

	/// <summary>With the creator on, the play button goes straight to the level named in
	/// UserProfile.LevelName instead of the episode map.</summary>
	public static bool enableSortFlow = false;

	/// <summary>Levels are read from the local creator/runtime folders rather than the designers'
	/// shared test folder.</summary>
	public static bool localPath = true;
}
