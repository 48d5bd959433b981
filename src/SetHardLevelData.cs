/*
 * Builds the profile's list of hard levels at start. It first parses each comma-separated entry of
 * the configured episode data into level numbers. Then, if the episode of the last unlocked level
 * has no hard level yet, it picks some from per-level difficulty data, keeping each pick a minimum
 * gap after the previous one. The list is sorted, and when new levels were picked it is saved to
 * PlayerPrefs as a semicolon-joined string. Creator mode skips all of this.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SetHardLevelData : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance's Awake; later instances leave it unchanged.
	/// </summary>
	public static SetHardLevelData instance;
	public EpidoseHardLevel episodehardlevelinfo;
	// Use this for initialization
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			return;
		}
	}
	void Start()
	{
		if(!GameEditor.withCreator)
		{
			foreach (EpidoseHardLevelData episodeHardInfo in episodehardlevelinfo.episodeHardLevelData)
			{
				// Each hardLevel string is split on commas and parsed to ints, so "12,25" adds 12
				// and 25. A non-numeric part makes int.Parse throw, and values repeated across
				// entries are added again.
				List<int> HardLevelDataList = episodeHardInfo.hardLevel.Split(',').Select(int.Parse).ToArray().ToList();
				foreach (int data in HardLevelDataList)
				{
					UserProfile.instance.HardLevelDataFromList.Add(data);
				}
			}
			GetHardLevelData(UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, string.Empty));
		}
	}
	public void GetLevelDetails()
	{
	}

	/// <summary>
	/// An episode spans EpisodeTotalLevels levels; with 50 per episode, episode 3 covers levels 101
	/// to 150. Nothing is picked when the list already holds a level in that range.
	/// </summary>
	void GetHardLevelData(int Current_EpidoseNo)
	{
		bool isSaveLevel = false;
		int StartLevel = ((Current_EpidoseNo - 1) * UserProfile.EpisodeTotalLevels) + 1;
		int EndLevel = (Current_EpidoseNo) * UserProfile.EpisodeTotalLevels;
		List<int> currentEpisodeHardLevelData = UserProfile.instance.HardLevelDataFromList.FindAll(f => f >= StartLevel && f <= EndLevel);
		if (currentEpisodeHardLevelData.Count < 1)
		{
			List<LevelDifficultiesData> levelDifficultiesDatas = LevelDifficultiesGetter.instance.GetEpisodeDifficulty(Current_EpidoseNo);
			levelDifficultiesDatas = levelDifficultiesDatas.OrderBy(d => int.Parse(d.Levels)).ToList();
			// The list's last entry anchors the spacing. It falls back to 40 when the list is
			// empty or that entry lies past the episode's first level.
			int hardLevelNo = 40;
			if (UserProfile.instance.HardLevelDataFromList.Count > 0)
			{
				hardLevelNo = UserProfile.instance.HardLevelDataFromList[UserProfile.instance.HardLevelDataFromList.Count - 1];
			}
			if (hardLevelNo > StartLevel)
			{
				hardLevelNo = 40;
			}
			// Episodes 1 and 2 use a 10 level gap; later episodes use 7.
			int minLevelGap = 7;
			if (Current_EpidoseNo < 3)
			{
				minLevelGap = 10;
			}
			if (levelDifficultiesDatas.Count > 0)
			{
				//For loop start
				for (int j = 0; j < levelDifficultiesDatas.Count; j++)
				{
					// Episode 1 marks every level whose difficulty is Hard; other episodes apply
					// the spacing rules.
					if (Current_EpidoseNo != 1)
					{
						// A level is considered only when it is more than 3 levels past the
						// previous pick. If it is still within the gap and not Hard itself, a Hard
						// level one or two places ahead that is also within the gap is taken
						// instead; otherwise the current level is taken. Example: with a previous
						// pick of 100 and a gap of 7, levels 104 (normal) and 105 (Hard) lead to
						// 105 being picked.
						if (int.Parse(levelDifficultiesDatas[j].Levels) - hardLevelNo > 3)
						{
							bool isHard = false;
							if (int.Parse(levelDifficultiesDatas[j].Levels) - hardLevelNo < minLevelGap && levelDifficultiesDatas[j].levelDifficulty != LevelDifficulty.Hard && levelDifficultiesDatas.Count > (j + 1))
							{
								if (int.Parse(levelDifficultiesDatas[j + 1].Levels) - hardLevelNo < minLevelGap)
								{
									if (levelDifficultiesDatas[j + 1].levelDifficulty == LevelDifficulty.Hard)
									{
										isHard = true;
										hardLevelNo = int.Parse(levelDifficultiesDatas[j + 1].Levels);
										isSaveLevel = true;
										UserProfile.instance.HardLevelDataFromList.Add(int.Parse(levelDifficultiesDatas[j + 1].Levels));
									}
									else
									{
										if (levelDifficultiesDatas.Count > (j + 2))
										{
											if (int.Parse(levelDifficultiesDatas[j + 2].Levels) - hardLevelNo < minLevelGap && levelDifficultiesDatas[j + 2].levelDifficulty == LevelDifficulty.Hard)
											{
												isHard = true;
												hardLevelNo = int.Parse(levelDifficultiesDatas[j + 2].Levels);
												isSaveLevel = true;
												UserProfile.instance.HardLevelDataFromList.Add(int.Parse(levelDifficultiesDatas[j + 2].Levels));
											}
										}

									}
								}
							}

							if (isHard == false)
							{
								hardLevelNo = int.Parse(levelDifficultiesDatas[j].Levels);
								isSaveLevel = true;
								UserProfile.instance.HardLevelDataFromList.Add(int.Parse(levelDifficultiesDatas[j].Levels));
							}

						}
					}
					else
					{
						if (levelDifficultiesDatas[j].levelDifficulty == LevelDifficulty.Hard)
						{
							hardLevelNo = int.Parse(levelDifficultiesDatas[j].Levels);
							isSaveLevel = true;
							UserProfile.instance.HardLevelDataFromList.Add(int.Parse(levelDifficultiesDatas[j].Levels));
						}
					}

				}
				//For loop end


			}
		}

		// The list is sorted ascending on every run, even when nothing was added.
		UserProfile.instance.HardLevelDataFromList = UserProfile.instance.HardLevelDataFromList.OrderBy(f => f).ToList();
		if (isSaveLevel)
		{
			// Saved only when this call added a level; for example, 12, 25 and 40 are stored as
			// "12;25;40".
			string SendHardLevelList = string.Join(";", UserProfile.instance.HardLevelDataFromList.Select(x => x.ToString()).ToArray());
			PlayerPrefs.SetString("GetHardLevelList", SendHardLevelList);
		}
	}
	public void GetEpisodeDetails()
	{
	}
}
