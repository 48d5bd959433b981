using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The daily bonus (offered once a calendar day, from the main menu) and the mega bonus (a bonus
/// with an id that runs until an end time). The mega bonus is read from PlayerPrefs
/// ("MegaBonusId", "MegaBonusEndTime" in Unix seconds), where the server sync leaves it; it ends by
/// itself when its time is up. The first launch time is kept for the daily rewards' day count.
/// </summary>
public class MegaBonusManager : MonoBehaviour
{
	public static MegaBonusManager instance;

	/// <summary>Raised with (active, id) when the mega bonus starts.</summary>
	public static event Action<bool, int> MegabonusActivated;
	/// <summary>Raised with true when the daily bonus becomes due.</summary>
	public static event Action<bool> DailybonusActivated;
	/// <summary>Raised with true when the running mega bonus has ended, false when its time changed.</summary>
	public static event Action<bool> MegabonusStatus;

	public bool ShowMegaBonus;
	public int CurrentMegaBonus;

	const string LastDailyBonusKey = "LastDailyBonusDay";
	const string MegaBonusIdKey = "MegaBonusId";
	const string MegaBonusEndKey = "MegaBonusEndTime";

	bool showDailyBonus;
	string today;

	/// <summary>True while today's daily bonus has not been shown; setting false marks it shown today.</summary>
	public bool ShowDailyBonus
	{
		get { return showDailyBonus; }
		set
		{
			showDailyBonus = value;
			if (!value)
			{
				PlayerPrefs.SetString(LastDailyBonusKey, Today());
				PlayerPrefs.Save();
			}
		}
	}

	void Awake()
	{
		instance = this;
		if (!PlayerPrefs.HasKey("FirstLaunchTimeStamp"))
		{
			PlayerPrefs.SetString("FirstLaunchTimeStamp", GetCurrentTimeStamp().ToString(CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
		}
		today = Today();
		showDailyBonus = PlayerPrefs.GetString(LastDailyBonusKey, string.Empty) != today;
		ReadMegaBonus();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	static string Today()
	{
		return DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
	}

	/// <summary>Now, in whole seconds since 1970 (UTC).</summary>
	public long GetCurrentTimeStamp()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	void ReadMegaBonus()
	{
		int id = PlayerPrefs.GetInt(MegaBonusIdKey, 0);
		bool wasShown = ShowMegaBonus;
		CurrentMegaBonus = id;
		ShowMegaBonus = id != 0 && TimeDiffernce() > 0;
		if (ShowMegaBonus && !wasShown && MegabonusActivated != null)
			MegabonusActivated(true, CurrentMegaBonus);
	}

	/// <summary>Seconds until the mega bonus ends, 0 when none runs.</summary>
	public float TimeDiffernce()
	{
		long end;
		if (!long.TryParse(PlayerPrefs.GetString(MegaBonusEndKey, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out end))
			return 0f;
		long left = end - GetCurrentTimeStamp();
		return left > 0 ? left : 0f;
	}

	float nextCheck;

	void Update()
	{
		if (Time.unscaledTime < nextCheck)
			return;
		nextCheck = Time.unscaledTime + 1f;

		if (ShowMegaBonus && TimeDiffernce() <= 0)
		{
			ShowMegaBonus = false;
			CurrentMegaBonus = 0;
			PlayerPrefs.DeleteKey(MegaBonusIdKey);
			if (MegabonusStatus != null)
				MegabonusStatus(true);
		}
		else if (!ShowMegaBonus)
		{
			ReadMegaBonus();
		}

		// A new day while the game runs makes the daily bonus due again.
		string now = Today();
		if (now != today)
		{
			today = now;
			if (PlayerPrefs.GetString(LastDailyBonusKey, string.Empty) != today)
			{
				showDailyBonus = true;
				if (DailybonusActivated != null)
					DailybonusActivated(true);
			}
		}
	}
}
