/*
 * Keeps advert state on a single object that survives scene loads: caps per placement, counts for
 * the current session and a lifetime total. UpdateAdsCount loads the caps from PlayerPrefs, and
 * ResetAdsSessionCount clears the session counts. UpdateAdShownCount credits each shown advert to
 * the placement stored in lastAdPlacement and to the lifetime total, which stays in PlayerPrefs
 * across restarts and feeds the per-session average.
 */
using System;
using UnityEngine;

public class SupersonicAds1 : MonoBehaviour
{
    private static SupersonicAds1 instance;

    public static string uniqueUserId = string.Empty;

    public enum AdType
    {
        Banner = 1,
        Video = 2
    }

    public enum AdPlacement
    {
        Rescue = 1,
        LifeScreen = 2,
        BoostScreen = 3,
        LevelComplete = 4,
        Other = 5
    }

    public static string appKey = "YOUR_IRONSOURCE_APP_KEY";

    /// <summary>
    /// Per-placement caps; UpdateAdsCount overwrites the boost, life and rescue values with stored
    /// ones, using the same numbers as defaults, while the level-complete cap is not reloaded.
    /// </summary>
    int MaxAdsInLife = 5;
    int MaxAdsInBoost = 3;
    int MaxAdsInRescue = 0;
    int MinLastUnlockedLevel = 15;
    int MaxIAdsInLevelComplete = 5;

    AdPlacement lastAdPlacement;

    /// <summary>
    /// Counts for the current session only, cleared by ResetAdsSessionCount.
    /// </summary>
    int boostAdShownCount = 0;
    int lifeAdShownCount = 0;
    int rescueAdShownCount = 0;

    [HideInInspector]
    public bool doShowAds = false;
    [HideInInspector]
    public bool IsAdvertEnabledFromServer = false;
    public static event Action OnAdVideoCompleted;
    public static event Action OnAdVideoFailed;
    int levelCompleteIAdShownCount = 0;

    /// <summary>
    /// Returns the registered instance, else one found in the scene, else a component added to a
    /// new game object.
    /// </summary>
    public static SupersonicAds1 Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(SupersonicAds1)) as SupersonicAds1;
                
                if (instance == null)
                {
                    GameObject go = new GameObject("SupersonicAds");
                    instance = go.AddComponent<SupersonicAds1>();
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        // Hiding and persisting happen before the duplicate check, so a second copy is also marked
        // but then destroyed.
        gameObject.hideFlags = HideFlags.HideInHierarchy;
        DontDestroyOnLoad(gameObject);

        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
    }


    void ShowLog(string msg)
    {
        if (Debug.isDebugBuild)
        {
            UnityEngine.Debug.Log("IronSource >>> : " + msg);
        }
    }

    void Init()
    {
        UpdateAdsCount();
    }
    #region PublicMethods

    public void UpdateAdsCount()
    {
        MaxAdsInBoost = PlayerPrefs.GetInt("Boost_Video_Count", 3);
        MaxAdsInLife = PlayerPrefs.GetInt("Life_Video_Count", 5);
        MaxAdsInRescue = PlayerPrefs.GetInt("Rescue_Video_Count", 0);
    }

    public void ResetAdsSessionCount()
    {
        boostAdShownCount = 0;
        lifeAdShownCount = 0;
        rescueAdShownCount = 0;
    }

    /// <summary>
    /// This function checks whether ads should be shown
    /// </summary>
    /// <returns><c>true</c>, if ad should be served, <c>false</c> otherwise.</returns>
    public bool CheckIfAdsToBeServed()
    {
        doShowAds = false;
        return doShowAds;
    }

    public bool IsAdAvailable(AdPlacement placement, AdType type = AdType.Video)
    {
        return false;
    }

    void UpdateTotalAdsShownCount()
    {
        int adShownCount = PlayerPrefs.GetInt("TotalShownAds", 0);
        adShownCount++;
        PlayerPrefs.SetInt("TotalShownAds", adShownCount);
    }

    public int GetTotalAdsShown()
    {
        return PlayerPrefs.GetInt("TotalShownAds", 0);
    }

    public float GetAvgAdsShownPerSession()
    {
        // Float division, so zero sessions gives infinity or NaN rather than an exception; 12 ads
        // over 4 sessions gives 3.
        return (float)GetTotalAdsShown()/((float)SessionManager.instance.GetNewSessionsCount());
    }

    void UpdateAdShownCount()
    {
        // LevelComplete and Other have no session counter and only raise the lifetime total.
        if (lastAdPlacement == AdPlacement.BoostScreen)
            boostAdShownCount++;
        else if (lastAdPlacement == AdPlacement.Rescue)
            rescueAdShownCount++;
        else if (lastAdPlacement == AdPlacement.LifeScreen)
            lifeAdShownCount++;

        UpdateTotalAdsShownCount();
    }

    public bool CheckIfIAdsToBeServed()
    {
        bool canShow = false;
        return canShow;
    }

    public bool IsIAdAvailable()
    {
        return false;
    }

    bool IsDayHigherFromLastPurchase()
    {
        // Returns false while fewer than three days have passed since the stored purchase date,
        // and true otherwise, deleting the key once the window has passed. If the stored text does
        // not parse, TryParse leaves the default date, so the gap is very large and the key is
        // dropped. A purchase 1.5 days ago gives false; 4 days ago gives true.
        if (PlayerPrefs.HasKey("InAppPurchasedDay"))
        {
            DateTime currentDate = DateTime.Now;
            DateTime convertedDate = currentDate;
            DateTime.TryParse(PlayerPrefs.GetString("InAppPurchasedDay", currentDate.ToString()), out convertedDate);
            double day = (currentDate - convertedDate).TotalDays;
            if (day < 3)
                return false;
            else
                PlayerPrefs.DeleteKey("InAppPurchasedDay");
        }
        return true;
    }
    #endregion

    #region IRON_SOURCE_CALLBACK

    void OnEnable ()
    {
    }
    void OnDisable ()
    {
    }
    
    #endregion SDK_CALLBACKS

    void OnApplicationPause (bool isPaused)
    {
    }
    #region Default_Unity_Callback_SDK_6.6.0以前使用

    public bool ShowInterstitial (AdPlacement placement = AdPlacement.LevelComplete)
    {
        return false;
    }

    public bool ShowRewardedVideo (AdPlacement placement = AdPlacement.Other)
    {
        return false;
    }
    #endregion Default_Unity_Callback_SDK_6.6.0以前使用
}
