/*
 * Places power-up rewards on the board at the start of a level and runs the per-second level
 * timer. callPlaceboostPower first runs the trophy phase (CallPlaceTrophyBoostPowers, then
 * PlaceTrophyPowers) and, once that finishes, the boost phase (PlaceSelectedBoostPowers), which
 * may call OnRocketPopPower. Both phases choose target blocks from a shuffled list built by
 * GetNormalBlocks, and both set DataBaseManager.allowTouch to false while they run. Timer
 * reschedules itself once a second through its string name, so startTimer and stopTimer can find
 * it with StopCoroutine. It counts down time-mode levels and also drives the row and column swipes
 * of moving levels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin;
using LannoLin.Controllers;

public partial class GamePlay : MonoBehaviour
{

		/* ********************
	 * METHODS
	 * 
	 */

		List<BlockManager> GetNormalBlocks ()
		{
				// Collects, across every inner list of _BlockList, the blocks whose type is 42
				// through 47, that hold a candy, and whose candy tag is "0"; the result is empty
				// when none match.
				List<BlockManager> normalBlocks = new List<BlockManager> ();
				foreach (List<BlockManager> listBlock in _BlockList) {
						foreach (BlockManager item in listBlock) {
								// The null checks come first so that a missing block or candy is
								// skipped and the tag is never read on a null candy.
								if (item != null && item._BlockType > 41 && item._BlockType < 48 && item._Candy != null && item._Candy.tag == "0") {
										normalBlocks.Add (item);
								}
						}
				}
				return normalBlocks;
		}

		/// <summary>
		/// Looks only at the first trophy entry flagged as a free power; it either places every
		/// trophy power now or sets shouldCallTrophyPowers to true.
		/// </summary>
		IEnumerator CallPlaceTrophyBoostPowers ()
		{
				print ("in powerhide  power ....Trophy  ");
				foreach (PowerDetails item in GameProcess.instance.TrophyPowerDetails) {
						if (item.isGetFreePower) {
								// The powers are placed only when the value from
								// GetNoramalBlockCounts is at least the number of grants;
								// otherwise the flag is left set for another caller to act on.
								if (GetNoramalBlockCounts () >= TotalTrophyPowers ()) {
										shouldCallTrophyPowers = false;//need to be diabled
										// Yielding on the started coroutine makes this method, and
										// so CallPlaceSelectedBoostPowers, wait until the whole
										// trophy animation ends.
										yield return StartCoroutine ("PlaceTrophyPowers");
								} else {
										shouldCallTrophyPowers = true;
								}
								// The break stops the loop after the first free-power entry,
								// whichever branch ran; when no entry has isGetFreePower, nothing
								// runs and shouldCallTrophyPowers is left unchanged.
								break;
						}
				}
		}

		/// <summary>
		/// Adds up GetFreePowerCount over the trophy entries flagged as free powers; for example,
		/// counts of 2 and 3 give 5.
		/// </summary>
		int TotalTrophyPowers ()
		{
				int count = 0;
				foreach (PowerDetails item in GameProcess.instance.TrophyPowerDetails) {
						if (item.isGetFreePower) {
								// The loop adds one per pass, so a count of zero or below adds
								// nothing to the total.
								for (int i = 0; i < item.GetFreePowerCount; i++) {
										count++;
								}
						}
				}
				return count;
		}

		/// <summary>
		/// Dims the scene behind the trophy intro for about 2.5 seconds and then removes the
		/// overlay.
		/// </summary>
		IEnumerator BlackBgAnimForTrophy ()
		{
				GameObject BlackBg = Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBg")) as GameObject;
				BlackBg.transform.SetParent (transform);
				Color col = BlackBg.GetComponent<SpriteRenderer> ().color;
				// Only alpha changes, to 0.7, so the prefab's own tint is kept.
				col = new Color (col.r, col.g, col.b, 0.7f);
				BlackBg.GetComponent<SpriteRenderer> ().color = col;

				// FadeFrom animates from alpha 0 up to the 0.7 set above over 0.2 s; the 2.2 s
				// wait holds the dim while the trophy shows.
				iTween.FadeFrom (BlackBg, iTween.Hash ("alpha", 0.0f, "time", 0.2f, "easeType", iTween.EaseType.linear));
				yield return new WaitForSeconds (2.2f);
				// The 0.3 s wait matches the fade-out time, so the object is destroyed only after
				// it has turned fully clear.
				iTween.FadeTo (BlackBg, iTween.Hash ("alpha", 0.0f, "time", 0.3f, "easeType", iTween.EaseType.linear));
				yield return new WaitForSeconds (0.3f);
				Destroy (BlackBg);
		}

		/// <summary>
		/// Runs in two phases: the first builds hidden power sprites paired with their target
		/// blocks, and the second shows them all and sends each one flying to its block.
		/// </summary>
		IEnumerator PlaceTrophyPowers ()
		{
				if (GameProcess.instance.TrophyPowerDetails.Count > 0) {
						// Touch stays off from here until the end of the method; when
						// TrophyPowerDetails is empty, the method changes nothing.
						DataBaseManager.allowTouch = false;
						yield return new WaitForSeconds (1.0f);
						List<BlockManager> NormalBlocks = GetNormalBlocks ();

						if (NormalBlocks.Count > 0) {
								// Shuffling spreads the rewards over random board positions,
								// because BlockIndex then walks the list in order.
								ShuffleGenericList<BlockManager> (NormalBlocks);
								int BlockIndex = 0;
								List<BlockManager> TargetBlock = new List<BlockManager> ();
								List<int> CandyNos = new List<int> ();


								// This is started without a yield, so the overlay fades in while
								// the trophy intro below plays.
								StartCoroutine ("BlackBgAnimForTrophy");// make black opaque

								/** trophy intro ********/
								string trophyName = Singleton<TrophyTournamentManager>.Instance.GetCurrentTrophyNO (false) + "";

								// Within the pooled intro, only the child of golden_trophy/Trophy
								// whose name equals the current trophy number is switched on;
								// every other child is hidden.
								Transform crown_intro = ParticleSpawner.ParticlePool.Spawn ("crown_intro_NEW");
								Transform trophy = crown_intro.Find ("golden_trophy/Trophy");
								foreach (Transform item in trophy) {
										if (trophyName == item.name) {
												item.gameObject.SetActive (true);
										} else {
												item.gameObject.SetActive (false);
										}
								}
								StartCoroutine (PlayClip (GamePlaySounds.instance.Trophy_appear_1, 0.0f));
								// The negative z places the intro in front of the board.
								crown_intro.position = new Vector3 (0.0f, -1.3f, -5.0f);
								yield return new WaitForSeconds (1.1f);
								StartCoroutine (PlayClip (GamePlaySounds.instance.Power_Display_Sound_2, 0.0f));
								/** trophy intro end ****/
								List<Transform> powerContainer = new List<Transform> ();
								// Phase one: each free-power entry produces one pass per grant.
								foreach (PowerDetails powerItem in GameProcess.instance.TrophyPowerDetails) {
										if (powerItem.isGetFreePower) {
												for (int i = 0; i < powerItem.GetFreePowerCount; i++) {
														// The candy colour number is the single digit at
														// index 6 of the candy's name, so a name shorter
														// than seven characters makes Substring throw.
														int candyNo = int.Parse (NormalBlocks [BlockIndex]._Candy.name.Substring (6, 1));
														string candyName = NormalBlocks [BlockIndex]._Candy.name;
														Transform powerAnim = null;

														// Ids 13, 14, 6 and 7 each spawn a "Power-6" sprite
														// under the grandparent transform; id 13 picks an up
														// or side stripe at random, because Random.Range(1,
														// 3) on ints returns 1 or 2.
														if (powerItem.power_id == 13) {
																int randomPower = UnityEngine.Random.Range (1, 3);
																powerAnim = ParticleSpawner.ParticlePool.Spawn ("Power-6");
																powerAnim.SetParent (transform.parent.parent);
				
																if (randomPower == 1) {
																		powerAnim.GetComponent<tk2dSprite> ().SetSprite (candyName + "_Stripe_Up");
																
																} else {
																		powerAnim.GetComponent<tk2dSprite> ().SetSprite (candyName + "_Stripe_Side");
																}
																// The tag carries the power type (1 or 2 for
																// stripes, 3 for wrapper, 5 for wrapper plus, 4 for
																// butterfly), and phase two reads it back with
																// int.Parse.
																powerAnim.tag = randomPower + "";
														} else if (powerItem.power_id == 14) {
																powerAnim = ParticleSpawner.ParticlePool.Spawn ("Power-6");
																powerAnim.SetParent (transform.parent.parent);
				
																powerAnim.GetComponent<tk2dSprite> ().SetSprite (candyName + "_Wrapper");
																powerAnim.tag = "3";
														} else if (powerItem.power_id == 6) {
																powerAnim = ParticleSpawner.ParticlePool.Spawn ("Power-6");
																powerAnim.SetParent (transform.parent.parent);
				
																powerAnim.GetComponent<tk2dSprite> ().SetSprite (candyName + "_Wrapper_Plus");
																powerAnim.tag = "5";
														} else if (powerItem.power_id == 7) {

																powerAnim = ParticleSpawner.ParticlePool.Spawn ("Power-6");
																powerAnim.SetParent (transform.parent.parent);
				
																powerAnim.GetComponent<tk2dSprite> ().SetSprite ("butterflyMain");
																powerAnim.tag = "4";
														} else if (powerItem.power_id == 15) {
																// Ids 15, 16 and 17 add 1, 3 or 5 moves through the
																// UI and spawn no sprite, so they use no block and
																// leave BlockIndex unchanged.
																StartCoroutine (GamePlayUI.instance.MovesAddAnimation (false, true, 1));

														} else if (powerItem.power_id == 16) {
																StartCoroutine (GamePlayUI.instance.MovesAddAnimation (false, true, 3));
														} else if (powerItem.power_id == 17) {
																StartCoroutine (GamePlayUI.instance.MovesAddAnimation (false, true, 5));
														}
														// Only grants that spawned a sprite record a target,
														// which keeps powerContainer, TargetBlock and
														// CandyNos the same length and in the same order.
														if (powerAnim != null) {
																// The x offset is a random int from -55 to 54, so
																// the sprites start spread out along one row.
																powerAnim.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (UnityEngine.Random.Range (-55, 55), -50.0f, -600.0f); 
																powerAnim.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
																powerAnim.GetComponent<tk2dSprite> ().scale = (Vector3.one * 100);
																CandyNos.Add (candyNo);
																TargetBlock.Add (NormalBlocks [BlockIndex]);
																// The sprite stays hidden until phase two, so all of
																// them appear together.
																powerAnim.gameObject.SetActive (false);
						
																powerContainer.Add (powerAnim);
						
																BlockIndex++;
														}
												}
										}
								}


								// Phase two: powerCount is raised before it is used, so powerCount
								// - 1 indexes the target and candy number recorded with the same
								// sprite.
								int powerCount = 0;
								foreach (Transform item in powerContainer) {
										powerCount++;
						
										BlockManager b = TargetBlock [powerCount - 1];
										int candyNo = CandyNos [powerCount - 1];
										Transform powerAnim = item;
										powerAnim.gameObject.SetActive (true);
										powerAnim.localScale = new Vector3 (1, 1, 1);


										// The trail component is added here for each sprite;
										// startAnimation gets the start and end positions, the
										// target block, the power type taken from the tag, and the
										// candy number.
										powerAnim.gameObject.AddComponent<SlerpTestPinkWormTrail> ();
					
										powerAnim.GetComponent<SlerpTestPinkWormTrail> ().startAnimation (powerAnim.position, b._Candy.transform.position, b, int.Parse (powerAnim.tag), candyNo);
										StartCoroutine (PlayClip (GamePlaySounds.instance.Power_UpSide_Whoosh_Sound_1, 0.3f));

								}

								// After 1.3 s the intro is returned to the pool and placed back
								// under the pool root.
								yield return new WaitForSeconds (1.3f);
								ParticleSpawner.ParticlePool.Despawn (crown_intro, 0.001f);
								crown_intro.SetParent (ParticleSpawner.PartiplePoolRoot);
						}
						// This short pause runs even when no normal block was found, before touch
						// is turned back on.
						yield return new WaitForSeconds (0.2f);
						DataBaseManager.allowTouch = true;
				}
		}

		/// <summary>
		/// Public entry point that runs the trophy phase and then the boost phase in one coroutine.
		/// </summary>
		public void callPlaceboostPower ()
		{
				StartCoroutine (CallPlaceSelectedBoostPowers ());
		}

		IEnumerator CallPlaceSelectedBoostPowers ()
		{
				// The yield makes the boost powers wait until the trophy powers finish.
				yield return StartCoroutine (CallPlaceTrophyBoostPowers ());
				print ("in powerhide  power .... Boost");
				// The boost phase is started only when this object is still active and at least
				// one power is marked as bought or free.
				if (this.gameObject != null && this.gameObject.activeSelf) {
						var a = false;
						foreach (var item in GameProcess.instance.powerDetails) {
								if (item.isUsed || item.isGetFreePower) {
										a = true;
								}
						}
						if (a) {
								StartCoroutine ("PlaceSelectedBoostPowers");
						}


				}
		}

		/// <summary>
		/// Places every boost power that was bought or granted free, then saves the user data and
		/// turns touch back on.
		/// </summary>
		IEnumerator PlaceSelectedBoostPowers ()
		{
				DataBaseManager.allowTouch = false;
				yield return new WaitForSeconds (1.0f);
				List<BlockManager> NormalBlocks = GetNormalBlocks ();



				// If no block has a candy tagged "0", any candy on a block of type 42 to 47 is
				// used, so placement still gets targets.
				if (NormalBlocks.Count == 0) {	//when boost power exceed size of normal candy
						foreach (List<BlockManager> listBlock in _BlockList) {
								foreach (BlockManager item in listBlock) {
										if (item != null && item._BlockType > 41 && item._BlockType < 48 && item._Candy != null) {
												NormalBlocks.Add (item);
										}
								}
						}
				}

				if (NormalBlocks.Count > 0) {

						// When no target exists at all, the loop below is skipped, but the user
						// data is still saved.
						ShuffleGenericList<BlockManager> (NormalBlocks);
						int BlockIndex = 0;
						foreach (PowerDetails powerItem in GameProcess.instance.powerDetails) {
			
								if (powerItem.isUsed || powerItem.isGetFreePower) {

										bool isNotFreePower = true;
										bool isAssingReward = false;
										// GetFreePowerCount is decremented inside this loop, so
										// the bound is read once before it runs. With isUsed true and a
										// count of 1, pass 0 places the bought power, pass 1
										// places the free one and drops the count to 0, and the
										// loop ends. isAssingReward is never reset, so once set it
										// stays true for the passes after it.
										int freeCount = powerItem.GetFreePowerCount;
										for (int CountData = 0; CountData <= freeCount; CountData++) {
					
												isNotFreePower = true;
												if (CountData == 0 && powerItem.isUsed) {
					
														isAssingReward = true;
												} else if (CountData > 0 && powerItem.isGetFreePower && powerItem.GetFreePowerCount > 0) {
														// isGetFreePower is cleared when the last free
														// grant is taken.
														// isNotFreePower is reset to true at the top of
														// every pass.
														powerItem.isGetFreePower = powerItem.GetFreePowerCount > 1;
														powerItem.GetFreePowerCount--;
														isNotFreePower = false;
														isAssingReward = true;
												}
												// Each pass that has a reward places one power of
												// this entry's type on the current NormalBlocks
												// index.
												if (isAssingReward) {

														
														int candyNo = int.Parse (NormalBlocks [BlockIndex]._Candy.name.Substring (6, 1));
														// Id 7 logs two analytics events, takes one from the
														// stored count only when the power was bought,
														// records it in the level data, and shows the effect
														// before applying power code 4 to the block.
														if (powerItem.power_id == 7) {
																FlurryController.instance.LogFlurryEvent ("DOT_Boost_Power_Used", "Level_Number", UserProfile.CurrentLevel.ToString (), FlurryController.AnalyticsPlatforms.Flurry);
																FlurryController.instance.LogFlurryEvent ("DOT_Boost_Power_Used", "Power_Name", "Rainbow Ice Cream", FlurryController.AnalyticsPlatforms.Flurry);

																if(isNotFreePower)
																{
																		int powerCount = UserProfile.instance.GetPowerCount(7);
																		UserProfile.instance.SetPowerCount(7, powerCount - 1, true);
																}

																UserProfile.instance.UpdateLevelField (UserProfile.UpdatedLevelDataField.RainbowPower, 1);

																Transform powerAnim = ParticleSpawner.ParticlePool.Spawn ("boost_rainbow");
																// The effect is placed 6 units in front of the block
																// so it draws over the candy.
																powerAnim.position = new Vector3 (NormalBlocks [BlockIndex]._Block.position.x, NormalBlocks [BlockIndex]._Block.position.y, NormalBlocks [BlockIndex]._Block.position.z - 6);
																StartCoroutine (PlayClip (GamePlaySounds.instance.RainbowPowerPlacedSound, 0.0f));
																yield return new WaitForSeconds (1.0f);
																// Yielding here applies each power fully before the
																// next one starts.
																yield return StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex], 4, false, false, false, false, candyNo, "R", false, false, true));


																// Clearing isUsed stops a later call from treating
																// the bought power as still pending.
																powerItem.isUsed = false;
														} else if (powerItem.power_id == 8) {
																FlurryController.instance.LogFlurryEvent ("DOT_Boost_Power_Used", "Level_Number", UserProfile.CurrentLevel.ToString (), FlurryController.AnalyticsPlatforms.Flurry);
																FlurryController.instance.LogFlurryEvent ("DOT_Boost_Power_Used", "Power_Name", "Freeze Blast", FlurryController.AnalyticsPlatforms.Flurry);

																if(isNotFreePower)
																{
																		int powerCount = UserProfile.instance.GetPowerCount(8);
									
																		UserProfile.instance.SetPowerCount(8, powerCount - 1, true);
																}

																UserProfile.instance.UpdateLevelField (UserProfile.UpdatedLevelDataField.FreezeBlast, 1);

																Transform powerAnim = ParticleSpawner.ParticlePool.Spawn ("boost_bombPlus");
																powerAnim.position = new Vector3 (NormalBlocks [BlockIndex]._Block.position.x, NormalBlocks [BlockIndex]._Block.position.y, NormalBlocks [BlockIndex]._Block.position.z - 6);
																StartCoroutine (PlayClip (GamePlaySounds.instance.BombPlusPowerPlacedSound, 0.0f));
																yield return new WaitForSeconds (1.0f);
																yield return StartCoroutine (AddPowerEffectToCandy (NormalBlocks [BlockIndex], 7, false, false, false, false, candyNo, "R",false,false,true));

																powerItem.isUsed = false;
														} else if (powerItem.power_id == 9) {
																print ("In Power_ id 9");
																FlurryController.instance.LogFlurryEvent ("DOT_Boost_Power_Used", "Level_Number", UserProfile.CurrentLevel.ToString (), FlurryController.AnalyticsPlatforms.Flurry);
																FlurryController.instance.LogFlurryEvent ("DOT_Boost_Power_Used", "Power_Name", "Rocket Pop", FlurryController.AnalyticsPlatforms.Flurry);
			
																if(isNotFreePower)
																{
																		int powerCount = UserProfile.instance.GetPowerCount(9);
						
																		UserProfile.instance.SetPowerCount(9, powerCount - 1, true);
																}
																if (UserProfile.CurrentLevel == 7 || UserProfile.CurrentLevel == 241 || YetiCharacterContainer.gameObject.activeInHierarchy) {
																		
																		if (UserProfile.CurrentLevel == 241) {
																				// On level 241 these two fields are reset before the
																				// rocket lands.
																				isWarmHit = false;
																				TotalAddedMoleHealth = 0f;
																		}

																		yield return StartCoroutine ("OnRocketPopPower");
																}
																powerItem.isUsed = false;
														} else if (powerItem.power_id == 10) {
																FlurryController.instance.LogFlurryEvent ("DOT_Boost_Power_Used", "Level_Number", UserProfile.CurrentLevel.ToString (), FlurryController.AnalyticsPlatforms.Flurry);
																FlurryController.instance.LogFlurryEvent ("DOT_Boost_Power_Used", "Power_Name", "Striped Ice Float", FlurryController.AnalyticsPlatforms.Flurry);
			
																BlockManager b1 = null;
																BlockManager b2 = null;
																foreach (List<BlockManager> listBlock in _BlockList) {
																		foreach (BlockManager item in listBlock) {
																				// (04 * 10) + 1 is 41 and (04 * 10) + 8 is 48, so
																				// this is the same type range 42 to 47 that
																				// GetNormalBlocks uses.
																				if (item != null && item._Candy != null && item._BlockType > (04 * 10) + 1 && item._BlockType < (04 * 10) + 8 && item._Candy.tag == "0") {
																						if (item._RightAdjacentBlock != null && item._RightAdjacentBlock._Candy != null && item._RightAdjacentBlock._BlockType > (04 * 10) + 1 && item._RightAdjacentBlock._BlockType < (04 * 10) + 8 && item._RightAdjacentBlock._Candy.tag == "0") {
																								b1 = item;
																								// Each break leaves only the inner loop, so later
																								// inner lists can still overwrite b1 and b2; the
																								// pair kept is the first match in the last inner
																								// list that has one, trying right, left, up and then
																								// down.
																								b2 = item._RightAdjacentBlock;break;
																						} else if (item._LeftAdjacentBlock != null && item._LeftAdjacentBlock._Candy != null && item._LeftAdjacentBlock._BlockType > (04 * 10) + 1 && item._LeftAdjacentBlock._BlockType < (04 * 10) + 8 && item._LeftAdjacentBlock._Candy.tag == "0") {
																								b1 = item;
																								b2 = item._LeftAdjacentBlock;break;
																						} else if (item._UpAdjacentBlock != null && item._UpAdjacentBlock._Candy != null && item._UpAdjacentBlock._BlockType > (04 * 10) + 1 && item._UpAdjacentBlock._BlockType < (04 * 10) + 8 && item._UpAdjacentBlock._Candy.tag == "0") {
																								b1 = item;
																								b2 = item._UpAdjacentBlock;break;
																						} else if (item._DownAdjacentBlock != null && item._DownAdjacentBlock._Candy != null && item._DownAdjacentBlock._BlockType > (04 * 10) + 1 && item._DownAdjacentBlock._BlockType < (04 * 10) + 8 && item._DownAdjacentBlock._Candy.tag == "0") {
																								b1 = item;
																								b2 = item._DownAdjacentBlock;break;
																						
																						}
																				}
																		}
																}

																bool isPowerGenerated = false;

																// The stored count, the level data and isUsed change
																// only when a pair was found.
																if (b1 != null && b2 != null) {
																		if(isNotFreePower)
																		{
					
																				int powerCount = UserProfile.instance.GetPowerCount(10);
							
																				UserProfile.instance.SetPowerCount(10, powerCount - 1, true);
																		}
			
																		UserProfile.instance.UpdateLevelField (UserProfile.UpdatedLevelDataField.StripedSlushy, 1);
			
																		Transform powerAnim = ParticleSpawner.ParticlePool.Spawn ("boost_bomb_stripe");
																		powerAnim.position = new Vector3 (b1._Block.position.x, b1._Block.position.y, b1._Block.position.z - 6);
																		StartCoroutine (PlayClip (GamePlaySounds.instance.BombStripePowerPlacedSound, 0.0f));
																		yield return new WaitForSeconds (0.2f);
																		// The effect on b1 (code 3, "L") is started without
																		// a yield and so runs during the 0.2 s waits; b2
																		// then gets code 1 with "R".
																		StartCoroutine (AddPowerEffectToCandy (b1, 3, false, false, true, false, int.Parse (b1._Candy.name.Substring (6, 1)), "L",false,false,true));
																		yield return new WaitForSeconds (0.2f);
																		isPowerGenerated = true;
																		int candyNo1 = int.Parse (b2._Candy.name.Substring (6, 1));
																		Transform powerAnim1 = ParticleSpawner.ParticlePool.Spawn ("boost_bomb_stripe");
																		powerAnim1.position = new Vector3 (b2._Block.position.x, b2._Block.position.y, b2._Block.position.z - 6);

																		StartCoroutine (PlayClip (GamePlaySounds.instance.BombStripePowerPlacedSound, 0.0f));
																		yield return new WaitForSeconds (0.2f);
																		isPowerGenerated = true;
																		StartCoroutine (AddPowerEffectToCandy (b2, 1, false, false, false, false, candyNo1, "R",false,false,true));
					
																		powerItem.isUsed = false;
																		// Each block is added to affectedBlock at most once
																		// before the column check runs over them.
																		if (!affectedBlock.Contains (b1)) {
																				affectedBlock.Add (b1);
																		}
																		if (!affectedBlock.Contains (b2)) {
																				affectedBlock.Add (b2);
																		}
																		yield return StartCoroutine (CheckAllAffectedColumns (false));
																		isAutoMatchOn = false;


																} else {
																		// When no pair exists, isUsed stays true and the
																		// count is kept, and shouldCallBoostPowers is set
																		// for a later retry.
																		shouldCallBoostPowers = true;
																}
														}
														// BlockIndex advances once per reward, including for
														// powers 9 and 10, which don't use NormalBlocks. It
														// wraps back to 0 past the end of NormalBlocks.
														BlockIndex = (BlockIndex + 1) % NormalBlocks.Count;
												}
										}
								}
						}


				}
				// Saves the changed power counts and level fields to the user XML once, after all
				// powers are placed.
				XMLParser.SaveXML (UserProfile.instance.xdoc_userData, UserProfile.instance.userData_XML_Name, true, true);
				yield return new WaitForSeconds (0.1f);
				DataBaseManager.allowTouch = true;
		}

		/// <summary>
		/// Launches a rocket sprite at the mole or the yeti, deals 8 damage, then runs the
		/// after-move step; if the level has ended or neither target objective is active, the
		/// rocket is destroyed straight away.
		/// </summary>
		public IEnumerator OnRocketPopPower ()
		{
				print ("In Rocket Power....");
				GameObject candySmall1 = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/rocketFire"));
				candySmall1.name = "Rocket";

				tk2dSprite CandySprite = candySmall1.GetComponent<tk2dSprite> ();
				CandySprite.spriteId = candySmall1.GetComponent<tk2dSprite> ().GetSpriteIdByName ("rocket-big");

				// Layer 9 is set here and on every child through SetLayerRecursively, so the smoke
				// trail shares the rocket's layer.
				candySmall1.layer = 9;
				candySmall1.transform.SetParent (GameProcess.instance._CandyRoot);
				candySmall1.transform.localPosition = new Vector3 (1.5f, -10.0f, -1.0f);
				candySmall1.transform.localScale = Vector3.one;

				GameObject candyTrail = candySmall1.transform.Find ("rocket_smoke").gameObject;
				candyTrail.transform.localPosition = new Vector3 (0.0f, -1.25f, 0.001f);
				candyTrail.transform.localEulerAngles = Vector3.zero;
				SetLayerRecursively (candySmall1, 9);
				candyTrail.transform.Find ("trail").gameObject.SetActive (true);
			
				// The level field is recorded before the state checks, so it counts even when the
				// rocket is dropped.
				UserProfile.instance.UpdateLevelField (UserProfile.UpdatedLevelDataField.RocketPop, 1);

				if (!gameComplete && !gameOver) {
						// The mole objective is index 8 and the yeti objective is index 10; the
						// length check keeps index 10 from being read on shorter arrays.
						if (objectives [8] || ((objectives.Length > 10) ? objectives [10] : false)) {
				
								Transform ordObj = GamePlayUI.instance.MoleCharacter;
				
				
								// The rocket shrinks to half size over 0.8 s, starting 0.6 s after
								// launch, while it travels.
								iTween.ScaleTo (candySmall1, iTween.Hash ("x", 0.5f, "y", 0.5f, "time", 0.8f, "delay", 0.6f, "easeType", iTween.EaseType.linear, "ignoretimescale", false));
				

				
								// The mole is preferred when both objectives are active; the
								// target sits 0.8 units left of and above the character.
								if (objectives.Length > 8 && objectives [8]) {
										MoleAudio.instance.playAudioOneShot (MoleAudio.instance._mole_rocketcandyhittomole);
										candySmall1.AddComponent<SlerpTest5> ().startAnimation (candySmall1.transform.position, new Vector3 (MoleCharacterContainer.position.x - 0.8f, MoleCharacterContainer.position.y + 0.8f, -10.0f), 0);  //MoleCharacterContainer
								} else if (objectives.Length > 10 && objectives [10]) {
										YetiAudio.instance.playAudioOneShot (YetiAudio.instance._mole_rocketcandyhittomole);
										candySmall1.AddComponent<SlerpTest5> ().startAnimation (candySmall1.transform.position, new Vector3 (YetiCharacterContainer.position.x - 0.8f, YetiCharacterContainer.position.y + 0.8f, -10.0f), 0);  //YetiCharacterContainer
								}
				
								// The one-second wait lets the rocket arrive before the hit effect
								// and the damage are applied.
								yield return new WaitForSeconds (1.0f);
				
								
								// The running total grows by the same 8 that reduceMoleHealth is
								// given below.
								TotalReducedMoleHealth += 8;
								
								
								string moleHitName = "mole_hit";
				
								if (objectives.Length > 8 && objectives [8]) {
										Transform ordDone = ParticleSpawner.ParticlePool.Spawn (moleHitName, GamePlayUI.instance.transform);
										ordDone.position = new Vector3 (MoleCharacterContainer.position.x, MoleCharacterContainer.position.y + 0.8f, 0);
										ordDone.localScale = Vector3.one;
								} else {
										Transform ordDone = ParticleSpawner.ParticlePool.Spawn (moleHitName, GamePlayUI.instance.transform);
										ordDone.position = new Vector3 (YetiCharacterContainer.position.x, YetiCharacterContainer.position.y + 0.8f, 0);
										ordDone.localScale = Vector3.one;
								}

								Destroy (candySmall1);
								// The health reduction and afterMove are both awaited, so a boost
								// caller continues only after the board settles.
								yield return StartCoroutine (reduceMoleHealth (8, 0, true));
								yield return StartCoroutine (afterMove (false, true));
								
						} else {
								Destroy (candySmall1);
						}
				}
				else
				{
						Destroy (candySmall1);
				}
		}

		/// <summary>
		/// True starts the background music only if it isn't already playing, so it doesn't
		/// restart; false stops it.
		/// </summary>
		private void OnMusicChangeEvent (bool obj)
		{

				if (obj) {
						if (!GamePlayUI.instance.gameplayBG.isPlaying) {
								GamePlayUI.instance.gameplayBG.Play ();
						}
				} else {
						GamePlayUI.instance.gameplayBG.Stop ();
				}
		}

		/*
	 * Method : Start the timer counter,reduces the moves count and show to the user 
	 * Checks the condition if the objectives are already completed
	 * Sucess:Run the SugarRush Stage
	 * Failed:Leads to Gameover, no more moves for the user.
	 */
		IEnumerator Timer ()
		{
				// Each run waits one second first, so one run is one tick.
				yield return new WaitForSeconds (1.0f);
				bool stop = false;//stop trying to check the stage
				// In time mode, timeCounter falls by one per tick and is shown in the moves label.
				if (mode.Equals ("Time")) {
						timeCounter--;
						GamePlayUI.instance.updateMovesCountText (timeCounter, false);
						if (timeCounter == 0) {
								stop = true;
								// At zero the level counts as complete only when every objective
								// flag checked (indices 0 to 8, and 10 when present) is false;
								// otherwise it is game over.
								if (!objectives [0] && !objectives [1] && !objectives [2] && ((objectives.Length > 3) ? !objectives [3] : true) &&
				                   ((objectives.Length > 4) ? !objectives [4] : true) && ((objectives.Length > 5) ? !objectives [5] : true) && ((objectives.Length > 6) ? !objectives [6] : true) &&
				                   ((objectives.Length > 7) ? !objectives [7] : true) && ((objectives.Length > 8) ? !objectives [8] : true) && ((objectives.Length > 10) ? !objectives [10] : true)) {
										gameComplete = true;//sugarrush
										GamePlayUI.instance.isPowerInUse = true;

										OrientationDetector.instance.LockOrientation (true);
										GamePlayUI.instance.HidePowerPanel ();
										if (GamePlayUI.instance.SettingsPanel.GetComponent<SettingsPanel_GamePlay> ().isPanelOpen) {
												GamePlayUI.instance.SettingsPanel.GetComponent<SettingsPanel_GamePlay> ().isPanelOpen = false;
												GamePlayUI.instance.SettingsPanel.GetComponent<SettingsPanel_GamePlay> ().DeactivateSettingsPanel ();
										}
										GamePlayUI.instance.HideSettingPanel ();
								} else {
										gameOver = true;
								}
				
						
								// The sugar rush starts once, only while input is enabled;
								// askedOnce blocks a second start, and both flags are cleared so
								// SugerCrush controls the ending.
								if (InputController.canInput && gameComplete && !askedOnce) {
										InputController.instance.DisableInput ();
										gameOver = false;
										gameComplete = false;
										askedOnce = true;
										StartCoroutine (SugerCrush ());
								} else if (!gameOver) {
										gameOver = false;
										gameComplete = false;
								}
						}
				}
				// In moving mode, moveTimeCounter counts ticks, and a row or column moves on every
				// tick that divides evenly by its interval.
				if (MovingMode == 1) {
						moveTimeCounter++;

						if (InputController.canInput) {
				
								if (swipeRowId.Count > 0) {
										List<int> Rowlist = new List<int> ();
										List<int> Direction = new List<int> ();
										for (int i = 0; i < swipeRowInterval.Count; i++) {
												// For example, with intervals [2, 3], tick 4 moves
												// only the first row and tick 6 moves both.
												if (moveTimeCounter % swipeRowInterval [i] == 0) {
														Rowlist.Add (swipeRowId [i]);
														Direction.Add (swipeRowDirection [i]);
												}
										}
										if (Rowlist.Count > 0) {
												// The rows are swiped before the columns, and each
												// step is awaited, so the two never overlap.
												yield return StartCoroutine (SwipeRows (Rowlist, Direction));
										}
								}
				
								if (swipeColId.Count > 0) {
										List<int> Collist = new List<int> ();
										List<int> Direction = new List<int> ();
										for (int i = 0; i < swipeColInterval.Count; i++) {
												if (moveTimeCounter % swipeColInterval [i] == 0) {
														Collist.Add (swipeColId [i]);
														Direction.Add (swipeColDirection [i]);
												}
										}
										if (Collist.Count > 0) {
												yield return StartCoroutine (SwipeColomns (Collist, Direction));
										}
								}
								// Input is turned back on only after the swipes, and only when it
								// was on at the start of the tick.
								InputController.instance.EnableInput ();
								InputController.instance.EnableInput ();
						}
				}
		
				// A new run is started only while the countdown hasn't hit zero, so reaching zero
				// also ends the moving-mode swipes.
				if (!stop) {
						StartCoroutine ("Timer");
				}
		}

		public void startTimer ()
		{
				// The timer runs only for time mode or moving mode; the old run is stopped first,
				// so two tick loops never run at once.
				if (mode.Equals ("Time") || MovingMode == 1) {
						StopCoroutine ("Timer");
						StartCoroutine ("Timer");
				}
		}

		public void stopTimer ()
		{
				// Stopping by name halts whichever run is pending, since every new run is started
				// under the name "Timer".
				StopCoroutine ("Timer");
		}
	
		IEnumerator butterEndAnim (Transform t, string id, BlockManager b, bool isWithPower = false, string powerType = "")
		{
				// Shows the match-5 end effect one second after it is called; when asked, it also
				// applies a power to the block and adds score.
				yield return new WaitForSeconds (1.0f);
				int candyNo1 = 0;
				// Without a candy, the colour number falls back to 1 so the effect name still
				// resolves.
				if (b._Candy != null) {
						candyNo1 = int.Parse (b._Candy.name.Substring (6, 1));
				} else {
						candyNo1 = 1;
				}
				Transform butterflyEndAnim = ParticleSpawner.ParticlePool.Spawn ("updated match 5-" + candyNo1);
				iTween.Init (butterflyEndAnim.gameObject);
				butterflyEndAnim.position = new Vector3 (t.position.x, t.position.y, t.position.z - 6);
				if (isWithPower) {
						// "plus" applies code 5 for 300 points, "bomb" code 3 for 500, and
						// "stripe" code 1 or 2 at random for 250; any other type applies nothing.
						if (powerType == "plus") {
								yield return StartCoroutine (AddPowerEffectToCandy (b, 5, false, true, false, false, 0, "R",false,false,false));
								AddScore (300, b._Block.position, candyNo1 + "", 0);
						} else if (powerType == "bomb") {
								yield return StartCoroutine (AddPowerEffectToCandy (b, 3, false, true, false, false, 0, "R",false,false,false));
								AddScore (500, b._Block.position, candyNo1 + "", 0);
						} else if (powerType == "stripe") {
								yield return StartCoroutine (AddPowerEffectToCandy (b, UnityEngine.Random.Range (1, 3), false, true, false, false, 0, "R",false,false,false));
								AddScore (250, b._Block.position, candyNo1 + "", 0);
						}
						// powerGenerated is cleared only on the power path, after the effect
						// finishes.
						powerGenerated = false;
						yield return new WaitForSeconds (0.01f);
				}

				yield return new WaitForSeconds (0.3f);
		}
}
