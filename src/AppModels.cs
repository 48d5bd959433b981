/*
 * Plain serializable data holders with public fields and no behaviour; most wrap a single value,
 * and PlayerAttributesMain nests a PlayerAttributes object rather than holding the country itself.
 */
using System;
using UnityEngine;

[Serializable]
public class RegisterPlayer
{
    public string advertisingId;
}

[Serializable]
public class PlayerAttributesMain
{
    public PlayerAttributes playerAttributes;
}

[Serializable]
public class PlayerAttributes
{
    public string country;
}

[Serializable]
public class PlayerName
{
    public string playerName;
}

[Serializable]
public class SubmitScore
{
    public int score;
}

[Serializable]
public class AddAttempts
{
    public int addAttempts;
}

[Serializable]
public class AwardedPriceId
{
    public string[] awardedPrizeIds;
}

/// <summary>
/// All four fields are plain strings, and nothing here checks them for null or empty values.
/// </summary>
[Serializable]
public class AuthinticatePlayer
{
    public string playerToken;
    public string playerName;
    public string deviceOSType;
    public string appBuildType;
}

[Serializable]
public class RankWithSprite
{
    public int Rank;
    public Sprite PrizeSprite;
}
