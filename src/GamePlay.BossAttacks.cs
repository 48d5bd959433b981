/*
 * Applies one boss attack to a single board block. The coroutine picks an attack id, rebuilds the
 * block's sprites and type for that id, and keeps the jelly, stone, flower and object-break
 * counters and their on-screen text in step. The id comes from a weighted roll over
 * bossAttacksListProb and bossAttacksList when weights exist, or from a uniform roll otherwise,
 * and blocks found in bearBlocks always get id 16. Ids 1-19 build stone, wire and rocket blocks,
 * 20 and 28 go through GenerateObjectBreak, 21-26 attach a layered cover prefab and 27 makes a
 * flower tray. The caller must run it with StartCoroutine; after the change it waits, plays the
 * hurdle sound, and restarts the hint indicator unless the game has ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine.UI;

public partial class GamePlay : MonoBehaviour {

    /// <summary>
    /// Turns block b into the result of one attack. Besides b's sprites, type and candy, it changes
    /// shared GamePlay state: jellyCounter, stoneCounter, totalFlower, flowerContainer and
    /// orderCounts, plus the labels that show them.
    /// </summary>
    public IEnumerator bossAttacksAsPerPro(BlockManager b)
    {
        // objIndex starts at 0, so a roll that lands beyond the sum of all weights falls back to
        // the first listed attack.
        int objIndex = 0;
        int caseId = 0;
        // bossAttacksListProb and bossAttacksList are read as parallel lists: the weight at index
        // i belongs to the attack id at the same index in bossAttacksList.
        if (bossAttacksListProb.Count > 0)
        {
            // Both arguments are ints, so the integer overload runs and the float only ever holds
            // whole numbers; the weights act as percentage points on that scale.
            float randomNumber = UnityEngine.Random.Range(0, 100); // 0 to 99
            // Picks the first index whose cumulative weight is above the roll. Example: with
            // weights {20, 30, 50} and a roll of 35, index 0 gives 20, which is not above 35.
            // Index 1 gives 20+30 = 50, and 35 < 50, so objIndex is 1.
            for (int i = 0; i < bossAttacksListProb.Count; i++)
            {
                float rangeStartValue = 0;
                // The running total is rebuilt from scratch on each outer pass by summing weights
                // i down to 0. The result is the same as a running sum from index 0, so only the
                // order of the weights matters.
                for (int j = i; j >= 0; j--)
                {
                    rangeStartValue += bossAttacksListProb[j];
                }
                // Strict less-than puts a roll equal to a boundary in the next band. With a first
                // weight of 20, a roll of 20 does not select index 0.
                if (randomNumber < rangeStartValue)
                {
                    objIndex = i;
                    break;
                }
            }
            // bossAttacksList needs at least objIndex + 1 entries for this lookup.
            caseId = bossAttacksList[objIndex];
        }
        else
        {
            // Without configured weights, every id from 0 to 29 is equally likely. 29 has no case
            // in the switch below, so it only runs the shared steps before and after it.
            caseId = UnityEngine.Random.Range(0, 30);
        }

        // bearBlocks holds groups of blocks, and b counts as a rocket block if any group contains
        // it.
        bool isRocket = false;
        foreach (var item in bearBlocks)
        {
            if (item.Contains(b))
            {
                isRocket = true;
                break;
            }
        }
        // A rocket block gets id 16 whatever was rolled, and any other block that rolled 16-19 is
        // changed to 3. The Clamp test is true only when caseId already lies in 16..19: 17 clamps
        // to 17 and matches, while 5 clamps to 16 and does not.
        if (isRocket)
            caseId = 16;
        else if (caseId == Mathf.Clamp(caseId, 16, 19))
            caseId = 3;

        // For the ids in this list, the block's current candy is taken off the board before the
        // block is rebuilt. The wire ids 13-15 are not in it because their cases read and move
        // b._Candy, so they rely on the block still holding one.
        List<int> dontGenerateCandy= new List<int> {0,7,8,9,10,11,12,18,19,27};

        if (dontGenerateCandy.Contains(caseId))
        {
            // The candy reference is kept in a local before b._Candy is cleared, so it can still
            // be handed to RecycleThisCandy afterwards.
            GameObject Candy = b._Candy;
            if (b._Candy != null)
            {
                // The candy count is reset and the block's link cleared before recycling starts,
                // so any later read of b._Candy in this method sees null for these ids.
                resetCandyCount(b._Candy);
                b._Candy = null;
                if (Candy != null)
                    StartCoroutine(RecycleThisCandy(Candy, false));
            }
        }

        // Local handles to the block's two sprite layers: the outer one takes stone, wire, tray or
        // cover art and the inner one takes jelly.
        tk2dSprite BlockInnerSprite = b._BlockInnerSprite;
        tk2dSprite BlockOuterSprite = b._BlockOuterSprite;
        GameObject sixLayerObj = null;
        // isWarmHit only stops the mole's laugh animation; the rest of the attack still runs.
        if (!isWarmHit)
        {
            MoleCharacterContainer.GetComponent<MoleAnimationController>().PlayMoleAnimation("Mole_Laugh");
        }
        // For ids below 20 the inner jelly sprite is hidden first, and each case that needs jelly
        // turns it back on. Cases 0, 3, 6, 9, 12 and 15 leave it hidden.
        if (caseId < 20)
        {
            BlockInnerSprite.gameObject.SetActive(false);

            // If the block already held rocket-embedded jelly, that jelly is about to be
            // overwritten, so its layers come off jellyCounter first. Example: a double-jelly
            // rocket block hit by id 16 loses 2 here and gains 2 in case 16, leaving the count
            // unchanged.
            if (b._BlockType == (int)BlockType.DOUBLE_JELLY_DOUBLE_CANDY_EMBED_ROCKET || b._BlockType == (int)BlockType.DOUBLE_JELLY_SINGLE_CANDY_EMBED_ROCKET)
            {
                this.jellyCounter = this.jellyCounter - 2;
                updateJellyTxt();
            }
            else if (b._BlockType == (int)BlockType.SINGLE_JELLY_DOUBLE_CANDY_EMBED_ROCKET || b._BlockType == (int)BlockType.SINGLE_JELLY_SINGLE_CANDY_EMBED_ROCKET)
            {
                this.jellyCounter--;
                updateJellyTxt();
            }
        }
        // Each case sets the new sprites and adds the new block's jelly and stone layers to the
        // level counters. It then writes b._BlockType, so the block's type and the counters change
        // together.
        switch (caseId)
        {
            // Id 0 only marks the block empty. Its candy was already removed and the inner sprite
            // hidden above, while the outer sprite keeps whatever state it had.
            case 0:
                b._BlockType = (int)BlockType.EMPTY;
                break;
            // Ids 1-6 build stone blocks. A double or single stone outer layer adds 2 or 1 to
            // stoneCounter, and an optional double or single jelly inner layer adds 2 or 1 to
            // jellyCounter. Id 1 is double stone over double jelly, so each counter grows by 2.
            case 1:
                // The colour is reset to opaque white before the sprite is shown, which clears any
                // tint or fade left on it from earlier.
                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockOuterSprite.gameObject.SetActive(true);

                // A special episode, or UserProfile._SpecialModeTesting, swaps in the _T variant
                // of the stone sprite; every stone case repeats this same test.
                if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
                else
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");

                BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockInnerSprite.gameObject.SetActive(true);
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                jellyCounter = jellyCounter + 2;
                stoneCounter = stoneCounter + 2;
                updateJellyTxt();
                updateStoneTxt();
                b._BlockType = (int)BlockType.DOUBLE_JELLY_DOUBLE_GLASS_BLOCK;
                break;
            // Id 2: double stone (+2 stone) over single jelly (+1 jelly).
            case 2:
                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockInnerSprite.gameObject.SetActive(true);
                BlockInnerSprite.gameObject.SetActive(true);
                if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
                else
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");

                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                jellyCounter++;
                stoneCounter = stoneCounter + 2;
                updateJellyTxt();
                updateStoneTxt();
                b._BlockType = (int)BlockType.SINGLE_JELLY_DOUBLE_GLASS_BLOCK;
                break;

            // Id 3: double stone only, with no jelly. Because 3 is not in dontGenerateCandy, the
            // candy stays on the block and only its badge is turned off.
            case 3:
                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockOuterSprite.gameObject.SetActive(true);

                if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
                else
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");

                stoneCounter = stoneCounter + 2;
                updateStoneTxt();
                b._BlockType = (int)BlockType.DOUBLE_GLASS_BLOCK;
                disableBadge(b._Candy);
                break;
            // Id 4: single stone (+1 stone) over double jelly (+2 jelly).
            case 4:
                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockInnerSprite.gameObject.SetActive(true);

                if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock_T");
                else
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");

                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                jellyCounter = jellyCounter + 2;
                stoneCounter++;
                updateJellyTxt();
                updateStoneTxt();
                b._BlockType = (int)BlockType.DOUBLE_JELLY_SINGLE_GLASS_BLOCK;
                break;
            // Id 5: one layer of stone and one layer of jelly.
            case 5:
                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockInnerSprite.gameObject.SetActive(true);

                if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock_T");
                else
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                jellyCounter++;
                stoneCounter++;
                updateJellyTxt();
                updateStoneTxt();
                b._BlockType = (int)BlockType.SINGLE_JELLY_SINGLE_GLASS_BLOCK;
                break;
            // Id 6: single stone only; as with 3, the candy stays and its badge is turned off.
            case 6:
                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockOuterSprite.gameObject.SetActive(true);

                if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock_T");
                else
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");
                stoneCounter++;
                updateStoneTxt();
                b._BlockType = (int)BlockType.SINGLE_GLASS_BLOCK;
                disableBadge(b._Candy);
                break;
            // Ids 7-12 repeat the sprite and counter changes of ids 1-6 one for one, but write the
            // _2 block types. Unlike 1-6 they are listed in dontGenerateCandy, so the candy is
            // removed before they are built.
            case 7:
                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockInnerSprite.gameObject.SetActive(true);

                if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
                else
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");

                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                jellyCounter = jellyCounter + 2;
                stoneCounter = stoneCounter + 2;
                updateJellyTxt();
                updateStoneTxt();
                b._BlockType = (int)BlockType.DOUBLE_JELLY_DOUBLE_GLASS_BLOCK_2;
                break;
            case 8:
                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockInnerSprite.gameObject.SetActive(true);
                if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
                else
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");

                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                jellyCounter++;
                stoneCounter = stoneCounter + 2;
                updateJellyTxt();
                updateStoneTxt();
                b._BlockType = (int)BlockType.SINGLE_JELLY_DOUBLE_GLASS_BLOCK_2;
                break;

            // Id 9: double stone only, _2 type.
            case 9:
                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockOuterSprite.gameObject.SetActive(true);

                if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock_T");
                else
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("DoubleStoneBlock");

                stoneCounter = stoneCounter + 2;
                updateStoneTxt();
                b._BlockType = (int)BlockType.DOUBLE_GLASS_BLOCK_2;
                disableBadge(b._Candy);
                break;
            // Id 10: single stone over double jelly, _2 type.
            case 10:
                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockInnerSprite.gameObject.SetActive(true);

                if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock_T");
                else
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");

                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                jellyCounter = jellyCounter + 2;
                stoneCounter++;
                updateJellyTxt();
                updateStoneTxt();
                b._BlockType = (int)BlockType.DOUBLE_JELLY_SINGLE_GLASS_BLOCK_2;
                break;
            case 11:
                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockInnerSprite.gameObject.SetActive(true);

                if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock_T");
                else
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");

                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                jellyCounter++;
                stoneCounter++;
                updateJellyTxt();
                updateStoneTxt();
                b._BlockType = (int)BlockType.SINGLE_JELLY_SINGLE_GLASS_BLOCK_2;
                break;
            // Id 12: single stone only, _2 type.
            case 12:
                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockOuterSprite.gameObject.SetActive(true);

                if ((EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode) || UserProfile._SpecialModeTesting)
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock_T");
                else
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("SingleStoneBlock");

                stoneCounter++;
                updateStoneTxt();
                b._BlockType = (int)BlockType.SINGLE_GLASS_BLOCK_2;
                disableBadge(b._Candy);
                break;

            //-------------WIRE----------------------
            case 13:
                {
                    // The wire ids 13-15 use the WiredBlock sprite, with no special-episode
                    // variant, and never touch stoneCounter. Id 13 adds 2 jelly, 14 adds 1 and 15
                    // adds none.
                    BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("WiredBlock");
                    BlockOuterSprite.gameObject.SetActive(true);
                    BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                    BlockInnerSprite.gameObject.SetActive(true);
                    BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                    jellyCounter = jellyCounter + 2;
                    updateJellyTxt();
                    b._BlockType = (int)BlockType.DOUBLE_JELLY_DOUBLE_CANDY_EMBED_WIRE;

                    //FixWiredCandy
                    Vector3 candyPosition = b._Candy.transform.localPosition;
                    // The candy stays on the block but is moved to local z -1, scaled to 85% and
                    // set to half alpha. This step needs b._Candy to be non-null.
                    b._Candy.transform.localPosition = new Vector3(candyPosition.x, candyPosition.y, -1f);
                    b._Candy.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
                    b._Candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
                    disableBadge(b._Candy);
                    // A wire_candy_white_new particle is loaded from Resources and parented to the
                    // block at local z -1. It is left inactive under the name WireCandyParticle,
                    // and each wire hit creates a new instance.
                    GameObject Collection_Particle = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/wire_candy_white_new"));
                    Collection_Particle.transform.SetParent(b._Block);
                    Collection_Particle.transform.localPosition = new Vector3(0f, 0f, -1f);
                    Collection_Particle.transform.localScale = Vector3.one;
                    Collection_Particle.SetActive(false);
                    Collection_Particle.transform.name = "WireCandyParticle";
                    // The outer sprite gets an Animation component if it lacks one, and either way
                    // its default clip becomes the candy's CandyHightLight clip. The candy must
                    // carry an Animation component for this lookup.
                    if (BlockOuterSprite.gameObject.GetComponent<Animation>() == null)
                    {
                        Animation am = BlockOuterSprite.gameObject.AddComponent<Animation>();
                        am.clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
                    }
                    else
                    {
                        BlockOuterSprite.gameObject.GetComponent<Animation>().clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
                    }
                }
                break;
            // Id 14: the same wire setup as 13, over single jelly.
            case 14:
                {
                    BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("WiredBlock");
                    BlockOuterSprite.gameObject.SetActive(true);
                    BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                    BlockInnerSprite.gameObject.SetActive(true);
                    BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                    jellyCounter++;
                    updateJellyTxt();
                    b._BlockType = (int)BlockType.SINGLE_JELLY_DOUBLE_CANDY_EMBED_WIRE;

                    //FixWiredCandy
                    Vector3 candyPosition = b._Candy.transform.localPosition;
                    b._Candy.transform.localPosition = new Vector3(candyPosition.x, candyPosition.y, -1f);
                    b._Candy.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
                    b._Candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
                    GameObject Collection_Particle = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/wire_candy_white_new"));
                    Collection_Particle.transform.SetParent(b._Block);
                    Collection_Particle.transform.localPosition = new Vector3(0f, 0f, -1f);
                    Collection_Particle.transform.localScale = Vector3.one;
                    Collection_Particle.SetActive(false);
                    Collection_Particle.transform.name = "WireCandyParticle";
                    disableBadge(b._Candy);
                    if (BlockOuterSprite.gameObject.GetComponent<Animation>() == null)
                    {
                        Animation am = BlockOuterSprite.gameObject.AddComponent<Animation>();
                        am.clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
                    }
                    else
                    {
                        BlockOuterSprite.gameObject.GetComponent<Animation>().clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
                    }
                }
                break;
            // Id 15: wire only. The inner sprite stays hidden and neither counter changes, but the
            // candy is still moved, faded and given a particle.
            case 15:
                {
                    BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("WiredBlock");
                    BlockOuterSprite.gameObject.SetActive(true);
                    b._BlockType = (int)BlockType.SINGLE_EMBED_WIRE;

                    //FixWiredCandy
                    Vector3 candyPosition = b._Candy.transform.localPosition;
                    b._Candy.transform.localPosition = new Vector3(candyPosition.x, candyPosition.y, -1f);
                    b._Candy.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
                    b._Candy.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
                    disableBadge(b._Candy);
                    GameObject Collection_Particle = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/wire_candy_white_new"));
                    Collection_Particle.transform.SetParent(b._Block);
                    Collection_Particle.transform.localPosition = new Vector3(0f, 0f, -1f);
                    Collection_Particle.transform.localScale = Vector3.one;
                    Collection_Particle.SetActive(false);
                    Collection_Particle.transform.name = "WireCandyParticle";
                    if (BlockOuterSprite.gameObject.GetComponent<Animation>() == null)
                    {
                        Animation am = BlockOuterSprite.gameObject.AddComponent<Animation>();
                        am.clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
                    }
                    else
                    {
                        BlockOuterSprite.gameObject.GetComponent<Animation>().clip = b._Candy.GetComponent<Animation>().GetClip("CandyHightLight");
                    }
                }
                break;

            //--------------ROCKET------------------
            case 16:
                // The rocket cases change only the inner jelly and leave the outer sprite as it
                // was. Id 16 adds 2 jelly and is the only case that registers the block with
                // AddBlockToRocketList.
                BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockInnerSprite.gameObject.SetActive(true);
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                jellyCounter = jellyCounter + 2;
                updateJellyTxt();
                b._BlockType = (int)BlockType.DOUBLE_JELLY_DOUBLE_CANDY_EMBED_ROCKET;
                AddBlockToRocketList(b);
                break;
            case 17:
                BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockInnerSprite.gameObject.SetActive(true);
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                jellyCounter++;
                updateJellyTxt();
                b._BlockType = (int)BlockType.SINGLE_JELLY_DOUBLE_CANDY_EMBED_ROCKET;
                break;
            case 18:
                BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockInnerSprite.gameObject.SetActive(true);
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("DoubleJelly");
                jellyCounter = jellyCounter + 2;
                updateJellyTxt();
                b._BlockType = (int)BlockType.DOUBLE_JELLY_SINGLE_CANDY_EMBED_ROCKET;
                break;
            case 19:
                BlockInnerSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockInnerSprite.gameObject.SetActive(true);
                BlockInnerSprite.spriteId = BlockInnerSprite.GetSpriteIdByName("Jelly");
                jellyCounter++;
                updateJellyTxt();
                b._BlockType = (int)BlockType.SINGLE_JELLY_SINGLE_CANDY_EMBED_ROCKET;
                break;

            //-------------------DAMAGE--------------
            case 20:
                {
                    // Id 20 leaves the sprites and the type alone and hands the candy to
                    // GenerateObjectBreak with false. It is the only id that also raises the
                    // object-break order target.
                    GenerateObjectBreak(b._Candy,false);
                    // When order id 21 is in orderNo, its target in orderCounts (same index) grows
                    // by 1, and the label shows the target minus ObjectBreakCounter. Example: a
                    // target of 4 becomes 5, and with 2 already broken the label reads 3.
                    if (orderNo.Contains(21))
                    {
                        int idx = orderNo.IndexOf(21);
                        orderCounts[idx] = orderCounts[idx] + 1;
                        int value = orderCounts[idx];
                        objBreakTxt.text = (value - ObjectBreakCounter).ToString();
                    }
                    disableBadge(b._Candy);
                }
                break;
            //--------------------HURDLE---------------------------
            case 21:
                {
                    // Ids 21-26 add a cover of six down to one layers. The outer sprite's tag is
                    // set to 6 minus the layer count: 21 gives "0" with six layers and 26 gives
                    // "5" with one. Unity only accepts tags defined in the project's tag list.
                    BlockOuterSprite.tag = "0";
                    BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                    BlockOuterSprite.gameObject.SetActive(true);
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                    // The case1 sprite is assigned but its renderer is turned off, so the block
                    // shows only the layered prefab attached next.
                    BlockOuterSprite.GetComponent<Renderer>().enabled = false;
                    // The prefab is parented to the outer sprite at local z -0.01 and is named
                    // sixLayerObj whatever its layer count, so every cover variant has the same
                    // object name.
                    sixLayerObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/sixLayer"));
                    sixLayerObj.name = "sixLayerObj";
                    sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
                    sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
                    sixLayerObj.transform.localScale = Vector3.one;
                    b._BlockType = (int)BlockType.SIX_LAYER_COVER_GLASS;
                    disableBadge(b._Candy);
                }
                break;
            case 22:
                {
                    // Id 22: five-layer cover, tag "1".
                    BlockOuterSprite.tag = "1";
                    BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                    BlockOuterSprite.gameObject.SetActive(true);
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                    BlockOuterSprite.GetComponent<Renderer>().enabled = false;
                    sixLayerObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/fiveLayer"));
                    sixLayerObj.name = "sixLayerObj";
                    sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
                    sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
                    sixLayerObj.transform.localScale = Vector3.one;
                    b._BlockType = (int)BlockType.FIVE_LAYER_COVER_GLASS;
                    disableBadge(b._Candy);
                }
                break;
            case 23:
                {
                    // Id 23: four-layer cover, tag "2".
                    BlockOuterSprite.tag = "2";
                    BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                    BlockOuterSprite.gameObject.SetActive(true);
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                    BlockOuterSprite.GetComponent<Renderer>().enabled = false;
                    sixLayerObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/fourLayer"));
                    sixLayerObj.name = "sixLayerObj";
                    sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
                    sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
                    sixLayerObj.transform.localScale = Vector3.one;
                    b._BlockType = (int)BlockType.FOUR_LAYER_COVER_GLASS;
                    disableBadge(b._Candy);
                }
                break;
            case 24:
                {
                    // Id 24: three-layer cover, tag "3".
                    BlockOuterSprite.tag = "3";
                    BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                    BlockOuterSprite.gameObject.SetActive(true);
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                    BlockOuterSprite.GetComponent<Renderer>().enabled = false;
                    sixLayerObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/threeLayer"));
                    sixLayerObj.name = "sixLayerObj";
                    sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
                    sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
                    sixLayerObj.transform.localScale = Vector3.one;
                    b._BlockType = (int)BlockType.THREE_LAYER_COVER_GLASS;
                    disableBadge(b._Candy);
                }
                break;
            case 25:
                {
                    // Id 25: two-layer cover, tag "4".
                    BlockOuterSprite.tag = "4";
                    BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                    BlockOuterSprite.gameObject.SetActive(true);
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                    BlockOuterSprite.GetComponent<Renderer>().enabled = false;
                    sixLayerObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/twoLayer"));
                    sixLayerObj.name = "sixLayerObj";
                    sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
                    sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
                    sixLayerObj.transform.localScale = Vector3.one;
                    b._BlockType = (int)BlockType.TWO_LAYER_COVER_GLASS;
                    disableBadge(b._Candy);
                }
                break;
            case 26:
                {
                    // Id 26: one-layer cover, tag "5".
                    BlockOuterSprite.tag = "5";
                    BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                    BlockOuterSprite.gameObject.SetActive(true);
                    BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("case1");
                    BlockOuterSprite.GetComponent<Renderer>().enabled = false;
                    sixLayerObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/oneLayer"));
                    sixLayerObj.name = "sixLayerObj";
                    sixLayerObj.transform.SetParent(BlockOuterSprite.transform);
                    sixLayerObj.transform.localPosition = new Vector3(0f, 0f, -0.01f);
                    sixLayerObj.transform.localScale = Vector3.one;
                    b._BlockType = (int)BlockType.ONE_LAYER_COVER_GLASS;
                    disableBadge(b._Candy);
                }
                break;
            // Id 27 turns the block into a flower tray. The tray sprite is shown, totalFlower
            // grows by 1 and the block's GameObject is appended to flowerContainer. The candy was
            // removed earlier because 27 is in dontGenerateCandy.
            case 27:
                BlockOuterSprite.color = new Color(1f, 1f, 1f, 1f);
                BlockOuterSprite.gameObject.SetActive(true);
                BlockOuterSprite.spriteId = BlockOuterSprite.GetSpriteIdByName("tray");
                totalFlower = totalFlower + 1;
                flowerContainer.Add(b._Block.gameObject);
                {
                    // A TextContainer1 prefab named hide is parented to the block at its centre,
                    // and its TextMesh text is set to 12. The prefab must carry a TextMesh
                    // component.
                    GameObject textObj = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/TextContainer1"));
                    textObj.name = "hide";
                    textObj.transform.SetParent(b._Block);
                    textObj.GetComponent<TextMesh>().text = "12";
                    textObj.transform.localPosition = new Vector3(0, 0, 0f);

                    b._BlockType = (int)BlockType.FLOWER;
                    disableBadge(b._Candy);
                }
                break;
            // Id 28 passes the candy to GenerateObjectBreak with true and, unlike 20, leaves
            // orderCounts and the label alone.
            case 28:
                GenerateObjectBreak(b._Candy,true);
                disableBadge(b._Candy);
                break;
        }
        // Runs after every id, including those with no case: a 0.1 s pause comes before the hurdle
        // sound and a 0.5 s pause after it. WaitForSeconds follows Time.timeScale, so these pauses
        // stretch or stop when the game is slowed or paused.
        yield return new WaitForSeconds(0.1f);
        MoleAudio.instance.playAudioOneShot(MoleAudio.instance._mole_generateHurdle);
        yield return new WaitForSeconds(0.5f);
        // The hint indicator restarts only while the game is still running. If gameOver became
        // true during the waits, no hint starts.
        if (!gameOver)
        {
            MatchIndicator.instance.StartHint();
        }
    }
}
