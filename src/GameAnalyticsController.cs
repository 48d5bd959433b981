/*
 * Forwards game events to the GameAnalytics SDK behind two gates: every call returns early when
 * GameEditor.withCreator is set, and otherwise sends only when EnableGameAnalyticsLogs is true.
 * That flag is read from KeyManager each time the component is enabled, defaulting to true. The
 * static instance is set by the first Awake, and callers reach the wrapper methods through it.
 */
using UnityEngine;

public class GameAnalyticsController : MonoBehaviour
{

    public static GameAnalyticsController instance;

    /// <summary>
    /// Stays true until OnEnable replaces it, and OnEnable forces it to false under
    /// GameEditor.withCreator.
    /// </summary>
    private bool EnableGameAnalyticsLogs = true;

    private void OnEnable()
    {
        if (GameEditor.withCreator)
        {
            EnableGameAnalyticsLogs = false;
            return;
        }
        else
        {
            EnableGameAnalyticsLogs = KeyManager.Instance.GetFieldValue_bool("EnableGameAnalyticsLogs", true);
        }
    }

    /// <summary>
    /// The first instance is kept; later instances do not replace the static reference.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }


    }

    void Start()
    {

    }

    public void SetUserID(string UserId)
    {
        if (GameEditor.withCreator)
            return;

        if (EnableGameAnalyticsLogs == true)
            GameAnalyticsSDK.GameAnalytics.SetCustomId(UserId);
    }

    public void SetUserFBID(string UserId)
    {
        if (GameEditor.withCreator)
            return;

        if (EnableGameAnalyticsLogs == true)
            GameAnalyticsSDK.GameAnalytics.SetFacebookId(UserId);
    }

    /// <summary>
    /// Always reports the currency as "USD". basePrice is converted with TryParseInt, passing 99,
    /// and the enum values are sent as their names.
    /// </summary>
    public void InAppTracking(GameAnalyticsSDK.GAInAppItemType itemType, string itemId, GameAnalyticsSDK.GAInAppCardType cardType, string basePrice, string receipt = null, string signature = null)
    {
        if (GameEditor.withCreator)
            return;

        if (EnableGameAnalyticsLogs == true)
            GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay("USD", basePrice.TryParseInt(99), itemType.ToString(), itemId, cardType.ToString(), receipt, signature);
    }

    /// <summary>
    /// Progression is logged under the fixed "Level" tier, with the level number as text. For
    /// example, level 5 with a score of 1200 is sent as "Level", "5", 1200.
    /// </summary>
    public void UserProgressDetails(GameAnalyticsSDK.GAProgressionStatus status, int levelNo, int score)
    {
        if (GameEditor.withCreator)
            return;

        if (EnableGameAnalyticsLogs == true)
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(status, "Level", levelNo.ToString(), score);
    }

    /// <summary>
    /// Resource flows are always recorded in the "Coins" currency, and the type and id enums are
    /// sent as their names.
    /// </summary>
    public void UserResourceDetails(GameAnalyticsSDK.GAResourceFlowType flowtype, int currency, GameAnalyticsSDK.GAResourceType resourceType, GameAnalyticsSDK.GAResourceId resourceId)
    {
        if (GameEditor.withCreator)
            return;

        if (EnableGameAnalyticsLogs == true)
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(flowtype, "Coins", currency, resourceType.ToString(), resourceId.ToString());
    }

    /// <summary>
    /// Only ids 1, 2 and 3 map to custom dimension slots; any other id is ignored without an error.
    /// </summary>
    public void UserCustomDimension(int id, string value)
    {
        if (GameEditor.withCreator)
            return;

        if (EnableGameAnalyticsLogs == true)
        {
            if (id == 1)
            {
                GameAnalyticsSDK.GameAnalytics.SetCustomDimension01(value);
            }
            else if (id == 2)
            {
                GameAnalyticsSDK.GameAnalytics.SetCustomDimension02(value);
            }
            else if (id == 3)
            {
                GameAnalyticsSDK.GameAnalytics.SetCustomDimension03(value);
            }
        }
    }
}
