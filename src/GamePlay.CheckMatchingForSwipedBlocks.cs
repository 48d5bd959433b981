/*
 * Resolves one player swap of two board cells as a coroutine on the GamePlay partial class. The
 * integer tags of the two candies pick at most one branch of a long if/else chain. Each branch
 * scores, hands blocks to addToMatchedBlock and awaits UpdateMatchBlocks to clear them, often with
 * an enlarged copy, trails or a dark background played first. A packed-candy pass may then run
 * line, T/L and square matching from each swapped cell and update the contPowerCount and
 * contCandyCount streaks. The method ends by refilling affected columns, reverting the swap
 * through SwipeThisCandys, or finishing through afterMove. It reads and writes many shared
 * GamePlay fields, so marking blocks before awaiting their update, and clearing before column
 * processing, must stay in order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using UnityEngine.UI;
using LannoLin.Controllers;
using LannoLin;

public partial class GamePlay : MonoBehaviour
{
    #region Different Matches

    /// <summary>
    /// Resolves one swap. UpdatedBlocks[0] and [1] are the swapped pair, and both must hold a candy
    /// whose tag is an integer string. The tag pair selects at most one combination branch, and the
    /// first branch whose test matches wins. The packed-candy pass then runs while
    /// doCheckForNormalCase is still true. Finally the columns refill, the swap reverts when
    /// doReSwipe is still true, or the move ends.
    /// </summary>
    IEnumerator CheckMatchingForSwipedBlocks(List<BlockManager> UpdatedBlocks, bool doReSwipe)
    {
        // shouldGenerateSquareMatch is set on every swap. The square-power choices further down
        // read generateSquareMatch, which GetAllMatchedAdjacentCandys sets for a 2x2 square.
        shouldGenerateSquareMatch = true;
        // Set at the start of every swap and never reset in this method, so any GamePlay code that
        // reads isFromSwipe during the blasts and refills below sees true.
        isFromSwipe = true;
        // Local gate for the packed-candy pass near the end. It starts true, so a swap that
        // matches none of the combination branches, such as two plain candies, goes straight to
        // that pass.
        bool doCheckForNormalCase = true;
        splashDone = false;
        // Per-swap state: the splash list and flags must be empty before any blast in this swap
        // adds to them.
        splashedObject.Clear();

        // int.Parse throws on any tag that is not an integer string. Both tags are read once here,
        // so later tag edits in this method do not change which branch runs.
        int FirstBlockTag = int.Parse(UpdatedBlocks[0]._Candy.tag);
        int SecondBlockTag = int.Parse(UpdatedBlocks[1]._Candy.tag);
        // The match indicator's sound flag and random pick are reset so each swap can play its own
        // indicator once.
        match3Counts++;
        MatchIndicator.instance.isSoundPlayed = false;
        MatchIndicator.instance.randomNo = 0;

        // Stripe with stripe: tags 1 and 2 in any mix, including two of the same tag. A single
        // GetEntireLineByBlock call with mode 3 from UpdatedBlocks[1] supplies every cleared
        // block, so UpdatedBlocks[0] is cleared only if that line reaches its cell.
        if ((FirstBlockTag == 1 || FirstBlockTag == 2) && (SecondBlockTag == 1 || SecondBlockTag == 2))
        {

            // The character reaction is optional. When its container is inactive in the hierarchy
            // the call is skipped and the rest of the branch runs the same way. Most combination
            // branches repeat this guard; the tag 9 branches and tag 27 with a stripe do not.
            if (GirlCharacterContainer.gameObject.activeInHierarchy)
            {
                GirlCharacterContainer.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Extreme_Happy");
            }
            // Each combination branch bumps its own usage counter once per swap. This field and
            // wrapWrap, stripeWrap, wrapChoc and the others are only incremented here and never
            // read in this method.
            stripeStripe++;

            // Combination scores: stripe+stripe 3500, wrap+wrap 10000, rainbow+rainbow 15000,
            // stripe+wrap 7000, wrap or stripe+rainbow 1500, tag 27+rainbow 15000, tag 27+tag 27
            // 12500.
            AddScore(3500, UpdatedBlocks[0]._Block.position, "-1");
            // Every combination branch except rainbow with a plain candy turns off both the revert
            // and the packed-candy pass.
            doReSwipe = false;
            doCheckForNormalCase = false;
            // Counts the pieces used: two stripes here, two wraps in wrap+wrap and two rainbows in
            // rainbow+rainbow. Most mixed combinations add one to each counter involved.
            stripeCounter += 2;
            // The tags are overwritten before the blast, but FirstBlockTag and SecondBlockTag keep
            // the parsed originals, so every later comparison in this method still sees tags 1 or
            // 2.
            UpdatedBlocks[0]._Candy.tag = "0";
            UpdatedBlocks[1]._Candy.tag = "0";

            List<BlockManager> BlockList = new List<BlockManager>();
            BlockList.AddRange(GetEntireLineByBlock(UpdatedBlocks[1], 3, true));
            // Blast clears in this method pass false and 2 as the last two arguments, while plain
            // line matches pass true and 1. Rainbow colour sets use 20 and 0 instead.
            addToMatchedBlock(BlockList, false, 2);
            // PlayClip runs as its own coroutine with a zero second argument and is never awaited,
            // so the sound and the board update overlap.
            StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5, 0));
            // Awaited, so the board is updated before counts are reset.
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));
            // resetCountEntireBoard runs only after the awaited update has returned, which is the
            // order most combination branches keep.
            resetCountEntireBoard();
        }
        else if (FirstBlockTag == 3 && SecondBlockTag == 3)
        {

            // Wrap+wrap. Two blasts: the first is centred on UpdatedBlocks[1] with GetSquareMatrix
            // size 5 and includes UpdatedBlocks[0]. After the columns settle, the second wrap
            // explodes with size 3.
            if (GirlCharacterContainer.gameObject.activeInHierarchy)
            {
                GirlCharacterContainer.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Extreme_Happy");
            }
            wrapWrap++;

            AddScore(10000, UpdatedBlocks[0]._Block.position, "-1");
            doReSwipe = false;
            doCheckForNormalCase = false;
            // Two wraps are used up here, so wrapCounter grows by two. The other branches that
            // touch wrapCounter add one.
            wrapCounter += 2;

            // This one list carries both blasts. It is filled and handed over for the first blast,
            // cleared after the columns settle, then filled again for the second.
            List<BlockManager> block = new List<BlockManager>();
            // The second wrap's candy is held on to so it can be found again after the first blast
            // and column settling.
            GameObject bomb = UpdatedBlocks[1]._Candy;

            // Only the first wrap is reset to tag "0" and listed by hand. The second keeps tag 3
            // until it is switched to "10" below, and its block is removed from the first list.
            UpdatedBlocks[0]._Candy.tag = "0";
            block.Add(UpdatedBlocks[0]);
            // The moves text is refreshed before any animation in this branch. The tag 27 with
            // wrap branch makes the same call at the same point.
            GamePlayUI.instance.updateMovesCountText(true);

            // Only the z coordinate changes, and to a fixed −5 rather than an offset, so the first
            // wrap draws in front of its neighbours while it grows. Its x and y stay on its cell.
            UpdatedBlocks[0]._Candy.transform.position = new Vector3(UpdatedBlocks[0]._Candy.transform.position.x, UpdatedBlocks[0]._Candy.transform.position.y, -5);
            // ScaleTo animates to an absolute local scale of 2 on x and y over 0.8 s with
            // easeOutCirc. The second wrap gets no such growth, only its idle animation before its
            // own blast.
            iTween.ScaleTo(UpdatedBlocks[0]._Candy, iTween.Hash("x", 2f, "y", 2f, "time", 0.8f, "easeType", iTween.EaseType.easeOutCirc));
            // Substring(6, 1) is the single colour digit after the "Candy_" prefix, e.g. "Candy_3"
            // gives "3". Names shorter than seven characters throw.
            UpdatedBlocks[0]._Candy.transform.Find("soda idle_" + UpdatedBlocks[0]._Candy.name.Substring(6, 1)).GetComponent<soda_sound>().startAnimation();

            // Matches the 0.8 s ScaleTo above, so the blast starts when the growth ends.
            yield return new WaitForSeconds(.8f);
            // The wrap blast clip is started here and once more after the first blast list is
            // handed over. Neither start is awaited.
            StartCoroutine(PlayClip(GamePlaySounds.instance.WrapBlastClip, 0));
            // The first wrap's candy leaves bombContainer before the blast. The same removal is
            // done for the second wrap before its own blast, and for UpdatedBlocks[1] in tag 27
            // with a wrap.
            if (bombContainer.Contains(UpdatedBlocks[0]._Candy))
            {
                bombContainer.Remove(UpdatedBlocks[0]._Candy);
            }
            // The size 5 square is centred on the second wrap's cell. The fourth argument is false
            // here and in the second blast, but true in the tag 27 with wrap branch.
            block.AddRange(GetSquareMatrix(UpdatedBlocks[1], 5, true, false));
            // The centre wrap is left out of the first blast so it can explode on its own
            // afterwards.
            block.Remove(UpdatedBlocks[1]);
            // While the first blast resolves, the second wrap carries tag "10" and a "_Wrapper"
            // name suffix. Both are restored from bombName after the columns settle.
            bomb.tag = "10";
            var bombName = bomb.name;
            bomb.name = bomb.name + "_Wrapper";
            // At this point the list holds UpdatedBlocks[0] and the square without its centre. The
            // second wrap survives the first blast and keeps its temporary tag and name.
            addToMatchedBlock(block, false, 2);
            StartCoroutine(PlayClip(GamePlaySounds.instance.WrapBlastClip, 0));
            // Awaited, so the first blast is fully processed before the columns are settled and
            // before the second wrap is looked up again.
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));

            // The columns are processed with false between the two blasts. Only the final call
            // passes true.
            yield return StartCoroutine(CheckAllAffectedColumns(false));

            block.Clear();
            bomb.tag = "0";
            bomb.name = bombName;

            // Cleared before the second blast, as it is before each second colour set in the
            // rainbow branches. No line in this method sets it back to true.
            doneCheckingForStar = false;
            // A zero-second wait still yields until the next frame.
            yield return new WaitForSeconds(0);
            // With the name restored, Substring(6, 1) yields the second wrap's colour digit, which
            // selects its "soda idle_" child in the same way as for the first wrap.
            bomb.transform.Find("soda idle_" + bomb.name.Substring(6, 1)).GetComponent<soda_sound>().startAnimation();
            // Same 0.8 s as the first wrap's growth, although the second wrap is not scaled. Its
            // blast follows once the wait ends.
            yield return new WaitForSeconds(.8f);

            StartCoroutine(PlayClip(GamePlaySounds.instance.WrapBlastClip, 0));
            if (bombContainer.Contains(bomb))
            {
                bombContainer.Remove(bomb);
            }
            // The wrap is looked up again from its candy rather than from UpdatedBlocks[1],
            // because the columns were processed in between.
            block.AddRange(GetSquareMatrix(GetBlockFromCandy(bomb), 3, true, false));
            // This second list holds only the size 3 square around the wrap's current cell,
            // because the first blast's blocks were cleared from the list beforehand.
            addToMatchedBlock(block, false, 2);
            StartCoroutine(PlayClip(GamePlaySounds.instance.WrapBlastClip, 0));
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));

            // Counts are reset after the second blast, and then the columns are processed with
            // true.
            resetCountEntireBoard();
            // Unlike most combination branches, this one refills its own columns before the
            // closing check. Tag 9 with a wrap does the same. The closing check still refills
            // again if affectedColumns is not empty afterwards.
            yield return StartCoroutine(CheckAllAffectedColumns(true));

        }
        else if (FirstBlockTag == 4 && SecondBlockTag == 4)
        {
            // Rainbow+rainbow. The board-wide sweep marks empty cells and listed tags on block
            // types 42–47. DowngradeBlockEnergy runs on every cell, whether it was marked or not.
            if (GirlCharacterContainer.gameObject.activeInHierarchy)
            {
                GirlCharacterContainer.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Extreme_Happy");
            }
            chocChoc++;

            AddScore(15000, UpdatedBlocks[0]._Block.position, "-1");
            doReSwipe = false;
            doCheckForNormalCase = false;
            // Two rainbows are used up, so chocolateCounter grows by two. Every other rainbow
            // combination adds one.
            chocolateCounter += 2;

            // Set before the sweep and never cleared in this method.
            isFromTwoRainbow = true;
            // UpdatedBlocks still holds both swapped blocks here, because this branch removes
            // neither. Both go through the two counter updates with false before anything is
            // cleared.
            foreach (BlockManager block in UpdatedBlocks)
            {
                UpdateCandyCounter(block, false);
                UpdateNewCandyCounter(block, false);
            }
            // Only UpdatedBlocks[1] is marked by hand. UpdatedBlocks[0] keeps tag "4", which is
            // below 9, so the sweep below marks it only when its block type is 42 to 47.
            addToMatchedBlock(new List<BlockManager> { UpdatedBlocks[1] }, false, 2);
            // A short 0.1 s pause separates this first mark from the match-5 effect, which starts
            // on the same UpdatedBlocks[1].
            yield return new WaitForSeconds(0.1f);
            // The match-5 effect is not awaited. The 0.5 s wait gives it time before the
            // background animation and the sweep.
            StartCoroutine(callMatch5Togather(UpdatedBlocks[1]));
            yield return new WaitForSeconds(0.5f);
            // The background animation gets 2f and is not awaited. The sweep below runs in the
            // same frame in which it starts.
            StartCoroutine(BlackBgAnimForButterfly1(2f));
            // Marked cells are gathered here and handed over in one call after the whole board has
            // been visited.
            List<BlockManager> listToRemove = new List<BlockManager>();

            // _BlockList is walked as a list of rows, each a list of blocks, so every cell is
            // visited once, the two swapped cells included.
            foreach (List<BlockManager> list in _BlockList)
            {
                foreach (BlockManager block in list)
                {
                    // Both bounds are exclusive: only block types 42 to 47 can be marked.
                    if (block._BlockType > 41 && block._BlockType < 48)
                    {
                        // A null candy short-circuits before int.Parse. Tags below 9 and the
                        // listed higher tags are marked. Any other tag on these block types
                        // survives.
                        if (block._Candy == null || (int.Parse(block._Candy.tag) < 9 || int.Parse(block._Candy.tag) == 14 || int.Parse(block._Candy.tag) == 17 || int.Parse(block._Candy.tag) == 20 || int.Parse(block._Candy.tag) == 21 || int.Parse(block._Candy.tag) == 27 || int.Parse(block._Candy.tag) == 32 || int.Parse(block._Candy.tag) == 40))
                        {
                            // Example: a block type 44 cell with tag "3" is marked, and one with
                            // tag "12" is not. A type 38 cell is never marked, whatever its tag.
                            listToRemove.Add(block);
                        }
                    }
                    DowngradeBlockEnergy(block, false, false);
                }
            }
            addToMatchedBlock(listToRemove, false, 2);
            // A 0.3 s wait separates handing over the marked set from the update that processes
            // it.
            yield return new WaitForSeconds(0.3f);
            // This is the only UpdateMatchBlocks call in the method that passes true and 1. The
            // other blasts pass false and 0, or fewer arguments.
            yield return StartCoroutine(UpdateMatchBlocks(0, true, 1));
            resetCountEntireBoard();
        }
        else if (FirstBlockTag == 4 && (SecondBlockTag == 0 || SecondBlockTag == Mathf.Clamp(SecondBlockTag, 5, 7)) || ((FirstBlockTag == 0 || FirstBlockTag == Mathf.Clamp(FirstBlockTag, 5, 7)) && SecondBlockTag == 4))
        {
            // Rainbow (tag 4) with a tag 0 or tag 5–7 candy. Clamp(x, 5, 7) equals x only for 5, 6
            // or 7: Clamp(6) is 6, Clamp(8) is 7. This branch is the only combination that leaves
            // doCheckForNormalCase true, so the packed-candy pass below also runs for this swap.
            if (GirlCharacterContainer.gameObject.activeInHierarchy)
            {
                GirlCharacterContainer.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Extreme_Happy");
            }
            // doReSwipe is turned off without condition, so this swap never reverts even if both
            // colour sets turn out to be empty.
            doReSwipe = false;
            doCheckForNormalCase = true;
            chocolateCounter++;


            // candyNo starts at "1" and is replaced by the rainbow's colour digit. candyName
            // becomes the other candy's seven-character prefix, e.g. "Candy_3".
            string candyNo = "1", candyName = string.Empty;
            // block1 collects the first colour set and block2 the second. block2 targets are only
            // gathered when changedSprite is still true after the same-colour check.
            List<BlockManager> block1 = new List<BlockManager>(), block2 = new List<BlockManager>();
            // The trail origin is captured from the rainbow's candy before the board is hidden. It
            // is set in the loop below, where one block always carries tag "4".
            Vector3 butterfliesGenerarion = Vector3.zero;
            BlockManager butterfly = null;
            bool changedSprite = false;
            // Exactly one of the two blocks has tag "4" here, because swaps of two rainbows took
            // an earlier branch. The other block supplies candyName.
            foreach (BlockManager block in UpdatedBlocks)
            {
                if (block._Candy.tag == "4")
                {
                    // The origin sits one unit in front of the rainbow's candy, at z − 1, so the
                    // trails start ahead of it.
                    butterfliesGenerarion = new Vector3(block._Candy.transform.position.x, block._Candy.transform.position.y, block._Candy.transform.position.z - 1);
                    butterfly = block;
                    // The tag is cleared before the name is cut, so the rainbow is a tag "0" candy
                    // by the time any trail is spawned.
                    block._Candy.tag = "0";
                    // Everything from the first comma onward is cut off, e.g. "Candy_3,x" becomes
                    // "Candy_3". IndexOf returns -1 on a name without a comma, and Remove(-1)
                    // throws, so rainbow names must contain one.
                    block._Candy.name = block._Candy.name.Remove(block._Candy.name.IndexOf(','));
                    // A rainbow still showing "butterflyMain" clears one colour. Any other sprite
                    // means it also carries a colour, so two colour sets (block1 and block2) are
                    // cleared.
                    if (!block._Candy.transform.GetComponent<tk2dSprite>().CurrentSprite.name.Equals("butterflyMain"))
                    {
                        // changedSprite can still be turned off further down if both colours are
                        // the same.
                        changedSprite = true;
                        block2.Add(block);
                    }
                    else
                    {
                        block1.Add(block);
                    }
                    // Read after the cut, so "Candy_5" followed by a comma yields "5". If the
                    // comma sits at index 6, the cut name is too short and Substring throws.
                    candyNo = block._Candy.name.Substring(6, 1);
                }
                else
                {
                    // The other block's name is cut to its first seven characters, for example
                    // "Candy_2" from any longer name. A shorter name makes Substring throw.
                    candyName = block._Candy.name.Substring(0, 7);
                }
            }
            // If the swapped candy already has the rainbow's own colour, the two sets would be the
            // same, so the single-set path is used.
            if (candyName.Equals("Candy_" + candyNo))
            {
                changedSprite = false;
            }
            // Started without awaiting. It runs alongside the lookups and the hiding that follow
            // in this frame.
            StartCoroutine(BlackBgAnimForButterfly());
            if (changedSprite)
            {
                // This flag is written to PlayerPrefs and saved at once, so it persists across
                // sessions.
                PlayerPrefs.SetInt("RainbowUsedChangedSprite", 1);
                PlayerPrefs.Save();
                // With two sets, block1 receives every candy of the rainbow's own colour and
                // block2 every candy of the swapped candy's colour. Both are built from the digit
                // and name found above.
                block1.AddRange(GetAllSameTypedObject("Candy_" + candyNo));
                block2.AddRange(GetAllSameTypedObject(candyName));
            }
            else
            {
                // With one set, block1 receives only the swapped candy's colour, after the rainbow
                // that was added to it first.
                block1.AddRange(GetAllSameTypedObject(candyName));
            }
            // The rainbow block was added by hand before the lookups, and the lookups may return
            // it again. Distinct keeps each block once, so it is not scored or cleared twice.
            block1 = block1.Distinct().ToList();
            block2 = block2.Distinct().ToList();
            // Every board decoration is hidden, and so is every candy that is not a target.
            // Candies in the colour-blast, jar, counter and lock containers stay visible, so only
            // the targets stand out during the trails.
            foreach (List<BlockManager> list in _BlockList)
            {
                foreach (BlockManager block in list)
                {
                    // Unlike "bears" and "worms", "root" is not null-checked, so every block on
                    // the board needs a child with that name.
                    block._Block.Find("root").gameObject.SetActive(false);
                    if (block._Block.Find("bears") != null)
                    {
                        block._Block.Find("bears").gameObject.SetActive(false);
                    }
                    if (block._Block.Find("worms") != null)
                    {
                        block._Block.Find("worms").gameObject.SetActive(false);
                    }
                    if (!block1.Contains(block) && !block2.Contains(block) && !colorBlastContainer.Contains(block._Candy) && !jarContainer.Contains(block._Candy) && !counterObjContainer.Contains(block._Candy) && !LockContainer.Contains(block._Candy) && block._Candy != null)
                    {
                        block._Candy.SetActive(false);
                    }
                }
            }
            // id stays "1" for the whole first set. It is passed to every block1 trail and to the
            // block1 score, whatever colour the targets have.
            string id = "1";
            // foundId is only read in the second-set loop, which takes its id from the first
            // usable candy there.
            bool foundId = false;
            // block1 may hold the rainbow block itself. More than one entry is needed before the
            // trail sound and the 1 s wait are used.
            if(block1.Count > 1)
            {
                // The trail sound depends on the same count as the wait below, so a set holding
                // only the rainbow plays neither.
                StartCoroutine(PlayClip(GamePlaySounds.instance.match5TrailSound, 0));
            }            
            // No yield happens inside this loop, so all trails are spawned in the same frame and
            // fly together.
            foreach (BlockManager block in block1)
            {
                // The rainbow is the source of the trails, so it gets none aimed at itself.
                if(block._Candy != null && block != butterfly)
                {
                    // The colour digit is parsed to an int only to build the pool name. A
                    // non-digit at index 6 makes int.Parse throw.
                    int _id = int.Parse(block._Candy.name.Substring(6, 1));

                    // Each colour has its own pooled trail. For example, digit 3 spawns "five
                    // match trail-3".
                    Transform butterfliesRelatedTrail = ParticleSpawner.ParticlePool.Spawn("five match trail-" + _id);
                    // Every trail starts at the saved origin in front of the rainbow, not at its
                    // own target.
                    butterfliesRelatedTrail.position = new Vector3(butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z);
                    // A new SlerpTest1 is added to the spawned trail and started towards the
                    // target's x and y. The trail keeps its own z, so the path stays in one depth
                    // plane.
                    butterfliesRelatedTrail.gameObject.AddComponent<SlerpTest1>().startAnimation(butterfliesRelatedTrail.position, new Vector3(block._Candy.transform.position.x, block._Candy.transform.position.y, butterfliesRelatedTrail.position.z));


                    // butterEndAnim is started once per target and not awaited. This call passes
                    // no extra arguments, unlike the wrap, stripe and tag 27 rainbow branches.
                    StartCoroutine(butterEndAnim(butterfliesRelatedTrail, id, block));
                }
            }
            // The 1 s wait lets the trails reach their targets before the targets are cleared. A
            // single-entry list skips it.
            if(block1.Count > 1)
            {
                yield return new WaitForSeconds(1f);
            }

            // 50 points per block in the set, e.g. 12 blocks score 600.
            AddScore(block1.Count * 50, UpdatedBlocks[0]._Block.position, id);
            // The third argument is 20 for the first colour set and 0 for the second, against 2 in
            // the other blasts.
            addToMatchedBlock(block1, false, 20);
            // Awaited, so the first set is cleared before the second set's trails start.
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));
            // The second colour set is resolved only after the first has been cleared and updated.
            if (changedSprite)
            {
                // Cleared again before the second set, as in the wrap+wrap branch.
                doneCheckingForStar = false;
                // Reset here so the loop below takes id from its own first usable candy.
                foundId = false;
                // In this branch the second set always plays the trail sound and waits 1 s. The
                // first set does so only with more than one entry.
                StartCoroutine(PlayClip(GamePlaySounds.instance.match5TrailSound, 0));
                foreach (BlockManager block in block2)
                {
                    if (block._Candy != null && block != butterfly)
                    {
                        if (!foundId)
                        {
                            foundId = true;
                            // From here on, every trail of the second set and its score use this
                            // one digit. For example, if the first target is "Candy_2", all of
                            // them carry "2".
                            id = block._Candy.name.Substring(6, 1);
                        }
                        int _id = int.Parse(block._Candy.name.Substring(6, 1));

                        Transform butterfliesRelatedTrail = ParticleSpawner.ParticlePool.Spawn("five match trail-" + _id);
                        butterfliesRelatedTrail.position = new Vector3(butterfliesGenerarion.x, butterfliesGenerarion.y, butterfliesGenerarion.z);
                        butterfliesRelatedTrail.gameObject.AddComponent<SlerpTest1>().startAnimation(butterfliesRelatedTrail.position, new Vector3(block._Candy.transform.position.x, block._Candy.transform.position.y, butterfliesRelatedTrail.position.z));


                        // The id passed here is the shared first digit, while the pool name above
                        // still uses each candy's own digit.
                        StartCoroutine(butterEndAnim(butterfliesRelatedTrail, id, block));
                    }
                }
                yield return new WaitForSeconds(1f);
                // Scored at 50 per entry, so 8 entries give 400. The count includes the rainbow
                // block when it was added to this set.
                AddScore(block2.Count * 50, UpdatedBlocks[0]._Block.position, id);
                // The second set is handed over with 0 as the third argument, not the 20 used for
                // block1.
                addToMatchedBlock(block2, false, 0);
                yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));
            }

            // Undoes the hiding above. Cleared targets in block1 and block2 are left inactive.
            foreach (List<BlockManager> list in _BlockList)
            {
                foreach (BlockManager block in list)
                {
                    // Every decoration hidden earlier is shown again for all blocks, including
                    // blocks whose candy was cleared.
                    block._Block.Find("root").gameObject.SetActive(true);
                    if (block._Block.Find("bears") != null)
                    {
                        block._Block.Find("bears").gameObject.SetActive(true);
                    }
                    if (block._Block.Find("worms") != null)
                    {
                        block._Block.Find("worms").gameObject.SetActive(true);
                    }
                    // Only candies outside both sets are shown again. Candies hidden for not being
                    // targets come back here, while cleared targets stay inactive.
                    if (!block1.Contains(block) && !block2.Contains(block) && block._Candy != null)
                    {
                        block._Candy.SetActive(true);
                    }
                }
            }
           
            // Counts are reset once after both colour sets have been resolved.
            resetCountEntireBoard();
        }
        else if ((FirstBlockTag == 3 && SecondBlockTag == 4) || (FirstBlockTag == 4 && SecondBlockTag == 3))
        {
            // Wrap (3) with rainbow (4). Every tag 0 candy that matches the wrap's name is sent a
            // trail in "bomb" mode.
            if (GirlCharacterContainer.gameObject.activeInHierarchy)
            {
                GirlCharacterContainer.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Extreme_Happy");
            }
            wrapChoc++;

            AddScore(1500, UpdatedBlocks[0]._Block.position, "-1");
            doReSwipe = false;
            doCheckForNormalCase = false;
            wrapCounter++;
            chocolateCounter++;


            // Set when the rainbow carries a colour of its own, which adds a second target set
            // drawn from the rainbow's name.
            bool changedSprite = false;
            // The rainbow is whichever side has tag 4, and the wrap is the other side.
            BlockManager Rainbow = UpdatedBlocks[FirstBlockTag == 4 ? 0 : 1];
            BlockManager wrap = UpdatedBlocks[FirstBlockTag == 4 ? 1 : 0];
            // The rainbow is reset to tag "0" and its name is cut at the first comma, so
            // rainbowName below is the plain colour name.
            Rainbow._Candy.tag = "0";
            Rainbow._Candy.name = Rainbow._Candy.name.Remove(Rainbow._Candy.name.IndexOf(','));
            // Both swapped blocks are appended to the shared affectedBlock list. This method never
            // removes them again.
            affectedBlock.Add(wrap);
            affectedBlock.Add(Rainbow);
            // The wrap is taken out of the caller's list, so the final addToMatchedBlock clears
            // only the rainbow. doReSwipe is already false, so the revert path, which needs two
            // entries, is never reached.
            UpdatedBlocks.Remove(wrap);


            // Any rainbow sprite other than "butterflyMain" also targets the rainbow's own colour
            // in block2.
            if (!Rainbow._Candy.transform.GetComponent<tk2dSprite>().CurrentSprite.name.Equals("butterflyMain"))
            {
                changedSprite = true;
                PlayerPrefs.SetInt("RainbowUsedChangedSprite", 1);
                PlayerPrefs.Save();
            }
            // The wrap's full name is passed, not a seven-character prefix as in the rainbow+plain
            // branch.
            var candyName = wrap._Candy.name;
            // Captured after the comma cut, so the second set is matched against the rainbow's
            // plain name.
            var rainbowName = Rainbow._Candy.name;
            StartCoroutine(BlackBgAnimForButterfly());
            List<BlockManager> block1 = new List<BlockManager>(), block2 = new List<BlockManager>();
            // Full scan. A cell goes into block2 only if it failed the wrap-name test, so no block
            // is in both sets. Only tag 0 candies are kept, so special pieces of the matching
            // colour are not targets.
            for (int counter1 = 0; counter1 < TotalRowCount; counter1++)
            {
                // Rows run to TotalRowCount and columns to TotalColumnCount, indexing
                // _BlockList[row][column].
                for (int counter2 = 0; counter2 < TotalColumnCount; counter2++)
                {
                    // Equals skips only the rainbow's cell. The wrap's own cell is still tested,
                    // but its tag is still "3", so the tag "0" filter keeps it out of both sets.
                    if (!_BlockList[counter1][counter2].Equals(Rainbow))
                    {
                        if (AddToListIfValidAndMatch(_BlockList[counter1][counter2], candyName))
                        {
                            if (_BlockList[counter1][counter2]._Candy != null && _BlockList[counter1][counter2]._Candy.tag == "0")
                                block1.Add(_BlockList[counter1][counter2]);
                        }
                        else if (changedSprite && AddToListIfValidAndMatch(_BlockList[counter1][counter2], rainbowName))
                        {
                            if (_BlockList[counter1][counter2]._Candy != null && _BlockList[counter1][counter2]._Candy.tag == "0")
                                block2.Add(_BlockList[counter1][counter2]);
                        }
                    }
                }
            }

            // This is the same hiding pass as in the rainbow+plain branch. It is applied after
            // both target sets are known.
            foreach (List<BlockManager> list in _BlockList)
            {
                foreach (BlockManager candy in list)
                {
                    candy._Block.Find("root").gameObject.SetActive(false);
                    if (candy._Block.Find("bears") != null)
                    {
                        candy._Block.Find("bears").gameObject.SetActive(false);
                    }

                    if (candy._Block.Find("worms") != null)
                    {
                        candy._Block.Find("worms").gameObject.SetActive(false);
                    }
                    if (!block1.Contains(candy) && !block2.Contains(candy) && !colorBlastContainer.Contains(candy._Candy) && !jarContainer.Contains(candy._Candy) && !counterObjContainer.Contains(candy._Candy) && !LockContainer.Contains(candy._Candy) && candy._Candy != null)
                    {
                        candy._Candy.SetActive(false);
                    }
                }
            }
            // Entries were added only with a non-null candy, and no yield in this method runs
            // between the scan and this loop, so _Candy is read here without a check.
            foreach (BlockManager candy in block1)
            {
                // num keeps the colour digit as a string for butterEndAnim, while _id holds the
                // same digit as an int for the pool name.
                var num = candy._Candy.name.Substring(6, 1);
                int _id = int.Parse(candy._Candy.name.Substring(6, 1));
                Transform butterfliesRelatedTrail = ParticleSpawner.ParticlePool.Spawn("five match trail-" + _id);
                // z − 5 puts the trail in front of the board. The target z is offset again from
                // the trail's z.
                butterfliesRelatedTrail.position = new Vector3(Rainbow._Block.position.x, Rainbow._Block.position.y, Rainbow._Block.position.z - 5f);
                // Trace: with the rainbow's block at z 0, the trail starts at −5 and flies to −10,
                // so it moves further forward as it travels.
                butterfliesRelatedTrail.gameObject.AddComponent<SlerpTest1>().startAnimation(butterfliesRelatedTrail.position, new Vector3(candy._Candy.transform.position.x, candy._Candy.transform.position.y, butterfliesRelatedTrail.position.z - 5f));
                // Each target gets its own colour digit. The last argument is "bomb" here,
                // "stripe" for stripe+rainbow and "plus" for tag 27+rainbow.
                StartCoroutine(butterEndAnim(butterfliesRelatedTrail, num, candy, true, "bomb"));
            }
            // This branch plays no trail sound for block1, only for block2. It waits 1 s only when
            // more than one target was found.
            if(block1.Count > 1)
            {
                yield return new WaitForSeconds(1f);
            }
            // Only entered when the rainbow carries its own colour. block2 was filled in the same
            // scan and holds no block1 entries.
            if (changedSprite)
            {
                doneCheckingForStar = false;
                var foundId = false;
                string id = string.Empty;
                StartCoroutine(PlayClip(GamePlaySounds.instance.match5TrailSound, 0));
                foreach (BlockManager candy in block2)
                {
                    // In the block2 loops every trail gets the first candy's digit (id), while
                    // block1 trails use each candy's own digit.
                    if (candy._Candy != null && candy != Rainbow)
                    {
                        // The first usable candy in block2 fixes id for every trail in the loop.
                        if (!foundId)
                        {
                            foundId = true;
                            id = candy._Candy.name.Substring(6, 1);
                        }
                        int _id = int.Parse(candy._Candy.name.Substring(6, 1));
                        Transform butterfliesRelatedTrail = ParticleSpawner.ParticlePool.Spawn("five match trail-" + _id);
                        butterfliesRelatedTrail.position = new Vector3(Rainbow._Block.position.x, Rainbow._Block.position.y, Rainbow._Block.position.z - 5f);
                        butterfliesRelatedTrail.gameObject.AddComponent<SlerpTest1>().startAnimation(butterfliesRelatedTrail.position, new Vector3(candy._Candy.transform.position.x, candy._Candy.transform.position.y, butterfliesRelatedTrail.position.z - 5f));
                        StartCoroutine(butterEndAnim(butterfliesRelatedTrail, id, candy, true, "bomb"));
                    }
                }
                // The 1 s wait here is unconditional, even if block2 is empty.
                yield return new WaitForSeconds(1f);
            }
            // All decorations come back, and every non-target candy is shown again, before the
            // final clear.
            foreach (List<BlockManager> list in _BlockList)
            {
                foreach (BlockManager candy in list)
                {
                    candy._Block.Find("root").gameObject.SetActive(true);
                    if (candy._Block.Find("bears") != null)
                    {
                        candy._Block.Find("bears").gameObject.SetActive(true);
                    }
                    if (candy._Block.Find("worms") != null)
                    {
                        candy._Block.Find("worms").gameObject.SetActive(true);
                    }
                    if (!block1.Contains(candy) && !block2.Contains(candy) && candy._Candy != null)
                    {
                        candy._Candy.SetActive(true);
                    }
                }
            }

            // After the wrap was removed, UpdatedBlocks holds only the rainbow.
            addToMatchedBlock(UpdatedBlocks, false, 2);
            // Awaited, so the rainbow's clear completes before counts are reset. The target sets
            // are not passed to addToMatchedBlock anywhere in this branch.
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));
            resetCountEntireBoard();

        }
        else if ((FirstBlockTag == 3 && (SecondBlockTag == 1 || SecondBlockTag == 2)) || ((FirstBlockTag == 1 || FirstBlockTag == 2) && SecondBlockTag == 3))
        {
            // Stripe (1 or 2) with wrap (3). A themed copy of the stripe is enlarged and shaken,
            // then both line modes fire from UpdatedBlocks[1], 0.5 s apart.
            InputController.instance.DisableInput();

            // Input was disabled on the line above. This method contains no call that enables it
            // again.
            if (GirlCharacterContainer.gameObject.activeInHierarchy)
            {
                GirlCharacterContainer.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Extreme_Happy");
            }
            stripeWrap++;

            AddScore(7000, UpdatedBlocks[0]._Block.position, "-1");
            doReSwipe = false;
            doCheckForNormalCase = false;
            wrapCounter++;
            stripeCounter++;

            // The stripe is whichever side is not tag 3.
            int StripePosition = FirstBlockTag == 3 ? 1 : 0;
            // The stripe's tag is read before both tags are set to "0", because the sprite choice
            // below needs it: tag 2 picks Side and anything else picks Up.
            int candyTag = int.Parse(UpdatedBlocks[StripePosition]._Candy.tag);
            UpdatedBlocks[0]._Candy.tag = "0";
            UpdatedBlocks[1]._Candy.tag = "0";

            // The enlarged copy is a new instance loaded by the stripe candy's name, not the board
            // candy itself, so scaling and shaking it leave the real candy untouched.
            GameObject candyToScale;
            // && binds tighter than ||, so the themed prefab is used when the colour digit is
            // ThemedCandyNo and either a special episode is running (with a non-null
            // EpisodeScreenManager) or _SpecialModeTesting is set.
            if (UpdatedBlocks[StripePosition]._Candy.name.Substring(6, 1) == ThemedCandyNo && (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting))
            {
                // Resources.Load returns null when no prefab exists at this path, and the cast
                // then yields null. Every candy name, and its "_T" form for themed candies, needs
                // a prefab under Prefabs/GamePlay.
                candyToScale = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/" + UpdatedBlocks[StripePosition]._Candy.name + "_T"));
            }
            else
            {
                // Example: a stripe candy named "Candy_4" loads "Prefabs/GamePlay/Candy_4". In the
                // themed case the same name with "_T" is loaded instead.
                candyToScale = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/" + UpdatedBlocks[StripePosition]._Candy.name));
            }
            // Parented to the GamePlay object. It is destroyed 0.8 s later, after the 0.2 s and
            // 0.6 s waits.
            candyToScale.transform.SetParent(transform);
            // The stripe's current sprite decides the copy's look. A "_Wrapper" sprite is copied
            // as a wrapper, and anything else becomes a stripe.
            if (UpdatedBlocks[StripePosition]._Candy.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("_Wrapper"))
            {
                // The suffix is appended to the copy's own current sprite name. For example, a
                // prefab sprite named "Candy_4" becomes "Candy_4_Wrapper".
                candyToScale.GetComponent<tk2dSprite>().SetSprite(candyToScale.GetComponent<tk2dSprite>().CurrentSprite.name + "_Wrapper");
            }
            else
            {
                if (UpdatedBlocks[StripePosition]._Candy.name.Substring(6, 1) == ThemedCandyNo && (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting))
                {
                    // Themed copies use fixed sprite names built from ThemedCandyNo rather than
                    // appending to the prefab's sprite.
                    if (candyTag == 2)
                    {
                        candyToScale.GetComponent<tk2dSprite>().SetSprite("Candy_" + ThemedCandyNo + "_Stripe_Side_T");
                    }
                    else
                    {
                        candyToScale.GetComponent<tk2dSprite>().SetSprite("Candy_" + ThemedCandyNo + "_Stripe_Up_T");
                    }
                }
                else
                {
                    if (candyTag == 2)
                    {
                        // Non-themed copies append "_Stripe_Side" for tag 2 and "_Stripe_Up" for
                        // tag 1 to the prefab's sprite name.
                        candyToScale.GetComponent<tk2dSprite>().SetSprite(candyToScale.GetComponent<tk2dSprite>().CurrentSprite.name + "_Stripe_Side");
                    }
                    else
                    {
                        candyToScale.GetComponent<tk2dSprite>().SetSprite(candyToScale.GetComponent<tk2dSprite>().CurrentSprite.name + "_Stripe_Up");
                    }
                }
            }
            // Layer 5 is Unity's built-in UI layer.
            candyToScale.layer = 5;
            // z − 0.1 draws the enlarged copy just in front of the real candy.
            candyToScale.transform.position = new Vector3(UpdatedBlocks[StripePosition]._Candy.transform.position.x, UpdatedBlocks[StripePosition]._Candy.transform.position.y, UpdatedBlocks[StripePosition]._Candy.transform.position.z - 0.1f);

            // The copy sits unscaled for 0.2 s before the dark background, the growth and the
            // shake start together.
            yield return new WaitForSeconds(0.2f);
            // BlackBgAnim is not awaited. It runs alongside the growth and the line blasts.
            StartCoroutine(BlackBgAnim());
            iTween.ScaleTo(candyToScale, iTween.Hash("x", 2f, "y", 2f, "time", 0.2f, "easeType", iTween.EaseType.easeOutCirc));
            // The shake moves the copy by up to 0.15 on x and y, starting 0.1 s in and running
            // once.
            iTween.ShakePosition(candyToScale, iTween.Hash("delay", 0.1f, "x", 0.15f, "y", 0.15f, "speed", 0.3f, "easeType", iTween.EaseType.easeOutCirc, "loopType", iTween.LoopType.none));
            // 0.6 s covers the 0.2 s scale and the shake, which starts after a 0.1 s delay.
            yield return new WaitForSeconds(.6f);
            // Destroyed right after the wait and before any line is fired, so the copy never
            // overlaps the blast.
            Destroy(candyToScale);

            List<BlockManager> BlockList = new List<BlockManager>();
            // Mode 4 is the line an Up stripe (tag 1) fires and mode 5 the one a Side stripe
            // fires, as in the tag 9 and tag 27 branches below.
            BlockList.AddRange(GetEntireLineByBlock(UpdatedBlocks[1], 4, true));
            // The first line is only handed over here. It is processed together with the second
            // line by the single awaited update below.
            addToMatchedBlock(BlockList, false, 2);
            StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5, 0));
            // 0.5 s separates the two line sounds and hand-overs.
            yield return new WaitForSeconds(.5f);
            // The list is emptied and reused for the second line.
            BlockList.Clear();

            // Both lines start from UpdatedBlocks[1], whichever side held the stripe.
            // StripePosition only affects the enlarged copy.
            BlockList.AddRange(GetEntireLineByBlock(UpdatedBlocks[1], 5, true));
            addToMatchedBlock(BlockList, false, 2);
            StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5, 0));
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));
            resetCountEntireBoard();
            // A last 0.1 s pause before leaving the branch. The tag 27 with wrap and tag 27 with
            // tag 27 branches end the same way.
            yield return new WaitForSeconds(0.1f);


        }
        else if ((FirstBlockTag == 4 && (SecondBlockTag == 1 || SecondBlockTag == 2)) || ((FirstBlockTag == 1 || FirstBlockTag == 2) && SecondBlockTag == 4))
        {

            // Stripe (1 or 2) with rainbow (4). This is the same flow as wrap+rainbow, but trails
            // run in "stripe" mode and the stripe is removed from UpdatedBlocks.
            if (GirlCharacterContainer.gameObject.activeInHierarchy)
            {
                GirlCharacterContainer.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Extreme_Happy");
            }
            stripeChoc++;

            AddScore(1500, UpdatedBlocks[0]._Block.position, "-1");
            doReSwipe = false;
            doCheckForNormalCase = false;
            stripeCounter++;
            chocolateCounter++;

            bool changedSprite = false;
            // As in wrap+rainbow, the rainbow is the tag 4 side. The stripe keeps its tag 1 or 2,
            // so it fails the tag "0" filter in the scan.
            BlockManager Rainbow = UpdatedBlocks[FirstBlockTag == 4 ? 0 : 1];
            BlockManager stripe = UpdatedBlocks[FirstBlockTag == 4 ? 1 : 0];
            Rainbow._Candy.tag = "0";
            Rainbow._Candy.name = Rainbow._Candy.name.Remove(Rainbow._Candy.name.IndexOf(','));
            affectedBlock.Add(stripe);
            affectedBlock.Add(Rainbow);
            // Removing the stripe leaves only the rainbow in the caller's list for the final
            // clear.
            UpdatedBlocks.Remove(stripe);


            if (!Rainbow._Candy.transform.GetComponent<tk2dSprite>().CurrentSprite.name.Equals("butterflyMain"))
            {
                changedSprite = true;
                PlayerPrefs.SetInt("RainbowUsedChangedSprite", 1);
                PlayerPrefs.Save();
            }
            // The stripe's full name is the first colour name, as the wrap's is in wrap+rainbow.
            var candyName = stripe._Candy.name;
            var rainbowName = Rainbow._Candy.name;
            StartCoroutine(BlackBgAnimForButterfly());
            List<BlockManager> block1 = new List<BlockManager>(), block2 = new List<BlockManager>();
            for (int counter1 = 0; counter1 < TotalRowCount; counter1++)
            {
                for (int counter2 = 0; counter2 < TotalColumnCount; counter2++)
                {
                    if (!_BlockList[counter1][counter2].Equals(Rainbow))
                    {
                        if (AddToListIfValidAndMatch(_BlockList[counter1][counter2], candyName))
                        {
                            if (_BlockList[counter1][counter2]._Candy != null && _BlockList[counter1][counter2]._Candy.tag == "0")
                                block1.Add(_BlockList[counter1][counter2]);
                        }
                        else if (changedSprite && AddToListIfValidAndMatch(_BlockList[counter1][counter2], rainbowName))
                        {
                            if (_BlockList[counter1][counter2]._Candy != null && _BlockList[counter1][counter2]._Candy.tag == "0")
                                block2.Add(_BlockList[counter1][counter2]);
                        }
                    }
                }
            }


            foreach (List<BlockManager> list in _BlockList)
            {
                foreach (BlockManager candy in list)
                {
                    candy._Block.Find("root").gameObject.SetActive(false);
                    if (candy._Block.Find("bears") != null)
                    {
                        candy._Block.Find("bears").gameObject.SetActive(false);
                    }
                    if (candy._Block.Find("worms") != null)
                    {
                        candy._Block.Find("worms").gameObject.SetActive(false);
                    }
                    if (!block1.Contains(candy) && !block2.Contains(candy) && !colorBlastContainer.Contains(candy._Candy) && !jarContainer.Contains(candy._Candy) && !counterObjContainer.Contains(candy._Candy) && !LockContainer.Contains(candy._Candy) && candy._Candy != null)
                    {
                        candy._Candy.SetActive(false);
                    }
                }
            }

            foreach (BlockManager candy in block1)
            {
                var num = candy._Candy.name.Substring(6, 1);
                int _id = int.Parse(candy._Candy.name.Substring(6, 1));
                Transform butterfliesRelatedTrail = ParticleSpawner.ParticlePool.Spawn("five match trail-" + _id);
                butterfliesRelatedTrail.position = new Vector3(Rainbow._Block.position.x, Rainbow._Block.position.y, Rainbow._Block.position.z - 5f);
                butterfliesRelatedTrail.gameObject.AddComponent<SlerpTest1>().startAnimation(butterfliesRelatedTrail.position, new Vector3(candy._Candy.transform.position.x, candy._Candy.transform.position.y, butterfliesRelatedTrail.position.z - 5f));
                // Each block1 trail ends in "stripe" mode with its own colour digit.
                StartCoroutine(butterEndAnim(butterfliesRelatedTrail, num, candy, true, "stripe"));
            }
            // As in wrap+rainbow, no trail sound plays for block1, and the wait is skipped for a
            // single target.
            if(block1.Count > 1)
            {
                yield return new WaitForSeconds(1f);
            }

            if (changedSprite)
            {
                doneCheckingForStar = false;
                var foundId = false;
                string id = string.Empty;
                StartCoroutine(PlayClip(GamePlaySounds.instance.match5TrailSound, 0));
                foreach (BlockManager candy in block2)
                {
                    if (candy._Candy != null && candy != Rainbow)
                    {
                        if (!foundId)
                        {
                            foundId = true;
                            id = candy._Candy.name.Substring(6, 1);

                        }
                        int _id = int.Parse(candy._Candy.name.Substring(6, 1));
                        Transform butterfliesRelatedTrail = ParticleSpawner.ParticlePool.Spawn("five match trail-" + _id);
                        butterfliesRelatedTrail.position = new Vector3(Rainbow._Block.position.x, Rainbow._Block.position.y, Rainbow._Block.position.z - 5f);
                        butterfliesRelatedTrail.gameObject.AddComponent<SlerpTest1>().startAnimation(butterfliesRelatedTrail.position, new Vector3(candy._Candy.transform.position.x, candy._Candy.transform.position.y, butterfliesRelatedTrail.position.z - 5f));
                        StartCoroutine(butterEndAnim(butterfliesRelatedTrail, id, candy, true, "stripe"));
                    }
                }
                yield return new WaitForSeconds(1f);
            }

            // Restores every decoration and every non-target candy, as in the other rainbow
            // branches.
            foreach (List<BlockManager> list in _BlockList)
            {
                foreach (BlockManager candy in list)
                {
                    candy._Block.Find("root").gameObject.SetActive(true);
                    if (candy._Block.Find("bears") != null)
                    {
                        candy._Block.Find("bears").gameObject.SetActive(true);
                    }
                    if (candy._Block.Find("worms") != null)
                    {
                        candy._Block.Find("worms").gameObject.SetActive(true);
                    }
                    if (!block1.Contains(candy) && !block2.Contains(candy) && candy._Candy != null)
                    {
                        candy._Candy.SetActive(true);
                    }
                }
            }
            foreach (List<BlockManager> list in _BlockList)
            {
                foreach (BlockManager candy in list)
                {
                    candy._Block.Find("root").gameObject.SetActive(true);
                    if (candy._Block.Find("bears") != null)
                    {
                        candy._Block.Find("bears").gameObject.SetActive(true);
                    }
                    if (candy._Block.Find("worms") != null)
                    {
                        candy._Block.Find("worms").gameObject.SetActive(true);
                    }
                    if (!block1.Contains(candy) && !block2.Contains(candy) && candy._Candy != null)
                    {
                        candy._Candy.SetActive(true);
                    }
                }
            }

            // Only the rainbow is cleared by this call, because the stripe was removed from
            // UpdatedBlocks above.
            addToMatchedBlock(UpdatedBlocks, false, 2);
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));
            resetCountEntireBoard();
        }
        else if ((FirstBlockTag == Mathf.Clamp(FirstBlockTag, 12, 14) || FirstBlockTag == 22 || FirstBlockTag == 25 || FirstBlockTag == 30 || FirstBlockTag == 24 || FirstBlockTag == 28 || FirstBlockTag == 29 || FirstBlockTag == 16 || FirstBlockTag == 41 || FirstBlockTag == 17 || FirstBlockTag == 19 || FirstBlockTag == 0 || FirstBlockTag == Mathf.Clamp(FirstBlockTag, 5, 8)) && (SecondBlockTag == 1 || SecondBlockTag == 2 || SecondBlockTag == 3) ||
            ((FirstBlockTag == 1 || FirstBlockTag == 2 || FirstBlockTag == 3) && (SecondBlockTag == Mathf.Clamp(SecondBlockTag, 12, 14) || SecondBlockTag == 22 || SecondBlockTag == 25 || SecondBlockTag == 30 || SecondBlockTag == 24 || SecondBlockTag == 28 || SecondBlockTag == 29 || SecondBlockTag == 41 || SecondBlockTag == 16 || SecondBlockTag == 17 || SecondBlockTag == 19 || SecondBlockTag == 0 || SecondBlockTag == Mathf.Clamp(SecondBlockTag, 5, 8))))
        {
            // Reached when a stripe, wrap or tag 1–3 piece is swapped with a tag 0, 5–8, 12–14 or
            // listed special. Index selects the side holding tag 1, 2 or 3. This branch leaves
            // doReSwipe and doCheckForNormalCase unchanged, so the packed-candy pass can also run,
            // and a swap without a match still reverts.
            int Index = FirstBlockTag == 1 || FirstBlockTag == 2 || FirstBlockTag == 3 ? 0 : 1;
            // The search starts from the side holding tag 1, 2 or 3. An empty result skips all
            // clearing below and leaves doReSwipe untouched, so the packed-candy pass and the
            // closing check decide the outcome.
            var MatchBlockList = GetAllMatchedAdjacentCandys(UpdatedBlocks[Index]);

            // The colour digit of the special piece labels every score in this branch.
            var id = UpdatedBlocks[Index]._Candy.name.Substring(6, 1);
            // allKey starts true and is cleared by any counted candy whose tag is not "14".
            bool allKey = true;
            // count is the number of matched neighbours that hold a candy. The swapped block is
            // not counted.
            int count = 0;
            // totalCount only grows for candies with a "candyCount" child, so plain candies add
            // nothing to it.
            int totalCount = 0;
            // A candy with a "candyCount" child adds its shown number plus one. The first
            // character of the text is skipped, e.g. "x3" adds 3 + 1 = 4. Text that does not parse
            // still adds 1, and empty text makes Substring(1) throw.
            if (UpdatedBlocks[Index]._Candy.transform.Find("candyCount") != null)
            {
                EasyFontTextMesh tempCount = UpdatedBlocks[Index]._Candy.transform.Find("candyCount").GetComponent<EasyFontTextMesh>();
                int tempValue = 0;
                // TryParse guards the sum: text such as "xA" adds nothing beyond the +1 below.
                bool isTempValue = int.TryParse(tempCount.text.Substring(1), out tempValue);
                if (isTempValue)
                {
                    // The text is parsed a second time here. The value equals tempValue from the
                    // TryParse above.
                    totalCount += int.Parse(tempCount.text.Substring(1));
                }
                totalCount++;
            }
            foreach (List<BlockManager> block in MatchBlockList)
            {
                foreach (BlockManager _block in block)
                {
                    // Neighbours without a candy are skipped entirely. They neither count nor
                    // clear allKey.
                    if (_block._Candy != null)
                    {
                        count++;
                        if (_block._Candy.transform.Find("candyCount") != null)
                        {
                            EasyFontTextMesh tempCount = _block._Candy.transform.Find("candyCount").GetComponent<EasyFontTextMesh>();
                            int tempValue = 0;
                            bool isTempValue = int.TryParse(tempCount.text.Substring(1), out tempValue);
                            if (isTempValue)
                            {
                                totalCount += int.Parse(tempCount.text.Substring(1));
                            }
                            totalCount++;
                        }
                        // allKey stays true only if every counted candy has tag "14". With no
                        // matched candies it also stays true, but count is 0 and no bonus is paid.
                        if (_block._Candy.tag != "14")
                        {
                            allKey = false;
                        }
                    }
                }
            }
            // At least two matched candies and a combined count above 2 are needed. The animation
            // also needs the swapped candy to be tag 0 with a colour whose zero-based index (digit
            // − 1) is in orderNo.
            if (count > 1 && totalCount > 2)
            {
                if (UpdatedBlocks[Index]._Candy != null && UpdatedBlocks[Index]._Candy.tag == "0" && orderNo.Contains(int.Parse(UpdatedBlocks[Index]._Candy.name.Substring(6, 1)) - 1))
                {
                    if (GirlCharacterContainer.gameObject.activeInHierarchy)
                    {
                        GirlCharacterContainer.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Extreme_Happy");
                    }
                    AnimateMatchedCount(UpdatedBlocks[Index]._Block.position, id, totalCount);
                }
            }
            // All-tag-14 bonus: 2 candies score 1000, 3 score 2000 and 4 score 2500. Other counts
            // score nothing. The score is placed at the world origin.
            if (allKey)
            {
                if (count == 2)
                {
                    var score = 1000;
                    AddScore(score, new Vector3(), id);
                }
                else if (count == 3)
                {
                    var score = 2000;
                    AddScore(score, new Vector3(), id);

                }
                else if (count == 4)
                {
                    var score = 2500;
                    AddScore(score, new Vector3(), id);
                }
            }
            // MatchBlockList holds one list per direction of matching neighbours. The swapped
            // block is not part of it.
            if (MatchBlockList.Count > 0)
            {
                // One group means every neighbour lies in one direction. Its length picks between
                // a plain three, a four, and a five or longer.
                if (MatchBlockList.Count == 1)
                {
                    // Two neighbours plus the swapped block make a plain three. The swapped block
                    // is added to the group so it is cleared with it.
                    if (MatchBlockList[0].Count == 2)
                    {

                        // bList is the three blocks including the swapped one. It is used only for
                        // AddCountInAdjacents and the positive-area test.
                        List<BlockManager> bList = new List<BlockManager>();
                        foreach (List<BlockManager> lBlock in MatchBlockList)
                        {
                            for (int iCount = 0; iCount < lBlock.Count; iCount++)
                            {
                                bList.Add(lBlock[iCount]);
                            }
                        }
                        bList.Add(UpdatedBlocks[Index]);

                        AddCountInAdjacents(bList);
                        // After this, MatchBlockList[0] has three entries, so the swapped block is
                        // cleared with the group unless the positive-area path removes it again.
                        MatchBlockList[0].Add(UpdatedBlocks[Index]);

                        // Every plain three scores 60, whether or not it lies in a positive area.
                        AddScore(60, UpdatedBlocks[Index]._Block.position, id);
                        bool positiveAreaMatch = false;
                        // The positive-area bonus needs every block of the three, the swapped one
                        // included, to be inside some positive area.
                        if(positiveAreas.Count > 0)
                        {
                            // allIn stays true only if each block is found in at least one area.
                            // The first block found in none stops the check.
                            bool allIn = true;
                            foreach (BlockManager block in bList)
                            {
                                bool hit = false;
                                foreach (List<BlockManager> area in positiveAreas)
                                {
                                    if (area.Contains(block))
                                    {
                                        hit = true;
                                        break;
                                    }
                                }
                                if(!hit)
                                {
                                    allIn = false;
                                    break;
                                }
                            }
                            if(allIn)
                            {
                                positiveAreaMatch = true;
                                foreach (BlockManager block in MatchBlockList[0])
                                {
                                    // Effects spawn on all three blocks, the swapped one included,
                                    // because it leaves the group only after this loop.
                                    Transform positiveEffect = ParticleSpawner.ParticlePool.Spawn("Positive-candy");
                                    positiveEffect.position = new Vector3(block._Candy.transform.position.x, block._Candy.transform.position.y, block._Candy.transform.position.z - 1);
                                }
                                // The swapped block leaves the group here so it is not cleared. It
                                // becomes the power piece instead.
                                MatchBlockList[0].Remove(UpdatedBlocks[Index]);

                                // −1 means no pick from the weights, and the fallback below then
                                // chooses the power.
                                int powerIndex = -1;
                                if (posAreaPowersProb.Count > 0)
                                {
                                    // Weighted pick over cumulative weights. The integer overload
                                    // gives 0–99. With weights [30, 50, 20], 0–29 picks index 0,
                                    // 30–79 picks 1 and 80–99 picks 2.
                                    float prob = UnityEngine.Random.Range(0, 100);
                                    for (int iCount = 0; iCount < posAreaPowersProb.Count; iCount++)
                                    {
                                        // sum restarts at zero for each index and adds the weights
                                        // from iCount down to 0, which gives the running total up
                                        // to that index.
                                        float sum = 0;
                                        for (int iSum = iCount; iSum >= 0; iSum--)
                                        {
                                            sum += posAreaPowersProb[iSum];
                                        }
                                        if (prob < sum)
                                        {
                                            powerIndex = iCount;
                                            break;
                                        }
                                    }
                                }
                                // If the weights total less than 100 and the roll lands past them,
                                // the fallback is a random list entry. With an empty list it is
                                // Random.Range(1, 5), which gives 1–4. posAreaPowersList must be
                                // at least as long as posAreaPowersProb.
                                int powerType = powerIndex != -1 ? posAreaPowersList[powerIndex] : (posAreaPowersList.Count > 0 ? posAreaPowersList[UnityEngine.Random.Range(0, posAreaPowersList.Count)] : UnityEngine.Random.Range(1, 5));
                                // The blink and the sound run alongside, while the power creation
                                // on the swapped block is awaited.
                                StartCoroutine(blinkPositiveArea(true));
                                StartCoroutine(PlayClip(GamePlaySounds.instance.positiveAreaPowerGeneration, 0));
                                // In the combination path only this positive-area call passes true
                                // as the last argument. The line, T, L and square calls here pass
                                // false.
                                yield return StartCoroutine(AddPowerEffectToProperCandy(UpdatedBlocks[Index], powerType, true, true, MatchBlockList, "R", true));
                            }
                        }

                        // A positive-area three scores 60 + 200 + 250 = 510 in all.
                        if(positiveAreaMatch)
                        {
                            AddScore(200, UpdatedBlocks[Index]._Block.position, id);
                            AddScore(250, UpdatedBlocks[Index]._Block.position, id);
                        }
                    }
                    else if (MatchBlockList[0].Count == 3)
                    {
                        List<BlockManager> bList = new List<BlockManager>();
                        foreach (List<BlockManager> lBlock in MatchBlockList)
                        {
                            for (int iCount = 0; iCount < lBlock.Count; iCount++)
                            {
                                bList.Add(lBlock[iCount]);
                            }
                        }
                        bList.Add(UpdatedBlocks[Index]);
                        // The count update covers the four blocks, the swapped one included.
                        AddCountInAdjacents(bList);

                        // generateSquareMatch overrides the line-length rule and always makes
                        // power 5.
                        if (generateSquareMatch)
                        {
                            List<BlockManager> bList1 = new List<BlockManager>();
                            foreach (List<BlockManager> lBlock in MatchBlockList)
                            {
                                for (int iCount = 0; iCount < lBlock.Count; iCount++)
                                {
                                    bList1.Add(lBlock[iCount]);
                                }
                            }
                            bList1.Add(UpdatedBlocks[Index]);
                            AddCountInAdjacents(bList1);
                            // Power 5 is placed on the swapped block with shape "R", as in every
                            // square case.
                            yield return StartCoroutine(AddPowerEffectToProperCandy(UpdatedBlocks[Index], 5, true, true, MatchBlockList, "R", false));
                        }
                        else
                        {
                            // A four in a row passes TouchSwipeDirection where other calls pass a
                            // power number.
                            yield return StartCoroutine(AddPowerEffectToProperCandy(UpdatedBlocks[Index], TouchSwipeDirection, true, true, MatchBlockList, "R", false));
                        }

                    }
                    else if (MatchBlockList[0].Count >= 4)
                    {
                        // Five or more in a row makes power 4 unless the square rule applies.
                        List<BlockManager> bList = new List<BlockManager>();
                        foreach (List<BlockManager> lBlock in MatchBlockList)
                        {
                            for (int iCount = 0; iCount < lBlock.Count; iCount++)
                            {
                                bList.Add(lBlock[iCount]);
                            }
                        }
                        bList.Add(UpdatedBlocks[Index]);
                        AddCountInAdjacents(bList);
                        if (generateSquareMatch)
                        {
                            List<BlockManager> bList1 = new List<BlockManager>();
                            foreach (List<BlockManager> lBlock in MatchBlockList)
                            {
                                for (int iCount = 0; iCount < lBlock.Count; iCount++)
                                {
                                    bList1.Add(lBlock[iCount]);
                                }
                            }
                            bList1.Add(UpdatedBlocks[Index]);
                            AddCountInAdjacents(bList1);
                            yield return StartCoroutine(AddPowerEffectToProperCandy(UpdatedBlocks[Index], 5, true, true, MatchBlockList, "R", false));

                        }
                        else
                        {
                            // Power 4 goes on the swapped block for a line of five or more.
                            yield return StartCoroutine(AddPowerEffectToProperCandy(UpdatedBlocks[Index], 4, true, true, MatchBlockList, "R", false));
                        }
                    }

                    // Each direction's group is cleared and updated in turn, each awaited before
                    // the next.
                    foreach (List<BlockManager> block in MatchBlockList)
                    {
                        // Groups are cleared with true and 1. For a four or longer, the swapped
                        // block is not in the group and stays on the board with its new power. For
                        // a plain three it was added above and is cleared unless the positive-area
                        // path removed it.
                        addToMatchedBlock(block, true, 1);
                        // Awaited, so the group is processed before the branch ends and before the
                        // packed-candy pass can start.
                        yield return StartCoroutine(UpdateMatchBlocks(0));
                    }
                }
                else if (MatchBlockList.Count == 2)
                {
                    // A group whose consecutive entries differ by more than one row or one column
                    // is not contiguous. That marks a T shape, e.g. rows 2 and 4 in one group,
                    // while rows 3 and 4 do not.
                    bool TShape = false;
                    // Each group is checked on its own. Only gaps between consecutive entries
                    // inside one group count, never the jump from one group to the other.
                    foreach (List<BlockManager> lBlock in MatchBlockList)
                    {
                        for (int iCount = 0; iCount < lBlock.Count; iCount++)
                        {
                            if (iCount - 1 >= 0)
                            {
                                if (Mathf.Abs(lBlock[iCount]._RowID - lBlock[iCount - 1]._RowID) > 1)
                                {
                                    TShape = true;
                                }
                                if (Mathf.Abs(lBlock[iCount]._ColumnID - lBlock[iCount - 1]._ColumnID) > 1)
                                {
                                    TShape = true;
                                }
                            }
                        }
                    }
                    // When both arms are shorter than 4 the result is power 3 with shape "T" or
                    // "L". A longer arm gives power 4.
                    if (MatchBlockList[0].Count < 4 && MatchBlockList[1].Count < 4)
                    {
                        List<BlockManager> bList = new List<BlockManager>();
                        foreach (List<BlockManager> lBlock in MatchBlockList)
                        {
                            for (int iCount = 0; iCount < lBlock.Count; iCount++)
                            {
                                bList.Add(lBlock[iCount]);
                            }
                        }
                        bList.Add(UpdatedBlocks[Index]);
                        AddCountInAdjacents(bList);

                        if (generateSquareMatch)
                        {
                            List<BlockManager> bList1 = new List<BlockManager>();
                            foreach (List<BlockManager> lBlock in MatchBlockList)
                            {
                                for (int iCount = 0; iCount < lBlock.Count; iCount++)
                                {
                                    bList1.Add(lBlock[iCount]);
                                }
                            }
                            bList1.Add(UpdatedBlocks[Index]);
                            AddCountInAdjacents(bList1);
                            yield return StartCoroutine(AddPowerEffectToProperCandy(UpdatedBlocks[Index], 5, true, true, MatchBlockList, "R", false));
                        }
                        else if (TShape)
                        {
                            // Shape "T" with power 3 when some group has a gap.
                            yield return StartCoroutine(AddPowerEffectToProperCandy(UpdatedBlocks[Index], 3, true, true, MatchBlockList, "T", false));
                        }
                        else
                        {
                            // Shape "L" with power 3 when both groups are contiguous.
                            yield return StartCoroutine(AddPowerEffectToProperCandy(UpdatedBlocks[Index], 3, true, true, MatchBlockList, "L", false));
                        }
                    }
                    else
                    {
                        if (generateSquareMatch)
                        {
                            List<BlockManager> bList1 = new List<BlockManager>();
                            foreach (List<BlockManager> lBlock in MatchBlockList)
                            {
                                for (int iCount = 0; iCount < lBlock.Count; iCount++)
                                {
                                    bList1.Add(lBlock[iCount]);
                                }
                            }
                            bList1.Add(UpdatedBlocks[Index]);
                            AddCountInAdjacents(bList1);
                            yield return StartCoroutine(AddPowerEffectToProperCandy(UpdatedBlocks[Index], 5, true, true, MatchBlockList, "R", false));
                        }
                        else
                        {
                            yield return StartCoroutine(AddPowerEffectToProperCandy(UpdatedBlocks[Index], 4, true, true, MatchBlockList, "R", false));
                        }
                    }
                    // Both arms are cleared in turn. The swapped block is in neither, so it stays
                    // on the board with the power made above.
                    foreach (List<BlockManager> block in MatchBlockList)
                    {
                        addToMatchedBlock(block, true, 1);
                        yield return StartCoroutine(UpdateMatchBlocks(0));
                    }
                }
            }
        }
        else if ((FirstBlockTag == 9 && (SecondBlockTag == 1 || SecondBlockTag == 2)) || ((FirstBlockTag == 1 || FirstBlockTag == 2) && SecondBlockTag == 9))
        {

            // Tag 9 with a stripe. The tag 9 piece and the stripe's full line are cleared. Scoring
            // is 1000 + 100.
            stripeSpec++;

            AddScore(1000, UpdatedBlocks[0]._Block.position, "-1");
            // specialCounter grows in every tag 9 combination and in tag 27 with a stripe. Tag 9
            // with tag 9 adds two.
            specialCounter++;
            AddScore(100, UpdatedBlocks[0]._Block.position, "-1");
            doReSwipe = false;
            doCheckForNormalCase = false;
            stripeCounter++;

            // Index of the stripe side. SpecialPosition below is always the other side.
            int StripePosition = FirstBlockTag == 9 ? 1 : 0;
            // The direction is read from the stripe's tag before it is set to "0". 1 fires line
            // mode 4 and anything else mode 5.
            int Direction = int.Parse(UpdatedBlocks[StripePosition]._Candy.tag);
            // The stripe is reset to tag "0" only after its direction has been read.
            UpdatedBlocks[StripePosition]._Candy.tag = "0";
            List<BlockManager> MatchBlockList = new List<BlockManager>();
            int SpecialPosition = FirstBlockTag == 9 ? 0 : 1;
            BlockManager SpecialCandy = UpdatedBlocks[SpecialPosition];
            // Both swapped pieces are tag "0" candies before they are handed over.
            SpecialCandy._Candy.tag = "0";
            // The counter updates run for the tag 9 piece only, not for the stripe.
            UpdateCandyCounter(SpecialCandy, false);
            UpdateNewCandyCounter(SpecialCandy, false);
            // The tag 9 candy's name must contain a comma, for the same reason as the rainbow
            // names above.
            SpecialCandy._Candy.name = SpecialCandy._Candy.name.Remove(SpecialCandy._Candy.name.IndexOf(','));
            // The tag 9 block is listed by hand. The stripe's line is added after the animation.
            MatchBlockList.Add(SpecialCandy);

            GameObject candyToScale;
            if (UpdatedBlocks[StripePosition]._Candy.name.Substring(6, 1) == ThemedCandyNo && (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting))
            {
                candyToScale = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/" + UpdatedBlocks[StripePosition]._Candy.name + "_T"));
            }
            else
            {
                candyToScale = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/" + UpdatedBlocks[StripePosition]._Candy.name));
            }
            candyToScale.transform.SetParent(transform);
            // Only the enlarged copy's sprite follows the "_Stripe_Side" suffix. The line actually
            // fired still follows the tag read above.
            if (UpdatedBlocks[StripePosition]._Candy.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("_Stripe_Side"))
            {
                candyToScale.GetComponent<tk2dSprite>().SetSprite(candyToScale.GetComponent<tk2dSprite>().CurrentSprite.name + "_Stripe_Side");
            }
            else
            {
                candyToScale.GetComponent<tk2dSprite>().SetSprite(candyToScale.GetComponent<tk2dSprite>().CurrentSprite.name + "_Stripe_Up");
            }


            // The copy is only 0.001 in front here, against 0.1 in the branches that also move it
            // to layer 5. This branch keeps the prefab's layer.
            candyToScale.transform.position = new Vector3(UpdatedBlocks[StripePosition]._Candy.transform.position.x, UpdatedBlocks[StripePosition]._Candy.transform.position.y, UpdatedBlocks[StripePosition]._Candy.transform.position.z - 0.001f);
            // The arrow effect is spawned from the pool only in this branch, before the 0.2 s
            // wait.
            var candyRays = ParticleSpawner.ParticlePool.Spawn("special candy arrow power_v2");
            // The effect is placed from the copy's local coordinates, two units further forward on
            // z.
            candyRays.transform.localPosition = new Vector3(candyToScale.transform.localPosition.x, candyToScale.transform.localPosition.y, candyToScale.transform.localPosition.z - 2f);

            // This uses the same 0.2 s pause, growth, shake and 0.6 s wait as stripe with wrap, so
            // the line fires 0.8 s after the copy appears.
            yield return new WaitForSeconds(0.2f);
            StartCoroutine(BlackBgAnim());
            iTween.ScaleTo(candyToScale, iTween.Hash("x", 2f, "y", 2f, "time", 0.2f, "easeType", iTween.EaseType.easeOutCirc));
            iTween.ShakePosition(candyToScale, iTween.Hash("delay", 0.1f, "x", 0.15f, "y", 0.15f, "speed", 0.3f, "easeType", iTween.EaseType.easeOutCirc, "loopType", iTween.LoopType.none));
            yield return new WaitForSeconds(.6f);
            Destroy(candyToScale);

            if (Direction == 1)
            {
                // The line starts from the stripe's own cell here, unlike stripe with wrap, which
                // always fires from UpdatedBlocks[1].
                MatchBlockList.AddRange(GetEntireLineByBlock(UpdatedBlocks[StripePosition], 4, true));
            }
            else
            {
                MatchBlockList.AddRange(GetEntireLineByBlock(UpdatedBlocks[StripePosition], 5, true));
            }
            // The tag 9 block and the line are handed over together and processed by one awaited
            // update.
            addToMatchedBlock(MatchBlockList, false, 2);
            StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5, 0));
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));
            resetCountEntireBoard();

        }
        else if ((FirstBlockTag == 27 && (SecondBlockTag == 1 || SecondBlockTag == 2)) || ((FirstBlockTag == 1 || FirstBlockTag == 2) && SecondBlockTag == 27))
        {
            // Tag 27 with a stripe. The direction comes from the stripe's sprite name, not its
            // tag: "_Stripe_Side" sets 2 (mode 5) and anything else sets 1 (mode 4).
            stripeSpec++;

            AddScore(5000, UpdatedBlocks[0]._Block.position, "-1");
            specialCounter++;
            doReSwipe = false;
            doCheckForNormalCase = false;
            stripeCounter++;

            // Index of the stripe. The tag 27 piece is on the other side.
            int StripePosition = FirstBlockTag == 27 ? 1 : 0;

            UpdatedBlocks[StripePosition]._Candy.tag = "0";
            List<BlockManager> MatchBlockList = new List<BlockManager>();
            int SpecialPosition = FirstBlockTag == 27 ? 0 : 1;
            BlockManager SpecialCandy = UpdatedBlocks[SpecialPosition];
            // Both pieces become tag "0". The tag 27 candy's name is not cut at a comma, unlike
            // the tag 9 pieces.
            SpecialCandy._Candy.tag = "0";
            UpdateCandyCounter(SpecialCandy, false);
            UpdateNewCandyCounter(SpecialCandy, false);
            MatchBlockList.Add(SpecialCandy);

            GameObject candyToScale;
            if (UpdatedBlocks[StripePosition]._Candy.name.Substring(6, 1) == ThemedCandyNo && (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting))
            {
                candyToScale = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/" + UpdatedBlocks[StripePosition]._Candy.name + "_T"));
            }
            else
            {
                candyToScale = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/" + UpdatedBlocks[StripePosition]._Candy.name));
            }
            candyToScale.transform.SetParent(transform);
            // Defaults to 1. It is set below from the stripe's current sprite, together with the
            // copy's sprite.
            int direction = 1;
            if (UpdatedBlocks[StripePosition]._Candy.name.Substring(6, 1) == ThemedCandyNo && (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting))
            {
                if (UpdatedBlocks[StripePosition]._Candy.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("_Stripe_Side"))
                {
                    direction = 2;
                    candyToScale.GetComponent<tk2dSprite>().SetSprite("Candy_" + ThemedCandyNo + "_Stripe_Side_T");
                }
                else
                {
                    direction = 1;
                    candyToScale.GetComponent<tk2dSprite>().SetSprite("Candy_" + ThemedCandyNo + "_Stripe_Up_T");
                }
            }
            else
            {
                if (UpdatedBlocks[StripePosition]._Candy.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("_Stripe_Side"))
                {
                    direction = 2;
                    candyToScale.GetComponent<tk2dSprite>().SetSprite(candyToScale.GetComponent<tk2dSprite>().CurrentSprite.name + "_Stripe_Side");
                }
                else
                {
                    direction = 1;
                    candyToScale.GetComponent<tk2dSprite>().SetSprite(candyToScale.GetComponent<tk2dSprite>().CurrentSprite.name + "_Stripe_Up");
                }
            }
            // As in tag 9 with a stripe, the copy is only 0.001 in front and stays on its prefab
            // layer.
            candyToScale.transform.position = new Vector3(UpdatedBlocks[StripePosition]._Candy.transform.position.x, UpdatedBlocks[StripePosition]._Candy.transform.position.y, UpdatedBlocks[StripePosition]._Candy.transform.position.z - 0.001f);

            yield return new WaitForSeconds(0.2f);
            StartCoroutine(BlackBgAnim());
            iTween.ScaleTo(candyToScale, iTween.Hash("x", 2f, "y", 2f, "time", 0.2f, "easeType", iTween.EaseType.easeOutCirc));
            iTween.ShakePosition(candyToScale, iTween.Hash("delay", 0.1f, "x", 0.15f, "y", 0.15f, "speed", 0.3f, "easeType", iTween.EaseType.easeOutCirc, "loopType", iTween.LoopType.none));
            yield return new WaitForSeconds(.6f);
            Destroy(candyToScale);

            if (direction == 1)
            {
                // Fired from the stripe's cell, as in the tag 9 branch.
                MatchBlockList.AddRange(GetEntireLineByBlock(UpdatedBlocks[StripePosition], 4, true));
            }
            else
            {
                MatchBlockList.AddRange(GetEntireLineByBlock(UpdatedBlocks[StripePosition], 5, true));
            }
            addToMatchedBlock(MatchBlockList, false, 2);
            StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5, 0));
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));
            resetCountEntireBoard();

        }
        else if ((FirstBlockTag == 27 && SecondBlockTag == 3) || (FirstBlockTag == 3 && SecondBlockTag == 27))
        {


            // Tag 27 with a wrap. The wrap's line (mode 3) and a size-5 square around
            // UpdatedBlocks[1] are cleared together. The wrapWrap counter records this
            // combination.
            if (GirlCharacterContainer.gameObject.activeInHierarchy)
            {
                GirlCharacterContainer.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Extreme_Happy");
            }
            wrapWrap++;

            // 7500 points here, against 5000 for tag 27 with a stripe and 12500 for two tag 27
            // pieces.
            AddScore(7500, UpdatedBlocks[0]._Block.position, "-1");
            doReSwipe = false;
            doCheckForNormalCase = false;
            List<BlockManager> block = new List<BlockManager>();

            // UpdatedBlocks[0] is reset and listed by hand, whichever piece it is. The other side
            // keeps its tag.
            UpdatedBlocks[0]._Candy.tag = "0";
            block.Add(UpdatedBlocks[0]);
            GamePlayUI.instance.updateMovesCountText(true);
            // Index of the tag 3 block.
            int StripePosition = FirstBlockTag == 27 ? 1 : 0;
            GameObject candyToScale;
            if (UpdatedBlocks[StripePosition]._Candy.name.Substring(6, 1) == ThemedCandyNo && (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting))
            {
                // Only a wrap whose sprite contains "_Plus" loads the themed "_T" prefab. A themed
                // wrap without it loads the plain prefab.
                if (UpdatedBlocks[StripePosition]._Candy.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("_Plus"))
                {
                    candyToScale = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/" + UpdatedBlocks[StripePosition]._Candy.name + "_T"));
                }
                else
                {
                    candyToScale = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/" + UpdatedBlocks[StripePosition]._Candy.name));
                }
            }
            else
            {
                candyToScale = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/" + UpdatedBlocks[StripePosition]._Candy.name));
            }
            candyToScale.transform.SetParent(transform);
            // The copy's sprite follows the same "_Plus" test: plus sprites get a "_Wrapper_Plus"
            // form, and the rest get plain "_Wrapper".
            if (UpdatedBlocks[StripePosition]._Candy.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("_Plus"))
            {
                if (UpdatedBlocks[StripePosition]._Candy.name.Substring(6, 1) == ThemedCandyNo && (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting))
                {
                    candyToScale.GetComponent<tk2dSprite>().SetSprite("Candy_" + ThemedCandyNo + "_Wrapper_Plus_T");
                }
                else
                {
                    candyToScale.GetComponent<tk2dSprite>().SetSprite(candyToScale.GetComponent<tk2dSprite>().CurrentSprite.name + "_Wrapper_Plus");
                }
            }
            else
            {
                candyToScale.GetComponent<tk2dSprite>().SetSprite(candyToScale.GetComponent<tk2dSprite>().CurrentSprite.name + "_Wrapper");
            }
            candyToScale.layer = 5;
            candyToScale.transform.position = new Vector3(UpdatedBlocks[StripePosition]._Candy.transform.position.x, UpdatedBlocks[StripePosition]._Candy.transform.position.y, UpdatedBlocks[StripePosition]._Candy.transform.position.z - 0.1f);

            yield return new WaitForSeconds(0.2f);
            StartCoroutine(BlackBgAnim());
            iTween.ScaleTo(candyToScale, iTween.Hash("x", 2f, "y", 2f, "time", 0.2f, "easeType", iTween.EaseType.easeOutCirc));
            iTween.ShakePosition(candyToScale, iTween.Hash("delay", 0.1f, "x", 0.15f, "y", 0.15f, "speed", 0.3f, "easeType", iTween.EaseType.easeOutCirc, "loopType", iTween.LoopType.none));
            yield return new WaitForSeconds(.6f);
            Destroy(candyToScale);

            // UpdatedBlocks[1] is removed from bombContainer before its blast.
            if (bombContainer.Contains(UpdatedBlocks[1]._Candy))
            {
                bombContainer.Remove(UpdatedBlocks[1]._Candy);
            }
            // Both the line and the square are centred on UpdatedBlocks[1], whichever side held
            // the wrap. Only the enlarged copy follows StripePosition.
            block.AddRange(GetEntireLineByBlock(UpdatedBlocks[1], 3, true));
            // The fourth argument is true here, where wrap+wrap passes false.
            block.AddRange(GetSquareMatrix(UpdatedBlocks[1], 5, true, true));
            addToMatchedBlock(block, false, 2);
            StartCoroutine(PlayClip(GamePlaySounds.instance.WrapBlastClip, 0));
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));

            resetCountEntireBoard();
            yield return new WaitForSeconds(0.1f);

        }
        else if ((FirstBlockTag == 27 && SecondBlockTag == 27))
        {
            if (GirlCharacterContainer.gameObject.activeInHierarchy)
            {
                GirlCharacterContainer.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Extreme_Happy");
            }
            // Shares stripeWrap with the stripe+wrap branch, and like it fires line mode 4 and
            // then mode 5 from UpdatedBlocks[1].
            stripeWrap++;

            AddScore(12500, UpdatedBlocks[0]._Block.position, "-1");
            doReSwipe = false;
            doCheckForNormalCase = false;
            wrapCounter++;
            stripeCounter++;

            // Both pieces are reset to tag "0" before the animation, and neither is listed by
            // hand, so only the two lines pick them up.
            UpdatedBlocks[0]._Candy.tag = "0";
            UpdatedBlocks[1]._Candy.tag = "0";

            // FirstBlockTag is always 27 in this branch, so StripePosition is always 1.
            int StripePosition = FirstBlockTag == 27 ? 1 : 0;
            GameObject candyToScale;
            if (UpdatedBlocks[StripePosition]._Candy.name.Substring(6, 1) == ThemedCandyNo && (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting))
            {
                candyToScale = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/" + UpdatedBlocks[StripePosition]._Candy.name + "_T"));
            }
            else
            {
                candyToScale = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/" + UpdatedBlocks[StripePosition]._Candy.name));
            }
            candyToScale.transform.SetParent(transform);
            if (UpdatedBlocks[StripePosition]._Candy.name.Substring(6, 1) == ThemedCandyNo && (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting))
            {
                // Always a "_Wrapper_Plus" sprite here, with no "_Plus" test as in tag 27 with a
                // wrap.
                candyToScale.GetComponent<tk2dSprite>().SetSprite("Candy_" + ThemedCandyNo + "_Wrapper_Plus_T");
            }
            else
            {
                candyToScale.GetComponent<tk2dSprite>().SetSprite(candyToScale.GetComponent<tk2dSprite>().CurrentSprite.name + "_Wrapper_Plus");
            }
            candyToScale.layer = 5;
            candyToScale.transform.position = new Vector3(UpdatedBlocks[StripePosition]._Candy.transform.position.x, UpdatedBlocks[StripePosition]._Candy.transform.position.y, UpdatedBlocks[StripePosition]._Candy.transform.position.z - 0.1f);

            yield return new WaitForSeconds(0.2f);
            StartCoroutine(BlackBgAnim());
            iTween.ScaleTo(candyToScale, iTween.Hash("x", 2f, "y", 2f, "time", 0.2f, "easeType", iTween.EaseType.easeOutCirc));
            iTween.ShakePosition(candyToScale, iTween.Hash("delay", 0.1f, "x", 0.15f, "y", 0.15f, "speed", 0.3f, "easeType", iTween.EaseType.easeOutCirc, "loopType", iTween.LoopType.none));
            yield return new WaitForSeconds(.6f);
            Destroy(candyToScale);


            List<BlockManager> BlockList = new List<BlockManager>();
            BlockList.AddRange(GetEntireLineByBlock(UpdatedBlocks[1], 4, true));
            addToMatchedBlock(BlockList, false, 2);
            StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5, 0));
            // As in stripe with wrap, the two lines are handed over 0.5 s apart and processed by
            // one awaited update.
            yield return new WaitForSeconds(.5f);
            BlockList.Clear();
            BlockList.AddRange(GetEntireLineByBlock(UpdatedBlocks[1], 5, true));
            addToMatchedBlock(BlockList, false, 2);
            StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5, 0));
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));
            resetCountEntireBoard();
            yield return new WaitForSeconds(0.1f);
        }
        else if ((FirstBlockTag == 27 && SecondBlockTag == 4) || (FirstBlockTag == 4 && SecondBlockTag == 27))
        {
            // Tag 27 with a rainbow. The same flow as wrap+rainbow, with trails in "plus" mode and
            // 15000 points.
            if (GirlCharacterContainer.gameObject.activeInHierarchy)
            {
                GirlCharacterContainer.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Extreme_Happy");
            }
            AddScore(15000, UpdatedBlocks[0]._Block.position, "-1");
            doReSwipe = false;
            doCheckForNormalCase = false;
            // Counts one wrap and one rainbow, although the non-rainbow side has tag 27.
            wrapCounter++;
            chocolateCounter++;

            bool changedSprite = false;
            BlockManager Rainbow = UpdatedBlocks[FirstBlockTag == 4 ? 0 : 1];
            // This variable holds the tag 27 block, the side that is not tag 4.
            BlockManager wrap = UpdatedBlocks[FirstBlockTag == 4 ? 1 : 0];
            Rainbow._Candy.tag = "0";
            Rainbow._Candy.name = Rainbow._Candy.name.Remove(Rainbow._Candy.name.IndexOf(','));
            affectedBlock.Add(wrap);
            affectedBlock.Add(Rainbow);
            // Only the rainbow stays in UpdatedBlocks for the final clear.
            UpdatedBlocks.Remove(wrap);


            if (!Rainbow._Candy.transform.GetComponent<tk2dSprite>().CurrentSprite.name.Equals("butterflyMain"))
            {
                changedSprite = true;
                PlayerPrefs.SetInt("RainbowUsedChangedSprite", 1);
                PlayerPrefs.Save();
            }
            // The tag 27 piece's full name is the first colour name.
            var candyName = wrap._Candy.name;
            var rainbowName = Rainbow._Candy.name;
            StartCoroutine(BlackBgAnimForButterfly());
            List<BlockManager> block1 = new List<BlockManager>(), block2 = new List<BlockManager>();
            for (int counter1 = 0; counter1 < TotalRowCount; counter1++)
            {
                for (int counter2 = 0; counter2 < TotalColumnCount; counter2++)
                {
                    if (!_BlockList[counter1][counter2].Equals(Rainbow))
                    {
                        if (AddToListIfValidAndMatch(_BlockList[counter1][counter2], candyName))
                        {
                            if (_BlockList[counter1][counter2]._Candy != null && _BlockList[counter1][counter2]._Candy.tag == "0")
                                block1.Add(_BlockList[counter1][counter2]);
                        }
                        else if (changedSprite && AddToListIfValidAndMatch(_BlockList[counter1][counter2], rainbowName))
                        {
                            if (_BlockList[counter1][counter2]._Candy != null && _BlockList[counter1][counter2]._Candy.tag == "0")
                                block2.Add(_BlockList[counter1][counter2]);
                        }
                    }
                }
            }

            foreach (List<BlockManager> list in _BlockList)
            {
                foreach (BlockManager candy in list)
                {
                    candy._Block.Find("root").gameObject.SetActive(false);
                    if (candy._Block.Find("bears") != null)
                    {
                        candy._Block.Find("bears").gameObject.SetActive(false);
                    }
                    if (candy._Block.Find("worms") != null)
                    {
                        candy._Block.Find("worms").gameObject.SetActive(false);
                    }
                    if (!block1.Contains(candy) && !block2.Contains(candy) && !colorBlastContainer.Contains(candy._Candy) && !jarContainer.Contains(candy._Candy) && !counterObjContainer.Contains(candy._Candy) && !LockContainer.Contains(candy._Candy) && candy._Candy != null)
                    {
                        candy._Candy.SetActive(false);
                    }
                }
            }

            foreach (BlockManager candy in block1)
            {
                var num = candy._Candy.name.Substring(6, 1);
                int _id = int.Parse(candy._Candy.name.Substring(6, 1));
                Transform butterfliesRelatedTrail = ParticleSpawner.ParticlePool.Spawn("five match trail-" + _id);
                butterfliesRelatedTrail.position = new Vector3(Rainbow._Block.position.x, Rainbow._Block.position.y, Rainbow._Block.position.z - 5f);
                butterfliesRelatedTrail.gameObject.AddComponent<SlerpTest1>().startAnimation(butterfliesRelatedTrail.position, new Vector3(candy._Candy.transform.position.x, candy._Candy.transform.position.y, butterfliesRelatedTrail.position.z - 5f));
                // Trails end in "plus" mode, each with its target's own digit.
                StartCoroutine(butterEndAnim(butterfliesRelatedTrail, num, candy, true, "plus"));
            }

            // As in the other rainbow combinations with a special piece, no trail sound plays for
            // block1.
            if(block1.Count > 1)
            {
                yield return new WaitForSeconds(1f);
            }

            if (changedSprite)
            {
                doneCheckingForStar = false;
                var foundId = false;
                string id = string.Empty;
                StartCoroutine(PlayClip(GamePlaySounds.instance.match5TrailSound, 0));
                foreach (BlockManager candy in block2)
                {
                    if (candy._Candy != null && candy != Rainbow)
                    {
                        if (!foundId)
                        {
                            foundId = true;
                            id = candy._Candy.name.Substring(6, 1);

                        }
                        int _id = int.Parse(candy._Candy.name.Substring(6, 1));
                        Transform butterfliesRelatedTrail = ParticleSpawner.ParticlePool.Spawn("five match trail-" + _id);
                        butterfliesRelatedTrail.position = new Vector3(Rainbow._Block.position.x, Rainbow._Block.position.y, Rainbow._Block.position.z - 5f);
                        butterfliesRelatedTrail.gameObject.AddComponent<SlerpTest1>().startAnimation(butterfliesRelatedTrail.position, new Vector3(candy._Candy.transform.position.x, candy._Candy.transform.position.y, butterfliesRelatedTrail.position.z - 5f));
                        StartCoroutine(butterEndAnim(butterfliesRelatedTrail, id, candy, true, "plus"));
                    }
                }
                yield return new WaitForSeconds(1f);
            }
            
            foreach (List<BlockManager> list in _BlockList)
            {
                foreach (BlockManager candy in list)
                {
                    candy._Block.Find("root").gameObject.SetActive(true);
                    if (candy._Block.Find("bears") != null)
                    {
                        candy._Block.Find("bears").gameObject.SetActive(true);
                    }
                    if (candy._Block.Find("worms") != null)
                    {
                        candy._Block.Find("worms").gameObject.SetActive(true);
                    }
                    if (!block1.Contains(candy) && !block2.Contains(candy) && candy._Candy != null)
                    {
                        candy._Candy.SetActive(true);
                    }
                }
            }
            addToMatchedBlock(UpdatedBlocks, false, 2);
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));
            resetCountEntireBoard();

        }
        else if ((FirstBlockTag == 9 && SecondBlockTag == 3) || (FirstBlockTag == 3 && SecondBlockTag == 9))
        {

            // Tag 9 with a wrap. Both pieces are cleared as plain candies, then the columns are
            // processed.
            wrapSpec++;

            specialCounter++;
            // Only 100 points, and no character animation, for this combination.
            AddScore(100, UpdatedBlocks[0]._Block.position, "-1");
            doReSwipe = false;
            doCheckForNormalCase = false;
            wrapCounter++;
            // Index of the wrap side. The block picked on the line after is the tag 9 side.
            int WrapPosition = FirstBlockTag == 9 ? 1 : 0;
            UpdatedBlocks[WrapPosition]._Candy.tag = "0";
            BlockManager block = UpdatedBlocks[FirstBlockTag == 9 ? 0 : 1];
            // The tag 9 piece is reset, counted and cut at its comma, as in tag 9 with a stripe.
            block._Candy.tag = "0";
            UpdateCandyCounter(block, false);
            UpdateNewCandyCounter(block, false);
            block._Candy.name = block._Candy.name.Remove(block._Candy.name.IndexOf(','));
            // This clears both swapped blocks, and only them.
            addToMatchedBlock(UpdatedBlocks, false, 2);
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));

            // Columns are processed here with true, before the closing check at the end.
            yield return StartCoroutine(CheckAllAffectedColumns(true));

        }
        else if ((FirstBlockTag == 9 && SecondBlockTag == 9))
        {


            // Tag 9 with tag 9. Both pieces are cleared, plus every candy with a tag below 9 on
            // block types 39–47.
            specSpec++;

            // 5000 plus 200 points, with specialCounter raised by two for the two pieces.
            AddScore(5000, UpdatedBlocks[0]._Block.position, "-1");
            specialCounter += 2;
            AddScore(200, UpdatedBlocks[0]._Block.position, "-1");
            doReSwipe = false;
            doCheckForNormalCase = false;

            List<BlockManager> BlockList = new List<BlockManager>();
            // Each tag 9 piece is reset to tag "0", counted, cut at its comma and listed.
            foreach (BlockManager block in UpdatedBlocks)
            {
                block._Candy.tag = "0";
                UpdateCandyCounter(block, false);
                UpdateNewCandyCounter(block, false);
                block._Candy.name = block._Candy.name.Remove(block._Candy.name.IndexOf(','));

                BlockList.Add(block);
            }

            // Block types 39 to 47 here, a wider range than the 42 to 47 of the rainbow+rainbow
            // sweep.
            for (int counter1 = 0; counter1 < TotalRowCount; counter1++)
            {
                for (int counter2 = 0; counter2 < TotalColumnCount; counter2++)
                {
                    // Contains keeps the two swapped blocks from being added twice.
                    if (_BlockList[counter1][counter2]._Candy != null && int.Parse(_BlockList[counter1][counter2]._Candy.tag) < 9 && _BlockList[counter1][counter2]._BlockType > 38 && _BlockList[counter1][counter2]._BlockType < 48 && !BlockList.Contains(_BlockList[counter1][counter2]))
                        BlockList.Add(_BlockList[counter1][counter2]);
                }
            }

            addToMatchedBlock(BlockList, false, 2);
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0));

        }
        else if ((FirstBlockTag == 9 && SecondBlockTag == 4) || (FirstBlockTag == 4 && SecondBlockTag == 9))
        {


            // Tag 9 with a rainbow. Both pieces are cleared as plain candies. Scoring is 100.
            chocSpec++;

            specialCounter++;
            AddScore(100, UpdatedBlocks[0]._Block.position, "-1");
            doReSwipe = false;
            doCheckForNormalCase = false;
            chocolateCounter++;

            List<BlockManager> MatchBlockList = new List<BlockManager>();

            // Both pieces, the rainbow included, are reset, counted and cut at a comma, so both
            // names need one.
            foreach (BlockManager block in UpdatedBlocks)
            {
                block._Candy.tag = "0";
                UpdateCandyCounter(block, false);
                UpdateNewCandyCounter(block, false);
                block._Candy.name = block._Candy.name.Remove(block._Candy.name.IndexOf(','));

                MatchBlockList.Add(block);
            }
            addToMatchedBlock(MatchBlockList, false, 2);
            // This is the only update call in the method with two arguments, 0 and false.
            yield return StartCoroutine(UpdateMatchBlocks(0, false));

        }

        //Packed Candy Processing
        if (doCheckForNormalCase)
        {
            // Packed-candy pass. It runs if either tag is in this list, on its own even after a
            // combination branch. Each swapped block is matched on its own.
            if (FirstBlockTag == 40 || FirstBlockTag == 22 || FirstBlockTag == 16 || FirstBlockTag == 24 || FirstBlockTag == 28 || FirstBlockTag == 29 || FirstBlockTag == 17 || FirstBlockTag == 19 || FirstBlockTag == 27 || FirstBlockTag == 35 || FirstBlockTag == 39 || FirstBlockTag == 37 || FirstBlockTag == 12 || FirstBlockTag == 14 || FirstBlockTag == 0 || FirstBlockTag == Mathf.Clamp(FirstBlockTag, 5, 7) ||
                SecondBlockTag == 40 || SecondBlockTag == 22 || SecondBlockTag == 16 || SecondBlockTag == 17 || SecondBlockTag == 35 || SecondBlockTag == 39 || SecondBlockTag == 37 || SecondBlockTag == 24 || SecondBlockTag == 28 || SecondBlockTag == 29 || SecondBlockTag == 19 || SecondBlockTag == 12 || SecondBlockTag == 14 || SecondBlockTag == 27 || SecondBlockTag == 0 || SecondBlockTag == Mathf.Clamp(SecondBlockTag, 5, 7))
            {
                // isMatchOccur, isPowerGenerated and isSameDestroyed gather results across both
                // swapped cells and feed the streak counters after the loop.
                bool isMatchOccur = false;
                bool isPowerGenerated = false;
                bool isSameDestroyed = false;

                // UpdatedBlocks[0] is searched first, and its groups are cleared and awaited
                // before UpdatedBlocks[1] is searched, so the second search sees the board after
                // the first clear.
                foreach (BlockManager blockItem in UpdatedBlocks)
                {
                    // Tag 13 candies never start a match here.
                    if (blockItem._Candy != null && blockItem._Candy.tag != "13")
                    {
                        // Each swapped cell gets its own search, the same one used by the tag 1–3
                        // branch above.
                        var MatchBlockList = GetAllMatchedAdjacentCandys(blockItem);

                        var id = blockItem._Candy.name.Substring(6, 1);
                        bool allKey = true;
                        int count = 0;
                        int totalCount = 0;
                        // Same count rule as above: the shown number plus one for each candy with
                        // a counter.
                        if (blockItem._Candy.transform.Find("candyCount") != null)
                        {
                            EasyFontTextMesh tempCount = blockItem._Candy.transform.Find("candyCount").GetComponent<EasyFontTextMesh>();
                            int tempValue = 0;
                            bool isTempValue = int.TryParse(tempCount.text.Substring(1), out tempValue);
                            if (isTempValue)
                            {
                                totalCount += int.Parse(tempCount.text.Substring(1));
                            }
                            totalCount++;
                        }
                        foreach (List<BlockManager> block in MatchBlockList)
                        {
                            foreach (BlockManager _block in block)
                            {
                                if (_block._Candy != null)
                                {
                                    count++;
                                    if (_block._Candy.transform.Find("candyCount") != null)
                                    {
                                        EasyFontTextMesh tempCount = _block._Candy.transform.Find("candyCount").GetComponent<EasyFontTextMesh>();
                                        int tempValue = 0;
                                        bool isTempValue = int.TryParse(tempCount.text.Substring(1), out tempValue);
                                        if (isTempValue)
                                        {
                                            totalCount += int.Parse(tempCount.text.Substring(1));
                                        }
                                        totalCount++;
                                    }
                                    if (_block._Candy.tag != "14")
                                    {
                                        allKey = false;
                                    }
                                }
                            }
                        }
                        // The counter animation here has no character animation with it, unlike
                        // the combination path.
                        if (count > 1 && totalCount > 2)
                        {
                            if (blockItem._Candy != null && blockItem._Candy.tag == "0" && orderNo.Contains(int.Parse(blockItem._Candy.name.Substring(6, 1)) - 1))
                            {
                                // Example: two neighbours, one showing "x4" and one plain, give
                                // count 2 and totalCount 5, so the animation shows 5.
                                AnimateMatchedCount(blockItem._Block.position, id, totalCount);
                            }
                        }
                        // This is the same tag "14" bonus as the combination path. It is computed
                        // per swapped cell, so both cells can score it.
                        if (allKey)
                        {
                            if (count == 2)
                            {
                                var score = 1000;
                                AddScore(score, new Vector3(), id);
                            }
                            else if (count == 3)
                            {
                                var score = 2000;
                                AddScore(score, new Vector3(), id);

                            }
                            else if (count == 4)
                            {
                                var score = 2500;
                                AddScore(score, new Vector3(), id);
                            }
                        }


                        // Any group from either swapped cell marks the swap as a match for the
                        // streak counters.
                        if (MatchBlockList.Count > 0)
                        {
                            isMatchOccur = true;
                        }
                        // Two groups means the block sits where a row and a column meet.
                        if (MatchBlockList.Count == 2)
                        {
                            // bList is reused across the shape paths below. The T, L and four-plus
                            // paths replace it with a new list.
                            List<BlockManager> bList = new List<BlockManager>();
                            // Tag 24 and tag 28 candies make no power piece. Tag 24 turns into a
                            // cookie doll and tag 28 changes to the "flower-3" sprite.
                            if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                            {

                                // A square takes priority over the T, L and length rules and gives
                                // power 5.
                                if (generateSquareMatch)
                                {
                                    foreach (List<BlockManager> lBlock in MatchBlockList)
                                    {
                                        for (int iCount = 0; iCount < lBlock.Count; iCount++)
                                        {
                                            bList.Add(lBlock[iCount]);
                                        }
                                    }
                                    bList.Add(blockItem);
                                    AddCountInAdjacents(bList);
                                    // Only the packed-candy pass calls CollectCandiesToOneBlock,
                                    // with the matched cells and the block that gets the power.
                                    CollectCandiesToOneBlock(bList, blockItem);
                                    yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 5, true, true, MatchBlockList, "R", true));
                                }
                                else
                                {
                                    bool TShape = false;
                                    foreach (List<BlockManager> lBlock in MatchBlockList)
                                    {
                                        for (int iCount = 0; iCount < lBlock.Count; iCount++)
                                        {
                                            if (iCount - 1 >= 0)
                                            {
                                                if (Mathf.Abs(lBlock[iCount]._RowID - lBlock[iCount - 1]._RowID) > 1)
                                                {
                                                    TShape = true;
                                                }
                                                if (Mathf.Abs(lBlock[iCount]._ColumnID - lBlock[iCount - 1]._ColumnID) > 1)
                                                {
                                                    TShape = true;
                                                }
                                            }
                                        }
                                    }
                                    if (MatchBlockList[0].Count < 4 && MatchBlockList[1].Count < 4)
                                    {

                                        bList = new List<BlockManager>();
                                        foreach (List<BlockManager> lBlock in MatchBlockList)
                                        {
                                            for (int iCount = 0; iCount < lBlock.Count; iCount++)
                                            {
                                                bList.Add(lBlock[iCount]);
                                            }
                                        }
                                        bList.Add(blockItem);
                                        AddCountInAdjacents(bList);
                                        CollectCandiesToOneBlock(bList, blockItem);
                                        if (TShape)
                                        {
                                            yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 3, true, true, MatchBlockList, "T", true));
                                        }
                                        else
                                        {
                                            yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 3, true, true, MatchBlockList, "L", true));
                                        }
                                    }
                                    else
                                    {
                                        bList = new List<BlockManager>();
                                        foreach (List<BlockManager> lBlock in MatchBlockList)
                                        {
                                            for (int iCount = 0; iCount < lBlock.Count; iCount++)
                                            {
                                                bList.Add(lBlock[iCount]);
                                            }
                                        }
                                        bList.Add(blockItem);
                                        AddCountInAdjacents(bList);
                                        CollectCandiesToOneBlock(bList, blockItem);
                                        yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 4, true, true, MatchBlockList, "R", true));
                                    }
                                }
                                // In the two-group case only this path sets isPowerGenerated and
                                // clears doReSwipe. Tags 24 and 28 leave both as they were.
                                isPowerGenerated = true;
                                doReSwipe = false;
                            }
                            else if (blockItem._Candy.tag == "24")
                            {

                                // SelectMany flattens both groups into one list, and blockItem is
                                // added to it.
                                bList.AddRange(MatchBlockList.SelectMany(lb => lb));
                                bList.Add(blockItem);
                                CollectCandiesToOneBlock(bList, blockItem);
                                // The doll takes blockItem and the first neighbour of the first
                                // group.
                                ConvertToCookieDoll(blockItem, MatchBlockList[0][0]);
                                // The first matched neighbour goes into the cookie doll, so it is
                                // taken out of the group before clearing.
                                MatchBlockList[0].RemoveAt(0);
                                // 750 points at the world origin for the doll, as in every doll
                                // case below.
                                AddScore(750, new Vector3(), "-1");

                            }
                            else if (blockItem._Candy.tag == "28")
                            {
                                bList.AddRange(MatchBlockList.SelectMany(lb => lb));
                                bList.Add(blockItem);
                                tk2dSprite _tk2dSprite = blockItem._Candy.GetComponent<tk2dSprite>();
                                // The sprite is switched by an id looked up from its name. This
                                // happens whether or not the candy is collected below.
                                _tk2dSprite.spriteId = _tk2dSprite.GetSpriteIdByName("flower-3");
                                // Collection needs every tag 28 candy in the list to sit on block
                                // type 42–47. One outside that range keeps the candy on the board.
                                bool areAllPacked = true;
                                foreach (BlockManager _block in bList)
                                {
                                    if (_block._Candy != null)
                                    {
                                        if (_block._Candy.tag == "28")
                                        {
                                            if (_block._BlockType < 42 || _block._BlockType > 47)
                                            {
                                                areAllPacked = false;
                                            }
                                        }
                                    }
                                }
                                if (areAllPacked)
                                {
                                    CollectCandiesToOneBlock(bList, blockItem);
                                    StartCoroutine(collectSPObj(blockItem._Candy));
                                }
                                else
                                {
                                    // blockItem joins the first group and is cleared with it
                                    // below.
                                    MatchBlockList[0].Add(blockItem);

                                }

                                // The energy downgrade runs on blockItem in both outcomes.
                                DowngradeBlockEnergy(blockItem, true, true, false);
                            }
                            // lastCandyBreak is kept across swaps. A group with the same colour
                            // digit as the last cleared group sets isSameDestroyed.
                            foreach (List<BlockManager> block in MatchBlockList)
                            {
                                if (block[0]._Candy != null)
                                {
                                    // Example: lastCandyBreak is 3 and this group's first candy is
                                    // "Candy_3", so isSameDestroyed is set. lastCandyBreak then
                                    // stays 3.
                                    if (lastCandyBreak == int.Parse(block[0]._Candy.name.Substring(6, 1)))
                                    {
                                        isSameDestroyed = true;
                                    }
                                    lastCandyBreak = int.Parse(block[0]._Candy.name.Substring(6, 1));
                                }
                                // Each group is cleared in turn with true and 1, and the update is
                                // awaited before the next group.
                                addToMatchedBlock(block, true, 1);
                                yield return StartCoroutine(UpdateMatchBlocks(0));
                            }
                        }
                        else
                        {
                            // bList is not reset between groups. It grows with each group and gets
                            // blockItem added once per group.
                            List<BlockManager> bList = new List<BlockManager>();
                            // Each group is resolved fully, including its clear, before the next
                            // group is read.
                            foreach (List<BlockManager> block in MatchBlockList)
                            {
                                for (int iCount = 0; iCount < block.Count; iCount++)
                                {
                                    bList.Add(block[iCount]);
                                }
                                bList.Add(blockItem);
                                // block.Count is the number of neighbours in one direction: 2 is a
                                // three, 3 a four and 4 or more a five or longer.
                                switch (block.Count)
                                {
                                    // Two neighbours make a three in a row, which scores 60
                                    // whatever the candy's tag.
                                    case 2:
                                        // bList holds this group's two neighbours and blockItem,
                                        // plus the entries of any earlier group.
                                        AddCountInAdjacents(bList);
                                        AddScore(60, blockItem._Block.position, id);
                                        if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                                        {
                                            // blockItem is added so it clears with the three,
                                            // unless the positive-area check removes it again to
                                            // make a power piece.
                                            block.Add(blockItem);
                                            bool positiveAreaMatch = false;

                                            if (positiveAreas.Count > 0)
                                            {
                                                bool allIn = true;
                                                // The test covers the group with blockItem added,
                                                // which is the three cells of the match.
                                                foreach (BlockManager _block in block)
                                                {
                                                    bool hit = false;
                                                    foreach (List<BlockManager> area in positiveAreas)
                                                    {
                                                        if (area.Contains(_block))
                                                        {
                                                            hit = true;
                                                            break;
                                                        }
                                                    }
                                                    if (!hit)
                                                    {
                                                        allIn = false;
                                                        break;
                                                    }
                                                }
                                                if (allIn)
                                                {
                                                    positiveAreaMatch = true;
                                                    foreach (BlockManager _block in block)
                                                    {
                                                        Transform positiveEffect = ParticleSpawner.ParticlePool.Spawn("Positive-candy");
                                                        positiveEffect.position = new Vector3(_block._Candy.transform.position.x, _block._Candy.transform.position.y, _block._Candy.transform.position.z - 1);
                                                    }
                                                    // Removed after the effects spawned, so blockItem is
                                                    // not cleared and receives the power piece instead.
                                                    block.Remove(blockItem);

                                                    int powerIndex = -1;
                                                    if (posAreaPowersProb.Count > 0)
                                                    {
                                                        float prob = UnityEngine.Random.Range(0, 100);
                                                        for (int iCount = 0; iCount < posAreaPowersProb.Count; iCount++)
                                                        {
                                                            float sum = 0;
                                                            for (int iSum = iCount; iSum >= 0; iSum--)
                                                            {
                                                                sum += posAreaPowersProb[iSum];
                                                            }
                                                            if (prob < sum)
                                                            {
                                                                powerIndex = iCount;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    int powerType = powerIndex != -1 ? posAreaPowersList[powerIndex] : (posAreaPowersList.Count > 0 ? posAreaPowersList[UnityEngine.Random.Range(0, posAreaPowersList.Count)] : UnityEngine.Random.Range(1, 5));
                                                    StartCoroutine(blinkPositiveArea(true));
                                                    StartCoroutine(PlayClip(GamePlaySounds.instance.positiveAreaPowerGeneration, 0));
                                                    // The power piece is awaited before the group is
                                                    // cleared below.
                                                    yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, powerType, true, true, MatchBlockList, "R", true));
                                                }
                                            }
                                            if (positiveAreaMatch)
                                            {
                                                AddScore(200, blockItem._Block.position, id);
                                                AddScore(250, blockItem._Block.position, id);
                                            }
                                        }
                                        else if (blockItem._Candy.tag == "24")
                                        {

                                            // Here the first group, not bList, is collected into
                                            // blockItem. The doll gets no neighbour, so the group
                                            // keeps all its entries.
                                            CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                                            ConvertToCookieDoll(blockItem);
                                            AddScore(750, new Vector3(), "-1");

                                        }
                                        else if (blockItem._Candy.tag == "28")
                                        {

                                            tk2dSprite _tk2dSprite = blockItem._Candy.GetComponent<tk2dSprite>();
                                            _tk2dSprite.spriteId = _tk2dSprite.GetSpriteIdByName("flower-3");
                                            bool areAllPacked = true;
                                            foreach (BlockManager _block in bList)
                                            {
                                                if (_block._Candy != null)
                                                {
                                                    if (_block._Candy.tag == "28")
                                                    {
                                                        if (_block._BlockType < 42 || _block._BlockType > 47)
                                                        {
                                                            areAllPacked = false;
                                                        }
                                                    }
                                                }
                                            }
                                            if (areAllPacked)
                                            {
                                                CollectCandiesToOneBlock(bList, blockItem);
                                                StartCoroutine(collectSPObj(blockItem._Candy));
                                            }
                                            else
                                            {
                                                // When a tag 28 candy sits outside block types
                                                // 42–47, blockItem joins this group and is cleared
                                                // with it.
                                                block.Add(blockItem);

                                            }

                                            DowngradeBlockEnergy(blockItem, true, true, false);
                                        }
                                        break;
                                    // A four uses TouchSwipeDirection for the power piece unless
                                    // the square rule applies.
                                    case 3:
                                        if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                                        {
                                            // Unlike case 2, case 3 adds no 60 points and does not
                                            // put blockItem into the group, so blockItem stays on
                                            // the board.
                                            AddCountInAdjacents(bList);

                                            if (generateSquareMatch)
                                            {
                                                CollectCandiesToOneBlock(bList, blockItem);
                                                yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 5, true, true, MatchBlockList, "R", true));
                                            }
                                            else
                                            {
                                                CollectCandiesToOneBlock(bList, blockItem);
                                                yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, TouchSwipeDirection, true, true, MatchBlockList, "R", true));
                                            }
                                            isPowerGenerated = true;
                                        }
                                        else if (blockItem._Candy.tag == "24")
                                        {

                                            CollectCandiesToOneBlock(bList, blockItem);
                                            // For a four the doll gets no neighbour. From case 4
                                            // upward, the first neighbour goes into the doll and
                                            // leaves the group.
                                            ConvertToCookieDoll(blockItem);
                                            AddScore(750, new Vector3(), "-1");

                                        }
                                        else if (blockItem._Candy.tag == "28")
                                        {
                                            tk2dSprite _tk2dSprite = blockItem._Candy.GetComponent<tk2dSprite>();
                                            _tk2dSprite.spriteId = _tk2dSprite.GetSpriteIdByName("flower-3");
                                            bool areAllPacked = true;
                                            foreach (BlockManager _block in bList)
                                            {
                                                if (_block._Candy != null)
                                                {
                                                    if (_block._Candy.tag == "28")
                                                    {
                                                        if (_block._BlockType < 42 || _block._BlockType > 47)
                                                        {
                                                            areAllPacked = false;
                                                        }
                                                    }
                                                }
                                            }
                                            if (areAllPacked)
                                            {
                                                CollectCandiesToOneBlock(bList, blockItem);
                                                StartCoroutine(collectSPObj(blockItem._Candy));
                                            }
                                            else
                                            {
                                                block.Add(blockItem);

                                            }

                                            DowngradeBlockEnergy(blockItem, true, true, false);
                                        }
                                        break;
                                    case 4:
                                        if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                                        {
                                            AddCountInAdjacents(bList);

                                            if (generateSquareMatch)
                                            {
                                                CollectCandiesToOneBlock(bList, blockItem);
                                                yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 5, true, true, MatchBlockList, "R", true));
                                            }
                                            else
                                            {
                                                CollectCandiesToOneBlock(bList, blockItem);
                                                // Power 4 for five in a row, placed on blockItem,
                                                // unless the square rule gave 5.
                                                yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 4, true, true, MatchBlockList, "R", true));
                                            }
                                            isPowerGenerated = true;
                                        }
                                        else if (blockItem._Candy.tag == "24")
                                        {
                                            CollectCandiesToOneBlock(bList, blockItem);
                                            ConvertToCookieDoll(blockItem, block[0]);
                                            block.RemoveAt(0);
                                            AddScore(750, new Vector3(), "-1");

                                        }
                                        else if (blockItem._Candy.tag == "28")
                                        {
                                            tk2dSprite _tk2dSprite = blockItem._Candy.GetComponent<tk2dSprite>();
                                            _tk2dSprite.spriteId = _tk2dSprite.GetSpriteIdByName("flower-3");
                                            bool areAllPacked = true;
                                            foreach (BlockManager _block in bList)
                                            {
                                                if (_block._Candy != null)
                                                {
                                                    if (_block._Candy.tag == "28")
                                                    {
                                                        if (_block._BlockType < 42 || _block._BlockType > 47)
                                                        {
                                                            areAllPacked = false;
                                                        }
                                                    }
                                                }
                                            }
                                            if (areAllPacked)
                                            {
                                                CollectCandiesToOneBlock(bList, blockItem);
                                                StartCoroutine(collectSPObj(blockItem._Candy));
                                            }
                                            else
                                            {
                                                block.Add(blockItem);

                                            }
                                            DowngradeBlockEnergy(blockItem, true, true, false);
                                        }
                                        break;
                                    // A six in a row (5 neighbours) makes a power piece only under
                                    // the square rule. isPowerGenerated is set either way.
                                    case 5:
                                        if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                                        {
                                            AddCountInAdjacents(bList);
                                            if (generateSquareMatch)
                                            {
                                                CollectCandiesToOneBlock(bList, blockItem);
                                                yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 5, true, true, MatchBlockList, "R", true));

                                            }
                                            // Set even when generateSquareMatch is false and no
                                            // power piece was made.
                                            isPowerGenerated = true;
                                        }
                                        else if (blockItem._Candy.tag == "24")
                                        {
                                            CollectCandiesToOneBlock(bList, blockItem);
                                            ConvertToCookieDoll(blockItem, block[0]);
                                            block.RemoveAt(0);
                                            AddScore(750, new Vector3(), "-1");

                                        }
                                        else if (blockItem._Candy.tag == "28")
                                        {
                                            tk2dSprite _tk2dSprite = blockItem._Candy.GetComponent<tk2dSprite>();
                                            _tk2dSprite.spriteId = _tk2dSprite.GetSpriteIdByName("flower-3");
                                            bool areAllPacked = true;
                                            foreach (BlockManager _block in bList)
                                            {
                                                if (_block._Candy != null)
                                                {
                                                    if (_block._Candy.tag == "28")
                                                    {
                                                        if (_block._BlockType < 42 || _block._BlockType > 47)
                                                        {
                                                            areAllPacked = false;
                                                        }
                                                    }
                                                }
                                            }
                                            if (areAllPacked)
                                            {
                                                CollectCandiesToOneBlock(bList, blockItem);
                                                StartCoroutine(collectSPObj(blockItem._Candy));
                                            }
                                            else
                                            {
                                                block.Add(blockItem);

                                            }
                                            DowngradeBlockEnergy(blockItem, true, true, false);
                                        }
                                        break;
                                    // Seven in a row always makes power 4, with no square check.
                                    case 6:

                                        if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                                        {
                                            AddCountInAdjacents(bList);
                                            // No CollectCandiesToOneBlock call comes before this
                                            // power, unlike cases 3 to 5.
                                            yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 4, true, true, MatchBlockList, "R", true));
                                            isPowerGenerated = true;
                                        }
                                        else if (blockItem._Candy.tag == "24")
                                        {
                                            CollectCandiesToOneBlock(bList, blockItem);
                                            ConvertToCookieDoll(blockItem, block[0]);
                                            block.RemoveAt(0);
                                            AddScore(750, new Vector3(), "-1");

                                        }
                                        else if (blockItem._Candy.tag == "28")
                                        {
                                            tk2dSprite _tk2dSprite = blockItem._Candy.GetComponent<tk2dSprite>();
                                            _tk2dSprite.spriteId = _tk2dSprite.GetSpriteIdByName("flower-3");
                                            bool areAllPacked = true;
                                            foreach (BlockManager _block in bList)
                                            {
                                                if (_block._Candy != null)
                                                {
                                                    if (_block._Candy.tag == "28")
                                                    {
                                                        if (_block._BlockType < 42 || _block._BlockType > 47)
                                                        {
                                                            areAllPacked = false;
                                                        }
                                                    }
                                                }
                                            }
                                            if (areAllPacked)
                                            {
                                                CollectCandiesToOneBlock(bList, blockItem);
                                                StartCoroutine(collectSPObj(blockItem._Candy));
                                            }
                                            else
                                            {
                                                block.Add(blockItem);

                                            }
                                            DowngradeBlockEnergy(blockItem, true, true, false);
                                        }
                                        break;
                                    // One neighbour, or seven or more, lands here. Nothing is
                                    // scored or made, but the group is still cleared below.
                                    default:
                                        break;
                                }
                                // Any matched group here stops the revert, even one that made no
                                // power piece.
                                doReSwipe = false;
                                // The same colour test as above: the group's first candy is
                                // compared with lastCandyBreak and then becomes the new
                                // lastCandyBreak.
                                if (block[0]._Candy != null && lastCandyBreak == int.Parse(block[0]._Candy.name.Substring(6, 1)))
                                {
                                    isSameDestroyed = true;
                                }
                                if (block[0]._Candy != null)
                                {
                                    lastCandyBreak = int.Parse(block[0]._Candy.name.Substring(6, 1));
                                }
                                // Groups are cleared with true and 1, and each update is awaited
                                // before the next group.
                                addToMatchedBlock(block, true, 1);
                                yield return StartCoroutine(UpdateMatchBlocks(0));
                            }
                        }
                    }
                }
                // The streak counters only change on swaps where some match was found. A swap with
                // no match leaves contPowerCount and contCandyCount as they were.
                if (isMatchOccur)
                {
                    // With a match, each streak either grows or resets. Without one, neither
                    // streak changes.
                    if (isPowerGenerated)
                    {
                        // contPowerCount counts power-creating swaps in a row. The 2nd in a row
                        // adds 200 and the 3rd adds 400. After the 3rd the counter goes back to 0,
                        // so the 4th counts as the 1st again.
                        contPowerCount++;
                        if (contPowerCount > 1)
                        {
                            AddScore(200 * (contPowerCount - 1), Vector3.zero, "-1");
                        }
                        if (contPowerCount > 2)
                        {
                            contPowerCount = 0;
                        }
                    }
                    else
                    {
                        // A matching swap that made no power piece breaks the power streak.
                        contPowerCount = 0;
                    }

                    // contCandyCount runs 1, 2, 3, 4 while the same colour keeps being cleared,
                    // then starts again at 1. Any other colour also sets it to 1.
                    if (isSameDestroyed)
                    {
                        contCandyCount++;
                        if (contCandyCount > 4)
                        {
                            // Trace: from 4, one more same-colour swap makes 5, which wraps back
                            // to 1.
                            contCandyCount = 1;
                        }
                    }
                    else
                    {
                        contCandyCount = 1;
                    }

                }
            }
        }
        //Final Condition//

        if (affectedColumns.Count > 0)
        {
            // Any cleared tile leaves an affected column, so refilling takes priority over both
            // reverting and finishing the move.
            GamePlayUI.instance.updateMovesCountText(true);
            // Awaited with true, the same final flag used after the wrap+wrap and tag 9 with wrap
            // blasts.
            yield return StartCoroutine(CheckAllAffectedColumns(true));
        }
        else if (doReSwipe)
        {
            // Reverting is only reached when nothing was cleared and no branch turned doReSwipe
            // off. The swap must still hold both blocks, because UpdatedBlocks[1] is read below.
            StartCoroutine(PlayClip(GamePlaySounds.instance.WrongMatchClip, 0));
            // The swap is undone 0.1 s after the wrong-match sound starts.
            yield return new WaitForSeconds(0.1f);
            // This runs as its own coroutine and is not awaited, so this method ends before the
            // pieces are back in place.
            StartCoroutine(SwipeThisCandys(UpdatedBlocks[0], UpdatedBlocks[1], false, false));
        }
        else
        {
            // A swap with no cleared columns and no revert still finishes here as a completed
            // move.
            StartCoroutine(afterMove(false, true));
        }

    }
    #endregion
}
