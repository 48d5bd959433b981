/*
 * Plain data holders for a game's player records, with constructors and no other methods.
 * LevelData, UsersProfileData, UserPurchaseDetails and UserEmailData carry AWS SDK DynamoDB
 * object-persistence attributes, which let a DynamoDB context map each class to the table named in
 * its DynamoDBTable attribute, keyed by the member marked as hash key. FriendsAllData and
 * LevelUpdateData carry no table attribute. Several classes hold the same player fields
 * (Unique_Id, FB_Id, LastUnlockedLevel, Gold), but nothing here keeps those copies in step.
 */
using System;
using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// Friends all data.
/// </summary>
public class FriendsAllData {

	/// <summary>
	/// Leaves every member at its default, so strings are null and ints are 0 until a caller sets
	/// them.
	/// </summary>
	public FriendsAllData ()  
	{
	}

	/// <summary>
	/// Sets only the id and name; LastUnlockedLevel and Gold stay 0 and Unique_Id stays null.
	/// </summary>
	public FriendsAllData(string facebook_id, string name)  
	{
		FB_Id=facebook_id;
		Name = name;
	}

	/// <summary>
	/// Overload chosen by the second argument's type: ("x", 5) lands here, while ("x", "5") picks
	/// the name overload above.
	/// </summary>
	public FriendsAllData(string _FB_Id, int _LastUnlockedLevel)  
	{
		FB_Id=_FB_Id;
		LastUnlockedLevel = _LastUnlockedLevel;
	}

	public string FB_Id { get; set;}
	public int LastUnlockedLevel { get; set; }
	public string Name { get; set; }
	public string Unique_Id { get; set; }
    public int Gold { get; set; }
}

/// <summary>
/// The composite key of Unique_Id plus LevelNo gives one item per player per level, so saving the
/// same pair again addresses the same item rather than adding a row.
/// </summary>
[DynamoDBTable("icecreame_paradise_leveldata")]
public class LevelData{
	
	[DynamoDBHashKey]   // Hash key.
	public string Unique_Id { get; set; }

	/// <summary>
	/// LevelNo orders a player's level items under one Unique_Id.
	/// </summary>
	[DynamoDBRangeKey]  // Range key.
	public int LevelNo { get; set; }

	[DynamoDBProperty] 
	public int EpisodeNumber { get; set; }

	[DynamoDBProperty] 
	public int LevelStar { get; set; }
	[DynamoDBProperty] 
	public int status { get; set; }
	[DynamoDBProperty] 
	public int LevelScore { get; set; }
	[DynamoDBProperty] 
	public int LevelRetry { get; set; }
	[DynamoDBProperty] 
	public string LevelType { get; set; }
	[DynamoDBProperty] 
	public int RemainingMoves { get; set; }
	[DynamoDBProperty] 
	public string StartTime { get; set; }
	[DynamoDBProperty] 
	public string CompTime { get; set; }
	[DynamoDBProperty] 
	public string FB_Id { get; set; }
	[DynamoDBProperty] 
	public int LikeStatus { get; set; }
	[DynamoDBProperty] 
	public string RemainingObjectives { get; set; }
	[DynamoDBProperty] 
	public int StartSession { get; set; }
	[DynamoDBProperty] 
	public int EndSession { get; set; }
	[DynamoDBProperty] 
	public int TotalCoinsSpend { get; set; }
	[DynamoDBProperty] 
	public int TotalUsedBoostPower { get; set; }
	[DynamoDBProperty] 
	public int MultipalRescue { get; set; }	
	[DynamoDBProperty] 
	public int TotalSuccessRescue { get; set; }
	[DynamoDBProperty] 
	public int TotalUsedInGamePower { get; set; }
	[DynamoDBProperty] 
	public int MaxRescueCount { get; set; }

	[DynamoDBProperty] 
	public int CoinBalance { get; set; }
	[DynamoDBProperty] 
	public int LifeCoinSpent { get; set; } 
	
	[DynamoDBProperty] 
	public string RocketPop { get; set; }
	[DynamoDBProperty] 
	public string ScoopPower { get; set; }
	[DynamoDBProperty] 
	public string SugarSurge { get; set; }	
	[DynamoDBProperty] 
	public string FreezeBlast { get; set; }	
	[DynamoDBProperty] 
	public string GlacierMaker { get; set; }
	[DynamoDBProperty] 
	public string RainbowPower { get; set; }	
	[DynamoDBProperty] 
	public string PowerPopsicle { get; set; }	
	[DynamoDBProperty] 
	public string StripedSlushy { get; set; }
	
	[DynamoDBProperty] 
	public int FreeCoins { get; set; }	
	[DynamoDBProperty] 
	public int FreePowers { get; set; }	
	[DynamoDBProperty] 
	public int FreeRescue { get; set; }	
	[DynamoDBProperty] 
	public int TotalAdSeen { get; set; }
	[DynamoDBProperty] 
	public int TrophyEnabled { get; set; }
	[DynamoDBProperty] 
	public int TrophyStatus { get; set; }
	
	/// <summary>
	/// Unlike its neighbours it has no DynamoDBProperty attribute; it defaults to an empty string,
	/// or to the optional _Theme argument in the other constructors.
	/// </summary>
	public string Theme { get; set; }

	/// <summary>
	/// Seeds placeholder values: "0" for the time and objective strings, "M" for LevelType, and
	/// status 1. Unique_Id, FB_Id and LevelNo are left null or 0, so the key must be set before an
	/// item can be stored.
	/// </summary>
	public LevelData(){

		LevelStar=0;
		status=1;
		LevelScore=0;
		LevelRetry=0;
		LevelType="M";
		RemainingMoves=0;
		LikeStatus = 0;
		StartTime="0";					// 14/05/2015 17:45:00
		CompTime="0";
		RemainingObjectives="0";
		StartSession=0;
		EndSession=0;
		TotalCoinsSpend=0;
		TotalUsedBoostPower=0;
		MultipalRescue=0;
		TotalSuccessRescue=0;
		TotalUsedInGamePower=0;
		MaxRescueCount=0;
		
		CoinBalance=0;
		RocketPop="0_0";
		ScoopPower="0_0";
		SugarSurge="0_0";
		FreezeBlast="0_0";
		GlacierMaker="0_0";
		RainbowPower="0_0";
		PowerPopsicle="0_0";
		StripedSlushy="0_0";
		LifeCoinSpent=0;
		Theme = string.Empty;

		FreeCoins=0;
		FreePowers=0;
		FreeRescue=0;
		TotalAdSeen=0;
		
		TrophyEnabled=0;
		TrophyStatus=0;
	}

	/// <summary>
	/// Does not chain to the parameterless constructor, so status, EpisodeNumber, CoinBalance, the
	/// Free and Trophy counters and TotalAdSeen stay 0. The eight power strings stay null instead
	/// of "0_0".
	/// </summary>
	public LevelData(string uniqueId, string fbId,int _levelNo, int _star, int _score, int _retry,string _type,int _remainingMoves,string _startTime,string _completeTime,int _likeStatus,string _remainingObjectives, int _startSession,
	                 int _endsession, int _MultipalRescue, int _TotalCoinsSpend, int _TotalSuccessRescue, int _TotalUsedBoostPower,int _TotalUsedInGamePower,int _MaxRescueCount,string _Theme="")  {
	
		Unique_Id=uniqueId;
		FB_Id=fbId;
		LevelNo =_levelNo;
		LevelStar = _star;
		LevelScore = _score;
		LevelRetry = _retry;
		LevelType = _type;
		RemainingMoves = _remainingMoves;
		StartTime = _startTime;					// 14/05/2015 17:45:00
		CompTime = _completeTime;
		LikeStatus = _likeStatus;
		RemainingObjectives = _remainingObjectives;
		StartSession =_startSession;
		EndSession=_endsession;
		MultipalRescue =_MultipalRescue;
		TotalCoinsSpend=_TotalCoinsSpend;
		TotalSuccessRescue=_TotalSuccessRescue;
		TotalUsedBoostPower=_TotalUsedBoostPower;
		TotalUsedInGamePower =_TotalUsedInGamePower;
		MaxRescueCount=_MaxRescueCount;
		Theme = _Theme;
	}


	/// <summary>
	/// Same as the overload above, plus EpisodeNumber and status. Coin, power, ad and trophy fields
	/// are still left at their defaults, and the power strings are null.
	/// </summary>
	public LevelData(int _episodeNumber, string _uniqueId, string _fbId,int _levelNo, int _star,int _status, int _score, int _retry,string _type,int _remainingMoves,string _startTime,
	                 string _completeTime,int _likeStatus,string _remainingObjectives, int _startSession, int _endsession, int _MultipalRescue, int _TotalCoinsSpend, 
	                 int _TotalSuccessRescue, int _TotalUsedBoostPower,int _TotalUsedInGamePower,int _MaxRescueCount,string _Theme="")
	{
		EpisodeNumber=_episodeNumber;
		Unique_Id=_uniqueId;
		FB_Id=_fbId;
		LevelNo =_levelNo;
		LevelStar = _star;
		status = _status;
		LevelScore = _score;
		LevelRetry = _retry;
		LevelType = _type;
		RemainingMoves = _remainingMoves;
		StartTime = _startTime;					// 14/05/2015 17:45:00
		CompTime = _completeTime;
		LikeStatus = _likeStatus;
		RemainingObjectives = _remainingObjectives;
		StartSession =_startSession;
		EndSession=_endsession;
		MultipalRescue =_MultipalRescue;
		TotalCoinsSpend=_TotalCoinsSpend;
		TotalSuccessRescue=_TotalSuccessRescue;
		TotalUsedBoostPower=_TotalUsedBoostPower;
		TotalUsedInGamePower =_TotalUsedInGamePower;
		MaxRescueCount=_MaxRescueCount;
		Theme = _Theme;

	}
}


/// <summary>
/// Keyed by Unique_Id alone, so a player has at most one profile item.
/// </summary>
[DynamoDBTable("icecreame_paradise_userprofile")]
public class UsersProfileData{
	
	[DynamoDBHashKey]   // Hash key.
	public string Unique_Id { get; set; }
	[DynamoDBProperty]
	public int LastUnlockedLevel { get; set; }
	[DynamoDBProperty]
	public int Gold { get; set; }
	[DynamoDBProperty]
	public int FreeGold { get; set; }
	[DynamoDBProperty]
	public int PurchasedGold { get; set; }
	[DynamoDBProperty]
	public int SpentGold { get; set; }	
	[DynamoDBProperty]
	public string SellType { get; set; }
	[DynamoDBProperty]
	public string UserType { get; set; }
	[DynamoDBProperty]
	public string FB_Id { get; set; }
	[DynamoDBProperty]
	public int Power1 { get; set; }
	[DynamoDBProperty]
	public int Power2 { get; set; }
	[DynamoDBProperty]
	public int Power3 { get; set; }
	[DynamoDBProperty]
	public int Power4 { get; set; }
	[DynamoDBProperty]
	public int Power5 { get; set; }
	[DynamoDBProperty] 
	public int Power6 { get; set; }
	[DynamoDBProperty] 
	public int Power7 { get; set; }
	[DynamoDBProperty] 
	public int Power8 { get; set; }
	[DynamoDBProperty] 
	public int Power9 { get; set; }
	[DynamoDBProperty] 
	public int Power10 { get; set; }
	[DynamoDBProperty]
	public string FirstPlayingDay { get; set; }
	[DynamoDBProperty]
	public int ShopOpenCount {get;set;}
	[DynamoDBProperty]
	public string UserName { get; set; }
	[DynamoDBProperty]
	public string GAID { get; set; }
	[DynamoDBProperty]
	public string IDFA { get; set; }
	[DynamoDBProperty]
	public string PushWooshId { get; set; }
	[DynamoDBProperty]
	public string OneSignalId { get; set; }
	[DynamoDBProperty]
	public int TotalInAppCount { get; set; }
	[DynamoDBProperty]
	public string Version { get; set; }
	[DynamoDBProperty]
	public string PlatForm { get; set; }
    [DynamoDBProperty]
    public string EmailId { get; set; }
    [DynamoDBProperty]
    public int LastLevelRetry {get;set;}
    [DynamoDBProperty]
    public string LastPlayedDate { get; set; }
    [DynamoDBProperty]
    public string DeviceInfo { get; set; }
    [DynamoDBProperty]
    public int TotalRescueCount { get; set; }
    [DynamoDBProperty]
    public int TotalMultiRescueCount { get; set; }
    [DynamoDBProperty]
    public string XmlName { get; set; }
    [DynamoDBProperty]
    public int GoldsToAdd { get; set; }
    [DynamoDBProperty]
    public string LanguageCode { get; set; }
    [DynamoDBProperty]
    public string InstalledGames { get; set; }
    [DynamoDBProperty]
    public int ShowAds { get; set; }
    [DynamoDBProperty]
    public int IsAdEnabledFromServer { get; set; }
    [DynamoDBProperty]
    public int UserOfferId { get; set; }
    [DynamoDBProperty]
    public string UserOfferStartDate { get; set; }
    /// <summary>
    /// The only float among the ad counters; it is stored as given, not computed from TotalAdsShown
    /// and the session counts.
    /// </summary>
    [DynamoDBProperty]
    public float AvgAdsPerSession { get; set; }
    [DynamoDBProperty]
    public int TotalAdsShown { get; set; }
    [DynamoDBProperty]
    public int NewSessionsForAds { get; set; }
	[DynamoDBProperty]
	public string InstalledVersion { get; set; }
	[DynamoDBProperty]
	public string FirstEntryDate { get; set; }
	[DynamoDBProperty]
	public string UpdateDate { get; set; }
	[DynamoDBProperty]
	public string UpdateDateTime { get; set; }
	[DynamoDBProperty]
	public string IpAddress { get; set; }
	[DynamoDBProperty]
	public string CountryCode { get; set; }
	[DynamoDBProperty]
	public string IsGenuineCheckAvailable { get; set; }
	[DynamoDBProperty]
	public string IsGenuine { get; set; }
	[DynamoDBProperty]
	public string LicenseStatusCode { get; set; }
	[DynamoDBProperty]
	public string LicenseErrorCode { get; set; }
	[DynamoDBProperty]
	public string CurrentLeague { get; set; }

	/// <summary>
	/// Empty constructor; every member stays null or 0.
	/// </summary>
	public UsersProfileData(){
			
	}

	/// <summary>
	/// The trailing parameters are optional: new UsersProfileData("u", 3, 100, "f", "d", 0) gives
	/// FreeGold, PurchasedGold and SpentGold 0, SellType "0" and UserType "N". Every other property
	/// is left null or 0.
	/// </summary>
	public UsersProfileData(string uniqueId,int lastUnlockedLevel, int gold,string fbId, string firstplayingtime, int shopOpenCount,int freeGold = 0, int purchaseGold = 0, int spentGold = 0, string sellType = "0", string userType = "N") {
		Unique_Id = uniqueId;
		LastUnlockedLevel=lastUnlockedLevel;
		Gold = gold;
		FreeGold = freeGold;
		PurchasedGold = purchaseGold;
		SpentGold = spentGold;
		SellType = sellType;
		UserType = userType;
		FB_Id=fbId;
		FirstPlayingDay =firstplayingtime;
		ShopOpenCount=shopOpenCount;
	}
	
}


/// <summary>
/// Keyed by Order_Id, so each order is its own item. Unique_Id is an ordinary attribute here, so
/// finding a player's orders cannot use the key.
/// </summary>
[DynamoDBTable("icecreame_paradise_purchasedetails")]
public class UserPurchaseDetails{

	[DynamoDBHashKey]   
	public string Order_Id { get; set; }
	[DynamoDBProperty]
	public string Unique_Id { get; set; }
	/// <summary>
	/// Amount is kept as a string alongside the float USDAmount, and this class does not convert
	/// between them.
	/// </summary>
	[DynamoDBProperty] 
	public string Amount{ get; set; }
	[DynamoDBProperty] 
	public string CurrancyCode{ get; set; }
	[DynamoDBProperty] 
	public string PurchaseDate{ get; set; }
	[DynamoDBProperty]
	public int Gold { get; set; }
	[DynamoDBProperty]
	public string InAppType{ get; set; }
	[DynamoDBProperty] 
	public string Plateform{ get; set; }
	[DynamoDBProperty] 
	public int PlayingDay{ get; set; }
	/// <summary>
	/// ProcessComplete and Verified are plain ints; nothing here limits their values.
	/// </summary>
	[DynamoDBProperty] 
	public int ProcessComplete { get; set; }
	[DynamoDBProperty] 
	public string ProcessType { get; set; }
	[DynamoDBProperty] 
	public int SessionCount { get; set; }
	[DynamoDBProperty] 
	public int ShopOpenCount { get; set; }
	[DynamoDBProperty] 
	public float USDAmount { get; set; }
	[DynamoDBProperty] 
	public int Verified { get; set; }
	[DynamoDBProperty] 
	public int LastUnlockedLevel { get; set; }
	[DynamoDBProperty] 
	public int FBLogin { get; set; }
	[DynamoDBProperty] 
	public int LastLevelRetry { get; set; }
	[DynamoDBProperty] 
	public string EventName { get; set; }
	[DynamoDBProperty] 
	public string Sku { get; set; }
	

	public UserPurchaseDetails(){

	}
}

/// <summary>
/// Public fields with no DynamoDB attributes; nothing in this code stores this class in a table.
/// </summary>
public class LevelUpdateData{
	
	/// <summary>
	/// The version counter for the list in xmlnames. The three per-store version strings below are
	/// held separately from it.
	/// </summary>
	public int levelupdateversion;
	public int id;
	public string[] xmlnames;
	public int forceupdate;
	public string googlegameversion;
	public string iosgameversion;
	public string amazongameversion;
	public LevelUpdateData()
	{
		
	}
	
	/// <summary>
	/// Copies its arguments into the matching fields and assigns nothing else. The array is stored
	/// as the same reference the caller passed, so later changes to it show through xmlnames.
	/// </summary>
	public LevelUpdateData(int _levelupdateversion,int _id,string[] _xmlnames,string _gameversion,int _forceupdate, string _googlegameversion,string _iosgameversion,string _amazongameversion)  
	{
		levelupdateversion = _levelupdateversion;
		id=_id;
		xmlnames = _xmlnames;
		forceupdate=_forceupdate;
		googlegameversion = _googlegameversion;
		iosgameversion = _iosgameversion;
		amazongameversion = _amazongameversion;
	}
}


/// <summary>
/// Maps public fields rather than properties, and the email address is the hash key, so each
/// address matches at most one item.
/// </summary>
[DynamoDBTable("icecreame_paradise_useremaildata")]
public class UserEmailData{

	[DynamoDBHashKey]   // Hash key.
	public string Email_Id ;
	[DynamoDBProperty]
	public string Password;
	[DynamoDBProperty]
	public string Unique_Id ;
	/// <summary>
	/// Verified is a plain int flag; nothing here limits its values.
	/// </summary>
	[DynamoDBProperty]
	public int Verified;

	public UserEmailData()
	{
		
	}

	/// <summary>
	/// Assigns all four fields directly, with no checks on any of them.
	/// </summary>
	public UserEmailData(string _emailId,string _password,string _uniqueId,int _verified)
	{
		Email_Id = _emailId;
		Password=_password;
		Unique_Id=_uniqueId;
		Verified=_verified;
	}

}
