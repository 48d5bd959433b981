using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ring on the board: a group of cells, each asking for a candy of one colour. The ring is done
/// when every cell holds a candy of the colour it asks for.
/// </summary>
[System.Serializable]
public class RingggManager
{
	/// <summary>The ring's cells, in the same order as _RingColors.</summary>
	public List<BlockManager> _RingBlocks = new List<BlockManager>();
	/// <summary>The colour each cell asks for.</summary>
	public List<int> _RingColors = new List<int>();
	public bool _IsCompleted;

	/// <summary>
	/// How many cells of the ring still ask for this colour: cells wanting it whose candy is
	/// missing or of another colour.
	/// </summary>
	public int colorCountInRing(int color)
	{
		int count = 0;
		for (int i = 0; i < _RingBlocks.Count && i < _RingColors.Count; i++)
		{
			if (_RingColors[i] != color)
				continue;
			if (CandyColor(_RingBlocks[i]) != color)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Sets _IsCompleted once every cell holds its colour, and returns it.
	/// </summary>
	public bool CheckCompleted()
	{
		if (_IsCompleted)
			return true;
		for (int i = 0; i < _RingBlocks.Count && i < _RingColors.Count; i++)
		{
			if (CandyColor(_RingBlocks[i]) != _RingColors[i])
				return false;
		}
		_IsCompleted = _RingBlocks.Count > 0;
		return _IsCompleted;
	}

	/// <summary>
	/// The colour digit in a plain candy's name (the seventh character, as GamePlay reads it);
	/// -1 for an empty cell or a candy without one.
	/// </summary>
	static int CandyColor(BlockManager block)
	{
		if (block == null || block._Candy == null)
			return -1;
		string name = block._Candy.name;
		if (name.Length < 7 || !char.IsDigit(name[6]))
			return -1;
		return name[6] - '0';
	}
}
