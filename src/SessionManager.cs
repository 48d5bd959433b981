using System;
using UnityEngine;

/// <summary>
/// Counts the player's sessions: one at each start of the game and one each time it comes back
/// after more than SessionTimeoutMinutes in the background.
/// </summary>
public class SessionManager : MonoBehaviour
{
	static SessionManager _instance;
	public static SessionManager instance {
		get {
			if (_instance == null)
				_instance = new GameObject("SessionManager").AddComponent<SessionManager>();
			return _instance;
		}
	}

	public const float SessionTimeoutMinutes = 30f;
	DateTime pausedAt;
	bool isPaused;

	/// <summary>Sessions since the game was first started.</summary>
	public int SessionCount {
		get { return PlayerPrefs.GetInt("SessionCount", 0); }
	}

	void Awake()
	{
		if (_instance == null)
			_instance = this;
		if (_instance == this)
			StartNewSession();
	}

	void OnApplicationPause(bool pause)
	{
		if (pause) {
			isPaused = true;
			pausedAt = DateTime.UtcNow;
		}
		else if (isPaused) {
			isPaused = false;
			if ((DateTime.UtcNow - pausedAt).TotalMinutes > SessionTimeoutMinutes)
				StartNewSession();
		}
	}

	/// <summary>Sessions since this version of the game was installed.</summary>
	public int GetNewSessionsCount()
	{
		return PlayerPrefs.GetInt("NewSessionCount_" + UserProfile.GameVersion, 0);
	}

	void StartNewSession()
	{
		PlayerPrefs.SetInt("SessionCount", SessionCount + 1);
		PlayerPrefs.SetInt("NewSessionCount_" + UserProfile.GameVersion, GetNewSessionsCount() + 1);
		PlayerPrefs.Save();
	}
}
