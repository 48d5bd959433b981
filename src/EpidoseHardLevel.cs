/*
 * Asset that holds a list of episode hard-level entries and is created from the editor's asset
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu (fileName = "EpidoseHardLevel", menuName = "GPScriptables/EpidoseHardLevel", order = 2)]
public class EpidoseHardLevel : ScriptableObject
{
    public List<EpidoseHardLevelData> episodeHardLevelData;
}
