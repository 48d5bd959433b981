/*
 * Holds tunable ad, popup and tournament values with built-in defaults and replaces them with
 * Firebase Remote Config values once a fetch succeeds. When FirebaseController raises its
 * initialized event, this sets one default key and fetches. On success it activates the values,
 * caches the key list, marks the service ready and copies values into the public fields, and only
 * then asks FirebaseController to raise the remote-config-ready event, so listeners see the
 * updated fields. The typed getters return a remote value only for keys in the cached list and the
 * caller's default otherwise, so before a successful fetch every lookup yields its default.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Firebase.RemoteConfig;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RemoteConfig : MonoBehaviour
{
    public bool isServiceReady;
    /// <summary>
    /// Passed to FetchAsync as the cache expiry, so a fetch within 12 hours of the last successful
    /// one may be served from cache.
    /// </summary>
    private TimeSpan dataRefreshTimeSpan = new TimeSpan(12, 00, 00);
    /// <summary>
    /// Stays empty until FetchAllKeys runs, which makes every getter fall back to its default until
    /// then.
    /// </summary>
    private List<string> remoteConfigKeys = new List<string>();

    [HideInInspector] public int gameupdate_coin;

    public bool leaderboard_lc_enabled = true;
    /// <summary>
    /// These starting values differ from the fallbacks InitializeAdFrequency passes (5, 3 and 1),
    /// so after a successful fetch a missing key gives the fallback rather than these.
    /// </summary>
    public int life_ads_per_session = 3;
    public int boost_ads_per_session = 2;
    public int rescue_ads_per_session = 3;
    public int video_ads_cap_level = 12;

    public int inter_ads_cap_level = 12;

    /// <summary>
    /// Comma-separated level list; it is parsed into inter_ads_fix_levels only inside
    /// InitializeAdFrequency.
    /// </summary>
    [NonSerialized]
    public string fix_inter_ads_levels = "2,5,8,12";
    public int inter_ads_interval = 3;
    
    [NonSerialized]
    public List<int> inter_ads_fix_levels = new List<int> { 2, 5, 8, 12 };
    public string spotad_icon_popupcolor = "red";
    [HideInInspector] public int inter_ads_paying_days_interval = 3;

    //Leaderboard
    [HideInInspector] public int level_tournament_min_level = 30;
    [HideInInspector] public int gift_tournament_min_level = 15;
    [HideInInspector] public int league_tournament_min_level = 30;
    public int candy_tournament_min_level = 10;
    [HideInInspector] public int trophy_tournament_min_level = 15;

    //BlastProp
    [HideInInspector] public int minlevel_blast_gameon = 10;

    [HideInInspector] public int inter_ads_level_retry_count = 4;

    /// <summary>
    /// OnEnable appends ",TotalLevels" to this string, and each further enable appends another
    /// copy.
    /// </summary>
    [HideInInspector] public string rate_popup_freq_lc = "18,34,54,73,94,110,139,162";
    [HideInInspector] public string rate_btn_freq_lc = "7,27,44,65,85,101,126,152,189,205,225,249,269,281,302,323,341,361,390,409,430,465,481,519,541,568,612,636,672,703,757,794,853,908,968,1026,1074,1136,1181,1243,1303,1354,1461,1546,1593,1606,1661,1686,1743,1786,1819,1855,1886,1931,1975,2016";
    [HideInInspector] public string fb_popup_freq_lc = "10,22,49,77,115,143,199,239,277";
    [HideInInspector] public int fb_popup_freq_launch = 2;

    [HideInInspector] public int spin_timer = 48;
    [HideInInspector] public int spin_purchase_coin = 10;
    public int ghostFromTopMoveCount = 2;

    [HideInInspector] public string show_ad_on_first_session = "true";
    
    private void OnEnable()
    {
	    FirebaseController.OnFirebaseInitializedEvent += OnFirebaseInitialized;
	    rate_popup_freq_lc = rate_popup_freq_lc + "," + UserProfile.TotalLevels;
    }

    private void OnDisable()
    {
        FirebaseController.OnFirebaseInitializedEvent -= OnFirebaseInitialized;
    }

    private void OnFirebaseInitialized()
    {
        InitializeFirebaseRemoteConfig();
    }

    private void InitializeFirebaseRemoteConfig()
    {
        // Only spotad_banner_selection gets a registered default here; every other key relies on
        // the fallback passed to each getter.
        FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object>()
      {
          {"spotad_banner_selection", "BP_1,CC_1,ICP_1,FCB_1,GP_1,BS_1"}
      });

        // The returned task is not awaited; the results are handled in FetchComplete.
        FetchDataAsync();
    }

    public Task FetchDataAsync()
    {
        Task fetchTask = FirebaseRemoteConfig.FetchAsync(dataRefreshTimeSpan);
        // FetchComplete runs once the fetch task finishes, whatever its outcome, and reads the
        // outcome from FirebaseRemoteConfig.Info rather than from the task.
        return fetchTask.ContinueWith(FetchComplete);
    }

    private void FetchComplete(Task fetchTask)
    {
        ConfigInfo info = FirebaseRemoteConfig.Info;
        // On Failure or Pending, nothing is activated and every field keeps its current value.
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                // ActivateFetched must run before FetchAllKeys so the key list and the getters
                // read the newly fetched values.
                FirebaseRemoteConfig.ActivateFetched();
                FetchAllKeys();
                FirebaseController.Instance.SetRemoteConfigServiceReady();
                break;
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:                
                        break;
                    case FetchFailureReason.Throttled:                        
                        break;
                }
                break;
            case LastFetchStatus.Pending:                
                break;
        }
    }

    public string GetStringValue(string key, string defaultValue = "")
    {
        if (remoteConfigKeys.Contains(key))
        {
            return FirebaseRemoteConfig.GetValue(key).StringValue;
        }

        return defaultValue;
    }

    public bool GetBoolValue(string key, bool defaultValue = false)
    {
        if (remoteConfigKeys.Contains(key))
        {
            return FirebaseRemoteConfig.GetValue(key).BooleanValue;
        }
        return defaultValue;
    }

    public long GetLongValue(string key, long defaultValue = 0)
    {
        if (remoteConfigKeys.Contains(key))
        {
            return FirebaseRemoteConfig.GetValue(key).LongValue;
        }
        return defaultValue;
    }

    public double GetDoubleValue(string key, double defaultValue = 0)
    {
        if (remoteConfigKeys.Contains(key))
        {
            return FirebaseRemoteConfig.GetValue(key).DoubleValue;
        }
        return defaultValue;
    }

    /// <summary>
    /// Returns null, not an empty sequence, for a key that is not in the cached list.
    /// </summary>
    public IEnumerable GetByteArrayValue(string key)
    {
        if (remoteConfigKeys.Contains(key))
        {
            return FirebaseRemoteConfig.GetValue(key).ByteArrayValue;
        }
        return null;
    }

    public void FetchAllKeys()
    {
        // A snapshot of the keys; keys added later are not seen until this runs again.
        remoteConfigKeys = FirebaseRemoteConfig.Keys.ToList();
        isServiceReady = true;
        InitializeAdFrequency();
    }

    private void InitializeAdFrequency()
    {
        // Goes through the static FirebaseController.remoteConfig, which Awake sets to the
        // RemoteConfig on the same GameObject. Each long is cast to int.
        life_ads_per_session = (int)FirebaseController.remoteConfig.GetLongValue("life_ads_per_session", 5);
        boost_ads_per_session = (int)FirebaseController.remoteConfig.GetLongValue("boost_ads_per_session", 3);
        rescue_ads_per_session = (int)FirebaseController.remoteConfig.GetLongValue("rescue_ads_per_session", 1);
        video_ads_cap_level = (int)FirebaseController.remoteConfig.GetLongValue("video_ads_cap_level", 12);

        inter_ads_cap_level = (int)FirebaseController.remoteConfig.GetLongValue("inter_ads_cap_level", 12); 


        fix_inter_ads_levels = FirebaseController.remoteConfig.GetStringValue("fix_inter_ads_levels", "2,5,8,12");
        inter_ads_interval = (int)FirebaseController.remoteConfig.GetLongValue("inter_ads_interval", 3);

        // The fallback repeats the starting list with TotalLevels appended once.
        rate_popup_freq_lc = FirebaseController.remoteConfig.GetStringValue("rate_popup_freq_lc", "18,34,54,73,94,110,139,162," + UserProfile.TotalLevels);
        rate_btn_freq_lc = FirebaseController.remoteConfig.GetStringValue("rate_btn_freq_lc", "7,27,44,65,85,101,126,152,189,205,225,249,269,281,302,323,341,361,390,409,430,465,481,519,541,568,612,636,672,703,757,794,853,908,968,1026,1074,1136,1181,1243,1303,1354,1461,1546,1593,1606,1661,1686,1743,1786,1819,1855,1886,1931,1975,2016");
        fb_popup_freq_lc = FirebaseController.remoteConfig.GetStringValue("fb_popup_freq_lc", "10, 22, 49, 77, 115, 143, 199, 239, 277");
        fb_popup_freq_launch = (int)FirebaseController.remoteConfig.GetLongValue("fb_popup_freq_launch", 2);

        gameupdate_coin = (int)FirebaseController.remoteConfig.GetLongValue("gameupdate_coin", 0);

        // Splits on commas and converts each piece with TryParseInt, so "2,5,8,12" yields four
        // entries.
        inter_ads_fix_levels = (from o in fix_inter_ads_levels.Split(',') select o.TryParseInt()).ToList();
        inter_ads_paying_days_interval = (int)FirebaseController.remoteConfig.GetLongValue("inter_ads_paying_days_interval", 3);
        level_tournament_min_level = (int)FirebaseController.remoteConfig.GetLongValue("level_tournament_min_level", 30);
        gift_tournament_min_level = (int)FirebaseController.remoteConfig.GetLongValue("gift_tournament_min_level", 15);
        league_tournament_min_level = (int)FirebaseController.remoteConfig.GetLongValue("league_tournament_min_level", 30);
        minlevel_blast_gameon = (int)FirebaseController.remoteConfig.GetLongValue("minlevel_blast_gameon", 10);
        // The remote key is season_tournament_min_level, which differs from the field name.
        candy_tournament_min_level = (int)FirebaseController.remoteConfig.GetLongValue("season_tournament_min_level", 10);
        trophy_tournament_min_level = (int)FirebaseController.remoteConfig.GetLongValue("trophy_tournament_min_level", 15);
        inter_ads_level_retry_count = (int)FirebaseController.remoteConfig.GetLongValue("inter_ads_level_retry_count", 4);

        spotad_icon_popupcolor = FirebaseController.remoteConfig.GetStringValue("spotad_icon_popupcolor", "red");

        // The remote key is leaderboard_lc, without the _enabled suffix.
        leaderboard_lc_enabled = FirebaseController.remoteConfig.GetBoolValue("leaderboard_lc", true);
        spin_timer = (int)FirebaseController.remoteConfig.GetLongValue("spin_timer", 48);
        spin_purchase_coin = (int)FirebaseController.remoteConfig.GetLongValue("spin_purchase_coin", 10);
        ghostFromTopMoveCount = (int)FirebaseController.remoteConfig.GetLongValue("ghost_from_top_move_count", 2); ;

        show_ad_on_first_session = FirebaseController.remoteConfig.GetStringValue("show_ad_on_first_session", "true");
    }
}
