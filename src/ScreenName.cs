/// <summary>
/// Screen names reported to analytics (the enum name is the reported text).
/// </summary>
public enum ScreenName
{
	main_screen,
	rescue,
	level_5_rescue,
	level_10_rescue,
	spin_screen,
	blast_tournament_start,
	ghost_tournament_start,
	ghost_tournament_leaderboard,
	ghost_tournament_closed,
	ghost_tournament_rewards,
	gift_tournament_rewards,
	gift_tournament_tap_theme
}
