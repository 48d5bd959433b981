/*
 * Two plain data holders. One pairs a block with a list of integer indices. The other records a
 * block, the block it swaps with, and the blocks that match.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;
using Facebook.Unity;
using LannoLin;
using LannoLin.Controllers;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BlockprobabilityManager
{
    public BlockManager Block;
    public List<int> ProbabilityMatchIndex;

    public BlockprobabilityManager(BlockManager _Block, List<int> _ProbabilityMatchIndex)
    {
        Block = _Block;
        ProbabilityMatchIndex = _ProbabilityMatchIndex;
    }
}

public class MatchMaker
{
    public BlockManager CurrentBlock;
    public BlockManager SwapingBlock;
    /// <summary>
    /// The constructor replaces this empty list with the caller's list itself, so changes the
    /// caller makes later show up here.
    /// </summary>
    public List<BlockManager> MatchingBlocks = new List<BlockManager>();
    public MatchMaker(BlockManager _CurrentBlock, BlockManager _SwapingBlock, List<BlockManager> _MatchingBlocks)
    {
        CurrentBlock = _CurrentBlock;
        SwapingBlock = _SwapingBlock;
        MatchingBlocks = _MatchingBlocks;
    }
}
