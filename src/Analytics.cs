/*
 * Sends tutorial, level, currency, screen and user-property data to Firebase Analytics once
 * FirebaseController reports it is initialized; most logging methods check
 * FirebaseController.Instance.firebaseInitialized and drop the event otherwise. OnEnable
 * subscribes to the initialization event so collection settings and the first screen name are
 * applied as soon as Firebase is ready, and OnDisable removes that handler. PlayerPrefs keys make
 * tutorial events one-shot and limit level events to levels above the highest already logged. Ad
 * watching is kept in the PlayerPrefs string "fbase_AdSessionCount" as "session,count" pairs
 * joined by ';', where -1 marks a session with nothing recorded; after 14 days recent sessions are
 * averaged into the AdWatcher user property and the history restarts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;

public class Analytics : MonoBehaviour
{
    /// <summary>
    /// Minimum session length of 20 seconds, passed to Firebase in InitializeFirebaseAnalytics.
    /// </summary>
    TimeSpan minSessionDuration = new TimeSpan(0, 0, 20);
        /// <summary>
        /// Session timeout of 60 seconds, passed to Firebase; inactivity longer than this ends the
        /// session.
        /// </summary>
        TimeSpan maxSessionDuration = new TimeSpan(0, 0, 60);
    void OnEnable()
    {
        FirebaseController.OnFirebaseInitializedEvent += OnFirebaseInitialized;
    }

    void OnDisable()
    {
        FirebaseController.OnFirebaseInitializedEvent -= OnFirebaseInitialized;
    }

    void OnFirebaseInitialized() {
        InitializeFirebaseAnalytics();
    }

    void InitializeFirebaseAnalytics()
    {
        // Runs only from the initialization event, so Firebase is ready here; collection is
        // enabled and both session durations are set before the first screen is reported.
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        FirebaseAnalytics.SetMinimumSessionDuration(minSessionDuration);
        FirebaseAnalytics.SetSessionTimeoutDuration(maxSessionDuration);

        // The starting screen is reported through FirebaseController.analytics rather than
        // directly through FirebaseAnalytics.
        FirebaseController.analytics.LogScreenName(ScreenName.main_screen.ToString());
    }

    public void SetUserId(string UserId) {
        if (FirebaseController.Instance.firebaseInitialized) {
            ShowLogs("Log UserId : " + UserId);

            // Precondition: UserId must contain a ':'; only the text between the first and second
            // colon is sent, e.g. "abc:123" sends "123" and "a:b:c" sends "b".
            UserId = UserId.Split(':')[1];
            FirebaseAnalytics.SetUserId(UserId);
        }
    }


    #region EndgameFromModel

    public void BeginTutorial()
    {
        // The key is written before the event is sent, so this event goes out at most once while
        // the key exists, even across sessions.
        if (FirebaseController.Instance.firebaseInitialized && !PlayerPrefs.HasKey("fbase_begin_tut"))
        {
            ShowLogs("Log Tutorial Start ");
            PlayerPrefs.SetInt("fbase_begin_tut", 1);
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialBegin);
        }
    }
    public void EndTutorial()
    {
        // Also requires the begin key, so completion is logged only after a logged start, and like
        // BeginTutorial it is one-shot.
        if (FirebaseController.Instance.firebaseInitialized && !PlayerPrefs.HasKey("fbase_end_tut") && PlayerPrefs.HasKey("fbase_begin_tut"))
        {
            ShowLogs("Log Tutorial End ");

            PlayerPrefs.SetInt("fbase_end_tut", 1);
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialComplete);
        }
    }

    public void LogLevelStart(int level)
    {
        // Only levels above the highest stored start are logged: with 5 stored, level 3 is
        // skipped, while level 6 is logged and stores 6. The current_level user property is
        // updated only on that path too.
        if (FirebaseController.Instance.firebaseInitialized && PlayerPrefs.GetInt("fbase_levelstart", 0) < level)
        {
            ShowLogs("Log level Start " + level);
            PlayerPrefs.SetInt("fbase_levelstart", level);

            SetUserProperty(UserProperty.current_level, level.ToString());
            Parameter[] parameters = {
                    new Parameter(FirebaseAnalytics.ParameterLevel, level),
                    new Parameter(FirebaseAnalytics.ParameterLevelName, "Level_"+level)
                };
            FirebaseAnalytics.LogEvent("level_start", parameters);
        }
    }

    public void LogLevelEnd(int level)
    {
        // Same high-water-mark rule as LogLevelStart but under its own key, so start and end
        // progress are tracked independently.
        if (FirebaseController.Instance.firebaseInitialized && PlayerPrefs.GetInt("fbase_levelend", 0) < level)
        {
            ShowLogs("Log level End " + level);
            PlayerPrefs.SetInt("fbase_levelend", level);

            Parameter[] parameters = {
                    new Parameter(FirebaseAnalytics.ParameterLevel, level),
                    new Parameter(FirebaseAnalytics.ParameterLevelName, "Level_"+level)
                };
            // One call produces two events with the same parameters: the custom "level_end" and
            // Firebase's standard level-up event.
            FirebaseAnalytics.LogEvent("level_end", parameters);
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp, parameters);
        }
    }
    public void LogVirtualCurrencySpent(VirtualCurrency currency, VirtualItem item, int value)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            ShowLogs("Log Currancy Spent :" + currency + ":" + item + ":" + value);
            Parameter[] parameters = {
                    new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, currency.ToString()),
                    new Parameter(FirebaseAnalytics.ParameterItemName, item.ToString()),
                    new Parameter(FirebaseAnalytics.ParameterValue, value)
                };
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency, parameters);
        }
    }

    public void LogVirtualCurrencyEarn(VirtualCurrency currency, int value)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            ShowLogs("Log Currancy Earn :" + currency + ":" + value);
            Parameter[] parameters = {
                    new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, currency.ToString()),
                    new Parameter(FirebaseAnalytics.ParameterValue, value)
                };
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, parameters);
        }
    }

    /// <summary>
    /// These three pass-through helpers add only the initialization check; event and parameter
    /// names reach Firebase unchanged.
    /// </summary>
    public void LogEventWithMultipleParameters(string eventName, Parameter[] parameterList)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            FirebaseAnalytics.LogEvent(eventName, parameterList);
        }
    }

    public void LogEventWithSingleParameter(string eventName, string parameterName, string value)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            FirebaseAnalytics.LogEvent(eventName, parameterName, value);
        }
    }

    public void LogEventWithoutParameters(string eventName)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            FirebaseAnalytics.LogEvent(eventName);
        }
    }

    #endregion

    #region Managers
    /// <summary>
    /// The log line is written before the check, and a property set before Firebase is ready is
    /// dropped, not queued.
    /// </summary>
    public void SetUserProperty(UserProperty property, string value)
    {
        ShowLogs("Log Userproperty : " + property + ", value : " + value);
        if ( FirebaseController.Instance.firebaseInitialized)
        {
            FirebaseAnalytics.SetUserProperty(property.ToString(), value);
        }
    }

    public void LogScreenName(string ScreenName)
    {
        ShowLogs("Log ScreenName : " + ScreenName);
        if ( FirebaseController.Instance.firebaseInitialized)
        {
            FirebaseAnalytics.SetCurrentScreen(ScreenName, null);
        }
    }
    void ShowLogs(string msg) {
    }
    /// <summary>
    /// Keeps the ad-watch history for the current session and, once 14 days have passed since the
    /// stored window start, turns it into the AdWatcher user property. Pass true when an ad was
    /// watched to increment this session's count, or false just to make sure the session is
    /// recorded. Unlike the logging methods above it does not check firebaseInitialized.
    /// </summary>
    public void Firebase_SetuserAdwatchCount(bool DoIncreaseAdwatchValue = false)
    {
        int sessNum = SessionManager.instance.SessionCount;

        ShowLogs("Firebase :: Firebase_SetuserAdwatchCount , sessionnumber " + sessNum + " : ,DoIncreaseAdwatchValue:" + DoIncreaseAdwatchValue);
        // First run: start the 14-day window now and seed the history with the current session
        // marked -1.
        if (PlayerPrefs.GetString("fbase_AdWatchers", string.Empty) == string.Empty)
        {
            PlayerPrefs.SetString("fbase_AdWatchers", IpAddressManager.instance.GetCurrentServerTime().ToString());
            PlayerPrefs.SetString("fbase_AdSessionCount", sessNum + ",-1");
        }

        DateTime lastWatchDate;
        // If the stored date fails to parse, DateTime.TryParse leaves lastWatchDate at
        // DateTime.MinValue, so diff is huge and the 14-day branch runs at once.
        DateTime.TryParse(PlayerPrefs.GetString("fbase_AdWatchers", IpAddressManager.instance.GetCurrentServerTime().ToString()), out lastWatchDate);


        DateTime time = IpAddressManager.instance.GetCurrentServerTime();
        TimeSpan diff = time.Subtract(lastWatchDate);

        ShowLogs("firebase :: Diff Days :: " + diff.TotalDays);

        Dictionary<int, int> SessionAdwatchedCount = new Dictionary<int, int>();
        if (diff.TotalDays >= 14)
        {
            string sessionInAdWatched = PlayerPrefs.GetString("fbase_AdSessionCount", sessNum + ",-1");
            // Each ';'-separated entry must have the form "session,count"; for a repeated session
            // number only the first entry is kept.
            string[] result = sessionInAdWatched.Split(';');

            foreach (var pair in result)
            {
                int keyed = pair.Split(',')[0].TryParseInt(0);
                int val = pair.Split(',')[1].TryParseInt(-1);
                if (!SessionAdwatchedCount.ContainsKey(keyed))
                {
                    SessionAdwatchedCount.Add(keyed, val);
                }
            }

            // Reorders entries by descending session number so the averaging loop looks at the
            // most recent sessions.
            SessionAdwatchedCount = SessionAdwatchedCount.OrderByDescending(o => o.Key).ToDictionary(t => t.Key, t => t.Value);

            // count sums raw values, any -1 entries included, over the visited sessions: with
            // 12:-1, 11:3, 10:2 the loop stops at subs 3 with count 4, average 1.33, giving "<2".
            // If none of the first five sessions (or all sessions, when fewer) has a value above
            // -1, the property becomes "0".
            int count = 0, subs = 0;
            bool isValueAssigned = false;
            foreach (var d in SessionAdwatchedCount)
            {
                subs++;
                if (d.Value > -1)
                    isValueAssigned = true;
                count += d.Value;
                if (isValueAssigned && subs == 3)
                    break; // stop after 3 sessions once a valid value was found

                //  if not any valid value assigned after 5 sessions then break
                if (!isValueAssigned && subs >= 5)
                    break; ;
                
            }

            if (!isValueAssigned)
            {
                FirebaseController.analytics.SetUserProperty(UserProperty.AdWatcher, "0");
            }
            else
            {
                float agerageWatches = ((float)count / (float)subs);
                // An average of exactly 2 is reported as ">2".
                if (agerageWatches >= 2f)
                    FirebaseController.analytics.SetUserProperty(UserProperty.AdWatcher, ">2");
                else
                    FirebaseController.analytics.SetUserProperty(UserProperty.AdWatcher, "<2");
            }

            // Starts a new 14-day window holding only the current session at -1; a watch passed in
            // this call is not counted, since the increment exists only in the else branch.
            PlayerPrefs.SetString("fbase_AdWatchers", IpAddressManager.instance.GetCurrentServerTime().ToString());
            PlayerPrefs.SetString("fbase_AdSessionCount", sessNum + ",-1");
            ShowLogs("Firebase Analytics Do Update Values  :: AddSession string " + sessNum + ",-1 :: " + PlayerPrefs.GetString("fbase_AdWatchers", string.Empty));
        }
        else
        {
            string sessionInAdWatched = PlayerPrefs.GetString("fbase_AdSessionCount", sessNum + ",-1");
            string[] result = sessionInAdWatched.Split(';');
            foreach (var pair in result)
            {
                int keyed = pair.Split(',')[0].TryParseInt(0);
                int val = pair.Split(',')[1].TryParseInt(-1);
                if (!SessionAdwatchedCount.ContainsKey(keyed))
                {
                    SessionAdwatchedCount.Add(keyed, val);
                }
            }
            // Guarantees the current session has an entry before it can be incremented.
            if (!SessionAdwatchedCount.ContainsKey(sessNum))
            {
                SessionAdwatchedCount.Add(sessNum, -1);
            }

            if (DoIncreaseAdwatchValue)
            {
                var currentvalue = SessionAdwatchedCount[sessNum];
                // -1 means nothing recorded yet, so the first watch sets 1 rather than 0; e.g.
                // "10,0;11,2" in session 12 with true becomes "10,0;11,2;12,1".
                if (currentvalue == -1)
                    currentvalue = 1;
                else
                    currentvalue++;

                SessionAdwatchedCount[sessNum] = currentvalue;
            }
            // The history is written back in ascending session order.
            SessionAdwatchedCount = SessionAdwatchedCount.OrderBy(o => o.Key).ToDictionary(t => t.Key, t => t.Value);


            // Rebuilds the "session,count" string with ';' only between entries.
            sessionInAdWatched = string.Empty;
            var count = 0;
            foreach (var pair in SessionAdwatchedCount)
            {
                if (count == 0)
                    sessionInAdWatched = pair.Key + "," + pair.Value;
                else
                    sessionInAdWatched = sessionInAdWatched + ";" + pair.Key + "," + pair.Value;

                count++;
            }
            PlayerPrefs.SetString("fbase_AdSessionCount", sessionInAdWatched);
            ShowLogs("Firebase Analytics :: Do Update Values , " + sessionInAdWatched);
        }

    }

    /// <summary>
    /// Raises the current session's entry from -1 to 0, so the averaging in
    /// Firebase_SetuserAdwatchCount treats it as a session with a valid value even without watches.
    /// When the entry is missing or already 0 or more nothing is written, so a count is never
    /// lowered.
    /// </summary>
    public void Firebase_UpdateAdLoadedFlag()
    {
        int sessNum = SessionManager.instance.SessionCount;
        ShowLogs("Firebase Analytics :Session Number: " + sessNum);
        Dictionary<int, int> SessionAdwatchedCount = new Dictionary<int, int>();
        // With no stored history the default makes the current session present at -1, so the
        // update below saves a fresh "session,0" string.
        string sessionInAdWatched = PlayerPrefs.GetString("fbase_AdSessionCount", sessNum + ",-1");
        string[] result = sessionInAdWatched.Split(';');
        foreach (var pair in result)
        {
            int keyed = pair.Split(',')[0].TryParseInt(0);
            int val = pair.Split(',')[1].TryParseInt(-1);
            if (!SessionAdwatchedCount.ContainsKey(keyed))
            {
                SessionAdwatchedCount.Add(keyed, val);
            }
        }
        if (SessionAdwatchedCount.ContainsKey(sessNum) && SessionAdwatchedCount[sessNum] < 0)
        {
            SessionAdwatchedCount[sessNum] = 0;
            sessionInAdWatched = string.Empty;
            var count = 0;
            // Entries are written in parse order here, not re-sorted.
            foreach (var pair in SessionAdwatchedCount)
            {
                if (count == 0)
                    sessionInAdWatched = pair.Key + "," + pair.Value;
                else
                    sessionInAdWatched = sessionInAdWatched + ";" + pair.Key + "," + pair.Value;

                count++;
            }
            PlayerPrefs.SetString("fbase_AdSessionCount", sessionInAdWatched);
            ShowLogs("Firebase Analytics :: AddSession string " + sessionInAdWatched);
        }
    }
    /// <summary>
    /// Maps power ids to coin-spend items; ids not listed, such as 3 and 5, log nothing.
    /// </summary>
    public void LogSpecurrencyForPowers(int powerid, int coinValue)
    {
        switch (powerid)
        {
            case 1:
                LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.SugarSurge, coinValue);
                break;
            case 2:
                LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.Scoop, coinValue);
                break;
            case 4:
                LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.GlacierMaker, coinValue);
             break;
            case 6:
                LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.PowerPopsicle, coinValue);
                break;
            case 7:
                LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.RainbowIceCream, coinValue);
                break;
            case 8:
                LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.FreezeBlast, coinValue);
                break;
            case 9:
                LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.RocketPop, coinValue);
                break;
            case 10:
                LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.StripedSlushy, coinValue);
                break;
        }
    }

    #endregion
}
