/*
 * Prepares a freshly built board for play as one coroutine, SetGamePlay, run on the GamePlay
 * component. It decorates positive-area blocks, starts background music, caches the objective
 * counter Text fields from the GamePlayUI hierarchy, runs a first match pass, then starts a
 * level-specific help component or story screen. After that it reads auto-match intervals from the
 * top-object lists, checks every column, and places trophy or boost powers. Input is disabled
 * early and re-enabled after a final 1.5 second wait, but only when neither a help nor a story
 * step was started; other parts of the partial class must clear those help states later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// Coroutine that callers should run with StartCoroutine. Its steps depend on order: the blocks
	/// are collected only after the first UpdateMatchBlocks pass finishes, and powers are placed
	/// only after CheckAllAffectedColumns completes.
	/// </summary>
	public IEnumerator SetGamePlay ()
	{
		// Set true and never changed here, so startPositiveAreaAnim is started on every call, even
		// when positiveAreas holds no blocks.
		bool havePosArea = true;

		// positiveAreas is a list of block lists. For each block, its "BgBox(Clone)" child gets
		// the positive-area sprite, and a glitter prefab and a glow prefab are parented under the
		// block.
		foreach (List<BlockManager> blockList in positiveAreas) {
			foreach (BlockManager block in blockList) {
				block._Block.Find ("BgBox(Clone)").GetComponent<tk2dSprite> ().SetSprite ("Positive-area-pattern");


				GameObject glitter = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/positive_glitters"));
				glitter.name = "positive_glitters";
				// Passing false to SetParent keeps the prefab's local values relative to the
				// block, so the following localPosition puts it at the block centre, offset by
				// -0.01 on z from the block's own plane.
				glitter.transform.SetParent (block._Block, false);
				glitter.transform.localPosition = new Vector3 (0f, 0f, -0.01f);

				GameObject glow = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/positive_glow"));
				glow.name = "positive_glow";
				glow.transform.SetParent (block._Block, false);
				glow.transform.localPosition = new Vector3 (0f, 0f, -0.01f);
			}
		}

		if (havePosArea) {
			StartCoroutine (startPositiveAreaAnim ());
		}

		// Marks help as on screen for the whole setup; only the final non-help, non-story path
		// clears it.
		GamePlayUI.instance.isHelpOnScreen = true;
		GamePlayUI.instance.isPowerInUse = false;
		if (AudioManager.isMusicEnabled) {
			// The music clip is switched only when neither the mole nor the yeti character is
			// active in the hierarchy; otherwise whatever gameplayBG already has is left alone.
			if (GamePlayUI.instance.MoleCharacter.gameObject.activeInHierarchy == false && GamePlayUI.instance.YetiCharacter.gameObject.activeInHierarchy == false) {
				if (GamePlayUI.instance.isPowerInUse == false) {
					GamePlayUI.instance.gameplayBG.clip = GamePlaySounds.instance.GameplayBgSound;
					// && binds tighter than ||, so this reads as (episode manager exists and the
					// episode is special) or special-mode testing is on; the testing flag alone is
					// enough to select the Halloween track.
					if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || UserProfile._SpecialModeTesting) {
						GamePlayUI.instance.gameplayBG.clip = GamePlaySounds.instance.HalloweenBgSound;

					}
					GamePlayUI.instance.gameplayBG.Play ();

				} else {

					GamePlayUI.instance.gameplayBG.clip = GamePlaySounds.instance.powerBgSound;
					GamePlayUI.instance.gameplayBG.Play ();

				}
			}										
		}
		// Copies the UI containers into fields so the Find calls below, and other methods of the
		// class, can use them without going through GamePlayUI.instance.
		ObjectiveRootContainer = GamePlayUI.instance.ObjectiveRoot;
		dustbinContainer = GamePlayUI.instance.dustbinContainer;
		TableObjectiveContainer = GamePlayUI.instance.TableObjectiveContainer;
		GirlCharacterContainer = GamePlayUI.instance.GirlCharacter;
		MoleCharacterContainer = GamePlayUI.instance.MoleCharacter;
		YetiCharacterContainer = GamePlayUI.instance.YetiCharacter;
		PandaCharacterContainer = GamePlayUI.instance.CatAndPandaCharacter;

		// objectives is a flag array indexed by objective kind. Indexes 1 and 2 are read without a
		// length check, so the array needs at least three entries; higher indexes are guarded by
		// Length.
		if (objectives [1]) {
			Transform ingObj = ObjectiveRootContainer.Find ("ObjJelly");
			if (ingObj != null) {
				// Each objective object found must have a "txt-Count" child, since GetComponent is
				// called on the result of Find directly.
				jellyTxt = ingObj.Find ("txt-Count").GetComponent<Text> ();
			}
		}


		if (objectives.Length > 3 && objectives [3]) {
			Transform ingObj = ObjectiveRootContainer.Find ("ObjStone");
			if (ingObj != null) {
				stoneTxt = ingObj.Find ("txt-Count").GetComponent<Text> ();
			}
		}

		if (objectives.Length > 5 && objectives [5]) {
			Transform ingObj = ObjectiveRootContainer.Find ("ObjIng");
			if (ingObj != null) {
				ingTxt = ingObj.Find ("txt-Count").GetComponent<Text> ();
			}
		}
		if (objectives.Length > 6 && objectives [6]) {
			Transform flowerObj = ObjectiveRootContainer.Find ("ObjFlower");
			if (flowerObj != null) {
				flowerText = flowerObj.Find ("txt-Count").GetComponent<Text> ();
			}
		}

		if (objectives.Length > 7 && objectives [7]) {
			Transform flowerObj = ObjectiveRootContainer.Find ("spObj");
			if (flowerObj != null) {
				spObjText = flowerObj.Find ("txt-Count").GetComponent<Text> ();
			}
		}

		if (objectives.Length > 4 && objectives [4]) {
			Transform princessObj = ObjectiveRootContainer.Find ("ObjPrincess");
			if (princessObj != null) {
				princessTxt = princessObj.Find ("txt-Count").GetComponent<Text> ();
			}
		}

		// orderNo lists the objective ids of this level. Each id is looked up as
		// "img-gameobjective-" plus the id; for example id 41 is searched under
		// TableObjectiveContainer as "img-gameobjective-41" and its text is cached in coneTxt.
		if (objectives [2]) {
			Transform go = null;
			for (int i = 0; i < orderNo.Count; i++) {

				// Ids 33, 40, 41, 42, 43 and 48 live under the table objective container; every
				// other id is searched under the objective root.
				if (orderNo [i] == 33 || orderNo [i] == 40 || orderNo [i] == 41 || orderNo [i] == 42 || orderNo[i] == 43 || orderNo[i] == 48) {
					go = TableObjectiveContainer.Find ("img-gameobjective-" + orderNo [i]);

				} else {
					go = ObjectiveRootContainer.Find ("img-gameobjective-" + orderNo [i]);

				}
				if (go != null) {
					// Ids 35 to 38 and ids above 49 match no branch, so an object found for them
					// gets no cached counter text.
					if (orderNo [i] == 0) {
						candy1Txt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 1) {
						candy2Txt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 2) {
						candy3Txt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 3) {
						candy4Txt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 4) {
						candy5Txt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 5) {
						candy6Txt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 6) {
						candy7Txt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 7) {
						stripeStripeTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 8) {
						stripeWrapTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 9) {
						stripeChocTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 10) {
						stripeSpecTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 11) {
						wrapWrapTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 12) {
						wrapChocTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 13) {
						wrapSpecTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 14) {
						chocChocTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 15) {
						chocSpecTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 16) {
						specSpecTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 17) {
						stripeTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 18) {
						wrapTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 19) {
						chocTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 20) {
						surPowTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 21) {
						objBreakTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 22) {
						colBlastTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 23) {
						openCloseTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 24) {
						lockTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 25) {
						specTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 26) {
						bugPosTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 27) {
						bugNegTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 28) {
						eggPosTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 29) {
						eggNegTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 30) {
						objBTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 31) {
						objATxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 32) {
						CherryTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 33) {
						ringTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 34) {
						sixLayerTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 39) {
						partypackTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 40) {
						colDiamondTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 41) {
						coneTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 42) {
						parachuteTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 43) {
						icecreamTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 44) {
						starObjectTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 45) {
						candyBagTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 46) {
						butterflyObjTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 47) {
						movingObjectTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 48) {
						jarObjTxt = go.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 49) {
						spreadJamTxt = go.Find ("txt-Count").GetComponent<Text> ();
					}
				}
			}
		}


		if (objectives.Length > 7 && objectives [7]) {
			Transform flowerObj = ObjectiveRootContainer.Find ("spObj");
			if (flowerObj != null) {
				spObjText = flowerObj.Find ("txt-Count").GetComponent<Text> ();
			}
		}

		
		// Blocks player input for the rest of setup, including the intro match pass and any help
		// start.
		InputController.instance.DisableInput ();

		// On level 4 both the disabled and enabled first-star markers are moved to local y = 0,
		// with x and z unchanged.
		if (UserProfile.CurrentLevel == 4) {
			Transform enbleStar = GamePlayUI.instance.StarPanel.Find ("star-1-disable");
			enbleStar.localPosition = new Vector3 (enbleStar.localPosition.x, 0f, enbleStar.localPosition.z);

			Transform star = GamePlayUI.instance.StarPanel.Find ("star-1");
			star.localPosition = new Vector3 (star.localPosition.x, 0f, star.localPosition.z);
		}


		GamePlayUI.instance.Cart.transform.Find ("Stars-Panel").gameObject.SetActive (true);
		GamePlayUI.instance.Cart.transform.Find ("Moves-Panel").gameObject.SetActive (true);


		// Waits for the first UpdateMatchBlocks pass to finish before the block list is read.
		yield return StartCoroutine (UpdateMatchBlocks (0, false, 0));

		// Adds every board block to affectedBlock, so the whole board is included when
		// CheckAllAffectedColumns runs later in this method.
		foreach (List<BlockManager> bk in _BlockList) {
			foreach (BlockManager b in bk) {
				affectedBlock.Add (b);
			}
		}

		ObjectiveRootContainer.gameObject.SetActive (true);

		GameProcess.instance.introDone = true;


		// Stores the current level number as a string under "lastPlayedLevel"; Save writes
		// PlayerPrefs to disk straight away.
		PlayerPrefs.SetString ("lastPlayedLevel", UserProfile.CurrentLevel.ToString ());
		PlayerPrefs.Save ();

		// isStorystep records that a story screen was spawned in place of help, which keeps the
		// final unlock step from running.
		helpLevel = false;
		bool isStorystep = false;
		bool isSpecialMode = false;
		// Without an EpisodeScreenManager instance, special mode can still be turned on by the
		// testing flag or a running special theme.
		if (EpisodeScreenManager.instance != null) {

		isSpecialMode = EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode;

		}
		// Any non-empty running special theme name counts as special mode.
		if (UserProfile._SpecialModeTesting || UserProfile.instance.GetCurrentRunningSpecialTheme ()!=string.Empty) {
			isSpecialMode = true;
		}
		// Tutorials are shown only when help is enabled and not in special mode. The level is
		// compared as a string, so CurrentLevel 21 matches "21". Each branch sets helpLevel and
		// its stage field to 1, then adds the matching help component to this GameObject.
		if (Constants.showHelp && !isSpecialMode) {

			if (UserProfile.CurrentLevel.ToString ().Equals ("1")) {
				helpLevel = true;
				helpMatch4Stage = 1;
				yield return new WaitForSeconds(1f);
				// Most help components are added after a one-second wait; levels 10, 16, 22 and 27
				// add theirs at once.
				gameObject.transform.gameObject.AddComponent<HelpMatch4> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("2")) {
				helpLevel = true;
				helpMatchEggStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpMatchEgg> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("3")) {
				helpLevel = true;
				helpMatchLTStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpMatchLT> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("4")) {
				// Level 4 help runs only while either rainbow preference is not 1. When both are
				// 1, helpLevel stays false, and the level goes through power placement and the
				// normal input unlock.
				if (PlayerPrefs.GetInt ("RainbowMadeBySwipe", 0) != 1 || PlayerPrefs.GetInt ("RainbowUsedChangedSprite", 0) != 1) {
					helpLevel = true;
					helpMatch5Stage = 1;
					yield return new WaitForSeconds(1f);
					gameObject.transform.gameObject.AddComponent<HelpMatch5> ();
				}
			}  else if (UserProfile.CurrentLevel.ToString ().Equals ("7")) {
				helpLevel = true;
				helpBossStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpBoss> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("9")) {
				helpLevel = true;
				helpMatchonePlusStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpMatchOnePlus> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("10")) {
				helpLevel = true;
				helpCountPowerStage = 1;
				gameObject.transform.gameObject.AddComponent<HelpCountPower> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("16")) {
				helpLevel = true;
				helpSwapPowerStage = 1;
				gameObject.transform.gameObject.AddComponent<HelpSwapPower> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("21")) {
				
				helpLevel = true;
				// When StoryStep4Completed is still 0, the StoryStep-4 screen is spawned instead
				// of HelpMatchDrop. helpLevel stays true and isStorystep is set, so nothing below
				// unlocks input.
				if (PlayerPrefs.GetInt ("StoryStep4Completed", 0) == 0) {
					yield return new WaitForSeconds (1f);
					LannoLin.Controllers.StackManager.instance.SpawnUIScreen("StoryStep-4",false,0.5f);
					isStorystep = true;
				} else {
					helpMatchDropStage = 1;
					yield return new WaitForSeconds(1f);
					gameObject.transform.gameObject.AddComponent<HelpMatchDrop> ();

				}

			} else if (UserProfile.CurrentLevel.ToString ().Equals ("22")) {
				helpLevel = true;
				helpIceCubePowerStage = 1;
				gameObject.transform.gameObject.AddComponent<HelpIceCubePower> ();
			}   else if (UserProfile.CurrentLevel.ToString ().Equals ("27")) {
				helpLevel = true;
				helpBombPowerStage = 1;
				gameObject.transform.gameObject.AddComponent<HelpBombPower> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("18")) {
				helpLevel = true;
				helpMatchMixtureStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpMatchMixture> ();

			} else if (UserProfile.CurrentLevel.ToString ().Equals ("41")) {
				
				helpLevel = true;
				// helpBigBombStage is set to 1 before the story check, so it is 1 even when the
				// StoryStep-5 screen is shown instead of HelpBigBomb.
				helpBigBombStage = 1;
				if (PlayerPrefs.GetInt ("StoryStep5Completed", 0) == 0) {
					yield return new WaitForSeconds (1f);
					LannoLin.Controllers.StackManager.instance.SpawnUIScreen("StoryStep-5",false,0.5f);
					isStorystep = true;
				} else {
					helpBigBombStage = 1;
					yield return new WaitForSeconds(1f);
					gameObject.transform.gameObject.AddComponent<HelpBigBomb> ();
				}
				
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("51")) {
				helpLevel = true;
				helpMatchNewGiftStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpMatchNewGift> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("81")) {
				helpLevel = true;
				helpSurprisePowerStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpSurprisePower> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("121")) {
				helpLevel = true;
				helpMatchSixLayerStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpMatchSixLayers> ();

			} else if (UserProfile.CurrentLevel.ToString ().Equals ("161")) {

				helpLevel = true;
				// Same pattern as level 21: StoryStep-2 is shown until its preference is non-zero,
				// and after that HelpIceBag is added.
				if (PlayerPrefs.GetInt ("StoryStep2Completed", 0) == 0) {
					yield return new WaitForSeconds (1f);
					LannoLin.Controllers.StackManager.instance.SpawnUIScreen("StoryStep-2",false,0.5f);
					isStorystep = true;
				} else {
					helpIceBagStage = 1;
					yield return new WaitForSeconds (1f);
					gameObject.transform.gameObject.AddComponent<HelpIceBag> ();
				}
				 
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("241")) {
				helpLevel = true;
				helpWormStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpWorm> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("301")) {
				helpLevel = true;
				helpPopsticleStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpPopsticles> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("381")) {
				helpLevel = true;
				helpIceFillerStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpIceCreamFiller> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("441")) {
				helpLevel = true;
				helpCounterObjStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpCounterObject> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("501")) {
				helpLevel = true;
				helpYetiStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpYeti> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("581")) {
				helpLevel = true;
				HelpCandyBagStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpCandyBag> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("681")) {
				helpLevel = true;
				helpStickStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpStick> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("741")) {
				helpLevel = true;
				helpTeleporterStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpTeleporter> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("801")) {
				helpLevel = true;
				helpCollectibleStage = 1;
				yield return new WaitForSeconds (1f);
				gameObject.transform.gameObject.AddComponent<HelpCollectible> ();
			}  else if (UserProfile.CurrentLevel.ToString ().Equals ("881")) {
				helpLevel = true;
				helpSmallYetiStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpSmallYeti> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("1021")) {
				helpLevel = true;
				helpJellyMonsterStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpJellyMonster> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("1101")) {
				helpLevel = true;
				helpPositiveAreaStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpPositiveArea> ();
			}  else if (UserProfile.CurrentLevel.ToString ().Equals ("1221")) {
				helpLevel = true;
				helpPretzelJarStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpPretzelJar> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("1401")) {
				helpLevel = true;
				helpSpreadJamStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpSpreadJam> ();
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("1601")) {
				helpLevel = true;
				helpMysteryObjStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpMysteryObj> ();

			} else if (UserProfile.CurrentLevel.ToString ().Equals ("1761")) {
				helpLevel = true;
				helpOpenCloseStage = 1;
				yield return new WaitForSeconds(1f);
				gameObject.transform.gameObject.AddComponent<HelpOpenClose> ();
			} 
		}
			


		// topNo, topCounts and topInterval are read as parallel lists. The loop runs to
		// topCounts.Count but indexes topNo and topInterval, so both must be at least that long.
		// If id 62 appears more than once, the last match wins; for example, topNo [5, 62] with
		// topInterval ["x", "3"] gives dropAutoMatchCount 3.
		if (topNo.Contains (62)) {
			for (int i = 0; i < topCounts.Count; i++) {
				if (topNo [i] == 62) {
					// The interval text is passed to TryParseInt with 0 as its second argument.
					dropAutoMatchCount = ExtentionMenthods.TryParseInt (topInterval [i], 0);
				}
			}
		}


		// Same lookup for id 96, which sets the pretzel auto-match count.
		if (topNo.Contains (96)) {
			for (int i = 0; i < topCounts.Count; i++) {
				if (topNo [i] == 96) {
					pretzelAutoMatchCount = ExtentionMenthods.TryParseInt (topInterval [i], 0);
				}
			}
		}

		// Same lookup for id 63, which sets the shell auto-match count.
		if (topNo.Contains (63)) {
			for (int i = 0; i < topCounts.Count; i++) {
				if (topNo [i] == 63) {
					shellAutoMatchCount = ExtentionMenthods.TryParseInt (topInterval [i], 0);
				}
			}
		}

		// Same lookup for id 79, which sets the two-layered shell auto-match count.
		if (topNo.Contains (79)) {
			for (int i = 0; i < topCounts.Count; i++) {
				if (topNo [i] == 79) {
					twoLayeredShellAutoMatchCount = ExtentionMenthods.TryParseInt (topInterval [i], 0);
				}
			}
		}
		// Waits for the column check over the blocks gathered earlier before any powers are
		// placed.
		yield return StartCoroutine (CheckAllAffectedColumns (true));



		// Trophy and boost powers are placed only on levels that did not start help.
		if (!helpLevel) {
			// Only the first trophy power with isGetFreePower makes the decision, then the loop
			// breaks. If the board has at least as many normal blocks as TotalTrophyPowers
			// returns, powers are placed now. Otherwise shouldCallTrophyPowers defers them; for
			// example, 3 normal blocks against 5 trophy powers means deferral.
			foreach (PowerDetails p in GameProcess.instance.TrophyPowerDetails) {
				if (p.isGetFreePower) {
					if (GetNoramalBlockCounts () >= TotalTrophyPowers ()) {
						shouldCallTrophyPowers = false;
						yield return StartCoroutine ("PlaceTrophyPowers");
					} else {
						shouldCallTrophyPowers = true;
					}
					break;
				}
			}
			bool isPowerSelectedFromBoost = false;
			// Any boost power that is used or free counts as a selection. A power_id of 9 also
			// sets the rocket flag, which stays set even if placement is deferred below.
			foreach (PowerDetails p in GameProcess.instance.powerDetails) {
				if (p.isUsed || p.isGetFreePower) {
					isPowerSelectedFromBoost = true;
					if (p.power_id == 9) {
						isRocketPowerSelectedFromBoost = true;
					}
				}
			}
			if (isPowerSelectedFromBoost) {
				int normalCandyCounts = 0;
				foreach (List<BlockManager> list in _BlockList) {
					foreach (BlockManager blockManager in list) {
						// Counts blocks whose _BlockType is 42 to 47 and whose candy exists with
						// tag "0".
						if (blockManager != null && blockManager._BlockType > 41 && blockManager._BlockType < 48 && blockManager._Candy != null && blockManager._Candy.tag == "0") {
							normalCandyCounts++;
						}
					}
				}
				// With fewer than five such candies, boost placement is deferred through
				// shouldCallBoostPowers; for example, 4 defers and 5 places now.
				if (normalCandyCounts < 5) {
					isPowerSelectedFromBoost = false;
					shouldCallBoostPowers = true;
				}
				if (isPowerSelectedFromBoost) {
					yield return StartCoroutine ("PlaceSelectedBoostPowers"); 
				}
			}
		}

		// Gives the board a 1.5 second pause before play is unlocked.
		yield return new WaitForSeconds (1.5f);

		// A story step leaves everything locked. Help levels still clear the pause and power flags
		// and allow touch, but keep input disabled, the help flag on and hints off.
		if (!isStorystep) {
			if (!helpLevel) {
				GamePlayUI.instance.isHelpOnScreen = false;
				InputController.instance.EnableInput ();
				isAutoMatchOn = false;
				MatchIndicator.instance.StartHint ();
			}
			GamePlayUI.instance.isGamePaused = false;
			GamePlayUI.instance.isPowerInUse = false;
			DataBaseManager.allowTouch = true;
		}

		// Orientation is unlocked on every path, story steps included.
		OrientationDetector.instance.UnlockOrientation (true);

		// Adds the column id of each block in colorDiamondExitColumns to IceBagExitColumns; this
		// code does not filter out repeated columns.
		if (colorDiamondExitColumns.Count > 0) {
			foreach (BlockManager bm in colorDiamondExitColumns) {
				IceBagExitColumns.Add (bm._ColumnID);
			}
		}

		// Caches the score labels for both layouts by their path under GamePlayUI; each path must
		// exist, since GetComponent is called on the result directly.
		scoreTextPortrait =  GamePlayUI.instance.transform.Find ("Level-No-Container/level-name-bg-P/txt-Score").GetComponent<Text> ();
		scoreTextLandscape =  GamePlayUI.instance.transform.Find ("Level-No-Container/level-name-bg-L/txt-Score").GetComponent<Text> ();

	}

	/// <summary>
	/// Returns how many blocks GetNormalBlocks finds; SetGamePlay compares this with
	/// TotalTrophyPowers to decide whether trophy powers fit on the board now.
	/// </summary>
	int GetNoramalBlockCounts(){
		return GetNormalBlocks ().Count;
	}
}
