/*
 * Applies one hit to a board cell: it queues nearby candies for destruction, can pass the hit one
 * ring outward, damages sticks, and moves the cell's block type down one layer in a large switch.
 * The collections downgradedBlocks and downgradedSticks are only added to here, so a cell or stick
 * stays immune to further hits until something clears them. The layer switch updates the game
 * counters (stoneCounter, jellyCounter, spreadJamCounter, sixLayerCounter, parachuteCounter) and
 * the score as layers break. Cells that end up in the 42–47 range are recorded in
 * affectedBlockTemp and affectedColumns. Candy destruction and the wall-nut effects start as
 * coroutines, so they finish after the call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// Block is the cell that was hit. checkForAdjacent spreads the hit to the cell's neighbours.
	/// fromSwap is forwarded to DestroyAdjecent and, together with checkForAdjacent, decides
	/// whether sticks are hit. fromSwipe matters only for a queued candy tagged "30". For example,
	/// DowngradeBlockEnergy(cell, true) hits the cell, its neighbours and its sticks.
	/// DowngradeBlockEnergy(cell, false) hits only the cell and skips sticks, because fromSwap
	/// defaults to true.
	/// </summary>
	public void DowngradeBlockEnergy(BlockManager Block, bool checkForAdjacent, bool fromSwap = true, bool fromSwipe = false)
	{
		// A cell already in downgradedBlocks gets no effect at all, not even on its neighbours or
		// sticks. This makes repeated calls for one cell in the same pass harmless.
		bool flag = !this.downgradedBlocks.Contains(Block);
		if (flag)
		{
			// The cell is registered before any recursion. A neighbour's recursive call can then
			// never come back and hit this cell a second time.
			this.downgradedBlocks.Add(Block);
			// adjacentToDestroy holds the cells to pass to DestroyAdjecent, and directionCodes holds
			// a direction code for each one at the same index. The code is 0 for the hit cell
			// itself, then 1 up, 2 right, 3 down and 4 left.
			List<BlockManager> adjacentToDestroy = new List<BlockManager>();
			List<int> directionCodes = new List<int>();
			// When skipLayerSwitch is true, the whole layer switch is bypassed. So is the
			// bookkeeping after it (the container and affected-list registration). The cell keeps
			// its current block type, but neighbours and sticks are still hit.
			bool skipLayerSwitch = false;
			// Candy tags are checked only for cells typed 42–47. The hit cell queues itself with
			// direction 0 only when its candy tag is "8", "18", "19" or "41". Any other tag leaves
			// it unqueued.
			if (Block._Candy != null && Block._BlockType > 41 && Block._BlockType < 48)
			{
				if (Block._Candy.tag == "8")
				{
					adjacentToDestroy.Add(Block);
					directionCodes.Add(0);
				}
				else
				{
					if (Block._Candy.tag == "18")
					{
						adjacentToDestroy.Add(Block);
						directionCodes.Add(0);
					}
					else
					{
						if (Block._Candy.tag == "19")
						{
							adjacentToDestroy.Add(Block);
							directionCodes.Add(0);
						}
						else
						{
							if (Block._Candy.tag == "41")
							{
								adjacentToDestroy.Add(Block);
								directionCodes.Add(0);
							}
						}
					}
				}
				// These four tags are disjoint from the four queued above, so a cell with one of
				// them is never queued for destruction. It only keeps its layer.
				if (Block._Candy.tag == "15" || Block._Candy.tag == "26" || Block._Candy.tag == "30" || Block._Candy.tag == "10")
				{
					skipLayerSwitch = true;
				}
			}
			// hitSticks decides whether sticks are hit. It is true for every call that is not from a
			// swap, and for a swap call only when checkForAdjacent is set. The recursive neighbour
			// calls below pass fromSwap true with checkForAdjacent false, so they never hit
			// sticks.
			bool hitSticks = false;
			// The branches below work out to hitSticks = !fromSwap || checkForAdjacent.
			if (fromSwap)
			{
				if (checkForAdjacent)
				{
					hitSticks = true;
				}
			}
			else
			{
				hitSticks = true;
			}
			if (checkForAdjacent)
			{
				// neighboursToHit collects the neighbours that take part in this hit. A neighbour
				// that is null or already downgraded is never added.
				List<BlockManager> neighboursToHit = new List<BlockManager>();
				foreach (BlockManager blockManager in Block._AdjacentBlocks)
				{
					if (blockManager != null)
					{
						if (!this.downgradedBlocks.Contains(blockManager))
						{
							// Mathf.Clamp(x, 50, 52) == x is true exactly when 50 <= x <= 52.
							// Types 50–52 and 2–38 are added only when MatchIndicator reports no
							// stick between the two cells. For example, a type-51 neighbour behind
							// a stick fails this test, and the test below excludes 50–52 too, so
							// it is skipped. Types 1 and lower are never added.
							if (blockManager._BlockType == Mathf.Clamp(blockManager._BlockType, 50, 52) || (blockManager._BlockType > 1 && blockManager._BlockType <= 38))
							{
								if (!MatchIndicator.instance.StickInbetween(Block, blockManager))
								{
									neighboursToHit.Add(blockManager);
									// continue stops the same neighbour from being tested by the
									// next condition. That condition covers a disjoint range
									// anyway, so no cell can be added twice.
									continue;
								}
							}
							// Types 39–49 and 53 and up are added even across a stick. For the
							// 42–47 range, any stick rule comes later, in the per-tag candy
							// checks.
							if (blockManager._BlockType > 38 && blockManager._BlockType != Mathf.Clamp(blockManager._BlockType, 50, 52))
							{
								neighboursToHit.Add(blockManager);
							}
						}
					}
				}
				// Each chosen neighbour goes through three independent steps in order: its candy
				// may be queued for destruction, a tag "25" candy counts down, and the neighbour
				// itself may be downgraded by recursion.
				foreach (BlockManager blockManager2 in neighboursToHit)
				{
					// Candy queuing again needs a candy and a type in 42–47. The direction code
					// depends on which adjacent slot of Block the neighbour is in. It stays 0 if
					// the neighbour matches none of the four named slots.
					if (blockManager2._Candy != null && blockManager2._BlockType > 41 && blockManager2._BlockType < 48)
					{
						int item = 0;
						if (blockManager2 == Block._UpAdjacentBlock)
						{
							item = 1;
						}
						else
						{
							if (blockManager2 == Block._RightAdjacentBlock)
							{
								item = 2;
							}
							else
							{
								if (blockManager2 == Block._DownAdjacentBlock)
								{
									item = 3;
								}
								else
								{
									if (blockManager2 == Block._LeftAdjacentBlock)
									{
										item = 4;
									}
								}
							}
						}
						// Tags "8" and "38" are queued only with no stick between the cells. Tags
						// "18", "19", "41" and "30" are queued even across a stick. Whether a
						// queued "30" or "38" candy is actually destroyed is decided later, in the
						// dispatch loop.
						if (blockManager2._Candy.tag == "8" && !MatchIndicator.instance.StickInbetween(Block, blockManager2))
						{
							adjacentToDestroy.Add(blockManager2);
							directionCodes.Add(item);
						}
						else
						{
							if (blockManager2._Candy.tag == "18")
							{
								adjacentToDestroy.Add(blockManager2);
								directionCodes.Add(item);
							}
							else
							{
								if (blockManager2._Candy.tag == "19")
								{
									adjacentToDestroy.Add(blockManager2);
									directionCodes.Add(item);
								}
								else
								{
									if (blockManager2._Candy.tag == "41")
									{
										adjacentToDestroy.Add(blockManager2);
										directionCodes.Add(item);
									}
									else
									{
										if (blockManager2._Candy.tag == "30")
										{
											adjacentToDestroy.Add(blockManager2);
											directionCodes.Add(item);
										}
										else
										{
											if (blockManager2._Candy.tag == "38" && !MatchIndicator.instance.StickInbetween(Block, blockManager2))
											{
												adjacentToDestroy.Add(blockManager2);
												directionCodes.Add(item);
											}
										}
									}
								}
							}
						}
					}
					// A tag "25" candy shows a counter in its "main" text mesh and a limit in its
					// "total" text mesh. Each hit, when no stick is between and the type is 42–47,
					// lowers "main" by one. Both texts must parse as integers, or int.Parse
					// throws.
					if (blockManager2._Candy != null && blockManager2._Candy.tag == "25" && !MatchIndicator.instance.StickInbetween(Block, blockManager2))
					{
						bool flag30 = false;
						Transform transform = blockManager2._Candy.transform.Find("main");
						if (transform != null && blockManager2._BlockType > 41 && blockManager2._BlockType < 48)
						{
							Transform transform2 = blockManager2._Candy.transform.Find("total");
							EasyFontTextMesh component = transform.gameObject.GetComponent<EasyFontTextMesh>();
							EasyFontTextMesh component2 = transform2.gameObject.GetComponent<EasyFontTextMesh>();
							int packMain = int.Parse(component.text);
							int packTotal = int.Parse(component2.text);
							if (!flag30)
							{
								flag30 = true;
								packMain--;
								// packTotal / 2 is integer division before the float conversion.
								// With total 6 and main going from 4 to 3, main equals 3 and the
								// candy switches to the open sprite. With total 5 the switch
								// happens when main reaches 2. The old "spleshObj" child is
								// destroyed, and a "gift open" prefab takes its name and place.
								if (packMain == Mathf.Floor((float)(packTotal / 2)))
								{
									blockManager2._Candy.GetComponent<tk2dSprite>().SetSprite("party-pack-open");
									UnityEngine.Object.Destroy(blockManager2._Candy.transform.Find("spleshObj").gameObject);
									GameObject gameObject = StackManager.instance.SpawnPrefabFromResources("GamePlay/gift open", true);
									gameObject.transform.SetParent(blockManager2._Candy.transform);
									gameObject.name = "spleshObj";
									gameObject.transform.localPosition = new Vector3(0.2f, -0.25f, -0.5f);
								}
								component.text = packMain.ToString();
								// At zero the counter text is hidden. generatePartypack lets the
								// 500-point bonus be paid only once per candy object, even if
								// later hits reach zero again.
								if (packMain == 0)
								{
									transform.gameObject.SetActive(false);
									if (!this.generatePartypack.Contains(blockManager2._Candy))
									{
										this.generatePartypack.Add(blockManager2._Candy);
										int partyPackScore = 500;
										Vector3 zero = default(Vector3);
										this.AddScore(partyPackScore, zero, "-1", 0);
									}
								}
							}
						}
					}
					// Only neighbours typed 3–38 or 48 and up are downgraded recursively. Types 2
					// and 39–47 can pass the filter above but are not downgraded here. For
					// example, a type-2 neighbour can only have its candy handled.
					if (!this.downgradedBlocks.Contains(blockManager2))
					{
						if (blockManager2._BlockType == Mathf.Clamp(blockManager2._BlockType, 3, 38))
						{
							// The child call has checkForAdjacent false and fromSwap true. The
							// spread therefore stops after one ring, the child hits no sticks, and
							// it uses the else branch below for its own cell.
							this.DowngradeBlockEnergy(blockManager2, false, true, false);
						}
						else
						{
							if (blockManager2._BlockType >= 48)
							{
								this.DowngradeBlockEnergy(blockManager2, false, true, false);
							}
						}
					}
				}
			}
			else
			{
				// Without spreading, a tag "25" candy on the hit cell itself counts down only when
				// isFromTwoRainbow is set. It uses the same half-way sprite switch and one-time
				// 500 bonus as the neighbour case above. The spreading branch never counts down
				// the hit cell's own candy.
				if (this.isFromTwoRainbow)
				{
					BlockManager Temp = Block;
					if (Temp._Candy != null && Temp._Candy.tag == "25")
					{
						bool IsTemp = false;
						Transform transform3 = Temp._Candy.transform.Find("main");
						if (transform3 != null && Temp._BlockType > 41 && Temp._BlockType < 48)
						{
							Transform transform4 = Temp._Candy.transform.Find("total");
							EasyFontTextMesh component3 = transform3.gameObject.GetComponent<EasyFontTextMesh>();
							EasyFontTextMesh component4 = transform4.gameObject.GetComponent<EasyFontTextMesh>();
							int packMain = int.Parse(component3.text);
							int packTotal = int.Parse(component4.text);
							if (!IsTemp)
							{
								IsTemp = true;
								packMain--;
								if (packMain == Mathf.Floor((float)(packTotal / 2)))
								{
									Temp._Candy.GetComponent<tk2dSprite>().SetSprite("party-pack-open");
									UnityEngine.Object.Destroy(Temp._Candy.transform.Find("spleshObj").gameObject);
									GameObject gameObject2 = StackManager.instance.SpawnPrefabFromResources("GamePlay/gift open", true);
									gameObject2.transform.SetParent(Temp._Candy.transform);
									gameObject2.name = "spleshObj";
									gameObject2.transform.localPosition = new Vector3(0.2f, -0.25f, -0.5f);
								}
								component3.text = packMain.ToString();
								if (packMain == 0)
								{
									transform3.gameObject.SetActive(false);
									if (!this.generatePartypack.Contains(Temp._Candy))
									{
										this.generatePartypack.Add(Temp._Candy);
										int partyPackScore = 500;
										Vector3 zero2 = default(Vector3);
										this.AddScore(partyPackScore, zero2, "-1", 0);
									}
								}
							}
						}
					}
				}
			}
			bool flag46 = false;
			// Sticks are processed only when hitSticks is true and the level uses sticks.
			// downgradedSticks lets each stick lose at most one break count until that collection
			// is cleared.
			if (hitSticks && this.isStickUsed)
			{
				List<StickManager> sticksToHit = new List<StickManager>();
				foreach (StickManager stickManager in this.groupOfStick)
				{
					if (!this.downgradedSticks.Contains(stickManager))
					{
						// Let L be GetEntireLineBlockList. A stick is hit in three cases. First, L
						// is non-empty, neither end is in L, and Block is one of its ends. Second,
						// L is non-empty and both ends are in L, whichever cell Block is. Third, L
						// is empty and Block is one of its ends. A stick with exactly one end in L
						// is never hit. With L holding a whole row, every stick inside that row is
						// hit on the first call that reaches this loop.
						if ((this.GetEntireLineBlockList.Count > 0 && !this.GetEntireLineBlockList.Contains(stickManager._FirstBlock) && !this.GetEntireLineBlockList.Contains(stickManager._SecondBlock) && (Block == stickManager._FirstBlock || Block == stickManager._SecondBlock)) || (this.GetEntireLineBlockList.Count > 0 && this.GetEntireLineBlockList.Contains(stickManager._FirstBlock) && this.GetEntireLineBlockList.Contains(stickManager._SecondBlock)) || (this.GetEntireLineBlockList.Count <= 0 && (Block == stickManager._FirstBlock || Block == stickManager._SecondBlock)))
						{
							this.downgradedSticks.Add(stickManager);
							// A stick that is not breakable is still marked as downgraded but
							// otherwise stays as it is. For a breakable stick with count 2, a hit
							// takes it to 1: it shows the cracked sprite and scores 500. The next
							// hit takes it to 0: it destroys the stick object, scores 250 and
							// queues the stick for removal. A stick starting at 3 drops to 2 with
							// no visible change.
							if (stickManager._Breakable)
							{
								stickManager._BreakCount--;
								flag46 = true;
								if (stickManager._BreakCount < 1)
								{
									Transform transform5 = ParticleSpawner.ParticlePool.Spawn("breakable stick_wood");
									// The particle is placed at the stick's position, with z
									// lowered by 0.001 against the stick's own z.
									transform5.position = new Vector3(stickManager._Stick.transform.position.x, stickManager._Stick.transform.position.y, stickManager._Stick.transform.position.z - 0.001f);
									UnityEngine.Object.Destroy(stickManager._Stick);
									this.AddScore(250, stickManager._FirstBlock._Block.position, "-1", 0);
									sticksToHit.Add(stickManager);
									base.StartCoroutine(this.PlayClip(GamePlaySounds.instance.TwoLayerStickBreakingSound, 0f));
								}
								else
								{
									if (stickManager._BreakCount == 1)
									{
										Transform transform6 = ParticleSpawner.ParticlePool.Spawn("breakable stick");
										transform6.position = new Vector3(stickManager._Stick.transform.position.x, stickManager._Stick.transform.position.y, stickManager._Stick.transform.position.z - 0.001f);
										this.AddScore(500, stickManager._FirstBlock._Block.position, "-1", 0);
										stickManager._Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
										base.StartCoroutine(this.PlayClip(GamePlaySounds.instance.OneLayerStickBreakingSound, 0f));
									}
								}
							}
						}
					}
				}
				// Removing from groupOfStick inside the loop above would change the collection it
				// enumerates. Broken sticks are therefore removed only after that loop ends.
				if (sticksToHit.Count > 0)
				{
					foreach (StickManager item2 in sticksToHit)
					{
						this.groupOfStick.Remove(item2);
					}
					sticksToHit.Clear();
				}
			}
			// The queued cells are handed to DestroyAdjecent as coroutines, so they are destroyed
			// after this method returns. adjacentToDestroy.IndexOf finds the first entry, so a cell queued
			// twice uses the direction of its first entry.
			if (adjacentToDestroy.Count > 0)
			{
				// Each queued cell is dispatched by its candy tag. A "38" candy needs a name
				// match, and a "30" candy is destroyed only when fromSwipe is set. Cells whose
				// candy is gone by now receive "1". Every other candy receives the seventh
				// character of the hit cell's candy name.
				foreach (BlockManager blockManager3 in adjacentToDestroy)
				{
					if (blockManager3._Candy != null)
					{
						if (blockManager3._Candy.tag == "38")
						{
							// A "38" candy is only queued for destruction when the character at
							// index 6 of its name matches the hit candy's. A hit cell without a
							// candy never matches. Both names must be at least 7 characters
							// long, or Substring throws.
							if (Block._Candy != null && Block._Candy.name.Substring(6, 1) == blockManager3._Candy.name.Substring(6, 1))
							{
								base.StartCoroutine(this.DestroyAdjecent(blockManager3, directionCodes[adjacentToDestroy.IndexOf(blockManager3)], fromSwap, "1"));
							}
						}
						else
						{
							if (blockManager3._Candy.tag == "30")
							{
								if (fromSwipe)
								{
									base.StartCoroutine(this.DestroyAdjecent(blockManager3, directionCodes[adjacentToDestroy.IndexOf(blockManager3)], fromSwap, "1"));
								}
							}
							else
							{
								// When the hit cell has no candy, Random.Range(1, 8) on integers
								// excludes 8, so the text is one digit from "1" to "7".
								base.StartCoroutine(this.DestroyAdjecent(blockManager3, directionCodes[adjacentToDestroy.IndexOf(blockManager3)], fromSwap, (Block._Candy != null) ? Block._Candy.name.Substring(6, 1) : UnityEngine.Random.Range(1, 8).ToString()));
							}
						}
					}
					else
					{
						base.StartCoroutine(this.DestroyAdjecent(blockManager3, directionCodes[adjacentToDestroy.IndexOf(blockManager3)], fromSwap, "1"));
					}
				}
				adjacentToDestroy.Clear();
			}
			// layerHits carries the hit count, stored as text in the outer sprite's tag, for the
			// layered blocks handled in the cases below.
			int layerHits = 0;
			// Each case moves the cell to its next block type and updates sprites, counters and
			// score. Types with no case, such as 0–2, 48, 49 or anything above 58, leave the cell
			// unchanged. Cases that call SetBlockType leave the new type to that method.
			if (!skipLayerSwitch)
			{
				switch (Block._BlockType)
				{
				// First stone chain: 3→6→9→12→42, 4→7→10→13→43 and 5→8→11→14. Every step lowers
				// stoneCounter, refreshes its text and scores 1000. A type-3 cell therefore takes
				// four hits and four stoneCounter decrements to reach 42.
				case 3:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 6;
					this.stoneCounter--;
					this.updateStoneTxt();
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 4:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 7;
					this.stoneCounter--;
					this.updateStoneTxt();
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 5:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
					Block._BlockType = 8;
					this.stoneCounter--;
					this.updateStoneTxt();
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				// The "_T" outer sprite is chosen when an EpisodeScreenManager instance exists and
				// flags a special episode, or when UserProfile._SpecialModeTesting is set. Cases
				// 7, 8, 24, 25 and 26 use the same test.
				case 6:
					if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
					{
						Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
					}
					else
					{
						Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
					}
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 9;
					this.stoneCounter--;
					this.updateStoneTxt();
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 7:
				{
					if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
					{
						Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
					}
					else
					{
						Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
					}
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 10;
					this.stoneCounter--;
					this.updateStoneTxt();
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				}
				case 8:
				{
					if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
					{
						Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
					}
					else
					{
						Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
					}
					Block._BlockType = 11;
					this.stoneCounter--;
					this.updateStoneTxt();
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				}
				// From this step on, the first stone chain also starts WallNutDestroyCall. Only
				// the last steps, 12, 13 and 14, pass true as its second argument.
				case 9:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 12;
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, false, false, false));
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 10:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 13;
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, false, false, false));
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				// The fourth argument is true only when the block has a "megaBlastObject" child.
				case 11:
				{
					Transform transform7 = Block._Block.transform.Find("megaBlastObject");
					if (transform7 != null)
					{
						base.StartCoroutine(this.WallNutDestroyCall(Block, false, false, true));
					}
					else
					{
						base.StartCoroutine(this.WallNutDestroyCall(Block, false, false, false));
					}
					Block._BlockType = 14;
					this.stoneCounter--;
					this.updateStoneTxt();
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				}
				case 12:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 42;
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, true, false, false));
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 13:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 43;
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, true, false, false));
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				// The final step of the third chain has no fixed next type. With a
				// "megaBlastObject" child, the new type is that child's tag parsed as an integer,
				// and the child is destroyed. The tag must be numeric, or int.Parse throws.
				// Without that child, SetBlockType decides the type.
				case 14:
				{
					Transform transform8 = Block._Block.transform.Find("megaBlastObject");
					if (transform8 != null)
					{
						base.StartCoroutine(this.WallNutDestroyCall(Block, true, false, true));
						Block._BlockType = int.Parse(transform8.tag);
						UnityEngine.Object.Destroy(transform8.gameObject);
					}
					else
					{
						base.StartCoroutine(this.WallNutDestroyCall(Block, true, false, false));
						this.SetBlockType(Block);
					}
					this.stoneCounter--;
					this.updateStoneTxt();
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				}
				// Six-layer chain: 35→34→33→17→16→15→SetBlockType. The outer sprite's tag must
				// hold the hit count as an integer. Each step parses it, adds one, plays
				// sixLayerHitAnim and stores the new count. For example, tag "2" at type 16
				// becomes "3" at type 15. At 15 the layer is gone: the tag is reset to "Untagged",
				// the sprite is hidden and unrotated, and sixLayerCounter rises.
				case 15:
					layerHits = int.Parse(Block._BlockOuterSprite.tag);
					layerHits++;
					this.sixLayerHitAnim(Block, layerHits);
					Block._BlockOuterSprite.tag = "Untagged";
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					this.SetBlockType(Block);
					this.sixLayerCounter++;
					break;
				case 16:
					layerHits = int.Parse(Block._BlockOuterSprite.tag);
					layerHits++;
					this.sixLayerHitAnim(Block, layerHits);
					Block._BlockType = 15;
					Block._BlockOuterSprite.tag = layerHits.ToString();
					break;
				case 17:
					layerHits = int.Parse(Block._BlockOuterSprite.tag);
					layerHits++;
					this.sixLayerHitAnim(Block, layerHits);
					Block._BlockType = 16;
					Block._BlockOuterSprite.tag = layerHits.ToString();
					break;
				// Spread-jam cases 18, 19, 20 and 36, 37, 38 all remove the jam layer. Each
				// removes the cell from InfectedBlocks, raises spreadJamCounter, spawns a cloud,
				// scores 150 at the origin and sets infect to false. The destroy sound plays only
				// while spreadjamDestroyCalled is false, and nothing here resets that flag. 18 and
				// 36 go to 42, 19 and 37 to 43, and 20 and 38 let SetBlockType decide.
				case 18:
				{
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.GetComponent<MeshRenderer>().enabled = true;
					UnityEngine.Object.Destroy(Block._BlockOuterSprite.transform.Find("spreadJam").gameObject);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 42;
					this.InfectedBlocks.Remove(Block);
					this.spreadJamCounter++;
					Transform cloudSpread = ParticleSpawner.ParticlePool.Spawn("cloud_spread");
					cloudSpread.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, -5f);
					if (!this.spreadjamDestroyCalled)
					{
						this.spreadjamDestroyCalled = true;
						base.StartCoroutine(this.PlayClip(GamePlaySounds.instance.spreadJamDestroy, 0f));
					}
					this.AddScore(150, default(Vector3), "-1", 0);
					this.infect = false;
					break;
				}
				case 19:
				{
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.GetComponent<MeshRenderer>().enabled = true;
					UnityEngine.Object.Destroy(Block._BlockOuterSprite.transform.Find("spreadJam").gameObject);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 43;
					this.InfectedBlocks.Remove(Block);
					this.spreadJamCounter++;
					Transform cloudSpread = ParticleSpawner.ParticlePool.Spawn("cloud_spread");
					cloudSpread.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, -5f);
					if (!this.spreadjamDestroyCalled)
					{
						this.spreadjamDestroyCalled = true;
						base.StartCoroutine(this.PlayClip(GamePlaySounds.instance.spreadJamDestroy, 0f));
					}
					this.AddScore(150, default(Vector3), "-1", 0);
					this.infect = false;
					break;
				}
				case 20:
				{
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.GetComponent<MeshRenderer>().enabled = true;
					UnityEngine.Object.Destroy(Block._BlockOuterSprite.transform.Find("spreadJam").gameObject);
					Block._BlockInnerSprite.gameObject.SetActive(false);
					this.SetBlockType(Block);
					this.InfectedBlocks.Remove(Block);
					this.spreadJamCounter++;
					Transform cloudSpread = ParticleSpawner.ParticlePool.Spawn("cloud_spread");
					cloudSpread.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, -5f);
					if (!this.spreadjamDestroyCalled)
					{
						this.spreadjamDestroyCalled = true;
						base.StartCoroutine(this.PlayClip(GamePlaySounds.instance.spreadJamDestroy, 0f));
					}
					this.AddScore(150, default(Vector3), "-1", 0);
					this.infect = false;
					break;
				}
				// A snow cell counts its layers in SnowObjectInfo.curruntLayer. Above 1, a hit
				// lowers it, and the new values 3, 2 and 1 fade the snow to alpha 0.9, 0.8 and 0.7
				// with growing crack sprites. A layer going from 5 to 4 matches no branch, so it
				// changes nothing visible. Each crack sound plays only while
				// shouldPlayLayerBreakSound is true, and the flag is cleared once one plays.
				case 21:
				{
					GameObject gameObject2 = Block._Block.Find("root/SnowObject").gameObject;
					Transform transform9 = gameObject2.transform.Find("crack");
					SnowObjectInfo component5 = gameObject2.GetComponent<SnowObjectInfo>();
					if (component5.curruntLayer > 1)
					{
						component5.curruntLayer--;
						if (component5.curruntLayer == 3)
						{
							Transform transform10 = ParticleSpawner.ParticlePool.Spawn("ice_blast_1_layer");
							transform10.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, -5f);
							bool shouldPlayLayerBreakSound = this.shouldPlayLayerBreakSound;
							if (shouldPlayLayerBreakSound)
							{
								this.shouldPlayLayerBreakSound = false;
								base.StartCoroutine(this.PlayClip(YetiAudio.instance.SnowFirstLayerCrackSound, 0f));
							}
							gameObject2.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.9f);
							transform9.gameObject.SetActive(true);
						}
						else
						{
							if (component5.curruntLayer == 2)
							{
								Transform transform11 = ParticleSpawner.ParticlePool.Spawn("ice_blast_1_layer");
								transform11.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, -5f);
								bool shouldPlayLayerBreakSound = this.shouldPlayLayerBreakSound;
								if (shouldPlayLayerBreakSound)
								{
									this.shouldPlayLayerBreakSound = false;
									base.StartCoroutine(this.PlayClip(YetiAudio.instance.SnowSecondLayerCrackSound, 0f));
								}
								gameObject2.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.8f);
								transform9.gameObject.SetActive(true);
								transform9.GetComponent<tk2dSprite>().SetSprite("crack-2");
							}
							else
							{
								if (component5.curruntLayer == 1)
								{
									Transform transform12 = ParticleSpawner.ParticlePool.Spawn("ice_blast_2_layer");
									transform12.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, -5f);
									bool shouldPlayLayerBreakSound = this.shouldPlayLayerBreakSound;
									if (shouldPlayLayerBreakSound)
									{
										this.shouldPlayLayerBreakSound = false;
										base.StartCoroutine(this.PlayClip(YetiAudio.instance.SnowThirdLayerCrackSound, 0f));
									}
									gameObject2.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.7f);
									transform9.gameObject.SetActive(true);
									transform9.GetComponent<tk2dSprite>().SetSprite("crack-3");
								}
							}
						}
					}
					else
					{
						// At layer 1 or below, the cell returns to the type saved in
						// formarBlockType and the snow object is destroyed. The cell's tag "13"
						// candy and its column are registered here directly. The registration
						// after the switch covers only types 39–47, and the Contains checks stop
						// duplicates if both run.
						Block._BlockType = component5.formarBlockType;
						Transform transform13 = ParticleSpawner.ParticlePool.Spawn("ice_blast_3_layer");
						transform13.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, -5f);
						bool shouldPlayLayerBreakSound = this.shouldPlayLayerBreakSound;
						if (shouldPlayLayerBreakSound)
						{
							this.shouldPlayLayerBreakSound = false;
							base.StartCoroutine(this.PlayClip(YetiAudio.instance.SnowFourthLayerCrackSound, 0f));
						}
						this.destroySnowObj(Block, gameObject2, component5);
						if (Block._Candy != null && Block._Candy.tag == "13")
						{
							if (Block._Candy.transform.Find("pretzelJar") != null)
							{
								if (!this.jarContainer.Contains(Block._Candy))
								{
									this.jarContainer.Add(Block._Candy);
								}
							}
							else
							{
								if (!this.colorBlastContainer.Contains(Block._Candy))
								{
									this.colorBlastContainer.Add(Block._Candy);
								}
							}
						}
						if (!this.affectedBlockTemp.Contains(Block))
						{
							this.affectedBlockTemp.Add(Block);
						}
						if (!this.affectedColumns.Contains(Block._ColumnID))
						{
							this.affectedColumns.Add(Block._ColumnID);
						}
					}
					break;
				}
				// Second stone chain: 22→25→28→31→43, 24→27→30→42 and 23→26→29→32. Each step has
				// the same stone counter and score updates as the first chain.
				case 22:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 25;
					this.stoneCounter--;
					this.updateStoneTxt();
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 23:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("TrippleStoneBlock");
					Block._BlockType = 26;
					this.stoneCounter--;
					this.updateStoneTxt();
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 24:
				{
					if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
					{
						Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
					}
					else
					{
						Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
					}
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 27;
					this.stoneCounter--;
					this.updateStoneTxt();
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				}
				case 25:
				{
					if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
					{
						Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
					}
					else
					{
						Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
					}
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 28;
					this.stoneCounter--;
					this.updateStoneTxt();
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				}
				case 26:
				{
					if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
					{
						Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
					}
					else
					{
						Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");
					}
					Block._BlockType = 29;
					this.stoneCounter--;
					this.updateStoneTxt();
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				}
				case 27:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 30;
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, false, false, false));
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 28:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 31;
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, false, false, false));
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				// When 29 becomes 32 and the cell belongs to a list in princessBlocksList, the
				// glass drops to half alpha and 750 is scored. That path lowers neither
				// stoneCounter nor starts the wall-nut call. The loop stops at the first matching
				// list.
				case 29:
				{
					Block._BlockType = 32;
					bool flag79 = false;
					foreach (List<BlockManager> list5 in this.princessBlocksList)
					{
						if (list5.Contains(Block))
						{
							this.AddScore(750, Block._Block.position, "-1", 0);
							Transform transform14 = Block._Block.transform.Find("princess");
							transform14.Find("glass").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
							Transform transform15 = ParticleSpawner.ParticlePool.Spawn("glass break");
							transform15.position = new Vector3(transform14.position.x, transform14.position.y, -5.25f);
							flag79 = true;
							break;
						}
					}
					if (!flag79)
					{
						this.stoneCounter--;
						this.updateStoneTxt();
						Transform transform16 = Block._Block.transform.Find("megaBlastObject");
						if (transform16 != null)
						{
							base.StartCoroutine(this.WallNutDestroyCall(Block, false, false, true));
						}
						else
						{
							base.StartCoroutine(this.WallNutDestroyCall(Block, false, false, false));
						}
					}
					break;
				}
				case 30:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 42;
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, true, false, false));
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 31:
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 43;
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, true, false, false));
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				// A type-32 cell that belongs to any cone or ring list is left at 32 and nothing
				// else happens. Otherwise its type is settled the same way as type 14. A princess
				// cell then loses its glass and leaves its princess list, scoring 750. Only a
				// non-princess cell lowers stoneCounter.
				case 32:
				{
					bool flag83 = false;
					foreach (List<BlockManager> list6 in this.coneBlocksList)
					{
						if (list6.Contains(Block))
						{
							flag83 = true;
						}
					}
					foreach (List<BlockManager> list7 in this.ringggBlocksList)
					{
						if (list7.Contains(Block))
						{
							flag83 = true;
						}
					}
					if (!flag83)
					{
						Transform transform17 = Block._Block.transform.Find("megaBlastObject");
						if (transform17 != null)
						{
							base.StartCoroutine(this.WallNutDestroyCall(Block, true, false, true));
							Block._BlockType = int.Parse(transform17.tag);
							UnityEngine.Object.Destroy(transform17.gameObject);
						}
						else
						{
							base.StartCoroutine(this.WallNutDestroyCall(Block, true, false, false));
							this.SetBlockType(Block);
							Block._BlockInnerSprite.gameObject.SetActive(false);
						}
						foreach (List<BlockManager> list8 in this.princessBlocksList)
						{
							if (list8.Contains(Block))
							{
								list8.Remove(Block);
								this.AddScore(750, Block._Block.position, "-1", 0);
								Transform transform18 = Block._Block.transform.Find("princess");
								transform18.Find("glass").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
								UnityEngine.Object.Destroy(transform18.Find("glass").Find("glassObject").gameObject);
								Transform transform19 = ParticleSpawner.ParticlePool.Spawn("glass break");
								transform19.position = new Vector3(transform18.position.x, transform18.position.y, -5.25f);
								flag83 = true;
								break;
							}
						}
						if (!flag83)
						{
							this.stoneCounter--;
							this.updateStoneTxt();
						}
					}
					break;
				}
				case 33:
					layerHits = int.Parse(Block._BlockOuterSprite.tag);
					layerHits++;
					this.sixLayerHitAnim(Block, layerHits);
					Block._BlockType = 17;
					Block._BlockOuterSprite.tag = layerHits.ToString();
					break;
				case 34:
					layerHits = int.Parse(Block._BlockOuterSprite.tag);
					layerHits++;
					this.sixLayerHitAnim(Block, layerHits);
					Block._BlockType = 33;
					Block._BlockOuterSprite.tag = layerHits.ToString();
					break;
				// A princess cell at type 35 breaks fully in one hit, with its glass, layers and
				// type settled by SetBlockType. Any other type-35 cell takes a normal six-layer
				// step to 34.
				case 35:
				{
					bool flag90 = false;
					foreach (List<BlockManager> list9 in this.princessBlocksList)
					{
						if (list9.Contains(Block))
						{
							list9.Remove(Block);
							this.AddScore(750, Block._Block.position, "-1", 0);
							Transform transform20 = Block._Block.transform.Find("princess");
							transform20.Find("glass").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
							UnityEngine.Object.Destroy(transform20.Find("glass").Find("glassObject").gameObject);
							Transform transform21 = ParticleSpawner.ParticlePool.Spawn("glass break");
							transform21.position = new Vector3(transform20.position.x, transform20.position.y, -5.25f);
							Block._BlockOuterSprite.gameObject.SetActive(false);
							Block._BlockInnerSprite.gameObject.SetActive(false);
							this.SetBlockType(Block);
							flag90 = true;
							break;
						}
					}
					if (!flag90)
					{
						layerHits = int.Parse(Block._BlockOuterSprite.tag);
						layerHits++;
						this.sixLayerHitAnim(Block, layerHits);
						Block._BlockType = 34;
						Block._BlockOuterSprite.tag = layerHits.ToString();
					}
					break;
				}
				case 36:
				{
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.GetComponent<MeshRenderer>().enabled = true;
					UnityEngine.Object.Destroy(Block._BlockOuterSprite.transform.Find("spreadJam").gameObject);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 42;
					this.InfectedBlocks.Remove(Block);
					this.spreadJamCounter++;
					Transform cloudSpread = ParticleSpawner.ParticlePool.Spawn("cloud_spread");
					cloudSpread.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, -5f);
					if (!this.spreadjamDestroyCalled)
					{
						this.spreadjamDestroyCalled = true;
						base.StartCoroutine(this.PlayClip(GamePlaySounds.instance.spreadJamDestroy, 0f));
					}
					this.AddScore(150, default(Vector3), "-1", 0);
					this.infect = false;
					break;
				}
				case 37:
				{
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.GetComponent<MeshRenderer>().enabled = true;
					UnityEngine.Object.Destroy(Block._BlockOuterSprite.transform.Find("spreadJam").gameObject);
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 43;
					this.InfectedBlocks.Remove(Block);
					this.spreadJamCounter++;
					Transform cloudSpread = ParticleSpawner.ParticlePool.Spawn("cloud_spread");
					cloudSpread.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, -5f);
					if (!this.spreadjamDestroyCalled)
					{
						this.spreadjamDestroyCalled = true;
						base.StartCoroutine(this.PlayClip(GamePlaySounds.instance.spreadJamDestroy, 0f));
					}
					this.AddScore(150, default(Vector3), "-1", 0);
					this.infect = false;
					break;
				}
				case 38:
				{
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.GetComponent<MeshRenderer>().enabled = true;
					UnityEngine.Object.Destroy(Block._BlockOuterSprite.transform.Find("spreadJam").gameObject);
					Block._BlockInnerSprite.gameObject.SetActive(false);
					this.SetBlockType(Block);
					this.InfectedBlocks.Remove(Block);
					this.spreadJamCounter++;
					Transform cloudSpread = ParticleSpawner.ParticlePool.Spawn("cloud_spread");
					cloudSpread.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, -5f);
					if (!this.spreadjamDestroyCalled)
					{
						this.spreadjamDestroyCalled = true;
						base.StartCoroutine(this.PlayClip(GamePlaySounds.instance.spreadJamDestroy, 0f));
					}
					this.AddScore(150, default(Vector3), "-1", 0);
					this.infect = false;
					break;
				}
				// Wire cases 39, 40 and 41 read Block._Candy.tag before any null check, so they
				// expect the cell to hold a candy. The candy is made visible if its tag is "0" and
				// reset to local z 0, unit scale and opaque white. The cell scores 1500. 39 goes
				// to 42, 40 to 43, and 41 lets SetBlockType decide.
				case 39:
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 42;
					this.AddScore(1500, Block._Block.position, "-1", 0);
					if (Block._Candy.tag == "0")
					{
						Block._Candy.GetComponent<Renderer>().enabled = true;
					}
					GameObject candy = Block._Candy;
					if (candy.tag == "0")
					{
						candy.GetComponent<Renderer>().enabled = true;
					}
					Vector3 localPosition = candy.transform.localPosition;
					candy.transform.localPosition = new Vector3(localPosition.x, localPosition.y, 0f);
					candy.transform.localScale = new Vector3(1f, 1f, 1f);
					candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
					if (Block._Candy != null)
					{
						base.StartCoroutine(this.PlayClip(GamePlaySounds.instance.wireCandyBreak, 0f));
						Block._Block.Find("WireCandyParticle").gameObject.SetActive(true);
					}
					break;
				case 40:
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 43;
					this.AddScore(1500, Block._Block.position, "-1", 0);
					if (Block._Candy.tag == "0")
					{
						Block._Candy.GetComponent<Renderer>().enabled = true;
					}
					GameObject candy2 = Block._Candy;
					if (candy2.tag == "0")
					{
						candy2.GetComponent<Renderer>().enabled = true;
					}
					Vector3 localPosition2 = candy2.transform.localPosition;
					candy2.transform.localPosition = new Vector3(localPosition2.x, localPosition2.y, 0f);
					candy2.transform.localScale = new Vector3(1f, 1f, 1f);
					candy2.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
					if (Block._Candy != null)
					{
						base.StartCoroutine(this.PlayClip(GamePlaySounds.instance.wireCandyBreak, 0f));
						Block._Block.Find("WireCandyParticle").gameObject.SetActive(true);
					}
					break;
				case 41:
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Block._BlockOuterSprite.transform.localEulerAngles = Vector3.zero;
					this.SetBlockType(Block);
					this.AddScore(1500, Block._Block.position, "-1", 0);
					if (Block._Candy.tag == "0")
					{
						Block._Candy.GetComponent<Renderer>().enabled = true;
					}
					GameObject candy3 = Block._Candy;
					if (candy3.tag == "0")
					{
						candy3.GetComponent<Renderer>().enabled = true;
					}
					Vector3 localPosition3 = candy3.transform.localPosition;
					candy3.transform.localPosition = new Vector3(localPosition3.x, localPosition3.y, 0f);
					candy3.transform.localScale = new Vector3(1f, 1f, 1f);
					candy3.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
					if (Block._Candy != null)
					{
						base.StartCoroutine(this.PlayClip(GamePlaySounds.instance.wireCandyBreak, 0f));
						Block._Block.Find("WireCandyParticle").gameObject.SetActive(true);
					}
					break;
				// Type 42 becomes 43 and spider webs are cleared with argument 2. A bear cell
				// scores 500 and moves its "bears" child forward, but it does not lower
				// jellyCounter. A worm cell still lowers jellyCounter.
				case 42:
				{
					Block._BlockType = 43;
					this.SpiderWebDestroy(Block, 2);
					bool flag102 = false;
					bool flag103 = false;
					foreach (List<BlockManager> list10 in this.bearBlocksList)
					{
						if (list10.Contains(Block))
						{
							this.AddScore(500, Block._Block.position, "-1", 0);
							Transform transform22 = Block._Block.transform.Find("bears");
							transform22.localPosition = new Vector3(0f, 0f, -0.001f);
							flag102 = true;
							break;
						}
					}
					foreach (List<BlockManager> list11 in this.wormsBlocksList)
					{
						if (list11.Contains(Block))
						{
							Transform transform23 = Block._Block.transform.Find("worms");
							transform23.localPosition = new Vector3(0f, 0f, -0.001f);
							flag103 = true;
							break;
						}
					}
					if (flag103)
					{
						Transform transform24 = ParticleSpawner.ParticlePool.Spawn("big_worm_glass_break");
						transform24.position = Block._Block.position;
						MoleAudio.instance.playAudioOneShot(MoleAudio.instance._mole_WormGlassBreak);
						Transform transform25 = Block._Block.transform.Find("worms");
						// The wrapper sprite keeps the last character of the current inner
						// sprite's name. For a name ending in "2", the new sprite is
						// "big_worm_wraper_2". An empty name would make Substring throw.
						string text = Block._BlockInnerSprite.GetComponent<tk2dSprite>().CurrentSprite.name;
						text = text.Substring(text.Length - 1);
						Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("big_worm_wraper_" + text);
						if (Block._BlockInnerSprite.transform.Find("glassObject") != null)
						{
							UnityEngine.Object.Destroy(Block._BlockInnerSprite.transform.Find("glassObject").gameObject);
						}
					}
					else
					{
						Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					}
					if (!flag102)
					{
						this.jellyCounter--;
						this.updateJellyTxt();
						this.AddScore(500, Block._Block.position, "-1", 0);
					}
					break;
				}
				// Type 43 becomes 46 and its inner sprite is hidden. A bear cell leaves its bear
				// list and scores 500. A worm cell only plays the wrapper break and stays in its
				// worm list. Spider webs and jellyCounter change only when the cell is neither.
				// Every path starts checkForBossObjectiveCompletion.
				case 43:
				{
					Block._BlockInnerSprite.gameObject.SetActive(false);
					Block._BlockType = 46;
					bool flag120 = false;
					foreach (List<BlockManager> list13 in this.bearBlocksList)
					{
						if (list13.Contains(Block))
						{
							list13.Remove(Block);
							this.AddScore(500, Block._Block.position, "-1", 0);
							flag120 = true;
							break;
						}
					}
					foreach (List<BlockManager> list14 in this.wormsBlocksList)
					{
						if (list14.Contains(Block))
						{
							Transform transform32 = ParticleSpawner.ParticlePool.Spawn("big_worm_wrapper_break");
							transform32.position = Block._Block.position;
							MoleAudio.instance.playAudioOneShot(MoleAudio.instance._mole_WormWrapperBreak);
							flag120 = true;
							break;
						}
					}
					if (!flag120)
					{
						this.SpiderWebDestroy(Block, 1);
						this.jellyCounter--;
						this.updateJellyTxt();
						this.AddScore(500, Block._Block.position, "-1", 0);
					}
					base.StartCoroutine(this.checkForBossObjectiveCompletion());
					break;
				}
				// Type 44 becomes 43 with no bear check. A worm cell gets the same
				// glass-to-wrapper change as type 42. Any other cell shows jelly, lowers
				// jellyCounter, clears webs with argument 2 and scores 500.
				case 44:
				{
					Block._BlockType = 43;
					bool flag102 = false;
					foreach (List<BlockManager> list12 in this.wormsBlocksList)
					{
						if (list12.Contains(Block))
						{
							Transform transform26 = Block._Block.transform.Find("worms");
							transform26.localPosition = new Vector3(0f, 0f, -0.001f);
							flag102 = true;
							break;
						}
					}
					if (flag102)
					{
						Transform transform27 = ParticleSpawner.ParticlePool.Spawn("big_worm_glass_break");
						transform27.position = Block._Block.position;
						MoleAudio.instance.playAudioOneShot(MoleAudio.instance._mole_WormGlassBreak);
						Transform transform28 = Block._Block.transform.Find("worms");
						string text2 = Block._BlockInnerSprite.GetComponent<tk2dSprite>().CurrentSprite.name;
						text2 = text2.Substring(text2.Length - 1);
						Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("big_worm_wraper_" + text2);
						if (Block._BlockInnerSprite.transform.Find("glassObject") != null)
						{
							UnityEngine.Object.Destroy(Block._BlockInnerSprite.transform.Find("glassObject").gameObject);
						}
					}
					else
					{
						Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
						this.jellyCounter--;
						this.updateJellyTxt();
						this.SpiderWebDestroy(Block, 2);
						this.AddScore(500, Block._Block.position, "-1", 0);
					}
					break;
				}
				// Type 45 becomes 46 like type 43, except that a worm cell is also removed from
				// its worm list. Bear and worm children are moved forward.
				case 45:
				{
					Block._BlockInnerSprite.gameObject.SetActive(false);
					Block._BlockType = 46;
					bool flag121 = false;
					foreach (List<BlockManager> list15 in this.bearBlocksList)
					{
						if (list15.Contains(Block))
						{
							list15.Remove(Block);
							this.AddScore(500, Block._Block.position, "-1", 0);
							Transform transform33 = Block._Block.transform.Find("bears");
							transform33.localPosition = new Vector3(0f, 0f, -0.001f);
							flag121 = true;
							break;
						}
					}
					foreach (List<BlockManager> list16 in this.wormsBlocksList)
					{
						if (list16.Contains(Block))
						{
							list16.Remove(Block);
							Transform transform34 = ParticleSpawner.ParticlePool.Spawn("big_worm_wrapper_break");
							transform34.position = Block._Block.position;
							MoleAudio.instance.playAudioOneShot(MoleAudio.instance._mole_WormWrapperBreak);
							Transform transform35 = Block._Block.transform.Find("worms");
							transform35.localPosition = new Vector3(0f, 0f, -0.001f);
							flag121 = true;
							break;
						}
					}
					if (!flag121)
					{
						this.SpiderWebDestroy(Block, 1);
						this.jellyCounter--;
						this.updateJellyTxt();
						this.AddScore(500, Block._Block.position, "-1", 0);
					}
					base.StartCoroutine(this.checkForBossObjectiveCompletion());
					break;
				}
				// Type 46 takes no further change, and type 47 drops to 46 without any score or
				// effect.
				case 46:
					break;
				case 47:
					Block._BlockType = 46;
					break;
				// Cloud chain 52→51→50→SetBlockType. The last layer destroys the "cloudLayer"
				// child, raises parachuteCounter and calls CollectParachute before SetBlockType.
				case 50:
				{
					this.parachuteCounter++;
					UnityEngine.Object.Destroy(Block._BlockOuterSprite.transform.Find("cloudLayer").gameObject);
					Block._BlockOuterSprite.gameObject.SetActive(false);
					Transform transform29 = ParticleSpawner.ParticlePool.Spawn("ice_blast_3_layer");
					transform29.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 1.1f);
					this.CollectParachute(Block);
					this.SetBlockType(Block);
					break;
				}
				case 51:
				{
					tk2dSprite component6 = Block._BlockOuterSprite.transform.Find("cloudLayer").GetComponent<tk2dSprite>();
					component6.SetSprite("cloud1");
					Transform transform30 = ParticleSpawner.ParticlePool.Spawn("ice_blast_2_layer");
					transform30.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 1.1f);
					Block._BlockType = 50;
					// The score grows with popsicleLayersBroken, which is shared across all cells
					// and not reset here. The first layer broken scores 750 × 0 = 0, the next 750,
					// then 1500.
					int layerScore = 750 * this.popsicleLayersBroken;
					Vector3 zero3 = default(Vector3);
					this.AddScore(layerScore, zero3, "-1", 0);
					this.popsicleLayersBroken++;
					break;
				}
				case 52:
				{
					tk2dSprite component7 = Block._BlockOuterSprite.transform.Find("cloudLayer").GetComponent<tk2dSprite>();
					component7.SetSprite("cloud2");
					Transform transform31 = ParticleSpawner.ParticlePool.Spawn("ice_blast_1_layer");
					transform31.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 1.1f);
					Block._BlockType = 51;
					Vector3 zero4 = default(Vector3);
					this.AddScore(750 * this.popsicleLayersBroken, zero4, "-1", 0);
					this.popsicleLayersBroken++;
					break;
				}
				// Types 53–58 enter the stone chains at 9, 10, 11, 27, 28 and 29. Each lowers
				// stoneCounter, scores 1000 and starts WallNutDestroyCall with its third argument
				// true.
				case 53:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 9;
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, false, true, false));
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 54:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 10;
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, false, true, false));
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 55:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
					Block._BlockType = 11;
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, false, true, false));
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 56:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
					Block._BlockType = 27;
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, false, true, false));
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 57:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
					Block._BlockInnerSprite.spriteId = Block._BlockInnerSprite.GetSpriteIdByName("Jelly");
					Block._BlockType = 28;
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, false, true, false));
					this.AddScore(1000, Block._Block.position, "-1", 0);
					break;
				case 58:
					Block._BlockOuterSprite.spriteId = Block._BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
					Block._BlockType = 29;
					this.AddScore(1000, Block._Block.position, "-1", 0);
					this.stoneCounter--;
					this.updateStoneTxt();
					base.StartCoroutine(this.WallNutDestroyCall(Block, false, true, false));
					break;
				}
				// This check uses the type set by the switch. A tag "13" candy on a cell now typed
				// 39–47 is registered once. It goes into jarContainer when it has a "pretzelJar"
				// child, and into colorBlastContainer otherwise.
				if (Block._BlockType > 38 && Block._BlockType < 48 && Block._Candy != null && Block._Candy.tag == "13")
				{
					if (Block._Candy.transform.Find("pretzelJar") != null)
					{
						if (!this.jarContainer.Contains(Block._Candy))
						{
							this.jarContainer.Add(Block._Candy);
						}
					}
					else
					{
						if (!this.colorBlastContainer.Contains(Block._Candy))
						{
							this.colorBlastContainer.Add(Block._Candy);
						}
					}
				}
				// Also checked against the new type: a type-12 cell hit into 42 is recorded, while
				// a type-9 cell hit into 12 is not. Contains keeps each cell and each column ID
				// from being added twice.
				if (Block._BlockType > 41 && Block._BlockType < 48)
				{
					if (!this.affectedBlockTemp.Contains(Block))
					{
						this.affectedBlockTemp.Add(Block);
					}
					if (!this.affectedColumns.Contains(Block._ColumnID))
					{
						this.affectedColumns.Add(Block._ColumnID);
					}
				}
			}
		}
	}
}
