using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameOn;
using Newtonsoft.Json.Linq;
using RESTClient;
using UnityEngine;

/// <summary>
/// The Blast tournament run on the GameOn service: finds the tournament, tells whether it is
/// upcoming or running (and drives the two countdowns), enters the player and submits the
/// tournament score, keeps the player's rank and score, and once time is over fetches the prizes
/// won and claims them. The player's session, match and last submitted score are kept in
/// PlayerPrefs ("GameOn..." keys) so a restart carries on in the same tournament.
/// </summary>
public class GameOnController : Singleton<GameOnController>
{
	public enum GameOnTournamentScreen
	{
		None,
		GhostUpcomingOnBlast,
		GhostStartedOnBlast,
		GhostClosedOnBlast
	}

	/// <summary>A downloaded picture of a prize.</summary>
	public class GameOnPrizeSprite
	{
		public string PrizeId;
		public Sprite PrizeSprite;

		public GameOnPrizeSprite(string prizeId, Sprite sprite)
		{
			PrizeId = prizeId;
			PrizeSprite = sprite;
		}
	}

	/// <summary>An answer made here (no tournament, no connection) in the service's answer form.</summary>
	class LocalResponse : IRestResponse<string>
	{
		public bool IsError { get; set; }
		public string ErrorMessage { get; set; }
		public long StatusCode { get; set; }
		public string Url { get; set; }
		public string Content { get; set; }
		public string Data { get { return Content; } }
		public Dictionary<string, string> Headers { get { return new Dictionary<string, string>(); } }
	}

	public static GameOnController instance
	{
		get { return Instance; }
	}

	/// <summary>Raised when a tournament is found, starts, or ends.</summary>
	public static event Action<GameOnTournamentScreen> OnGameOnTournamentAvailable;
	public static event Action OnGameOnRankUpdated;
	public static event Action OnGameOnScoreUpdated;
	/// <summary>Raised during a level with the points earned so far in it.</summary>
	public static event Action<int> OnTournamentScoreUpdateGameplay;

	public string TournamentId = string.Empty;
	public string TournamentTitle = string.Empty;
	public bool isTournamentUpcoming;
	public bool isGameOnTournamentRunning;
	public bool doShowStartScreen;
	public bool doShowCloseScreen;
	public bool doShowRewardScreen;
	public bool isRealWorldPrize;
	public bool isRealWorldPrizesAwarded;
	public int GameOnCurrentScore;
	public int GameOnCurrentRank;

	public List<PrizeBundle> prizeBundles = new List<PrizeBundle>();
	public List<PrizeDetails> prizeDetails = new List<PrizeDetails>();
	public List<GameOnPrizeSprite> PrizeSpritesList = new List<GameOnPrizeSprite>();
	public List<AwardedPrizes> awardedPricesList = new List<AwardedPrizes>();
	/// <summary>The in-game rewards of the prizes won (shown by the winner screen, given on claim).</summary>
	public List<RewardDetails> RewardListData = new List<RewardDetails>();

	bool isSessionOpen;
	bool isEntering;
	readonly HashSet<string> queuedPopups = new HashSet<string>();
	DateTime tournamentStart;
	DateTime tournamentEnd;

	string MatchId
	{
		get { return PlayerPrefs.GetString("GameOnMatchId_" + TournamentId, string.Empty); }
		set { PlayerPrefs.SetString("GameOnMatchId_" + TournamentId, value); }
	}

	void Start()
	{
		GameOnCurrentRank = PlayerPrefs.GetInt("GameOnTournamentUserRank", 0);
		if (UserProfile.instance != null && UserProfile.instance.isInternetAvailable())
			StartCoroutine(CheckForTournament());
	}

	#region Service calls
	/// <summary>Runs a service call as a coroutine step and hands back its answer.</summary>
	IEnumerator Call(Action<Action<IRestResponse<string>>> request, Action<IRestResponse<string>> onAnswer)
	{
		IRestResponse<string> answer = null;
		request((IRestResponse<string> r) => { answer = r; });
		while (answer == null)
			yield return null;
		if (onAnswer != null)
			onAnswer(answer);
	}

	IEnumerator OpenSession()
	{
		if (isSessionOpen)
			yield break;
		string playerName = UserProfile.instance != null ? UserProfile.instance.GetUserName(false) : string.Empty;
		yield return Call((cb) => GameOnService.AuthenticatePlayer(PlayerPrefs.GetString("GameOnExternalPlayerId", string.Empty), playerName, cb), (r) => {
			if (r.IsError)
				return;
			JObject res = JObject.Parse(r.Content);
			PlayerPrefs.SetString("GameOnExternalPlayerId", (string)res["externalPlayerId"]);
			isSessionOpen = true;
		});
	}

	/// <summary>
	/// Finds the open tournament. A new tournament clears the last one's score and rank; one that
	/// ended while the game was closed is settled (prizes) now.
	/// </summary>
	IEnumerator CheckForTournament()
	{
		yield return OpenSession();
		if (!isSessionOpen)
			yield break;
		JObject found = null;
		yield return Call(GameOnService.GetTournaments, (r) => {
			if (r.IsError)
				return;
			JArray list = JObject.Parse(r.Content)["tournaments"] as JArray;
			if (list != null && list.Count > 0)
				found = (JObject)list[0];
		});
		if (found == null)
		{
			isGameOnTournamentRunning = false;
			isTournamentUpcoming = false;
			yield break;
		}
		ReadTournament(found);
		if (PlayerPrefs.GetString("GameOnTournamentId", string.Empty) != TournamentId)
		{
			PlayerPrefs.SetString("GameOnTournamentId", TournamentId);
			PlayerPrefs.SetInt("GameOnCurrentScore", 0);
			PlayerPrefs.SetInt("GameOnBlast_LevelScore", 0);
			PlayerPrefs.DeleteKey("GameOnTournamentUserRank");
			PlayerPrefs.DeleteKey("GameOnTournamentEntered");
			GameOnCurrentScore = 0;
			GameOnCurrentRank = 0;
		}
		else
		{
			GameOnCurrentScore = Mathf.Max(PlayerPrefs.GetInt("GameOnCurrentScore", 0), PlayerPrefs.GetInt("GameOnBlast_LevelScore", 0));
		}
		UpdateTournamentState();
	}

	void ReadTournament(JObject t)
	{
		TournamentId = (string)t["tournamentId"];
		TournamentTitle = (string)t["title"] ?? string.Empty;
		tournamentStart = FromMillis((long)t["dateStart"]);
		tournamentEnd = FromMillis((long)t["dateEnd"]);
		prizeBundles = t["prizeBundles"] != null ? t["prizeBundles"].ToObject<List<PrizeBundle>>() : new List<PrizeBundle>();
		prizeDetails = t["prizes"] != null ? t["prizes"].ToObject<List<PrizeDetails>>() : new List<PrizeDetails>();
		isRealWorldPrize = prizeDetails.Exists(p => p.prizeInfoType == "VENDOR");
		foreach (PrizeDetails prize in prizeDetails)
		{
			if (prize.prizeInfoType == "VENDOR" && !string.IsNullOrEmpty(prize.imageUrl) && !PrizeSpritesList.Exists(s => s.PrizeId == prize.prizeId))
				StartCoroutine(DownloadPrizeImage(prize));
		}
	}

	static DateTime FromMillis(long millis)
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(millis);
	}

	/// <summary>Sets upcoming/running from the clock, starts the matching countdown and tells the screens.</summary>
	void UpdateTournamentState()
	{
		DateTime now = DateTime.UtcNow;
		bool entered = PlayerPrefs.GetString("GameOnTournamentEntered", string.Empty) == TournamentId;
		if (now < tournamentStart)
		{
			isTournamentUpcoming = true;
			isGameOnTournamentRunning = false;
			Singleton<GameOnUpcomingTimerController>.Instance.TournamentUpcomingTime = (tournamentStart - now).TotalSeconds;
			Singleton<GameOnUpcomingTimerController>.Instance.StartTimer();
			QueuePopup("GameOnBlastTournament");
			if (OnGameOnTournamentAvailable != null)
				OnGameOnTournamentAvailable(GameOnTournamentScreen.GhostUpcomingOnBlast);
		}
		else if (now < tournamentEnd)
		{
			isTournamentUpcoming = false;
			isGameOnTournamentRunning = entered;
			// The start popup is offered until the player has joined.
			doShowStartScreen = !entered;
			Singleton<GameOnTimerController>.Instance.TournamentRemainingTime = (tournamentEnd - now).TotalSeconds;
			Singleton<GameOnTimerController>.Instance.StartTimer();
			if (doShowStartScreen)
				QueuePopup("GameOnBlastTournament");
			if (OnGameOnTournamentAvailable != null)
				OnGameOnTournamentAvailable(GameOnTournamentScreen.GhostStartedOnBlast);
		}
		else
		{
			isTournamentUpcoming = false;
			Singleton<GameOnTimerController>.Instance.TournamentRemainingTime = 0;
			CallAfterTimeOver();
		}
	}

	IEnumerator DownloadPrizeImage(PrizeDetails prize)
	{
		using (WWW www = new WWW(prize.imageUrl))
		{
			yield return www;
			if (www.error == null && www.texture != null)
			{
				Texture2D texture = www.texture;
				Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				PrizeSpritesList.Add(new GameOnPrizeSprite(prize.prizeId, sprite));
			}
		}
	}
	#endregion

	#region Public APIs
	/// <summary>The upcoming countdown ended: the tournament's details are read again and it starts.</summary>
	public void GetSingleTournamentDetailsAfterUpcomingOver()
	{
		if (string.IsNullOrEmpty(TournamentId) || !isTournamentUpcoming)
			return;
		StartCoroutine(RefreshTournament());
	}

	IEnumerator RefreshTournament()
	{
		yield return OpenSession();
		JObject found = null;
		yield return Call((cb) => GameOnService.GetTournamentDetails(TournamentId, cb), (r) => {
			if (!r.IsError)
				found = JObject.Parse(r.Content);
		});
		if (found == null)
			yield break;
		ReadTournament(found);
		UpdateTournamentState();
	}

	/// <summary>The player joins the running tournament (from the start popup).</summary>
	public void EnterInTournament()
	{
		if (isTournamentUpcoming || string.IsNullOrEmpty(TournamentId) || isEntering)
			return;
		StartCoroutine(EnterTournament(0));
	}

	IEnumerator EnterTournament(int scoreToSubmit)
	{
		isEntering = true;
		yield return OpenSession();
		if (string.IsNullOrEmpty(MatchId))
		{
			yield return Call((cb) => GameOnService.EnterTournament(TournamentId, cb), (r) => {
				if (r.IsError)
					return;
				MatchId = (string)JObject.Parse(r.Content)["matchId"];
				PlayerPrefs.SetString("GameOnTournamentEntered", TournamentId);
				isGameOnTournamentRunning = true;
				doShowStartScreen = false;
			});
		}
		isEntering = false;
		if (!string.IsNullOrEmpty(MatchId) && scoreToSubmit > 0)
			yield return SubmitScore(scoreToSubmit);
		if (OnGameOnTournamentAvailable != null && isGameOnTournamentRunning)
			OnGameOnTournamentAvailable(GameOnTournamentScreen.GhostStartedOnBlast);
	}

	/// <summary>
	/// Adds the points of a finished level to the tournament score (0 adds none) and submits the
	/// score, entering a match first when the player has none yet.
	/// </summary>
	public void EnterMatchAndSubmitScore(int levelScore)
	{
		if (string.IsNullOrEmpty(TournamentId) || isTournamentUpcoming)
			return;
		if (levelScore > 0)
		{
			GameOnCurrentScore += levelScore;
			PlayerPrefs.SetInt("GameOnBlast_LevelScore", GameOnCurrentScore);
			UpdatePlayerRankAndScore();
		}
		StartCoroutine(EnterTournament(GameOnCurrentScore));
	}

	IEnumerator SubmitScore(int score)
	{
		string matchId = MatchId;
		yield return Call((cb) => GameOnService.SubmitScore(matchId, score, cb), (r) => {
			if (!r.IsError)
				PlayerPrefs.SetInt("GameOnCurrentScore", score);
			else if (r.StatusCode == 404)
				MatchId = string.Empty;
		});
	}

	/// <summary>Fetches the tournament's leaderboard for the leaderboard screens.</summary>
	public IEnumerator GetLeaderboardDetails(Action<IRestResponse<string>> onResponse)
	{
		if (string.IsNullOrEmpty(TournamentId))
		{
			if (onResponse != null)
				onResponse(new LocalResponse { IsError = true, StatusCode = 404, ErrorMessage = "No tournament", Content = string.Empty });
			yield break;
		}
		yield return OpenSession();
		yield return Call((cb) => GameOnService.GetLeaderboard(TournamentId, cb), onResponse);
	}

	/// <summary>Saves the rank and tells the rank and score labels.</summary>
	public void UpdatePlayerRankAndScore()
	{
		PlayerPrefs.SetInt("GameOnCurrentRank", GameOnCurrentRank);
		if (OnGameOnRankUpdated != null)
			OnGameOnRankUpdated();
		if (OnGameOnScoreUpdated != null)
			OnGameOnScoreUpdated();
	}

	/// <summary>Shows the points of the level being played on the in-game badge.</summary>
	public void onTournamentScoreUpdateInGameplay(int score)
	{
		if (OnTournamentScoreUpdateGameplay != null)
			OnTournamentScoreUpdateGameplay(score);
	}

	/// <summary>
	/// The tournament's time is over. A player who took part gets the prizes won (the reward
	/// screen) or the closed notice.
	/// </summary>
	public void CallAfterTimeOver()
	{
		isGameOnTournamentRunning = false;
		doShowStartScreen = false;
		bool entered = PlayerPrefs.GetString("GameOnTournamentEntered", string.Empty) == TournamentId && !string.IsNullOrEmpty(TournamentId);
		if (OnGameOnTournamentAvailable != null)
			OnGameOnTournamentAvailable(GameOnTournamentScreen.GhostClosedOnBlast);
		if (entered && PlayerPrefs.GetString("GameOnTournamentSettled", string.Empty) != TournamentId)
			StartCoroutine(GetAwardedPrizes());
	}

	IEnumerator GetAwardedPrizes()
	{
		yield return OpenSession();
		bool answered = false;
		DateTime asked = DateTime.UtcNow;
		yield return Call(GameOnService.GetAwardedPrizes, (r) => {
			if (r.IsError)
				return;
			answered = true;
			JArray list = JObject.Parse(r.Content)["awardedPrizes"] as JArray;
			awardedPricesList = list != null ? list.ToObject<List<AwardedPrizes>>().FindAll(p => p.status != "CLAIMED") : new List<AwardedPrizes>();
		});
		// Prizes are settled by the service at the end time; an early answer is asked again a second later.
		if (answered && awardedPricesList.Count == 0 && asked <= tournamentEnd)
		{
			yield return new WaitForSeconds(1f);
			StartCoroutine(GetAwardedPrizes());
			yield break;
		}
		if (!answered)
			yield break;
		isRealWorldPrizesAwarded = awardedPricesList.Exists(p => p.prizeInfoType == "VENDOR");
		RewardListData = new List<RewardDetails>();
		foreach (AwardedPrizes prize in awardedPricesList.Where(p => p.prizeInfoType != "VENDOR"))
		{
			// An in-game prize carries its rewards in the description, e.g. "Coin_100,InfiniteLife_1".
			if (!string.IsNullOrEmpty(prize.description) && DataBaseManager.instance != null)
				RewardListData.AddRange(DataBaseManager.instance.GetRewardsList(prize.description.Split(',')));
		}
		PlayerPrefs.SetString("GameOnTournamentSettled", TournamentId);
		if (awardedPricesList.Count > 0)
		{
			// Its standings first: they read the player's rank and queue the winner screen when closed.
			doShowRewardScreen = true;
			QueuePopup("GameOnTournamentLeaderboard");
		}
		else
		{
			doShowCloseScreen = true;
			QueuePopup("GameOnTournamentClosed");
		}
	}

	/// <summary>Queues a tournament popup on the map once per run of the game.</summary>
	void QueuePopup(string screenName)
	{
		if (!queuedPopups.Add(screenName + ":" + TournamentId))
			return;
		EpisodeScreenManager.AddDetailsInPopupList(new PopupQueue(screenName, true, PopupPriority.Ghost));
		// A map already showing goes on with its queue, as the tournament screens do when they close.
		if (EpisodeScreenManager.instance != null)
			EpisodeScreenManager.instance.CheckForTournamentPopup();
	}

	/// <summary>Claims the prizes won and gives their in-game rewards.</summary>
	public void ClaimRewardedGameOnPrizes()
	{
		if (awardedPricesList == null || awardedPricesList.Count == 0)
			return;
		StartCoroutine(ClaimPrizes());
	}

	IEnumerator ClaimPrizes()
	{
		List<string> ids = awardedPricesList.Select(p => p.awardedPrizeId).ToList();
		yield return OpenSession();
		yield return Call((cb) => GameOnService.ClaimPrizes(ids, cb), (r) => {
			if (r.IsError)
				return;
			ClaimPrizeListResponse res = JObject.Parse(r.Content).ToObject<ClaimPrizeListResponse>();
			List<string> failed = res.failedAwardedPrizeIds != null ? res.failedAwardedPrizeIds.ToList() : new List<string>();
			if (ids.All(id => failed.Contains(id)))
				return;
			foreach (RewardDetails reward in RewardListData)
				UserProfile.instance.UpdateCollectedRewards(reward.Id, reward.Value, reward.Minutes);
			awardedPricesList.Clear();
			RewardListData.Clear();
			doShowRewardScreen = false;
		});
	}
	#endregion
}
