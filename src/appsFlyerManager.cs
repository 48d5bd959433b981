/*
 * Keeps one persistent instance that forwards Firebase push tokens and tracking calls to the
 * AppsFlyer SDK. A switch stored in PlayerPrefs gates all of this. In a debug build, initAppsflyer
 * writes the switch off, so it stays off on that device until it is set again. initAppsflyer must
 * run to configure the SDK. Each tracking method also skips test devices reported by the database
 * manager, then packs its arguments into a string dictionary for the event.
 */
using Firebase.Messaging;
using System.Collections.Generic;
using UnityEngine;

public partial class AppsFlyerManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself.
    /// </summary>
    public static AppsFlyerManager instance = null;
    string AppsFlyerUID = string.Empty;

    public bool EnableAppsflyer
    {
        get
        {
            // Defaults to on when the key was never written, so a fresh install tracks unless the
            // switch is turned off.
            return PlayerPrefs.GetInt("EnableAppsflyer", 1) == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("EnableAppsflyer", 1);
            else
                PlayerPrefs.SetInt("EnableAppsflyer", 0);
        }
    }
    void Awake()
    {

        if (instance == null)
            instance = this;
        else
        {
            // A duplicate removes its whole GameObject and returns early, so it is never marked to
            // survive scene loads.
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);

    }

    // Start is called before the first frame update
    void Start()
    {
        // Each new token is passed on as the uninstall-tracking token while tracking is on;
        // OnDestroy removes the subscription.
        FirebaseMessaging.TokenReceived += OnTokenReceived;
    }

    private void OnDestroy()
    {
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        if (EnableAppsflyer)
            AppsFlyer.updateServerUninstallToken(token.Token);
    }

    public void initAppsflyer()
    {
        // Runs before the check below, so debug builds never configure the SDK and also store the
        // switch as off.
        if (Debug.isDebugBuild)
            EnableAppsflyer = false;
        if (EnableAppsflyer)
        {
            AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setAppID("YOUR_APP_ID");
            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
            AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
            // The device id is cached only after init; it stays empty while tracking is disabled.
            AppsFlyerUID = AppsFlyer.getAppsFlyerId();
        }
    }

    public void TrackInAppPurchaseEvent(string af_currency,
                        string af_revenue,
                        string af_quantity,
                        string af_order_id, string af_content_type,
                        string af_content_id, string af_content)
    {
        // Every key here is distinct, so Dictionary.Add cannot throw on a duplicate. All values,
        // revenue included, are passed as strings.
        if (EnableAppsflyer && !DataBaseManager.instance.isTestDevice())
        {
            Dictionary<string, string> eventValue = new Dictionary<string, string>();
            eventValue.Add("af_currency", af_currency);
            eventValue.Add("af_revenue", af_revenue);
            eventValue.Add("af_quantity", af_quantity);
            eventValue.Add("af_order_id", af_order_id);
            eventValue.Add("af_content_type", af_content_type);
            eventValue.Add("af_content_id", af_content_id);
            eventValue.Add("af_content", af_content);

            AppsFlyer.trackRichEvent("af_purchase", eventValue);
        }
    }

    public void TrackInAppPurchaseValidateEvent(string purchasedataresponce = null, string signature = null,
                                                string price = null, string curruncy = null, string productIdentifier = null,
                                                string transectionId = null)
    {
        if (EnableAppsflyer && !DataBaseManager.instance.isTestDevice())
        {
            // Sends the purchase data, signature, price and currency for receipt validation with
            // the Android key from the purchase manager and an empty extra-parameter dictionary.
            AppsFlyer.validateReceipt(Singleton<UnityPurchaseManager>.Instance.androidKey, purchasedataresponce, signature, price, curruncy, new Dictionary<string, string>());
        }

    }

    public void TrackTutorialCompleteEvent(string af_content_id, string af_content, string af_success)
    {
        if (EnableAppsflyer && !DataBaseManager.instance.isTestDevice())
        {
            Dictionary<string, string> eventValue = new Dictionary<string, string>();
            eventValue.Add("af_content_id", af_content_id);
            eventValue.Add("af_content", af_content);
            eventValue.Add("af_success", af_success);
            AppsFlyer.trackRichEvent("af_tutorial_completion", eventValue);
        }
    }

    public void TrackAdViewEvent(string af_adrev_ad_type)
    {
        if (EnableAppsflyer && !DataBaseManager.instance.isTestDevice())
        {
            Dictionary<string, string> eventValue = new Dictionary<string, string>();
            eventValue.Add("af_adrev_ad_type", af_adrev_ad_type);
            AppsFlyer.trackRichEvent("af_ad_view", eventValue);
        }
    }

    public void TrackCustomEvent(string eventName, string eventValue)
    {
        if (EnableAppsflyer && !DataBaseManager.instance.isTestDevice())
        {
            Dictionary<string, string> eventVariableList = new Dictionary<string, string>();
            // The event name is also the only parameter key. For example,
            // TrackCustomEvent("level_up", "5") sends event level_up carrying {level_up: 5}.
            eventVariableList.Add(eventName, eventValue);
            AppsFlyer.trackRichEvent(eventName, eventVariableList);
        }
    }
}
