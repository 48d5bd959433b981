/*
 * Clears and refills rows after a swipe, reshuffles the board's candies, and sets up and tears
 * down the board's look while a power is being targeted. SwipeRows removes at most one candy per
 * listed row, then findEmptyBlocks slides the remaining candies into the gaps, then NewCandy fills
 * what is still empty, and finally match checks run. All of these read and write the shared
 * _BlockList grid and the affectedBlockTemp, affectedBlock and affectedColumns collections, and
 * they skip cells that belong to the princess, ringggBlocks or cone groups. ShuffleBoard is
 * guarded by the shuffling flag. endTapToGeneratePowerAnim undoes the tilts, dim background, rays
 * and music that startTapToGeneratePowerAnim sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using LannoLin.Controllers;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// Spawns a pooled "machine air" particle beside a block, choosing one of two sides at random.
	/// rowOrCol 0 offsets it 0.38 units left or right and turns it to ±90 degrees. Any other value
	/// offsets it 0.38 below, turned 180 degrees, or 0.38 above, with its rotation left as spawned.
	/// Both calls in this file pass 1, so only the vertical pair is used here. The z offset of
	/// 1.001 puts the effect at a lower z than the block.
	/// </summary>
	void machineParticle (BlockManager b, int rowOrCol){
		Transform p = ParticleSpawner.ParticlePool.Spawn ("machine air");
		// Random.Range with int bounds excludes the upper bound, so i is 0 or 1 with equal chance.
		int i = UnityEngine.Random.Range (0, 2);
		if (rowOrCol == 0) {
			if (i == 0) {
				p.transform.position = new Vector3 (b._Block.position.x - 0.38f, b._Block.position.y, b._Block.position.z - 1.001f);
				p.transform.localEulerAngles = new Vector3 (0f, 0f, 90f);
			} else {
				p.transform.position = new Vector3 (b._Block.position.x + 0.38f, b._Block.position.y, b._Block.position.z - 1.001f);
				p.transform.localEulerAngles = new Vector3 (0f, 0f, -90f);

			}	
		} else {
			if (i == 0) {
				p.transform.position = new Vector3 (b._Block.position.x, b._Block.position.y - 0.38f, b._Block.position.z - 1.001f);
				p.transform.localEulerAngles = new Vector3 (0f, 0f, 180f);

			} else {
				p.transform.position = new Vector3 (b._Block.position.x, b._Block.position.y + 0.38f, b._Block.position.z - 1.001f);
			}
		}
	}


	/// <summary>
	/// Coroutine that takes one candy out of each listed row, slides the rest along and refills the
	/// gap. IndexList holds row indices and Direction holds the matching scan direction, so
	/// Direction needs an entry for every index. The phases are separated by waits of 0.1, 0.3 and
	/// 0.3 seconds so that removal, sliding and refilling play one after another. This method never
	/// re-enables input itself.
	/// </summary>
	public IEnumerator SwipeRows(List<int> IndexList, List<int> Direction)
    {
        MatchIndicator.instance.StopHint();
        InputController.instance.DisableInput();

        yield return new WaitForSeconds(0.1f);

        List<List<int>> EmptyBlockList = new List<List<int>>();
        // Holds the column of the candy to remove in the current row, or -1 for none. It is reset
        // after each row so that one row's hit cannot carry into the next.
        int first = -1;
        for (int k = 0; k < IndexList.Count; k++)
        {
            for (int j = 0; j < TotalColumnCount; j++)
            {
                // Every cell of the row is recorded once in affectedBlockTemp, so later match
                // checks revisit the whole row.
                if (!affectedBlockTemp.Contains(_BlockList[IndexList[k]][j]))
                    affectedBlockTemp.Add(_BlockList[IndexList[k]][j]);
            }

			// Direction 0 scans from column 0 upward and any other value scans from the last
			// column down, so the candy removed is the first qualifying one met from that side.
			if (Direction[k] == 0)
			{
				for (int i = 0; i < TotalColumnCount; i++)
				{
					BlockManager bd =_BlockList[IndexList[k]][i];
					// A cell qualifies when its block type is 42 through 47 and it holds a candy
					// whose tag parses below 1. A tag that is not an integer makes int.Parse
					// throw. Example: with qualifying candies in columns 2 and 5, Direction 0 sets
					// first to 2 and Direction 1 sets it to 5.
					if(  bd._BlockType>= 42 && bd._BlockType<=47 &&   bd._Candy!=null){
						string tag = bd._Candy.tag;
						if (int.Parse (tag) < 1) {
							first = i;
							break;
						}
					}
				}
				// Particles are spawned on every block of type 42–47 in the row, whether or not a
				// candy was removed.
				for (int i = 0; i < TotalColumnCount; i++)
				{
					BlockManager bd =_BlockList[IndexList[k]][i];
					if(  bd._BlockType>= 42 && bd._BlockType<=47 ){
						machineParticle (bd, 1); 
					}
				}
			}
            else
			{
				for (int i = TotalColumnCount-1; i>=0; i--)
                {
					BlockManager bd =_BlockList[IndexList[k]][i];
					if(  bd._BlockType>= 42 && bd._BlockType<=47 && bd._Candy!=null){
						string tag = bd._Candy.tag;
						if (int.Parse (tag) < 1) {
							first = i;
							break;
						}
					}
                }
				for (int i = TotalColumnCount-1; i>=0; i--)
				{
					BlockManager bd =_BlockList[IndexList[k]][i];
					if(  bd._BlockType>= 42 && bd._BlockType<=47 ){
						machineParticle (bd, 1); 
					}
				}
            }

            if (first >= 0)
            {
                // The candy goes to the recycle coroutine and the slot is cleared at once, so the
                // sliding pass below sees this cell as empty.
                StartCoroutine(RecycleThisCandy(_BlockList[IndexList[k]][first]._Candy, false));
                _BlockList[IndexList[k]][first]._Candy = null;
                // The emptied cell's type flips from its _On variant to the matching _Off variant.
                // Other types in the range are left as they are.
                if (_BlockList[IndexList[k]][first]._BlockType == (int)BlockType.Left_Mouse_On)
                {
                    _BlockList[IndexList[k]][first]._BlockType = (int)BlockType.Left_Mouse_Off;
                }
                else if (_BlockList[IndexList[k]][first]._BlockType == (int)BlockType.Right_Mouse_On)
                {
                    _BlockList[IndexList[k]][first]._BlockType = (int)BlockType.Right_Mouse_Off;
                }
                else if (_BlockList[IndexList[k]][first]._BlockType == (int)BlockType.Blue_Mouse_On)
                {
                    _BlockList[IndexList[k]][first]._BlockType = (int)BlockType.Blue_Mouse_Off;
                }
            }
            first = -1;
        }

        yield return new WaitForSeconds(0.3f);
        // Second phase: each row is scanned in the same direction as the removal, and
        // findEmptyBlocks slides candies into the gaps. The list b ends up holding the columns
        // that are still empty at the far end.
        for (int k = 0; k < IndexList.Count; k++)
        {
            List<int> b = new List<int>();
            // Passed as null because findEmptyBlocks assigns it before any use.
            BlockManager CurrentBlock = null;
            if (Direction[k] == 0)
            {
                for (int i = 0; i < TotalColumnCount; i++)
                {
                    findEmptyBlocks(IndexList, CurrentBlock, b, k, i, 0);
                }

            }
            else
            {
                for (int i = TotalColumnCount - 1; i >= 0; i--)
                {
                    findEmptyBlocks(IndexList, CurrentBlock, b, k, i, 0);
                }
            }
            // k grows from 0 and one list is inserted per row, so Insert(k, b) appends and entry k
            // matches IndexList[k].
            EmptyBlockList.Insert(k, b);
        }

        yield return new WaitForSeconds(0.3f);
        // Third phase: candies are created for whatever columns remain in each row's empty list.
        for (int i = 0; i < IndexList.Count; i++)
        {
            NewCandy(IndexList, EmptyBlockList, i, 0);
        }


        // Match resolution runs only after refilling: first UpdateMatchBlocks, then the affected
        // columns.
        yield return StartCoroutine(UpdateMatchBlocks());

        yield return StartCoroutine(CheckAllAffectedColumns(true));

    }

    /// <summary>
    /// Creates candies in the cells listed for group i. With To 0, IndexList[i] is the row and
    /// EmptyBlockList[i] lists columns. Otherwise IndexList[i] is the column and the list holds
    /// rows, so the same code serves both row and column refills. An empty list does nothing.
    /// </summary>
    private void NewCandy(List<int> IndexList, List<List<int>> EmptyBlockList, int i, int To)
    {
        if (EmptyBlockList[i].Count > 0)
        {
            for (int j = 0; j < EmptyBlockList[i].Count; j++)
            {
                int SourceID, DestID;
                if (To == 0)
                {
                    SourceID = IndexList[i];
                    DestID = EmptyBlockList[i][j];
                }
                else
                {
                    DestID = IndexList[i];
                    SourceID = EmptyBlockList[i][j];

                }

                BlockManager _C = this._BlockList[SourceID][DestID];
                // A new candy starts at the block's x and y but with z 0, and AddCandyToPosition
                // then places it over BlockMoveTime.
                Vector3 _Pos = new Vector3(_C._Block.position.x, _C._Block.position.y, 0);
                GameObject newCandy = this._BlockList[SourceID][DestID]._Candy;
                // Every visited cell joins affectedBlock once, even when no candy is created
                // there.
                if (!affectedBlock.Contains(this._BlockList[SourceID][DestID]))
                    affectedBlock.Add(_BlockList[SourceID][DestID]);
                // Cells that already hold a candy, for example one that slid in, are left alone.
                if (newCandy == null)
                {

                    // Membership in the princess, ringggBlocks and cone groups decides whether the
                    // cell may be filled. Each search stops at the first group that contains the
                    // cell.
                    bool isPrincess = false;
                    foreach (List<BlockManager> b in princessBlocks)
                    {
                        if (b.Contains(_BlockList[SourceID][DestID]))
                        {
                            isPrincess = true;
                            break;
                        }
                    }

                    bool isRingggg = false;
                    foreach (List<BlockManager> b in ringggBlocks)
                    {
                        if (b.Contains(_BlockList[SourceID][DestID]))
                        {
                            isRingggg = true;
                            break;
                        }
                    }

                    bool isCone = false;
                    foreach (List<BlockManager> b in coneBlocks)
                    {
                        if (b.Contains(_BlockList[SourceID][DestID]))
                        {
                            isCone = true;
                            break;
                        }
                    }

                    // A princess cell is filled only when fillPrincess is true. Ringggg and cone
                    // cells are never filled here, so they stay empty after this method.
                    if ((fillPrincess == false) && (isPrincess == true))
                    {
                    }
                    else
                    {

                        if (isRingggg == true)
                        {
                        }
                        else
                        {
                            if (isCone == true)
                            {
                            }
                            else
                            {

                                newCandy = GetNewCandy(newCandy);
                                newCandy.transform.position = _Pos;
                                AddCandyToPosition(newCandy, SourceID, DestID, false, BlockMoveTime);
                            }
                        }
                    }

                }
            }
        }
    }
    /// <summary>
    /// Runs once per cell in scan order and keeps EmptyBlocks as a queue of open positions. A
    /// movable candy found after an open position moves into the oldest one; that position leaves
    /// the front and the candy's old spot joins the back. Example, a row of five with column 1
    /// cleared, scanning upward: column 0 stays; column 1 gives [1]; column 2 moves to 1, giving
    /// [2]; columns 3 and 4 follow, giving [4], which is left for NewCandy. With rowOrCol 0,
    /// IndexList[i] is a row and i1 a column; otherwise the reverse holds.
    /// </summary>
    private void findEmptyBlocks(List<int> IndexList, BlockManager CurrentBlock, List<int> EmptyBlocks, int i, int i1, int rowOrCol)
    {
        bool isPrincess = false; bool isRingggg = false; bool cone = false;

        if (rowOrCol == 0)
        {
            CurrentBlock = _BlockList[IndexList[i]][i1];


            foreach (List<BlockManager> b in princessBlocks)
            {
                // The group check reads the cell through the block's own _ColumnID within the same
                // row.
                if (b.Contains(_BlockList[IndexList[i]][CurrentBlock._ColumnID]))
                {
                    isPrincess = true;
                    break;
                }
            }

            foreach (List<BlockManager> b in ringggBlocks)
            {
                if (b.Contains(_BlockList[IndexList[i]][CurrentBlock._ColumnID]))
                {
                    isRingggg = true;
                    break;
                }
            }

            foreach (List<BlockManager> b in coneBlocks)
            {
                if (b.Contains(_BlockList[IndexList[i]][CurrentBlock._ColumnID]))
                {
                    cone = true;
                    break;
                }
            }
        }
        else
        {
            CurrentBlock = _BlockList[i1][IndexList[i]];

            foreach (List<BlockManager> b in princessBlocks)
            {
                if (b.Contains(_BlockList[CurrentBlock._RowID][IndexList[i]]))
                {
                    isPrincess = true;
                    break;
                }
            }


            foreach (List<BlockManager> b in ringggBlocks)
            {
                if (b.Contains(_BlockList[CurrentBlock._RowID][IndexList[i]]))
                {
                    isRingggg = true;
                    break;
                }
            }

            foreach (List<BlockManager> b in coneBlocks)
            {
                if (b.Contains(_BlockList[CurrentBlock._RowID][IndexList[i]]))
                {
                    cone = true;
                    break;
                }
            }
        }


        if (CurrentBlock._Candy != null)
        {
            // Only cells whose type lies between Left_Mouse_On and Blue_Mouse_Off take part in
            // sliding. This relies on the BlockType values being ordered that way.
            if (CurrentBlock._BlockType >= (int)BlockType.Left_Mouse_On && CurrentBlock._BlockType <= (int)BlockType.Blue_Mouse_Off)
            {
                if (EmptyBlocks.Count > 0)
                {
                    // A candy whose tag parses to 10 or more stays put and opens no slot, so later
                    // candies pass over it into the earlier open position.
                    if (int.Parse(CurrentBlock._Candy.tag) < 10)
                    {
                        // Candies in the princess, ringggBlocks or cone groups neither move nor
                        // open their cell.
                        if (cone || isRingggg || isPrincess)
                        {
                        }
                        else
                        {

                            if (rowOrCol == 0)
                            {
                                MoveCandyHorizontalToPosition(IndexList[i], i1, EmptyBlocks[0], BlockMoveTime);
                            }
                            else
                            {
                                // In column mode EmptyBlocks holds row indices, so the candy moves
                                // from row i1 to row EmptyBlocks[0] in the same column.
                                MoveCandyToPosition(_BlockList[i1][IndexList[i]], _BlockList[EmptyBlocks[0]][IndexList[i]], BlockMoveTime);
                            }
                            EmptyBlocks.RemoveAt(0);
                            EmptyBlocks.Add(i1);
                        }
                    }
                }
            } 
        }
        else
        {
            // An empty cell counts as open only if its type is not None, it lies in the mouse type
            // range and it belongs to no special group.
            if (CurrentBlock._BlockType != (int)BlockType.None)
            {
                if (cone||isRingggg||isPrincess){
            	}
            	else{
            		if(CurrentBlock._BlockType >= (int)BlockType.Left_Mouse_On && CurrentBlock._BlockType <= (int)BlockType.Blue_Mouse_Off){
                    EmptyBlocks.Add(i1);}
                }
            }
        }
        // In row mode each visited column is recorded in affectedColumns for the later column
        // update. Column mode records nothing here.
        if (rowOrCol == 0)
            affectedColumns.Add(i1); //to update column
    }


    /// <summary>
    /// Coroutine that gathers the plain candies, animates them to the board centre and deals them
    /// back out, placing three of one color on the cells findBlockPlace returns. A call that
    /// arrives while shuffling is true returns at once. Otherwise it waits until input is allowed,
    /// no auto match is running and touch is allowed. It then does nothing further if the game is
    /// complete or gameplay is not showing. PowerUsed only suppresses the banner.
    /// </summary>
    public IEnumerator ShuffleBoard(bool PowerUsed = false)
    {
        if (!shuffling) {
			shuffling = true;
			MatchIndicator.instance.StopHint ();
			while (!InputController.canInput || isAutoMatchOn || !DataBaseManager.allowTouch) {
				yield return null;
			}
			if (!gameComplete) {
				if (GamePlayUI.instance.isGamePlay) {
					InputController.instance.DisableInput ();

					GameObject shuffleTxt=null;
					// The centre x is the midpoint of the first row's first and last blocks. The y
					// is the midpoint of the first block in the first and last rows, raised by
					// 1.2. Example: x from 0 to 8 gives 4; y from 4 down to -4 gives 0 + 1.2 =
					// 1.2. The banner subtracts 1.2 again and sits at the true centre, while
					// candies gather at the raised point.
					Vector3 boardCenterPoint=new Vector3(_BlockList[0][0]._Block.position.x+(_BlockList[0][TotalColumnCount-1]._Block.position.x-_BlockList[0][0]._Block.position.x)/2,
						_BlockList[TotalRowCount-1][0]._Block.position.y+(_BlockList[0][0]._Block.position.y-_BlockList[TotalRowCount-1][0]._Block.position.y)/2+1.2f,
						0);
					if (PowerUsed)
					{	
	            	}
	            	else if (LocaleManager.instance.currentLocale.languageLocale == "EN"){
						// The EN locale picks one prefab and any other locale picks the other. The
						// non-EN banner is parented two levels up with its scale reset; the EN one
						// goes under this object.
						shuffleTxt=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/noPossibleMove"));

					}
					else{
						shuffleTxt=(GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/noPossibleMoveText"));
					}
					if (shuffleTxt != null) {
					shuffleTxt.transform.position=new Vector3(boardCenterPoint.x,boardCenterPoint.y-1.2f,shuffleTxt.transform.position.z);

					if (LocaleManager.instance.currentLocale.languageLocale != "EN") {
						shuffleTxt.transform.SetParent (transform.parent.parent);
						shuffleTxt.transform.localScale = Vector3.one;
					} else {
						shuffleTxt.transform.SetParent (transform);

					}
					// ScaleFrom grows the banner from zero with an elastic ease. The two particles
					// are then spawned at the banner's position.
					iTween.ScaleFrom(shuffleTxt,iTween.Hash("x",0f,"y",0f,"time",.8f,"easeType",iTween.EaseType.easeOutElastic));

					Transform textParticle = ParticleSpawner.ParticlePool.Spawn("Texts");



					textParticle.position=new Vector3(shuffleTxt.transform.position.x,
	            	                                     shuffleTxt.transform.position.y,
	            	                                     shuffleTxt.transform.position.z);

					Transform sweetParticle = ParticleSpawner.ParticlePool.Spawn("delicious");
					sweetParticle.position=new Vector3(shuffleTxt.transform.position.x,
	            	                                  shuffleTxt.transform.position.y,
	            	                                  shuffleTxt.transform.position.z);
					}
	            	yield return new WaitForSeconds(.5f);
	            	StartCoroutine (PlayClip (GamePlaySounds.instance.objectiveInst,0));

                    //--temp list to be shuffled--
                    List<BlockManager> newBlockList = new List<BlockManager>();
                    List<GameObject> newCandies = new List<GameObject>();

                    // There is one counter per candy color, indexed by the digit at position 6 of
                    // the candy's name. A name whose seventh character is not a digit from 0 to 7
                    // makes the parse or the indexing throw.
                    List<int> CandyMatchCounter = new List<int> { 0, 0, 0, 0, 0, 0, 0, 0 };

					bool IsThereAnyHorizontalMatch = false;
                    foreach (List<BlockManager> b in _BlockList)
                    {
                        foreach (BlockManager bd in b)
                        {
                            // Only cells in the mouse type range holding a candy with tag exactly
                            // 0 are shuffled. All other candies keep their cells.
                            if (bd._Candy != null && bd._BlockType >= (int)BlockType.Left_Mouse_On && bd._BlockType <= (int)BlockType.Blue_Mouse_Off
                                && int.Parse(bd._Candy.tag) == 0)
                            {
                                newBlockList.Add(bd);
                                newCandies.Add(bd._Candy);
                                CandyMatchCounter[int.Parse(bd._Candy.name.Substring(6, 1))]++;
                            }
                        }
                    }
                    int CheckCandyCounter = 0;
                    // The first color with three or more candies is chosen. IndexOf returns the
                    // first slot holding that count, which is the slot just reached, because any
                    // earlier slot with the same count would have ended the loop first.
                    foreach (int i in CandyMatchCounter)
                    {
                        if (i > 2)
                        {
							IsThereAnyHorizontalMatch = true;
                            CheckCandyCounter = CandyMatchCounter.IndexOf(i);
							break;
                        }
                    }

                    //--update these lists--
                    List<BlockManager> displayBlocks = new List<BlockManager>();
                    List<GameObject> displayCandies = new List<GameObject>();
					// findBlockPlace receives the shuffled block list. Only when it returns
					// exactly three blocks are three candies of the chosen color set aside, and
					// both set-aside groups leave the general pools so nothing is dealt twice.
					if (IsThereAnyHorizontalMatch)
					{
                        ShuffleGenericList<BlockManager>(newBlockList);

                        displayBlocks.AddRange(MatchIndicator.instance.findBlockPlace(newBlockList));
                        
                        if (displayBlocks != null && displayBlocks.Count == 3)
                        {
                            foreach (GameObject x in newCandies)
                            {
                                if (x.name.Substring(6, 1).Equals(CheckCandyCounter.ToString()))
                                {
                                    displayCandies.Add(x);
                                }
                            }
                            // The chosen color has at least three candies, so keeping the first
                            // three never gives RemoveRange a negative count.
                            displayCandies.RemoveRange(3, displayCandies.Count - 3);
                            foreach (GameObject g in displayCandies)
                            {
                                newCandies.Remove(g);
                            }
                            foreach (BlockManager g in displayBlocks)
                            {
                                newBlockList.Remove(g);
                            }
                        }
                    }
                    //--Assign Candies Randomly--

                    if (IsThereAnyHorizontalMatch && displayBlocks.Count > 2)
                    {
                        ShuffleGenericList<GameObject>(newCandies);
                        ShuffleGenericList<BlockManager>(newBlockList);

                        List<int> matchedCandy = new List<int>();

	                    // Gathering: in LandscapeLeft the candies go to a point 2 left of and 1
	                    // below the centre; in other orientations they go to the centre. Each move
	                    // takes 1 second.
	                    for(int i = 0; i < displayBlocks.Count; i++)
	                    {
	                    	if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
								MoveObjectToPosition (displayCandies [i], new Vector3 (boardCenterPoint.x-2, boardCenterPoint.y-1, boardCenterPoint.z), 1f, 0);
	            			}else{
								MoveObjectToPosition (displayCandies [i], boardCenterPoint, 1f, 0);
	            			}
	                    }



	                    // Each remaining candy waits at least a frame before moving, so the
	                    // candies leave one after another.
	                    for(int i = 0; i < newCandies.Count; i++)
	                    {
	            			yield return new WaitForSeconds(0.00001f);
	            			if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
								MoveObjectToPosition (newCandies [i], new Vector3 (boardCenterPoint.x-2, boardCenterPoint.y-1, boardCenterPoint.z), 1f, 0);
	            			} else {
								MoveObjectToPosition (newCandies [i], new Vector3 (boardCenterPoint.x, boardCenterPoint.y, boardCenterPoint.z), 1f, 0);
	            			}
	                    }
	                    // Pads the gather with further short waits. Together the two loops yield
	                    // 78 times when there are at most 78 candies, so a board with few candies
	                    // still pauses about as long before dealing.
	                    for(int i = 0; i < 78 - newCandies.Count; i++)
	                    {
	            			yield return new WaitForSeconds(0.001f);
	                    }

	            		StartCoroutine(PlayClip(GamePlaySounds.instance.ShuffleClip,0));

	                    // The set-aside candies go to the display blocks first. Each block's
	                    // _Candy is assigned as the move starts, so board state is current before
	                    // the animation ends.
	                    for (int i = 0; i < displayBlocks.Count; i++)
	                    {
							MoveObjectToPosition(displayCandies[i], displayBlocks[i], BlockMoveTime,0);
							displayBlocks[i]._Candy = displayCandies[i];
	                        if (!affectedBlockTemp.Contains(displayBlocks[i]))
							affectedBlockTemp.Add(displayBlocks[i]);
	                        yield return new WaitForSeconds(0);
	                    }
	                    // Each remaining block gets the candy that GetCandyForBlock returns for it
	                    // from the pool and matchedCandy. A frame yield at i = 0, 5, 10, … spreads
	                    // the work over several frames.
	                    for (int i = 0; i < newBlockList.Count; i++)
	                    {
							GameObject j = GetCandyForBlock(newBlockList[i], newCandies, matchedCandy);
	                        MoveObjectToPosition(j, newBlockList[i], BlockMoveTime,0);
	                        newBlockList[i]._Candy = j;
							if (!affectedBlockTemp.Contains(newBlockList[i]))
							affectedBlockTemp.Add(newBlockList[i]);
	                        if ((i % 5) == 0)
	                            yield return new WaitForSeconds(0);
	                    }
						if (shuffleTxt != null)
							iTween.ScaleTo(shuffleTxt,iTween.Hash("x",0f,"y",0f,"time",.3f,"easeType",iTween.EaseType.easeInSine));
						yield return new WaitForSeconds(0.3f);
						// Auto match checks run only if some block was recorded, after a wait of
						// BlockMoveTime so the candies have landed. isAutoMatchOn is cleared
						// afterwards.
						if (affectedBlockTemp.Count > 0) {
							yield return new WaitForSeconds (BlockMoveTime);
							yield return StartCoroutine (CheckMatchingAutoUpdatedBlocks (false));
							isAutoMatchOn = false;
						}

                    }
                    else
                    {
						// Reached when no color has three candies or findBlockPlace gave back
						// fewer than three blocks. The board is then marked lost through
						// noMatchCase and gameOver rather than shuffled.
						noMatchCase=true;

                        gameOver = true;

                    }
					// The cleanup runs on both paths: the banner is removed, hints restart,
					// shuffling is cleared and input is enabled.
					Destroy(shuffleTxt);
                    MatchIndicator.instance.StartHint();
                    shuffling = false;

					InputController.instance.EnableInput ();
					// A shuffled board left with no move is shuffled again.
					ResetBoard ();
                }
			}
        }
    }
    /// <summary>
    /// Puts the board into the power-targeting look for one mode. It spins that power's rays image,
    /// tilts and rocks the candies the power can act on, dims the board, and switches music and
    /// character animations. Modes 1, 2, 3 and 6 check candy tags against their own lists, mode 4
    /// rocks the root child of Key_Off blocks, and any other mode rocks nothing.
    /// endTapToGeneratePowerAnim is the counterpart that undoes all of this.
    /// </summary>
    public void startTapToGeneratePowerAnim(int mode)
    {
        GamePlayUI.instance.HideSettingPanel();
        MatchIndicator.instance.StopHint();

        instance.changeGirlAnimState = false;
        GamePlayUI.instance.isPowerInUse = true;
        // Each list holds the candy tag values that one mode highlights. A candy qualifies when
        // its tag parses to a value in the list.
        List<int> tempBlockType = new List<int>() { 0, 1, 2, 3, 4, 8, 20, 27, 29, 40 };
        List<int> tnt = new List<int>() { 0,1, 2, 3, 4,5,6, 7, 8, 9, 12, 13, 14, 16, 17, 19, 20, 21, 24, 25, 27, 28, 29, 30, 41 };
        List<int> LINE_4 = new List<int>() { 0, 17, 29 };
        List<int> Colorshuf = new List<int>() { 0 };
        GameObject ray = null;
        // The rays image is looked up by name under "Power-" followed by the mode number.
        ray = GamePlayUI.instance.PowerPanelBottom.transform.Find("Power-" + mode).Find("Image-rays").gameObject;
        if (ray != null)
        {
            ray.SetActive(true);
            iTween.RotateBy(ray, iTween.Hash("z", -5f, "time", 10f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.loop));
        }


        if (mode == 1)
        {
            foreach (List<BlockManager> b in _BlockList)
            {
                foreach(BlockManager bd in b)
                {
                    if (bd != null)
                    {
                        if (bd._BlockType >= (int)BlockType.Left_Mouse_On && bd._BlockType <= (int)BlockType.Blue_Mouse_Off && bd._Candy != null
                             && LINE_4.Contains(int.Parse(bd._Candy.tag)))
                        {
                            // Each candidate is tilted to 9 degrees and then rocked by a small
                            // ping-pong RotateBy that loops until it is stopped.
                            bd._Candy.transform.localEulerAngles = new Vector3 (0f, 0f, 9f);

                            iTween.RotateBy(bd._Candy, iTween.Hash("z", -0.05f, "time", 0.2f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));


                        }
                    }
                }
            }

        }
        if (mode == 2)
        {
            foreach (List<BlockManager> b in _BlockList)
            {
                foreach (BlockManager bd in b)
                {
                    if (bd != null)
                    {
                        if (bd._BlockType >= (int)BlockType.Left_Mouse_On && bd._BlockType <= (int)BlockType.Blue_Mouse_Off && bd._Candy != null
                            && tempBlockType.Contains(int.Parse(bd._Candy.tag)))
                        {
                            bd._Candy.transform.localEulerAngles = new Vector3 (0f, 0f, 9f);

                            iTween.RotateBy(bd._Candy, iTween.Hash("z", -0.05f, "time", 0.2f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));

                        }
                    }
                }
            }
        }
       
		if (mode == 3)
		{
			foreach (List<BlockManager> b in _BlockList)
			{
				foreach (BlockManager bd in b)
				{
					if (bd != null)
					{
						if (bd._BlockType >= (int)BlockType.Left_Mouse_On && bd._BlockType <= (int)BlockType.Blue_Mouse_Off && bd._Candy != null
							&& tnt.Contains(int.Parse(bd._Candy.tag)))
						{
							bd._Candy.transform.localEulerAngles = new Vector3 (0f, 0f, 9f);

							iTween.RotateBy(bd._Candy, iTween.Hash("z", -0.05f, "time", 0.2f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));

						}
					}
				}
			}

		}
		if (mode == 4)
		{
			foreach (List<BlockManager> b in _BlockList)
			{
				foreach (BlockManager bd in b)
				{
					if (bd != null)
					{
						if (bd._BlockType ==  (int)BlockType.Key_Off)
						{
							// For keys, the child named "root" rocks instead of a candy.
							Transform t = bd._Block.Find("root");
							t.localEulerAngles = new Vector3 (0f, 0f, 9f);
							iTween.RotateBy(t.gameObject, iTween.Hash("z", -0.05f, "time", 0.2f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
						}
					}
				}
			} 

		}
		if (mode == 6)
		{
			foreach (List<BlockManager> b in _BlockList)
			{
				foreach (BlockManager bd in b)
				{
					if (bd != null)
					{
						if (bd._BlockType >= (int)BlockType.Left_Mouse_On && bd._BlockType <= (int)BlockType.Blue_Mouse_Off && bd._Candy != null
							&& Colorshuf.Contains(int.Parse(bd._Candy.tag)))
						{
							bd._Candy.transform.localEulerAngles = new Vector3 (0f, 0f, 9f);

							iTween.RotateBy(bd._Candy, iTween.Hash("z", -0.05f, "time", 0.2f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));

						}
					}
				}
			}
		}
        
        // The dim background is created under this object at local z -1 with alpha 0.7, then faded
        // in from 0 over 0.2 s. The reference is kept in BlackBgDynamic so the end method can
        // remove it.
        BlackBgDynamic = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
        BlackBgDynamic.transform.SetParent(transform);
        BlackBgDynamic.transform.localPosition = new Vector3(0, 0, -1);

        Color bgColor = BlackBgDynamic.GetComponent<SpriteRenderer>().color;
        bgColor = new Color(bgColor.r, bgColor.g, bgColor.b, 0.7f);
        BlackBgDynamic.GetComponent<SpriteRenderer>().color = bgColor;

        iTween.FadeFrom(BlackBgDynamic, iTween.Hash("alpha", 0f, "time", 0.2f, "easeType", iTween.EaseType.linear));
        if (GirlCharacterContainer.gameObject.activeInHierarchy)
        {
            GirlCharacterContainer.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Dance_start",false,0);

        }
        if (PandaCharacterContainer.gameObject.activeInHierarchy)
        {
            PandaCharacterContainer.GetComponent<Animator>().SetBool("veryHappy",true);
        }
        // Music switches to the power background only when music is enabled.
        if (AudioManager.isMusicEnabled)
        {
            GamePlayUI.instance.gameplayBG.clip = GamePlaySounds.instance.powerBgSound;
            GamePlayUI.instance.gameplayBG.Play();
        }
    }

    /// <summary>
    /// Coroutine that restores the board after power targeting. For music it picks the mole music
    /// if the mole or yeti character is active; otherwise it picks gameplay music, replaced for
    /// special episodes or special mode testing. It then stops the rocking on every mouse-range
    /// candy and Key_Off root and resets their rotation and scale. Finally it fades and destroys
    /// the dim background and hides every power's rays.
    /// </summary>
    public IEnumerator endTapToGeneratePowerAnim()
    {
        if (PandaCharacterContainer.gameObject.activeInHierarchy)
        {
            PandaCharacterContainer.GetComponent<Animator>().SetBool("veryHappy",false);
        }
        GamePlayUI.instance.ShowSettingPanel();

        if (AudioManager.isMusicEnabled)
        {
            if (MoleCharacterContainer.gameObject.activeInHierarchy || YetiCharacterContainer.gameObject.activeInHierarchy)
            {
                GamePlayUI.instance.gameplayBG.clip = GamePlaySounds.instance.MoleBgSound;
            }
            else
            {
                GamePlayUI.instance.gameplayBG.clip = GamePlaySounds.instance.GameplayBgSound;
                if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
                {
                    GamePlayUI.instance.gameplayBG.clip = GamePlaySounds.instance.HalloweenBgSound;
                }
            }

            GamePlayUI.instance.gameplayBG.Play();
        }
        foreach (List<BlockManager> b in _BlockList)
        {
            foreach (BlockManager bd in b)
            {
                if (bd != null)
                {
                    if (bd._BlockType >= (int)BlockType.Left_Mouse_On && bd._BlockType <= (int)BlockType.Blue_Mouse_Off)
                    {
                        if (bd._Candy != null)
                        {
                            // All candies in the range are stopped and reset, not only those of
                            // the active mode, so this method does not need to know the mode.
                            iTween.Stop(bd._Candy);
                            bd._Candy.transform.localEulerAngles = Vector3.zero;
                            bd._Candy.transform.localScale = Vector3.one;
                        }
                    }
                }
                if (bd != null)
                {
                    if (bd._BlockType == (int)BlockType.Key_Off)
                    {
                            Transform t = bd._Block.Find("root");
                            iTween.Stop(t.gameObject);
                            t.localEulerAngles = Vector3.zero;
                            t.transform.localScale = Vector3.one;
                    }
                }
            }
        }
        // The fade takes 0.3 s and the destroy comes after 0.5 s, so the fade has finished first.
        if (BlackBgDynamic != null)
        {
            iTween.FadeTo(BlackBgDynamic, iTween.Hash("alpha", 0f, "time", 0.3f, "easeType", iTween.EaseType.linear));
            yield return new WaitForSeconds(0.5f);
            Destroy(BlackBgDynamic);
        }
		foreach (Transform t in PowerPanel.instance.powersList) {
			if (t.Find ("Image-rays") != null) {
				t.Find ("Image-rays").gameObject.SetActive (false);
				iTween.Stop (t.Find ("Image-rays").gameObject);
			}
		}
        // changeGirlAnimState, which was cleared at the start, is set again only when the girl
        // character is active.
        if (GirlCharacterContainer.gameObject.activeInHierarchy)
        {
            changeGirlAnimState = true;
        }
        // A caller that yields on this coroutine resumes 3.5 s after the reset work is done.
        yield return new WaitForSeconds(3.5f);

    }
}
