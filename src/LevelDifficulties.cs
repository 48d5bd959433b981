/*
 * Asset of difficulty entries, each mapping a comma-separated level list to one difficulty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu (fileName = "LevelDifficulties", menuName = "GPScriptables/LevelDifficulties", order = 2)]
public class LevelDifficulties : ScriptableObject {
    public List<LevelDifficultiesData> levelDifficultiesData;
}
