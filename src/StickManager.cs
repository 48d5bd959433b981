using UnityEngine;

/// <summary>
/// A stick lying on the edge between two neighbouring cells. Nothing falls or swaps across it. A
/// breakable stick loses one layer for each blast next to it and is removed at zero.
/// </summary>
[System.Serializable]
public class StickManager
{
	/// <summary>The stick's sprite object on the board.</summary>
	public GameObject _Stick;
	public BlockManager _FirstBlock;
	public BlockManager _SecondBlock;
	public bool _Breakable;
	/// <summary>Layers left: 2 for a two-layer stick, 1 for a one-layer stick.</summary>
	public int _BreakCount;

	/// <summary>
	/// True when this stick lies between the two cells, in either order.
	/// </summary>
	public bool IsBetween(BlockManager a, BlockManager b)
	{
		return (_FirstBlock == a && _SecondBlock == b) || (_FirstBlock == b && _SecondBlock == a);
	}
}
