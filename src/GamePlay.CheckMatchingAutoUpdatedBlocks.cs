/*
 * Runs one settle pass of the board as a coroutine on the partial GamePlay class. It resets
 * per-pass state, refreshes objective counters and order panels, and decides whether the level is
 * won. It then moves special objects whose "main" child is gone from their containers into ready
 * lists and plays their collection, blast or power effects, mostly waiting for each one before
 * starting the next. Next it makes four matching passes over a snapshot of affectedBlock; a shared
 * doneBlocks list lets later passes skip blocks an earlier pass already turned into a power candy.
 * Finally it either queues drop-in objects and hands off to CheckAllAffectedColumns, or it
 * schedules new drops and calls afterMove.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using I2.Loc;
using System.Linq;
using System;
using LannoLin.Controllers;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// finishMove is passed on to CheckAllAffectedColumns when any column was affected. Otherwise
    /// it gates the end-of-move branch together with finishMoveCalled. The method yields on nested
    /// coroutines, so a caller that yields on it resumes only after every effect it waited for has
    /// run. It reads and writes many shared fields, including affectedBlock, affectedColumns, the
    /// object containers and their ready lists, while those nested coroutines are also running.
    /// </summary>
    private IEnumerator CheckMatchingAutoUpdatedBlocks(bool finishMove)
    {
        // These flags, counters and lists are reset before any work in the pass, so nested calls
        // started below begin from cleared values and do not carry state over from the previous
        // pass.
        cageOpenDone = false;
        cageCloseDone = false;
        cageBreakDone = false;
        spreadjamDestroyCalled = false;
        DoneTeleportForThisCol.Clear();
        isAutoMatchOn = true;
        shouldShowSatisfaction = true;
        frogJumpCalled = false;
        powerGenerated = false;
        hitCount = 0;
        // speedCount is the flight time, in seconds, of collected ingredients. It starts at 0.6
        // and grows by 0.2 before each flight while it is below 2.4, so the first ingredient of a
        // pass flies for 0.8 s and the second for 1.0 s.
        speedCount = 0.6f;
        downgradedBlocks.Clear();
        downgradedSticks.Clear();
        destroyedObject.Clear();
        colsWithRays.Clear();
        rowsWithRays.Clear();
        checkedForAdding.Clear();
        columnWithUpdate.Clear();
        collectedDrops.Clear();
        shownBlackBg = false;
        ping = false;
        haveMatch = false;
        splashDone = false;
        splashedObject.Clear();
        wallnutBreakFullDone = false;
        wallnutBreakHalfDone = false;
        pretzelDestroyDone = false;
        webBlastLowDone = false;
        webBlastHighDone = false;
        shouldPlayLayerBreakSound = true;
        delayForMixer = 0;
        delayForIcecubes = 0;
        delayForRinggg = 0;
        colorblastSoundCounter = 1;
        waterDropSoundCounter = 1;
        isCountIncreaseSoundPlayed = false;
        isCnadyLandSoundPlayed = false;
        isFromTwoRainbow = false;
        doneRings.Clear();
        completedHoneyComb.Clear();
        completedJar.Clear();
        isCounterLaughed = false;
        isCounterCreatedObject = false;
        isCounterSplashDone = false;
        EnableGhostCandies();
        GetEntireLineBlockList.Clear();
        // checkForColorBlast is only called while the container still holds entries, so an empty
        // container skips it entirely.
        if (colorBlastContainer.Count > 0)
        { //If there is no more color blast, then remove those candies from list and play animation and sound, also update score
            checkForColorBlast();
        }
       
        // Indexes 0, 1 and 2 of objectives are read without a length guard, so the array must have
        // at least three entries. Higher indexes are always guarded with a Length check. The score
        // objective clears once levelScore reaches targetScore; for example, 12000 against a
        // target of 10000 sets it to false.
        if (objectives[0] && levelScore >= targetScore)
        {
            objectives[0] = false;
        }
        if (objectives[1])
        { //Based on Number of jellies
            // A counter of zero or below counts as done. The label is forced to "0", hidden, and
            // the "img-status" sibling under the label's parent plays the check-mark animation.
            // Above zero, only the label text is refreshed.
            if (jellyCounter <= 0)
            {
                objectives[1] = false;
                if (jellyTxt != null)
                {
                    jellyTxt.text = "0";
                    jellyTxt.gameObject.SetActive(false);
                    StartCoroutine(rightMarkAnim(jellyTxt.transform.parent.Find("img-status").gameObject));
                }
            }
            else if (jellyTxt != null)
            {
                jellyTxt.text = jellyCounter.ToString();
            }
        }
        if (objectives.Length > 3 && objectives[3])
        { //Based on Number of stones
            // Same pattern as the jelly objective, applied to stoneCounter and stoneTxt, and only
            // when the array is long enough to contain index 3.
            if (stoneCounter <= 0)
            {
                objectives[3] = false;
                if (stoneTxt != null)
                {
                    stoneTxt.text = "0";
                    stoneTxt.gameObject.SetActive(false);
                    StartCoroutine(rightMarkAnim(stoneTxt.transform.parent.Find("img-status").gameObject));
                }
            }
            else if (stoneTxt != null)
            {
                stoneTxt.text = stoneCounter.ToString();
            }
        }
        if (objectives.Length > 5 && objectives[5])
        { //Based on number of ingredients collection
            // Same pattern for ingCounter and ingTxt at index 5. The ingredient flights further
            // down also test this flag, so once it clears, later ingredients are no longer flown
            // to the panel.
            if (ingCounter <= 0)
            {
                objectives[5] = false;
                if (ingTxt != null)
                {
                    ingTxt.text = "0";
                    ingTxt.gameObject.SetActive(false);
                    StartCoroutine(rightMarkAnim(ingTxt.transform.parent.Find("img-status").gameObject));
                }
            }
            else if (ingTxt != null)
            {
                ingTxt.text = ingCounter.ToString();
            }
        }
        if (objectives.Length > 6 && objectives[6])
        { //Based on number of flowers
            // The flower objective's label and completion are left entirely to updateFlowerTxt;
            // nothing here changes objectives[6].
            updateFlowerTxt();
        }

        // The princess and boss checks are awaited one after the other, so both finish before the
        // order objective and the win condition below are evaluated.
        yield return StartCoroutine(checkForPrincessObjectiveCompletion());
        yield return StartCoroutine(checkForBossObjectiveCompletion());

        if (objectives[2])
        { //Based on Order collection candy1Counter, candy1Txt
            // checkArray gathers the positions in orderNo that UpdateOrderStatus reports as
            // finished. They are removed only after the loop, so indexing into orderNo stays
            // stable during it.
            List<int> checkArray = new List<int>();

            // Each orderNo value selects the counter and label of one order kind. Codes 0–6 are
            // basic candies; the second if-chain covers 7–34 and 39–49. A value outside these
            // ranges, such as 35–38, matches no branch and that order is left as it is.
            for (int i = 0; i < orderNo.Count; i++)
            {
                if (orderNo[i] == 0)
                {
                    // The basic-candy codes 0–6 call UpdateOrderStatus without the trailing true
                    // that every special-candy code passes.
                    UpdateOrderStatus(i, candy1Counter, candy1Txt, checkArray);
                }
                else if (orderNo[i] == 1)
                {
                    UpdateOrderStatus(i, candy2Counter, candy2Txt, checkArray);
                }
                else if (orderNo[i] == 2)
                {
                    UpdateOrderStatus(i, candy3Counter, candy3Txt, checkArray);
                }
                else if (orderNo[i] == 3)
                {
                    UpdateOrderStatus(i, candy4Counter, candy4Txt, checkArray);
                }
                else if (orderNo[i] == 4)
                {
                    UpdateOrderStatus(i, candy5Counter, candy5Txt, checkArray);
                }
                else if (orderNo[i] == 5)
                {
                    UpdateOrderStatus(i, candy6Counter, candy6Txt, checkArray);
                }
                else if (orderNo[i] == 6)
                {
                    UpdateOrderStatus(i, candy7Counter, candy7Txt, checkArray);
                }

                //Special Candies (Stripes, Choco, Wrap.. & Combinations)
                //=======================================================
                if (orderNo[i] == 7)
                {
                    // The special-candy chain is a separate if, but since its codes begin at 7,
                    // any given orderNo value reaches at most one UpdateOrderStatus call per
                    // iteration.
                    UpdateOrderStatus(i, stripeStripe, stripeStripeTxt, checkArray, true);
                }
                else if (orderNo[i] == 8)
                {
                    UpdateOrderStatus(i, stripeWrap, stripeWrapTxt, checkArray, true);
                }
                else if (orderNo[i] == 9)
                {
                    UpdateOrderStatus(i, stripeChoc, stripeChocTxt, checkArray, true);
                }
                else if (orderNo[i] == 10)
                {
                    UpdateOrderStatus(i, stripeSpec, stripeSpecTxt, checkArray, true);
                }
                else if (orderNo[i] == 11)
                {
                    UpdateOrderStatus(i, wrapWrap, wrapWrapTxt, checkArray, true);
                }
                else if (orderNo[i] == 12)
                {
                    UpdateOrderStatus(i, wrapChoc, wrapChocTxt, checkArray, true);
                }
                else if (orderNo[i] == 13)
                {
                    UpdateOrderStatus(i, wrapSpec, wrapSpecTxt, checkArray, true);
                }
                else if (orderNo[i] == 14)
                {
                    UpdateOrderStatus(i, chocChoc, chocChocTxt, checkArray, true);
                }
                else if (orderNo[i] == 15)
                {
                    UpdateOrderStatus(i, chocSpec, chocSpecTxt, checkArray, true);
                }
                else if (orderNo[i] == 16)
                {
                    UpdateOrderStatus(i, specSpec, specSpecTxt, checkArray, true);
                }
                else if (orderNo[i] == 17)
                {
                    UpdateOrderStatus(i, stripeCounter, stripeTxt, checkArray, true);
                }
                else if (orderNo[i] == 18)
                {
                    UpdateOrderStatus(i, wrapCounter, wrapTxt, checkArray, true);
                }
                else if (orderNo[i] == 19)
                {
                    UpdateOrderStatus(i, chocolateCounter, chocTxt, checkArray, true);
                }
                else if (orderNo[i] == 20)
                {
                    UpdateOrderStatus(i, surprisePowerCandyCounter, surPowTxt, checkArray, true);
                }
                else if (orderNo[i] == 21)
                {
                    UpdateOrderStatus(i, ObjectBreakCounter, objBreakTxt, checkArray, true);
                }
                else if (orderNo[i] == 22)
                {
                    UpdateOrderStatus(i, colorBlastCounter, colBlastTxt, checkArray, true);
                }
                else if (orderNo[i] == 23)
                {
                    UpdateOrderStatus(i, openCloseCounter, openCloseTxt, checkArray, true);
                }
                else if (orderNo[i] == 24)
                {
                    UpdateOrderStatus(i, lockCounter, lockTxt, checkArray, true);
                }
                else if (orderNo[i] == 25)
                {
                    UpdateOrderStatus(i, specialCounter, specTxt, checkArray, true);
                }
                else if (orderNo[i] == 26)
                {
                    UpdateOrderStatus(i, bugPosCounter, bugPosTxt, checkArray, true);
                }
                else if (orderNo[i] == 27)
                {
                    UpdateOrderStatus(i, bugNegCounter, bugNegTxt, checkArray, true);
                }
                else if (orderNo[i] == 28)
                {
                    UpdateOrderStatus(i, eggPosCounter, eggPosTxt, checkArray, true);
                }
                else if (orderNo[i] == 29)
                {
                    UpdateOrderStatus(i, eggNegCounter, eggNegTxt, checkArray, true);
                }
                else if (orderNo[i] == 30)
                {
                    UpdateOrderStatus(i, objBCounter, objBTxt, checkArray, true);
                }
                else if (orderNo[i] == 31)
                {
                    UpdateOrderStatus(i, objACounter, objATxt, checkArray, true);
                }
                else if (orderNo[i] == 32)
                {
                    UpdateOrderStatus(i, CherryCounter, CherryTxt, checkArray, true);
                }
                else if (orderNo[i] == 33)
                {
                    UpdateOrderStatus(i, ringggCounter, ringTxt, checkArray, true);
                }
                else if (orderNo[i] == 34)
                {
                    UpdateOrderStatus(i, sixLayerCounter, sixLayerTxt, checkArray, true);
                }
                else if (orderNo[i] == 39)
                {
                    UpdateOrderStatus(i, partypackObjCounter, partypackTxt, checkArray, true);
                }
                else if (orderNo[i] == 40)
                {
                    UpdateOrderStatus(i, colorDiamondCounter, colDiamondTxt, checkArray, true);
                }
                else if (orderNo[i] == 41)
                {
                    UpdateOrderStatus(i, coneCounter, coneTxt, checkArray, true);
                }
                else if (orderNo[i] == 42)
                {
                    UpdateOrderStatus(i, parachuteCounter, parachuteTxt, checkArray, true);
                }
                else if (orderNo[i] == 43)
                {
                    UpdateOrderStatus(i, icecreamCounter, icecreamTxt, checkArray, true);
                }
                else if (orderNo[i] == 44)
                {
                    UpdateOrderStatus(i, starObjCounter, starObjectTxt, checkArray, true);
                }
                else if (orderNo[i] == 45)
                {
                    UpdateOrderStatus(i, candyBagCounter, candyBagTxt, checkArray, true);
                }
                else if (orderNo[i] == 46)
                {
                    UpdateOrderStatus(i, butterflyObjCounter, butterflyObjTxt, checkArray, true);
                }
                else if (orderNo[i] == 47)
                {
                    UpdateOrderStatus(i, movingObjectCounter, movingObjectTxt, checkArray, true);
                }
                else if (orderNo[i] == 48)
                {
                    UpdateOrderStatus(i, jarCounter, jarObjTxt, checkArray, true);
                }
                else if (orderNo[i] == 49)
                {
                    UpdateOrderStatus(i, spreadJamCounter, spreadJamTxt, checkArray, true);
                }
                //=======================================================
            }

            // For example, completed positions [1, 3] become [3, 1]. Removing 3 first leaves
            // position 1 where it was, whereas removing 1 first would shift the second target onto
            // a different order.
            checkArray.Reverse(); //Reverse Orders to Remove from the end in case of multiple orders are completed
            foreach (int item in checkArray)
            {
                orderNo.RemoveAt(item);
                // orderNo and orderCounts are parallel lists and are removed at the same index so
                // they stay aligned.
                orderCounts.RemoveAt(item);
            }
            // Once the last order is removed, the order objective is cleared and player input is
            // disabled straight away, before the win check below runs.
            if (orderNo.Count < 1)
            {
                objectives[2] = false;
                InputController.instance.DisableInput();
            }
        }
        // Every objective flag that exists among indexes 0–8 and 10 must be false. Any index past
        // the end of the array counts as met, so with a four-entry array only 0–3 are tested.
        if (!objectives[0] && !objectives[1] && !objectives[2] && (objectives.Length > 3 ? !objectives[3] : true) && (objectives.Length > 4 ? !objectives[4] : true) && (objectives.Length > 5 ? !objectives[5] : true) && (objectives.Length > 6 ? !objectives[6] : true) && (objectives.Length > 7 ? !objectives[7] : true) && (objectives.Length > 8 ? !objectives[8] : true) && (objectives.Length > 10 ? !objectives[10] : true))
        {
            //Game Win. Game will end also here when Time runs
            if (keepOn == false || mode.Equals("Time") && timeCounter == 0)
            { //Total Match Over
                // Reached when keepOn was false, or in "Time" mode with timeCounter at 0; because
                // && binds tighter than ||, the time case needs both parts. Setting keepOn and
                // gameComplete here makes the end-of-move branch at the bottom run even when
                // finishMove is false.
                keepOn = true;
                gameComplete = true;
                GamePlayUI.instance.isPowerInUse = true; //Avoid Power Panel reopen when timer is there
                // Orientation is locked and the power panel hidden so the player cannot change
                // layout or open powers after completion.
                OrientationDetector.instance.LockOrientation(true);
                GamePlayUI.instance.HidePowerPanel();
                // If the settings panel is open, its flag is cleared and it is deactivated through
                // its own component before HideSettingPanel runs, so the panel's state matches
                // what is on screen.
                if (GamePlayUI.instance.SettingsPanel.GetComponent<SettingsPanel_GamePlay>().isPanelOpen)
                {
                    GamePlayUI.instance.SettingsPanel.GetComponent<SettingsPanel_GamePlay>().isPanelOpen = false;
                    GamePlayUI.instance.SettingsPanel.GetComponent<SettingsPanel_GamePlay>().DeactivateSettingsPanel();
                }
                GamePlayUI.instance.HideSettingPanel();

            }
        }

        // The container scans only queue objects: each becomes ready once its "main" child is
        // gone. The Contains checks keep an object from being queued twice, because the ready
        // lists are cleared only after their entries have been processed.
        if (colorBlastContainer.Count > 0)
        {
            //Add to the list of color Blast candies
            foreach (GameObject obj in colorBlastContainer)
            {
                if (obj.transform.Find("main") == null && !generateColorBlast.Contains(obj))
                {
                    generateColorBlast.Add(obj);
                }
            }
        }

        if (jarContainer.Count > 0)
        {
            //Add to the list of jars to destroy
            foreach (GameObject obj in jarContainer)
            {
                // A jar is ready only when the chain "pretzelJar" and then "jar-1" exists and
                // "jar-1" no longer has a "main" child. Objects missing either level are never
                // queued.
                if (obj.transform.Find("pretzelJar") != null && obj.transform.Find("pretzelJar").Find("jar-1") != null && obj.transform.Find("pretzelJar").Find("jar-1").Find("main") == null && !destroyJar.Contains(obj))
                {
                    destroyJar.Add(obj);
                }
            }
        }

        if (partypackContainer.Count > 0)
        {
            //Add to the list of Party Pack candies
            foreach (GameObject obj in partypackContainer)
            {
                // Party packs are also ready when "main" still exists but is inactive in the
                // hierarchy, which is looser than the rule used for the other containers.
                if (obj.transform.Find("main") == null || (obj.transform.Find("main") != null && !obj.transform.Find("main").gameObject.activeInHierarchy))
                {
                    if (!generatePartypack.Contains(obj))
                    {
                        generatePartypack.Add(obj);
                    }
                }
            }
        }

        if (ingList.Count > 0)
        {
            //Add to the list of Ingredients into placed to collect
            foreach (GameObject obj in ingList)
            {
                // An ingredient is ready when the block under it, found through GetBlockFromCandy,
                // is one of the ingExit blocks.
                if (ingExit.Contains(GetBlockFromCandy(obj)) && !ingReadyToGet.Contains(obj))
                {
                    ingReadyToGet.Add(obj);
                }
            }
        }

        if (LockContainer.Count > 0)
        {
            //Add to the list of Lock candies
            foreach (GameObject obj in LockContainer)
            {
                // Locks follow the same "main is gone" rule as the color blast candies.
                if (obj.transform.Find("main") == null && !locksReadyToBlast.Contains(obj))
                {
                    locksReadyToBlast.Add(obj);
                }
            }
        }

        if (surprisePowerCandyContainer.Count > 0)
        {
            //Add to the list of surprise power candy candies
            foreach (GameObject obj in surprisePowerCandyContainer)
            {
                // Surprise power entries are null-checked because the container may hold destroyed
                // objects; the other scans assume non-null entries.
                if (obj != null && obj.transform.Find("main") == null && !generateSurprisePower.Contains(obj))
                {
                    generateSurprisePower.Add(obj);
                }
            }
        }

        // The loop yields for up to about a second per ingredient, so it walks a copy of
        // ingReadyToGet. That keeps the foreach valid if the list changes while it is suspended.
        if (ingReadyToGet.Count > 0)
        {
            //Remove from ingList and play animation
            List<GameObject> ingReadyToGetTemp = new List<GameObject>(ingReadyToGet);
            foreach (GameObject obj in ingReadyToGetTemp)
            {
                // Removing from ingList first means the next pass's scan cannot queue the same
                // ingredient again, even if its block is still an exit.
                ingList.Remove(obj);

                BlockManager blk = GetBlockFromCandy(obj);
                if (blk != null)
                {
                    // The fish flight and DestroyThisCandy run only while the ingredient objective
                    // is active. Otherwise the candy is not destroyed here, and only the
                    // block-type bookkeeping below runs.
                    if (objectives.Length > 5 && objectives[5])
                    { //Based on number of ingredients collection	
                        Transform ordObj = ObjectiveRootContainer.Find("ObjIng").Find("img-objective");
                        // A fresh fish prefab stands in for the collected candy. It is parented to
                        // this object and renamed "ingredient" before the original candy is
                        // destroyed.
                        GameObject candySmall = StackManager.instance.SpawnPrefabFromResources("Prefabs/GamePlay/Fish_Ingredient", false);
                        candySmall.name = "ingredient";
                        candySmall.transform.SetParent(transform);

                        //remove previous candy staff
                        yield return StartCoroutine(DestroyThisCandy(blk, 0));

                        candySmall.SetLayerRecursively(9);
                        candySmall.transform.position = new Vector3(obj.transform.position.x * aspectDiff, obj.transform.position.y * aspectDiff, -5);
                        yield return new WaitForSeconds(0.1f);
                        GameObject candyTrail = ParticleSpawner.ParticlePool.Spawn("Fish_Trail", new Vector3(10, 10, -4.9f), Quaternion.Euler(0, 0, 0), candySmall.transform).gameObject;
                        candyTrail.transform.localPosition = new Vector3(0, 0, .01f);
                        candyTrail.gameObject.SetActive(false);
                        // The jump animation runs with b pointing at the source block. The two
                        // 0.45 s waits add up to 0.9 s, so the flight begins only after the jump
                        // has played.
                        candySmall.transform.Find("Child").GetComponent<Animator>().SetTrigger("FishJump");
                        candySmall.transform.Find("Child").GetComponent<s_fishTrempoline>().b = blk;
                        yield return new WaitForSeconds(0.45f);
                        yield return new WaitForSeconds(0.45f);
                        Vector3 point = new Vector3(candySmall.transform.position.x, candySmall.transform.position.y, candySmall.transform.position.z);
                        Vector3 target = new Vector3(ordObj.position.x, ordObj.position.y, candySmall.transform.position.z);

                        // Flight time grows by 0.2 s per ingredient until it reaches about 2.4 s.
                        // For example, three ingredients in one pass fly for 0.8, 1.0 and 1.2 s.
                        if (speedCount < 2.4f)
                        {
                            speedCount = speedCount + 0.2f;
                        }
                        iTween.ScaleTo(candySmall, iTween.Hash("x", 1f, "y", 1f, "time", 0.05f, "easeType", iTween.EaseType.linear));
                        iTween.MoveTo(candySmall, iTween.Hash("path", new Vector3[] { point, target },
                                                       "time", speedCount, "easeType", iTween.EaseType.easeOutSine,
                                                       "oncompletetarget", gameObject, "oncomplete", "destroyCollectFish",
                                                       "oncompleteparams", new collectCandyComplete(candySmall, ordObj, null, 0), "ignoretimescale", true));
                       
                        yield return new WaitForSeconds(0.05f);
                        candyTrail.gameObject.SetActive(true);
                    }

                    // Blocks of type 42 through 47 go into affectedBlockTemp and affectedColumns,
                    // so the matching passes and the column check below include them. Other block
                    // types are not added here.
                    if (blk._BlockType > 41 && blk._BlockType < 48)
                    {
                        if (!affectedBlockTemp.Contains(blk))
                        {
                            affectedBlockTemp.Add(blk);
                        }
                        if (!affectedColumns.Contains(blk._ColumnID))
                        {
                            affectedColumns.Add(blk._ColumnID);
                        }
                    }
                }
            }
            ingReadyToGet.Clear();
        }

        // Locks are processed one at a time, and DestroyThisCandy is awaited before the next lock
        // starts.
        if (locksReadyToBlast.Count > 0)
        {
            //Remove from LockContainer and play animation
            List<GameObject> locksReadyToBlastTemp = new List<GameObject>(locksReadyToBlast);
            foreach (GameObject obj in locksReadyToBlastTemp)
            {

                lockCounter++;
                LockContainer.Remove(obj);

                BlockManager blk = GetBlockFromCandy(obj);

                // The id is the seventh character of the candy's name; for "Candy_3" that is "3".
                // It selects the score colour argument and the "lock" particle, so names shorter
                // than seven characters would throw here.
                var id = obj.name.Substring(6, 1);
                AddScore(2000, blk._Block.position, id);

                tk2dSprite lockSprite = obj.GetComponent<tk2dSprite>();
                // The sprite is reset to the id found under its own object name.
                lockSprite.spriteId = lockSprite.GetSpriteIdByName(lockSprite.name);
                // The tag is set to "0" so tag-based checks, such as the "13" scan in the color
                // blast step, no longer treat this object by its old tag.
                obj.tag = "0";
                // The lock break particle is spawned under this object, one unit nearer the camera
                // than the candy.
                Transform lockBreak = ParticleSpawner.ParticlePool.Spawn("lock" + id, transform);
                lockBreak.position = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z - 1);
                yield return StartCoroutine(DestroyThisCandy(blk, 0));

                if (blk._BlockType > 41 && blk._BlockType < 48)
                {
                    if (!affectedBlockTemp.Contains(blk))
                    {
                        affectedBlockTemp.Add(blk);
                    }
                    if (!affectedColumns.Contains(blk._ColumnID))
                    {
                        affectedColumns.Add(blk._ColumnID);
                    }
                }
            }
            locksReadyToBlast.Clear();
        }

        // Color blasts are animated one by one, but their blast areas are gathered into one list
        // and matched together in a single UpdateMatchBlocks call afterwards.
        if (generateColorBlast.Count > 0)
        {
            // ColorBlastEffected receives other tag "13" candies caught inside a blast area; block
            // keeps every other block to be matched.
            List<BlockManager> ColorBlastEffected = new List<BlockManager>();
            List<BlockManager> block = new List<BlockManager>();

            //Remove from colorBlastContainer and play animation
            List<GameObject> generateColorBlastTemp = new List<GameObject>(generateColorBlast);
            foreach (GameObject obj in generateColorBlastTemp)
            {
                colorBlastContainer.Remove(obj);
                completedHoneyComb.Add(obj);
                obj.tag = "0";
                colorBlastCounter++; // This is counted while creating order and added into counter.

                BlockManager blk = GetBlockFromCandy(obj);

                // Each blast scores 5000 at its block, using the same name character as the lock
                // step as the score id.
                var id = obj.name.Substring(6, 1);
                AddScore(5000, blk._Block.position, id);


                string candyName = obj.name.Substring(6, 1);

                // If the "Candy_<id>_Blast" child exists, it is moved to layer 5 and its
                // candyDeath trigger fires with a scale sound. Without that child, only the
                // particles below play.
                if (obj.transform.Find("Candy_" + candyName + "_Blast") != null)
                {
                    obj.transform.Find("Candy_" + candyName + "_Blast").gameObject.layer = 5;
                    obj.transform.Find("Candy_" + candyName + "_Blast").GetComponent<Animator>().SetTrigger("candyDeath");
                    StartCoroutine(PlayClip(GamePlaySounds.instance.honeyCombScaleAnim));
                }

                // The 0.5 s wait lets the death animation play before the blast particle and
                // sound.
                yield return new WaitForSeconds(0.5f);

                string candyType = obj.name.Substring(6, 1);

                StartCoroutine(PlayClip(GamePlaySounds.instance.honeyCombBlastSound));
                // The blast particle is chosen by the same id and placed one unit in front of the
                // candy on layer 9.
                Transform honeyCombBlast = ParticleSpawner.ParticlePool.Spawn("mixer_blast_" + candyType);
                honeyCombBlast.position = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z - 1);
                honeyCombBlast.gameObject.layer = 9;

                // The blast child's renderer is hidden and a parts particle is placed five units
                // in front. This is skipped if the object or child is gone.
                if (obj != null && obj.transform.Find("Candy_" + candyName + "_Blast") != null)
                {
                    obj.transform.Find("Candy_" + candyName + "_Blast").gameObject.GetComponent<Renderer>().enabled = false;
                    Transform cs = ParticleSpawner.ParticlePool.Spawn("mixer_parts_" + candyName);
                    cs.position = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z - 5);
                }

                // The blast area comes from GetSquareMatrix around the blast's block with size 3.
                // The areas of all ready blasts accumulate in block, so each iteration scans the
                // whole combined list.
                block.AddRange(GetSquareMatrix(blk, 3, false, true));

                //If found any Color Blast candies then remove from this list and add it to ColorBlastEffected List and update counter once all gets checked
                List<BlockManager> tempList = new List<BlockManager>();
                foreach (BlockManager item in block)
                {
                    // Candies tagged "13" are moved out of block into ColorBlastEffected. The
                    // blast objects themselves were retagged "0" above, so they are not picked up
                    // by this scan.
                    if (item._Candy != null && item._Candy.tag == "13")
                    {
                        tempList.Add(item);
                    }
                }
                foreach (BlockManager item in tempList)
                {
                    block.Remove(item);
                    ColorBlastEffected.Add(item);
                }
            }
            foreach (BlockManager item in ColorBlastEffected)
            {
                //If more than one color blast candies are there..then while matching these if there is any color blast candy is involved then count that also now.
                UpdateCandyCounter(item, true);
                // Both counter updates run once per caught color blast candy, only after all
                // blasts in this pass have been scanned.
                UpdateNewCandyCounter(item, true);
            }

            // generateColorBlast is cleared only after UpdateMatchBlocks finishes, so the ready
            // entries stay queued for the whole animation.
            addToMatchedBlock(block);

            yield return StartCoroutine(UpdateMatchBlocks(0));
            generateColorBlast.Clear();
        }

        // Each jar scores, waits, flies a collect icon when the jar objective panel exists, and
        // then its block joins one shared destroy list.
        if (destroyJar.Count > 0)
        {
            List<BlockManager> JarEffected = new List<BlockManager>();
            List<BlockManager> blocksToDestroy = new List<BlockManager>();

            //Remove from jarContainer and play animation
            List<GameObject> destroyJarTemp = new List<GameObject>(destroyJar);
            foreach (GameObject obj in destroyJarTemp)
            {
                jarContainer.Remove(obj);
                completedJar.Add(obj);
                obj.tag = "0";
                jarCounter++; // This is counted while creating order and added into counter.

                BlockManager blk = GetBlockFromCandy(obj);

                // The score is given at a default (zero) Vector3 instead of at the jar's block.
                AddScore(2500, new Vector3());
                yield return new WaitForSeconds(0.5f);

                // The flying collect object is created only when the objective panel
                // "img-gameobjective-48" exists; without it, only the jar hiding and block
                // destruction happen.
                if (TableObjectiveContainer.Find("img-gameobjective-48") != null)
                {
                    GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/jarCollect"));
                    go.transform.position = new Vector3(blk._Block.position.x, blk._Block.position.y, go.transform.position.z);
                    StartCoroutine(PlayClip(GamePlaySounds.instance.iceBagCountUpdate));
                    StartCoroutine(PlayClip(GamePlaySounds.instance.iceBagProcessDone));
                    StartCoroutine(PlayClip(GamePlaySounds.instance.iceBagCollect, 0.2f));
                    Transform obj1 = TableObjectiveContainer.Find("img-gameobjective-48").Find("img-objective");
                    Vector3 point = new Vector3(go.transform.position.x - .5f, go.transform.position.y - .3f, go.transform.position.z);
                    // The path starts 0.5 left and 0.3 below the spawn point, but in LandscapeLeft
                    // it starts one unit above it instead.
                    if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                    {
                        point = new Vector3(go.transform.position.x, go.transform.position.y + 1, go.transform.position.z);
                    }
                    // The target is 0.3 above the panel icon, at the collect object's own z.
                    Vector3 target = new Vector3(obj1.position.x, obj1.position.y + .3f, go.transform.position.z);

                    // The one-second linear flight calls destroyCollectJar with the object and the
                    // icon when it finishes.
                    iTween.MoveTo(go, iTween.Hash("path", new Vector3[] { point,
                        target },
                                                 "time", 1, "easeType", iTween.EaseType.linear,
                                                 "oncompletetarget", gameObject, "oncomplete", "destroyCollectJar",
                                                 "oncompleteparams", new collectCandyComplete(go, obj1, null, 0), "ignoretimescale", true));
                    // Running alongside the flight, the object grows to 1.3 over 0.7 s, and then
                    // ScaleDownCandy receives it.
                    iTween.ScaleTo(go, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 0.7f, "ignoretimescale", true,
                                                "oncompletetarget", gameObject, "oncomplete", "ScaleDownCandy", "oncompleteparams", go));
                }
                if (obj != null && obj.transform.Find("pretzelJar") != null)
                {
                    // The jar art is deactivated rather than destroyed; only the
                    // "CandyBasicParticle" child is actually destroyed.
                    obj.transform.Find("pretzelJar").gameObject.SetActive(false);
                }
                if (obj != null && obj.transform.Find("CandyBasicParticle") != null)
                {
                    Destroy(obj.transform.Find("CandyBasicParticle").gameObject);
                }

                blocksToDestroy.Add(blk);

            }

            // All jar blocks are matched in one call, and destroyJar is cleared once that
            // animation ends.
            addToMatchedBlock(blocksToDestroy);

            yield return StartCoroutine(UpdateMatchBlocks(0));
            destroyJar.Clear();
        }
        // Party packs are copied into a fresh list before the loop because the loop yields while
        // turning each one into a power candy.
        if (generatePartypack.Count > 0)
        {
            List<GameObject> generatePartypackTemp = new List<GameObject>();
            generatePartypackTemp.AddRange(generatePartypack);
            foreach (GameObject obj in generatePartypackTemp)
            {
                // Entries destroyed since they were queued are skipped, and so are not counted.
                if (obj != null)
                {
                    partypackContainer.Remove(obj);
                    partypackObjCounter++;
                    StartCoroutine(PlayClip(GamePlaySounds.instance.partypackBlast));
                    // Each opened party pack adds 1 to achievement 5 in addition to increasing
                    // partypackObjCounter.
                    GameServices.instance.IncreamentAchievements(5, 1);
                    Transform SurprisePowerBlast = ParticleSpawner.ParticlePool.Spawn("gift1");
                    SurprisePowerBlast.position = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z - 1);
                    StartCoroutine(BlackBgAnimForSurprise());

                    int powerIndex = -1;
                    if (obj != null && obj.transform.Find("spleshObj") != null)
                    {
                        Destroy(obj.transform.Find("spleshObj").gameObject);
                    }
                    // surprisePowersProb holds percentages that pair by index with
                    // surprisePowersList. The first index whose running sum exceeds the roll is
                    // chosen.
                    if (surprisePowersProb.Count > 0)
                    {
                        // With int arguments, Random.Range returns an integer from 0 to 99, which
                        // is then stored as a float.
                        float random = UnityEngine.Random.Range(0, 100);
                        for (int i = 0; i < surprisePowersProb.Count; i++)
                        {
                            float sum = 0;
                            for (int j = i; j >= 0; j--)
                            {
                                sum = sum + surprisePowersProb[j];
                            }
                            // For example, with probabilities [30, 50, 20] and a roll of 45: index
                            // 0 gives 30 (no), index 1 gives 80 (yes), so powerIndex is 1. If the
                            // sums stay under 100 and the roll is not covered, powerIndex stays
                            // -1.
                            if (random < sum)
                            {
                                powerIndex = i;
                                break;
                            }
                        }
                    }
                    int powerType = -1;
                    if (powerIndex != -1)
                    {
                        powerType = surprisePowersList[powerIndex];
                    }
                    else
                    {
                        // Without a probability hit, a type is drawn uniformly from
                        // surprisePowersList. If that list is empty, Random.Range(1, 3) yields 1
                        // or 2.
                        if (surprisePowersList.Count > 0)
                        {
                            powerType = surprisePowersList[UnityEngine.Random.Range(0, surprisePowersList.Count)];
                        }
                        else
                        {
                            powerType = UnityEngine.Random.Range(1, 3);
                        }
                    }
                    if (obj.transform.Find("extraMove(Clone)") != null)
                    {
                        Destroy(obj.transform.Find("extraMove(Clone)").gameObject);
                    }

                    // The name is cut to its first seven characters, for example "Candy_3..."
                    // becomes "Candy_3". A name shorter than seven characters would throw.
                    obj.name = obj.name.Substring(0, 7);
                    // Type 10 is never used directly; it is replaced by 11.
                    if (powerType == 10)
                    {
                        powerType = 11;
                    }
                    if (Constants.showHelp)
                    {
                        // In help mode at stages 2 or 3 the outcome is forced to type 1 and the
                        // name to "Candy_7". At stage 4 it is forced to type 4 and the stage
                        // resets to 0.
                        if (helpMatchNewGiftStage == 3 || helpMatchNewGiftStage == 2)
                        {
                            powerType = 1;
                            obj.name = "Candy_7";
                        }
                    }
                    if (Constants.showHelp && helpMatchNewGiftStage == 4)
                    {
                        powerType = 4;
                        helpMatchNewGiftStage = 0;
                    }
                    // Type 9 scores 3150 and is applied as power 5 with shape "R". Type 3 scores
                    // 2700 with shape "T". Types 1 and 2 score 1350, type 4 scores 4500, and any
                    // other type adds no score before its power is applied.
                    if (powerType == 9)
                    {
                        AddScore(3150, new Vector3());
                        yield return StartCoroutine(AddPowerEffectToCandy(GetBlockFromCandy(obj), 5, false, false, true, false, 0, "R"));
                    }
                    else if (powerType == 3)
                    {
                        AddScore(2700, new Vector3());
                        yield return StartCoroutine(AddPowerEffectToCandy(GetBlockFromCandy(obj), 3, false, false, true, false, 0, "T"));
                    }
                    else
                    {
                        if (powerType == 1 || powerType == 2)
                        {
                            AddScore(1350, new Vector3());
                        }
                        else if (powerType == 4)
                        {
                            AddScore(4500, new Vector3());
                        }
                        yield return StartCoroutine(AddPowerEffectToCandy(GetBlockFromCandy(obj), powerType, false, false, true, false, 0, "R"));
                    }
                    // After a short wait, the pack's block is put into affectedBlockTemp so the
                    // matching passes below test the new power candy.
                    yield return new WaitForSeconds(0.2f);
                    if (!affectedBlockTemp.Contains(GetBlockFromCandy(obj)))
                    {
                        affectedBlockTemp.Add(GetBlockFromCandy(obj));
                    }
                }
            }
            generatePartypack.Clear();
        }

        // Surprise power candies follow the same weighted choice as party packs, but their score
        // depends on a hidden count and their blocks are not added to affectedBlockTemp.
        if (generateSurprisePower.Count > 0)
        {
            List<GameObject> generateSurprisePowerTemp = new List<GameObject>(generateSurprisePower);
            foreach (GameObject obj in generateSurprisePowerTemp)
            {
                generateSurprisePower.Add(obj);
                if (obj != null)
                {
                    surprisePowerCandyContainer.Remove(obj);
                    obj.tag = "0";
                    surprisePowerCandyCounter++; // This is counted while creating order and added into counter.
                    BlockManager blk = GetBlockFromCandy(obj);

                    // no is the seventh character of the name; it picks the score id and the
                    // "gift" particle name.
                    var no = obj.name.Substring(6, 1);
                    int count = 0;
                    if (obj.transform.Find("hide") != null)
                    {
                        // The hidden count is read from the "hide" TextMesh, parsed as an integer,
                        // and the child is destroyed. Without that child the count stays 0, and
                        // text that is not a number would throw.
                        count = int.Parse(obj.transform.Find("hide").GetComponent<TextMesh>().text);
                        Destroy(obj.transform.Find("hide").gameObject);
                    }
                    // The score is 1000 × (getFactorial(count) + count); for a count of 2 that is
                    // 1000 × (getFactorial(2) + 2).
                    int fact = getFactorial(count);
                    int final = fact + count;

                    AddScore(1000 * final, obj.transform.position, no);

                    Transform SurprisePowerBlast = ParticleSpawner.ParticlePool.Spawn("gift" + no);
                    // Any running tween on the candy is stopped and its scale reset to one before
                    // the blast, so the power effect starts from normal size.
                    iTween.Stop(obj);
                    obj.transform.localScale = Vector3.one;
                    StartCoroutine(BlackBgAnimForSurprise());
                    SurprisePowerBlast.position = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z - 1);
                    int powerIndex = -1;
                    if (surprisePowersProb.Count > 0)
                    {
                        float random = UnityEngine.Random.Range(0, 100);
                        for (int i = 0; i < surprisePowersProb.Count; i++)
                        {
                            float sum = 0;
                            for (int j = i; j >= 0; j--)
                            {
                                sum = sum + surprisePowersProb[j];
                            }
                            if (random < sum)
                            {
                                powerIndex = i;
                                break;
                            }
                        }
                    }
                    int powerType = -1;
                    if (powerIndex != -1)
                    {
                        powerType = surprisePowersList[powerIndex];
                    }
                    else
                    {
                        if (surprisePowersList.Count > 0)
                        {
                            powerType = surprisePowersList[UnityEngine.Random.Range(0, surprisePowersList.Count)];
                        }
                        else
                        {
                            // The empty-list fallback here draws 1 to 4, not the 1 or 2 used for
                            // party packs.
                            powerType = UnityEngine.Random.Range(1, 5);
                        }
                    }
                    if (obj.transform.Find("extraMove(Clone)") != null)
                    {
                        Destroy(obj.transform.Find("extraMove(Clone)").gameObject);
                    }
                    // The power effect is awaited per candy with shape "R", so several surprises
                    // resolve one after another.
                    yield return StartCoroutine(AddPowerEffectToCandy(blk, powerType, false, false, true, false, 0, "R"));
                }
            }
            generateSurprisePower.Clear();
        }

        // Blocks gathered in this pass join affectedBlock without duplicates, and the staging list
        // is emptied.
        if (affectedBlockTemp.Count > 0)
        {
            foreach (BlockManager item in affectedBlockTemp)
            {
                if (!affectedBlock.Contains(item))
                {
                    affectedBlock.Add(item);
                }
            }
            affectedBlockTemp.Clear();
        }

        // doneBlocks is shared by all four passes below. A block added in one pass is skipped by
        // every later pass, which is what sets their priority: long matches first, then two short
        // lines, then single lines of three, then whatever is left.
        List<BlockManager> doneBlocks = new List<BlockManager>();
        // The passes walk a copy of affectedBlock because they yield on nested coroutines, and
        // iterating a copy keeps each foreach valid if affectedBlock changes meanwhile.
        List<BlockManager> affectedBlockUltraTemp = new List<BlockManager>(affectedBlock);

        //Matching special candies
        foreach (BlockManager blockItem in affectedBlockUltraTemp)
        {
            if (!doneBlocks.Contains(blockItem))
            {
                var gotMatch = false;
                if (blockItem._Candy != null)
                {
                    gotMatch = true;
                    // GetAllMatchedAdjacentCandys returns one list per matching line through the
                    // block; a count of 2 means two lines meet at this block.
                    List<List<BlockManager>> MatchBlockList = GetAllMatchedAdjacentCandys(blockItem);

                    //Two matches
                    if (MatchBlockList.Count == 2)
                    {
                        // Pass one makes powers only from long lines. Candies tagged "24" and "28"
                        // follow their own handling instead.
                        if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                        {
                            // When both lines are shorter than four, they are emptied and gotMatch
                            // is cleared, leaving the block for the T/L pass.
                            if (MatchBlockList[0].Count < 4 && MatchBlockList[1].Count < 4)
                            {
                                MatchBlockList[0].Clear();
                                MatchBlockList[1].Clear();
                                gotMatch = false;
                            }
                            else
                            {
                                // Both lines are marked done so later passes ignore their blocks.
                                doneBlocks.AddRange(MatchBlockList[0]);
                                doneBlocks.AddRange(MatchBlockList[1]);

                                // With generateSquareMatch and shouldGenerateSquareMatch both set,
                                // the candies collapse into power 5. With only
                                // generateSquareMatch, just the block itself is matched and no
                                // power is created. Without generateSquareMatch, power 4 is
                                // created.
                                if (generateSquareMatch)
                                {
                                    if (shouldGenerateSquareMatch)
                                    {
                                        CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                                        CollectCandiesToOneBlock(MatchBlockList[1], blockItem);
                                        yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 5, true, false, MatchBlockList, "R"));
                                    }
                                    else
                                    {
                                        addToMatchedBlock(new List<BlockManager> { blockItem }, true);
                                    }
                                }
                                else
                                {
                                    CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                                    CollectCandiesToOneBlock(MatchBlockList[1], blockItem);
                                    yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 4, true, false, MatchBlockList, "R"));

                                }
                            }
                        }
                        else if (blockItem._Candy.tag == "24")
                        {
                            CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                            ConvertToCookieDoll(blockItem, MatchBlockList[0][0]);
                            // The first matched block is used by ConvertToCookieDoll and then
                            // dropped from the list, so the addToMatchedBlock call below does not
                            // receive it. An empty first list would throw here.
                            MatchBlockList[0].RemoveAt(0);

                            AddScore(750, new Vector3());

                        }
                        else if (blockItem._Candy.tag == "28")
                        {
                            // Tag "28" candies switch to the "flower-3" sprite. lowerContains
                            // stays true only if every tag "28" candy already in doneBlocks sits
                            // on a block of type 42 through 47.
                            tk2dSprite obj = blockItem._Candy.GetComponent<tk2dSprite>();
                            obj.spriteId = obj.GetSpriteIdByName("flower-3");
                            bool lowerContains = true;
                            foreach (BlockManager matchedBlockItem in doneBlocks)
                            {
                                if (matchedBlockItem._Candy != null && matchedBlockItem._Candy.tag == "28")
                                {
                                    if (matchedBlockItem._BlockType < 42 || matchedBlockItem._BlockType > 47)
                                    {
                                        lowerContains = false;
                                    }
                                }
                            }
                            if (lowerContains)
                            {
                                CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                                CollectCandiesToOneBlock(MatchBlockList[1], blockItem);
                                // When lowerContains holds, both lines collapse into the block and
                                // collectSPObj starts without being awaited. Otherwise the block
                                // is only marked done. The block is downgraded in either case.
                                StartCoroutine(collectSPObj(blockItem._Candy));
                            }
                            else
                            {
                                doneBlocks.Add(blockItem);
                            }
                            DowngradeBlockEnergy(blockItem, true, true);
                        }

                        // Each line is matched and counted for its neighbours, and
                        // UpdateMatchBlocks is awaited once per line. Lines emptied above are
                        // still passed along.
                        foreach (List<BlockManager> block in MatchBlockList)
                        {
                            addToMatchedBlock(block, true);

                            AddCountInAdjacents(block, false);
                            yield return StartCoroutine(UpdateMatchBlocks(0));
                        }
                    }
                    else
                    {
                        // A single line of 2 or 3 is emptied and clears gotMatch, even when
                        // another line of this block reached four. Lines longer than eight fall
                        // outside the switch and reach addToMatchedBlock unchanged.
                        foreach (List<BlockManager> blockList in MatchBlockList)
                        {
                            switch (blockList.Count)
                            {
                                case 2:
                                    blockList.Clear();
                                    gotMatch = false;
                                    break;
                                case 3:
                                    blockList.Clear();
                                    gotMatch = false;
                                    break;
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                    if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                                    {
                                        doneBlocks.AddRange(blockList);

                                        if (generateSquareMatch)
                                        {
                                            if (shouldGenerateSquareMatch)
                                            {
                                                CollectCandiesToOneBlock(blockList, blockItem);
                                                yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 5, true, false, MatchBlockList, "R"));
                                            }
                                            else
                                            {
                                                addToMatchedBlock(new List<BlockManager> { blockItem }, true);
                                            }
                                        }
                                        else
                                        {
                                            CollectCandiesToOneBlock(blockList, blockItem);
                                            yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 4, true, false, MatchBlockList, "R"));

                                        }
                                    }
                                    else if (blockItem._Candy.tag == "24")
                                    {
                                        CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                                        ConvertToCookieDoll(blockItem, MatchBlockList[0][0]);
                                        MatchBlockList[0].RemoveAt(0);

                                        AddScore(750, new Vector3());

                                    }
                                    else if (blockItem._Candy.tag == "28")
                                    {
                                        tk2dSprite obj = blockItem._Candy.GetComponent<tk2dSprite>();
                                        obj.spriteId = obj.GetSpriteIdByName("flower-3");
                                        bool lowerContains = true;
                                        foreach (BlockManager matchedBlockItem in doneBlocks)
                                        {
                                            if (matchedBlockItem._Candy != null && matchedBlockItem._Candy.tag == "28")
                                            {
                                                if (matchedBlockItem._BlockType < 42 || matchedBlockItem._BlockType > 47)
                                                {
                                                    lowerContains = false;
                                                }
                                            }
                                        }
                                        if (lowerContains)
                                        {
                                            CollectCandiesToOneBlock(blockList, blockItem);
                                            StartCoroutine(collectSPObj(blockItem._Candy));
                                        }
                                        else
                                        {
                                            doneBlocks.Add(blockItem);
                                        }
                                        DowngradeBlockEnergy(blockItem, true, true);
                                    }
                                    break;
                            }
                            addToMatchedBlock(blockList, true);

                            AddCountInAdjacents(blockList, false);
                            yield return StartCoroutine(UpdateMatchBlocks(0));
                        }
                    }
                }
                // gotMatch is still true only if no short line was found. The block is then marked
                // done and skipped by the remaining passes.
                if (gotMatch)
                {
                    doneBlocks.Add(blockItem);
                }
            }
        }

        foreach (BlockManager blockItem in affectedBlockUltraTemp)
        {
            if (!doneBlocks.Contains(blockItem))
            {
                var gotMatch = false;
                if (blockItem._Candy != null)
                {
                    gotMatch = true;
                    List<List<BlockManager>> MatchBlockList = GetAllMatchedAdjacentCandys(blockItem);

                    //Two matches
                    if (MatchBlockList.Count == 2)
                    {
                        if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                        {
                            // TShape becomes true when two consecutive entries of a line are more
                            // than one row or column apart; for example, entries on rows 4 and 6
                            // set it. If every step is 0 or 1, the shape is "L".
                            var TShape = false;
                            foreach (List<BlockManager> match in MatchBlockList)
                            {
                                for (int i = 0; i < match.Count; i++)
                                {
                                    if (i - 1 >= 0)
                                    {
                                        if (Mathf.Abs(match[i]._RowID - match[i - 1]._RowID) > 1)
                                        {
                                            TShape = true;
                                        }
                                        if (Mathf.Abs(match[i]._ColumnID - match[i - 1]._ColumnID) > 1)
                                        {
                                            TShape = true;
                                        }
                                    }
                                }
                            }
                            // Pass two handles only pairs where both lines are shorter than four.
                            // Pairs with a longer line are emptied here because pass one already
                            // dealt with them.
                            if (MatchBlockList[0].Count < 4 && MatchBlockList[1].Count < 4)
                            {
                                doneBlocks.AddRange(MatchBlockList[0]);
                                doneBlocks.AddRange(MatchBlockList[1]);

                                if (generateSquareMatch)
                                {
                                    if (shouldGenerateSquareMatch)
                                    {
                                        CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                                        CollectCandiesToOneBlock(MatchBlockList[1], blockItem);
                                        yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 5, true, false, MatchBlockList, "R"));
                                    }
                                    else
                                    {
                                        addToMatchedBlock(new List<BlockManager> { blockItem }, true);
                                    }
                                }
                                else
                                {
                                    CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                                    CollectCandiesToOneBlock(MatchBlockList[1], blockItem);
                                    // Both shapes make power 3; only the shape argument differs,
                                    // "T" or "L".
                                    if (TShape)
                                    {
                                        yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 3, true, false, MatchBlockList, "T"));
                                    }
                                    else
                                    {
                                        yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 3, true, false, MatchBlockList, "L"));
                                    }
                                }
                            }
                            else
                            {
                                MatchBlockList[0].Clear();
                                MatchBlockList[1].Clear();
                                gotMatch = false;
                            }
                        }
                        else if (blockItem._Candy.tag == "24")
                        {
                            CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                            ConvertToCookieDoll(blockItem, MatchBlockList[0][0]);
                            MatchBlockList[0].RemoveAt(0);

                            AddScore(750, new Vector3());
                        }
                        else if (blockItem._Candy.tag == "28")
                        {
                            tk2dSprite obj = blockItem._Candy.GetComponent<tk2dSprite>();
                            obj.spriteId = obj.GetSpriteIdByName("flower-3");
                            bool lowerContains = true;
                            foreach (BlockManager matchedBlockItem in doneBlocks)
                            {
                                if (matchedBlockItem._Candy != null && matchedBlockItem._Candy.tag == "28")
                                {
                                    if (matchedBlockItem._BlockType < 42 || matchedBlockItem._BlockType > 47)
                                    {
                                        lowerContains = false;
                                    }
                                }
                            }
                            if (lowerContains)
                            {
                                CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                                CollectCandiesToOneBlock(MatchBlockList[1], blockItem);
                                StartCoroutine(collectSPObj(blockItem._Candy));
                            }
                            else
                            {
                                doneBlocks.Add(blockItem);
                            }
                            DowngradeBlockEnergy(blockItem, true, true);
                        }

                        foreach (List<BlockManager> block in MatchBlockList)
                        {
                            addToMatchedBlock(block, true);

                            AddCountInAdjacents(block, false);
                            yield return StartCoroutine(UpdateMatchBlocks(0));
                        }
                    }
                    else
                    {
                        // Pass two makes nothing from single lines. Every length 2 through 8 is
                        // emptied and gotMatch cleared, so these blocks remain for pass three.
                        foreach (List<BlockManager> blockList in MatchBlockList)
                        {
                            switch (blockList.Count)
                            {
                                case 2:
                                    blockList.Clear();
                                    gotMatch = false;
                                    break;
                                case 3:
                                    blockList.Clear();
                                    gotMatch = false;
                                    break;
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                    blockList.Clear();
                                    gotMatch = false;
                                    break;
                            }
                            addToMatchedBlock(blockList, true);

                            AddCountInAdjacents(blockList, false);
                            yield return StartCoroutine(UpdateMatchBlocks(0));
                        }
                    }
                }
                if (gotMatch)
                {
                    doneBlocks.Add(blockItem);
                }
            }
        }

        foreach (BlockManager blockItem in affectedBlockUltraTemp)
        {
            if (!doneBlocks.Contains(blockItem))
            {
                var gotMatch = false;
                if (blockItem._Candy != null)
                {
                    gotMatch = true;
                    List<List<BlockManager>> MatchBlockList = GetAllMatchedAdjacentCandys(blockItem);

                    //Two matches
                    if (MatchBlockList.Count == 2)
                    {
                        // Pass three creates nothing from two-line matches; both branches empty
                        // the lines and clear gotMatch.
                        if (MatchBlockList[0].Count < 4 && MatchBlockList[1].Count < 4)
                        {
                            MatchBlockList[0].Clear();
                            MatchBlockList[1].Clear();
                            gotMatch = false;
                        }
                        else
                        {
                            MatchBlockList[0].Clear();
                            MatchBlockList[1].Clear();
                            gotMatch = false;
                        }
                        foreach (List<BlockManager> block in MatchBlockList)
                        {
                            addToMatchedBlock(block, true);

                            AddCountInAdjacents(block, false);
                            yield return StartCoroutine(UpdateMatchBlocks(0));
                        }
                    }
                    else
                    {
                        foreach (List<BlockManager> blockList in MatchBlockList)
                        {
                            // Only a single line of exactly three makes a power in this pass.
                            // Lines of 2 or of 4–8 are emptied.
                            switch (blockList.Count)
                            {
                                case 2:
                                    blockList.Clear();
                                    gotMatch = false;
                                    break;
                                case 3:
                                    if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                                    {
                                        doneBlocks.AddRange(blockList);

                                        if (generateSquareMatch)
                                        {
                                            if (shouldGenerateSquareMatch)
                                            {
                                                CollectCandiesToOneBlock(blockList, blockItem);
                                                yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 5, true, false, MatchBlockList, "R"));
                                            }
                                            else
                                            {
                                                addToMatchedBlock(new List<BlockManager> { blockItem }, true);
                                            }
                                        }
                                        else
                                        {
                                            CollectCandiesToOneBlock(blockList, blockItem);
                                            // Random.Range(1, 3) with int arguments returns 1 or
                                            // 2, so a line of three makes one of the two power
                                            // types at random.
                                            yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, UnityEngine.Random.Range(1, 3), true, false, MatchBlockList, "R"));

                                        }
                                    }
                                    else if (blockItem._Candy.tag == "24")
                                    {
                                        CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                                        // This branch uses the one-argument ConvertToCookieDoll
                                        // and does not remove any entry from the first line.
                                        ConvertToCookieDoll(blockItem);

                                        AddScore(750, new Vector3());

                                    }
                                    else if (blockItem._Candy.tag == "28")
                                    {
                                        tk2dSprite obj = blockItem._Candy.GetComponent<tk2dSprite>();
                                        obj.spriteId = obj.GetSpriteIdByName("flower-3");
                                        bool lowerContains = true;
                                        foreach (BlockManager matchedBlockItem in doneBlocks)
                                        {
                                            if (matchedBlockItem._Candy != null && matchedBlockItem._Candy.tag == "28")
                                            {
                                                if (matchedBlockItem._BlockType < 42 || matchedBlockItem._BlockType > 47)
                                                {
                                                    lowerContains = false;
                                                }
                                            }
                                        }
                                        if (lowerContains)
                                        {
                                            CollectCandiesToOneBlock(blockList, blockItem);
                                            StartCoroutine(collectSPObj(blockItem._Candy));
                                        }
                                        else
                                        {
                                            doneBlocks.Add(blockItem);
                                        }
                                        DowngradeBlockEnergy(blockItem, true, true);
                                    }
                                    break;
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                    blockList.Clear();
                                    gotMatch = false;
                                    break;
                            }
                            addToMatchedBlock(blockList, true);

                            AddCountInAdjacents(blockList, false);
                            yield return StartCoroutine(UpdateMatchBlocks(0));
                        }
                    }
                }
                if (gotMatch)
                {
                    doneBlocks.Add(blockItem);
                }
            }
        }

        // Pass four has no gotMatch; every block with a candy that is still not done is matched
        // here, and none is added to doneBlocks.
        foreach (BlockManager blockItem in affectedBlockUltraTemp)
        {
            if (!doneBlocks.Contains(blockItem))
            {
                if (blockItem._Candy != null)
                {
                    List<List<BlockManager>> MatchBlockList = GetAllMatchedAdjacentCandys(blockItem);

                    //Two matches
                    if (MatchBlockList.Count == 2)
                    {
                        if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                        {
                            CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                            CollectCandiesToOneBlock(MatchBlockList[1], blockItem);
                            // A remaining pair makes power 3 with shape "R" when both lines are
                            // shorter than four, and power 4 otherwise.
                            if (MatchBlockList[0].Count < 4 && MatchBlockList[1].Count < 4)
                            {
                                yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 3, true, false, MatchBlockList, "R"));
                            }
                            else
                            {
                                yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 4, true, false, MatchBlockList, "R"));
                            }
                        }
                        else if (blockItem._Candy.tag == "24")
                        {
                            CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                            ConvertToCookieDoll(blockItem, MatchBlockList[0][0]);
                            MatchBlockList[0].RemoveAt(0);

                            AddScore(750, new Vector3());
                        }
                        else if (blockItem._Candy.tag == "28")
                        {
                            tk2dSprite obj = blockItem._Candy.GetComponent<tk2dSprite>();
                            obj.spriteId = obj.GetSpriteIdByName("flower-3");
                            bool lowerContains = true;
                            foreach (BlockManager matchedBlockItem in doneBlocks)
                            {
                                if (matchedBlockItem._Candy != null && matchedBlockItem._Candy.tag == "28")
                                {
                                    if (matchedBlockItem._BlockType < 42 || matchedBlockItem._BlockType > 47)
                                    {
                                        lowerContains = false;
                                    }
                                }
                            }
                            if (lowerContains)
                            {
                                CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                                CollectCandiesToOneBlock(MatchBlockList[1], blockItem);
                                StartCoroutine(collectSPObj(blockItem._Candy));
                            }
                            else
                            {
                                doneBlocks.Add(blockItem);
                            }
                            DowngradeBlockEnergy(blockItem, true, true);
                        }

                        foreach (List<BlockManager> block in MatchBlockList)
                        {
                            addToMatchedBlock(block, true);

                            AddCountInAdjacents(block, false);
                            yield return StartCoroutine(UpdateMatchBlocks(0));
                        }
                    }
                    else
                    {
                        foreach (List<BlockManager> blockList in MatchBlockList)
                        {
                            switch (blockList.Count)
                            {
                                case 2:
                                    if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                                    {
                                        // A line of two gets the block itself appended, so the
                                        // three candies are removed together without creating a
                                        // power.
                                        blockList.Add(blockItem);
                                    }
                                    else if (blockItem._Candy.tag == "24")
                                    {
                                        CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                                        ConvertToCookieDoll(blockItem);

                                        AddScore(750, new Vector3());
                                    }
                                    else if (blockItem._Candy.tag == "28")
                                    {
                                        tk2dSprite obj = blockItem._Candy.GetComponent<tk2dSprite>();
                                        obj.spriteId = obj.GetSpriteIdByName("flower-3");
                                        bool lowerContains = true;
                                        // In this pass the tag "28" test scans the current line
                                        // rather than doneBlocks.
                                        foreach (BlockManager matchedBlockItem in blockList)
                                        {
                                            if (matchedBlockItem._Candy != null && matchedBlockItem._Candy.tag == "28")
                                            {
                                                if (matchedBlockItem._BlockType < 42 || matchedBlockItem._BlockType > 47)
                                                {
                                                    lowerContains = false;
                                                }
                                            }
                                        }
                                        if (lowerContains)
                                        {
                                            CollectCandiesToOneBlock(blockList, blockItem);
                                            StartCoroutine(collectSPObj(blockItem._Candy));
                                        }
                                        else
                                        {
                                            blockList.Add(blockItem);
                                        }
                                        DowngradeBlockEnergy(blockItem, true, true);
                                    }
                                    break;
                                case 3:
                                    if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                                    {
                                        CollectCandiesToOneBlock(blockList, blockItem);
                                        // As in pass three, a remaining line of three makes power
                                        // 1 or 2 at random.
                                        yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, UnityEngine.Random.Range(1, 3), true, false, MatchBlockList, "R"));
                                    }
                                    else if (blockItem._Candy.tag == "24")
                                    {
                                        CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                                        ConvertToCookieDoll(blockItem);

                                        AddScore(750, new Vector3());

                                    }
                                    else if (blockItem._Candy.tag == "28")
                                    {
                                        tk2dSprite obj = blockItem._Candy.GetComponent<tk2dSprite>();
                                        obj.spriteId = obj.GetSpriteIdByName("flower-3");
                                        bool lowerContains = true;
                                        foreach (BlockManager matchedBlockItem in blockList)
                                        {
                                            if (matchedBlockItem._Candy != null && matchedBlockItem._Candy.tag == "28")
                                            {
                                                if (matchedBlockItem._BlockType < 42 || matchedBlockItem._BlockType > 47)
                                                {
                                                    lowerContains = false;
                                                }
                                            }
                                        }
                                        if (lowerContains)
                                        {
                                            CollectCandiesToOneBlock(blockList, blockItem);
                                            StartCoroutine(collectSPObj(blockItem._Candy));
                                        }
                                        else
                                        {
                                            blockList.Add(blockItem);
                                        }
                                        DowngradeBlockEnergy(blockItem, true, true);
                                    }
                                    break;
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                    if (blockItem._Candy.tag != "24" && blockItem._Candy.tag != "28")
                                    {
                                        CollectCandiesToOneBlock(blockList, blockItem);
                                        // A remaining line of four to eight makes power 4,
                                        // whatever the square-match flags are.
                                        yield return StartCoroutine(AddPowerEffectToProperCandy(blockItem, 4, true, false, MatchBlockList, "R"));
                                    }
                                    else if (blockItem._Candy.tag == "24")
                                    {
                                        CollectCandiesToOneBlock(MatchBlockList[0], blockItem);
                                        ConvertToCookieDoll(blockItem, MatchBlockList[0][0]);
                                        MatchBlockList[0].RemoveAt(0);

                                        AddScore(750, new Vector3());

                                    }
                                    else if (blockItem._Candy.tag == "28")
                                    {
                                        tk2dSprite obj = blockItem._Candy.GetComponent<tk2dSprite>();
                                        obj.spriteId = obj.GetSpriteIdByName("flower-3");
                                        bool lowerContains = true;
                                        foreach (BlockManager matchedBlockItem in blockList)
                                        {
                                            if (matchedBlockItem._Candy != null && matchedBlockItem._Candy.tag == "28")
                                            {
                                                if (matchedBlockItem._BlockType < 42 || matchedBlockItem._BlockType > 47)
                                                {
                                                    lowerContains = false;
                                                }
                                            }
                                        }
                                        if (lowerContains)
                                        {
                                            CollectCandiesToOneBlock(blockList, blockItem);
                                            StartCoroutine(collectSPObj(blockItem._Candy));
                                        }
                                        else
                                        {
                                            blockList.Add(blockItem);
                                        }
                                        DowngradeBlockEnergy(blockItem, true, true);
                                    }
                                    break;
                            }
                            addToMatchedBlock(blockList, true);

                            AddCountInAdjacents(blockList, false);
                            yield return StartCoroutine(UpdateMatchBlocks(0));
                        }
                    }
                }
            }
        }

        if (affectedColumns.Count > 0)
        {
            // matches is not reset in this method, so it counts the settle passes that affected
            // columns. The character reactions fire when it reaches exactly 3 or 4.
            matches++;
            if (matches == 3 && GirlCharacterContainer.gameObject.activeInHierarchy)
            {
                GirlCharacterContainer.GetComponent<GirlAnimationController>().PlayGirlAnimation("Girl_Extreme_Happy");
            }
            if (matches == 4 && PandaCharacterContainer.gameObject.activeInHierarchy)
            {
                PandaCharacterContainer.GetComponent<Animator>().SetBool("veryHappy", true);
                // The panda's veryHappy flag is cleared one second later by ResetPandaCharacter.
                Invoke("ResetPandaCharacter", 1);
            }
            //Water Drop
            if (topNo.Contains(62) && dropAutoMatchCount > 0 && matches > 0 && matches > 0 && matches == dropAutoMatchCount)
            {
                // Runs only when topNo contains 62 and matches equals dropAutoMatchCount, so it
                // fires on the pass where the count reaches that value.
                isWaterDropAdded = true;
                // The loop is bounded by topCounts.Count while it indexes topNo, so the two lists
                // are expected to be the same length. Keys already queued in fromTopIdToFall are
                // skipped.
                for (int key = 0; key < topCounts.Count; key++)
                {
                    if (!fromTopIdToFall.Contains(key))
                    {
                        if (topNo[key] == 62)
                        {
                            // If the id is not in topCounterId, the first topCounter entry is
                            // used.
                            var intId = topCounterId.IndexOf(topNo[key]);
                            if (intId < 0)
                            {
                                intId = 0;
                            }
                            // The key is queued once per unit of topCounter; for example, a value
                            // of "3" adds the same key three times. Non-numeric text would throw.
                            for (int i = 0; i < int.Parse(topCounter[intId]); i++)
                            {
                                fromTopIdToFall.Add(key);
                            }
                        }
                    }
                }
            }
            //Pretzel
            if (topNo.Contains(96) && pretzelAutoMatchCount > 0 && matches > 0 && matches > 0 && matches == pretzelAutoMatchCount)
            {
                // Same queueing as for water drops, for id 96 when matches equals
                // pretzelAutoMatchCount.
                isPretzelAdded = true;
                for (int key = 0; key < topCounts.Count; key++)
                {
                    if (!fromTopIdToFall.Contains(key))
                    {
                        if (topNo[key] == 96)
                        {
                            var intId = topCounterId.IndexOf(topNo[key]);
                            if (intId < 0)
                            {
                                intId = 0;
                            }
                            for (int i = 0; i < int.Parse(topCounter[intId]); i++)
                            {
                                fromTopIdToFall.Add(key);
                            }
                        }
                    }
                }
            }
            //Shell
            if (topNo.Contains(63) && shellAutoMatchCount > 0 && matches > 0 && matches > 0 && matches == shellAutoMatchCount)
            {
                // Same queueing, for id 63 when matches equals shellAutoMatchCount.
                isShellAdded = true;
                for (int key = 0; key < topCounts.Count; key++)
                {
                    if (!fromTopIdToFall.Contains(key))
                    {
                        if (topNo[key] == 63)
                        {
                            var intId = topCounterId.IndexOf(topNo[key]);
                            if (intId < 0)
                            {
                                intId = 0;
                            }
                            for (int i = 0; i < int.Parse(topCounter[intId]); i++)
                            {
                                fromTopIdToFall.Add(key);
                            }
                        }
                    }
                }
            }
            //Two Layered Shell
            if (topNo.Contains(79) && twoLayeredShellAutoMatchCount > 0 && matches > 0 && matches > 0 && matches == twoLayeredShellAutoMatchCount)
            {
                // Same queueing, for id 79 when matches equals twoLayeredShellAutoMatchCount.
                isTwoLayeredShellAdded = true;
                for (int key = 0; key < topCounts.Count; key++)
                {
                    if (!fromTopIdToFall.Contains(key))
                    {
                        if (topNo[key] == 79)
                        {
                            var intId = topCounterId.IndexOf(topNo[key]);
                            if (intId < 0)
                            {
                                intId = 0;
                            }
                            for (int i = 0; i < int.Parse(topCounter[intId]); i++)
                            {
                                fromTopIdToFall.Add(key);
                            }
                        }
                    }
                }
            }
            // Affected columns are handed to CheckAllAffectedColumns, which receives finishMove;
            // affectedBlock is not cleared on this path.
            yield return StartCoroutine(CheckAllAffectedColumns(finishMove));

        }
        else
        {
            // Nothing changed on the board. The end-of-move work runs once per move, guarded by
            // finishMoveCalled, or whenever gameComplete was set.
            if ((finishMove && !finishMoveCalled) || gameComplete)
            {
                finishMoveCalled = true;
                // boardGenerateMove is consumed here, so new drop-ins are scheduled at most once
                // per move.
                if (boardGenerateMove)
                {
                    boardGenerateMove = false;
                    //Add New
                    if (topCounts.Count > 0)
                    {
                        var isNothing = true;
                        for (int i = 0; i < topCounts.Count; i++)
                        {
                            if (topCounts[i] != 0)
                            {
                                isNothing = false;
                                break;
                            }
                        }
                        // If every topCounts entry is zero and nothing is queued, the three top
                        // lists are cleared so later moves skip scheduling altogether.
                        if (isNothing && fromTopIdToFall.Count == 0)
                        {
                            topNo.Clear();
                            topCounts.Clear();
                            topInterval.Clear();
                        }
                        else
                        {
                            // For example, with totalMoves 20 and moveCount 15, newCandyCounter is
                            // 6.
                            newCandyCounter = GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount + 1;
                            for (int i = 0; i < topCounts.Count; i++)
                            {
                                List<int> interval = new List<int>();
                                var isMultiple = false;
                                // Interval strings longer than two characters are split on '/';
                                // for example, "5/10" becomes [5, 10]. Shorter strings are parsed
                                // as a single number.
                                if (topInterval[i].ToString().Length > 2)
                                {
                                    interval = topInterval[i].Split('/').Select(int.Parse).ToArray().ToList();
                                    isMultiple = true;
                                }
                                else
                                {
                                    interval.Add(int.Parse(topInterval[i]));
                                }

                                // A top entry is due when newCandyCounter is a multiple of its
                                // first interval; with 6 and an interval of 3, it is due. Ids 62,
                                // 63 and 79, and entries already queued, are skipped because they
                                // are queued only by the match-count blocks above.
                                if (newCandyCounter % interval[0] == 0 && !fromTopIdToFall.Contains(i) && topNo[i] != 62 && topNo[i] != 63 && topNo[i] != 79)
                                {
                                    if (isMultiple)
                                    {
                                        // The first interval and its '/' are removed from the
                                        // string, so "5/10" becomes "10" and the next interval is
                                        // used next time.
                                        topInterval[i] = topInterval[i].Remove(0, interval[0].ToString().Length + 1);
                                    }
                                    // Ids in FromToMultipleObjIndexes are queued as many times as
                                    // their topCounter entry says, using the same fallback to
                                    // index 0 as above. Other ids are queued once.
                                    if (FromToMultipleObjIndexes.Contains(topNo[i]) && topCounter.Count > 0)
                                    {
                                        var intId = topCounterId.IndexOf(topNo[i]);
                                        if (intId < 0)
                                        {
                                            intId = 0;
                                        }
                                        for (int j = 0; j < int.Parse(topCounter[intId]); j++)
                                        {
                                            fromTopIdToFall.Add(i);
                                        }
                                    }
                                    else
                                    {
                                        fromTopIdToFall.Add(i);
                                    }
                                }
                            }
                        }
                    }
                    // afterMove is started without waiting; its first argument is false after
                    // scheduling or after checkAgainAfterMove, and true only in the plain case.
                    StartCoroutine(afterMove(false, true));
                }
                else if (checkAgainAfterMove)
                {
                    // checkAgainAfterMove is consumed here, so one extra check happens at most
                    // once per request.
                    checkAgainAfterMove = false;
                    StartCoroutine(afterMove(false, true));
                }
                else
                {
                    StartCoroutine(afterMove(true, true));
                }
            }
            // affectedBlock is cleared only when no column was affected, so the next pass starts
            // with no leftover blocks.
            affectedBlock.Clear();
        }
    }
}
