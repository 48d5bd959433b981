/*
 * Finds difficulty data for levels by scanning comma-separated level lists, first in the assigned
 * asset and then, when a runtime episode is active, in the matching episode's data from
 * UpdateManager. GetLevelDifficulty returns the first match and falls back to MediumPlus.
 * GetEpisodeDifficulty collects every MediumPlus or Hard level inside an episode's level range.
 * Awake publishes a shared instance for other code to call.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class LevelDifficultiesGetter : MonoBehaviour {

    public LevelDifficulties levelDifficultiesInfo;

    public static LevelDifficultiesGetter instance;

    /// <summary>
    /// Only the first instance to wake becomes the shared one; later copies stay alive but are not
    /// published.
    /// </summary>
    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    void Start () {
    }

    public LevelDifficulty GetLevelDifficulty(int levelNo)
    {
        foreach (var difficultyData in levelDifficultiesInfo.levelDifficultiesData)
        {
            // Levels is parsed again on every call. An entry such as "5,12" yields 5 and 12, and
            // an empty or non-numeric item makes int.Parse throw.
            List<int> levels = difficultyData.Levels.Split(',').Select(int.Parse).ToArray().ToList();
            foreach (var level in levels)
            {
                if (level == levelNo)
                {
                    return difficultyData.levelDifficulty;
                }
            }
        }

        // Runtime episode data is consulted only when the asset has no entry for the level, so
        // asset entries take precedence.
        if (UserProfile.isRuntimeEpisode)
        {
            // Find returns null when no episode matches, and then the runtime search is skipped.
            var runtimeEpisode = UpdateManager.instance.EpisodeDetails.Find(o=>o.EpisodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(levelNo));
            if (runtimeEpisode != null)
            foreach (var difficultyData in runtimeEpisode.LevelDifficultiesData)
            {
                List<int> levels = difficultyData.Levels.Split(',').Select(int.Parse).ToArray().ToList();
                foreach (var level in levels)
                {
                    if (level == levelNo)
                    {
                        return difficultyData.levelDifficulty;
                    }
                }
            }
        }


        // Levels found in neither source get MediumPlus.
        return LevelDifficulty.MediumPlus;
    }


    public List<LevelDifficultiesData> GetEpisodeDifficulty(int EpisodeNumber)
    {
        // Worked example: with EpisodeTotalLevels of 20, episode 3 covers levels 41 through 60
        // inclusive.
        int FirstLevel = ((EpisodeNumber - 1) * UserProfile.EpisodeTotalLevels) + 1;
        int LastLevel = (EpisodeNumber * UserProfile.EpisodeTotalLevels);

        List<LevelDifficultiesData> episodeHardLevelData = new List<LevelDifficultiesData>();
        foreach (var difficultyData in levelDifficultiesInfo.levelDifficultiesData)
        {
            // Only MediumPlus and Hard entries are gathered; entries with any other difficulty are
            // skipped.
            if (difficultyData.levelDifficulty == LevelDifficulty.MediumPlus ||
                difficultyData.levelDifficulty == LevelDifficulty.Hard)
            {

                List<int> levels = difficultyData.Levels.Split(',').Select(int.Parse).ToArray().ToList();
                foreach (var level in levels)
                {
                    if (level >= FirstLevel && level <= LastLevel)
                    {
                        // Each matching level becomes its own entry whose Levels string holds that
                        // single number.
                        episodeHardLevelData.Add(new LevelDifficultiesData(level.ToString(), difficultyData.levelDifficulty));
                    }
                }
            }
        }


        // Runtime entries are appended after the asset entries, so a level listed in both sources
        // appears twice in the result.
        if (UserProfile.isRuntimeEpisode)
        {
            var runtimeEpisode = UpdateManager.instance.EpisodeDetails.Find(o => o.EpisodeNumber == EpisodeNumber);
            if (runtimeEpisode != null)
            foreach (var difficultyData in runtimeEpisode.LevelDifficultiesData)
            {
                if (difficultyData.levelDifficulty == LevelDifficulty.MediumPlus ||
                    difficultyData.levelDifficulty == LevelDifficulty.Hard)
                {

                    List<int> levels = difficultyData.Levels.Split(',').Select(int.Parse).ToArray().ToList();
                    foreach (var level in levels)
                    {
                        if (level >= FirstLevel && level <= LastLevel)
                        {
                            episodeHardLevelData.Add(new LevelDifficultiesData(level.ToString(), difficultyData.levelDifficulty));
                        }
                    }
                }
            }
        }

        return episodeHardLevelData;
    }
}
