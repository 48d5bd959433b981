using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using LannoLin.Controllers;

/// <summary>
/// The player's profile: progress, coins, powers, lives, name and avatar, and the results of every
/// level. It lives in three XML files in the persistent folder, written through XMLParser:
/// the user data (userData_XML_Name), the level results (level_XML_Name) and the themed
/// (tournament) level results (Theme_level_XML_Name). A new player gets them on first start.
/// The profile is loaded at boot by UserProfile itself (Awake); MainScene waits on
/// MainScene.isGameLoaded, which is set once loading is done.
/// </summary>
public partial class UserProfile : MonoBehaviour {

	public static UserProfile instance;

	/// <summary>Version of the game, for the per-version counters.</summary>
	public const string GameVersion = "1.0";

	#region Profile values
	public static string uniqueId = string.Empty;
	public static int CurrentLevel { get; private set; } = 1;
	public static int LastUnlokedLevel { get; private set; } = 1;
	public static int TotalLevels { get; private set; } = 1;
	/// <summary>Levels in each episode of the map.</summary>
	public static int EpisodeTotalLevels = 20;
	public static string LevelName = string.Empty;
	public static int CurrencyBalance { get; private set; }
	public static string UserName = string.Empty;
	public static int avatarId = 1;
	public static DateTime firstPlayingDay = DateTime.UtcNow.Date;
	public static string previousFacebookId = string.Empty;
	public static string UserEmailId = string.Empty;
	/// <summary>True while the level being played comes from a downloaded episode.</summary>
	public static bool isRuntimeEpisode;
	/// <summary>Seconds a screen waits for the server before it gives up.</summary>
	public static float DefaultThresoldTime = 10f;
	/// <summary>When true, coins can be spent without checking the balance with the server first.</summary>
	public static bool allowToUseGoldDirectly = true;
	public static bool _SpecialModeTesting;

	// Seasonal theme of the map (e.g. Halloween): on from UnlockLevelForTheme on.
	public static bool ThemeAvailble;
	public static string CurrentTheme = string.Empty;
	public static int UnlockLevelForTheme = 10;

	// Themed (tournament) levels.
	public static int Theme_LastUnlokedLevel { get; private set; } = 1;
	public static int TotalThemeLevles { get; private set; } = 1;

	static List<LevelData> levelDetails = new List<LevelData>();
	static List<LevelData> themelevelDetails = new List<LevelData>();
	/// <summary>Results of the normal levels played.</summary>
	public static List<LevelData> LevelDetails {
		get {
			if (instance != null)
				instance.SyncLevelList(false);
			return levelDetails;
		}
	}
	/// <summary>Results of the levels of the themed tournament loaded by GetThemeLevelDetails.</summary>
	public static List<LevelData> ThemelevelDetails {
		get {
			if (instance != null)
				instance.SyncLevelList(true);
			return themelevelDetails;
		}
	}

	public static List<OtherGamesBanner> SpotAdPriorityList = new List<OtherGamesBanner>();

	/// <summary>Raised with the new balance and a delay for the counters to animate after.</summary>
	public static event Action<int, float> OnCurrencyUpdated;
	#endregion

	#region Instance values
	public XDocument xdoc_userData;
	public string userData_XML_Name = DataEncryptor.GetEncryptedString("UserData.xml");
	public XDocument xdoc_levelData;
	public string level_XML_Name = DataEncryptor.GetEncryptedString("LevelData.xml");
	public XDocument Theme_xdoc_levelData;
	public string Theme_level_XML_Name = DataEncryptor.GetEncryptedString("ThemeLevelData.xml");

	public string AppVersion = GameVersion;
	public string PlatForm = "Google";
	public string GAID = string.Empty;
	public string TWITTERLINK = string.Empty;
	public string PayingUserType {
		get { return GetTotalInAppCount() > 0 ? "Paying" : "NonPaying"; }
	}
	public UserAvatar AvatarDetails;
	public List<string> OtherInstalledGames = new List<string>();
	public List<int> HardLevelDataFromList = new List<int>();
	public List<EpisodeLevels> AllEpisodeLastLevelDetails = new List<EpisodeLevels>();
	/// <summary>Episodes shipped with the game, of EpisodeTotalLevels levels each.</summary>
	public int staticEpisodes = 1;
	public int RuntimeEpisodes;
	public int InGameEpisodes = 1;

	public GameAnalyticsSDK.GAInAppCardType UserInAppCardType = GameAnalyticsSDK.GAInAppCardType.Undefined;
	public GameAnalyticsSDK.GAInAppItemType UserInAppItemType = GameAnalyticsSDK.GAInAppItemType.Undefined;
	public int DisplaySessioncount;
	public int TotalDisplaySessionCount = 1;
	public int TotalRequiredSalesCount = 1;
	public bool HasPurchasedPowerBundle;
	public bool doShowUpdateScreen;

	/// <summary>Rewards of the themed gift event and the level they are given at.</summary>
	public string themeRewards = "hammer_1,PlusOne_1,InfiniteLife_1";
	public int themeRewardLevel = 2;

	// Counts a new player starts with.
	public int startCoins = 100;
	public int startPowerCount = 3;
	public int startBoosterCount = 1;
	public const int TotalPowers = 10;

	string runningSpecialTheme = string.Empty;
	#endregion

	#region Boot
	void Awake()
	{
		if (instance != null && instance != this) {
			Destroy(this);
			return;
		}
		instance = this;
		MainScene.dataLoadProgress = 0;
		LoadProfile();
		StartCoroutine(FinishLoading());
	}

	/// <summary>
	/// Reads the profile and its XML files, or makes them for a new player.
	/// </summary>
	void LoadProfile()
	{
		if (AvatarDetails == null)
			AvatarDetails = Resources.Load<UserAvatar>("DataFiles/UserAvatar");

		CountShippedLevels();
		MainScene.dataLoadProgress = 20;

		LoadUserData();
		MainScene.dataLoadProgress = 50;

		LoadLevelData();
		MainScene.dataLoadProgress = 80;

		ThemeAvailble = CurrentTheme != string.Empty && LastUnlokedLevel > UnlockLevelForTheme;
	}

	IEnumerator FinishLoading()
	{
		// One frame for the other managers to wake before the menu starts.
		yield return null;
		FillSpotAdPriorityList();
		MainScene.dataLoadProgress = 100;
		MainScene.isGameLoaded = true;
	}

	/// <summary>
	/// The shipped levels are Resources/Xmls/Levels/Level-1 ... Level-N; each EpisodeTotalLevels
	/// of them make one episode of the map.
	/// </summary>
	void CountShippedLevels()
	{
		int shipped = 0;
		while (Resources.Load("Xmls/Levels/Level-" + (shipped + 1)) != null)
			shipped++;
		shipped = Mathf.Max(1, shipped);
		staticEpisodes = Mathf.Max(1, Mathf.CeilToInt(shipped / (float)EpisodeTotalLevels));
		AllEpisodeLastLevelDetails.Clear();
		for (int episode = 1; episode <= staticEpisodes; episode++) {
			int last = Mathf.Min(episode * EpisodeTotalLevels, shipped);
			AllEpisodeLastLevelDetails.Add(new EpisodeLevels(episode, last - (episode - 1) * EpisodeTotalLevels, last));
		}
		InGameEpisodes = Mathf.Max(InGameEpisodes, staticEpisodes);
		TotalLevels = Mathf.Max(shipped, PlayerPrefs.GetInt("TotalLevels", 0));
	}
	#endregion

	#region User data XML
	/// <summary>
	/// User data format:
	/// &lt;UserData&gt;
	///   &lt;Profile UniqueId CurrentLevel LastUnlockedLevel Coins FreeGold PurchasedGold SpentGold
	///            FirstPlayingDay UserName AvatarId EmailId PreviousFacebookId /&gt;
	///   &lt;Powers&gt;&lt;Power id="1" count="3" /&gt;...&lt;/Powers&gt;
	///   &lt;Themes&gt;&lt;Theme name="Level_5" LastUnlockedLevel="1" TotalLevels="5" /&gt;&lt;/Themes&gt;
	///   &lt;PurchaseDetails&gt;&lt;Purchase ProductId Price CoinBalance Level Time ShopCount Reason /&gt;&lt;/PurchaseDetails&gt;
	///   &lt;SpotAds&gt;&lt;SpotAd GameName PackageName IosAppId IconName BannerName OtherGamePriority ID /&gt;&lt;/SpotAds&gt;
	/// &lt;/UserData&gt;
	/// </summary>
	void LoadUserData()
	{
		xdoc_userData = XMLParser.ParseXML(userData_XML_Name, XMLParser.FileLocation.PersistantResource, true);
		if (xdoc_userData == null || xdoc_userData.Root == null || xdoc_userData.Root.Element("Profile") == null)
			xdoc_userData = CreateNewUserData();

		XElement profile = xdoc_userData.Root.Element("Profile");
		uniqueId = (string)profile.Attribute("UniqueId");
		CurrentLevel = Mathf.Max(1, ((string)profile.Attribute("CurrentLevel")).TryParseInt(1));
		LastUnlokedLevel = Mathf.Max(1, ((string)profile.Attribute("LastUnlockedLevel")).TryParseInt(1));
		CurrencyBalance = ((string)profile.Attribute("Coins")).TryParseInt(0);
		UserName = (string)profile.Attribute("UserName") ?? string.Empty;
		avatarId = ((string)profile.Attribute("AvatarId")).TryParseInt(1);
		UserEmailId = (string)profile.Attribute("EmailId") ?? string.Empty;
		previousFacebookId = (string)profile.Attribute("PreviousFacebookId") ?? string.Empty;
		DateTime day;
		if (DateTime.TryParse((string)profile.Attribute("FirstPlayingDay"), CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
			firstPlayingDay = day;
		PlayerPrefs.SetString("UserUniqueId", uniqueId);
	}

	XDocument CreateNewUserData()
	{
		// A reinstalled game keeps the player's id through the device store.
		string id = PlayerPrefs.GetString("UserUniqueId", string.Empty);
		if (string.IsNullOrEmpty(id))
			id = WebCallBack.instance.Get_StoreData("UserUniqueId", string.Empty);
		if (string.IsNullOrEmpty(id))
			id = Guid.NewGuid().ToString();
		PlayerPrefs.SetString("UserUniqueId", id);
		WebCallBack.instance.Set_StoreData("UserUniqueId", id);

		XElement powers = new XElement("Powers");
		for (int i = 1; i <= TotalPowers; i++)
			powers.Add(new XElement("Power", new XAttribute("id", i), new XAttribute("count", i <= 6 ? startPowerCount : startBoosterCount)));

		XDocument doc = new XDocument(new XElement("UserData",
			new XElement("Profile",
				new XAttribute("UniqueId", id),
				new XAttribute("CurrentLevel", 1),
				new XAttribute("LastUnlockedLevel", 1),
				new XAttribute("Coins", startCoins),
				new XAttribute("FreeGold", startCoins),
				new XAttribute("PurchasedGold", 0),
				new XAttribute("SpentGold", 0),
				new XAttribute("FirstPlayingDay", DateTime.UtcNow.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
				new XAttribute("UserName", string.Empty),
				new XAttribute("AvatarId", 1),
				new XAttribute("EmailId", string.Empty),
				new XAttribute("PreviousFacebookId", string.Empty)),
			powers,
			new XElement("Themes"),
			new XElement("PurchaseDetails"),
			new XElement("SpotAds")));
		XMLParser.SaveXML(doc, userData_XML_Name, true, true);
		return doc;
	}

	XElement ProfileElement {
		get { return xdoc_userData.Root.Element("Profile"); }
	}

	XElement GetOrAddElement(string name)
	{
		XElement element = xdoc_userData.Root.Element(name);
		if (element == null) {
			element = new XElement(name);
			xdoc_userData.Root.Add(element);
		}
		return element;
	}

	static void SetProfileValue(string attribute, object value, bool doSave = true)
	{
		if (instance == null || instance.xdoc_userData == null)
			return;
		instance.ProfileElement.SetAttributeValue(attribute, value);
		if (doSave)
			instance.SaveAllXML(XmlToSave.UserXml);
	}

	static int GetProfileInt(string attribute)
	{
		if (instance == null || instance.xdoc_userData == null)
			return 0;
		return ((string)instance.ProfileElement.Attribute(attribute)).TryParseInt(0);
	}

	public void SaveAllXML(XmlToSave xmlToSave)
	{
		if (GameEditor.withCreator)
			return;
		if (xmlToSave == XmlToSave.UserXml || xmlToSave == XmlToSave.UserAndLevelXml || xmlToSave == XmlToSave.AllXml)
			XMLParser.SaveXML(xdoc_userData, userData_XML_Name, true, true);
		if (xmlToSave == XmlToSave.LevelXml || xmlToSave == XmlToSave.UserAndLevelXml || xmlToSave == XmlToSave.AllXml)
			XMLParser.SaveXML(xdoc_levelData, level_XML_Name, true, true);
		if (xmlToSave == XmlToSave.AllXml && Theme_xdoc_levelData != null)
			XMLParser.SaveXML(Theme_xdoc_levelData, Theme_level_XML_Name, true, true);
	}
	#endregion

	#region Levels
	public static void SetCurrentLevel(int level)
	{
		CurrentLevel = Mathf.Max(1, level);
		// A level of a downloaded episode is played from its downloaded file.
		isRuntimeEpisode = instance != null && instance.GetCurrentRunningSpecialTheme() == string.Empty && UpdateManager.instance != null
			&& UpdateManager.instance.EpisodeDetails.Exists(o => o.EpisodeNumber == instance.GetEpisodeNumberFromLevelNumber(CurrentLevel));
		if (instance != null && instance.GetCurrentRunningSpecialTheme() == string.Empty)
			SetProfileValue("CurrentLevel", CurrentLevel);
	}

	/// <summary>Sets the furthest level the player may play; it never goes past TotalLevels.</summary>
	public static void SetLastUnlokedLevel(int level)
	{
		LastUnlokedLevel = Mathf.Clamp(level, 1, Mathf.Max(1, TotalLevels));
		SetProfileValue("LastUnlockedLevel", LastUnlokedLevel);
		// An open level has its record from then on: the pre-level screen reads its retries.
		if (instance != null && instance.xdoc_levelData != null && instance.GetLevelData(LastUnlokedLevel) == null) {
			LevelData data = new LevelData();
			data.Unique_Id = uniqueId;
			data.LevelNo = LastUnlokedLevel;
			data.EpisodeNumber = instance.GetEpisodeNumberFromLevelNumber(LastUnlokedLevel);
			instance.SaveLevelData(data);
		}
	}

	/// <summary>Raises the number of playable levels (downloaded episodes add to it).</summary>
	public static void SetTotalLevel(int totalLevels)
	{
		if (totalLevels > TotalLevels) {
			TotalLevels = totalLevels;
			PlayerPrefs.SetInt("TotalLevels", TotalLevels);
		}
	}

	/// <summary>
	/// Loads the level results (and the themed ones) from their XML files, making empty files for
	/// a new player.
	/// </summary>
	public void LoadLevelData()
	{
		xdoc_levelData = XMLParser.ParseXML(level_XML_Name, XMLParser.FileLocation.PersistantResource, true);
		if (xdoc_levelData == null || xdoc_levelData.Root == null) {
			xdoc_levelData = new XDocument(new XElement("Levels"));
			XMLParser.SaveXML(xdoc_levelData, level_XML_Name, true, true);
		}
		Theme_xdoc_levelData = XMLParser.ParseXML(Theme_level_XML_Name, XMLParser.FileLocation.PersistantResource, true);
		if (Theme_xdoc_levelData == null || Theme_xdoc_levelData.Root == null) {
			Theme_xdoc_levelData = new XDocument(new XElement("Levels"));
			XMLParser.SaveXML(Theme_xdoc_levelData, Theme_level_XML_Name, true, true);
		}
		levelDetails = xdoc_levelData.Root.Elements("level").Select(o => ReadLevelData(o, string.Empty)).ToList();
		if (runningSpecialTheme != string.Empty)
			GetThemeLevelDetails(runningSpecialTheme);
	}

	/// <summary>
	/// Brings a results list up to date with records that were written to the XML directly
	/// (UpdateXmlData/AddNewDataToXML), keeping the objects already handed out.
	/// </summary>
	void SyncLevelList(bool themed)
	{
		XDocument doc = themed ? Theme_xdoc_levelData : xdoc_levelData;
		if (doc == null || doc.Root == null)
			return;
		List<LevelData> list = themed ? themelevelDetails : levelDetails;
		IEnumerable<XElement> records = doc.Root.Elements("level");
		if (themed)
			records = records.Where(o => (string)o.Attribute("Theme") == runningSpecialTheme);
		foreach (XElement record in records) {
			int levelNo = ((string)record.Attribute("LevelNo")).TryParseInt(0);
			if (!list.Exists(o => o.LevelNo == levelNo))
				list.Add(ReadLevelData(record, themed ? runningSpecialTheme : string.Empty));
		}
	}

	LevelData ReadLevelData(XElement o, string theme)
	{
		Func<string, string> s = (name) => (string)o.Attribute(name);
		Func<string, int> i = (name) => s(name).TryParseInt(0);
		LevelData data = new LevelData();
		data.LevelNo = i("LevelNo");
		data.EpisodeNumber = GetEpisodeNumberFromLevelNumber(data.LevelNo, theme);
		data.Unique_Id = s("Unique_Id") ?? uniqueId;
		data.FB_Id = s("FB_Id") ?? string.Empty;
		data.LevelScore = i("LevelScore");
		data.LevelRetry = i("LevelRetry");
		data.LevelStar = i("LevelStar");
		data.LevelType = s("LevelType") ?? "M";
		data.RemainingMoves = i("RemainingMoves");
		data.status = s("Status").TryParseInt(1);
		data.CompTime = s("CompTime") ?? "0";
		data.StartTime = s("StartTime") ?? "0";
		data.LikeStatus = i("LikeStatus");
		data.RemainingObjectives = s("RemainingObjectives") ?? "0";
		data.StartSession = i("StartSession");
		data.EndSession = i("EndSession");
		data.MultipalRescue = i("MultipalRescue");
		data.TotalCoinsSpend = i("TotalCoinsSpend");
		data.TotalSuccessRescue = i("TotalSuccessRescue");
		data.TotalUsedBoostPower = i("TotalUsedBoostPower");
		data.TotalUsedInGamePower = i("TotalUsedInGamePower");
		data.MaxRescueCount = i("MaxRescueCount");
		data.CoinBalance = i("CoinBalance");
		data.RocketPop = s("RocketPop") ?? "0_0";
		data.ScoopPower = s("ScoopPower") ?? "0_0";
		data.SugarSurge = s("SugarSurge") ?? "0_0";
		data.FreezeBlast = s("FreezeBlast") ?? "0_0";
		data.GlacierMaker = s("GlacierMaker") ?? "0_0";
		data.RainbowPower = s("RainbowPower") ?? "0_0";
		data.PowerPopsicle = s("PowerPopsicle") ?? "0_0";
		data.StripedSlushy = s("StripedSlushy") ?? "0_0";
		data.LifeCoinSpent = i("LifeCoinSpent");
		data.FreeCoins = i("FreeCoins");
		data.FreePowers = i("FreePowers");
		data.FreeRescue = i("FreeRescue");
		data.TotalAdSeen = i("TotalAdSeen");
		data.TrophyEnabled = i("TrophyEnabled");
		data.TrophyStatus = i("TrophyStatus");
		data.Theme = s("Theme") ?? theme;
		return data;
	}

	/// <summary>The saved results of a level (of the themed tournament when theme is set), or null.</summary>
	public LevelData GetLevelData(int levelNo, string theme = "")
	{
		if (string.IsNullOrEmpty(theme))
			return LevelDetails.Find(o => o.LevelNo == levelNo);
		if (theme != runningSpecialTheme)
			GetThemeLevelDetails(theme);
		return ThemelevelDetails.Find(o => o.LevelNo == levelNo);
	}

	/// <summary>
	/// Writes a level's results to its XML record (making the record when new) and keeps the
	/// results list in step.
	/// </summary>
	public void SaveLevelData(LevelData data, string theme = "", bool doSaveXML = true)
	{
		List<LevelData> list = string.IsNullOrEmpty(theme) ? levelDetails : themelevelDetails;
		if (!list.Contains(data)) {
			list.RemoveAll(o => o.LevelNo == data.LevelNo);
			list.Add(data);
		}
		data.Theme = theme ?? string.Empty;
		UpdateXmlData(data, doSaveXML, theme ?? string.Empty);
	}

	/// <summary>The results of the level being played, made when it has none yet.</summary>
	LevelData GetOrCreateCurrentLevelData(out string theme)
	{
		theme = GetCurrentRunningSpecialTheme();
		LevelData data = GetLevelData(CurrentLevel, theme);
		if (data == null) {
			data = new LevelData();
			data.Unique_Id = uniqueId;
			data.FB_Id = FacebookManager.instance != null ? FacebookManager.instance.MeId : string.Empty;
			data.LevelNo = CurrentLevel;
			data.EpisodeNumber = GetEpisodeNumberFromLevelNumber(CurrentLevel, theme);
			data.CoinBalance = CurrencyBalance;
			data.StartSession = SessionManager.instance.SessionCount;
			SaveLevelData(data, theme, false);
		}
		return data;
	}

	/// <summary>
	/// Adds value to one statistic of the level being played and saves it. A power field counts
	/// in its first part ("used_0").
	/// </summary>
	public void UpdateLevelField(UpdatedLevelDataField field, int value)
	{
		string theme;
		LevelData data = GetOrCreateCurrentLevelData(out theme);
		switch (field) {
			case UpdatedLevelDataField.TotalCoinsSpend: data.TotalCoinsSpend += value; break;
			case UpdatedLevelDataField.TotalUsedBoostPower: data.TotalUsedBoostPower += value; break;
			case UpdatedLevelDataField.MultipalRescue: data.MultipalRescue += value; break;
			case UpdatedLevelDataField.TotalSuccessRescue: data.TotalSuccessRescue += value; break;
			case UpdatedLevelDataField.TotalUsedInGamePower: data.TotalUsedInGamePower += value; break;
			case UpdatedLevelDataField.RocketPop: data.RocketPop = AddToPowerField(data.RocketPop, value); break;
			case UpdatedLevelDataField.ScoopPower: data.ScoopPower = AddToPowerField(data.ScoopPower, value); break;
			case UpdatedLevelDataField.SugarSurge: data.SugarSurge = AddToPowerField(data.SugarSurge, value); break;
			case UpdatedLevelDataField.FreezeBlast: data.FreezeBlast = AddToPowerField(data.FreezeBlast, value); break;
			case UpdatedLevelDataField.GlacierMaker: data.GlacierMaker = AddToPowerField(data.GlacierMaker, value); break;
			case UpdatedLevelDataField.RainbowPower: data.RainbowPower = AddToPowerField(data.RainbowPower, value); break;
			case UpdatedLevelDataField.PowerPopsicle: data.PowerPopsicle = AddToPowerField(data.PowerPopsicle, value); break;
			case UpdatedLevelDataField.StripedSlushy: data.StripedSlushy = AddToPowerField(data.StripedSlushy, value); break;
			case UpdatedLevelDataField.LifeCoinSpent: data.LifeCoinSpent += value; break;
			case UpdatedLevelDataField.FreeRescue: data.FreeRescue += value; break;
			case UpdatedLevelDataField.TotalAdSeen: data.TotalAdSeen += value; break;
		}
		SaveLevelData(data, theme);
	}

	static string AddToPowerField(string field, int value)
	{
		string[] parts = (field ?? "0_0").Split('_');
		int used = parts[0].TryParseInt(0) + value;
		return used + "_" + (parts.Length > 1 ? parts[1] : "0");
	}

	/// <summary>Counts coins given for free (rewards) on the level being played.</summary>
	public void UpdateFreeCoinsInLevel(int count)
	{
		string theme;
		LevelData data = GetOrCreateCurrentLevelData(out theme);
		data.FreeCoins += count;
		SaveLevelData(data, theme);
	}

	/// <summary>
	/// Counts powers given for free on the level being played; onLastUnlockedLevel counts them on
	/// the furthest level instead (rewards given on the map).
	/// </summary>
	public void UpdateFreePowersInLevel(int count, bool onLastUnlockedLevel = false)
	{
		LevelData data;
		string theme = string.Empty;
		if (onLastUnlockedLevel) {
			data = GetLevelData(LastUnlokedLevel);
			if (data == null) {
				data = new LevelData();
				data.Unique_Id = uniqueId;
				data.FB_Id = FacebookManager.instance != null ? FacebookManager.instance.MeId : string.Empty;
				data.LevelNo = LastUnlokedLevel;
				data.EpisodeNumber = GetEpisodeNumberFromLevelNumber(LastUnlokedLevel);
			}
		}
		else
			data = GetOrCreateCurrentLevelData(out theme);
		data.FreePowers += count;
		SaveLevelData(data, theme);
	}

	/// <summary>Records the player's like (1) or dislike (-1) of a level.</summary>
	public void SetLevelLikeStatus(int levelNo, int likeStatus)
	{
		string theme = GetCurrentRunningSpecialTheme();
		LevelData data = GetLevelData(levelNo, theme);
		if (data == null)
			return;
		data.LikeStatus = likeStatus;
		SaveLevelData(data, theme);
	}

	/// <summary>
	/// True when a level (or episode) file named name is stored in the persistent folder: among
	/// the downloaded episodes when inEpisodeFolder, else at its top.
	/// </summary>
	public bool CheckIfLevelExists(string name, bool inEpisodeFolder)
	{
		string fileName = DataEncryptor.Encrypt(name + ".xml").Replace('/', '#');
		if (inEpisodeFolder)
			return XMLParser.fileExistsInDirectory(fileName);
		return XMLParser.fileExists(fileName, XMLParser.FileLocation.PersistantResource);
	}

	/// <summary>
	/// Once the player has finished every level there was, newly added levels unlock the next one.
	/// </summary>
	public void UpdateLevelIfCompelteAll()
	{
		LevelData last = GetLevelData(LastUnlokedLevel);
		if (last != null && last.LevelScore > 0 && LastUnlokedLevel < TotalLevels)
			SetLastUnlokedLevel(LastUnlokedLevel + 1);
	}

	public int GetEpisodeNumberFromLevelNumber(int levelNo, string theme = "")
	{
		if (!string.IsNullOrEmpty(theme))
			return 1;
		EpisodeLevels episode = AllEpisodeLastLevelDetails.OrderBy(o => o._episodeNumber).FirstOrDefault(o => levelNo <= o._lastLevelNumber);
		if (episode != null)
			return episode._episodeNumber;
		return Mathf.Max(1, Mathf.CeilToInt(levelNo / (float)EpisodeTotalLevels));
	}
	#endregion

	#region Themed (tournament) levels
	public static void SetThemeLastUnlokedLevel(int level)
	{
		Theme_LastUnlokedLevel = Mathf.Clamp(level, 1, Mathf.Max(1, TotalThemeLevles));
		if (instance != null && instance.runningSpecialTheme != string.Empty)
			instance.SetThemeValue(instance.runningSpecialTheme, "LastUnlockedLevel", Theme_LastUnlokedLevel);
	}

	public static void SetTotalThemeLevels(int totalLevels)
	{
		TotalThemeLevles = Mathf.Max(1, totalLevels);
		if (instance != null && instance.runningSpecialTheme != string.Empty)
			instance.SetThemeValue(instance.runningSpecialTheme, "TotalLevels", TotalThemeLevles);
	}

	XElement GetThemeElement(string themeName)
	{
		XElement themes = GetOrAddElement("Themes");
		XElement theme = themes.Elements("Theme").FirstOrDefault(o => (string)o.Attribute("name") == themeName);
		if (theme == null) {
			theme = new XElement("Theme", new XAttribute("name", themeName), new XAttribute("LastUnlockedLevel", 1), new XAttribute("TotalLevels", 1));
			themes.Add(theme);
		}
		return theme;
	}

	void SetThemeValue(string themeName, string attribute, int value)
	{
		GetThemeElement(themeName).SetAttributeValue(attribute, value);
		SaveAllXML(XmlToSave.UserXml);
	}

	/// <summary>Makes themeName the running themed tournament and loads its level results.</summary>
	public void GetThemeLevelDetails(string themeName)
	{
		runningSpecialTheme = themeName ?? string.Empty;
		PlayerPrefs.SetString("RunningSpecialTheme", runningSpecialTheme);
		themelevelDetails = new List<LevelData>();
		if (Theme_xdoc_levelData != null && runningSpecialTheme != string.Empty) {
			themelevelDetails = Theme_xdoc_levelData.Root.Elements("level")
				.Where(o => (string)o.Attribute("Theme") == runningSpecialTheme)
				.Select(o => ReadLevelData(o, runningSpecialTheme)).ToList();
		}
		if (runningSpecialTheme != string.Empty) {
			XElement theme = GetThemeElement(runningSpecialTheme);
			TotalThemeLevles = ((string)theme.Attribute("TotalLevels")).TryParseInt(1);
			Theme_LastUnlokedLevel = ((string)theme.Attribute("LastUnlockedLevel")).TryParseInt(1);
		}
	}

	/// <summary>The furthest level reached in the themed tournament.</summary>
	public int GetThemeLastLevel(string themeName)
	{
		return ((string)GetThemeElement(themeName).Attribute("LastUnlockedLevel")).TryParseInt(1);
	}

	/// <summary>
	/// The theme of the themed tournament being played (or of the seasonal theme's episode shown),
	/// or empty on the normal map.
	/// </summary>
	public string GetCurrentRunningSpecialTheme()
	{
		if (runningSpecialTheme == string.Empty)
			return string.Empty;
		TournamentManager manager = FindObjectOfType<TournamentManager>();
		if ((manager != null && manager.IsTournamentLevelRunning) || (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode))
			return runningSpecialTheme;
		return string.Empty;
	}

	/// <summary>Forgets every themed tournament's progress.</summary>
	public void DeleteAllProgress_Tournament()
	{
		if (Theme_xdoc_levelData != null) {
			Theme_xdoc_levelData.Root.RemoveNodes();
			XMLParser.SaveXML(Theme_xdoc_levelData, Theme_level_XML_Name, true, true);
		}
		GetOrAddElement("Themes").RemoveNodes();
		SaveAllXML(XmlToSave.UserXml);
		themelevelDetails.Clear();
		runningSpecialTheme = string.Empty;
		PlayerPrefs.DeleteKey("RunningSpecialTheme");
		Theme_LastUnlokedLevel = 1;
		PlayerPrefs.DeleteKey("Tournament_LevelStarted");
		PlayerPrefs.DeleteKey("Tournament_LevelCompleted");
	}

	/// <summary>
	/// Forgets a themed tournament's progress: all of it, or (allLevels false) only the level
	/// that was started and not finished.
	/// </summary>
	public void DeleteLevelProgress_Tournament(TournamentTypes tournamentType, bool allLevels)
	{
		string themeName = tournamentType.ToString();
		int startedLevel = PlayerPrefs.GetInt("Tournament_LevelStarted", 1);
		if (Theme_xdoc_levelData != null) {
			Theme_xdoc_levelData.Root.Elements("level")
				.Where(o => (string)o.Attribute("Theme") == themeName && (allLevels || ((string)o.Attribute("LevelNo")).TryParseInt(0) == startedLevel))
				.Remove();
			XMLParser.SaveXML(Theme_xdoc_levelData, Theme_level_XML_Name, true, true);
		}
		if (themeName == runningSpecialTheme)
			themelevelDetails.RemoveAll(o => allLevels || o.LevelNo == startedLevel);
		if (allLevels) {
			SetThemeValue(themeName, "LastUnlockedLevel", 1);
		}
		else {
			int completed = PlayerPrefs.GetInt("Tournament_LevelCompleted", 1);
			SetThemeValue(themeName, "LastUnlockedLevel", Mathf.Max(1, Mathf.Min(GetThemeLastLevel(themeName), completed)));
			PlayerPrefs.SetInt("Tournament_LevelStarted", completed);
		}
	}

	/// <summary>Ends the repeat round of the level tournament.</summary>
	public void EndRepeatTournamentEvent()
	{
		PlayerPrefs.DeleteKey("LevelTournamentDetails_Repeat");
		PlayerPrefs.DeleteKey("LevelTournamentRewardsDetails_Repeat");
		PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime");
		PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime_Unbiased");
		PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStatus");
	}

	/// <summary>Ends the trophy tournament.</summary>
	public void EndTrophyTournamentEvent()
	{
		PlayerPrefs.DeleteKey("TrophyTournamentEndTime");
		PlayerPrefs.DeleteKey("TrophyEventCompleteUnbiased");
		PlayerPrefs.DeleteKey("TrophyTournamentStartTime");
		PlayerPrefs.DeleteKey("TrophyTournamentStartReward");
		PlayerPrefs.DeleteKey("TrophyLevelStatus");
		PlayerPrefs.DeleteKey("TrophyStatus");
		PlayerPrefs.DeleteKey("TrophyTournamentPopup");
	}
	#endregion

	#region Coins
	/// <summary>
	/// Adds coins. goldType "Free" (rewards) or "Purchased" tells which total they count in.
	/// doSync sends the new balance to the server at once; onComplete runs when saved.
	/// </summary>
	public static void AddCurrency(int amount, bool doSync = true, string goldType = "Free", Action onComplete = null)
	{
		if (amount <= 0)
			return;
		CurrencyBalance += amount;
		SetProfileValue("Coins", CurrencyBalance, false);
		if (goldType == "Purchased")
			SetProfileValue("PurchasedGold", GetPurchasedGold() + amount, false);
		else
			SetProfileValue("FreeGold", GetFreeGold() + amount, false);
		UpdateCurrencyBalance(doSync);
		if (onComplete != null)
			onComplete();
	}

	/// <summary>Takes coins away (never below zero) and counts them as spent.</summary>
	public static void DeductCurrency(int amount, bool doSync = true)
	{
		if (amount <= 0)
			return;
		amount = Mathf.Min(amount, CurrencyBalance);
		CurrencyBalance -= amount;
		SetProfileValue("Coins", CurrencyBalance, false);
		SetProfileValue("SpentGold", GetSpentGold() + amount, false);
		UpdateCurrencyBalance(doSync);
	}

	/// <summary>
	/// Saves the balance, tells the coin counters, and with doSync sends it to the server.
	/// </summary>
	public static void UpdateCurrencyBalance(bool doSync = false, float delay = 0f)
	{
		if (instance != null && instance.xdoc_userData != null)
			instance.SaveAllXML(XmlToSave.UserXml);
		if (OnCurrencyUpdated != null)
			OnCurrencyUpdated(CurrencyBalance, delay);
		if (doSync && Constants.AWSSync && instance != null && instance.isInternetAvailable() && DataBaseManager.instance != null)
			DataBaseManager.instance.UpdateUserGold();
	}

	/// <summary>Replaces the balance with the server's (doSync false) or sends it back.</summary>
	public static void ResetCurrency(int balance, bool doSync = true)
	{
		CurrencyBalance = Mathf.Max(0, balance);
		SetProfileValue("Coins", CurrencyBalance, false);
		UpdateCurrencyBalance(doSync);
	}

	public static void ResetFreeGold(int value, bool doSave = true)
	{
		SetProfileValue("FreeGold", value, doSave);
	}

	public static void ResetPurchasedGold(int value, bool doSave = true)
	{
		SetProfileValue("PurchasedGold", value, doSave);
	}

	public static void ResetSpentGold(int value, bool doSave = true)
	{
		SetProfileValue("SpentGold", value, doSave);
	}

	public static int GetFreeGold()
	{
		return GetProfileInt("FreeGold");
	}

	public static int GetPurchasedGold()
	{
		return GetProfileInt("PurchasedGold");
	}

	public static int GetSpentGold()
	{
		return GetProfileInt("SpentGold");
	}

	/// <summary>
	/// Gives what a bought product holds: coins (reward type "coins"/"coin"/"gold"), powers
	/// ("power_N" or "N"), infinite lives in hours ("InfiniteLife"/"life").
	/// </summary>
	public static void ProcessInAppCoins(SkuData skuData)
	{
		if (skuData == null || skuData.purchaserewardsdata == null)
			return;
		foreach (PurchaseRewards reward in skuData.purchaserewardsdata) {
			string type = (reward.rewardtype ?? string.Empty).Trim().ToLowerInvariant();
			if (type == "coins" || type == "coin" || type == "gold")
				AddCurrency(reward.rewardvalue, false, "Purchased");
			else {
				// "power-N" is power N; "power-20" is infinite life, in hours.
				int powerId = type.StartsWith("power") ? type.Substring(5).TrimStart('-', '_').TryParseInt(0) : 0;
				if (powerId == 20 || type == "infinitelife" || type == "life")
					instance.InFinteLife(reward.rewardvalue * 3600);
				else if (powerId >= 1 && powerId <= TotalPowers) {
					instance.SetPowerCount(powerId, instance.GetPowerCount(powerId) + reward.rewardvalue, false);
					instance.HasPurchasedPowerBundle = true;
				}
			}
		}
		instance.SaveAllXML(XmlToSave.UserXml);
		UpdateCurrencyBalance(true);
	}
	#endregion

	#region Powers and lives
	XElement GetPowerElement(int powerId)
	{
		XElement powers = GetOrAddElement("Powers");
		XElement power = powers.Elements("Power").FirstOrDefault(o => ((string)o.Attribute("id")).TryParseInt(0) == powerId);
		if (power == null) {
			power = new XElement("Power", new XAttribute("id", powerId), new XAttribute("count", 0));
			powers.Add(power);
		}
		return power;
	}

	public int GetPowerCount(int powerId)
	{
		return ((string)GetPowerElement(powerId).Attribute("count")).TryParseInt(0);
	}

	/// <summary>Sets how many of a power the player has; doSave false leaves saving to the caller.</summary>
	public void SetPowerCount(int powerId, int count, bool doSave = true)
	{
		GetPowerElement(powerId).SetAttributeValue("count", Mathf.Max(0, count));
		if (doSave)
			SaveAllXML(XmlToSave.UserXml);
	}

	public PowerData GetPowerDetails(int powerId)
	{
		if (powerId < 1 || powerId > TotalPowers)
			return null;
		return new PowerData(powerId, GetPowerCount(powerId));
	}

	/// <summary>Gives infinite lives for this many seconds more.</summary>
	public void InFinteLife(int seconds)
	{
		if (seconds <= 0)
			return;
		DateTime now = DateTime.UtcNow;
		DateTime end = GetInfiniteLifeEnd();
		if (end < now)
			end = now;
		end = end.AddSeconds(seconds);
		PlayerPrefs.SetString("InfinteEnergyEndTime", end.ToString("o", CultureInfo.InvariantCulture));
		PlayerPrefs.SetString("InfinteEnergyTimerState", "started");
		PlayerPrefs.Save();
	}

	DateTime GetInfiniteLifeEnd()
	{
		DateTime end;
		if (DateTime.TryParse(PlayerPrefs.GetString("InfinteEnergyEndTime", string.Empty), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out end))
			return end.ToUniversalTime();
		return DateTime.MinValue;
	}

	/// <summary>Seconds of infinite lives left, 0 when none.</summary>
	public int GetInfiniteLifeSecondsLeft()
	{
		double left = (GetInfiniteLifeEnd() - DateTime.UtcNow).TotalSeconds;
		return left > 0 ? (int)Math.Ceiling(left) : 0;
	}

	/// <summary>Gives a reward won in an event or tournament.</summary>
	public void UpdateCollectedRewards(GameRewardType rewardType, int value, int minutes = 0)
	{
		switch (rewardType) {
			case GameRewardType.Coin:
				AddCurrency(value, true, "Free");
				return;
			case GameRewardType.InfiniteLife:
				InFinteLife(value * 3600 + minutes * 60);
				return;
			case GameRewardType.PlusOne: AddPowers(1, value); break;
			case GameRewardType.hammer: AddPowers(2, value); break;
			case GameRewardType.FillTray: AddPowers(4, value); break;
			case GameRewardType.Bomb: AddPowers(5, value); break;
			case GameRewardType.PlusPower: AddPowers(6, value); break;
			case GameRewardType.Rainbow: AddPowers(7, value); break;
			case GameRewardType.BombPlus: AddPowers(8, value); break;
			case GameRewardType.Rocket: AddPowers(9, value); break;
			case GameRewardType.BombStripe: AddPowers(10, value); break;
			default:
				Debug.Log("UserProfile: reward " + rewardType + " is used in the level, not kept");
				return;
		}
		UpdateFreePowersInLevel(value, true);
	}

	void AddPowers(int powerId, int value)
	{
		SetPowerCount(powerId, GetPowerCount(powerId) + value);
	}
	#endregion

	#region Shop, in-app and playing day
	public static int GetShopOpenCount()
	{
		return PlayerPrefs.GetInt("ShopOpenCount", 0);
	}

	public void UpdateShopOpenCount()
	{
		PlayerPrefs.SetInt("ShopOpenCount", GetShopOpenCount() + 1);
		PlayerPrefs.SetInt("ShopCountBeforePurchase", GetShopCountBeforePurchase() + 1);
	}

	/// <summary>Shop visits since the last purchase.</summary>
	public int GetShopCountBeforePurchase()
	{
		return PlayerPrefs.GetInt("ShopCountBeforePurchase", 0);
	}

	public void ResetShopCountOnPurchase()
	{
		PlayerPrefs.SetInt("ShopCountBeforePurchase", 0);
	}

	public static int GetTotalInAppCount()
	{
		return PlayerPrefs.GetInt("TotalInAppCount", 0);
	}

	public void UpdateTotalInAppCount()
	{
		PlayerPrefs.SetInt("TotalInAppCount", GetTotalInAppCount() + 1);
		PlayerPrefs.SetString("InAppPurchasedDay", DateTime.UtcNow.ToString());
	}

	/// <summary>Records a purchase in the user data.</summary>
	public void CreatePurchaseDetailsNode(string productId, string price, int coinBalance, int reasonId = 0)
	{
		GetOrAddElement("PurchaseDetails").Add(new XElement("Purchase",
			new XAttribute("ProductId", productId ?? string.Empty),
			new XAttribute("Price", price ?? string.Empty),
			new XAttribute("CoinBalance", coinBalance),
			new XAttribute("Level", LastUnlokedLevel),
			new XAttribute("Time", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)),
			new XAttribute("ShopCount", GetShopCountBeforePurchase()),
			new XAttribute("Reason", reasonId)));
		SaveAllXML(XmlToSave.UserXml);
	}

	/// <summary>Logs a purchase to analytics, with the screen it came from.</summary>
	public void FlurryForInapp(string productId, string fromScreen, int reasonId = 0)
	{
		if (FlurryController.instance == null)
			return;
		FlurryController.instance.LogFlurryEvent("Inapp_Purchase_" + productId, "Screen", fromScreen + "_" + reasonId + "_Level_" + LastUnlokedLevel, FlurryController.AnalyticsPlatforms.Flurry);
	}

	/// <summary>The first day the player played, as the server stores it.</summary>
	public void SetPlayingDay(string day)
	{
		DateTime parsed;
		if (!DateTime.TryParse(day, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
			return;
		firstPlayingDay = parsed.Date;
		SetProfileValue("FirstPlayingDay", firstPlayingDay.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
	}

	/// <summary>Which day of play this is: 1 on the first day.</summary>
	public int GetPlayingDay()
	{
		return Mathf.Max(1, (int)(DateTime.UtcNow.Date - firstPlayingDay.Date).TotalDays + 1);
	}
	#endregion

	#region Time and network
	/// <summary>Now in UTC: the server's clock, or the device's unbiased clock while offline.</summary>
	public DateTime GetCurrentTime()
	{
		if (IpAddressManager.instance.isLocalTimeUsed)
			return UnbiasedTime.Instance.Now().ToUniversalTime();
		return IpAddressManager.instance.GetCurrentServerTime();
	}

	/// <summary>
	/// When an event ends. Offline, the end kept on the device clock (under unbiasedKey) is
	/// used when there is one; otherwise the stored server time.
	/// </summary>
	public DateTime GetEventCompletionTime(string serverTime, string unbiasedKey)
	{
		DateTime result;
		if (IpAddressManager.instance.isLocalTimeUsed && PlayerPrefs.HasKey(unbiasedKey) && DateTime.TryParse(PlayerPrefs.GetString(unbiasedKey), out result))
			return result;
		if (DateTime.TryParse(serverTime, out result))
			return result;
		return GetCurrentTime();
	}

	/// <summary>True when the game can reach its server (a server address is set on this machine).</summary>
	public bool isInternetAvailable()
	{
		return IpAddressManager.instance.HasNetwork;
	}

	public string GetEncryptedString(string name)
	{
		return DataEncryptor.GetEncryptedString(name);
	}

	public void OpenApplicationReviewPage()
	{
		PlayerPrefs.SetInt("ReviewPageOpened", 1);
		Application.OpenURL(IpAddressManager.BaseURL + "review");
	}
	#endregion

	#region Name and avatar
	/// <summary>The player's short id: the first part of the unique id.</summary>
	public string GetShortUniqueId()
	{
		string id = uniqueId ?? string.Empty;
		int colon = id.IndexOf(':');
		if (colon >= 0)
			id = id.Substring(colon + 1);
		id = id.Replace("-", string.Empty);
		return "Player" + (id.Length > 6 ? id.Substring(0, 6) : id).ToUpperInvariant();
	}

	/// <summary>
	/// The name to show: the one the player set, else the Facebook name, else "Guest User"
	/// (guestName) or the short id.
	/// </summary>
	public string GetUserName(bool guestName = true)
	{
		if (!string.IsNullOrEmpty(UserName))
			return UserName;
		if (FacebookManager.instance != null && FacebookManager.instance.isUserLoggedIn() && !string.IsNullOrEmpty(FacebookManager.instance.MeName))
			return FacebookManager.instance.MeName;
		return guestName ? "Guest User" : GetShortUniqueId();
	}

	/// <summary>The name shown on the avatar screen: empty while the player is a guest.</summary>
	public string GetUserNameAvatar()
	{
		string name = GetUserName(true);
		return name == "Guest User" ? string.Empty : name;
	}

	public void SetUserName(string name)
	{
		UserName = name ?? string.Empty;
		PlayerPrefs.SetInt("AvatarID", avatarId);
		ProfileElement.SetAttributeValue("AvatarId", avatarId);
		SetProfileValue("UserName", UserName);
	}
	#endregion

	#region Cross promotion
	/// <summary>Reads the saved order of the other games' banners.</summary>
	public void FillSpotAdPriorityList()
	{
		SpotAdPriorityList = GetOrAddElement("SpotAds").Elements("SpotAd").Select(o => new OtherGamesBanner {
			GameName = (string)o.Attribute("GameName"),
			PackageName = (string)o.Attribute("PackageName"),
			IosAppId = (string)o.Attribute("IosAppId"),
			IconName = (string)o.Attribute("IconName") ?? string.Empty,
			BannerName = (string)o.Attribute("BannerName") ?? string.Empty,
			OtherGamePriority = (string)o.Attribute("OtherGamePriority"),
			ID = ((string)o.Attribute("ID")).TryParseInt(0)
		}).OrderBy(o => o.ID).ToList();
	}

	/// <summary>Keeps the other games' banners, in this order, in the user data.</summary>
	public void AddDataToSpotAdXML(List<OtherGamesBanner> banners)
	{
		SpotAdPriorityList = banners ?? new List<OtherGamesBanner>();
		XElement spotAds = GetOrAddElement("SpotAds");
		spotAds.RemoveNodes();
		foreach (OtherGamesBanner banner in SpotAdPriorityList) {
			spotAds.Add(new XElement("SpotAd",
				new XAttribute("GameName", banner.GameName ?? string.Empty),
				new XAttribute("PackageName", banner.PackageName ?? string.Empty),
				new XAttribute("IosAppId", banner.IosAppId ?? string.Empty),
				new XAttribute("IconName", banner.IconName ?? string.Empty),
				new XAttribute("BannerName", banner.BannerName ?? string.Empty),
				new XAttribute("OtherGamePriority", banner.OtherGamePriority ?? string.Empty),
				new XAttribute("ID", banner.ID)));
		}
		SaveAllXML(XmlToSave.UserXml);
	}
	#endregion
}
