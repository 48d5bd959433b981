/*
 * Moves candies diagonally into empty cells at the top of each empty stretch and then finishes the
 * refill step before handing off to match checking. CheckAllAffectedColumns is the entry point: it
 * updates columns and runs matching on pending blocks, and it starts checkForSideFill only when no
 * blocks are pending. The side fill takes each empty cell's source from its upper-left or
 * upper-right neighbour through getSideFillSource, which combines group-membership rules, the
 * stick rules of checkForStickBlock and the per-block rules of canSideFillFrom. Separately,
 * checkForStar walks star objects along chains of matched cells toward an exit block, pausing
 * until the tween callback sets starReached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Candy tags that rule out an upper block as a side-fill source even when its block type is in
    /// range; canSideFillFrom compares them with the candy GameObject's tag.
    /// </summary>
    private static readonly string[] sideFillBlockedTags = { "23", "15", "33", "37", "39", "38", "36", "34", "26", "30", "21", "18" };

    /// <summary>
    /// Decides whether sticks between neighbouring blocks forbid a diagonal move from fillingBlock
    /// into emptyBlock, and returns false if either block is null. Each stick in groupOfStick is
    /// tested against four pairings, and one stick can count toward more than one of them.
    /// </summary>
    private bool checkForStickBlock(BlockManager emptyBlock, BlockManager fillingBlock)
    {
        bool block = false;

        bool isTopBlockMatch = false;
        bool isRightBlockMatch = false;
        bool isLeftTopBlockMatch = false;

        int matchingStickSide = 0;

        if (fillingBlock != null && emptyBlock != null)
        {
            // Right Upper
            if (fillingBlock == emptyBlock._RightUpperAdjacentBlock)
            {
                // Right-upper case: the four pairings are up-neighbour with filler,
                // right-neighbour with filler, right-neighbour with the empty block, and
                // up-neighbour with the empty block.
                foreach (StickManager stick in groupOfStick)
                {
                    if ((stick._FirstBlock == emptyBlock._UpAdjacentBlock && stick._SecondBlock == fillingBlock) ||
                        (stick._SecondBlock == emptyBlock._UpAdjacentBlock && stick._FirstBlock == fillingBlock))
                    {
                        isTopBlockMatch = true;
                        matchingStickSide++;
                    }

                    if ((stick._FirstBlock == emptyBlock._RightAdjacentBlock && stick._SecondBlock == fillingBlock) ||
                        (stick._SecondBlock == emptyBlock._RightAdjacentBlock && stick._FirstBlock == fillingBlock))
                    {
                        isRightBlockMatch = true;
                        matchingStickSide++;
                    }

                    if ((stick._FirstBlock == emptyBlock._RightAdjacentBlock && stick._SecondBlock == emptyBlock) ||
                        (stick._SecondBlock == emptyBlock._RightAdjacentBlock && stick._FirstBlock == emptyBlock))
                    {
                        matchingStickSide++;
                    }

                    if ((stick._FirstBlock == emptyBlock._UpAdjacentBlock && stick._SecondBlock == emptyBlock) ||
                        (stick._SecondBlock == emptyBlock._UpAdjacentBlock && stick._FirstBlock == emptyBlock))
                    {
                        isLeftTopBlockMatch = true;
                        matchingStickSide++;
                    }
                }

                // Three or more links always block. Exactly two block unless they are the
                // up-to-filler and up-to-empty links. For example, sticks joining right-neighbour
                // to filler and right-neighbour to empty give a count of 2 with isTopBlockMatch
                // false, so the move is blocked.
                if ((matchingStickSide > 2) ||
                    (matchingStickSide == 2 && (!isTopBlockMatch || !isLeftTopBlockMatch)))
                {
                    block = true;
                }
            }
            // Left Upper
            else
            {
                // Any filler that is not the right-upper neighbour lands here. Its pairings are
                // up-neighbour with filler, up-neighbour with empty, left-neighbour with empty,
                // and left-neighbour with filler. In this branch isRightBlockMatch records the
                // up-to-empty link.
                foreach (StickManager stick in groupOfStick)
                {
                    if ((stick._FirstBlock == emptyBlock._UpAdjacentBlock && stick._SecondBlock == fillingBlock) ||
                        (stick._SecondBlock == emptyBlock._UpAdjacentBlock && stick._FirstBlock == fillingBlock))
                    {
                        isTopBlockMatch = true;
                        matchingStickSide++;
                    }

                    if ((stick._FirstBlock == emptyBlock._UpAdjacentBlock && stick._SecondBlock == emptyBlock) ||
                        (stick._SecondBlock == emptyBlock._UpAdjacentBlock && stick._FirstBlock == emptyBlock))
                    {
                        isRightBlockMatch = true;
                        matchingStickSide++;
                    }

                    if ((stick._FirstBlock == emptyBlock._LeftAdjacentBlock && stick._SecondBlock == emptyBlock) ||
                        (stick._SecondBlock == emptyBlock._LeftAdjacentBlock && stick._FirstBlock == emptyBlock))
                    {
                        matchingStickSide++;
                    }

                    if ((stick._FirstBlock == emptyBlock._LeftAdjacentBlock && stick._SecondBlock == fillingBlock) ||
                        (stick._SecondBlock == emptyBlock._LeftAdjacentBlock && stick._FirstBlock == fillingBlock))
                    {
                        isLeftTopBlockMatch = true;
                        matchingStickSide++;
                    }
                }

                // Same threshold as the right-upper case: two links are tolerated only when they
                // are exactly up-to-filler and up-to-empty, and three or more always block.
                if ((matchingStickSide > 2) ||
                    (matchingStickSide == 2 && (!isTopBlockMatch || !isRightBlockMatch)))
                {
                    block = true;
                }
            }

        }

        return block;
    }

    /// <summary>
    /// A source qualifies only if it exists, holds a candy, has a block type from 42 through 47
    /// inclusive (41 and 48 both fail), and has a candy tag outside sideFillBlockedTags.
    /// </summary>
    private bool canSideFillFrom(BlockManager upperBlock)
    {
        if (upperBlock == null || upperBlock._Candy == null)
            return false;
        if (upperBlock._BlockType <= 41 || upperBlock._BlockType >= 48)
            return false;
        return !sideFillBlockedTags.Contains(upperBlock._Candy.tag);
    }

    /// <summary>
    /// Returns the upper block that should feed emptyBlock, or null when none may. The first
    /// candidate is tried before the second, so the caller's ordering decides which side wins when
    /// both qualify.
    /// </summary>
    private BlockManager getSideFillSource(BlockManager emptyBlock, BlockManager firstUpperBlock, BlockManager secondUpperBlock)
    {
        bool contain = false;
        // Membership is checked across every group list; the first group found to contain the
        // empty block ends that scan.
        foreach (List<BlockManager> blocks in princessBlocks)
        {
            if (blocks.Contains(emptyBlock))
            {
                contain = true;
                break;
            }
        }
        bool containRing = false;
        foreach (List<BlockManager> blocks in ringggBlocks)
        {
            if (blocks.Contains(emptyBlock))
            {
                containRing = true;
                break;
            }
        }
        bool containCone = false;
        foreach (List<BlockManager> blocks in coneBlocks)
        {
            if (blocks.Contains(emptyBlock))
            {
                containCone = true;
                break;
            }
        }

        bool firstBlockedByStick = false;
        bool secondBlockedByStick = false;
        // Stick checks run only when sticks are in use; otherwise neither candidate is treated as
        // blocked.
        if (isStickUsed)
        {
            firstBlockedByStick = checkForStickBlock(emptyBlock, firstUpperBlock);
            secondBlockedByStick = checkForStickBlock(emptyBlock, secondUpperBlock);
        }

        // Empty blocks inside a ring or cone group never take side fill, and empty blocks inside a
        // princess group take it only while fillPrincess is set.
        if ((!fillPrincess && contain) || containRing || containCone)
            return null;

        // Each candidate must pass both the block-type/tag rules and the stick rules; a failing
        // first candidate falls through to the second.
        if (canSideFillFrom(firstUpperBlock) && !firstBlockedByStick)
            return firstUpperBlock;
        if (canSideFillFrom(secondUpperBlock) && !secondBlockedByStick)
            return secondUpperBlock;
        return null;
    }

    /// <summary>
    /// Hands the source's candy to the empty block's row and column, then clears the source's
    /// reference so that the candy is held by only one block.
    /// </summary>
    private void slideCandyDown(BlockManager sourceBlock, BlockManager emptyBlock)
    {
        AddCandyToPosition(sourceBlock._Candy, emptyBlock._RowID, emptyBlock._ColumnID, false, BlockMoveTime, -1, null);
        sourceBlock._Candy = null;
        // After giving up its candy, a source of type 42 becomes 44, 43 becomes 45 and 46 becomes
        // 47. Types 44, 45 and 47 also qualify in canSideFillFrom but are left unchanged here.
        if (sourceBlock._BlockType == 42)
            sourceBlock._BlockType = 44;
        else if (sourceBlock._BlockType == 43)
            sourceBlock._BlockType = 45;
        else if (sourceBlock._BlockType == 46)
            sourceBlock._BlockType = 47;
    }

    /// <summary>
    /// Side-fills every empty block listed in EmptyBlockTopStack, then repeats the pass for blocks
    /// queued in EmptyBlockTopStackTemp. After that it applies the pending directional recolours
    /// and finally waits on CheckMatchingAutoUpdatedBlocks with finishMove.
    /// </summary>
    private IEnumerator checkForSideFill(bool finishMove = true)
    {
        // Enumerating a copy keeps the foreach valid even if EmptyBlockTopStack is changed while
        // this coroutine is suspended on its waits.
        List<BlockManager> EmptyBlockTopStackUltraTemp = new List<BlockManager>(EmptyBlockTopStack);

        foreach (BlockManager EmptyBlocksColumn in EmptyBlockTopStackUltraTemp)
        {

            int TurnCount = 0;
            // Repeats while the block is still empty after its column has been rearranged, so
            // several candies can slide in one after another. It stops when the block holds a
            // candy or no source qualifies.
            while (EmptyBlocksColumn._Candy == null)
            {
                TurnCount++;

                BlockManager FirstUpperAdjacentBlockTemp, SecondUpperAdjacentBlockTemp;

                // The preferred side alternates: turn 1 tries the upper-left first, turn 2 the
                // upper-right first, turn 3 the upper-left again, which spreads diagonal feeding
                // across both sides.
                if (TurnCount % 2 == 0)
                {
                    FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
                    SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
                }
                else
                {
                    FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
                    SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
                }
                BlockManager sourceBlock = getSideFillSource(EmptyBlocksColumn, FirstUpperAdjacentBlockTemp, SecondUpperAdjacentBlockTemp);
                if (sourceBlock == null)
                {
                    break;
                }

                slideCandyDown(sourceBlock, EmptyBlocksColumn);
                // The source column is rearranged first so that its gap can refill. The 0.07 s
                // pause lets that start before the receiving column is rearranged, and the 0.05 s
                // pause paces successive slides.
                StartCoroutine(ArrangeThisColumn(sourceBlock, true, false));
                yield return new WaitForSeconds(0.07f);
                StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));

                yield return new WaitForSeconds(0.05f);
            }
        }

        // Second pass: blocks queued in the temp stack replace the processed list and are
        // side-filled the same way, and the temp stack is emptied so nothing is processed twice.
        EmptyBlockTopStack.Clear();
        EmptyBlockTopStack.AddRange(EmptyBlockTopStackTemp);
        EmptyBlockTopStackTemp.Clear();

        EmptyBlockTopStackUltraTemp = new List<BlockManager>(EmptyBlockTopStack);
        foreach (BlockManager EmptyBlocksColumn in EmptyBlockTopStackUltraTemp)
        {
            int TurnCount = 0;
            while (EmptyBlocksColumn._Candy == null)
            {
                TurnCount++;
                BlockManager FirstUpperAdjacentBlockTemp, SecondUpperAdjacentBlockTemp;
                if (TurnCount % 2 == 0)
                {
                    FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
                    SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
                }
                else
                {
                    FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
                    SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
                }

                BlockManager sourceBlock = getSideFillSource(EmptyBlocksColumn, FirstUpperAdjacentBlockTemp, SecondUpperAdjacentBlockTemp);
                if (sourceBlock == null)
                {
                    break;
                }

                slideCandyDown(sourceBlock, EmptyBlocksColumn);
                StartCoroutine(ArrangeThisColumn(sourceBlock, true, false));
                yield return new WaitForSeconds(0.07f);
                StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));

                yield return new WaitForSeconds(0.05f);
            }
        }
        EmptyBlockTopStack.Clear();
        // A pending full-board request marks every column index as affected and is consumed once.
        if (checkColumns)
        {
            checkColumns = false;
            for (int i = 0; i < TotalColumnCount; i++)
            {
                affectedColumns.Add(i);
            }
        }

        // Each block in objectDList has a candy with a "direction" TextMesh child. Its value 1 to
        // 4 picks a line from that block to the board edge, and every candy tagged "0" on that
        // line is recoloured to one random colour from ColorComb.
        if (objectDList.Count > 0)
        {
            foreach (BlockManager b in objectDList)
            {
                string text = b._Candy.transform.Find("direction").GetComponent<TextMesh>().text;
                if (text == "1")
                {
                    int i = GameProcess.instance.ColorComb[UnityEngine.Random.Range(0, GameProcess.instance.ColorComb.Count)];
                    // Direction "1" walks the same column toward row 0, excluding the block's own
                    // row.
                    for (int j = b._RowID - 1; j >= 0; j--)
                    {
                        BlockManager temp = _BlockList[j][b._ColumnID];
                        if (temp._Candy != null && temp._Candy.tag == "0")
                        {
                            changeCandyColor(temp._Candy, i, false);
                            // A recoloured block is queued for re-checking at most once, even if
                            // several directional lines cross it.
                            if (!affectedBlockTemp.Contains(temp))
                            {
                                affectedBlockTemp.Add(temp);
                            }
                        }
                    }
                }
                else if (text == "2")
                {
                    int i = GameProcess.instance.ColorComb[UnityEngine.Random.Range(0, GameProcess.instance.ColorComb.Count)];
                    // Direction "2" walks the same row toward the last column.
                    for (int j = b._ColumnID + 1; j < TotalColumnCount; j++)
                    {
                        BlockManager temp = _BlockList[b._RowID][j];
                        if (temp._Candy != null && temp._Candy.tag == "0")
                        {
                            changeCandyColor(temp._Candy, i, false);
                            if (!affectedBlockTemp.Contains(temp))
                            {
                                affectedBlockTemp.Add(temp);
                            }
                        }
                    }
                }
                else if (text == "3")
                {
                    int i = GameProcess.instance.ColorComb[UnityEngine.Random.Range(0, GameProcess.instance.ColorComb.Count)];
                    // Direction "3" walks the same column toward the last row.
                    for (int j = b._RowID + 1; j < TotalRowCount; j++)
                    {
                        BlockManager temp = _BlockList[j][b._ColumnID];
                        if (temp._Candy != null && temp._Candy.tag == "0")
                        {
                            changeCandyColor(temp._Candy, i, false);
                            if (!affectedBlockTemp.Contains(temp))
                            {
                                affectedBlockTemp.Add(temp);
                            }
                        }
                    }
                }
                else if (text == "4")
                {
                    int i = GameProcess.instance.ColorComb[UnityEngine.Random.Range(0, GameProcess.instance.ColorComb.Count)];
                    // Direction "4" walks the same row toward column 0.
                    for (int j = b._ColumnID - 1; j >= 0; j--)
                    {
                        BlockManager temp = _BlockList[b._RowID][j];
                        if (temp._Candy != null && temp._Candy.tag == "0")
                        {
                            changeCandyColor(temp._Candy, i, false);
                            if (!affectedBlockTemp.Contains(temp))
                            {
                                affectedBlockTemp.Add(temp);
                            }
                        }
                    }
                }
                // Random.Range with int bounds excludes the maximum, so the new direction is one
                // of 1, 2, 3 or 4.
                b._Candy.transform.Find("direction").GetComponent<TextMesh>().text = UnityEngine.Random.Range(1, 5).ToString();
            }
            objectDList.Clear();
        }

        // Nesting the match check makes callers of this coroutine wait until matching on the
        // recoloured and refilled blocks has finished.
        yield return StartCoroutine(CheckMatchingAutoUpdatedBlocks(finishMove));
    }

    /// <summary>
    /// Moves each star toward StarObjExitBlock along chains of matched cells, one star at a time,
    /// waiting for each animation to finish. Stars that reach the exit are counted and recycled,
    /// and the others stay on their new block.
    /// </summary>
    private IEnumerator checkForStar()
    {
        if (StarObjExitBlock != null)
        {
            // Stars nearest the exit are processed first, so they clear cells that farther stars
            // may then move through.
            StarObjects = StarObjects.OrderBy(x => Vector3.Distance(x.transform.position, StarObjExitBlock._Block.position)).ToList();

            List<GameObject> doneStar = new List<GameObject>();
            foreach (GameObject star in StarObjects)
            {
                BlockManager b = returnBlockForCandy(star);
                List<List<BlockManager>> inLinePaths = new List<List<BlockManager>>();
                // The star's own distance is the starting bound, so only path cells at least as
                // close to the exit as the star can be chosen.
                float distance = Vector3.Distance(b._Block.position, StarObjExitBlock._Block.position);
                findPathRecursively(b, StarObjExitBlock, inLinePaths, distance);
                if (inLinePaths.Count > 0)
                {
                    int pathIndex = -1, elementIndex = -1;
                    for (int i = 0; i < inLinePaths.Count; i++)
                    {
                        for (int j = 0; j < inLinePaths[i].Count; j++)
                        {
                            float d = Vector3.Distance(inLinePaths[i][j]._Block.position, StarObjExitBlock._Block.position);
                            // Using <= means that, among equally close cells, the last one scanned
                            // across all paths wins. For example, if two paths both reach a cell
                            // 0.5 from the exit, the later path's cell is used.
                            if (d <= distance)
                            {
                                pathIndex = i;
                                elementIndex = j;
                                distance = d;
                            }
                        }
                    }
                    if (pathIndex != -1 && elementIndex != -1)
                    {
                        // The tween gets one point per path cell up to and including the chosen
                        // one. The star's current block is not in the path, so the first point is
                        // its first neighbour on the way.
                        Vector3[] pos = new Vector3[elementIndex + 1];
                        float speed = 9;
                        // Cleared before the tween starts; starAnimationDone sets it again, which
                        // releases the wait loop below.
                        starReached = false;
                        if (pos.Count() == 1)
                        {
                            pos[0] = new Vector3(inLinePaths[pathIndex][elementIndex]._Block.transform.position.x, inLinePaths[pathIndex][elementIndex]._Block.transform.position.y, star.transform.position.z);
                            star.SetActive(true);
                            iTween.MoveTo(star, iTween.Hash("position", new Vector3(pos[0].x, pos[0].y, star.transform.position.z), "speed", speed, "easeType", iTween.EaseType.linear, "oncompleteparams", new collectCandyComplete(null, null, inLinePaths[pathIndex][elementIndex], 0), "oncompletetarget", this.gameObject, "oncomplete", "starAnimationDone"));
                        }
                        else
                        {
                            for (int i = 0; i < elementIndex + 1; i++)
                            {
                                pos[i] = new Vector3(inLinePaths[pathIndex][i]._Block.transform.position.x, inLinePaths[pathIndex][i]._Block.transform.position.y, star.transform.position.z);
                            }
                            star.SetActive(true);
                            iTween.MoveTo(star, iTween.Hash("path", pos, "speed", speed, "easeType", iTween.EaseType.linear, "oncompleteparams", new collectCandyComplete(null, null, inLinePaths[pathIndex][elementIndex], 0), "oncompletetarget", this.gameObject, "oncomplete", "starAnimationDone"));
                        }

                        while (!starReached)
                        {
                            yield return null;
                        }

                        // The star's old cell becomes an empty matched cell. If the star stops
                        // short of the exit, it takes over the destination, which is removed from
                        // matchedBlock so later stars do not path through it.
                        b._Candy = null;
                        matchedBlock.Add(b);
                        if (inLinePaths[pathIndex][elementIndex] != StarObjExitBlock)
                        {
                            inLinePaths[pathIndex][elementIndex]._Candy = star;
                            matchedBlock.Remove(inLinePaths[pathIndex][elementIndex]);
                        }
                        else
                        {
                            // Stars that reach the exit are hidden and collected here, because
                            // removing them from StarObjects inside the foreach would break the
                            // enumeration.
                            doneStar.Add(star);
                            star.SetActive(false);
                        }
                    }
                }
            }

            // Each collected star raises starObjCounter once before it is recycled, and the 0.2 s
            // wait runs only if at least one star arrived.
            if (doneStar.Count > 0)
            {
                foreach (GameObject star in doneStar)
                {
                    starObjCounter++;
                    StarObjects.Remove(star);
                    StartCoroutine(RecycleThisCandy(star, false));
                }
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    /// <summary>
    /// Tween completion callback: it plays the eating animation only when the destination block has
    /// the same name as the exit block. It always sets starReached so that checkForStar can
    /// continue.
    /// </summary>
    void starAnimationDone(collectCandyComplete ccc)
    {
        if (ccc.blk != null && StarObjExitBlock != null)
        {
            if (ccc.blk._Block.name == StarObjExitBlock._Block.name)
            {
                DeliciousCharAnimContorller.instance.eatingAnimation();
            }
        }
        starReached = true;
    }
    /// <summary>
    /// Collects into inLinePaths every chain of matched adjacent blocks reachable from b that keep
    /// roughly approaching target. A chain ends at a block of type 59 or at a dead end, and each
    /// path omits the starting block.
    /// </summary>
    void findPathRecursively(BlockManager b, BlockManager target, List<List<BlockManager>> inLinePaths, float distance, List<BlockManager> path = null)
    {
        if (path == null)
        {
            path = new List<BlockManager>();
        }

        List<BlockManager> b1 = new List<BlockManager>();
        bool targetFound = false;

        foreach (BlockManager bmg in b._AdjacentBlocks)
        {
            // A neighbour is accepted if it is matched, is not already on this path, and is less
            // than 0.22 farther from the target than the current bound. The bound then becomes
            // that neighbour's distance. For example, with a bound of 2.0, a neighbour at 1.9 is
            // accepted and sets the bound to 1.9; the next one at 2.05 is accepted too, since 2.05
            // < 2.12, and the bound becomes 2.05.
            if (matchedBlock.Contains(bmg) && !path.Contains(bmg))
            {
                float d = Vector3.Distance(bmg._Block.position, target._Block.position);
                if (d < (distance + 0.22f))
                {
                    distance = d;
                    b1.Add(bmg);
                }
            }

            // A type-59 neighbour ends the scan at once and is appended to whatever candidates
            // were already gathered from this block.
            if (bmg._BlockType == 59)
            {
                b1.Add(bmg);
                targetFound = true;
                break;
            }
        }
        // Every candidate branches on its own copy of the path, so sibling branches do not share
        // entries. All branches receive the bound as it stood after the whole neighbour scan.
        if (b1.Count > 0 && !targetFound)
        {
            foreach (BlockManager b2 in b1)
            {
                List<BlockManager> tempPath = new List<BlockManager>(path);
                tempPath.Add(b2);
                findPathRecursively(b2, target, inLinePaths, distance, tempPath);
            }
        }
        else
        {
            // At a target hit, all candidates gathered in this scan, ending with the type-59
            // block, are appended. A dead end records the path as it stands, and an empty path is
            // never recorded.
            if (targetFound)
            {
                foreach (BlockManager tr in b1)
                {
                    path.Add(tr);
                }
            }
            if (path.Count > 0)
            {
                inLinePaths.Add(path);
            }
        }
    }

    /// <summary>
    /// Runs one settle step: it updates columns, waits for landing and movement when anything
    /// moved, runs matching on pending blocks, and only when no blocks remain pending continues
    /// into the side fill.
    /// </summary>
    public IEnumerator CheckAllAffectedColumns(bool finishMove = true)
    {
        bool found = false;
        if (affectedColumns.Count > 0)
        {
            // Check for Wait Condition
            for (int i = 0; i < affectedColumns.Count; i++)
            {
                if (ColumnHaveUpdate(affectedColumns[i]))
                {
                    columnWithUpdate.Add(affectedColumns[i]);
                }
            }
            for (int i = 0; i < affectedColumns.Count; i++)
            {
                // The landing wait happens at most once. haveMatch alone triggers it on the first
                // iteration whenever there is at least one affected column.
                if (ColumnHaveUpdate(affectedColumns[i]) || haveMatch)
                {
                    found = true;
                    yield return new WaitForSeconds(candyLandTime);
                    break;
                }
            }

            // Teleport columns are updated under indices offset by 100, then every board column is
            // updated, not only the affected ones.
            for (int i = 0; i < teleportColumns.Count; i++)
                UpdateThisColumn(i + 100);

            for (int i = 0; i < TotalColumnCount; i++)
                UpdateThisColumn(i);
        }

        // Cleared whether or not anything was processed; the extra BlockMoveTime wait follows only
        // if a landing wait happened.
        affectedColumns.Clear();
        if (found)
            yield return new WaitForSeconds(BlockMoveTime);

        if (affectedBlock.Count > 0)
        {
            yield return StartCoroutine(CheckMatchingAutoUpdatedBlocks(false));
        }


        // Checked after matching, so side fill starts only if matching left no blocks pending;
        // otherwise this step ends without it.
        if (affectedBlock.Count == 0)
        {
            yield return new WaitForSeconds(0.01f);
            yield return StartCoroutine(checkForSideFill(finishMove));
        }
    }

    /// <summary>
    /// For each board cell holding a candy, picks the colour-blast objects whose names share the
    /// candy name's first seven characters. It orders them by ascending positive "hide" value and
    /// fires the "start" trigger on the first one that has a matching blast child. All names must
    /// be at least seven characters long for Substring to succeed.
    /// </summary>
    void checkForColorBlast()
    {
        foreach (List<BlockManager> BMC in _BlockList)
        {
            foreach (BlockManager b in BMC)
            {
                if (b._Candy != null)
                {
                    if (colorBlastContainer.Count > 0)
                    {
                        List<GameObject> tempLG = new List<GameObject>();
                        GameObject tempG = null;
                        int minHide = 9999;
                        foreach (GameObject g in colorBlastContainer)
                        {
                            if (b._Candy.name.Substring(0, 7).Equals(g.name.Substring(0, 7)))
                            {
                                tempLG.Add(g);
                            }
                        }

                        List<GameObject> collectG = new List<GameObject>();

                        // Each round removes the object with the smallest positive "hide" value
                        // from the candidates and appends it to collectG. A round that finds none
                        // appends null, and removing null leaves the list unchanged.
                        for (int i = 0; i < tempLG.Count; i++)
                        {
                            foreach (GameObject tempLGv in tempLG)
                            {
                                if (tempLGv != null && tempLGv.transform.Find("hide") != null)
                                {
                                    TextMesh tM = tempLGv.transform.Find("hide").GetComponent<TextMesh>();
                                    if (tM != null && int.Parse(tM.text) > 0)
                                    {

                                        int h = int.Parse(tM.text);
                                        if (h < minHide)
                                        {
                                            minHide = h;
                                            tempG = tempLGv;
                                        }
                                    }
                                }
                            }
                            collectG.Add(tempG);
                            tempLG.Remove(tempG);
                            tempG = null;
                            minHide = 9999;
                        }

                        bool play = false;

                        foreach (GameObject g in collectG)
                        {
                            if (g != null)
                            {
                                // The character at index 6 falls within the seven compared
                                // characters, so it matches the candy's own character there; it
                                // selects the child named "Candy_<char>_Blast".
                                string colorIndex = g.name.Substring(6, 1);
                                Transform trg = g.transform.Find("Candy_" + colorIndex + "_Blast");
                                if (trg != null)
                                {
                                    trg.GetComponent<Animator>().SetTrigger("start");
                                    play = true;
                                }
                            }
                            // At most one blast animation starts per board cell: the first object
                            // in ascending-hide order with that child.
                            if (play)
                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds, for each board cell holding a candy, the same ascending-"hide" ordering of
    /// colour-diamond objects that share the candy name's first seven characters.
    /// </summary>
    void checkForColorDiamond()
    {
        foreach (List<BlockManager> BMC in _BlockList)
        {
            foreach (BlockManager b in BMC)
            {
                if (b._Candy != null)
                {
                    if (colorDiamondContainer.Count > 0)
                    {
                        List<GameObject> tempLG = new List<GameObject>();
                        GameObject tempG = null;
                        int minHide = 9999;
                        foreach (GameObject g in colorDiamondContainer)
                        {
                            if (b._Candy.name.Substring(0, 7).Equals(g.name.Substring(0, 7)))
                            {
                                tempLG.Add(g);
                            }
                        }

                        List<GameObject> collectG = new List<GameObject>();

                        for (int i = 0; i < tempLG.Count; i++)
                        {
                            foreach (GameObject tempLGv in tempLG)
                            {
                                // Unlike the colour-blast version, each candidate is expected to
                                // have a "hide" child, and its text must parse as an integer; only
                                // values above zero take part.
                                TextMesh tM = tempLGv.transform.Find("hide").GetComponent<TextMesh>();
                                if (tM != null && int.Parse(tM.text) > 0)
                                {

                                    int h = int.Parse(tM.text);
                                    if (h < minHide)
                                    {
                                        minHide = h;
                                        tempG = tempLGv;
                                    }
                                }
                            }
                            collectG.Add(tempG);
                            tempLG.Remove(tempG);
                            tempG = null;
                            minHide = 9999;
                        }
                    }
                }
            }
        }
    }
}
