/*
 * Rebuilds one board cell from a numeric case code, as part of the GamePlay partial class. The
 * code is looked up through the block manager passed in. A mode-dependent remap runs first. Next
 * the cell's candy is either placed or recycled, and any jelly the old block carried is taken
 * back. A large switch then sets the cell's sprites, its new _BlockType and the shared level
 * counters (jelly, stone, six-layer, flower, order counts), and refreshes their on-screen text.
 * Several branches also add prefab children or register the cell with the rocket list. The shared
 * counters are changed directly, so the order of steps decides the net totals.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// Applies case code caseId to cell b. Codes with no switch branch, such as 29 and above or
	/// negatives, still get the candy handling. Codes below 20 also get the jelly take-back step.
	/// mode defaults to 0 and only affects the remap and the downgrade step.
	/// </summary>
	private void nagativeGenerations(BlockManager b, int caseId, int mode = 0)
	{
		// Modes 0 and 3 remap 30 to 44, and mode 1 remaps 36 to 44. None of 30, 36 or 44 has a
		// switch case, and 44 is outside the removal list and not below 20. So a remapped code
		// only makes sure a candy sits at the block's position.
		if (mode == 0 || mode == 3)
		{
			if (caseId == 30)
			{
				caseId = 44;
			}
		}
		else if (mode == 1 && caseId == 36)
		{
			caseId = 44;
		}
		// Codes in this list leave the cell without a candy. All other codes keep or create one
		// before the switch runs.
		List<int> candyRemovingCodes = new List<int>
		{
			0,
			7,
			8,
			9,
			10,
			11,
			12,
			18,
			19
		};
		// When a code is not in the list, the cell is guaranteed a candy object before the switch
		// reads b._Candy. The wired cases 13–15 dereference the candy without checking it first.
		if (!candyRemovingCodes.Contains(caseId))
		{
			if (b._Candy == null)
			{
				// Only a missing candy is replaced. An existing candy is reused and just moved,
				// keeping its current sprite and state.
				b._Candy = GetNewCandy(b._Candy);
			}
			// Aligns the candy with the block's x and y and resets its z to 0. The wired cases
			// later push z to -1.
			b._Candy.transform.localPosition = new Vector3(b._Block.localPosition.x, b._Block.localPosition.y, 0f);
		}
		else if (b._Candy != null)
		{
			// The reference is cleared on the cell before recycling starts. Any later read of
			// b._Candy in this call therefore sees null rather than the object being recycled.
			GameObject gameObject = b._Candy;
			b._Candy = null;
			if (gameObject != null)
			{
				// RecycleThisCandy runs as a coroutine, so the candy may still exist for a few
				// frames after this method returns.
				StartCoroutine(RecycleThisCandy(gameObject, false));
			}
            // Each column is recorded once however many of its cells lose a candy. affectedColumns
            // behaves as a set of column IDs.
            if (!affectedColumns.Contains(b._ColumnID))
            {
                affectedColumns.Add(b._ColumnID);
            }
        }
		// Both sprite references are taken once and used by every branch below.
		tk2dSprite innerSprite = b._BlockInnerSprite;
		tk2dSprite outerSprite = b._BlockOuterSprite;
		// This local is assigned only by the layer cases 21–26. It exists only for the duration of
		// this call.
		GameObject sixLayerObj = null;
		// Codes below 20 replace the cell's jelly layer. The inner sprite is hidden first, and
		// each jelly case re-enables it after setting its new sprite.
		if (caseId < 20)
		{
			innerSprite.gameObject.SetActive(false);
			// Old types 42/44 are taken back as two jelly, matching the +2 that cases 16 and 18
			// give. Example: a type 42 cell receiving code 17 goes jellyCounter −2 then +1, a net
			// change of −1.
			if (b._BlockType == 42 || b._BlockType == 44)
			{
				jellyCounter -= 2;
				updateJellyTxt();
				// The cell is removed from every bear group that lists it, not just the first, so
				// no group keeps a stale reference.
				foreach (List<BlockManager> bearBlocks in bearBlocksList)
				{
					if (bearBlocks.Contains(b))
					{
						bearBlocks.Remove(b);
					}
				}
			}
			else if (b._BlockType == 43 || b._BlockType == 45)
			{
				// Old types 43/45 are taken back as one jelly, matching cases 17 and 19.
				jellyCounter--;
				updateJellyTxt();
				foreach (List<BlockManager> bearBlocks2 in bearBlocksList)
				{
					if (bearBlocks2.Contains(b))
					{
						bearBlocks2.Remove(b);
					}
				}
			}
		}
		// In mode 2 only, types 39–41 and 15/16 are downgraded before the switch overwrites
		// _BlockType. The check reads the cell's type as it was on entry. The switch gives these
		// same types through cases 13–15 and 25–26.
		if (mode == 2 && ((b._BlockType > 38 && b._BlockType < 42) || b._BlockType == 15 || b._BlockType == 16))
		{
			DowngradeBlockEnergy(b, false, false, false);
		}
		// Each branch sets _BlockType itself. Branches that add jelly or stone call
		// AddBlockToRocketList, and branches that add no jelly call disableBadge. Codes 1–12 pair
		// a double or single stone outer sprite with the stone counter at +2 or +1.
		switch (caseId)
		{
		// Code 0 changes only the type. Its candy was already recycled by the removal list and its
		// inner sprite was hidden.
		case 0:
			b._BlockType = 47;
			break;
		case 1:
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			// Precedence is (manager present && special episode) || _SpecialModeTesting. The
			// testing flag picks the "_T" sprite even when no EpisodeScreenManager exists.
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("DoubleStoneBlock_T");
			}
			else
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("DoubleStoneBlock");
			}
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("DoubleJelly");
			// Double jelly with a double stone adds two to each counter. For example, jelly 5 and
			// stone 3 become 7 and 5 before both texts refresh.
			jellyCounter += 2;
			stoneCounter += 2;
			updateJellyTxt();
			updateStoneTxt();
			// Codes 1–6 keep the candy and produce types 9–14. Codes 7–12 repeat the same six
			// layouts with the candy removed and produce types 27–32.
			b._BlockType = 9;
			AddBlockToRocketList(b);
			break;
		case 2:
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			innerSprite.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("DoubleStoneBlock_T");
			}
			else
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("DoubleStoneBlock");
			}
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("Jelly");
			jellyCounter++;
			stoneCounter += 2;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 10;
			AddBlockToRocketList(b);
			break;
		// Stone with no jelly leaves the inner sprite hidden from the step above. It also skips
		// the rocket list and calls disableBadge instead.
		case 3:
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("DoubleStoneBlock_T");
			}
			else
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("DoubleStoneBlock");
			}
			stoneCounter += 2;
			updateStoneTxt();
			b._BlockType = 11;
			disableBadge(b._Candy);
			break;
		// Codes 4–6 match codes 1–3 except that the stone is single and adds only one to
		// stoneCounter.
		case 4:
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("SingleStoneBlock_T");
			}
			else
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("SingleStoneBlock");
			}
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("DoubleJelly");
			jellyCounter += 2;
			stoneCounter++;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 12;
			AddBlockToRocketList(b);
			break;
		case 5:
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("SingleStoneBlock_T");
			}
			else
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("SingleStoneBlock");
			}
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("Jelly");
			jellyCounter++;
			stoneCounter++;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 13;
			AddBlockToRocketList(b);
			break;
		case 6:
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("SingleStoneBlock_T");
			}
			else
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("SingleStoneBlock");
			}
			stoneCounter++;
			updateStoneTxt();
			b._BlockType = 14;
			disableBadge(b._Candy);
			break;
		// Code 7 gives the same visuals and counter changes as code 1. It differs only in having
		// no candy and ending with type 27 instead of 9.
		case 7:
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("DoubleStoneBlock_T");
			}
			else
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("DoubleStoneBlock");
			}
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("DoubleJelly");
			jellyCounter += 2;
			stoneCounter += 2;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 27;
			AddBlockToRocketList(b);
			break;
		case 8:
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("DoubleStoneBlock_T");
			}
			else
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("DoubleStoneBlock");
			}
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("Jelly");
			jellyCounter++;
			stoneCounter += 2;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 28;
			AddBlockToRocketList(b);
			break;
		// Code 9 is in the removal list, so b._Candy is already null when disableBadge receives it
		// below.
		case 9:
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("DoubleStoneBlock_T");
			}
			else
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("DoubleStoneBlock");
			}
			stoneCounter += 2;
			updateStoneTxt();
			b._BlockType = 29;
			disableBadge(b._Candy);
			break;
		case 10:
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("SingleStoneBlock_T");
			}
			else
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("SingleStoneBlock");
			}
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("DoubleJelly");
			jellyCounter += 2;
			stoneCounter++;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 30;
			AddBlockToRocketList(b);
			break;
		case 11:
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("SingleStoneBlock_T");
			}
			else
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("SingleStoneBlock");
			}
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("Jelly");
			jellyCounter++;
			stoneCounter++;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 31;
			AddBlockToRocketList(b);
			break;
		case 12:
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("SingleStoneBlock_T");
			}
			else
			{
				outerSprite.spriteId = outerSprite.GetSpriteIdByName("SingleStoneBlock");
			}
			stoneCounter++;
			updateStoneTxt();
			b._BlockType = 32;
			disableBadge(b._Candy);
			break;
		// Codes 13–15 wrap the existing candy in a wired block and set types 39, 40 and 41. Code
		// 13 adds two jelly, 14 adds one, and 15 adds none and skips the rocket list.
		case 13:
		{
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.spriteId = outerSprite.GetSpriteIdByName("WiredBlock");
			outerSprite.gameObject.SetActive(true);
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("DoubleJelly");
			jellyCounter += 2;
			updateJellyTxt();
			b._BlockType = 39;
			AddBlockToRocketList(b);
			// The candy's z is set to -1 and it is shrunk to 0.85 at half alpha. That draws it in
			// front of the cell but faded, inside the wire.
			Vector3 localPosition3 = b._Candy.transform.localPosition;
			b._Candy.transform.localPosition = new Vector3(localPosition3.x, localPosition3.y, -1f);
			b._Candy.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
			b._Candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
			// The first wire on a block adds an Animation component that does not play on its own.
			// A block that already has one only has its clip replaced. Either way the clip is
			// copied from the candy's "CandyHightLight" clip.
			if (outerSprite.gameObject.GetComponent<Animation>() == null)
			{
				if (b._Candy != null && b._Candy.GetComponent<Animation>() != null)
				{
					Animation animation = outerSprite.gameObject.AddComponent<Animation>();
					animation.playAutomatically = false;
					animation.clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
					disableBadge(b._Candy);
				}
			}
			else if (b._Candy != null && b._Candy.GetComponent<Animation>() != null)
			{
				outerSprite.gameObject.GetComponent<Animation>().clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
				disableBadge(b._Candy);
			}
			// Every wired case creates a new particle child, left inactive and named
			// "WireCandyParticle", one for each time a wired code is applied.
			GameObject wireCandyParticle = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/wire_candy_white_new"));
			wireCandyParticle.transform.SetParent(b._Block);
			wireCandyParticle.transform.localPosition = new Vector3(0f, 0f, -1f);
			wireCandyParticle.transform.localScale = Vector3.one;
			wireCandyParticle.SetActive(false);
			wireCandyParticle.transform.name = "WireCandyParticle";
			break;
		}
		// Code 14 matches code 13 except that it uses the single "Jelly" sprite, adds one jelly
		// and ends as type 40.
		case 14:
		{
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.spriteId = outerSprite.GetSpriteIdByName("WiredBlock");
			outerSprite.gameObject.SetActive(true);
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("Jelly");
			jellyCounter++;
			updateJellyTxt();
			b._BlockType = 40;
			AddBlockToRocketList(b);
			Vector3 localPosition2 = b._Candy.transform.localPosition;
			b._Candy.transform.localPosition = new Vector3(localPosition2.x, localPosition2.y, -1f);
			b._Candy.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
			b._Candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
			if (outerSprite.gameObject.GetComponent<Animation>() == null)
			{
				if (b._Candy != null && b._Candy.GetComponent<Animation>() != null)
				{
					Animation animation2 = outerSprite.gameObject.AddComponent<Animation>();
					animation2.playAutomatically = false;
					animation2.clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
					disableBadge(b._Candy);
				}
			}
			else if (b._Candy != null && b._Candy.GetComponent<Animation>() != null)
			{
				outerSprite.gameObject.GetComponent<Animation>().clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
				disableBadge(b._Candy);
			}
			GameObject wireCandyParticle = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/wire_candy_white_new"));
			wireCandyParticle.transform.SetParent(b._Block);
			wireCandyParticle.transform.localPosition = new Vector3(0f, 0f, -1f);
			wireCandyParticle.transform.localScale = Vector3.one;
			wireCandyParticle.SetActive(false);
			wireCandyParticle.transform.name = "WireCandyParticle";
			break;
		}
		// Code 15 has no jelly, so the inner sprite stays hidden from the earlier step.
		case 15:
		{
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.spriteId = outerSprite.GetSpriteIdByName("WiredBlock");
			outerSprite.gameObject.SetActive(true);
			b._BlockType = 41;
			Vector3 localPosition = b._Candy.transform.localPosition;
			b._Candy.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -1f);
			b._Candy.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
			b._Candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
			if (outerSprite.gameObject.GetComponent<Animation>() == null)
			{
				if (b._Candy != null && b._Candy.GetComponent<Animation>() != null)
				{
					Animation animation3 = outerSprite.gameObject.AddComponent<Animation>();
					animation3.playAutomatically = false;
					animation3.clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
					disableBadge(b._Candy);
				}
			}
			else if (b._Candy != null && b._Candy.GetComponent<Animation>() != null)
			{
				outerSprite.gameObject.GetComponent<Animation>().clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
				disableBadge(b._Candy);
			}
			GameObject wireCandyParticle = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/wire_candy_white_new"));
			wireCandyParticle.transform.SetParent(b._Block);
			wireCandyParticle.transform.localPosition = new Vector3(0f, 0f, -1f);
			wireCandyParticle.transform.localScale = Vector3.one;
			wireCandyParticle.SetActive(false);
			wireCandyParticle.transform.name = "WireCandyParticle";
			break;
		}
		// Codes 16–19 set only the jelly layer and leave the outer sprite as it was. 16 and 18 add
		// two jelly with types 42 and 44. 17 and 19 add one jelly with types 43 and 45. 18 and 19
		// differ from 16 and 17 only by removing the candy.
		case 16:
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("DoubleJelly");
			jellyCounter += 2;
			updateJellyTxt();
			b._BlockType = 42;
			AddBlockToRocketList(b);
			break;
		case 17:
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("Jelly");
			jellyCounter++;
			updateJellyTxt();
			b._BlockType = 43;
			AddBlockToRocketList(b);
			break;
		case 18:
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("DoubleJelly");
			jellyCounter += 2;
			updateJellyTxt();
			b._BlockType = 44;
			AddBlockToRocketList(b);
			break;
		case 19:
			innerSprite.color = new Color(1f, 1f, 1f, 1f);
			innerSprite.gameObject.SetActive(true);
			innerSprite.spriteId = innerSprite.GetSpriteIdByName("Jelly");
			jellyCounter++;
			updateJellyTxt();
			b._BlockType = 45;
			AddBlockToRocketList(b);
			break;
		// Code 20 hands the candy to GenerateObjectBreak without the removal list taking it away.
		// Its result is then reflected in the order display.
		case 20:
			GenerateObjectBreak(b._Candy, false);
			// When order 21 exists, its target grows by one and the label shows target minus
			// breaks so far. Example: orderCounts 3 becomes 4, and with ObjectBreakCounter at 1
			// the text reads "3".
			if (orderNo.Contains(21))
			{
				int index = orderNo.IndexOf(21);
				orderCounts[index]++;
				int orderCount = orderCounts[index];
				objBreakTxt.text = (orderCount - ObjectBreakCounter).ToString();
			}
			disableBadge(b._Candy);
			break;
		// Codes 21–26 build a layered block. The tags run "0" to "5" and the prefabs run sixLayer
		// down to oneLayer. The types are 35, 34, 33, 17, 16 and 15.
		case 21:
			outerSprite.tag = "0";
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			outerSprite.spriteId = outerSprite.GetSpriteIdByName("case1");
			// The outer sprite's renderer is turned off so that only the layer prefab child is
			// drawn. The sprite object stays active, and it holds the tag and the parent
			// transform.
			outerSprite.GetComponent<Renderer>().enabled = false;
			sixLayerObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/sixLayer"));
			sixLayerObj.name = "sixLayerObj";
			sixLayerObj.transform.SetParent(outerSprite.transform);
			// A z of -0.01 puts the layer prefab just in front of its parent sprite.
			sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			sixLayerObj.transform.localScale = Vector3.one;
			b._BlockType = 35;
			// Each layered code lowers sixLayerCounter by one whatever the layer count. Two
			// layered codes therefore lower it by two.
			sixLayerCounter--;
			disableBadge(b._Candy);
			break;
		case 22:
			outerSprite.tag = "1";
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			outerSprite.spriteId = outerSprite.GetSpriteIdByName("case1");
			outerSprite.GetComponent<Renderer>().enabled = false;
			sixLayerObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/fiveLayer"));
			sixLayerObj.name = "sixLayerObj";
			sixLayerObj.transform.SetParent(outerSprite.transform);
			sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			sixLayerObj.transform.localScale = Vector3.one;
			b._BlockType = 34;
			sixLayerCounter--;
			disableBadge(b._Candy);
			break;
		case 23:
			outerSprite.tag = "2";
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			outerSprite.spriteId = outerSprite.GetSpriteIdByName("case1");
			outerSprite.GetComponent<Renderer>().enabled = false;
			sixLayerObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/fourLayer"));
			sixLayerObj.name = "sixLayerObj";
			sixLayerObj.transform.SetParent(outerSprite.transform);
			sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			sixLayerObj.transform.localScale = Vector3.one;
			b._BlockType = 33;
			sixLayerCounter--;
			disableBadge(b._Candy);
			break;
		case 24:
			outerSprite.tag = "3";
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			outerSprite.spriteId = outerSprite.GetSpriteIdByName("case1");
			outerSprite.GetComponent<Renderer>().enabled = false;
			sixLayerObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/threeLayer"));
			sixLayerObj.name = "sixLayerObj";
			sixLayerObj.transform.SetParent(outerSprite.transform);
			sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			sixLayerObj.transform.localScale = Vector3.one;
			b._BlockType = 17;
			sixLayerCounter--;
			disableBadge(b._Candy);
			break;
		case 25:
			outerSprite.tag = "4";
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			outerSprite.spriteId = outerSprite.GetSpriteIdByName("case1");
			outerSprite.GetComponent<Renderer>().enabled = false;
			sixLayerObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/twoLayer"));
			sixLayerObj.name = "sixLayerObj";
			sixLayerObj.transform.SetParent(outerSprite.transform);
			sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			sixLayerObj.transform.localScale = Vector3.one;
			b._BlockType = 16;
			sixLayerCounter--;
			disableBadge(b._Candy);
			break;
		// Code 26 produces type 15, and code 25 produces type 16. Those are two of the types the
		// mode 2 downgrade step acts on.
		case 26:
			outerSprite.tag = "5";
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			outerSprite.spriteId = outerSprite.GetSpriteIdByName("case1");
			outerSprite.GetComponent<Renderer>().enabled = false;
			sixLayerObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/oneLayer"));
			sixLayerObj.name = "sixLayerObj";
			sixLayerObj.transform.SetParent(outerSprite.transform);
			sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			sixLayerObj.transform.localScale = Vector3.one;
			b._BlockType = 15;
			sixLayerCounter--;
			disableBadge(b._Candy);
			break;
		// Code 27 turns the cell into a tray for flowers. It raises totalFlower and adds the block
		// to flowerContainer, so both grow by one per call.
		case 27:
			outerSprite.color = new Color(1f, 1f, 1f, 1f);
			outerSprite.gameObject.SetActive(true);
			outerSprite.spriteId = outerSprite.GetSpriteIdByName("tray");
			totalFlower++;
			flowerContainer.Add(b._Block.gameObject);
			// A text child named "hide" is attached directly under the block at its origin, with
			// its text set to "12".
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/TextContainer1"));
			gameObject.name = "hide";
			gameObject.transform.SetParent(b._Block);
			gameObject.GetComponent<TextMesh>().text = "12";
			gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			b._BlockType = 48;
			disableBadge(b._Candy);
			break;
		// Code 28 differs from code 20 in passing true to GenerateObjectBreak. It also leaves the
		// order counts and their text untouched.
		case 28:
			GenerateObjectBreak(b._Candy, true);
			disableBadge(b._Candy);
			break;
		}
	}
}
