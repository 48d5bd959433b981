using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's lives: at most maxLives, one spent to start a level (none while unlimited lives
/// run), one given back for a won level, and one refilled every refillSeconds until full. The
/// count and the time of the next refill are kept in PlayerPrefs, so lives also come back while
/// the game is closed.
/// </summary>
public class LifeController : MonoBehaviour
{
	public static LifeController instance;

	/// <summary>Raised with the new count whenever the lives change.</summary>
	public static event Action<int> OnLivesChanged;

	public int maxLives = 5;
	public float refillSeconds = 1800f;

	public int livesCount;

	// Seconds until the next life; only counts while below maxLives.
	float secondsToNextLife;

	const string LivesKey = "LivesCount";
	const string NextLifeKey = "NextLifeTime";

	void Awake()
	{
		instance = this;
		livesCount = Mathf.Clamp(PlayerPrefs.GetInt(LivesKey, maxLives), 0, maxLives * 10);
		secondsToNextLife = refillSeconds;
		CatchUpWhileClosed();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>Gives the lives refilled since the saved next-life time (the game was closed).</summary>
	void CatchUpWhileClosed()
	{
		if (livesCount >= maxLives)
			return;
		DateTime next;
		if (!DateTime.TryParse(PlayerPrefs.GetString(NextLifeKey, string.Empty), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out next))
		{
			Save();
			return;
		}
		double late = (DateTime.UtcNow - next.ToUniversalTime()).TotalSeconds;
		if (late < 0)
		{
			secondsToNextLife = (float)Math.Min(-late, refillSeconds);
		}
		else
		{
			int refilled = 1 + (int)(late / refillSeconds);
			livesCount = Math.Min(maxLives, livesCount + refilled);
			secondsToNextLife = refillSeconds - (float)(late % refillSeconds);
		}
		Save();
	}

	void Update()
	{
		if (livesCount >= maxLives)
			return;
		secondsToNextLife -= Time.deltaTime;
		if (secondsToNextLife <= 0f)
		{
			secondsToNextLife += refillSeconds;
			AddLives(1, false);
		}
	}

	void Save()
	{
		PlayerPrefs.SetInt(LivesKey, livesCount);
		PlayerPrefs.SetString(NextLifeKey, DateTime.UtcNow.AddSeconds(secondsToNextLife).ToString("o", CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}

	void AddLives(int count, bool aboveMax)
	{
		int limit = aboveMax ? int.MaxValue : maxLives;
		if (livesCount < limit)
			livesCount = Math.Min(limit, livesCount + count);
		if (livesCount >= maxLives)
			secondsToNextLife = refillSeconds;
		Save();
		if (OnLivesChanged != null)
			OnLivesChanged(livesCount);
	}

	/// <summary>Spends lives to start a level; free while unlimited lives run.</summary>
	public void ReduceLife(int count)
	{
		if (CheckForInfiniteEnergyTimer() > 0)
			return;
		if (livesCount >= maxLives)
			secondsToNextLife = refillSeconds;
		livesCount = Math.Max(0, livesCount - count);
		Save();
		if (OnLivesChanged != null)
			OnLivesChanged(livesCount);
	}

	/// <summary>Gives lives back (a won level, a friend's gift); aboveMax lets the count pass the maximum.</summary>
	public void OnLifeRefilled(int count, bool aboveMax)
	{
		if (CheckForInfiniteEnergyTimer() > 0 && !aboveMax)
			return;
		AddLives(count, aboveMax);
	}

	/// <summary>Seconds of unlimited lives left, 0 when none.</summary>
	public float CheckForInfiniteEnergyTimer()
	{
		if (UserProfile.instance == null)
			return 0f;
		return UserProfile.instance.GetInfiniteLifeSecondsLeft();
	}

	/// <summary>Seconds until the next life, 0 when the lives are full.</summary>
	public float SecondsToNextLife()
	{
		return livesCount >= maxLives ? 0f : Mathf.Max(0f, secondsToNextLife);
	}
}
