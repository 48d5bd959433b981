/*
 * Serializable pair of an episode number and its hard-level value, both stored as strings.
 */
using System;
[System.Serializable]
public class EpidoseHardLevelData
{
	public string EpisodeNo;
	public string hardLevel = "0";

	public EpidoseHardLevelData(string _levelNos, string _hardLevel = "0")
	{
		EpisodeNo = _levelNos;
		hardLevel = _hardLevel;
	}
}
