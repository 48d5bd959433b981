using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One cell of the board. The level reader makes one per cell and keeps it in
/// GamePlay._BlockList[row][column]; row 0 is the top row. The cell's own GameObject is _Block,
/// the candy standing on it is _Candy (null while the cell is empty).
/// </summary>
public class BlockManager
{
	public Transform _Block;
	public GameObject _Candy;
	// The cell's kind and layers (see BlockType): 42 to 47 hold candies, lower values are
	// blockers, 0 is no cell at all.
	public int _BlockType;
	public tk2dSprite _BlockOuterSprite;
	public tk2dSprite _BlockInnerSprite;
	public int _RowID;
	public int _ColumnID;

	public BlockManager _UpAdjacentBlock;
	public BlockManager _DownAdjacentBlock;
	public BlockManager _LeftAdjacentBlock;
	public BlockManager _RightAdjacentBlock;
	public BlockManager _LeftUpperAdjacentBlock;
	public BlockManager _RightUpperAdjacentBlock;
	// The four direct neighbours that exist, in the order up, right, down, left.
	public List<BlockManager> _AdjacentBlocks = new List<BlockManager>();

	public BlockManager(Transform block, int rowID, int columnID, int blockType)
	{
		_Block = block;
		_RowID = rowID;
		_ColumnID = columnID;
		_BlockType = blockType;
	}

	/// <summary>Links this cell to its neighbours in the board list.</summary>
	public void SetAdjacentBlocks(List<List<BlockManager>> board)
	{
		_UpAdjacentBlock = GetBlock(board, _RowID - 1, _ColumnID);
		_DownAdjacentBlock = GetBlock(board, _RowID + 1, _ColumnID);
		_LeftAdjacentBlock = GetBlock(board, _RowID, _ColumnID - 1);
		_RightAdjacentBlock = GetBlock(board, _RowID, _ColumnID + 1);
		_LeftUpperAdjacentBlock = GetBlock(board, _RowID - 1, _ColumnID - 1);
		_RightUpperAdjacentBlock = GetBlock(board, _RowID - 1, _ColumnID + 1);
		_AdjacentBlocks.Clear();
		foreach (BlockManager b in new BlockManager[] { _UpAdjacentBlock, _RightAdjacentBlock, _DownAdjacentBlock, _LeftAdjacentBlock })
		{
			if (b != null)
				_AdjacentBlocks.Add(b);
		}
	}

	static BlockManager GetBlock(List<List<BlockManager>> board, int row, int column)
	{
		if (row < 0 || row >= board.Count || column < 0 || column >= board[row].Count)
			return null;
		BlockManager b = board[row][column];
		// A missing cell (type None) is no neighbour.
		if (b == null || b._BlockType == (int)BlockType.None)
			return null;
		return b;
	}

	/// <summary>True while the cell is one that holds a candy (types 42 to 47).</summary>
	public bool IsCandyBlock
	{
		get { return _BlockType > 41 && _BlockType < 48; }
	}

	public override string ToString()
	{
		return "Block[" + _RowID + "," + _ColumnID + "] type " + _BlockType;
	}
}
