/*
 * Swaps the looping background music between a special-theme clip and the clip the AudioSource
 * started with. It follows theme change events while enabled and checks the current theme each
 * time it is enabled.
 */
using UnityEngine;
using LannoLin.Controllers;

public class ChangeThemeBGSound : MonoBehaviour {

    public AudioClip HalloweenBgSound;
    AudioClip RegularBgSound;

    AudioSource CurrentAudiosrc;


    void Awake()
    {
        CurrentAudiosrc = GetComponent<AudioSource>();
        // The clip assigned in the scene is captured once, so the regular track can be restored
        // after the theme clip.
        RegularBgSound = CurrentAudiosrc.clip;
    }

    void OnEnable()
    {
        EpisodeScreenManager.OnThemeChanged += EpisodeScreenManager_OnThemeChanged;

        // A non-empty special theme name means the theme music should play. A missing profile
        // falls back to the regular track.
        if (UserProfile.instance != null && UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
        {
            EpisodeScreenManager_OnThemeChanged(true);
        }
        else
        {
           EpisodeScreenManager_OnThemeChanged(false);
        }
    }

    void OnDisable()
    {
        EpisodeScreenManager.OnThemeChanged -= EpisodeScreenManager_OnThemeChanged;
    }
   

    void EpisodeScreenManager_OnThemeChanged(bool playHalloweenSound)
    {
        // The clip is only replaced and restarted when it differs, so repeated events don't
        // restart the track. When music is disabled, the clip is still changed but not played.
        if(playHalloweenSound)
        {
            if (CurrentAudiosrc.clip != HalloweenBgSound)
            {
                CurrentAudiosrc.clip = HalloweenBgSound;
                if (AudioManager.isMusicEnabled)
                {
                    CurrentAudiosrc.Play();
                }
               
            }
        }
        else
        {
            if (CurrentAudiosrc.clip != RegularBgSound)
            {
                CurrentAudiosrc.clip = RegularBgSound;
                if (AudioManager.isMusicEnabled)
                {
                    CurrentAudiosrc.Play();
                }
            }
        }
    }
}
