/*
 * Carries the settings handed to the episode screen: the episode number, flags for unlocking a
 * level or an episode, showing the boost screen, swapping episodes, a special episode and its
 * number, and whether the player came from a failed level.
 */
using UnityEngine;

public class EpisodeLevelData
{
    public int _currentEpisodeNumber;
    public bool _unlockLevel;
    public bool _unlockEpisode;
    public bool _callBoostScreen;
    public bool _swapEpisode;
    public bool _isSpecialEpisode;
    public int _currentSpecialEpsiode;
    public bool _isFromlevelFailed;

    public EpisodeLevelData(int currentEpisodeNumber, bool UnlockLevel = false, 
        bool UnlockEpisode = false, bool CallBoostScreen = false, 
        bool SwapEpisodes = false, bool IsSpecialEpisode = false, int CurrentSpecialEpsiode = 0,
        bool _isFromlevelFailed = false)
    {
        _currentEpisodeNumber = currentEpisodeNumber;
        _unlockLevel = UnlockLevel;
        _unlockEpisode = UnlockEpisode;
        _callBoostScreen = CallBoostScreen;
        _swapEpisode = SwapEpisodes;
        _isSpecialEpisode = IsSpecialEpisode;
        _currentSpecialEpsiode = CurrentSpecialEpsiode;
        // The parameter has the same name as the field, so the this. prefix is what writes the
        // field rather than the parameter.
        this._isFromlevelFailed = _isFromlevelFailed;
    }

    /// <summary>
    /// Leaves every field at its default: episode 0 and all flags false.
    /// </summary>
    public EpisodeLevelData()
    {
    }
}
