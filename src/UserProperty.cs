/// <summary>
/// The analytics user properties the game sets on the player.
/// </summary>
public enum UserProperty
{
	current_level,
	AdWatcher,
	EventPlayers,
	RescueUser
}
