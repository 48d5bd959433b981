/*
 * Runs the end-of-move pass for the board as one long coroutine on the partial GamePlay class,
 * using the many fields it shares with the rest of that class and the counters on
 * GamePlayUI.instance. It first clears per-move flags and awards bonus scores. When the move
 * counts, it reduces the move counter and advances every timed mechanic in a fixed order: moving
 * objects, bombs, infection, rocks, counter objects, ice cream fillers, boss checks, incoming
 * objects, row and column swipes, and queued falling objects. Most timers use elapsed moves,
 * totalMoves minus moveCount, as their clock. At the end it either starts the completion sequence
 * once or places pending powers, re-enables input and hints, and animates the health bars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// Coroutine, so it must run through StartCoroutine. Its waits let animations finish before the
	/// next step reads the board. countMove gates the whole per-move block, and together with
	/// affected it also gates the rainbow list update.
	/// </summary>
	public IEnumerator afterMove (bool countMove, bool affected = true)
	{

		// Per-move flags are reset here so nothing from the previous move's resolution leaks into
		// the next move.
		doneForMegaBlast.Clear ();
		doneCheckingForStar = false;
		generateSquareMatch = false;
		shouldGenerateSquareMatch = false;
		isJumpDone = false;
		isWaterDropAdded = false;
		isPretzelAdded = false;
		isShellAdded = false;
		isTwoLayeredShellAdded = false;
		PowerMultiplier = 1;

		fishCollectCombo = 1;
		// The bonus applies only when more than one collectible fell in the same move, for example
		// 3 gives 7500. The count is zeroed below either way.
		if (destroyedCollectibles > 1) {

			AddScore (2500 * destroyedCollectibles, new Vector3 (), "-1");
		}
		// The yeti bonus works the same way at 1000 each. The counter is zeroed only inside this
		// branch, so a count of one is kept into the next move.
		if (collectedSmallYetis > 1) {

			AddScore (1000 * collectedSmallYetis, new Vector3 (), "-1");
			collectedSmallYetis = 0;
		}
		destroyedCollectibles = 0;
		doneFromTopForMove.Clear ();
		affectedEggInThisMove.Clear ();
		incrementedBlocks.Clear ();
		generateBunchCandyNo.Clear ();

		// A block can appear in sixLayerDowngraded once per hit. Each distinct block scores its
		// hit count squared times 1000, so a block listed 3 times gives 9000. tempSixLayer makes
		// sure each block is scored only once.
		if (sixLayerDowngraded.Count > 0) {

			List<BlockManager> tempSixLayer = new List<BlockManager> ();

			foreach (BlockManager _bm in sixLayerDowngraded) {

				if (!tempSixLayer.Contains (_bm)) {

					int count = 0;
					tempSixLayer.Add (_bm);
					foreach (BlockManager _bm1 in sixLayerDowngraded) {

						if (_bm == _bm1) {

							count++;
						}
					}

					AddScore (count * count * 1000, new Vector3 (), "-1");
				}
			}

			sixLayerDowngraded.Clear ();
		}

		// Rainbow objects tagged "4" stay in the list and get their sprite reset. Every other
		// non-null entry is collected and removed after the loop, because removing from a List
		// inside its own foreach throws.
		if (affected || countMove) {

			List<GameObject> toRemove = new List<GameObject> ();

			foreach (GameObject go in rainbowList) {

				if (go != null) {

					if (go.tag == "4") {

						tk2dSprite _sp = go.GetComponent<tk2dSprite> ();
						_sp.spriteId = _sp.GetSpriteIdByName ("butterflyMain");
					} else {

						toRemove.Add (go);
					}
				}
			}

			foreach (GameObject go in toRemove) {

				rainbowList.Remove (go);
			}

			toRemove.Clear ();



		}

		// Clears the panda's veryHappy animator flag so the next move starts from its normal pose.
		if (PandaCharacterContainer != null && (PandaCharacterContainer.gameObject.activeInHierarchy) && (PandaCharacterContainer.GetComponent<Animator> ().GetBool ("veryHappy"))) {
			PandaCharacterContainer.GetComponent<Animator> ().SetBool ("veryHappy", false);
		}

		// moleAttacked later picks the boss check argument and decides whether input comes back at
		// once or is locked for 3 seconds.
		bool moleAttacked = false;

		if (TotalAddedMoleHealth > 0 && isWarmHit) {

			// An objective flag that is true blocks completion. When none of the checked flags is
			// true, the level counts as complete and the mole attack below is skipped.
			if (!(objectives [0] || objectives [1] || objectives [2] ||
			    (objectives.Length > 3 && objectives [3]) ||
			    (objectives.Length > 4 && objectives [4]) ||
			    (objectives.Length > 5 && objectives [5]) ||
			    (objectives.Length > 6 && objectives [6]) ||
			    (objectives.Length > 7 && objectives [7]) ||
			    (objectives.Length > 8 && objectives [8]) ||
			    (objectives.Length > 10 && objectives [10]))) {

				gameComplete = true;

			} 
			

			if (!gameOver && !gameComplete) {

				if (healthBar != null && healthBarYellow != null) {


					// Shrinks the health bar width to the yellow bar's width over 0.5 s. The 0.6 s
					// wait lets the tween end before the glow is hidden.
					iTween.ValueTo (healthBar, iTween.Hash ("from", healthBar.GetComponent<RectTransform> ().sizeDelta.x,
						"to", healthBarYellow.GetComponent<RectTransform> ().sizeDelta.x,
						"time", 0.5f, "easetype", "linear", "onupdate", (System.Action<object>)((newVal) => {
						healthBar.GetComponent<RectTransform> ().sizeDelta = new Vector2 ((float)newVal, healthBar.GetComponent<RectTransform> ().sizeDelta.y);
					})));
					yield return new WaitForSeconds (0.6f);

					if (healthBar != null && healthBar.transform.parent != null && healthBar.transform.parent.Find ("glow-image") != null) {
						healthBar.transform.parent.Find ("glow-image").gameObject.SetActive (false);
					}
				}

				moleAttacked = true;
				// Zeroing the added health means this attack fires only once for each batch of
				// health that builds up. selectRandomBlock runs alongside the throw animation
				// without being awaited.
				TotalAddedMoleHealth = 0;

				StartCoroutine (selectRandomBlock ());

				if (!gameComplete && !gameOver) {

					MoleCharacterContainer.GetComponent<MoleAnimationController> ().PlayMoleAnimation ("Mole_Object_Throw", false);
					MoleAudio.instance.StartCoroutine ("moleobjectThrowAnim1");
				}
			}
		}

		// Handles a yeti boss whose first attack interval is 1. checkedYetiAttackForFirstMove
		// keeps this from running more than once.
		if (isSmallYetiMode && !gameOver && !gameComplete && bossAttackInterval.Count > 0 && bossAttackInterval [0] == 1 && !checkedYetiAttackForFirstMove) {

			checkedYetiAttackForFirstMove = true;
			yield return StartCoroutine (checkForBossObjectiveCompletion ());
			yield return StartCoroutine (CheckForYeti (moleAttacked));
		}

		// askedOnce is set when the completion sequence starts, so after that no move is counted
		// again.
		if (countMove && !askedOnce) {

			// Only the first tutorial stage that matches advances on a given move. Each advance
			// also suppresses the satisfaction popup for this move.
			if (helpMatchStripeWrap == 2) {

				helpMatchStripeWrap = 3;
				GetComponent<HelpMatchStripeWrap> ().StartCoroutine ("Start2");
				shouldShowSatisfaction = false;
			}  else if (helpBossStage == 3) {

				helpBossStage = 4;
				GetComponent<HelpBoss> ().StartCoroutine ("Start3");
				shouldShowSatisfaction = false;
			} else if (helpWormStage == 4) {

				helpWormStage = 5;
				GetComponent<HelpWorm> ().StartCoroutine ("Start4");
				shouldShowSatisfaction = false;
			} else if (helpPopsticleStage == 3) {

				helpPopsticleStage = 4;
				GetComponent<HelpPopsticles> ().StartCoroutine ("Start3");
				shouldShowSatisfaction = false;
			} else if (helpIceFillerStage == 4) {

				helpIceFillerStage = 5;
				GetComponent<HelpIceCreamFiller> ().StartCoroutine ("Start5");
				shouldShowSatisfaction = false;
			} else if (helpCounterObjStage == 3) {

				helpCounterObjStage = 4;
				GetComponent<HelpCounterObject> ().StartCoroutine ("Start5");
				shouldShowSatisfaction = false;
			}

			checkColumns = true;

			// Completion is checked again before moving objects and candy bags advance, so they
			// stay still once nothing is left to do.
			if (!(objectives [0] || objectives [1] || objectives [2] ||
			      (objectives.Length > 3 && objectives [3]) ||
			      (objectives.Length > 4 && objectives [4]) ||
			      (objectives.Length > 5 && objectives [5]) ||
			      (objectives.Length > 6 && objectives [6]) ||
			      (objectives.Length > 7 && objectives [7]) ||
			      (objectives.Length > 8 && objectives [8]) ||
			      (objectives.Length > 10 && objectives [10]))) {

				gameComplete = true;

			} 

			if (!gameComplete) {

				checkForOpenClose ();
				yield return StartCoroutine (checkForMovingObject ());
				yield return StartCoroutine (MoveMovingObject ());
				yield return StartCoroutine (checkForCandyBag ());
				yield return StartCoroutine (MoveCandyBag ());
			}

			/// Checking for move count if move is not -1.

			if (GamePlayUI.instance.totalMoves != -1) {

				reduceMoveCounter ();

				// Out of moves: the level is complete if no objective flag is still true,
				// otherwise the game is over.
				if (GamePlayUI.instance.moveCount <= 0) {

					// For levels whose orderNo contains 40, waits until touch is allowed again
					// before deciding the result.
					if (orderNo.Contains (40)) {
						while (!DataBaseManager.allowTouch) {
							yield return null;
						}
					}

					/// Waiting for 2 sec in last move if there is a boss objective.

					if (objectives [8] || (objectives.Length > 10 && objectives [10])) {

						yield return new WaitForSeconds (2f);
					}

					if (!(objectives [0] || objectives [1] || objectives [2] ||
					    (objectives.Length > 3 && objectives [3]) ||
					    (objectives.Length > 4 && objectives [4]) ||
					    (objectives.Length > 5 && objectives [5]) ||
					    (objectives.Length > 6 && objectives [6]) ||
					    (objectives.Length > 7 && objectives [7]) ||
					    (objectives.Length > 8 && objectives [8]) ||
					    (objectives.Length > 10 && objectives [10]))) {

						gameComplete = true;

						/// These following lines mimick the settings cross button CLICK action to disable the settings panel.

						GamePlayUI.instance.isPowerInUse = true;
						// Forces the power panel and settings panel closed. The settings panel's
						// open flag is cleared before DeactivateSettingsPanel.
						GamePlayUI.instance.HidePowerPanel ();
						if (GamePlayUI.instance.SettingsPanel.GetComponent<SettingsPanel_GamePlay> ().isPanelOpen) {
							GamePlayUI.instance.SettingsPanel.GetComponent<SettingsPanel_GamePlay> ().isPanelOpen = false;
							GamePlayUI.instance.SettingsPanel.GetComponent<SettingsPanel_GamePlay> ().DeactivateSettingsPanel ();
						}
						GamePlayUI.instance.HideSettingPanel ();

					} else {

						gameOver = true;
					}
				}
				else if (GamePlayUI.instance.moveCount == 5 || GamePlayUI.instance.moveCount == 2) {

					// The afraid animation plays only in portrait, only while the character is
					// active, and only when 5 or 2 moves remain.
					if (!gameComplete && !gameOver && OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait && GirlCharacterContainer.gameObject.activeInHierarchy) {

						GirlCharacterContainer.GetComponent<GirlAnimationController> ().PlayGirlAnimation ("Girl_Afraid", false);
					}
				}
			}

			if (bombMoves != 0) {

				CheckForBomb ();
			}

			if (infect) {

				InfectBlocks ();
			}
			// infect is recomputed from InfectedBlocks, so spreading carries on to the next move
			// only while infected blocks remain.
			infect = InfectedBlocks.Count > 0;

			if (!gameComplete) {
				/// Call for check freezed object at top and move it.
				yield return StartCoroutine (checkForFreezedObject ());
				yield return StartCoroutine (MoveSmallYeti ());
			}

			if (helpYetiStage == 5) {

				helpYetiStage = 6;
				GetComponent<HelpYeti> ().StartCoroutine ("Start4");
			}

			/// Rock like object which come after certain moves.

			if (rockInterval != 0 && (GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % rockInterval == 0) {

				yield return StartCoroutine (MoveRock ());
			}

			/// Counter Object Logic

			if (counterObjContainer.Count > 0) {

				// Walks a copy of the container. Objects that arrived from the top this move are
				// skipped.
				List<GameObject> objsToRemove = new List<GameObject> ();

				List<GameObject> counterObjContainerTemp = new List<GameObject> ();

				counterObjContainerTemp.AddRange (counterObjContainer);

				foreach (GameObject go1 in counterObjContainerTemp) {

					if (go1 != null && go1.transform.Find ("main") != null && !counterObjContainerFromTop.Contains (go1)) {

						BlockManager _bManager = GetBlockFromCandy (go1);

						// Only block types 42 through 47 hold counter objects that tick. The
						// number shown on the "main" text is the remaining count.
						if (_bManager._BlockType > 41 && _bManager._BlockType < 48) {

							EasyFontTextMesh et = go1.transform.Find ("main").GetComponent<EasyFontTextMesh> ();

							if (et != null && int.Parse (et.text) > 0) {

								// The counter is stored only as display text, so it is parsed,
								// lowered by one and written back.
								et.text = (int.Parse (et.text) - 1).ToString ();

								/// Those counter objects are destroyed whose counter object reached zero. 

								if (int.Parse (et.text) == 0) {

									// Reaching zero pauses the game until the blast and refill
									// below finish. The pause is lifted after the 0.85 s wait.
									GamePlayUI.instance.isGamePaused = true;

									Destroy (go1.transform.Find ("main").gameObject);

									go1.transform.Find ("counterObject").GetComponent<Animator> ().SetTrigger ("create_object");

									objsToRemove.Add (go1);

									AddScore (500, new Vector3 (), "-1");

									// The isCounter… flags stop a sound from replaying once set.
									// This method never clears them.
									if (!isCounterCreatedObject) {

										isCounterLaughed = true;

										StartCoroutine (PlayClip (GamePlaySounds.instance.CounterObjectAnngrySound));
									}

									iTween.ScaleTo (go1, iTween.Hash ("x", 1.5f, "y", 1.5f, "delay", 0.08f, "easeType", iTween.EaseType.linear, "time", 0.4f));
									iTween.ShakePosition (go1, iTween.Hash ("x", -0.1f, "easeType", iTween.EaseType.easeInBack, "time", 0.5f));
								} 

								else {

									// When the count drops to 1, a CounterAnim is added once. The
									// null check keeps it from being added twice.
									if (int.Parse (et.text) == 1 && go1.transform.Find ("counterObject").gameObject.GetComponent<CounterAnim> () == null) {

										go1.transform.Find ("counterObject").gameObject.AddComponent<CounterAnim> ();
									}

									Transform a = ParticleSpawner.ParticlePool.Spawn ("counter_number");
									a.transform.position = go1.transform.Find ("main").position;

									go1.transform.Find ("counterObject").GetComponent<Animator> ().SetTrigger ("laugh");

									if (!isCounterLaughed) {

										isCounterLaughed = true;

										StartCoroutine (PlayClip (GamePlaySounds.instance.CounterObjectLaughSound));
									}
								}
							}
						}
					}
				}

				counterObjContainerTemp.Clear ();

				// Gives the create and laugh animations time to play before the spent objects are
				// blasted.
				yield return new WaitForSeconds (0.3f);

				if (objsToRemove.Count > 0) {

					foreach (GameObject go2 in objsToRemove) {

						/// Blast the counter object when the counter object has reached zero.

						BlockManager _bManager = GetBlockFromCandy (go2);

						bool isBig = go2.transform.Find ("BigCounter") != null;

						// The single character at index 6 of the candy's name chooses the blast
						// particle and the big-counter generation.
						string _Number = _bManager._Candy.name.Substring (6, 1);

						if (!isBig) {

							Transform b = ParticleSpawner.ParticlePool.Spawn ("counter_" + _Number + "_blast");
							b.transform.position = go2.transform.position;
						}

						if (!isCounterSplashDone) {

							isCounterSplashDone = true;

							StartCoroutine (PlayClip (GamePlaySounds.instance.CounterObjectBlastSound));
						}

						// Clearing _Candy before recycling makes the block read as empty. Adding
						// the block and its column to the affected lists lets the refill pass
						// handle them.
						_bManager._Candy = null;

						Destroy (go2.transform.Find ("counterObject").gameObject);

						StartCoroutine (RecycleThisCandy (go2, false));

						if (!affectedBlockTemp.Contains (_bManager)) {

							affectedBlockTemp.Add (_bManager);
						}

						if (!affectedColumns.Contains (_bManager._ColumnID)) {

							affectedColumns.Add (_bManager._ColumnID);
						}

						#region Adding Former Block type number 

						// A hidden TextMesh named FormerBlockType is placed at the block's origin
						// and holds the block type as text.
						GameObject topTag = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/TextContainer1"));

						topTag.name = "FormerBlockType";

						topTag.transform.SetParent (_bManager._Block);

						topTag.GetComponent<TextMesh> ().text = _bManager._BlockType.ToString ();

						topTag.GetComponent<Renderer> ().enabled = false;

						topTag.transform.localPosition = new Vector3 (0, 0, 0);

						#endregion

						if (!gameComplete) {

							if (isBig) {

								StartCoroutine (CounterBigGeneration (_bManager, _Number));

							} else {

								StartCoroutine (CounterObjectAsPerPro (_bManager));
							}
						}
						counterObjContainer.Remove (go2);
					}

					objsToRemove.Clear ();

					yield return new WaitForSeconds (0.85f);

					// The refill starts without being awaited. Unpausing and clearing
					// isAutoMatchOn come right after it.
					StartCoroutine (CheckAllAffectedColumns ());

					GamePlayUI.instance.isGamePaused = false;

					isAutoMatchOn = false;
				}
			}

			/// Iceball Generation

			if (iceCreamFillerContainer.Count > 0 && !gameComplete) {

				/// IceCreamCreation

				if (helpIceFillerStage == 2) {

					GetComponent<HelpIceCreamFiller> ().StartCoroutine ("Start2");
					yield return new WaitForSeconds (1f);
				}

				// Candidate blocks for ice cream are type 42 through 47 holding a candy tagged 0.
				List<BlockManager> blocksToPlaceIceCream = new List<BlockManager> ();

				foreach (List<BlockManager> _temp in _BlockList) {

					foreach (BlockManager _BList in _temp) {

						if (_BList._Candy != null && _BList._BlockType > 41 && _BList._BlockType < 48 && int.Parse (_BList._Candy.tag) == 0) {

							blocksToPlaceIceCream.Add (_BList);
						}
					}
				}
				bool found = false;
				for (int i = 0; i < iceCreamFillerContainer.Count; i++) {

					GameObject tempgo = iceCreamFillerContainer [i];

					int interval = int.Parse (tempgo.transform.Find ("interval").GetComponent<TextMesh> ().text);

					// Fillers fire in round robin. The filler used is the one at previousFillerNo,
					// not the i-th one in the container. With 3 fillers and previousFillerNo at 2,
					// filler 2 fires and the index wraps to 0. Tutorial stage 2 fires on every
					// pass.
					if ((GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % interval == 0 || helpIceFillerStage == 2) {
						if (helpIceFillerStage != 2) {
						
							tempgo = iceCreamFillerContainer [previousFillerNo];
							previousFillerNo++;
							if (previousFillerNo > iceCreamFillerContainer.Count - 1) {
								previousFillerNo = 0;
							}
						}
						FillerObjectCount = previousFillerNo;
						
						tempgo.transform.Find ("IceCreamFillerMachine/orange-light").gameObject.SetActive (false);

						ShuffleGenericList (blocksToPlaceIceCream);

						// Each placement takes the first shuffled candidate and removes it, so two
						// fillers firing on the same move use different blocks. Tutorial stage 2
						// and the special level force a fixed block and a fixed type instead.
						int _IceProb = getIceCreamAsPerProb ();
						BlockManager iceBlock = null;

						if (helpIceFillerStage == 2) {
							_IceProb = 2;
							iceBlock = _BlockList [5] [4];
						} else if (UserProfile.CurrentLevel == 381 && !StaticIceFillerGenerated) {
							StaticIceFillerGenerated = true;
							_IceProb = 2;
							iceBlock = _BlockList [5] [2];
						}

						if (blocksToPlaceIceCream.Count > 0) {

							if (iceBlock == null) {
								iceBlock = blocksToPlaceIceCream [0];
								blocksToPlaceIceCream.RemoveAt (0);
							}
							found = true;
							StartCoroutine (placeIceCream (tempgo, _IceProb, iceBlock));

						}
					} else if ((GamePlayUI.instance.totalMoves - (GamePlayUI.instance.moveCount - 1)) % interval == 0) {
						iceCreamFillerContainer[FillerObjectCount].transform.Find ("IceCreamFillerMachine/orange-light").gameObject.SetActive (true);
						StartCoroutine(PlayClip (GamePlaySounds.instance.iceBagProcessDone));
						FillerObjectCount++;
						if (FillerObjectCount > iceCreamFillerContainer.Count - 1) {
							FillerObjectCount = 0;
						}
					}
				}
				// The wait and refill happen only when ice cream was actually placed.
				if (found) {
					yield return new WaitForSeconds (2.5f);
					yield return StartCoroutine(CheckAllAffectedColumns ());
				}
			}

			/// Check for any objectives, above completion.

			if (!gameOver && !gameComplete) {

				// Objective 8 runs the mole boss check and objective 10 runs the yeti boss check.
				// Only one of them runs, and neither runs once the game has ended.
				if (objectives.Length > 8 && objectives [8]) {

					yield return StartCoroutine (checkForBossObjectiveCompletion ());

					yield return StartCoroutine (CheckForMole (moleAttacked));

				} else if (objectives.Length > 10 && objectives [10]) {

					yield return StartCoroutine (checkForBossObjectiveCompletion ());

					yield return StartCoroutine (CheckForYeti (moleAttacked));

				}
			}

			// Interval strings are either one number or a list separated by '/'. Any string longer
			// than 2 characters is read as a list. For "3/5/4", spawning happens when elapsed % 3
			// == 0, and then "3/" is removed, leaving "5/4" for later.
			bool addedFromAddMove = false;
			if (topMovingObjId.Count > 0) {

				List<int> idsToGenerate = new List<int> ();

				for (int i = 0; i < topMovingObjId.Count; i++) {

					List<int> objectiveIntervalInList = new List<int> ();
					bool containsMultiple = false;
					if (topMovingObjInterval [i].Length > 2) {
						objectiveIntervalInList = topMovingObjInterval [i].Split ('/').Select (int.Parse).ToArray ().ToList ();
						containsMultiple = true;
					} else {
						objectiveIntervalInList.Add (int.Parse (topMovingObjInterval [i]));
					}

					if ((GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % objectiveIntervalInList [0] == 0) {

						if (containsMultiple) {
							topMovingObjInterval [i] = topMovingObjInterval [i].Remove (0, objectiveIntervalInList [0].ToString ().Length + 1);
						}
						idsToGenerate.Add (i);

					} else if (movingUpObjectList.Count == 0 && movingDownObjectList.Count == 0 && !addedFromAddMove) {
						if (topMovingObjAddMove [i] != 0) {

							if (topMovingObjAddCounter [i] == 0) {
								addedFromAddMove = true;
								idsToGenerate.Add (i);
								topMovingObjAddCounter [i] = topMovingObjAddMove [i];
							} else {
								topMovingObjAddCounter [i]--;
							}
						}
					} else {
						topMovingObjAddCounter [i] = topMovingObjAddMove [i];
					}
				}

				if (idsToGenerate.Count > 0) {

					List<List<BlockManager>> normalBalloon = new List<List<BlockManager>> ();
					// Groups eligible blocks (type 42–47, candy tag 0) by row, top row first.
					// Spawns use up the first row group, shuffled, before moving to the next.
					for (int j = 0; j < TotalRowCount; j++) {

						List<BlockManager> tempList = new List<BlockManager> ();

						for (int k = 0; k < TotalColumnCount; k++) {

							if (_BlockList [j] [k]._BlockType > 2) {

								BlockManager _bm = _BlockList [j] [k];
								if (_bm._Candy != null && _bm._Candy.tag == "0" && _bm._BlockType > 41 && _bm._BlockType < 48) {

									tempList.Add (_bm);
								}
							}
						}

						if (tempList.Count > 0) {
							normalBalloon.Add (tempList);
						}
					}



					List<int> doneIDs = new List<int> ();

					foreach (int index in idsToGenerate) {

						if (normalBalloon.Count > 0) {

							List<BlockManager> curruntList = normalBalloon [0];

							ShuffleGenericList (curruntList);

							// When an id's remaining count reaches zero, the id is recorded. After
							// the loop, its entries are removed from the parallel id, count and
							// interval lists, so removal doesn't shift indexes during the loop.
							topMovingObjCount [index]--;

							if (topMovingObjCount [index] == 0) {

								doneIDs.Add (topMovingObjId [index]);
							}

							MatchIndicator.instance.StopHint ();
							// The hint is stopped and input is locked while the object enters from
							// outside. The id is passed one-based.
							InputController.instance.DisableInput ();
							yield return StartCoroutine (robotFromOutSide (curruntList [0], topMovingObjId [index] + 1, false));
							yield return new WaitForSeconds (0.5f);
							GenerateMovingObj (curruntList [0]._Candy, topMovingObjId [index] + 1, true, false);

							if (!affectedBlockTemp.Contains (curruntList [0])) {
								affectedBlockTemp.Add (curruntList [0]);
							}

							curruntList.RemoveAt (0);
							if(curruntList.Count == 0)
								normalBalloon.RemoveAt (0);
						}
					}



					foreach (int val in doneIDs) {

						int _index = topMovingObjId.IndexOf (val);
						topMovingObjId.RemoveAt (_index);
						topMovingObjCount.RemoveAt (_index);
						topMovingObjInterval.RemoveAt (_index);
					}
				}
			}

			// Mirrors the top pass, but the row groups are collected bottom row first and the true
			// flag makes the object enter from below.
			if (bottomMovingObjId.Count > 0) {


				List<int> idsToGenerate = new List<int> ();

				for (int i = 0; i < bottomMovingObjId.Count; i++) {

					List<int> objectiveIntervalInList = new List<int> ();
					bool containsMultiple = false;
					if (bottomMovingObjInterval [i].Length > 2) {
						objectiveIntervalInList = bottomMovingObjInterval [i].Split ('/').Select (int.Parse).ToArray ().ToList ();
						containsMultiple = true;
					} else {
						objectiveIntervalInList.Add (int.Parse (bottomMovingObjInterval [i]));
					}

					if ((GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % objectiveIntervalInList [0] == 0) {

						if (containsMultiple) {
							bottomMovingObjInterval [i] = bottomMovingObjInterval [i].Remove (0, objectiveIntervalInList [0].ToString ().Length + 1);
						}
						idsToGenerate.Add (i);

					} else if (movingUpObjectList.Count == 0 && movingDownObjectList.Count == 0 && !addedFromAddMove) {
						if (bottomMovingObjAddMove [i] != 0) {

							if (bottomMovingObjAddCounter [i] == 0) {
								addedFromAddMove = true;
								idsToGenerate.Add (i);
								bottomMovingObjAddCounter [i] = bottomMovingObjAddMove [i];
							} else {
								bottomMovingObjAddCounter [i]--;
							}
						}
					} else {
						bottomMovingObjAddCounter [i] = bottomMovingObjAddMove [i];
					}

				}

				if (idsToGenerate.Count > 0) {

					List<List<BlockManager>> normalBalloon = new List<List<BlockManager>> ();
					for (int j = TotalRowCount - 1; j >= 0; j--) {

						List<BlockManager> tempList = new List<BlockManager> ();

						for (int k = 0; k < TotalColumnCount; k++) {

							if (_BlockList [j] [k]._BlockType > 2) {

								BlockManager _bm = _BlockList [j] [k];
								if (_bm._Candy != null && _bm._Candy.tag == "0" && _bm._BlockType > 41 && _bm._BlockType < 48) {

									tempList.Add (_bm);
								}
							}
						}

						if (tempList.Count > 0) {
							normalBalloon.Add (tempList);
						}
					}

					List<int> doneIDs = new List<int> ();

					foreach (int index in idsToGenerate) {

						if (normalBalloon.Count > 0) {

							List<BlockManager> curruntList = normalBalloon [0];
							ShuffleGenericList (curruntList);

							bottomMovingObjCount [index]--;

							if (bottomMovingObjCount [index] == 0) {

								doneIDs.Add (bottomMovingObjId [index]);
							}
							MatchIndicator.instance.StopHint ();
							InputController.instance.DisableInput ();
							yield return StartCoroutine (robotFromOutSide (curruntList [0], bottomMovingObjId [index] + 1, true));
							yield return new WaitForSeconds (0.5f);
							GenerateMovingObj (curruntList [0]._Candy, bottomMovingObjId [index] + 1, true, true);

							if (!affectedBlockTemp.Contains (curruntList [0])) {
								affectedBlockTemp.Add (curruntList [0]);
							}
							curruntList.RemoveAt (0);
							if(curruntList.Count == 0)
								normalBalloon.RemoveAt (0);

						}
					}



					foreach (int val in doneIDs) {

						int _index = bottomMovingObjId.IndexOf (val);
						bottomMovingObjId.RemoveAt (_index);
						bottomMovingObjCount.RemoveAt (_index);
						bottomMovingObjInterval.RemoveAt (_index);
					}

				}
			}

			// Anything touched by spawns or counters is resolved for matches first, then its
			// columns are refilled. Both steps are awaited.
			if (affectedBlockTemp.Count > 0) {

				yield return StartCoroutine (UpdateMatchBlocks (0, false, 0));

				yield return StartCoroutine (CheckAllAffectedColumns (true));
			}

			// Row swipe lights count down to the swipe. With interval 4: index 1 lights one lamp,
			// index 2 lights two, index 3 turns them off and starts blinking and the air blow, and
			// index 0 swipes.
			if (MovingMode == 0) {

				if (swipeRowId.Count > 0) {

					List<int> Rowlist = new List<int> ();
					List<int> Direction = new List<int> ();
					List<int> RowToStartAirBlow = new List<int> ();

					for (int i = 0; i < swipeRowInterval.Count; i++) {

						int index = (GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % swipeRowInterval [i];
						if (index == 0) {


							// StopCoroutine by name stops only coroutines started by that name,
							// which is how airBlowRow is started below. Leftover lightingAnim
							// children are destroyed before the swipe.
							StopCoroutine ("airBlowRow");
							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingRow" + swipeRowId [i]);

							for (int j = 1; j < 5; j++) {
								if (mainObject.Find ("lightingAnim" + j) != null) {
									Destroy (mainObject.Find ("lightingAnim" + j).gameObject);
								}
							}

							Rowlist.Add (swipeRowId [i]);
							Direction.Add (swipeRowDirection [i]);

						} else if (swipeRowInterval [i] - index == 1) {
							RowToStartAirBlow.Add (swipeRowId [i]);
							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingRow" + swipeRowId [i]);
							mainObject.Find ("light1").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light2").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light3").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light4").GetComponent<tk2dSprite> ().SetSprite ("light-disable");

							StartCoroutine (lightBlinkAnim (mainObject));

						} else if (swipeRowInterval [i] - index == 2) {
							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingRow" + swipeRowId [i]);
							mainObject.Find ("light1").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
							mainObject.Find ("light2").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
							mainObject.Find ("light3").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light4").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
						} else if (swipeRowInterval [i] - index == 3) {
							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingRow" + swipeRowId [i]);
							mainObject.Find ("light1").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
							mainObject.Find ("light2").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light3").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light4").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
						} else if (swipeRowInterval [i] - index == 3) {
							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingRow" + swipeRowId [i]);
							mainObject.Find ("light1").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light2").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light3").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light4").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
						}
					}

					foreach (int row in RowToStartAirBlow) {

						StartCoroutine ("airBlowRow", row);
					}

					// All four lights turn on during the swipe and turn off once SwipeRows
					// finishes.
					if (Rowlist.Count > 0) {

						foreach (int row in Rowlist) {

							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingRow" + row);
							mainObject.Find ("light1").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
							mainObject.Find ("light2").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
							mainObject.Find ("light3").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
							mainObject.Find ("light4").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
						}

						yield return StartCoroutine (SwipeRows (Rowlist, Direction));
	
						foreach (int row in Rowlist) {

							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingRow" + row);
							mainObject.Find ("light1").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light2").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light3").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light4").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
						}
					}
				}

				// Column swipes follow the same light countdown as rows, using the column lists
				// and airBlowCol.
				if (swipeColId.Count > 0) {

					List<int> Collist = new List<int> ();
					List<int> Direction = new List<int> ();
					List<int> ColToStartAirBlow = new List<int> ();

					for (int i = 0; i < swipeColInterval.Count; i++) {

						int index = (GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % swipeColInterval [i];
						if (index == 0) {

							StopCoroutine ("airBlowCol");
							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingCol" + swipeColId [i]);

							for (int j = 1; j < 5; j++) {
								if (mainObject.Find ("lightingAnim" + j) != null) {
									Destroy (mainObject.Find ("lightingAnim" + j).gameObject);
								}
							}

							Collist.Add (swipeColId [i]);
							Direction.Add (swipeColDirection [i]);

						} else if (swipeColInterval [i] - index == 1) {
							ColToStartAirBlow.Add (swipeColId [i]);
							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingCol" + swipeColId [i]);
							mainObject.Find ("light1").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light2").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light3").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light4").GetComponent<tk2dSprite> ().SetSprite ("light-disable");

							StartCoroutine (lightBlinkAnim (mainObject));
						} else if (swipeColInterval [i] - index == 2) {
							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingCol" + swipeColId [i]);
							mainObject.Find ("light1").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
							mainObject.Find ("light2").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
							mainObject.Find ("light3").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light4").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
						} else if (swipeColInterval [i] - index == 3) {
							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingCol" + swipeColId [i]);
							mainObject.Find ("light1").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
							mainObject.Find ("light2").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light3").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light4").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
						} else if (swipeColInterval [i] - index == 3) {
							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingCol" + swipeColId [i]);
							mainObject.Find ("light1").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light2").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light3").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light4").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
						}
					}

					foreach (int col in ColToStartAirBlow) {

						StartCoroutine ("airBlowCol", col);
					}

					if (Collist.Count > 0) {

						foreach (int col in Collist) {

							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingCol" + col);
							mainObject.Find ("light1").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
							mainObject.Find ("light2").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
							mainObject.Find ("light3").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
							mainObject.Find ("light4").GetComponent<tk2dSprite> ().SetSprite ("light-enable");
						}

						yield return StartCoroutine (SwipeColomns (Collist, Direction));

						foreach (int col in Collist) {

							Transform mainObject = GameProcess.instance.gameBoard.transform.Find ("lightingCol" + col);
							mainObject.Find ("light1").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light2").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light3").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
							mainObject.Find ("light4").GetComponent<tk2dSprite> ().SetSprite ("light-disable");
						}
					}
				}
			}
				
			/// This block will execute only if there is something in list. Pops, Pops to top objective

			/// Generate new candies at top.

			if (topCounts.Count > 0) {

				// If every top count is zero and nothing is waiting to fall, the top lists are
				// cleared and no more objects are queued.
				bool col = true;

				for (int i = 0; i < topCounts.Count; i++) {

					if (topCounts [i] != 0) {

						col = false;
						break;
					}
				}

				if (col && fromTopIdToFall.Count == 0) {

					topNo.Clear ();
					topCounts.Clear ();
					topInterval.Clear ();
				}
				else {
					// The clock here is elapsed moves plus one. With totalMoves 20 and moveCount
					// 15 it is 6, so an interval of 3 queues the entry.
					newCandyCounter = GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount + 1;
					for (int i = 0; i < topCounts.Count; i++) {
						
						List<int> objectiveIntervalInList = new List<int>();
						bool containsMultiple = false;
						if (topInterval [i].ToString ().Length > 2) {
							objectiveIntervalInList = topInterval [i].Split ('/').Select (int.Parse).ToArray ().ToList ();
							containsMultiple = true;
						} else {
							objectiveIntervalInList.Add (int.Parse (topInterval [i]));
						}

						// fromTopIdToFall holds indexes into topNo. An entry is queued only if it
						// isn't already waiting. Types 62, 63 and 79 are never queued here.
						if (newCandyCounter % objectiveIntervalInList [0] == 0 && !fromTopIdToFall.Contains (i) && topNo [i] != 62 && topNo [i] != 63 && topNo [i] != 79) {


							if (containsMultiple) {

								topInterval [i] = topInterval [i].Remove (0, objectiveIntervalInList [0].ToString ().Length + 1);
							}

							// For types in FromToMultipleObjIndexes, the same index is queued as
							// many times as the matching topCounter value says.
							if (FromToMultipleObjIndexes.Contains (topNo [i]) && topCounter.Count > 0) {


								int totalTimes = topCounterId.IndexOf (topNo [i]);

								for (int j = 0; j < int.Parse (topCounter [totalTimes]); j++) {
									fromTopIdToFall.Add (i);
								}
							} else 
								fromTopIdToFall.Add (i);
						}
					}
				}

				if (orderNo.Contains (45)) {

					if (candyBagToBringForceFully.Count > 0) {

						// Candy bags to bring are looked up at topNo value i + 70 and put at the
						// front of the fall queue.
						foreach (int i in candyBagToBringForceFully) {

							int mainIndex = topNo.IndexOf (i + 70);
							fromTopIdToFall.Insert (0, mainIndex);
						}
						candyBagToBringForceFully.Clear ();
					} else if (CandybagContainer.Count <= 0) {

						for (int i = 0; i < topNo.Count; i++) {

							// The Mathf.Clamp comparison is a range test for 71 to 77. When no
							// candy bag is on the board, the first such entry with count left
							// moves to the front of the queue.
							if (topNo [i] == Mathf.Clamp (topNo [i], 71, 77) && topCounts [i] > 0) {

								fromTopIdToFall.Remove (topNo.IndexOf (topNo [i]));
								fromTopIdToFall.Insert (0, topNo.IndexOf (topNo [i]));
								bringCandybagForcefully = true;
								break;
							}
						}
					}
				}
			}

			bugsNotToReset.Clear ();

			/// Save Mechanism, sweet show on good move count in turn.

			if (!gameOver && shouldShowSatisfaction && !(bool)transform.Find ("noPossibleMove_en(Clone)") && !(bool)transform.Find ("noPossibleMove(Clone)") && !(bool)transform.Find ("fiveMoveTxt_en(Clone)") && !(bool)transform.Find ("fiveMoveTxt(Clone)")) {

				// A value above 6 from 1 to 10 happens about 4 times in 9. More than 7 matches
				// always shows level 3. 6–7 matches show level 2 at that chance, otherwise 3. 4–5
				// matches show level 1, otherwise 2. 3 or fewer show nothing.
				float Percentage = UnityEngine.Random.Range (1f, 10f);


				if (matches > 7) {

					StartCoroutine (showSatisfaction (3));
				} else if (matches > 5) {
					if (Percentage > 6) {
						StartCoroutine (showSatisfaction (2));
					} else {
						StartCoroutine (showSatisfaction (3));
					}
				} else if (matches > 3) {
					if (Percentage > 6) {
						StartCoroutine (showSatisfaction (1));
					} else {
						StartCoroutine (showSatisfaction (2));
					}
				}
			}

			matches = 0;
		}

		// Setting gameOver to false makes completion win over a game over. askedOnce makes this
		// branch run once. The Timer coroutine is stopped by name.
		if (gameComplete && !askedOnce) {

			/// askedOnce ensures that game complete occur only once.

			gameOver = false;
			askedOnce = true;

			InputController.instance.DisableInput ();

			StopCoroutine ("Timer");
			StartCoroutine (SugerCrush ());
		} else {

			if (!GamePlayUI.instance.isGamePaused) {

				/// Call the power place after a series of action is performed on the board. This thing is called only if the object is selected from the trophy selection page.

				if (shouldCallTrophyPowers) {

					// Only the first trophy power marked free is checked. If the board has too few
					// normal blocks, the flag stays set and placement is tried again after a later
					// move.
					foreach (PowerDetails item in GameProcess.instance.TrophyPowerDetails) {

						if (item.isGetFreePower == true) {

							if (GetNoramalBlockCounts () >= TotalTrophyPowers ()) {

								shouldCallTrophyPowers = false;
								yield return StartCoroutine ("PlaceTrophyPowers");
							}
							break;
						}
					}
				}

				/// The power ups are placed for following conditions. The first, the power was selected in the page and being called first time.
				/// The second, the power is previously placed having children childcount > 0.

				if (shouldCallBoostPowers) {

					print ("in shouldCallBoostPowers");

					bool isPowerSelectedFromBoost = false;
					foreach (PowerDetails item in GameProcess.instance.powerDetails) {

						if (item.isUsed || item.isGetFreePower) {
							isPowerSelectedFromBoost = true;
							break;
						}
					}

					int normalCandyCounts = 0;
					foreach (List<BlockManager> list in _BlockList) {
						foreach (BlockManager item in list) {
							if (item != null && item._Candy != null &&
							    item._BlockType > 41 && item._BlockType < 48 &&
							    item._Candy.tag == "0") {
								normalCandyCounts++;
							}
						}
					}
					// Fewer than 5 normal candies leaves shouldCallBoostPowers set, so placement
					// waits for a later move.
					if (normalCandyCounts < 5) {

						isPowerSelectedFromBoost = false;
						shouldCallBoostPowers = true;
					}

					if (isPowerSelectedFromBoost) {
						shouldCallBoostPowers = false;

						yield return StartCoroutine ("PlaceSelectedBoostPowers");
					}
				}

				// After a mole attack while the game is still running, the board is not reset and
				// input stays locked for 3 seconds. Otherwise the board resets and input is
				// enabled.
				if (!moleAttacked || gameOver) {

					/// Reset Board logic.

					ResetBoard ();

					InputController.instance.EnableInput ();

					InputController.instance.EnableInput ();

				} else if (moleAttacked) {

					InputController.instance.DisableInputForDelay(3f);

				}

				if (!gameOver) {
					MatchIndicator.instance.StartHint ();
				}
			}
		}

		// While added health remains, the red bar snaps to the current width. Otherwise it tweens
		// down to the health bar over 0.5 s, and the 0.6 s wait lets it finish.
		if (healthBar != null) {

			healthBarYellow.SetActive (false);

			if (TotalAddedMoleHealth > 0) {
				healthBarRed.GetComponent<RectTransform> ().sizeDelta = healthBar.GetComponent<RectTransform> ().sizeDelta;

				if (healthBar != null && healthBar.transform.parent != null && healthBar.transform.parent.Find ("glow-image") != null) {
					healthBar.transform.parent.Find ("glow-image").gameObject.SetActive (false);
				}
			} else {
				healthBarRed.SetActive (true);

				iTween.ValueTo (healthBarRed, iTween.Hash ("from", healthBarRed.GetComponent<RectTransform> ().sizeDelta.x,
					"to", healthBar.GetComponent<RectTransform> ().sizeDelta.x,
					"time", 0.5f, "easetype", "linear", "onupdate", (System.Action<object>)((newVal) => {
					healthBarRed.GetComponent<RectTransform> ().sizeDelta = new Vector2 ((float)newVal, healthBarRed.GetComponent<RectTransform> ().sizeDelta.y);
				})));
				yield return new WaitForSeconds (0.6f);

				if (healthBar != null && healthBar.transform.parent != null && healthBar.transform.parent.Find ("glow-image") != null) {
					healthBar.transform.parent.Find ("glow-image").gameObject.SetActive (false);
				}
			}
		}

		// Auto-match is cleared unless the game is over.
		if (!gameOver) { 
			isAutoMatchOn = false;
		}

		GetEntireLineBlockList.Clear ();
	}

}
