using UnityEngine;

/// <summary>
/// Sits on a cell's "root/SnowObject": how many snow layers are left and the block type the
/// cell goes back to when the last one breaks.
/// </summary>
public class SnowObjectInfo : MonoBehaviour
{
	public int curruntLayer = 4;
	public int formarBlockType = 46;
}
