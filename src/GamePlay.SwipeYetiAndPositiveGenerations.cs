/*
 * Moves a yeti candy from one block to another and turns a block's candy into a recoloured,
 * powered, colour-blast or party-pack candy. SwipeYeti is a coroutine: it waits, rechecks both
 * blocks, sends the yeti along a three-point arc, recycles the candy it lands on, and swaps the
 * block references. It then records the changed column and blocks for later matching, and times
 * jump animations, particles, score and sounds before freezing snow around the landing block.
 * positiveGenerations dispatches on a numeric case id to recolour and power-up helpers. For
 * certain id ranges it also raises the order counters and refreshes the matching on-screen
 * remaining-count text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Coroutine run through StartCoroutine; startBlock must hold the yeti and endBlock the candy
    /// it will replace. The yeti GameObject is captured before any wait so it can still be tested
    /// after the block references have been swapped.
    /// </summary>
    public IEnumerator SwipeYeti(BlockManager startBlock, BlockManager endBlock)
    {
        //get yeti reference
        GameObject yeti = startBlock._Candy;

        // After this 0.1 s wait both candies are checked again. If either block was emptied
        // meanwhile, or the game finished, the coroutine ends and nothing moves.
        yield return new WaitForSeconds(0.1f);
        //if yeti and target candy not null and game still running
        if (startBlock._Candy != null && endBlock._Candy != null && !gameComplete)
        {
            //Set Layer Of yeti to Forground to pass over obstacles
            startBlock._Candy.SetLayerRecursively(5);

            //randomize jump points
            var points = new float[] { 1f, 1.5f, 2f };

            //start and midpoint and target positions
            Vector3 point1 = new Vector3(startBlock._Candy.transform.position.x,
                startBlock._Candy.transform.position.y, startBlock._Candy.transform.position.z);
            // Positions are copied into new vectors, so later changes to the candies' transforms
            // do not alter the path.
            Vector3 target1 = new Vector3(endBlock._Candy.transform.position.x,
                endBlock._Candy.transform.position.y, endBlock._Candy.transform.position.z);
            // The apex sits halfway between start and target, raised by 1, 1.5 or 2 (integer
            // Random.Range excludes its upper bound, so index 0–2). Its z is taken from the target
            // candy. Example: start (0,0,0), target (1,0,-1), pick 1.5 gives midpoint
            // (0.5,1.5,-1).
            Vector3 Midpoint1 = new Vector3((point1.x + target1.x) / 2,
                (point1.y + target1.y) / 2 + points[UnityEngine.Random.Range(0, points.Length)], endBlock._Candy.transform.position.z);
            
            
            // activate trail gameobject
            startBlock._Candy.transform.Find("smallYeti/small_yeti_trail").gameObject.SetActive(true);
            //deactive health gameobject
            startBlock._Candy.transform.Find("smallYeti/Small_Yeti/health").gameObject.SetActive(false);

            //play small yeti jump audio
            YetiAudio.instance.playAudioOneShot(YetiAudio.instance.smallYetiMovingSound);


            //move yeti one block (swap animation)
            iTween.MoveTo(startBlock._Candy, iTween.Hash("path", new Vector3[] { point1, Midpoint1, target1 },
                                            "time", 0.8f, "easeType", iTween.EaseType.linear, "ignoretimescale", true));

            //store end candy reference
            var _TempCandy = endBlock._Candy;
            // The target block is cleared before the swap below. Because of this,
            // startBlock._Candy is assigned null rather than the recycled candy, leaving the start
            // block empty and the end block holding the yeti.
            if (endBlock._Candy != null)
            {
                //set candy parent to null
                endBlock._Candy = null;
                //check if candy not null
                if (_TempCandy != null)
                {
                    //recycle filled candies towards end blocks
                    StartCoroutine(RecycleThisCandy(_TempCandy, false));
                }
            }

            //store temp candy is yeti
            var _TempCandy1 = startBlock._Candy;
            //clear start block candy
            startBlock._Candy = endBlock._Candy;
            //swap candy
            endBlock._Candy = _TempCandy1;


            // Together with the waits below, this paces the code to the 0.8 s tween. 0.1 + 0.3 +
            // 0.4 = 0.8 s pass before the jump animation when the yeti still exists.
            yield return new WaitForSeconds(0.1f);

            // Unity's overloaded null check makes this false once the yeti object has been
            // destroyed. In that case the 0.3 s wait is skipped.
            if (yeti != null)
            {
                // Only reached when the captured yeti is still alive.
                yield return new WaitForSeconds(0.3f);
            }


            // Only stage 3 is moved forward, to 4; any other help-egg stage is left unchanged.
            if (helpMatchEggStage == 3)
            {
                //set helpMatchEgg stage to spwan eggs
                helpMatchEggStage = 4;
            }


            //store column with affected block
            if (!affectedColumns.Contains(endBlock._ColumnID))
                affectedColumns.Add(endBlock._ColumnID);

            //final affected collected to only compute and match that otherwise game performace will be decreased
            if (!affectedBlockTemp.Contains(startBlock))
                affectedBlockTemp.Add(startBlock);
            // Both blocks are added because both changed contents. The Contains checks keep the
            // lists free of duplicates when several moves touch the same block or column.
            if (!affectedBlockTemp.Contains(endBlock))
                affectedBlockTemp.Add(endBlock);

            // From here endBlock._Candy is the yeti, so every Find below searches the moved yeti's
            // hierarchy.
            yield return new WaitForSeconds(0.4f);

            //update animation to jump for move
            endBlock._Candy.transform.Find("smallYeti/Small_Yeti").GetComponent<SmallYetiAnimationController>().
                                                          PlaySmallYetiAnimation("Jump_For_Move_1", false, 0);

            // The sequence from landing to snow runs 0.2, 0.5, 0.2 and 0.25 s apart, so the snow
            // appears about 1.15 s after the jump animation starts. All particles use z -9 at the
            // landing block's position.
            yield return new WaitForSeconds(0.2f);

            //spawn jump particle on blast candy position
            var hitParticle = ParticleSpawner.ParticlePool.Spawn("small_yeti_jump-light");

            //set particle position
            hitParticle.position = new Vector3(endBlock._Block.transform.position.x, endBlock._Block.transform.position.y, -9);

            //update animation to jump for power
            endBlock._Candy.transform.Find("smallYeti/Small_Yeti").GetComponent<SmallYetiAnimationController>().
                                                        PlaySmallYetiAnimation("Jump_For_Power", false, 0);

            //de-active trail
            endBlock._Candy.transform.Find("smallYeti/small_yeti_trail").gameObject.SetActive(false);
            //Active health gameObject
            endBlock._Candy.transform.Find("smallYeti/Small_Yeti/health").gameObject.SetActive(true);

            //Generating Player score
            int bombScore = 100;
            // A fixed 100 points is passed with a zero vector as position and the literal
            // arguments "-1" and 0.
            AddScore(bombScore, new Vector3(), "-1", 0);

            // The heavier jump particle follows the light one by 0.5 s.
            yield return new WaitForSeconds(0.5f);
            //spawn jump particle on blast candy position
            var hitParticleJump = ParticleSpawner.ParticlePool.Spawn("small_yeti_jump");
            //set particle position
            hitParticleJump.position = new Vector3(endBlock._Block.transform.position.x, endBlock._Block.transform.position.y, -9);
            // The jump sound is delayed 0.2 s after its particle.
            yield return new WaitForSeconds(0.2f);
            //Yeti jump sound play
            YetiAudio.instance.playAudioOneShot(YetiAudio.instance.smallYetiJumpSound);


            // After this wait the yeti moves to layer 8, ending the foreground pass-over from the
            // start. Snow is then generated on the blocks returned by getAdjecentBlockList for the
            // landing block, with 2 and the landing block as the remaining arguments.
            yield return new WaitForSeconds(0.25f);

            //set layer to 8(Obstacle_Layer) so that it may not pass over obstacles
            endBlock._Candy.SetLayerRecursively(8);

            //obstacle generate particle spawn on small yeti position
            var obstacleGenerateParticle = ParticleSpawner.ParticlePool.Spawn("small_yeti_obstacle_generate");
            //set particle position
            obstacleGenerateParticle.position = new Vector3(endBlock._Block.transform.position.x, endBlock._Block.transform.position.y, -9);

            //Generate snow around small yeti
            generateFreezeSnow(getAdjecentBlockList(endBlock, true), 2, endBlock);

            //Yeti obstacle sound play
            YetiAudio.instance.playAudioOneShot(YetiAudio.instance.smallYetiObstacleSound);

        }
    }

    /// <summary>
    /// Applies the transformation chosen by caseId to block b's candy. Ids not listed in the switch
    /// change nothing there, but still reach the order-counter checks at the end.
    /// </summary>
    private void positiveGenerations(BlockManager b, int caseId)
    {
        // Where a case both recolours and powers up, changeCandyColor runs first. StartCoroutine
        // then runs AddPowerEffectToCandy synchronously up to its first yield, so the power effect
        // starts on the already recoloured candy.
        switch (caseId)
        {
            // Cases 1–7 only recolour, passing the colour id equal to the case number.
            case 1:
                changeCandyColor(b._Candy, 1, false);

                break;
            case 2:
                changeCandyColor(b._Candy, 2, false);

                break;
            case 3:
                changeCandyColor(b._Candy, 3, false);

                break;
            case 4:
                changeCandyColor(b._Candy, 4, false);

                break;
            case 5:
                changeCandyColor(b._Candy, 5, false);

                break;
            case 6:
                changeCandyColor(b._Candy, 6, false);

                break;
            case 7:
                changeCandyColor(b._Candy, 7, false);

                break;
            // Case 8 adds power type 4 without recolouring.
            case 8:
                StartCoroutine(AddPowerEffectToCandy(b, 4, false,false, true, false, 0, "R", false, false, false));

                break;
            // Random.Range(1, 3) on integers yields 1 or 2, so case 9 picks one of two power
            // types.
            case 9:
                StartCoroutine(AddPowerEffectToCandy(b, UnityEngine.Random.Range(1, 3), false, false, true, false, 0, "R", false, false, false));

                break;
            // Cases 10–16 recolour to caseId − 9 (10 gives colour 1, 16 gives colour 7) and add
            // the random power type 1 or 2.
            case 10:
                changeCandyColor(b._Candy, 1, false);
                StartCoroutine(AddPowerEffectToCandy(b, UnityEngine.Random.Range(1, 3), false, false, true, false, 0, "R", false, false, false));

                break;
            case 11:
                changeCandyColor(b._Candy, 2, false);
                StartCoroutine(AddPowerEffectToCandy(b, UnityEngine.Random.Range(1, 3), false, false, true, false, 0, "R", false, false, false));

                break;
            case 12:
                changeCandyColor(b._Candy, 3, false);
                StartCoroutine(AddPowerEffectToCandy(b, UnityEngine.Random.Range(1, 3), false, false, true, false, 0, "R", false, false, false));

                break;
            case 13:
                changeCandyColor(b._Candy, 4, false);
                StartCoroutine(AddPowerEffectToCandy(b, UnityEngine.Random.Range(1, 3), false, false, true, false, 0, "R", false, false, false));

                break;
            case 14:
                changeCandyColor(b._Candy, 5, false);
                StartCoroutine(AddPowerEffectToCandy(b, UnityEngine.Random.Range(1, 3), false, false, true, false, 0, "R", false, false, false));

                break;
            case 15:
                changeCandyColor(b._Candy, 6, false);
                StartCoroutine(AddPowerEffectToCandy(b, UnityEngine.Random.Range(1, 3), false, false, true, false, 0, "R", false, false, false));

                break;
            case 16:
                changeCandyColor(b._Candy, 7, false);
                StartCoroutine(AddPowerEffectToCandy(b, UnityEngine.Random.Range(1, 3), false, false, true, false, 0, "R", false, false, false));

                break;
            // Case 17 adds power type 3 only.
            case 17:
                StartCoroutine(AddPowerEffectToCandy(b, 3, false, false, true, false, 0, "R", false, false, false));

                break;
            // Cases 18–24 recolour to caseId − 17 and add power type 3.
            case 18:
                changeCandyColor(b._Candy, 1, false);
                StartCoroutine(AddPowerEffectToCandy(b, 3, false, false, true, false, 0, "R", false, false, false));

                break;
            case 19:
                changeCandyColor(b._Candy, 2, false);
                StartCoroutine(AddPowerEffectToCandy(b, 3, false, false, true, false, 0, "R", false, false, false));

                break;
            case 20:
                changeCandyColor(b._Candy, 3, false);
                StartCoroutine(AddPowerEffectToCandy(b, 3, false, false, true, false, 0, "R", false, false, false));

                break;
            case 21:
                changeCandyColor(b._Candy, 4, false);
                StartCoroutine(AddPowerEffectToCandy(b, 3, false, false, true, false, 0, "R", false, false, false));

                break;
            case 22:
                changeCandyColor(b._Candy, 5, false);
                StartCoroutine(AddPowerEffectToCandy(b, 3, false, false, true, false, 0, "R", false, false, false));

                break;
            case 23:
                changeCandyColor(b._Candy, 6, false);
                StartCoroutine(AddPowerEffectToCandy(b, 3, false, false, true, false, 0, "R", false, false, false));

                break;
            case 24:
                changeCandyColor(b._Candy, 7, false);
                StartCoroutine(AddPowerEffectToCandy(b, 3, false, false, true, false, 0, "R", false, false, false));

                break;
            ////color blast concept
            case 33:
                // Cases 33–40 create a colour-blast candy with colour index caseId − 33 (0–7).
                // Each passes the count field matching that colour.
                GenerateColorBlastCandy(b._Candy, 0, false, normalHcCount, true);

                break;
            case 34:
                GenerateColorBlastCandy(b._Candy, 1, false, blueHcCount, true);

                break;
            case 35:
                GenerateColorBlastCandy(b._Candy, 2, false, orangeHcCount, true);

                break;
            case 36:
                GenerateColorBlastCandy(b._Candy, 3, false, purpleHcCount, true);

                break;
            case 37:
                GenerateColorBlastCandy(b._Candy, 4, false, yellowHcCount, true);

                break;
            case 38:
                GenerateColorBlastCandy(b._Candy, 5, false, greenHcCount, true);

                break;
            case 39:
                GenerateColorBlastCandy(b._Candy, 6, false, redHcCount, true);

                break;
            case 40:
                GenerateColorBlastCandy(b._Candy, 7, false, pinkHcCount, true);

                break;
            case 41:
                // Case 41 creates a party-pack object, passing the running partypackCount.
                GeneratePartypackObj(b._Candy, false, partypackCount);
                break;
            // Cases 66–73 add power type 5 with the fifth argument false, unlike the other power
            // cases. The seventh argument is caseId − 66, so 66 passes 0 and 73 passes 7.
            case 66:
                StartCoroutine(AddPowerEffectToCandy(b, 5, false, false, false, false, 0, "R", false, false, false));

                break;
            case 67:
                StartCoroutine(AddPowerEffectToCandy(b, 5, false,false, false, false, 1, "R", false, false, false));

                break;
            case 68:
                StartCoroutine(AddPowerEffectToCandy(b, 5, false, false, false, false, 2, "R", false, false, false));

                break;
            case 69:
                StartCoroutine(AddPowerEffectToCandy(b, 5, false, false, false, false, 3, "R", false, false, false));

                break;
            case 70:
                StartCoroutine(AddPowerEffectToCandy(b, 5, false, false, false, false, 4, "R", false, false, false));

                break;
            case 71:
                StartCoroutine(AddPowerEffectToCandy(b, 5, false, false, false, false, 5, "R", false, false, false));

                break;
            case 72:
                StartCoroutine(AddPowerEffectToCandy(b, 5, false, false, false, false, 6, "R", false, false, false));

                break;
            case 73:
                StartCoroutine(AddPowerEffectToCandy(b, 5, false, false,false, false, 7, "R", false, false, false));

                break;
            // Case 74 adds power type 2 only.
            case 74:
                StartCoroutine(AddPowerEffectToCandy(b, 2, false,false, true, false, 0, "R", false, false, false));

                break;
            // Cases 75–81 recolour to caseId − 74 and add power type 2.
            case 75:
                changeCandyColor(b._Candy, 1, false);
                StartCoroutine(AddPowerEffectToCandy(b, 2, false, false, true, false, 0, "R", false, false, false));

                break;
            case 76:
                changeCandyColor(b._Candy, 2, false);
                StartCoroutine(AddPowerEffectToCandy(b, 2, false,false, true, false, 0, "R", false, false, false));

                break;
            case 77:
                changeCandyColor(b._Candy, 3, false);
                StartCoroutine(AddPowerEffectToCandy(b, 2, false,false, true, false, 0, "R", false, false, false));

                break;
            case 78:
                changeCandyColor(b._Candy, 4, false);
                StartCoroutine(AddPowerEffectToCandy(b, 2, false,false, true, false, 0, "R", false, false, false));

                break;
            case 79:
                changeCandyColor(b._Candy, 5, false);
                StartCoroutine(AddPowerEffectToCandy(b, 2, false,false, true, false, 0, "R", false, false, false));

                break;
            case 80:
                changeCandyColor(b._Candy, 6, false);
                StartCoroutine(AddPowerEffectToCandy(b, 2, false,false, true, false, 0, "R", false, false, false));

                break;
            case 81:
                changeCandyColor(b._Candy, 7, false);
                StartCoroutine(AddPowerEffectToCandy(b, 2, false,false, true, false, 0, "R", false, false, false));

                break;
            // Case 82 adds power type 1 only.
            case 82:
                StartCoroutine(AddPowerEffectToCandy(b, 1, false,false, true, false, 0, "R", false, false, false));

                break;
            // Cases 83–89 recolour to caseId − 82 and add power type 1.
            case 83:
                changeCandyColor(b._Candy, 1, false);
                StartCoroutine(AddPowerEffectToCandy(b, 1, false,false, true, false, 0, "R", false, false, false));

                break;
            case 84:
                changeCandyColor(b._Candy, 2, false);
                StartCoroutine(AddPowerEffectToCandy(b, 1, false,false, true, false, 0, "R", false, false, false));

                break;
            case 85:
                changeCandyColor(b._Candy, 3, false);
                StartCoroutine(AddPowerEffectToCandy(b, 1, false,false, true, false, 0, "R", false, false, false));
                break;

            case 86:
                changeCandyColor(b._Candy, 4, false);
                StartCoroutine(AddPowerEffectToCandy(b, 1, false,false, true, false, 0, "R", false, false, false));

                break;
            case 87:
                changeCandyColor(b._Candy, 5, false);
                StartCoroutine(AddPowerEffectToCandy(b, 1, false,false, true, false, 0, "R", false, false, false));

                break;
            case 88:
                changeCandyColor(b._Candy, 6, false);
                StartCoroutine(AddPowerEffectToCandy(b, 1, false,false, true, false, 0, "R", false, false, false));

                break;
            case 89:
                changeCandyColor(b._Candy, 7, false);
                StartCoroutine(AddPowerEffectToCandy(b, 1, false,false, true, false, 0, "R", false, false, false));

                break;
        }
        // Ids 33–40, the colour-blast cases, count toward order 22.
        if (caseId > 32 && caseId < 41)
        {
            // Nothing is counted unless order 22 is among the level's orders. IndexOf uses the
            // first matching entry, and orderNo and orderCounts are indexed in parallel.
            if (orderNo.Contains(22))
            {
                var orderIndex = orderNo.IndexOf(22);
                // Example: a count of 3 becomes 4. With colorBlastCounter at 1, the text then
                // shows 3.
                orderCounts[orderIndex] = orderCounts[orderIndex] + 1;
                var currentQuantity = orderCounts[orderIndex];
                // The label shows generated minus already used, not the raw count.
                colBlastTxt.text = (currentQuantity - colorBlastCounter).ToString();
            }
        }
        // Ids 41–48 count toward order 20, which includes the party-pack case 41.
        if (caseId > 40 && caseId < 49)
        {
            // As above, the first entry equal to 20 selects the parallel counter slot.
            if (orderNo.Contains(20))
            {
                var orderIndex = orderNo.IndexOf(20);
                orderCounts[orderIndex] = orderCounts[orderIndex] + 1;
                var currentQuantity = orderCounts[orderIndex];
                // The label shows the raised count minus surprisePowerCandyCounter.
                surPowTxt.text = (currentQuantity - surprisePowerCandyCounter).ToString();
            }
        }
    }
}
