/*
 * Serializable shapes for prize and leaderboard data. A bundle ties prize ids to a span of ranks,
 * and a leaderboard row holds a name, score, rank and current-player flag. A claim response lists
 * claimed prizes beside the ids that failed.
 */
using UnityEngine;

[System.Serializable]
public class PrizeBundle
{
    public string description;
    public string imageUrl;
    public string[] prizeIds;
    /// <summary>
    /// rankFrom and rankTo give the two ends of the rank span that this bundle's prizeIds cover.
    /// </summary>
    public int rankFrom;
    public int rankTo;
    public string title;
}

[System.Serializable]
public class GameOnLeaderBoard
{
	public string playerName;
	public int score;
	public bool isCurrentPlayer;
	public int rank;
}

[System.Serializable]
public class PrizeDetails
{
    public long dateCreated;
    public string description;
    public string imageUrl;
    public string prizeId;
    public string prizeInfoType;
    public string title;
}

[System.Serializable]
public class AwardedPrizes
{
    public string awardedPrizeId;
    public long dateOfExpiration;
    public string description;
    public string imageUrl;
    public string prizeInfoType;
    public string status;
    public string prizeTitle;
}

[System.Serializable]
public class ClaimPrizeListResponse
{
    public string externalPlayerId;
    /// <summary>
    /// Failed ids sit apart from the prizes array, so a response can mix successes and failures.
    /// </summary>
    public string[] failedAwardedPrizeIds;
    public ClaimPrizeListResponse_ClaimedPrize[] prizes;
}

[System.Serializable]
public class ClaimPrizeListResponse_ClaimedPrize
{
    /// <summary>
    /// Each claimed prize can carry its info plainly and in two encrypted fields, with
    /// prizeInfoType alongside.
    /// </summary>
    public string encryptedPrizeInfo;
    public string encryptedPrizeInfoV2;
    public string matchId;
    public string prizeInfo;
    public string prizeInfoType;
    public string status;
}
