/*
 * Gates and starts Firebase from a component that requires sibling RemoteConfig, Analytics and
 * Messaging components and exposes them as statics. Start reads the stored user age; if the age
 * check passes, it starts AppsFlyer and schedules InitializeFirebase 2.5 seconds later, and
 * SetUserAge can start it later once an age is known. InitializeFirebase checks dependencies
 * asynchronously and, when they are available, sets firebaseInitialized and raises
 * OnFirebaseInitializedEvent, which RemoteConfig and Messaging listen for. RemoteConfig later
 * calls SetRemoteConfigServiceReady to raise the second event.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Firebase.Analytics;

[RequireComponent(typeof(RemoteConfig))]
[RequireComponent(typeof(Analytics))]
[RequireComponent(typeof(Messaging))]
public class FirebaseController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one other code reaches.
    /// </summary>
    public static FirebaseController Instance;

    public static event Action OnFirebaseInitializedEvent;

    public static event Action OnFirebaseRemoteConfigServiceReady;

    //Profile
    [HideInInspector] public bool firebaseInitialized;
    /// <summary>
    /// When set, CanInitializeFirebase admits only ages at or above minAgeToTrackUserData; when
    /// clear, any age passes.
    /// </summary>
    public bool ageVerificationRequired;
    public int minAgeToTrackUserData = 16;

    //Analytics
    private Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    //Remote Config
    public static RemoteConfig remoteConfig;

    //Analytics
    public static Analytics analytics;

    //Messaging
    public static Messaging messaging;

    private void Awake()
    {
        Instance = this;
        remoteConfig = GetComponent<RemoteConfig>();
        analytics = GetComponent<Analytics>();
        messaging = GetComponent<Messaging>();
    }

    private void Start()
    {
        // With no stored age this reads 0, which fails the check whenever verification is
        // required, so Firebase then waits for SetUserAge.
        int userage = PlayerPrefs.GetInt("userage", 0);
        Debug.Log("Firebase Analytics : " + userage);
        if (CanInitializeFirebase(userage))
        {
            AppsFlyerManager.instance.initAppsflyer();
            if (!firebaseInitialized)
            {
                Invoke("InitializeFirebase", 2.5f);
            }
        }
    }

    private void InitializeFirebase()
    {
        // When blockLoggingData is set, no dependency check runs, so firebaseInitialized stays
        // false and OnFirebaseInitializedEvent never fires.
        if (!IpAddressManager.instance.blockLoggingData)
        {            
            Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = task.Result;
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    firebaseInitialized = true;
                    if (OnFirebaseInitializedEvent != null)
                    {
                        OnFirebaseInitializedEvent();
                    }                    
                }
                else
                {
                    Debug.Log("Firebase Analytics : Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
        else
        {
            Debug.Log("Firebase Analytics :: LocalUser Detected or live build detected");
        }
    }

    public void Firebase_setUserId(string user_id)
    {
        // Keeps only the text between the first and second colons, so "a:123:b" becomes "123"; an
        // id with no colon gives a one-element array, and indexing [1] throws.
        user_id = user_id.Split(':')[1];
        // Checks synchronously first; only when that fails does it run the async fix and check
        // again before setting the id.
        dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    Firebase.Analytics.FirebaseAnalytics.SetUserId(user_id);
                }
            });
        }
        else
        {
            Firebase.Analytics.FirebaseAnalytics.SetUserId(user_id);
        }
    }

    public void SetUserAge(int userAge)
    {
        Debug.Log("Firebase Analytics :: Calling Set User age");

        // Skips if already initialized, so a late age call cannot start a second dependency check
        // after a successful one.
        if (!firebaseInitialized && CanInitializeFirebase(userAge))
        {
            InitializeFirebase();
        }
    }

    /// <summary>
    /// Example with verification on and the default minimum of 16: an age of 15 returns false and
    /// an age of 16 returns true.
    /// </summary>
    private bool CanInitializeFirebase(int userAge)
    {
        Debug.Log("Firebase Analytics :: Inside Can Initialize");
        bool canInit = false;
        if (ageVerificationRequired)
        {
            if (userAge >= minAgeToTrackUserData)
            {
                canInit = true;
            }
        }
        else
        {
            canInit = true;
        }
        return canInit;
    }

    public void SetRemoteConfigServiceReady()
    {
        if (OnFirebaseRemoteConfigServiceReady != null)
        {
            OnFirebaseRemoteConfigServiceReady();
        }
    }
}
