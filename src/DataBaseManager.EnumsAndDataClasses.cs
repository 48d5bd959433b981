/*
 * Holds the response codes, category values and lookup keys used by the DataBaseManager partial
 * class, plus two record types. PayingUserData is mapped by the AWS DynamoDB object-persistence
 * attributes: Unique_Id is the table's hash key and each property marked as a DynamoDB property is
 * stored as an item attribute under its own name. FriendsLevelData has no mapping attributes and
 * just carries a friend's level score.
 */
using Amazon.DynamoDBv2.DataModel;

using UnityEngine;
using System;

public partial class DataBaseManager : MonoBehaviour
{
    /// <summary>
    /// Numbered explicitly from 0 to 5, so RequestSuccessfullyDone is also the value of an
    /// uninitialised field of this type.
    /// </summary>
    public enum UserCustomLoginResponse
    {
        RequestSuccessfullyDone   = 0,
        UserNotExists             = 1,
        UserExists                = 2,
        VerificationNotDone       = 3,
        WrongPassword             = 4,
        ConnectionError           = 5
    }

    /// <summary>
    /// Starts at 1, so default(ThemeSaleConditions), which is 0, matches no named member and can
    /// signal that no condition was set; the same holds for the other enums here that start at 1.
    /// </summary>
    public enum ThemeSaleConditions
    {
        Non_Paying = 1,
        Paying_4_99 = 2,
        Paying_9_99 = 3,
        Paying_19_99 = 4,
        Paying_49_99 = 5,
        Paying_79_99 = 6
    }

    public enum OfferPurchasedFrom
    {
        OfferPopup = 1,
        LevelCompleteBanner = 2,
        LevelFailBanner = 3,
        ShopScreen = 4
    }

    public enum LevelLoadCondition
    {
        Paying_Level_LQ_50 = 1,
        Level_23 = 2,
        Non_Paying_Level_GT_50 = 3,
        Non_Paying_Level_Retry_GQ_70 = 4
    }

    /// <summary>
    /// Offer and None are both 0, so comparisons cannot tell them apart and a switch cannot use
    /// both as case labels.
    /// </summary>
    public enum PurchaseType
    {
        None = 0,
        Coins = 1,
        Bundle = 2,
        // The shop's offer purchases keep the unset value.
        Offer = None
    }

    public enum RequestStatus
    {
        Success = 1,
        Exception = 2
    }

    /// <summary>
    /// Values run 0 through 40 with no gaps, so casting a member to int gives a zero-based position
    /// in an array of 41 entries; a new member should take the next number to keep that property.
    /// </summary>
    public enum ICPConstants
    {
        ThemeSale_Count = 0,
        OfferPopup_Count = 1,
        GP_SpotAd_Google = 2,
        GP_SpotAd_Ios = 3,
        GP_SpotAd_Amazon = 4,
        GP_SpotAd_Samsung = 5,
        Episode_1_Sp_Retry_Count = 6,
        Episode_1_Spl_Retry_Count = 7,
        Episode_2_Sp_Retry_Count = 8,
        Episode_2_Spl_Retry_Count = 9,
        Episode_3_4_Sp_Retry_Count = 10,
        Episode_3_4_Spl_Retry_Count = 11,
        Episode_5_Onwards_Sp_Retry_Count = 12,
        Episode_5_Onwards_Spl_Retry_Count = 13,
        Video_Ads_Available = 14,
        Life_Video_Count    = 15,
        Rescue_Video_Count  = 16,
        Boost_Video_Count   = 17,
        Episode_1_Amazon_Sp_Retry_Count = 18,
        Episode_1_Amazon_Spl_Retry_Count = 19,
        Episode_2_Amazon_Sp_Retry_Count = 20,
        Episode_2_Amazon_Spl_Retry_Count = 21,
        Episode_3_4_Amazon_Sp_Retry_Count = 22,
        Episode_3_4_Amazon_Spl_Retry_Count = 23,
        Episode_5_Amazon_Onwards_Sp_Retry_Count = 24,
        Episode_5_Amazon_Onwards_Spl_Retry_Count = 25,
        Episode_1_Samsung_Sp_Retry_Count = 26,
        Episode_1_Samsung_Spl_Retry_Count = 27,
        Episode_2_Samsung_Sp_Retry_Count = 28,
        Episode_2_Samsung_Spl_Retry_Count = 29,
        Episode_3_4_Samsung_Sp_Retry_Count = 30,
        Episode_3_4_Samsung_Spl_Retry_Count = 31,
        Episode_5_Samsung_Onwards_Sp_Retry_Count = 32,
        Episode_5_Samsung_Onwards_Spl_Retry_Count = 33,
	    Google_Update_Version = 34,
        Amazon_Update_Version = 35,
        IOS_Update_Version = 36,
        SpotAdQueryTime = 37,
        LimitedOfferCapLimit = 38,
        LeaderboardRequestTime = 39,
        CurrentTheme = 40,
    }
}

/// <summary>
/// The DynamoDB context uses this attribute to find the table for loading and saving instances of
/// this class.
/// </summary>
[DynamoDBTable("icecreame_paradise_payinguserdetails")]
public class PayingUserData
{
    /// <summary>
    /// Partition key: a save or load by key needs this to be set, and saving a second record with
    /// the same value overwrites the first.
    /// </summary>
    [DynamoDBHashKey]
    public string Unique_Id { get; set; }

    /// <summary>
    /// Each property marked this way becomes an attribute whose name is the property name, so
    /// renaming a property changes the stored attribute and older items will not fill it in.
    /// </summary>
    [DynamoDBProperty]
    public int LastUnlockedLevel { get; set; }

    [DynamoDBProperty]
    public int LastLevelRetry { get; set; }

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
    public int TotalRescueCount { get; set; }

    [DynamoDBProperty]
    public int TotalMultiRescueCount { get; set; }

    [DynamoDBProperty]
    public string UserType { get; set; }

    [DynamoDBProperty]
    public string FB_Id { get; set; }

    [DynamoDBProperty]
    public int PlayingDay { get; set; }

    [DynamoDBProperty]
    public int ShopOpenCount { get; set; }

    /// <summary>
    /// A plain string in the table; nothing here parses or checks its format.
    /// </summary>
    [DynamoDBProperty]
    public string LastPlayedDate { get; set; }

    [DynamoDBProperty]
    public string GAID { get; set; }

    [DynamoDBProperty]
    public string IDFA { get; set; }

    [DynamoDBProperty]
    public string Version { get; set; }

    [DynamoDBProperty]
    public string OfferId { get; set; }

    [DynamoDBProperty]
    public int Session { get; set; }

    [DynamoDBProperty]
    public string DeviceInfo { get; set; }

    [DynamoDBProperty]
    public string Platform { get; set; }

    [DynamoDBProperty]
    public string LastLevelStartDate { get; set; }

    [DynamoDBProperty]
    public int MaxRetriesForAnyLevel { get; set; }

    [DynamoDBProperty]
    public int MaxSessionsForAnyLevel { get; set; }

    [DynamoDBProperty]
    public int LevelShopCount { get; set; }

    [DynamoDBProperty]
    public int LevelPurchaseCount { get; set; }
    [DynamoDBProperty]
    public int TotalInAppCount { get; set; }

    [DynamoDBProperty]
    public int LastLevelSession { get; set; }
}

/// <summary>
/// Carries no DynamoDB attributes, so the persistence model does not map it to any table.
/// </summary>
public class FriendsLevelData
{
    /// <summary>
    /// Leaves every property at its default, null strings and zero ints, so callers can build an
    /// instance and fill in the properties afterwards.
    /// </summary>
    public FriendsLevelData()
    { }

    /// <summary>
    /// Leaves Unique_Id null; the four-argument overload below also sets it.
    /// </summary>
    public FriendsLevelData(string facebook_id, int levelNo, int levelScore)
    {
        this.FB_Id = facebook_id;
        this.LevelNo = levelNo;
        this.LevelScore = levelScore;
    }

    public FriendsLevelData(string facebook_id, int levelNo, int levelScore, string unique_id)
    {
        this.FB_Id = facebook_id;
        this.LevelNo = levelNo;
        this.LevelScore = levelScore;
        this.Unique_Id = unique_id;
    }

    public string FB_Id { get; set; }
    public int LevelNo { get; set; }
    public int LevelScore { get; set; }
    public string Unique_Id { get; set; }
}
