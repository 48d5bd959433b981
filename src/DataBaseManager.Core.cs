using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.S3;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The connection to the game's back end: the DynamoDB tables and S3 buckets (through Cognito
/// credentials) and the PHP services at the server's base address. Also the "common sync"
/// overlay that holds the player's touches while a request the screen waits on is running.
/// </summary>
public partial class DataBaseManager : MonoBehaviour
{
	public static DataBaseManager instance;

	public const string IdentityPoolId = "us-east-1:icp-identity-pool";
	public RegionEndpoint CognitoRegion = RegionEndpoint.USEast1;
	public RegionEndpoint DynamoRegion = RegionEndpoint.USEast1;

	CognitoAWSCredentials _credentials;
	AmazonDynamoDBClient _ddbClient;
	DynamoDBContext _context;
	AmazonS3Client _s3Client;

	// Table names, as the table classes' [DynamoDBTable] attributes carry them.
	public string UserProfileTableName = "icecreame_paradise_userprofile";
	public string AdsTableName = "icp_ads_data";
	public string AllUsersOfferTableName = "icp_dynamic_offers_all_data";
	public string IndividualOfferTableName = "icp_dynamic_offers_individuals_data";
	public string LevelLoadConditionsTableName = "icp_level_conditions_data";
	public string ThemeSaleConditionTableName = "icp_theme_sale_conditions_data";
	public string spotAdIndividualDataTableName = "icp_spot_ad_individual_data";
	const string LevelDataTableName = "icecreame_paradise_leveldata";
	const string GiftEventTableName = "icp_gift_tournament_details";
	const string TrophyTournamentTableName = "icp_trophy_tournament";
	const string CandyTournamentTableName = "icp_seasontournaments";
	const string StarTournamentTableName = "icp_star_l_tournament";
	const string StarRewardsTableName = "icp_Star_league_rewards";

	/// <summary>The single row of the ads table.</summary>
	public string adtablehashkey = "AdsData";
	/// <summary>Today's date (server clock) as the range key of the offer tables.</summary>
	public string DateForOfferTableRangeKey = string.Empty;

	/// <summary>Base address of the PHP services.</summary>
	public string FBDatabaseURL {
		get { return IpAddressManager.BaseURL; }
	}

	public enum AdResponse
	{
		Completed,
		Failed,
		Skipped
	}

	#region Events
	public static event Action<bool> OnUserGoldDetailFetched;
	public static event Action OnFriendsLastUnlockedLevelFetched;
	public static event Action<bool> OnFriendsLevelScoreCompleted;
	public static event Action OnReferenceUserForLeaderBoardFetched;
	public static event Action OnUserLevelScoreFetched;
	#endregion

	#region State
	/// <summary>False while a request the screen waits on holds the player's touches.</summary>
	public static bool allowTouch = true;
	public bool isSyncBefore;
	public int UserOfferId;
	public bool isInsertedFirstTime;
	public bool isFetchingOfferData;
	public bool doFetchDataForLeaderBoard = true;
	public bool isFetchingDataOnLaunch;
	public bool isFetchingDataOnLevelComplete;
	public int numberOfImagesToDownload;
	public int totalDownloadedBanners;
	public int totalSavedBanners;
	public int totalXMLToBeDownloaded;
	public int totalFetchedFriendsCounter;
	public int fetchedFriendsScoreCounter;
	public int temporaryTimeForQuery;
	public string currentTournamentID = string.Empty;
	public string currentTournamentName = string.Empty;
	public string levelTournamentExcludeVersion = string.Empty;
	/// <summary>App versions left out of the league tournament (GoogleExcludeVersions of its row).</summary>
	public string TournamentExcludeVersions = string.Empty;
	public List<UsersProfileData> lstProfileData = new List<UsersProfileData>();
	public List<LevelData> lstUserServerLevelsData = new List<LevelData>();
	public List<string> lstUserInAppTypes = new List<string>();
	public List<LeaderBoardTournamentDetails> lstTournamentEvents = new List<LeaderBoardTournamentDetails>();
	public List<LevelTournamentDetails> lstLevelTournamentEvents = new List<LevelTournamentDetails>();
	public List<OtherGamesBanner> spotAdPriorityList = new List<OtherGamesBanner>();
	public List<OtherGamesBanner> tempSpotAdPriorityList = new List<OtherGamesBanner>();

	int commonSyncRequests;
	#endregion

	#region AWS clients
	public CognitoAWSCredentials Credentials {
		get {
			if (_credentials == null)
				_credentials = new CognitoAWSCredentials(IdentityPoolId, CognitoRegion);
			return _credentials;
		}
	}

	public AmazonDynamoDBClient _client {
		get {
			if (_ddbClient == null)
				_ddbClient = new AmazonDynamoDBClient(Credentials, DynamoRegion);
			return _ddbClient;
		}
	}

	public DynamoDBContext Context {
		get {
			if (_context == null)
				_context = new DynamoDBContext(_client);
			return _context;
		}
	}

	public AmazonS3Client S3Client {
		get {
			if (_s3Client == null)
				_s3Client = new AmazonS3Client(Credentials, CognitoRegion);
			return _s3Client;
		}
	}
	#endregion

	void Awake()
	{
		if (instance != null && instance != this) {
			Destroy(this);
			return;
		}
		instance = this;
		UnityInitializer.AttachToGameObject(gameObject);
		DateForOfferTableRangeKey = DateTime.UtcNow.ToString("yyyy-MM-dd");
	}

	void Start()
	{
		// The server's constants (ad counts, the running theme, ...) are read once at start.
		GetAllConstantsValues();
	}

	bool CanSync {
		get { return Constants.AWSSync && UserProfile.instance != null && UserProfile.instance.isInternetAvailable(); }
	}

	void LogError(string where, Exception e)
	{
		DebugLogs(where + " Exception", e.Message);
	}

	/// <summary>Logs a back-end problem, on test devices only.</summary>
	void DebugLogs(string where, string message)
	{
		if (IpAddressManager.instance.blockLoggingData)
			Debug.LogError(where + ": " + message);
	}

	#region Touch lock and common sync
	public void EnableAllowTouch()
	{
		allowTouch = true;
	}

	public void DisableAllowTouch()
	{
		allowTouch = false;
	}

	/// <summary>
	/// Starts a request the screen waits on: touches are held until DisableCommonSync; with a
	/// timeout they come back by themselves after that many seconds.
	/// </summary>
	public void EnableCommonSync(bool holdTouches = true, float timeout = 0f)
	{
		commonSyncRequests++;
		if (holdTouches)
			allowTouch = false;
		CancelInvoke("CommonSyncTimeout");
		if (timeout > 0f)
			Invoke("CommonSyncTimeout", timeout);
	}

	/// <summary>Ends a request started with EnableCommonSync; touches come back with the last one.</summary>
	public void DisableCommonSync(bool keepTouchesHeld = false)
	{
		DecreaseRequestCounter();
		if (commonSyncRequests == 0 && !keepTouchesHeld) {
			allowTouch = true;
			CancelInvoke("CommonSyncTimeout");
		}
	}

	void CommonSyncTimeout()
	{
		commonSyncRequests = 0;
		allowTouch = true;
	}

	void DecreaseRequestCounter()
	{
		if (commonSyncRequests > 0)
			commonSyncRequests--;
	}
	#endregion

	#region Profile and gold
	/// <summary>
	/// Fetches the player's profile from the server (gold, counters, progress and level results)
	/// and replaces the local values with it.
	/// </summary>
	public void GetUserProfileData(string uniqueId = null)
	{
		if (!CanSync) {
			if (OnUserGoldDetailFetched != null)
				OnUserGoldDetailFetched(false);
			return;
		}
		isSyncBefore = true;
		StartCoroutine(FBGetUserProfileDataHelper(string.IsNullOrEmpty(uniqueId) ? UserProfile.uniqueId : uniqueId, true));
	}

	/// <summary>Fetches only the player's gold from the server; OnUserGoldDetailFetched tells when.</summary>
	public void GetUserGold()
	{
		if (!CanSync) {
			if (OnUserGoldDetailFetched != null)
				OnUserGoldDetailFetched(false);
			return;
		}
		StartCoroutine(FBGetUserProfileDataHelper(UserProfile.uniqueId, false));
	}

	/// <summary>Sends the player's gold (and the rest of the profile) to the server.</summary>
	public void UpdateUserGold()
	{
		UpdateUserProfileData(false, null, false);
	}

	/// <summary>
	/// Sends the profile to the server. waitForIt counts it as a common-sync request; onComplete
	/// runs when the request has ended (true), or at once with false when there is no sync.
	/// </summary>
	public void UpdateUserProfileData(bool waitForIt, Action<bool> onComplete = null, bool firstInsert = false)
	{
		if (!CanSync) {
			if (onComplete != null)
				onComplete(false);
			return;
		}
		isInsertedFirstTime = firstInsert;
		StartCoroutine(UpdateUserProfileDataHelper(waitForIt, onComplete));
	}

	IEnumerator UpdateUserProfileDataHelper(bool waitForIt, Action<bool> onComplete)
	{
		if (waitForIt)
			EnableCommonSync(false);
		yield return StartCoroutine(FBInsertUserProfileData(waitForIt));
		if (onComplete != null)
			onComplete(true);
	}

	/// <summary>Sends a level's results to the level table.</summary>
	public void UpdateUserLevelData(LevelData levelData)
	{
		if (levelData == null || !CanSync)
			return;
		StartCoroutine(FBInsertLevelData(levelData));
	}

	/// <summary>
	/// After a login, the levels played as a guest are tagged with the Facebook id.
	/// </summary>
	void SetLocalLevelsFbId(string fbId)
	{
		foreach (LevelData data in UserProfile.LevelDetails) {
			data.FB_Id = fbId;
			UserProfile.instance.UpdateXmlData(data, false);
		}
		UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.LevelXml);
	}

	/// <summary>
	/// Merges the level results fetched from the server into the local ones, keeping the best
	/// score and stars of each level, and unlocks as far as either side got.
	/// </summary>
	void CompareServerLevels()
	{
		int furthest = UserProfile.LastUnlokedLevel;
		foreach (LevelData server in lstUserServerLevelsData) {
			LevelData local = UserProfile.instance.GetLevelData(server.LevelNo);
			if (local == null) {
				server.Unique_Id = UserProfile.uniqueId;
				UserProfile.instance.SaveLevelData(server, string.Empty, false);
			}
			else if (server.LevelScore > local.LevelScore) {
				local.LevelScore = server.LevelScore;
				local.LevelStar = Mathf.Max(local.LevelStar, server.LevelStar);
				local.LevelRetry = Mathf.Max(local.LevelRetry, server.LevelRetry);
				UserProfile.instance.SaveLevelData(local, string.Empty, false);
			}
			if (server.LevelScore > 0)
				furthest = Mathf.Max(furthest, server.LevelNo + 1);
		}
		UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.LevelXml);
		if (furthest > UserProfile.LastUnlokedLevel)
			UserProfile.SetLastUnlokedLevel(furthest);
		lstUserServerLevelsData.Clear();
		UserProfile.instance.SaveAllXML(UserProfile.XmlToSave.UserXml);
		if (OnUserGoldDetailFetched != null)
			OnUserGoldDetailFetched(true);
	}

	/// <summary>
	/// Forgets what was fetched for the previous account. With an id, that account becomes the
	/// player's and its gold the balance.
	/// </summary>
	void ClearAllLists(string uniqueId = null, int gold = -1)
	{
		lstProfileData.Clear();
		lstUserServerLevelsData.Clear();
		lstTournamentEvents.Clear();
		lstLevelTournamentEvents.Clear();
		lstUserInAppTypes.Clear();
		if (FacebookManager.instance != null) {
			FacebookManager.instance.lstFriendsLevelData.Clear();
			FacebookManager.instance.lstFetchedLevelNo.Clear();
		}
		if (!string.IsNullOrEmpty(uniqueId)) {
			UserProfile.uniqueId = uniqueId;
			PlayerPrefs.SetString("UserUniqueId", uniqueId);
			WebCallBack.instance.Set_StoreData("UserUniqueId", uniqueId);
		}
		if (gold >= 0)
			UserProfile.ResetCurrency(gold, false);
	}

	/// <summary>Forgets the Cognito identity, so the next request makes a new one.</summary>
	void RemoveCognitoId()
	{
		Credentials.ClearCredentials();
		PlayerPrefs.DeleteKey("CognitoIdentityId");
	}

	/// <summary>Stores the avatar and name the player chose with their profile row.</summary>
	public void SetPlayersAvatarId(string uniqueId, int avatarId)
	{
		PlayerPrefs.SetInt("AvatarID", avatarId);
		if (!CanSync)
			return;
		UpdateItemRequest request = new UpdateItemRequest {
			TableName = UserProfileTableName,
			Key = new Dictionary<string, AttributeValue>() { { "Unique_Id", new AttributeValue { S = uniqueId } } },
			UpdateExpression = "SET #a = :a, #n = :n",
			ExpressionAttributeNames = new Dictionary<string, string>() { { "#a", "AvatarId" }, { "#n", "UserName" } },
			ExpressionAttributeValues = new Dictionary<string, AttributeValue>() {
				{ ":a", new AttributeValue { N = avatarId.ToString() } },
				{ ":n", new AttributeValue { S = UserProfile.instance.GetUserName() } }
			}
		};
		_client.UpdateItemAsync(request, (result) => {
			if (result.Exception != null)
				LogError("SetPlayersAvatarId", result.Exception);
		});
	}

	/// <summary>
	/// An avatar for a player who chose none: the same one each time for the same id, a random
	/// one for an empty id.
	/// </summary>
	public int GetUserRandomAvatarId(string uniqueId)
	{
		int count = 1;
		if (UserProfile.instance != null && UserProfile.instance.AvatarDetails != null && UserProfile.instance.AvatarDetails.lst_avatarImages.Count > 0)
			count = UserProfile.instance.AvatarDetails.lst_avatarImages.Count;
		if (string.IsNullOrEmpty(uniqueId))
			return UnityEngine.Random.Range(1, count + 1);
		int hash = 0;
		foreach (char c in uniqueId)
			hash = (hash * 31 + c) & 0x7fffffff;
		return hash % count + 1;
	}

	/// <summary>True on a test device (analytics for installs are left out there).</summary>
	public bool isTestDevice()
	{
		return IpAddressManager.instance.blockLoggingData;
	}
	#endregion

	#region Purchases and sharing
	/// <summary>Sends the purchase just made (product in PlayerPrefs "ProductId") to the server.</summary>
	public void InsertUserPurchaseData()
	{
		if (!CanSync)
			return;
		string productId = PlayerPrefs.GetString("ProductId", string.Empty);
		UserPurchaseDetails purchase = new UserPurchaseDetails();
		purchase.Unique_Id = UserProfile.uniqueId;
		purchase.Order_Id = PlayerPrefs.GetString("OrderId", Guid.NewGuid().ToString());
		purchase.InAppType = productId;
		purchase.Gold = UserProfile.CurrencyBalance;
		purchase.CurrancyCode = "USD";
		purchase.Plateform = UserProfile.instance.PlatForm;
		purchase.PlayingDay = UserProfile.instance.GetPlayingDay();
		purchase.ProcessComplete = 1;
		purchase.ProcessType = "Purchase";
		purchase.PurchaseDate = DateTime.UtcNow.ToString("yyyy-MM-dd HH':'mm':'ss");
		purchase.SessionCount = SessionManager.instance.SessionCount;
		purchase.ShopOpenCount = UserProfile.GetShopOpenCount();
		purchase.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
		purchase.Amount = PlayerPrefs.GetString("ProductPrice", "0");
		StartCoroutine(FBInsertUserPurchaseData(purchase));
	}

	/// <summary>Records that the player shared (or tried to) from a screen to a network.</summary>
	public void InsertSharingData(string sharingFrom, string sharingTo, bool isRewardGiven, bool isShareDone)
	{
		if (!CanSync)
			return;
		StartCoroutine(FBInsertSharingData(sharingFrom, sharingTo, isRewardGiven, isShareDone));
	}
	#endregion

	#region Rewards
	/// <summary>
	/// Reads rewards written as "Type_Value" or "Type_Value_Minutes" (e.g. "Coin_50",
	/// "InfiniteLife_1_30"); entries that do not name a reward are left out.
	/// </summary>
	public List<RewardDetails> GetRewardsList(string[] rewards)
	{
		List<RewardDetails> list = new List<RewardDetails>();
		if (rewards == null)
			return list;
		foreach (string reward in rewards) {
			string[] parts = reward.Trim().Split('_');
			GameRewardType type;
			if (parts.Length < 2 || !Enum.TryParse(parts[0], true, out type))
				continue;
			list.Add(new RewardDetails(type, parts[1].TryParseInt(0), parts.Length > 2 ? parts[2].TryParseInt(0) : 0));
		}
		return list;
	}

	/// <summary>
	/// Fetches the star league rewards for the rank reached in the player's league, keeps them
	/// (PlayerPrefs "League_Star_Rewards") and opens the tournament-complete popup.
	/// </summary>
	public void GetStarRewardsData(int userRank, LeagueType currentLeagueType)
	{
		if (!CanSync)
			return;
		Context.LoadAsync<StarLeagueRewards>(currentLeagueType.ToString(), userRank, (result) => {
			if (result.Exception != null) {
				LogError("GetStarRewardsData", result.Exception);
				return;
			}
			if (result.Result == null)
				return;
			PlayerPrefs.SetString("League_Star_Rewards", result.Result.Rewards);
			if (StarTournamentController.Instance != null)
				StarTournamentController.Instance.CallTournamentCompletePopup();
		});
	}

	static int GetNumber(Dictionary<string, AttributeValue> item, string name, int defaultValue)
	{
		AttributeValue value;
		if (item.TryGetValue(name, out value) && value.N != null)
			return value.N.TryParseInt(defaultValue);
		return defaultValue;
	}
	#endregion

	#region Tournament counters
	/// <summary>Adds one to a counter of a table row (made when missing).</summary>
	void IncreaseCounter(string tableName, string keyName, AttributeValue key, string counter, Action<RequestStatus> callback = null)
	{
		if (!CanSync) {
			if (callback != null)
				callback(RequestStatus.Exception);
			return;
		}
		UpdateItemRequest request = new UpdateItemRequest {
			TableName = tableName,
			Key = new Dictionary<string, AttributeValue>() { { keyName, key } },
			UpdateExpression = "ADD #c :one",
			ExpressionAttributeNames = new Dictionary<string, string>() { { "#c", counter } },
			ExpressionAttributeValues = new Dictionary<string, AttributeValue>() { { ":one", new AttributeValue { N = "1" } } }
		};
		_client.UpdateItemAsync(request, (result) => {
			if (result.Exception != null)
				LogError("IncreaseCounter " + tableName + "." + counter, result.Exception);
			if (callback != null)
				callback(result.Exception == null ? RequestStatus.Success : RequestStatus.Exception);
		});
	}

	static AttributeValue NumberKey(string value)
	{
		return new AttributeValue { N = value.TryParseInt(0).ToString() };
	}

	public void UpdateGiftEventUserCount(string eventId)
	{
		IncreaseCounter(GiftEventTableName, "Id", NumberKey(eventId), "TotalUsers");
	}

	public void UpdateGiftEventUserCount(int eventId)
	{
		UpdateGiftEventUserCount(eventId.ToString());
	}

	public void UpdateGiftButtonClick(string eventId)
	{
		IncreaseCounter(GiftEventTableName, "Id", NumberKey(eventId), "ButtonClicks");
	}

	/// <summary>Counts a player who completed gifts in the event (all three when allGifts).</summary>
	public void UpdateGiftEventCompleteUser(string eventId, bool allGifts)
	{
		int completed = Mathf.Clamp(PlayerPrefs.GetInt("CompletedGifts", 1), 1, 3);
		IncreaseCounter(GiftEventTableName, "Id", NumberKey(eventId), "Gifts_" + (allGifts ? 3 : completed) + "_Completed");
	}

	public void UpdateTrophyTournamentUserCount(int tournamentId)
	{
		IncreaseCounter(TrophyTournamentTableName, "Id", new AttributeValue { N = tournamentId.ToString() }, "TotalUsers");
	}

	public void UpdateStarTournamentButtonClick()
	{
		string id = PlayerPrefs.GetString("StarTournamentId", PlayerPrefs.GetInt("StarTournamentId", 0).ToString());
		IncreaseCounter(StarTournamentTableName, "Id", new AttributeValue { S = id }, "ButtonClicks");
	}

	/// <summary>Counts the player's entries of a kind of tournament on their profile row.</summary>
	public void UpdateUserTournamentCount(string tournamentKind)
	{
		PlayerPrefs.SetInt(tournamentKind + "_Count", PlayerPrefs.GetInt(tournamentKind + "_Count", 0) + 1);
		IncreaseCounter(UserProfileTableName, "Unique_Id", new AttributeValue { S = UserProfile.uniqueId }, tournamentKind + "_Count");
	}

	/// <summary>
	/// Sends the retries of the level tournament just finished (PlayerPrefs
	/// "LevelTournament_Retries") to the profile row and starts counting again.
	/// </summary>
	void UpdateUserTournamentRetries()
	{
		int retries = PlayerPrefs.GetInt("LevelTournament_Retries", 0);
		PlayerPrefs.SetInt("LevelTournament_Retries", 0);
		if (!CanSync)
			return;
		UpdateItemRequest request = new UpdateItemRequest {
			TableName = UserProfileTableName,
			Key = new Dictionary<string, AttributeValue>() { { "Unique_Id", new AttributeValue { S = UserProfile.uniqueId } } },
			UpdateExpression = "SET #r = :r",
			ExpressionAttributeNames = new Dictionary<string, string>() { { "#r", "TournamentRetries" } },
			ExpressionAttributeValues = new Dictionary<string, AttributeValue>() { { ":r", new AttributeValue { N = retries.ToString() } } }
		};
		_client.UpdateItemAsync(request, (result) => {
			if (result.Exception != null)
				LogError("UpdateUserTournamentRetries", result.Exception);
		});
	}

	/// <summary>Counts one more finished level tournament on the profile row.</summary>
	void UpdateUserTournamentTotalRetries()
	{
		IncreaseCounter(UserProfileTableName, "Unique_Id", new AttributeValue { S = UserProfile.uniqueId }, "TournamentsCompleted");
	}

	/// <summary>Stores the player's league, and whether they are in a league tournament now.</summary>
	public void UpdateUserLeagueStatus(bool isPlaying)
	{
		if (!CanSync)
			return;
		string league = LeagueManager.Instance != null ? LeagueManager.Instance.CurrentLeagueType.ToString() : string.Empty;
		UpdateItemRequest request = new UpdateItemRequest {
			TableName = UserProfileTableName,
			Key = new Dictionary<string, AttributeValue>() { { "Unique_Id", new AttributeValue { S = UserProfile.uniqueId } } },
			UpdateExpression = "SET #l = :l, #p = :p",
			ExpressionAttributeNames = new Dictionary<string, string>() { { "#l", "League" }, { "#p", "InLeague" } },
			ExpressionAttributeValues = new Dictionary<string, AttributeValue>() {
				{ ":l", new AttributeValue { S = league } },
				{ ":p", new AttributeValue { N = isPlaying ? "1" : "0" } }
			}
		};
		_client.UpdateItemAsync(request, (result) => {
			if (result.Exception != null)
				LogError("UpdateUserLeagueStatus", result.Exception);
		});
	}
	#endregion

	#region Candy (season) tournament
	/// <summary>The running season tournament the map found, which a first entry joins.</summary>
	CandyTournamentDetails candyTournament;
	bool candyTournamentRestored = false;

	/// <summary>
	/// Looked up each time the map shows. A season tournament the player holds (PlayerPrefs
	/// "CandyTournamentId") is resumed once a session; without one, the running tournament (the one
	/// row of its table whose StartDate..EndDate holds the server time) is joined while it has room.
	/// Its screens wait for the map as the controller reports them.
	/// </summary>
	public void GetCandyTournamentDetails()
	{
		CandyTournamentController candy = CandyTournamentController.Instance;
		CandyTournamentController.OnTournamentScreenStatus -= OnCandyTournamentScreen;
		CandyTournamentController.OnTournamentScreenStatus += OnCandyTournamentScreen;
		SetCandyTournamentButton();
		if (candyTournamentRestored || candy.isTournamentStarted || candy.isTournamentCompleted)
			return;
		candyTournamentRestored = true;
		if (PlayerPrefs.GetInt("CandyTournamentId", 0) != 0) {
			candy.InitTournament();
			return;
		}
		if (!CanSync)
			return;
		string now = IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
		ScanRequest request = new ScanRequest {
			TableName = CandyTournamentTableName,
			ExpressionAttributeValues = new Dictionary<string, AttributeValue>() { { ":val", new AttributeValue { S = now } } },
			FilterExpression = "StartDate <= :val AND EndDate > :val"
		};
		_client.ScanAsync(request, (result) => {
			if (result.Exception != null) {
				LogError("GetCandyTournamentDetails", result.Exception);
				return;
			}
			if (result.Response.Items.Count != 1 || candy.isTournamentStarted || PlayerPrefs.GetInt("CandyTournamentId", 0) != 0)
				return;
			Dictionary<string, AttributeValue> row = result.Response.Items[0];
			CandyTournamentDetails details = new CandyTournamentDetails();
			details.Tournament_Id = GiftEventValue(row, "Tournament_Id");
			details.StartDate = GiftEventValue(row, "StartDate");
			details.EndDate = GiftEventValue(row, "EndDate");
			details.UserCount = GiftEventValue(row, "UserCount").TryParseInt(0);
			details.UserLimit = GiftEventValue(row, "UserLimit").TryParseInt(0);
			if (details.UserCount >= details.UserLimit)
				return;
			candyTournament = details;
			candy.InitTournament();
		});
	}

	/// <summary>The map's season tournament button shows while the player is in one.</summary>
	void SetCandyTournamentButton()
	{
		CandyTournamentController candy = CandyTournamentController.Instance;
		if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.btnCandyTournament != null)
			EpisodeScreenManager.instance.btnCandyTournament.SetActive(candy.isTournamentStarted || candy.isTournamentCompleted || candy.doShowStartScreen);
	}

	/// <summary>
	/// The controller's screens wait for the map: its start; at its end the standings (once, unless
	/// the player has looked at them already; closing them queues the winner screen), else the
	/// winner screen; the closed popup for a rank without rewards.
	/// </summary>
	void OnCandyTournamentScreen(CandyTournamentController.TournamentScreen screen)
	{
		if (this == null || instance != this)
			return;
		CandyTournamentController candy = CandyTournamentController.Instance;
		SetCandyTournamentButton();
		string popup = screen == CandyTournamentController.TournamentScreen.Start ? "CandyTournamentStartScreen"
			: screen == CandyTournamentController.TournamentScreen.Close ? "CandyTournamentClosed"
			: candy.doShowLeaderboardInEpisode ? "CandyTournamentLeaderboard" : "CandyTournament_Winner";
		EpisodeScreenManager.AddDetailsInPopupList(new PopupQueue(popup, true, PopupPriority.RuntimeCondition));
		if (EpisodeScreenManager.instance != null)
			EpisodeScreenManager.instance.CheckForTournamentPopup();
	}

	public void UpdateCandyTournamentUserCount(string tournamentId)
	{
		IncreaseCounter(CandyTournamentTableName, "Tournament_Id", new AttributeValue { S = tournamentId }, "UserCount");
	}

	/// <summary>
	/// Finds the player's slot in the season tournament ("0": the running one the map found, joined
	/// here in the slot its player count has reached) and hands the controller its id, slot, start,
	/// score, claim status, rewards (Reward_1..5, one ";" group each) and remaining time;
	/// responseStatus says whether there was one.
	/// </summary>
	public void checkForCandyTournamentSlotEntry(string uniqueId, string tournamentId, Action<RequestStatus> callback)
	{
		if (!CanSync) {
			callback(RequestStatus.Exception);
			return;
		}
		CandyTournamentController candy = CandyTournamentController.Instance;
		bool firstEntry = tournamentId == "0";
		if (firstEntry && candyTournament != null)
			tournamentId = candyTournament.Tournament_Id;
		candy.responseStatus = false;
		Context.LoadAsync<CandyTournamentDetails>(tournamentId, (found) => {
			if (found.Exception != null) {
				LogError("checkForCandyTournamentSlotEntry", found.Exception);
				callback(RequestStatus.Exception);
				return;
			}
			CandyTournamentDetails tournament = found.Result;
			if (tournament == null) {
				callback(RequestStatus.Success);
				return;
			}
			Context.LoadAsync<CandyTournamentSlotDetails>(uniqueId, tournamentId, (result) => {
				if (result.Exception != null) {
					LogError("checkForCandyTournamentSlotEntry", result.Exception);
					callback(RequestStatus.Exception);
					return;
				}
				if (result.Result != null) {
					GiveCandyTournament(tournament, result.Result);
					callback(RequestStatus.Success);
					return;
				}
				if (!firstEntry) {
					callback(RequestStatus.Success);
					return;
				}
				CandyTournamentSlotDetails slot = new CandyTournamentSlotDetails();
				slot.Unique_Id = uniqueId;
				slot.Tournament_Id = tournamentId;
				slot.UserName = UserProfile.instance.GetUserName() == "Guest User" ? UserProfile.instance.GetShortUniqueId() : UserProfile.instance.GetUserName();
				slot.StartTime = IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
				slot.EndTime = tournament.EndDate;
				slot.SlotNo = tournament.UserCount / Math.Max(1, tournament.SloatLimit) + 1;
				Context.SaveAsync(slot, (saved) => {
					if (saved.Exception != null) {
						LogError("checkForCandyTournamentSlotEntry SaveAsync", saved.Exception);
						callback(RequestStatus.Exception);
						return;
					}
					GiveCandyTournament(tournament, slot);
					callback(RequestStatus.Success);
				});
			});
		});
	}

	void GiveCandyTournament(CandyTournamentDetails tournament, CandyTournamentSlotDetails slot)
	{
		CandyTournamentController candy = CandyTournamentController.Instance;
		candy.TournamentId = tournament.Tournament_Id.TryParseInt(0);
		candy.TournamentSlotId = slot.SlotNo;
		candy.TournamentStartTime = slot.StartTime;
		candy.TournamentTotalScore = slot.Score;
		candy.TournamentRewardClaimStatus = slot.isClaim;
		candy.Tournament_Rewards = string.Join(";", new string[] { tournament.Reward_1, tournament.Reward_2, tournament.Reward_3, tournament.Reward_4, tournament.Reward_5 }.Select(o => o ?? string.Empty));
		candy.CalculateTotalSeconds(tournament.EndDate);
		PlayerPrefs.SetInt("CandyTournamentId", candy.TournamentId);
		PlayerPrefs.SetInt("CandyTournamentSlotId", candy.TournamentSlotId);
		PlayerPrefs.SetString("CandyTournamentStartTime", candy.TournamentStartTime);
		PlayerPrefs.SetInt("CandyTournamentRewardClaimStatus", candy.TournamentRewardClaimStatus);
		PlayerPrefs.SetInt("CandyTournamentTotalScore", candy.TournamentTotalScore);
		PlayerPrefs.SetString("CandyTournament_Rewards", candy.Tournament_Rewards);
		candy.responseStatus = true;
	}

	public void UpdateCandyTournamentScore(int score, string tournamentId)
	{
		UpdateCandyTournamentSlot(tournamentId, "Score", score, null);
	}

	public void UpdateCandyTournamentClaimStatus(string tournamentId, Action<RequestStatus> callback)
	{
		UpdateCandyTournamentSlot(tournamentId, "isClaim", 1, callback);
	}

	void UpdateCandyTournamentSlot(string tournamentId, string field, int value, Action<RequestStatus> callback)
	{
		if (!CanSync) {
			if (callback != null)
				callback(RequestStatus.Exception);
			return;
		}
		Context.LoadAsync<CandyTournamentSlotDetails>(UserProfile.uniqueId, tournamentId, (result) => {
			if (result.Exception != null || result.Result == null) {
				if (result.Exception != null)
					LogError("UpdateCandyTournamentSlot", result.Exception);
				if (callback != null)
					callback(RequestStatus.Exception);
				return;
			}
			CandyTournamentSlotDetails slot = result.Result;
			if (field == "Score")
				slot.Score = value;
			else
				slot.isClaim = value;
			Context.SaveAsync(slot, (saved) => {
				if (callback != null)
					callback(saved.Exception == null ? RequestStatus.Success : RequestStatus.Exception);
			});
		});
	}

	/// <summary>
	/// Fetches the players of the player's slot of a season tournament, best score first, and
	/// hands them to CandyTournamentController.
	/// </summary>
	public void GetCandyTournamentUserList(string tournamentStartTime, string slotId)
	{
		if (!CanSync)
			return;
		string tournamentId = PlayerPrefs.GetInt("CandyTournamentId", 0).ToString();
		QueryRequest request = new QueryRequest {
			TableName = "icp_seasontournament_slots",
			IndexName = "Tournament_Id-index",
			KeyConditionExpression = "#t = :t",
			FilterExpression = "#s = :s",
			ExpressionAttributeNames = new Dictionary<string, string>() { { "#t", "Tournament_Id" }, { "#s", "SlotNo" } },
			ExpressionAttributeValues = new Dictionary<string, AttributeValue>() {
				{ ":t", new AttributeValue { S = tournamentId } },
				{ ":s", new AttributeValue { N = slotId.TryParseInt(0).ToString() } }
			}
		};
		_client.QueryAsync(request, (result) => {
			if (result.Exception != null) {
				LogError("GetCandyTournamentUserList", result.Exception);
				return;
			}
			CandyTournamentController controller = FindObjectOfType<CandyTournamentController>();
			if (controller == null)
				return;
			controller.lstTournamentPlayersDetails.Clear();
			foreach (Dictionary<string, AttributeValue> item in result.Response.Items) {
				TournamentPlayersDetails player = new TournamentPlayersDetails();
				player.Unique_Id = item.ContainsKey("Unique_Id") ? item["Unique_Id"].S : string.Empty;
				player.Tournament_Id = tournamentId.TryParseInt(0);
				player.Name = item.ContainsKey("UserName") && !string.IsNullOrEmpty(item["UserName"].S) ? item["UserName"].S : "Guest User";
				player.Score = GetNumber(item, "Score", 0);
				player.SlotNo = GetNumber(item, "SlotNo", 0);
				controller.lstTournamentPlayersDetails.Add(player);
			}
			controller.lstTournamentPlayersDetails = controller.lstTournamentPlayersDetails.OrderByDescending(o => o.Score).ToList();
			// As the controller's own fetch: the player's row carries the profile's name, the
			// first fetch after joining takes the stored score and keeps the rank.
			TournamentPlayersDetails own = controller.lstTournamentPlayersDetails.Find(o => o.Unique_Id == UserProfile.uniqueId);
			if (own != null) {
				own.Name = UserProfile.UserName;
				if (controller.shouldSaveRank)
					controller.TournamentTotalScore = own.Score;
			}
			controller.SaveUserRank();
			if (controller.shouldSaveRank) {
				controller.shouldSaveRank = false;
				PlayerPrefs.SetInt("TournamentUserRank", controller.UserRank);
			}
			controller.InvokeOntournamentListFetched();
			controller.AfterUsersListFetched();
		});
	}
	#endregion

	#region Trophy tournament
	/// <summary>
	/// Looked up each time the map shows. A trophy tournament the player holds is restored once a
	/// session; without one, the running tournament (the one row of its table whose
	/// StartDate..EndDate holds the server time) is started. Its screen waits for the map when it
	/// is new to the player or a level changed the player's trophy status.
	/// </summary>
	public void GetTrophyTournamentDetails()
	{
		TrophyTournamentManager trophy = TrophyTournamentManager.Instance;
		if (PlayerPrefs.HasKey("TrophyTournamentEndTime"))
		{
			if (!trophyTournamentRestored)
				trophy.InitTrophyTournament();
			trophyTournamentRestored = true;
			QueueTrophyTournamentPopup();
			return;
		}
		trophyTournamentRestored = true;
		if (!CanSync || UserProfile.LastUnlokedLevel <= Constants.TrophyTournamentMinlevel)
			return;
		string now = IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
		ScanRequest request = new ScanRequest {
			TableName = TrophyTournamentTableName,
			ExpressionAttributeValues = new Dictionary<string, AttributeValue>() { { ":val", new AttributeValue { S = now } } },
			FilterExpression = "StartDate <= :val AND EndDate > :val"
		};
		_client.ScanAsync(request, (result) => {
			if (result.Exception != null) {
				LogError("GetTrophyTournamentDetails", result.Exception);
				return;
			}
			// Only one running tournament is started; overlapping ones start none.
			if (result.Response.Items.Count != 1 || PlayerPrefs.HasKey("TrophyTournamentEndTime"))
				return;
			Dictionary<string, AttributeValue> row = result.Response.Items[0];
			TrophyTournamentDetails details = new TrophyTournamentDetails();
			details.Id = GiftEventValue(row, "Id").TryParseInt(0);
			details.StartDate = GiftEventValue(row, "StartDate");
			details.EndDate = GiftEventValue(row, "EndDate");
			details.Rewards = GiftEventValue(row, "Rewards");
			details.GoogleExcludeVersions = GiftEventValue(row, "GoogleExcludeVersions");
			if (details.GoogleExcludeVersions != string.Empty && details.GoogleExcludeVersions.Contains(UserProfile.instance.AppVersion))
				return;
			trophy.StartTropyTournament(details);
			QueueTrophyTournamentPopup();
		});
	}

	bool trophyTournamentRestored = false;

	void QueueTrophyTournamentPopup()
	{
		TrophyTournamentManager trophy = TrophyTournamentManager.Instance;
		if (!trophy.isTrophyStart || (PlayerPrefs.HasKey("TrophyTournamentPopup") && trophy.GetTrophyStatus() == trophy.TrophyStatusCount))
			return;
		EpisodeScreenManager.AddDetailsInPopupList(new PopupQueue("TrophyTournament", true, PopupPriority.RuntimeCondition));
		if (EpisodeScreenManager.instance != null)
			EpisodeScreenManager.instance.CheckForTournamentPopup();
	}
	#endregion

	#region Level gift event
	/// <summary>
	/// Looked up each time the map shows. A gift event the player holds is restored once a
	/// session, and a box reached by a won level is queued for the map; without one, the running
	/// event (the one row of the gift event table whose StartDate..EndDate holds the server time)
	/// is given to the player, who then sees its start popup.
	/// </summary>
	public void GetLevelGiftEventDetails()
	{
		LevelGiftEventController gift = LevelGiftEventController.Instance;
		if (!string.IsNullOrEmpty(gift.GiftEventLevels))
		{
			if (!giftEventRestored)
				gift.InitLevelGiftEvent();
			giftEventRestored = true;
			// Its boxes lie on the map's levels while it runs.
			if (EpisodeScreenManager.instance != null && !gift.doShowStartScreen)
				EpisodeScreenManager.instance.SetLevelGiftboxes(0f, true);
			QueueLevelGiftPopups();
			return;
		}
		giftEventRestored = true;
		if (!CanSync || UserProfile.LastUnlokedLevel <= Constants.GiftTournamentMinlevel)
			return;
		string now = IpAddressManager.instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
		ScanRequest request = new ScanRequest {
			TableName = GiftEventTableName,
			ExpressionAttributeValues = new Dictionary<string, AttributeValue>() { { ":val", new AttributeValue { S = now } } },
			FilterExpression = "StartDate <= :val AND EndDate > :val"
		};
		_client.ScanAsync(request, (result) => {
			if (result.Exception != null) {
				LogError("GetLevelGiftEventDetails", result.Exception);
				return;
			}
			// As for the level tournament, only one running event is given; overlapping ones give none.
			if (result.Response.Items.Count != 1 || !string.IsNullOrEmpty(gift.GiftEventLevels))
				return;
			Dictionary<string, AttributeValue> row = result.Response.Items[0];
			string excluded = GiftEventValue(row, "GoogleExcludeVersions");
			if (excluded != string.Empty && excluded.Contains(UserProfile.instance.AppVersion))
				return;
			string id = GiftEventValue(row, "Id");
			string end = GiftEventValue(row, "EndDate");
			double hours = GiftEventValue(row, "Duration") != string.Empty ? double.Parse(GiftEventValue(row, "Duration"), CultureInfo.InvariantCulture) : 0;
			if (hours <= 0)
				hours = (DateTime.Parse(end) - IpAddressManager.instance.GetCurrentServerTime()).TotalHours;
			gift.GiftEventCompletionTime = end;
			if (GiftEventValue(row, "Rewards") != string.Empty)
				gift.GiftEventRewards = GiftEventValue(row, "Rewards");
			PlayerPrefs.SetString("GiftEventId", id);
			gift.AssignLevelGiftEvent(GiftEventValue(row, "Level_CapLimit_1"), GiftEventValue(row, "Level_CapLimit_2"), GiftEventValue(row, "Level_CapLimit_3"), id.TryParseInt(0), hours);
			QueueLevelGiftPopups();
		});
	}

	bool giftEventRestored = false;
	bool levelTournamentRestored = false;

	/// <summary>The level tournament the player holds is restored once a session, before the map looks up a new one.</summary>
	public void RestoreLevelTournament()
	{
		if (levelTournamentRestored)
			return;
		levelTournamentRestored = true;
		LevelTournamentManager.Instance.InitLevelTournament();
	}

	static string GiftEventValue(Dictionary<string, AttributeValue> row, string name)
	{
		AttributeValue value;
		if (!row.TryGetValue(name, out value))
			return string.Empty;
		return value.S ?? value.N ?? string.Empty;
	}

	/// <summary>The gift event's popups wait for the map: its start, a reached box, its end.</summary>
	void QueueLevelGiftPopups()
	{
		LevelGiftEventController gift = LevelGiftEventController.Instance;
		string popup = gift.doShowRewardScreen && gift.GetCompletedLevelRewardDetails() != null ? "LevelGiftEventWinner" : gift.doShowCloseScreen ? "LevelGiftEventClose" : gift.doShowStartScreen ? "LevelGiftEventStart" : null;
		if (popup == null)
			return;
		EpisodeScreenManager.AddDetailsInPopupList(new PopupQueue(popup, true, PopupPriority.RuntimeCondition));
		if (EpisodeScreenManager.instance != null)
			EpisodeScreenManager.instance.CheckForTournamentPopup();
	}
	#endregion

	#region Level leaderboard
	/// <summary>
	/// Finds players around the player's furthest level (as reference rivals for the level
	/// leaderboard) and raises OnReferenceUserForLeaderBoardFetched.
	/// </summary>
	public void CheckExistingUserLastUnlockedLevel()
	{
		if (!CanSync || LeaderBoardManager_LC.Instance == null)
			return;
		int level = UserProfile.LastUnlokedLevel;
		ScanRequest request = new ScanRequest {
			TableName = UserProfileTableName,
			FilterExpression = "#l BETWEEN :min AND :max",
			ExpressionAttributeNames = new Dictionary<string, string>() { { "#l", "LastUnlockedLevel" } },
			ExpressionAttributeValues = new Dictionary<string, AttributeValue>() {
				{ ":min", new AttributeValue { N = level.ToString() } },
				{ ":max", new AttributeValue { N = (level + LeaderBoardManager_LC.Instance.levelSlotLimit).ToString() } }
			}
		};
		_client.ScanAsync(request, (result) => {
			if (result.Exception != null) {
				LogError("CheckExistingUserLastUnlockedLevel", result.Exception);
				return;
			}
			LeaderBoardManager_LC.Instance.ReferenceUserList.Clear();
			foreach (Dictionary<string, AttributeValue> item in result.Response.Items) {
				string uid = item.ContainsKey("Unique_Id") ? item["Unique_Id"].S : string.Empty;
				if (uid == string.Empty || uid == UserProfile.uniqueId)
					continue;
				ReferenceUserClassForLeaderBoard user = new ReferenceUserClassForLeaderBoard();
				user.UniqueId = uid;
				user.userName = item.ContainsKey("UserName") ? item["UserName"].S : string.Empty;
				user.avatarId = GetNumber(item, "AvatarId", 0);
				user.lastUnlockedLevel = GetNumber(item, "LastUnlockedLevel", level);
				LeaderBoardManager_LC.Instance.ReferenceUserList.Add(user);
			}
			PlayerPrefs.SetInt("LeaderBoard_LastLevelFetched", level + LeaderBoardManager_LC.Instance.levelSlotLimit);
			if (OnReferenceUserForLeaderBoardFetched != null)
				OnReferenceUserForLeaderBoardFetched();
		});
	}

	/// <summary>
	/// Fetches the level scores of the chosen rivals (LeaderBoardManager_LC.FinalUserList) into
	/// LeaderBoardManager_LC.LeaderBoardDetails and raises OnUserLevelScoreFetched.
	/// </summary>
	public void GetLevelScoreFronUID()
	{
		if (!CanSync || LeaderBoardManager_LC.Instance == null)
			return;
		List<ReferenceUserClassForLeaderBoard> users = LeaderBoardManager_LC.Instance.FinalUserList.ToList();
		FetchLevelScores(users.Select(o => o.UniqueId).ToList(), 0, () => {
			if (OnUserLevelScoreFetched != null)
				OnUserLevelScoreFetched();
		});
	}

	/// <summary>Fetches the given players' scores on one level into the leaderboard data.</summary>
	public void GetPreviousLevelScoreForLeaderBoard(List<string> userList, int levelNumber)
	{
		if (!CanSync || userList == null)
			return;
		FetchLevelScores(userList, levelNumber, () => {
			if (OnUserLevelScoreFetched != null)
				OnUserLevelScoreFetched();
		});
	}

	/// <summary>
	/// Queries the level table for each player (only levelNumber when above 0) and adds the
	/// scores to LeaderBoardManager_LC.LeaderBoardDetails; done runs after the last answer.
	/// </summary>
	void FetchLevelScores(List<string> uids, int levelNumber, Action done)
	{
		if (uids.Count == 0) {
			done();
			return;
		}
		int pending = uids.Count;
		foreach (string uid in uids) {
			QueryRequest request = new QueryRequest {
				TableName = LevelDataTableName,
				KeyConditionExpression = levelNumber > 0 ? "#u = :u AND #l = :l" : "#u = :u",
				ExpressionAttributeNames = levelNumber > 0
					? new Dictionary<string, string>() { { "#u", "Unique_Id" }, { "#l", "LevelNo" } }
					: new Dictionary<string, string>() { { "#u", "Unique_Id" } },
				ExpressionAttributeValues = levelNumber > 0
					? new Dictionary<string, AttributeValue>() { { ":u", new AttributeValue { S = uid } }, { ":l", new AttributeValue { N = levelNumber.ToString() } } }
					: new Dictionary<string, AttributeValue>() { { ":u", new AttributeValue { S = uid } } }
			};
			string userId = uid;
			_client.QueryAsync(request, (result) => {
				if (result.Exception != null)
					LogError("FetchLevelScores", result.Exception);
				else
					AddLevelScores(userId, result.Response.Items);
				pending--;
				if (pending == 0)
					done();
			});
		}
	}

	void AddLevelScores(string uid, List<Dictionary<string, AttributeValue>> items)
	{
		List<LeaderBoard> board = LeaderBoardManager_LC.LeaderBoardDetails;
		LeaderBoard entry = board.Find(o => o.uId == uid);
		if (entry == null) {
			ReferenceUserClassForLeaderBoard user = LeaderBoardManager_LC.Instance.FinalUserList.Find(o => o.UniqueId == uid);
			entry = new LeaderBoard(uid, user != null ? user.userName : string.Empty, new Dictionary<int, int>(), user != null ? user.avatarId : GetUserRandomAvatarId(uid));
			board.Add(entry);
		}
		foreach (Dictionary<string, AttributeValue> item in items) {
			int levelNo = GetNumber(item, "LevelNo", 0);
			int score = GetNumber(item, "LevelScore", 0);
			if (levelNo > 0 && score > 0)
				entry.levelDetails[levelNo] = score;
		}
	}
	#endregion

	#region Facebook friends
	/// <summary>
	/// Fetches each playing friend's furthest level (and unique id) into
	/// FacebookManager.lstPlayingFriendsData; OnFriendsLastUnlockedLevelFetched is raised when the
	/// last answer is in.
	/// </summary>
	public void GetFriendsLastUnlockedLevels(List<string> friendIds)
	{
		if (friendIds == null || friendIds.Count == 0)
			return;
		totalFetchedFriendsCounter = 0;
		foreach (string id in friendIds)
			StartCoroutine(FBGetFriendsLastUnlockedLevelsHelper(id, friendIds.Count));
	}
	#endregion

	#region Level packs
	/// <summary>
	/// Looked up each time the map shows: the episode-update row of this app version and platform
	/// holds how many levels the game has, and UpdateManager fetches the packs past the shipped ones.
	/// </summary>
	public void GetEpisodeUpdateDetails()
	{
		if (!CanSync)
			return;
		Context.LoadAsync<EpisodeUpdateData>(UserProfile.instance.AppVersion, UserProfile.instance.PlatForm, (result) => {
			if (result.Exception != null) {
				LogError("GetEpisodeUpdateDetails", result.Exception);
				return;
			}
			if (result.Result != null)
				UpdateManager.instance.CheckForNewEpisode(result.Result.TotalLevels);
		});
	}
	#endregion
}
