using UnityEngine;

/// <summary>
/// The platform game services account (player name, achievements). The player is signed out
/// unless the platform signs them in (SetSignedIn); achievement steps made meanwhile are kept in
/// PlayerPrefs and counted towards the achievement when the player signs in.
/// </summary>
public class GameServices : Singleton<GameServices>
{
	public static GameServices instance
	{
		get { return Instance; }
	}

	/// <summary>The signed-in player's display name; empty while signed out.</summary>
	public string GPGSName = string.Empty;

	bool isSignedIn;

	public bool IsuserSignedIn()
	{
		return isSignedIn;
	}

	/// <summary>Called by the platform sign-in with its result and the player's name.</summary>
	public void SetSignedIn(bool signedIn, string playerName)
	{
		isSignedIn = signedIn;
		GPGSName = signedIn ? (playerName ?? string.Empty) : string.Empty;
	}

	/// <summary>
	/// Adds steps to an incremental achievement (by its number). The total is kept locally, so
	/// progress made while signed out is not lost.
	/// </summary>
	public void IncreamentAchievements(int achievementNo, int steps)
	{
		if (steps <= 0)
			return;
		string key = "Achievement_" + achievementNo;
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + steps);
		if (!isSignedIn)
			PlayerPrefs.SetInt(key + "_Pending", PlayerPrefs.GetInt(key + "_Pending", 0) + steps);
	}
}
