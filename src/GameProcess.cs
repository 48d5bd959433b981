using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// The level's process around the board: the boosters chosen before the level, the board and its
/// camera, the rescues used, and the level's result. The result is decided once: when the sugar
/// rush after a won level has finished, the level complete screen opens; when the moves have run
/// out and the board has settled, the rescue offer opens. A rescue clears levelResultCalled so the
/// level can end again.
/// </summary>
public class GameProcess : MonoBehaviour
{
	public static GameProcess instance;

	/// <summary>Boosters picked on the boost screen for this level.</summary>
	public List<PowerDetails> powerDetails = new List<PowerDetails>();
	/// <summary>Powers won in the trophy tournament, placed on the board during the level.</summary>
	public List<PowerDetails> TrophyPowerDetails = new List<PowerDetails>();
	/// <summary>The candy colours this level uses; new candies pick from it.</summary>
	public List<int> ColorComb = new List<int>();

	public GameObject gameBoard;
	public Transform _CandyRoot;
	public Camera boardCam;

	/// <summary>Set by GamePlay when the level's intro has played.</summary>
	public bool introDone;
	public bool levelResultCalled;
	public bool isRescueUsed;
	public int isRescueUsedCount;

	/// <summary>Score of the won level, and whether it beat the best score kept for the level.</summary>
	public int TotalLevelScore;
	public bool isHighScore;

	/// <summary>Pause between the end of the board's last move and the result screen.</summary>
	public float resultDelay = 1f;

	void Awake()
	{
		instance = this;
		// The board lives under the game play root, beside this component: Board/_BlockRoot holds
		// the cells and Board/_CandyRoot the candies.
		gameBoard = transform.Find("Board").gameObject;
		_CandyRoot = gameBoard.transform.Find("_CandyRoot");
		boardCam = Camera.main;
		if (boardCam == null)
			boardCam = gameBoard.transform.Find("BoardCamera").GetComponent<Camera>();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void Update()
	{
		if (levelResultCalled || GamePlay.instance == null || GamePlayUI.instance == null)
			return;

		if (GamePlay.instance.sugerCrushComplete)
		{
			levelResultCalled = true;
			StartCoroutine(OnLevelComplete());
		}
		else if (GamePlay.instance.gameOver && !GamePlay.instance.gameComplete && InputController.canInput)
		{
			// The board gives input back only once its last move has settled, so the offer does
			// not open over falling candies.
			levelResultCalled = true;
			StartCoroutine(OnLevelFailed());
		}
	}

	IEnumerator OnLevelComplete()
	{
		TotalLevelScore = GamePlay.instance.levelScore;
		LevelData best = FindLevelData();
		isHighScore = best == null || TotalLevelScore > best.LevelScore;
		// A won level's points count in the running Blast tournament.
		GameOnController.instance.EnterMatchAndSubmitScore(TotalLevelScore);
		// The level's stars (its points in the Blast league) count towards the league entry, then
		// in the running star (Blast league) tournament.
		LeagueManager.Instance.UpdateTournamentEntryScore(LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast ? TotalLevelScore : GamePlay.instance.starsInLevel);
		StarTournamentController.Instance.IncreamentTournamentScore(GamePlay.instance.starsInLevel);
		TournamentController.instance.IncreamentTournamentScore(TotalLevelScore);
		// And in the running season (candy) tournament.
		CandyTournamentController.Instance.IncreamentTournamentScore(TotalLevelScore);
		// A won gift level opens its box when the map shows.
		LevelGiftEventController.Instance.CheckIfGiftLevelCompleted(UserProfile.CurrentLevel);
		// A won newest level counts in the running trophy tournament.
		RecordTrophy();

		MatchIndicator.instance.StopHint();
		GamePlayUI.instance.HidePowerPanel();
		GamePlayUI.instance.HideSettingPanel();
		yield return new WaitForSeconds(resultDelay);

		GamePlayUI.instance.isGamePaused = true;
		RecordWin();
		// A main level's leaderboard shows first, when the remote config enables it; it opens the
		// level complete screen as it closes.
		bool leaderboard = LeaderBoardManager_LC.Instance.isLeaderboardEneabled && UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty;
		StackManager.instance.SpawnUIScreen(leaderboard ? "LeaderBoardScreen" : "LevelComplete", false, 0.7f);
	}

	/// <summary>
	/// Saves the won level (best score and stars kept, moves left, finish time) for the
	/// level-complete screen, which reads it as levData, and unlocks the next level when this was
	/// the furthest one; the map then moves its frame on to it.
	/// </summary>
	void RecordWin()
	{
		string theme = UserProfile.instance.GetCurrentRunningSpecialTheme();
		LevelData data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, theme);
		if (data == null)
		{
			data = new LevelData();
			data.Unique_Id = UserProfile.uniqueId;
			data.LevelNo = UserProfile.CurrentLevel;
			data.EpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, theme);
		}
		data.LevelScore = Mathf.Max(data.LevelScore, TotalLevelScore);
		data.LevelStar = Mathf.Max(data.LevelStar, GamePlay.instance.starsInLevel);
		data.status = 1;
		data.RemainingMoves = GamePlayUI.instance.moveCount;
		data.CompTime = System.DateTime.UtcNow.ToString("o");
		UserProfile.instance.SaveLevelData(data, theme);
		LevelTournament_LevelComplete.levData = data;
		if (EpisodeScreenManager.instance != null)
			EpisodeScreenManager.instance.isFromLevelComplete = true;

		// The last level of an episode won for the first time: the map opens the episode's box.
		int episode = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, theme);
		if (string.IsNullOrEmpty(theme) && UserProfile.CurrentLevel == UserProfile.LastUnlokedLevel && PlayerPrefs.GetInt("EpisdoeCompleteReward_" + episode, 0) == 0
			&& UserProfile.instance.AllEpisodeLastLevelDetails.Exists(details => details._lastLevelNumber == UserProfile.CurrentLevel) && EpisodeScreenManager.instance != null)
			EpisodeScreenManager.instance.EpisodeData._unlockEpisode = true;
		// So does the seasonal theme's last level on its episode (the box gives the theme's rewards).
		if (theme == UserProfile.CurrentTheme && UserProfile.CurrentLevel == UserProfile.TotalThemeLevles && PlayerPrefs.GetInt("ThemeEpisodeComplete_" + UserProfile.CurrentTheme + "_rewrads", 0) == 0
			&& EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
			EpisodeScreenManager.instance.EpisodeData._unlockEpisode = true;
		// The theme's gift level won on its episode: its rewards wait for the map, once.
		if (theme == UserProfile.CurrentTheme && UserProfile.CurrentLevel == UserProfile.instance.themeRewardLevel && PlayerPrefs.GetInt("ThemeRewardsClaimed", 0) == 0
			&& EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
			EpisodeScreenManager.AddDetailsInPopupList(new PopupQueue("LevelGiftEventWinnerTheme", true, PopupPriority.RuntimeCondition));
		// The theme's furthest level won opens its next one.
		if (theme != string.Empty && theme == UserProfile.CurrentTheme && UserProfile.CurrentLevel == UserProfile.Theme_LastUnlokedLevel && UserProfile.CurrentLevel < UserProfile.TotalThemeLevles)
			UserProfile.SetThemeLastUnlokedLevel(UserProfile.CurrentLevel + 1);
		if (string.IsNullOrEmpty(theme) && UserProfile.CurrentLevel == UserProfile.LastUnlokedLevel && UserProfile.CurrentLevel < UserProfile.TotalLevels)
		{
			UserProfile.SetLastUnlokedLevel(UserProfile.CurrentLevel + 1);
			if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData != null)
				EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
		}
	}

	/// <summary>
	/// The trophy tournament counts the newest levels won in a row (PlayerPrefs "TrophyStatus" as
	/// "count_level"). The level is no longer pending: one still pending at the next start was lost.
	/// </summary>
	void RecordTrophy()
	{
		TrophyTournamentManager trophy = TrophyTournamentManager.Instance;
		PlayerPrefs.DeleteKey("TrophyLevelStatus");
		int count = trophy.GetTrophyStatus();
		if (!trophy.isTrophyStart || TournamentManager.Instance.IsTournamentLevelRunning || UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty
			|| UserProfile.CurrentLevel < UserProfile.LastUnlokedLevel || UserProfile.CurrentLevel <= trophy.GetLastTrophyLevel())
			return;
		PlayerPrefs.SetString("TrophyStatus", (count + 1) + "_" + UserProfile.CurrentLevel);
	}

	IEnumerator OnLevelFailed()
	{
		MatchIndicator.instance.StopHint();
		if (GamePlayUI.instance.GirlCharacter.gameObject.activeInHierarchy)
			GamePlayUI.instance.GirlCharacter.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Afraid", false);
		yield return new WaitForSeconds(resultDelay);

		// A rescue may have been bought while waiting (a spin reward or a popup), which clears
		// the game over.
		if (GamePlay.instance != null && GamePlay.instance.gameOver)
			GamePlayUI.instance.OpenRescueScreen();
		else
			levelResultCalled = false;
	}

	/// <summary>
	/// The saved record of the current level: from the theme's list in a special episode, else from
	/// the main list. Null before the level was ever finished.
	/// </summary>
	LevelData FindLevelData()
	{
		List<LevelData> details = UserProfile.LevelDetails;
		if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
			details = UserProfile.ThemelevelDetails;
		if (details == null)
			return null;
		return details.Find(o => o.LevelNo == UserProfile.CurrentLevel);
	}
}
