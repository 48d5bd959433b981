/*
 * Controls the Android status and navigation bars from Unity: static properties hold each bar's
 * desired state and ARGB color plus a dim flag, and each setter re-applies the settings when its
 * value changes. applyUIStatesAndroid turns the two states into window flags and system UI
 * visibility bits, and setFlags and setSystemUiVisibility push them to the activity's window and
 * decor view only when they differ from the last value sent. Android calls are queued onto the
 * activity's UI thread through UnityPlayer.currentActivity. The static constructor applies the
 * defaults once, and only when running on Android.
 */
using UnityEngine;
using System;

internal class ApplicationChrome
{
    #region Public Constants
    /// <summary>
    /// Unknown (0) is the default for both bar fields and matches no case in applyUIStatesAndroid,
    /// so it adds nothing for that bar.
    /// </summary>
    public enum States
    {
        Unknown = 0,
        Visible,
        VisibleOverContent,
        TranslucentOverContent,
        Hidden
    }
    #endregion

    #region Private Constants

    // Reference:
    // Android          - http://developer.android.com/reference/android/R.color.html

    private const uint DEFAULT_BACKGROUND_COLOR = 0xFF000000;

    private const int VIEW_SYSTEM_UI_FLAG_VISIBLE = 0x00000000;
    private const int VIEW_SYSTEM_UI_FLAG_LOW_PROFILE = 0x00000001;
    private const int VIEW_SYSTEM_UI_FLAG_HIDE_NAVIGATION = 0x00000002;
    private const int VIEW_SYSTEM_UI_FLAG_FULLSCREEN = 0x00000004;
    private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE = 0x00000100;
    private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 0x00000200;
    private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 0x00000400;
    private const int VIEW_SYSTEM_UI_FLAG_IMMERSIVE = 0x00000800;
    private const int VIEW_SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 0x00001000;

    /// <summary>
    /// These window flags reuse view constants whose values match: 0x400 for fullscreen, 0x800 for
    /// force-not-fullscreen and 0x100 for layout-in-screen.
    /// </summary>
    private static int WINDOW_FLAG_FULLSCREEN = 
        VIEW_SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN;

    private static int WINDOW_FLAG_FORCE_NOT_FULLSCREEN =
        VIEW_SYSTEM_UI_FLAG_IMMERSIVE;

    private static int WINDOW_FLAG_LAYOUT_IN_SCREEN = 
        VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE;

    private static int WINDOW_FLAG_TRANSLUCENT_STATUS = 0x04000000;
    private static int WINDOW_FLAG_TRANSLUCENT_NAVIGATION = 0x08000000;
    /// <summary>
    /// 0x80000000 does not fit in an int, so it is cast unchecked and becomes negative.
    /// </summary>
    private static int WINDOW_FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS = unchecked((int)0x80000000);

    // To solve janky status bar fonts when transiting between scenes
    private static int systemUiVisibilityValue;
    /// <summary>
    /// Last flags value sent; setFlags compares against it to skip repeats, and setFlagsInThread
    /// reads it when it runs on the UI thread. systemUiVisibilityValue works the same way.
    /// </summary>
    private static int flagsValue;

    #endregion

    #region Private Static Fields

    private static States _statusBarState;
    private static States _navigationBarState;
    /// <summary>
    /// Colors are ARGB; the default is opaque black, and any other color turns on drawing of system
    /// bar backgrounds.
    /// </summary>
    private static uint _statusBarColor = DEFAULT_BACKGROUND_COLOR;
    private static uint _navigationBarColor = DEFAULT_BACKGROUND_COLOR;

    /// <summary>
    /// Remember whether each bar was last translucent, so switching it to Hidden keeps the
    /// translucent flag.
    /// </summary>
    private static bool _isStatusBarTranslucent = false;
    private static bool _isNavigationBarTranslucent = false;

    private static bool _dimmed = false;

    #endregion

    #region Properties

    public static States navigationBarState
    {
        get
        {
            return _navigationBarState;
        }

        set
        {
            if (_navigationBarState != value)
            {
                _navigationBarState = value;
                applyUIStates();
            }
        }
    }

    public static States statusBarState
    {
        get
        {
            return _statusBarState;
        }

        set
        {
            if (_statusBarState != value)
            {
                _statusBarState = value;
                applyUIStates();
            }
        }
    }

    public static bool dimmed
    {
        get
        {
            return _dimmed;
        }

        set
        {
            if (_dimmed != value)
            {
                _dimmed = value;
                applyUIStates();
            }
        }
    }

    public static uint statusBarColor
    {
        get
        {
            return _statusBarColor;
        }

        // Colors are applied before states because the background-drawing flag depends on whether
        // either color differs from the default.
        set
        {
            if (_statusBarColor != value)
            {
                _statusBarColor = value;
                applyUIColors();
                applyUIStates();
            }
        }
    }

    public static uint navigationBarColor
    {
        get
        {
            return _navigationBarColor;
        }

        set
        {
            if (_navigationBarColor != value)
            {
                _navigationBarColor = value;
                applyUIColors();
                applyUIStates();
            }
        }
    }

    #endregion
    #region Static Constructor

    /// <summary>
    /// Applies the default states and colors the first time the class is used, but only on Android.
    /// </summary>
    static ApplicationChrome()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            applyUIStates();
            applyUIColors();
        }
    }

    #endregion

    #region Private Static Methods

    private static void applyUIStates()
    {
        applyUIStatesAndroid();
    }

    private static void applyUIColors()
    {
        applyUIColorsAndroid();
    }

    private static void applyUIStatesAndroid()
    {
        int flags = 0x00000000;
        int systemUiVisibility = 0x00000000;

        if (_dimmed)
        {
            systemUiVisibility |= VIEW_SYSTEM_UI_FLAG_LOW_PROFILE;
        }

    
            // The background-drawing flag is needed for custom bar colors to show; it is set only
            // while at least one color is not the default.
            if (
                _navigationBarColor != DEFAULT_BACKGROUND_COLOR
                || _statusBarColor != DEFAULT_BACKGROUND_COLOR)
            {
                flags |= WINDOW_FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS;
            }
        

        switch (_statusBarState)
        {
            case States.Visible:
                {
                    _isStatusBarTranslucent = false;
                    flags |= WINDOW_FLAG_FORCE_NOT_FULLSCREEN;
                    break;
                }

            case States.VisibleOverContent:
                {
                    _isStatusBarTranslucent = false;
                    flags |= WINDOW_FLAG_FORCE_NOT_FULLSCREEN |
                        WINDOW_FLAG_LAYOUT_IN_SCREEN;
                    systemUiVisibility |= VIEW_SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN;
                    break;
                }

            case States.TranslucentOverContent:
                {
                    _isStatusBarTranslucent = true;
                    flags |= WINDOW_FLAG_FORCE_NOT_FULLSCREEN |
                        WINDOW_FLAG_LAYOUT_IN_SCREEN |
                        WINDOW_FLAG_TRANSLUCENT_STATUS;
                    systemUiVisibility |= VIEW_SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN;
                    break;
                }

            // Hidden keeps whatever translucency the previous state set: TranslucentOverContent
            // then Hidden still adds TRANSLUCENT_STATUS, while Visible then Hidden does not.
            case States.Hidden:
                {
                    flags |= WINDOW_FLAG_FULLSCREEN |
                        WINDOW_FLAG_LAYOUT_IN_SCREEN;

                    if (_isStatusBarTranslucent)
                    {
                        flags |= WINDOW_FLAG_TRANSLUCENT_STATUS;
                    }
                    break;
                }
        }

        switch (_navigationBarState)
        {
            case States.Visible:
                {
                    _isNavigationBarTranslucent = false;
                    systemUiVisibility |=
                        VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE;
                    break;
                }

            case States.VisibleOverContent:
                {
                    _isNavigationBarTranslucent = false;
                    systemUiVisibility |=
                        VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE |
                        VIEW_SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION;
                    break;
                }

            case States.TranslucentOverContent:
                {
                    _isNavigationBarTranslucent = true;
                    flags |= WINDOW_FLAG_TRANSLUCENT_NAVIGATION;
                    systemUiVisibility |=
                        VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE |
                        VIEW_SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION;
                    break;
                }

            // Sticky immersive mode hides both bars and lets them reappear briefly on a swipe.
            case States.Hidden:
                {
                    systemUiVisibility |=
                        VIEW_SYSTEM_UI_FLAG_FULLSCREEN |
                        VIEW_SYSTEM_UI_FLAG_HIDE_NAVIGATION |
                        VIEW_SYSTEM_UI_FLAG_IMMERSIVE_STICKY;

                    if (_isNavigationBarTranslucent)
                    {
                        flags |= WINDOW_FLAG_TRANSLUCENT_NAVIGATION;
                    }
                    break;
                }
        }

        // Unity's own fullscreen mode is switched off before the computed flags are sent.
        if (Screen.fullScreen)
        {
            Screen.fullScreen = false;
        }

        // Flags are scheduled before visibility, and each call is skipped when its value is
        // unchanged.
        setFlags(flags);
        setSystemUiVisibility(systemUiVisibility);
    }

    /// <summary>
    /// Wraps target in a Java Runnable and queues it on the activity's UI thread; this runs later,
    /// so the InThread methods read the cached static fields at that time.
    /// </summary>
    private static void runOnAndroidUiThread(Action target)
    {
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            currActivity.Call("runOnUiThread", new AndroidJavaRunnable(target));
        }
    }

    private static void setSystemUiVisibility(int value)
    {
        if (systemUiVisibilityValue != value)
        {
            systemUiVisibilityValue = value;
            runOnAndroidUiThread(setSystemUiVisibilityInThread);
        }
    }

    private static void setSystemUiVisibilityInThread()
    {
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject window = currActivity.Call<AndroidJavaObject>("getWindow"))
        using (AndroidJavaObject decorView = window.Call<AndroidJavaObject>("getDecorView"))
        {
            decorView.Call("setSystemUiVisibility", systemUiVisibilityValue);
        }
    }
    private static void setFlags(int value)
    {
        if (flagsValue != value)
        {
            flagsValue = value;
            runOnAndroidUiThread(setFlagsInThread);
        }
    }
    
    private static void setFlagsInThread()
    {
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject window = currActivity.Call<AndroidJavaObject>("getWindow"))
        {
            // A mask of -1 covers every bit, so flags absent from flagsValue are cleared on the
            // window rather than left as they were.
            window.Call("setFlags", flagsValue, -1);
        }
    }

    private static void applyUIColorsAndroid()
    {
        // Unlike setFlags there is no change check here: every color change schedules both color
        // calls.
        runOnAndroidUiThread(applyUIColorsAndroidInThread);
    }

    private static void applyUIColorsAndroidInThread()
    {
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject window = currActivity.Call<AndroidJavaObject>("getWindow"))
        {
            // The uint ARGB value is reinterpreted as a signed int for the Java call, e.g.
            // 0xFF000000 becomes a negative number with the same bits.
            window.Call("setStatusBarColor", (int)_statusBarColor);
            window.Call("setNavigationBarColor", (int)_navigationBarColor);
        }
    }

    #endregion
}
