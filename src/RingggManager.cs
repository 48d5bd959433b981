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
			if (MatchIndicator.CandyColor(_RingBlocks[i]) != color)
				count++;
		}
		return count;
	}
}
