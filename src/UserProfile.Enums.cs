/*
 * Declares two UserProfile enums: level-data fields that can be updated, and which XML data to
 * save.
 */
using UnityEngine;
public partial class UserProfile : MonoBehaviour
{
    public enum UpdatedLevelDataField
    {
        TotalCoinsSpend,
        TotalUsedBoostPower,
        MultipalRescue,
        TotalSuccessRescue,
        TotalUsedInGamePower,
        RocketPop,
        ScoopPower,
        SugarSurge,
        FreezeBlast,
        GlacierMaker,
        RainbowPower,
        PowerPopsicle,
        StripedSlushy,
        LifeCoinSpent,
        FreeRescue,
        TotalAdSeen
    }
    public enum XmlToSave
    {
        /// <summary>
        /// Numbering starts at 1, so LevelXml is 2, UserAndLevelXml 3 and AllXml 4.
        /// </summary>
        UserXml =1,
        LevelXml,
        UserAndLevelXml,
        AllXml
    }
}
