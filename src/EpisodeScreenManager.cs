using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the episode map does each time it shows (the StateManager coroutine): place the level
/// frame (moving it to a newly unlocked level), open the episode-unlock popup, reopen the
/// pre-level screen after a failed or replayed level, else show the queued popups one by one by
/// priority. It lives on the map screen with EpisodeScreen; EpisodeData says what the map is to
/// do next and which episode it shows.
/// </summary>
public class EpisodeScreenManager : MonoBehaviour
{
	public static EpisodeScreenManager instance;

	/// <summary>True while the first-launch intro runs; the map waits for it.</summary>
	public static bool IntroAnimationRunning = false;
	/// <summary>Raised with true when the special (theme) episode shows, false for the normal ones.</summary>
	public static event Action<bool> OnThemeChanged;

	// Popups waiting for the map, shown one at a time by priority.
	static readonly List<PopupQueue> popupQueue = new List<PopupQueue>();

	public EpisodeLevelData EpisodeData = new EpisodeLevelData(0);

	public Transform _container_episodeLevel;
	public Transform episodeZoom;
	public Transform p_currentLevel;
	public Transform p_currentLevelTheme;
	public Transform p_levelUnlock;
	public Transform btn_5LevelTournament;
	public Transform btn_10LevelTournament;
	public Transform btn_TrophyTournament;
	public GameObject btnCandyTournament;
	public Transform btn_LevelGiftTheme;
	public Transform btn_nextEpisode;
	public Transform btn_previousEpisode;

	/// <summary>Set when the map is reached from a won level (daily rewards wait for the map then).</summary>
	public bool isFromLevelComplete = false;
	/// <summary>The level whose event progress was reset by a failed tournament level.</summary>
	public int ResetEventProgress = 0;

	GameObject shownPopup;

	void Awake()
	{
		instance = this;
		if (_container_episodeLevel == null)
			_container_episodeLevel = transform.Find("EpisodeZoom/Container");
		if (episodeZoom == null)
			episodeZoom = transform.Find("EpisodeZoom");
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void OnEnable()
	{
		StarTournamentController.OnTournamentDataFetched += OnLeagueChanged;
		StarTournamentController.OnTournamentScreenStatus += OnStarLeagueScreen;
		LevelTournamentManager.OnTournamentStartEvent += OnLevelTournament;
		LeagueManager.Instance.OnTournamentEntryStart += OnLeagueEntry;
		LeagueManager.Instance.OnTournamentEntryRewardScreen += OnLeagueEntry;
		LeagueManager.Instance.OnTournamentEntryCloseScreen += OnLeagueEntry;
		OfferController.OnOfferCountDownStarted += SetStatusForOfferButton;
		OfferController.OnOfferCountDownCompleted += SetStatusForOfferButton;
		RestartStateManager();
	}

	void OnDisable()
	{
		StarTournamentController.OnTournamentDataFetched -= OnLeagueChanged;
		StarTournamentController.OnTournamentScreenStatus -= OnStarLeagueScreen;
		LevelTournamentManager.OnTournamentStartEvent -= OnLevelTournament;
		LeagueManager.Instance.OnTournamentEntryStart -= OnLeagueEntry;
		LeagueManager.Instance.OnTournamentEntryRewardScreen -= OnLeagueEntry;
		LeagueManager.Instance.OnTournamentEntryCloseScreen -= OnLeagueEntry;
		OfferController.OnOfferCountDownStarted -= SetStatusForOfferButton;
		OfferController.OnOfferCountDownCompleted -= SetStatusForOfferButton;
	}

	/// <summary>A league's entry opened, was reached or closed: its popup shows when the map is on top.</summary>
	void OnLeagueEntry(bool show)
	{
		CheckForTournamentPopup();
	}

	/// <summary>A level tournament started (or closed): its map button shows (or hides), and a new
	/// one's start popup waits for the map (the popup marks itself shown, "LevelTournamentPopup").</summary>
	void OnLevelTournament(TournamentTypes type, bool started)
	{
		Transform button = type == TournamentTypes.Level_5 ? btn_5LevelTournament : btn_10LevelTournament;
		if (button != null)
			button.gameObject.SetActive(started);
		if (started && !PlayerPrefs.HasKey("LevelTournamentPopup"))
		{
			AddDetailsInPopupList(new PopupQueue("LevelTournament_" + (type == TournamentTypes.Level_5 ? 5 : 10) + "_Start", true, PopupPriority.RuntimeCondition));
			CheckForTournamentPopup();
		}
	}

	void OnLeagueChanged(bool running)
	{
		SetLeagueButtons();
	}

	void OnStarLeagueScreen(StarTournamentController.TournamentScreen screen)
	{
		SetLeagueButtons();
	}

	/// <summary>Queues a popup for the map; it shows when the map is on top and nothing else is pending.</summary>
	public static void AddDetailsInPopupList(PopupQueue popup)
	{
		if (popup == null || popupQueue.Any(item => item.name == popup.name))
			return;
		popupQueue.Add(popup);
	}

	/// <summary>Drops the popups waiting for the map (a new scene starts without any).</summary>
	public static void ClearPopupQueue()
	{
		popupQueue.Clear();
	}

	public void RestartStateManager()
	{
		if (!gameObject.activeInHierarchy)
			return;
		StopCoroutine("StateManager");
		StartCoroutine("StateManager");
	}

	bool MapOnTop()
	{
		GameObject top = StackManager.instance != null ? StackManager.instance.PeekScreen() : null;
		return top != null && top == gameObject;
	}

	IEnumerator StateManager()
	{
		yield return null;
		while (IntroAnimationRunning)
			yield return null;

		if (EpisodeData._currentEpisodeNumber <= 0)
			EpisodeData._currentEpisodeNumber = Math.Max(1, UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, string.Empty));
		if (OnThemeChanged != null)
			OnThemeChanged(EpisodeData._isSpecialEpisode);
		// The theme's gift button shows on the theme's episode.
		if (btn_LevelGiftTheme != null)
			btn_LevelGiftTheme.gameObject.SetActive(EpisodeData._isSpecialEpisode);
		// Friends fetched while the map was hidden (a login from the menu) show on it.
		GetComponent<FacebookEpisodeFriendsData>().ShowFriendsData();
		// The running league tournament (a row of the tournaments table) is looked up each time the map shows.
		if (DataBaseManager.instance != null)
		{
			DataBaseManager.instance.GetLeaderBoardTournamentDetails();
			// So are the level gift event and the level tournament.
			DataBaseManager.instance.GetLevelGiftEventDetails();
			DataBaseManager.instance.RestoreLevelTournament();
			DataBaseManager.instance.GetLevelTournamentDetails();
			// And the trophy and candy tournaments.
			DataBaseManager.instance.GetTrophyTournamentDetails();
			DataBaseManager.instance.GetCandyTournamentDetails();
			// And the level packs past the shipped levels.
			DataBaseManager.instance.GetEpisodeUpdateDetails();
		}
		EnableNavigationbutton();
		SetStatusForSaleButton();
		SetStatusForOfferButton();
		SetLeagueButtons();

		SetLevelButtons();
		// The level frame: moved to the newly unlocked level, else placed on the newest one.
		EpisodeScreenFrameMove frame = FindFrame();
		if (frame != null)
		{
			if (EpisodeData._unlockLevel)
			{
				frame.StartCoroutine("MoveToPath", LevelInEpisode(UserProfile.LastUnlokedLevel));
				yield return new WaitForSeconds(2.5f);
				EpisodeData._unlockLevel = false;
			}
			else
			{
				frame.StartCoroutine("SetPositionForFrame", UserProfile.LastUnlokedLevel);
			}
		}
		EpisodeData._unlockLevel = false;

		if (EpisodeData._unlockEpisode)
		{
			// The won episode's box: its claim gives the episode's rewards and opens the next
			// episode's unlock popup, which shows the new episode.
			int episode = EpisodeData._currentEpisodeNumber;
			EpisodeData._currentEpisodeNumber = Math.Max(episode, UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, string.Empty));
			while (!MapOnTop())
				yield return null;
			GameObject box = StackManager.instance.SpawnUIScreen("EpisodeCompleteReward", false, 0.5f);
			box.GetComponent<coinCollectAnimation>().RewardToShow = episode;
			while (box != null && StackManager.instance.IsInStack(box))
				yield return null;
			EpisodeData._unlockEpisode = false;
		}

		// The map is settled: the lock the screen that opened it holds while it spawns is lifted.
		if (MapOnTop() && InputController.instance != null)
			InputController.instance.EnableInput();

		if (EpisodeData._callBoostScreen)
		{
			EpisodeData._callBoostScreen = false;
			EpisodeData._isFromlevelFailed = false;
			CallOpenBoostScreen(true);
			yield break;
		}

		// Every level of the running level tournament won: its completion popup gives the rewards.
		string theme = UserProfile.instance.GetCurrentRunningSpecialTheme();
		LevelData last = theme == string.Empty ? null : UserProfile.instance.GetLevelData(UserProfile.TotalThemeLevles, theme);
		if (last != null && last.LevelScore > 0 && LevelTournamentManager.Instance.IsTournamentActivated)
			AddDetailsInPopupList(new PopupQueue("LevelTournament_Complete", true, PopupPriority.RuntimeCondition));

		// Reached from a won level while the day's reward is due (the day turned since the menu
		// offered it): the daily reward shows, with the win's prize (DailyRewards reads the flag).
		if (isFromLevelComplete && MegaBonusManager.instance != null && MegaBonusManager.instance.ShowDailyBonus)
			AddDetailsInPopupList(new PopupQueue("DailyRewards", true, PopupPriority.RuntimeCondition));
		else
			isFromLevelComplete = false;

		// The startup offer flagged for the map shows over it once, as the shop shows its own; the
		// queued popups go on when it closes.
		StartupOfferController offer = StartupOfferController.instance;
		if (offer != null && offer.isStartupOfferAvailable && offer.doShowOnEpisodeScreen && MapOnTop())
		{
			offer.doShowOnEpisodeScreen = false;
			offer.ShowStartupOffer("EpisodeScreen");
			yield break;
		}
		// So does the player's running dynamic offer, as many times as the server allows.
		OfferController dynamicOffer = OfferController.instance;
		if (dynamicOffer.isOfferAvailable && PlayerPrefs.GetInt("OfferPopupShowCount_" + dynamicOffer.GetOfferDynamoDbName(), 0) < dynamicOffer.MaxOfferPopupShowCount && MapOnTop())
		{
			StackManager.instance.SpawnUIScreen("OfferScreen", false, 0.5f).GetComponent<OfferScreen>().lastScreen = "EpisodeScreen";
			yield break;
		}

		CheckForTournamentPopup();
	}

	int LevelInEpisode(int level)
	{
		if (UserProfile.instance.AllEpisodeLastLevelDetails == null)
			return level;
		int previousLevels = UserProfile.instance.AllEpisodeLastLevelDetails
			.Where(details => details._episodeNumber < EpisodeData._currentEpisodeNumber)
			.Sum(details => details._totalLevelsInEpisode);
		return level - previousLevels;
	}

	/// <summary>
	/// Each level of the shown episode: an open one shows its button ("enable") with the stars won,
	/// a locked one its lock ("disable"). A level just unlocked stays locked until the frame reaches it.
	/// </summary>
	void SetLevelButtons()
	{
		if (_container_episodeLevel == null)
			return;
		int firstLevel = UserProfile.LastUnlokedLevel - LevelInEpisode(UserProfile.LastUnlokedLevel);
		int newest = LevelInEpisode(UserProfile.LastUnlokedLevel) - (EpisodeData._unlockLevel ? 1 : 0);
		foreach (Transform level in _container_episodeLevel)
		{
			if (!level.name.StartsWith("Level-"))
				continue;
			int levelNo = ExtentionMenthods.TryParseInt(level.name.Replace("Level-", string.Empty), 0);
			LevelData data = UserProfile.instance.GetLevelData(firstLevel + levelNo, string.Empty);
			int stars = data != null ? data.LevelStar : 0;
			level.Find("enable").gameObject.SetActive(levelNo <= newest);
			level.Find("disable").gameObject.SetActive(levelNo > newest);
			level.Find("txt-level-" + levelNo).gameObject.SetActive(levelNo <= newest);
			Transform star = level.Find("enable/star");
			star.gameObject.SetActive(stars > 0);
			for (int i = 1; i <= 3; i++)
				star.Find("star" + i).gameObject.SetActive(i <= stars);
		}
	}

	EpisodeScreenFrameMove FindFrame()
	{
		if (_container_episodeLevel == null)
			return null;
		foreach (Transform child in _container_episodeLevel)
		{
			EpisodeScreenFrameMove frame;
			if (child.TryGetComponent<EpisodeScreenFrameMove>(out frame))
				return frame;
		}
		return null;
	}

	/// <summary>Shows the next queued popup (highest priority first) when the map is on top.</summary>
	public void CheckForTournamentPopup()
	{
		if (shownPopup != null && StackManager.instance.IsInStack(shownPopup))
			return;
		shownPopup = null;
		if (!MapOnTop())
			return;
		if (EpisodeScreen.instance != null && EpisodeScreen.instance.shouldWaitTillAnimationCompletion)
			return;
		if (ShowLeaguePopup())
			return;
		if (popupQueue.Count == 0)
			return;
		PopupQueue next = popupQueue.OrderBy(item => (int)item.priority).First();
		popupQueue.Remove(next);
		if (next.name == "BoostScreen")
		{
			CallOpenBoostScreen(false);
			return;
		}
		shownPopup = StackManager.instance.SpawnUIScreen(next.name, !next.isPopup, 0.5f);
	}

	/// <summary>
	/// The league's popups come before the queue, each going on with it when closed: its entry's
	/// reward, its entry's close, its entry (the first time its intro), the start screen of the
	/// league tournament just entered, the Blast league's close, the player's league after one
	/// ended. True when one opened.
	/// </summary>
	bool ShowLeaguePopup()
	{
		LeagueManager league = LeagueManager.Instance;
		if (league.doShowEntryRewardScreen)
			league.DisplayEntryRewardScreen();
		else if (league.doShowEntryCloseScreen)
			league.DisplayEntryClosePopup();
		else if (league.doShowEntryScreen)
			league.DisplayEntryScreen();
		else if (StarTournamentController.Instance.doShowStartScreen)
			StackManager.instance.SpawnUIScreen("StarTournamentStartScreen", false, 0.5f);
		else if (TournamentController.instance != null && TournamentController.instance.doShowStartScreen)
			StackManager.instance.SpawnUIScreen("TournamentStartScreen", false, 0.5f);
		// The Blast league ended while no map or menu showed (a level was played).
		else if (TournamentController.instance != null && TournamentController.instance.doShowCloseScreen)
			StackManager.instance.SpawnUIScreen("TournamentClosedScreen", false, 0.5f);
		// A league tournament ended ("League_DisaplyChangePopup"): once its rewards are claimed, the league the player goes to.
		else if (PlayerPrefs.GetInt("League_DisaplyChangePopup", 0) == 1 && (!StarTournamentController.Instance.doShowRewardScreen || StarTournamentController.Instance.TournamentRewardClaimStatus == 1) && (TournamentController.instance == null || !TournamentController.instance.doShowRewardScreen))
			league.DisplayLeagueStatusChangeScreen();
		return !MapOnTop();
	}

	/// <summary>Goes on with the queued popups after one closed.</summary>
	public void callOtherPopupcode()
	{
		shownPopup = null;
		Invoke("CheckForTournamentPopup", 0.5f);
	}

	/// <summary>Opens the pre-level screen for the current level; afterPopup waits for the calling popup to close first.</summary>
	public void CallOpenBoostScreen(bool afterPopup)
	{
		if (afterPopup)
			Invoke("OpenBoostScreen", 0.5f);
		else
			OpenBoostScreen();
	}

	void OpenBoostScreen()
	{
		GameObject top = StackManager.instance.PeekScreen();
		if (top != null && (top.name == "BoostScreen" || top.name.EndsWith("_Boost")))
			return;
		// A level needs a life: with none left (and no unlimited lives) the player is told instead.
		LifeController lives = LifeController.instance;
		if (lives != null && lives.livesCount <= 0 && lives.CheckForInfiniteEnergyTimer() <= 0f)
		{
			StackManager.instance.ShowMessage("txt_sory", "msg_nolives");
			return;
		}
		// A level of the running level tournament has its own pre-level screen.
		if (TournamentManager.Instance.IsTournamentLevelRunning && LevelTournamentManager.Instance.CurrentTournamentDetails != null)
			StackManager.instance.SpawnUIScreen("LevelTournament_" + LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels + "_Boost", false, 0.5f);
		else
			StackManager.instance.SpawnUIScreen("BoostScreen", false, 0.5f);
	}

	/// <summary>Shows the special (theme) episode, at the theme's furthest level.</summary>
	public void callThemeEpisode()
	{
		EpisodeData._isSpecialEpisode = true;
		// The theme's results are kept apart from the main levels'.
		UserProfile.instance.GetThemeLevelDetails(UserProfile.CurrentTheme);
		// The theme's levels are its shipped level files, Level-1_THM_1 on.
		int themeLevels = 0;
		while (Resources.Load<TextAsset>("Xmls/Levels/ThemeLevels/Level-" + (themeLevels + 1) + "_THM_1") != null)
			themeLevels++;
		UserProfile.SetTotalThemeLevels(themeLevels);
		UserProfile.SetCurrentLevel(UserProfile.instance.GetThemeLastLevel(UserProfile.CurrentTheme));
		RestartStateManager();
	}

	/// <summary>The paging arrows: back from the second episode on, forward up to the last episode in the game.</summary>
	public void EnableNavigationbutton()
	{
		int episode = EpisodeData._currentEpisodeNumber;
		int lastEpisode = UserProfile.instance != null ? UserProfile.instance.InGameEpisodes : 1;
		if (btn_previousEpisode != null)
			btn_previousEpisode.gameObject.SetActive(!EpisodeData._isSpecialEpisode && episode > 1);
		if (btn_nextEpisode != null)
			btn_nextEpisode.gameObject.SetActive(!EpisodeData._isSpecialEpisode && episode < lastEpisode + 1);
	}

	/// <summary>Pages to the "coming soon" map after the last episode.</summary>
	public void PagingForComingSoon()
	{
		int lastEpisode = UserProfile.instance != null ? UserProfile.instance.InGameEpisodes : 1;
		EpisodeData._isSpecialEpisode = false;
		EpisodeData._currentEpisodeNumber = lastEpisode + 1;
		RestartStateManager();
	}

	/// <summary>Shows or hides the gift boxes on the map's levels after the delay.</summary>
	public void SetLevelGiftboxes(float delay, bool show)
	{
		StartCoroutine(SetGiftboxes(delay, show));
	}

	IEnumerator SetGiftboxes(float delay, bool show)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);
		if (_container_episodeLevel == null)
			yield break;
		foreach (Transform level in _container_episodeLevel)
		{
			if (!level.name.StartsWith("Level-"))
				continue;
			int levelNo = ExtentionMenthods.TryParseInt(level.name.Replace("Level-", string.Empty), 0);
			foreach (Transform child in level)
			{
				if (child.name != "giftbox")
					continue;
				// The gift event's boxes lie on its levels still to be won, each with its button ("Gift-<level>").
				bool box = show && levelNo >= UserProfile.LastUnlokedLevel && LevelGiftEventController.Instance.GiftEventLevels.Split(',').Contains(levelNo.ToString());
				child.gameObject.SetActive(box);
				if (box && child.childCount == 0)
				{
					GameObject button = StackManager.instance.SpawnPrefabFromResources("LevelGiftButton", true);
					button.transform.SetParent(child, false);
					button.name = "Gift-" + levelNo;
				}
			}
		}
	}

	/// <summary>A league's button shows while the player has a slot in its tournament, until its rewards are claimed.</summary>
	void SetLeagueButtons()
	{
		EpisodeScreen screen = GetComponent<EpisodeScreen>();
		StarTournamentController star = StarTournamentController.Instance;
		TournamentController blast = TournamentController.instance;
		if (screen.btn_startournament != null && (star.isTournamentStarted || star.isTournamentCompleted || star.doShowRewardScreen))
			screen.btn_startournament.gameObject.SetActive(true);
		if (screen.btn_tournament != null && blast != null && (blast.isTournamentStarted || blast.isTournamentCompleted))
			screen.btn_tournament.gameObject.SetActive(true);
	}

	/// <summary>The sale button shows while a sale runs (started on the rescue), until it ends or is bought.</summary>
	public void SetStatusForSaleButton()
	{
		Transform sale = transform.Find("left-side-panel/sale-container");
		sale.gameObject.SetActive(InAppoffersManager.instance.IsOfferActive() != 0);
	}

	/// <summary>The player's dynamic offer's count-down button shows while its count-down runs.</summary>
	public void SetStatusForOfferButton()
	{
		transform.Find("left-side-panel/offer-container").gameObject.SetActive(OfferController.instance.isOfferCountDownStarted);
	}

	/// <summary>Opens the running league's leaderboard over the map (the star league's while it runs
	/// or waits for its rewards, else the Blast league's); fromButton locks taps while it opens.</summary>
	public void ShowTournametLeaderboardScreen(bool fromButton)
	{
		if (!MapOnTop())
			return;
		if (fromButton && InputController.instance != null)
			InputController.instance.DisableInputForDelay(0.5f);
		StarTournamentController star = StarTournamentController.Instance;
		bool isStar = LeagueManager.CurrentTournament == LeaderBoardTournaments.Star || star.isTournamentStarted || star.isTournamentCompleted;
		StackManager.instance.SpawnUIScreen(isStar ? "StarTournamentScreen" : "TournamentScreen", false, 0.5f);
	}

	public void TrophyTournamentManager_TrophyEvent(bool isRunning)
	{
		if (btn_TrophyTournament != null)
			btn_TrophyTournament.gameObject.SetActive(isRunning);
	}

	/// <summary>After the episode-unlock popup: the new episode's map shows.</summary>
	public void AfterUnlockAnimation()
	{
		EpisodeData._unlockEpisode = false;
		EpisodeData._currentEpisodeNumber = Math.Max(EpisodeData._currentEpisodeNumber, UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, string.Empty));
		RestartStateManager();
	}

	/// <summary>The mole story step closed: the map goes on with its popups.</summary>
	public void CalledFromStoryStep6()
	{
		callOtherPopupcode();
	}

	/// <summary>The yeti story step closed: the map goes on with its popups.</summary>
	public void CalledFromStoryStep7()
	{
		callOtherPopupcode();
	}
}
