/*
 * Turns the candy on a board block into a power candy (stripes, wrapper, rainbow, plus, freeze
 * blast, special, timed or move fish) in a Unity coroutine. It first updates candy counters when
 * the conversion comes from a match, then recolours and rescales the candy. Unless the candy's
 * numeric tag is 12 to 15 or is "37", it then removes whatever the candy's current tag had
 * attached and applies the new look. That look is a sprite, a child prefab, a new tag, sometimes a
 * name suffix, particles, a sound and a score. The tag and name suffix written here are the same
 * values the teardown branches read on a later call, so each conversion undoes the children a
 * previous one added.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin;
using LannoLin.Controllers;
using System;
using System.Linq;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Coroutine, so callers must run it with StartCoroutine; it can pause 0.2 s when isFromAnim is
    /// true and one frame for a wrapper with instantBlast. PowerType picks the result: 1 vertical
    /// stripe, 2 horizontal stripe, 3 wrapper, 4 rainbow, 5 plus via GeneratePlusPower, 6 plus
    /// power, 7 freeze blast, 9 special, 10 timed fish, 11 move fish. Any other value still runs
    /// the teardown of the old power but adds nothing. candyNo 0 keeps the candy's colour.
    /// </summary>
    public IEnumerator AddPowerEffectToCandy(BlockManager Block, int PowerType, bool downgrade, bool generatedByMove = true, bool onFireEffect = true, bool instantBlast = false, int candyNo = 0, string wrapperShape = "R", bool isFromSugercrush = false, bool isFromAnim = false, bool isFromLevelStart = false)
    {
        // The counters are updated before Block is checked for null, so these calls receive
        // whatever Block was passed.
        if (downgrade)
        {
            UpdateCandyCounter(Block, true);
            UpdateNewCandyCounter(Block, true);
        }

        // Everything below needs both the block and a candy on it; with either missing, nothing
        // after the counter update happens.
        if (Block != null && Block._Candy != null)
        {
            if (candyNo != 0)
            {
                changeCandyColor(Block._Candy, candyNo, false);
            }

            setCandyScale(Block._Candy);

        // Clamp returns the tag itself only when it already lies in 12..15, so this test is true
        // for tags outside that range. Example: tag "5" clamps to 12, and 5 != 12 passes; tag "13"
        // clamps to 13 and is skipped, as is "37". A tag that is not a whole number makes
        // int.Parse throw.
        if (int.Parse(Block._Candy.tag) != Mathf.Clamp(int.Parse(Block._Candy.tag), 12, 15) && Block._Candy.tag != "37")
            {
                GameObject Candy = Block._Candy;
                tk2dSprite CandySprite = Candy.GetComponent<tk2dSprite>();

                // The colour digit is the single character after the six-character "Candy_"
                // prefix; for a name such as "Candy_3,Chocolate" this gives 3. That is the same
                // prefix used to find the cherry child below.
                int candyNo1 = int.Parse(Candy.name.Substring(6, 1));
                disableBadge(Candy);
                // A cherry child is found by exact name, so it must have been named
                // "Candy_<digit>_Cherry" with the same digit.
                Transform childCherry = Candy.transform.Find("Candy_" + candyNo1 + "_Cherry");
                if (childCherry != null)
                {
                    string name = Candy.name;
                    collectAnimCherry(Block, candyNo1, name, childCherry);
                }

                // Only match-driven conversions downgrade the block; the last argument passes on
                // whether a player move produced the power.
                if (downgrade)
                {
                    // The line list is emptied before DowngradeBlockEnergy runs, so that call
                    // never sees entries left over from an earlier blast.
                    GetEntireLineBlockList.Clear();

                    if (generatedByMove)
                    {
                        DowngradeBlockEnergy(Block, true, true, true);
                    }
                    else
                    {
                        DowngradeBlockEnergy(Block, true, true, false);
                    }
                }

                // Tag "5" candies carry a bomb as their first child; it is also dropped from
                // allBombCounter so that list keeps no reference to a destroyed object.
                if (Candy.tag == "5")
                {
                    GameObject childBomb1 = Candy.transform.GetChild(0).transform.gameObject;
                    allBombCounter.Remove(childBomb1);
                    Destroy(childBomb1);

                }
                else if (Candy.tag == "6")
                {
                    GameObject childBomb1 = Candy.transform.GetChild(0).transform.gameObject;
                    Destroy(childBomb1);
                }
                else if (Candy.tag == "7")
                {
                    GameObject childBomb1 = Candy.transform.GetChild(0).transform.gameObject;
                    Destroy(childBomb1);
                    Transform counterChild = Candy.transform.Find("counter");
                    if (counterChild != null)
                    {
                        Destroy(counterChild.gameObject);
                    }
                }

                Transform StripeGeneration = null;

                // The pause happens after the old children are removed and before the new power is
                // built, so for 0.2 s the candy shows neither.
                if (isFromAnim)
                {
                    yield return new WaitForSeconds(0.2f);
                }


                // Tag "3" is the wrapper written by PowerType 3, which hides the renderer and adds
                // a "soda idle_<digit>" child. Re-showing the renderer and deleting that child
                // undoes it. Tag "32" (freeze blast) goes through the same cleanup.
                if (Candy.tag == "3" || Candy.tag == "32")
                {
                    Candy.GetComponent<Renderer>().enabled = true;
                    string type = Candy.name.Substring(6, 1);

                    Transform _soda = Candy.transform.Find("soda idle_" + type);
                    if (_soda != null)
                    {
                        Destroy(_soda.gameObject);
                    }
                }

                // True when the block sits in any of the positive areas; the loop keeps scanning
                // after a hit, and the result only picks which particle spawns.
                bool inPositiveArea = false;
                foreach (List<BlockManager> areaList in positiveAreas)
                {
                    if (areaList.Contains(Block))
                    {
                        inPositiveArea = true;
                    }
                }

                switch (PowerType)
                {
                    // Vertical stripe. A particle spawns only for move-generated powers outside
                    // level start: "positive-power" inside a positive area, otherwise "power
                    // change 1". The third child of "power change 1" is tinted from the r, g and b
                    // tables at index radmNumm with 50% alpha.
                    case 1:
                        if (!isFromLevelStart)
                        {
                            if (generatedByMove)
                            {
                                if (inPositiveArea)
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("positive-power");
                                }
                                else
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("power change 1");
                                    StripeGeneration.GetChild(2).GetComponent<ParticleSystem>().startColor = new Color(fValue(r[radmNumm]), fValue(g[radmNumm]), fValue(b[radmNumm]), 0.5f);

                                    // A tournament collection particle and an increment of
                                    // TournamentBlastCounter need every one of these. There must
                                    // be no special theme, the power must come from a move that
                                    // downgraded the board, and the game must not be complete.
                                    // Either a tournament is running or a Blast league entry count
                                    // has started, and ShowTournamentParticle must be set.
                                    if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && generatedByMove && downgrade && !gameComplete
                                        && (TournamentController.instance.isTournamentStarted || (LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast && Singleton<LeagueManager>.Instance.DoEntryCountStarted))
                                        && ShowTournamentParticle)
                                    {
                                        instance.TournamentBlastCounter = instance.TournamentBlastCounter + 1;
                                        Transform tournamentParticle = ParticleSpawner.ParticlePool.Spawn("tournament_collection");
                                        // The tournament particle sits 7 units in front of the
                                        // block in z so it draws over the board; its sound plays
                                        // only with sound enabled.
                                        tournamentParticle.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 7f);
                                        if (LannoLin.Controllers.AudioManager.isSoundEnabled)
                                        {
                                            tournamentParticle.GetComponent<AudioSource>().Play();
                                        }
                                    }
                                }

                                // One unit in front of the candy in z keeps the generation
                                // particle above the candy sprite.
                                StripeGeneration.position = new Vector3(Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 1.0f);
                            }

                        }
                        // A rainbow, freeze-blast or special candy carries a ",suffix" in its
                        // name. Cutting at the comma restores the base name, so the sprite lookup
                        // builds, for example, "Candy_3_Stripe_Up" rather than
                        // "Candy_3,Chocolate_Stripe_Up".
                        if (Candy.name.Contains(","))
                        {
                            Candy.name = Candy.name.Remove(Candy.name.IndexOf(','));
                        }

                        // The themed "_T" sprite applies only to the colour equal to
                        // ThemedCandyNo. Because && binds before ||, _SpecialModeTesting alone is
                        // enough to choose it, even with no episode screen.
                        if (candyNo1 == int.Parse(ThemedCandyNo))
                        {
                            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
                            {
                                CandySprite.spriteId = CandySprite.GetSpriteIdByName(Candy.name + "_Stripe_Up_T");
                            }
                            else
                            {
                                CandySprite.spriteId = CandySprite.GetSpriteIdByName(Candy.name + "_Stripe_Up");
                            }
                        }
                        else
                        {
                            CandySprite.spriteId = CandySprite.GetSpriteIdByName(Candy.name + "_Stripe_Up");
                        }

                        // The new tag is what later calls read in the teardown branches above and
                        // what the rest of the game uses to recognise this power.
                        Candy.tag = "1";

                        // powerGenerated makes the generation clip play at most once while it
                        // stays true; this method only ever sets it. Sugar-crush and level-start
                        // conversions never play it.
                        if (!powerGenerated && !isFromSugercrush && !isFromLevelStart)
                        {
                            powerGenerated = true;
                            StartCoroutine(PlayClip(GamePlaySounds.instance.StripePowerGenerateClip, 0));
                        }

                        // The stripe overlay is parented without keeping world position and placed
                        // 0.01 in front of the candy, so it rides on the candy as it moves.
                        GameObject v_line_stipe = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/v_line_stipe"));
                        v_line_stipe.transform.SetParent(Candy.transform, false);
                        v_line_stipe.transform.localPosition = new Vector3(0, 0, -0.01f);
                        v_line_stipe.transform.localScale = Vector3.one;
                        // Each stripe adds 150 points with an empty position and the "-1" marker.
                        AddScore(150, new Vector3(), "-1");
                        break;
                    // Horizontal stripe; same flow as the vertical one, with the "_Stripe_Side"
                    // sprites, tag "2" and the horizontal overlay prefab.
                    case 2:
                        if (!isFromLevelStart)
                        {
                            if (generatedByMove)
                            {
                                if (inPositiveArea)
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("positive-power");
                                }
                                else
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("power change 1");
                                    StripeGeneration.GetChild(2).GetComponent<ParticleSystem>().startColor = new Color(fValue(r[radmNumm]), fValue(g[radmNumm]), fValue(b[radmNumm]), 0.5f);

                                    if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && generatedByMove && downgrade && !gameComplete
                                        && (TournamentController.instance.isTournamentStarted || (LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast && Singleton<LeagueManager>.Instance.DoEntryCountStarted))
                                        && ShowTournamentParticle)
                                    {
                                        instance.TournamentBlastCounter = instance.TournamentBlastCounter + 1;
                                        Transform tournamentParticle = ParticleSpawner.ParticlePool.Spawn("tournament_collection");
                                        tournamentParticle.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 7f);
                                        if (LannoLin.Controllers.AudioManager.isSoundEnabled)
                                        {
                                            tournamentParticle.GetComponent<AudioSource>().Play();
                                        }
                                    }
                                }
                                StripeGeneration.position = new Vector3(Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 1.0f);
                            }
                        }

                        // As for the vertical stripe, any ",suffix" is cut so the "_Stripe_Side"
                        // sprite name is built from the base candy name.
                        if (Candy.name.Contains(","))
                        {
                            Candy.name = Candy.name.Remove(Candy.name.IndexOf(','));
                        }

                        if (candyNo1 == int.Parse(ThemedCandyNo))
                        {
                            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting)
                            {
                                CandySprite.spriteId = CandySprite.GetSpriteIdByName(Candy.name + "_Stripe_Side_T");
                            }
                            else
                            {
                                CandySprite.spriteId = CandySprite.GetSpriteIdByName(Candy.name + "_Stripe_Side");
                            }
                        }
                        else
                        {
                            CandySprite.spriteId = CandySprite.GetSpriteIdByName(Candy.name + "_Stripe_Side");
                        }

                        Candy.tag = "2";

                        if (!powerGenerated && !isFromSugercrush && !isFromLevelStart)
                        {
                            powerGenerated = true;
                            StartCoroutine(PlayClip(GamePlaySounds.instance.StripePowerGenerateClip, 0));
                        }

                        GameObject h_line_stipe = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/h_line_stipe"));
                        h_line_stipe.transform.SetParent(Candy.transform, false);
                        h_line_stipe.transform.localPosition = new Vector3(0, 0, -0.01f);
                        h_line_stipe.transform.localScale = Vector3.one;
                        AddScore(150, new Vector3(), "-1");
                        break;
                    // Wrapper. With instantBlast the coroutine yields one frame before building
                    // it.
                    case 3:
                        if (instantBlast)
                        {
                            yield return 0;
                        }

                        if (!isFromLevelStart)
                        {
                            if (generatedByMove)
                            {
                                if (inPositiveArea)
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("positive-power");
                                }
                                else
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("power change 1");
                                    StripeGeneration.GetChild(2).GetComponent<ParticleSystem>().startColor = new Color(fValue(r[radmNumm]), fValue(g[radmNumm]), fValue(b[radmNumm]), 0.5f);

                                    if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && generatedByMove && downgrade && !gameComplete
                                        && (TournamentController.instance.isTournamentStarted || (LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast && Singleton<LeagueManager>.Instance.DoEntryCountStarted))
                                        && ShowTournamentParticle)
                                    {
                                        instance.TournamentBlastCounter = instance.TournamentBlastCounter + 1;
                                        Transform tournamentParticle = ParticleSpawner.ParticlePool.Spawn("tournament_collection");
                                        tournamentParticle.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 7f);
                                        if (LannoLin.Controllers.AudioManager.isSoundEnabled)
                                        {
                                            tournamentParticle.GetComponent<AudioSource>().Play();
                                        }
                                    }
                                }
                                StripeGeneration.position = new Vector3(Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 1.0f);
                            }
                        }


                        // Unlike the stripes, the themed wrapper sprite needs a special episode;
                        // the testing flag alone does not select it.
                        if (candyNo1 == int.Parse(ThemedCandyNo) && EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
                        {
                            CandySprite.spriteId = CandySprite.GetSpriteIdByName(Candy.name + "_Wrapper_T");
                        }
                        else
                        {
                            CandySprite.spriteId = CandySprite.GetSpriteIdByName(Candy.name + "_Wrapper");
                        }

                        // The wrapper sprite is hidden because a soda animation child shows the
                        // wrapper instead.
                        Candy.tag = "3";
                        Candy.GetComponent<Renderer>().enabled = false;
                        // Read without cutting any comma suffix, so the digit at index 6 is still
                        // the colour.
                        string type = Candy.name.Substring(6, 1);

                        GameObject soda;
                        // Only theme colour "2" in a special episode has its own soda prefab;
                        // other colours load the plain one by their digit.
                        if (ThemedCandyNo == "2" && candyNo1 == int.Parse(ThemedCandyNo) && EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
                        {
                            soda = (GameObject)Instantiate(Resources.Load("GamePlay/soda idle_" + ThemedCandyNo + "_T"));
                        }
                        else
                        {
                            soda = (GameObject)Instantiate(Resources.Load("GamePlay/soda idle_" + type));
                        }
                        // Renaming the clone to "soda idle_<digit>" lets the teardown above find
                        // and delete it on a later conversion.
                        soda.name = "soda idle_" + type;
                        soda.transform.SetParent(Candy.transform);
                        soda.transform.localPosition = new Vector3(0, -.38f, -0.01f);
                        soda.transform.localScale = Vector3.one;
                        soda.gameObject.SetActive(true);

                        // bombContainer holds each wrapper once. The candy's own Animation is
                        // switched off when it is added, leaving the soda animation coroutine to
                        // drive it.
                        if (!bombContainer.Contains(Candy))
                        {
                            Candy.GetComponent<Animation>().enabled = false;
                            bombContainer.Add(Candy);
                        }

                        // The soda animation coroutine starts whenever the container holds exactly
                        // one candy after this step. A first wrapper starts it, and later wrappers
                        // joining a non-empty container do not.
                        if (bombContainer.Count == 1)
                            StartCoroutine("CallSodaBombAnimation");

                        if (!powerGenerated && !isFromSugercrush && !isFromLevelStart)
                        {
                            powerGenerated = true;
                            StartCoroutine(PlayClip(GamePlaySounds.instance.WrapperPowerGenerateClip, 0));
                        }

                        // Wrappers score 300, double a stripe.
                        AddScore(300, new Vector3(), "-1");
                        break;
                    // Rainbow. A swipe-made rainbow is recorded in PlayerPrefs at once, even
                    // during level start. Its particle never includes the tournament collection
                    // effect.
                    case 4:
                        if (generatedByMove)
                        {
                            PlayerPrefs.SetInt("RainbowMadeBySwipe", 1);
                            PlayerPrefs.Save();
                        }
                        if (!isFromLevelStart)
                        {
                            if (generatedByMove)
                            {
                                if (inPositiveArea)
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("positive-power");
                                }
                                else
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("power change 1");
                                    StripeGeneration.GetChild(2).GetComponent<ParticleSystem>().startColor = new Color(fValue(r[radmNumm]), fValue(g[radmNumm]), fValue(b[radmNumm]), 0.5f);
                                }
                                StripeGeneration.position = new Vector3(Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 1.0f);
                            }
                        }
                        CandySprite.spriteId = CandySprite.GetSpriteIdByName("butterflyMain");
                        // The ",Chocolate" suffix marks the candy as a rainbow by name; stripe
                        // conversions later strip it.
                        Candy.name = Candy.name + ",Chocolate";
                        rainbowList.Add(Candy);
                        Candy.tag = "4";
                        if (!powerGenerated && !isFromSugercrush && !isFromLevelStart)
                        {
                            powerGenerated = true;
                            StartCoroutine(PlayClip(GamePlaySounds.instance.ChocolatePowerGenerateClip, 0));
                        }
                        // The highLightButterfly component is added to the candy each time this
                        // case runs. Rainbows score 500.
                        Candy.AddComponent<highLightButterfly>();
                        AddScore(500, new Vector3(), "-1");
                        break;
                    // Plus power through GeneratePlusPower, called before the particle, the sound
                    // and the overlay are added.
                    case 5:
                        GeneratePlusPower(Candy);
                        if (!isFromLevelStart)
                        {
                            if (generatedByMove)
                            {
                                if (inPositiveArea)
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("positive-power");
                                }
                                else
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("power change 1");
                                    StripeGeneration.GetChild(2).GetComponent<ParticleSystem>().startColor = new Color(fValue(r[radmNumm]), fValue(g[radmNumm]), fValue(b[radmNumm]), 0.5f);

                                    if (UserProfile.instance.GetCurrentRunningSpecialTheme() == string.Empty && generatedByMove && downgrade && !gameComplete
                                        && (TournamentController.instance.isTournamentStarted || (LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast && Singleton<LeagueManager>.Instance.DoEntryCountStarted))
                                        && ShowTournamentParticle)
                                    {
                                        instance.TournamentBlastCounter = instance.TournamentBlastCounter + 1;
                                        Transform tournamentParticle = ParticleSpawner.ParticlePool.Spawn("tournament_collection");
                                        tournamentParticle.position = new Vector3(Block._Block.transform.position.x, Block._Block.transform.position.y, Block._Block.transform.position.z - 7f);
                                        if (LannoLin.Controllers.AudioManager.isSoundEnabled)
                                        {
                                            tournamentParticle.GetComponent<AudioSource>().Play();
                                        }
                                    }
                                }
                                StripeGeneration.position = new Vector3(Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 1.0f);
                            }
                        }

                        if (!powerGenerated && !isFromSugercrush && !isFromLevelStart)
                        {
                            powerGenerated = true;
                            StartCoroutine(PlayClip(GamePlaySounds.instance.WrapperPowerGenerateClip, 0));
                        }

                        // The plus overlay sits 0.01 in front of the candy like the stripe
                        // overlays.
                        GameObject plus_line_sprite = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/plus_line_sprite"));
                        plus_line_sprite.transform.SetParent(Candy.transform, false);
                        plus_line_sprite.transform.localPosition = new Vector3(0, 0, -0.01f);
                        plus_line_sprite.transform.localScale = Vector3.one;

                        // Clearing generateSquareMatch after building the plus power.
                        generateSquareMatch = false;
                        break;


                    // Plus power tag "31" with the "plus-power" sprite. Its particle skips the
                    // tournament effect, and the sound is the wrapper clip.
                    case 6:
                        if (!isFromLevelStart)
                        {
                            if (generatedByMove)
                            {
                                if (inPositiveArea)
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("positive-power");
                                }
                                else
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("power change 1");
                                    StripeGeneration.GetChild(2).GetComponent<ParticleSystem>().startColor = new Color(fValue(r[radmNumm]), fValue(g[radmNumm]), fValue(b[radmNumm]), 0.5f);
                                }
                                StripeGeneration.position = new Vector3(Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 1.0f);
                            }
                        }

                        // The tag is written before the sprite; nothing between reads it.
                        Candy.tag = "31";

                        if (!powerGenerated && !isFromSugercrush && !isFromLevelStart)
                        {
                            powerGenerated = true;
                            StartCoroutine(PlayClip(GamePlaySounds.instance.WrapperPowerGenerateClip, 0));
                        }
                        CandySprite.spriteId = CandySprite.GetSpriteIdByName("plus-power");
                        AddScore(150, new Vector3(), "-1");


                        break;
                    // Freeze blast, tag "32", scoring 150 with the wrapper clip and no tournament
                    // particle.
                    case 7:
                        if (!isFromLevelStart)
                        {
                            if (generatedByMove)
                            {
                                if (inPositiveArea)
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("positive-power");
                                }
                                else
                                {
                                    StripeGeneration = ParticleSpawner.ParticlePool.Spawn("power change 1");
                                    StripeGeneration.GetChild(2).GetComponent<ParticleSystem>().startColor = new Color(fValue(r[radmNumm]), fValue(g[radmNumm]), fValue(b[radmNumm]), 0.5f);
                                }
                                StripeGeneration.position = new Vector3(Candy.transform.position.x, Candy.transform.position.y, Candy.transform.position.z - 1.0f);
                            }
                        }

                        Candy.tag = "32";
                        // The ",FreezeBlast" suffix marks the candy by name, and the tag "32"
                        // makes the soda-child cleanup run on a later conversion.
                        Candy.name = Candy.name + ",FreezeBlast";

                        if (!powerGenerated && !isFromSugercrush && !isFromLevelStart)
                        {
                            powerGenerated = true;
                            StartCoroutine(PlayClip(GamePlaySounds.instance.WrapperPowerGenerateClip, 0));
                        }

                        CandySprite.spriteId = CandySprite.GetSpriteIdByName("freez-blast");

                        AddScore(150, new Vector3(), "-1");
                        break;
                    // Special candy. It only gets a sprite, a ",Special" name suffix and tag "9",
                    // with no particle, sound or score.
                    case 9:
                        CandySprite.spriteId = CandySprite.GetSpriteIdByName("SpecialCandy");
                        Candy.name = Candy.name + ",Special";
                        Candy.tag = "9";
                        break;


                    // Timed fish. A text child shows extraTime in opaque black at half scale, 0.1
                    // in front of the candy.
                    case 10:
                        GameObject MoveContainer = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/TextContainer1"));
                        MoveContainer.transform.SetParent(Candy.transform);
                        MoveContainer.transform.localScale = new Vector3(.5f, .5f, 1f);
                        MoveContainer.transform.localPosition = new Vector3(0, 0, -0.1f);
                        MoveContainer.GetComponent<TextMesh>().text = extraTime;
                        MoveContainer.GetComponent<TextMesh>().color = new Color(0, 0, 0, 1);
                        // The name is not cut at a comma here, so the sprite lookup uses the full
                        // current name plus "_Fish_Time".
                        CandySprite.spriteId = CandySprite.GetSpriteIdByName(Candy.name + "_Fish_Time");
                        // Tag "6" makes the next conversion destroy this candy's first child.
                        Candy.tag = "6";
                        break;

                    // Move fish. A background prefab and a text child named "counter" go to the
                    // lower-right corner at (0.25, -0.25), the text 0.01 in front of the
                    // background. For extraMove of 3 it reads "+3".
                    case 11:

                        CandySprite.spriteId = CandySprite.GetSpriteIdByName(Candy.name + "_Fish_Moves");
                        GameObject moveBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/extraMove"));
                        moveBg.transform.SetParent(Candy.transform);
                        moveBg.transform.localPosition = new Vector3(0.25f, -0.25f, -0.01f);
                        GameObject MoveContainer1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/TextContainer1"));
                        MoveContainer1.name = "counter";
                        MoveContainer1.transform.SetParent(Candy.transform);
                        MoveContainer1.transform.localScale = new Vector3(0.35f, 0.35f, 1f);
                        MoveContainer1.transform.localPosition = new Vector3(0.25f, -0.25f, -0.02f);
                        MoveContainer1.GetComponent<TextMesh>().text = "+" + extraMove;
                        MoveContainer1.GetComponent<TextMesh>().color = new Color(0.09019608f, 0.043137256f, 0.003921569f);

                        // Tag "7" makes the next conversion remove the first child and the
                        // "counter" child by name.
                        Candy.tag = "7";
                        break;
                }
            }
        }
    }

}
