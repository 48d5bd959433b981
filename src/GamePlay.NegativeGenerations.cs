using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public partial class GamePlay : MonoBehaviour
{
	private void nagativeGenerations(BlockManager b, int caseId, int mode = 0)
	{
		// In modes 0 and 3, code 30 is read as code 44; in mode 1, code 36 is. Neither 30, 36 nor
		// 44 matches a case below, so these cells get only the candy handling and the counter
		// adjustment above the switch.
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
		List<int> list = new List<int>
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
		// Codes outside this list keep a candy on the cell, creating one if the cell is empty, and
		// snap it to the block's x and y at z 0. Codes in the list take the candy away.
		if (!list.Contains(caseId))
		{
			if (b._Candy == null)
			{
				b._Candy = GetNewCandy(b._Candy);
			}
			// The candy is placed at z 0, and the wired cases later push it to z -1 so that it
			// draws in front of the wire sprite.
			b._Candy.transform.localPosition = new Vector3(b._Block.localPosition.x, b._Block.localPosition.y, 0f);
		}
		else if (b._Candy != null)
		{
			// The field is cleared before the recycle coroutine starts, so nothing can still reach
			// the candy through this cell while it is being recycled.
			GameObject gameObject = b._Candy;
			b._Candy = null;
			if (gameObject != null)
			{
				StartCoroutine(RecycleThisCandy(gameObject, false));
			}
            // The column is recorded once only, so later work that goes by column finds the hole
            // left by the removed candy.
            if (!affectedColumns.Contains(b._ColumnID))
            {
                affectedColumns.Add(b._ColumnID);
            }
        }
		tk2dSprite component = b._BlockInnerSprite;
		tk2dSprite component2 = b._BlockOuterSprite;
		GameObject gameObject2 = null;
		// Codes below 20 rebuild the inner sprite from scratch, so it is hidden first and any
		// jelly the cell already held is taken back out of jellyCounter. Each case that follows
		// adds its own jelly again, so the counter stays net-correct only because this subtraction
		// runs first.
		if (caseId < 20)
		{
			component.gameObject.SetActive(false);
			// Types 42 and 44 hold double jelly, so they take two off the counter; 43 and 45 hold
			// single jelly and take one. For example, a cell of type 42 reset with code 17 ends
			// with jellyCounter down 2, then up 1, for a net of minus 1.
			if (b._BlockType == 42 || b._BlockType == 44)
			{
				jellyCounter -= 2;
				updateJellyTxt();
				// The cell is dropped from every bear group that holds it, because the old jelly
				// layout no longer applies to this cell.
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
		// Mode 2 steps a wired or layered cell's energy down before the switch below overwrites
		// _BlockType; done after the switch, the check would read the new type instead.
		if (mode == 2 && ((b._BlockType > 38 && b._BlockType < 42) || b._BlockType == 15 || b._BlockType == 16))
		{
			DowngradeBlockEnergy(b, false, false, false);
		}
		switch (caseId)
		{
		case 0:
			b._BlockType = 47;
			break;
		case 1:
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			// The special episode, or the special-mode testing flag, picks the "_T" stone sprites.
			// The same check is repeated in every stone case below.
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				component2.spriteId = component2.GetSpriteIdByName("DoubleStoneBlock_T");
			}
			else
			{
				component2.spriteId = component2.GetSpriteIdByName("DoubleStoneBlock");
			}
			component.spriteId = component.GetSpriteIdByName("DoubleJelly");
			// Codes 1 to 12 each add to the goal counters the number of layers they lay down: a
			// double stone or double jelly counts as 2, a single as 1. Each counter is then pushed
			// to its on-screen text.
			jellyCounter += 2;
			stoneCounter += 2;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 9;
			// Only cells that carry jelly are added to the rocket list. Stone-only cells, as in
			// codes 3, 6, 9 and 12, instead have the candy's badge switched off.
			AddBlockToRocketList(b);
			break;
		case 2:
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			component.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				component2.spriteId = component2.GetSpriteIdByName("DoubleStoneBlock_T");
			}
			else
			{
				component2.spriteId = component2.GetSpriteIdByName("DoubleStoneBlock");
			}
			component.spriteId = component.GetSpriteIdByName("Jelly");
			jellyCounter++;
			stoneCounter += 2;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 10;
			AddBlockToRocketList(b);
			break;
		case 3:
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				component2.spriteId = component2.GetSpriteIdByName("DoubleStoneBlock_T");
			}
			else
			{
				component2.spriteId = component2.GetSpriteIdByName("DoubleStoneBlock");
			}
			stoneCounter += 2;
			updateStoneTxt();
			b._BlockType = 11;
			disableBadge(b._Candy);
			break;
		case 4:
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				component2.spriteId = component2.GetSpriteIdByName("SingleStoneBlock_T");
			}
			else
			{
				component2.spriteId = component2.GetSpriteIdByName("SingleStoneBlock");
			}
			component.spriteId = component.GetSpriteIdByName("DoubleJelly");
			jellyCounter += 2;
			stoneCounter++;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 12;
			AddBlockToRocketList(b);
			break;
		case 5:
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				component2.spriteId = component2.GetSpriteIdByName("SingleStoneBlock_T");
			}
			else
			{
				component2.spriteId = component2.GetSpriteIdByName("SingleStoneBlock");
			}
			component.spriteId = component.GetSpriteIdByName("Jelly");
			jellyCounter++;
			stoneCounter++;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 13;
			AddBlockToRocketList(b);
			break;
		case 6:
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				component2.spriteId = component2.GetSpriteIdByName("SingleStoneBlock_T");
			}
			else
			{
				component2.spriteId = component2.GetSpriteIdByName("SingleStoneBlock");
			}
			stoneCounter++;
			updateStoneTxt();
			b._BlockType = 14;
			disableBadge(b._Candy);
			break;
		case 7:
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				component2.spriteId = component2.GetSpriteIdByName("DoubleStoneBlock_T");
			}
			else
			{
				component2.spriteId = component2.GetSpriteIdByName("DoubleStoneBlock");
			}
			component.spriteId = component.GetSpriteIdByName("DoubleJelly");
			jellyCounter += 2;
			stoneCounter += 2;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 27;
			AddBlockToRocketList(b);
			break;
		case 8:
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				component2.spriteId = component2.GetSpriteIdByName("DoubleStoneBlock_T");
			}
			else
			{
				component2.spriteId = component2.GetSpriteIdByName("DoubleStoneBlock");
			}
			component.spriteId = component.GetSpriteIdByName("Jelly");
			jellyCounter++;
			stoneCounter += 2;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 28;
			AddBlockToRocketList(b);
			break;
		case 9:
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				component2.spriteId = component2.GetSpriteIdByName("DoubleStoneBlock_T");
			}
			else
			{
				component2.spriteId = component2.GetSpriteIdByName("DoubleStoneBlock");
			}
			stoneCounter += 2;
			updateStoneTxt();
			b._BlockType = 29;
			disableBadge(b._Candy);
			break;
		case 10:
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				component2.spriteId = component2.GetSpriteIdByName("SingleStoneBlock_T");
			}
			else
			{
				component2.spriteId = component2.GetSpriteIdByName("SingleStoneBlock");
			}
			component.spriteId = component.GetSpriteIdByName("DoubleJelly");
			jellyCounter += 2;
			stoneCounter++;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 30;
			AddBlockToRocketList(b);
			break;
		case 11:
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				component2.spriteId = component2.GetSpriteIdByName("SingleStoneBlock_T");
			}
			else
			{
				component2.spriteId = component2.GetSpriteIdByName("SingleStoneBlock");
			}
			component.spriteId = component.GetSpriteIdByName("Jelly");
			jellyCounter++;
			stoneCounter++;
			updateJellyTxt();
			updateStoneTxt();
			b._BlockType = 31;
			AddBlockToRocketList(b);
			break;
		case 12:
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			if ((bool)EpisodeScreenManager.instance && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
			{
				component2.spriteId = component2.GetSpriteIdByName("SingleStoneBlock_T");
			}
			else
			{
				component2.spriteId = component2.GetSpriteIdByName("SingleStoneBlock");
			}
			stoneCounter++;
			updateStoneTxt();
			b._BlockType = 32;
			disableBadge(b._Candy);
			break;
		case 13:
		{
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.spriteId = component2.GetSpriteIdByName("WiredBlock");
			component2.gameObject.SetActive(true);
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			component.spriteId = component.GetSpriteIdByName("DoubleJelly");
			jellyCounter += 2;
			updateJellyTxt();
			b._BlockType = 39;
			AddBlockToRocketList(b);
			// Codes 13 to 15 dereference b._Candy without a check. None of them is in the removal
			// list, so a candy was created above whenever the cell lacked one.
			Vector3 localPosition3 = b._Candy.transform.localPosition;
			b._Candy.transform.localPosition = new Vector3(localPosition3.x, localPosition3.y, -1f);
			// The candy is shrunk to 0.85 and drawn at half alpha so that it shows through the
			// wire.
			b._Candy.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
			b._Candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
			// The candy's highlight clip is copied onto the wire sprite, adding an Animation
			// component only if the sprite has none, so that repeated resets do not stack
			// components.
			if (component2.gameObject.GetComponent<Animation>() == null)
			{
				if (b._Candy != null && b._Candy.GetComponent<Animation>() != null)
				{
					Animation animation = component2.gameObject.AddComponent<Animation>();
					animation.playAutomatically = false;
					animation.clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
					disableBadge(b._Candy);
				}
			}
			else if (b._Candy != null && b._Candy.GetComponent<Animation>() != null)
			{
				component2.gameObject.GetComponent<Animation>().clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
				disableBadge(b._Candy);
			}
			// A hidden particle object named "WireCandyParticle" is made for each wired reset.
			// Other code can find it by this name under the block.
			GameObject gameObject12 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/wire_candy_white_new"));
			gameObject12.transform.SetParent(b._Block);
			gameObject12.transform.localPosition = new Vector3(0f, 0f, -1f);
			gameObject12.transform.localScale = Vector3.one;
			gameObject12.SetActive(false);
			gameObject12.transform.name = "WireCandyParticle";
			break;
		}
		case 14:
		{
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.spriteId = component2.GetSpriteIdByName("WiredBlock");
			component2.gameObject.SetActive(true);
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			component.spriteId = component.GetSpriteIdByName("Jelly");
			jellyCounter++;
			updateJellyTxt();
			b._BlockType = 40;
			AddBlockToRocketList(b);
			Vector3 localPosition2 = b._Candy.transform.localPosition;
			b._Candy.transform.localPosition = new Vector3(localPosition2.x, localPosition2.y, -1f);
			b._Candy.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
			b._Candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
			if (component2.gameObject.GetComponent<Animation>() == null)
			{
				if (b._Candy != null && b._Candy.GetComponent<Animation>() != null)
				{
					Animation animation2 = component2.gameObject.AddComponent<Animation>();
					animation2.playAutomatically = false;
					animation2.clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
					disableBadge(b._Candy);
				}
			}
			else if (b._Candy != null && b._Candy.GetComponent<Animation>() != null)
			{
				component2.gameObject.GetComponent<Animation>().clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
				disableBadge(b._Candy);
			}
			GameObject gameObject13 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/wire_candy_white_new"));
			gameObject13.transform.SetParent(b._Block);
			gameObject13.transform.localPosition = new Vector3(0f, 0f, -1f);
			gameObject13.transform.localScale = Vector3.one;
			gameObject13.SetActive(false);
			gameObject13.transform.name = "WireCandyParticle";
			break;
		}
		case 15:
		{
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.spriteId = component2.GetSpriteIdByName("WiredBlock");
			component2.gameObject.SetActive(true);
			b._BlockType = 41;
			Vector3 localPosition = b._Candy.transform.localPosition;
			b._Candy.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -1f);
			b._Candy.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
			b._Candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
			if (component2.gameObject.GetComponent<Animation>() == null)
			{
				if (b._Candy != null && b._Candy.GetComponent<Animation>() != null)
				{
					Animation animation3 = component2.gameObject.AddComponent<Animation>();
					animation3.playAutomatically = false;
					animation3.clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
					disableBadge(b._Candy);
				}
			}
			else if (b._Candy != null && b._Candy.GetComponent<Animation>() != null)
			{
				component2.gameObject.GetComponent<Animation>().clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
				disableBadge(b._Candy);
			}
			GameObject gameObject11 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/wire_candy_white_new"));
			gameObject11.transform.SetParent(b._Block);
			gameObject11.transform.localPosition = new Vector3(0f, 0f, -1f);
			gameObject11.transform.localScale = Vector3.one;
			gameObject11.SetActive(false);
			gameObject11.transform.name = "WireCandyParticle";
			break;
		}
		case 16:
			// Codes 16 to 19 put plain jelly on the cell with no stone. They set the same types,
			// 42 to 45, that the jelly subtraction at the top checks for.
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			component.spriteId = component.GetSpriteIdByName("DoubleJelly");
			jellyCounter += 2;
			updateJellyTxt();
			b._BlockType = 42;
			AddBlockToRocketList(b);
			break;
		case 17:
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			component.spriteId = component.GetSpriteIdByName("Jelly");
			jellyCounter++;
			updateJellyTxt();
			b._BlockType = 43;
			AddBlockToRocketList(b);
			break;
		case 18:
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			component.spriteId = component.GetSpriteIdByName("DoubleJelly");
			jellyCounter += 2;
			updateJellyTxt();
			b._BlockType = 44;
			AddBlockToRocketList(b);
			break;
		case 19:
			component.color = new Color(1f, 1f, 1f, 1f);
			component.gameObject.SetActive(true);
			component.spriteId = component.GetSpriteIdByName("Jelly");
			jellyCounter++;
			updateJellyTxt();
			b._BlockType = 45;
			AddBlockToRocketList(b);
			break;
		case 20:
			GenerateObjectBreak(b._Candy, false);
			// Code 20 raises the order target for goal 21 only when that goal exists in this
			// level. The label then shows the target minus the objects already broken; for
			// example, a target of 5 with 2 broken shows "3".
			if (orderNo.Contains(21))
			{
				int index = orderNo.IndexOf(21);
				orderCounts[index]++;
				int num = orderCounts[index];
				objBreakTxt.text = (num - ObjectBreakCounter).ToString();
			}
			disableBadge(b._Candy);
			break;
		case 21:
			// Codes 21 to 26 store the number of layers already removed as a string in the tag,
			// from "0" up to "5". The plain sprite is hidden and a layer prefab is drawn in its
			// place, placed at z -0.01 so that it draws just in front.
			component2.tag = "0";
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component2.spriteId = component2.GetSpriteIdByName("case1");
			component2.GetComponent<Renderer>().enabled = false;
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/sixLayer"));
			// Every layer prefab is given the name "sixLayerObj", whatever its layer count, so a
			// single lookup by name can find it.
			gameObject2.name = "sixLayerObj";
			gameObject2.transform.SetParent(component2.transform);
			gameObject2.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			gameObject2.transform.localScale = Vector3.one;
			b._BlockType = 35;
			// sixLayerCounter goes down on every layered reset, one for each layered cell set up
			// here.
			sixLayerCounter--;
			disableBadge(b._Candy);
			break;
		case 22:
			component2.tag = "1";
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component2.spriteId = component2.GetSpriteIdByName("case1");
			component2.GetComponent<Renderer>().enabled = false;
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/fiveLayer"));
			gameObject2.name = "sixLayerObj";
			gameObject2.transform.SetParent(component2.transform);
			gameObject2.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			gameObject2.transform.localScale = Vector3.one;
			b._BlockType = 34;
			sixLayerCounter--;
			disableBadge(b._Candy);
			break;
		case 23:
			component2.tag = "2";
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component2.spriteId = component2.GetSpriteIdByName("case1");
			component2.GetComponent<Renderer>().enabled = false;
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/fourLayer"));
			gameObject2.name = "sixLayerObj";
			gameObject2.transform.SetParent(component2.transform);
			gameObject2.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			gameObject2.transform.localScale = Vector3.one;
			b._BlockType = 33;
			sixLayerCounter--;
			disableBadge(b._Candy);
			break;
		case 24:
			component2.tag = "3";
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component2.spriteId = component2.GetSpriteIdByName("case1");
			component2.GetComponent<Renderer>().enabled = false;
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/threeLayer"));
			gameObject2.name = "sixLayerObj";
			gameObject2.transform.SetParent(component2.transform);
			gameObject2.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			gameObject2.transform.localScale = Vector3.one;
			b._BlockType = 17;
			sixLayerCounter--;
			disableBadge(b._Candy);
			break;
		case 25:
			component2.tag = "4";
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component2.spriteId = component2.GetSpriteIdByName("case1");
			component2.GetComponent<Renderer>().enabled = false;
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/twoLayer"));
			gameObject2.name = "sixLayerObj";
			gameObject2.transform.SetParent(component2.transform);
			gameObject2.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			gameObject2.transform.localScale = Vector3.one;
			b._BlockType = 16;
			sixLayerCounter--;
			disableBadge(b._Candy);
			break;
		case 26:
			component2.tag = "5";
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component2.spriteId = component2.GetSpriteIdByName("case1");
			component2.GetComponent<Renderer>().enabled = false;
			gameObject2 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/oneLayer"));
			gameObject2.name = "sixLayerObj";
			gameObject2.transform.SetParent(component2.transform);
			gameObject2.transform.localPosition = new Vector3(0f, 0f, -0.01f);
			gameObject2.transform.localScale = Vector3.one;
			b._BlockType = 15;
			sixLayerCounter--;
			disableBadge(b._Candy);
			break;
		case 27:
			component2.color = new Color(1f, 1f, 1f, 1f);
			component2.gameObject.SetActive(true);
			component2.spriteId = component2.GetSpriteIdByName("tray");
			// A flower-tray cell adds to totalFlower and to flowerContainer, and gets a text
			// object named "hide" that starts at "12".
			totalFlower++;
			flowerContainer.Add(b._Block.gameObject);
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GamePlay/TextContainer1"));
			gameObject.name = "hide";
			gameObject.transform.SetParent(b._Block);
			gameObject.GetComponent<TextMesh>().text = "12";
			gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			b._BlockType = 48;
			disableBadge(b._Candy);
			break;
		case 28:
			// Code 28 differs from code 20 only in the flag passed to GenerateObjectBreak, and it
			// leaves the order counts alone.
			GenerateObjectBreak(b._Candy, true);
			disableBadge(b._Candy);
			break;
		}
	}
}
