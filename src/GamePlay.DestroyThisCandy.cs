/*
 * Destroys the candy held by one board block and picks the effect from the candy's tag, parsed as
 * an integer. Plain candies are scored, animated and recycled. Striped, wrapped and colour-bomb
 * tags call this same coroutine again for every block that their line, square or same-colour
 * search returns. Shared GamePlay state links the calls: destroyedObject stops one candy from
 * being handled twice, affectedColumns collects the column of each block that was emptied, and
 * many counters and objective lists are updated along the way. Recursive calls are yielded, so a
 * whole chain of blasts finishes before the outer call ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public partial class GamePlay : MonoBehaviour {
	/// <summary>
	/// A coroutine, so the caller must run it through StartCoroutine. Wrapped, tag 20 and tag 27
	/// branches pass specialCase on to their recursive calls; the other recursive calls pass 0.
	/// </summary>
	IEnumerator DestroyThisCandy(BlockManager b,int specialCase=0,bool fromFunction=false)
	{
		// A null block, or a block with no candy, ends the coroutine without doing anything.
		if(b!=null && b._Candy!=null)
		{
			// A candy already listed here is skipped, so a candy reached by two overlapping blasts
			// is processed only once. The special branches remove the current candy from this list
			// again before each recursive call, so this guard no longer blocks that candy.
			if(!destroyedObject.Contains(b._Candy)){
				destroyedObject.Add(b._Candy);
				// Every candy that passes the guard scores 25 at a zero position with "-1" before
				// any score that depends on its tag, so a striped candy earns 25 plus 150.
				int score = 25;
				Vector3 butterfliesGenerarion = new Vector3();
				AddScore(score, butterfliesGenerarion, "-1");
				// Keeps the GameObject, because most branches set b._Candy to null before they
				// hand the object to RecycleThisCandy.
				GameObject thisObj=b._Candy;
				// The colour number is the single character at index 6 of the name: a name whose
				// seventh character is 4 gives candyNo 4. A name shorter than seven characters
				// throws here.
				int candyNo=int.Parse(b._Candy.name.Substring(6, 1));
				if(b._Candy!=null)
				{
					// Called with true for every tag; the special branches call it again with
					// false.
					UpdateCandyCounter(b,true);
					// A tag that is not numeric throws a FormatException. A tag with no case here
					// falls to default, so that candy only gets the 25 points and the counter
					// update above.
					switch(int.Parse(b._Candy.tag))
					{
					case 0:
						// The particle is shown when the colour's index (candyNo-1) is not in
						// orderNo and either the colour is not in ColorToDisplayForBoss or
						// isSmallYetiMode is set. gameComplete forces it on. Otherwise collectAnim
						// runs instead of the particle.
						bool needtoAnim=false;
						if(!orderNo.Contains(candyNo-1)){
							if(!ColorToDisplayForBoss.Contains(candyNo)||isSmallYetiMode){
								needtoAnim=true;
							}
						}
						if(gameComplete)
							needtoAnim=true;
						if(needtoAnim){
							if(b._Candy!=null && b._Candy.transform.Find("CandyBasicParticle")!=null){
								b._Candy.transform.Find("CandyBasicParticle").gameObject.SetActive (true);
								// Reparenting moves the particle off the candy, so it keeps
								// playing after the candy is recycled.
								b._Candy.transform.Find("CandyBasicParticle").SetParent(b._Candy.transform.parent);
							}
						}
						if(!completedHoneyComb.Contains(b._Candy)){
							if(!needtoAnim)
							{
								// During this wait the block still holds the candy, so other code
								// can clear it; the null and Renderer checks after the wait are
								// made for that reason.
								yield return new WaitForSeconds(0.1f);
								if(b._Candy!=null && b._Candy.GetComponent<Renderer>()!=null)
									StartCoroutine(collectAnim(b));
							}
						}
						// The block loses its candy, then types 42, 43 and 46 become 44, 45 and
						// 47, and any other type stays as it is. Most branches below repeat this
						// remap.
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj,needtoAnim));
						// Each emptied column is recorded once, whatever order blocks are
						// destroyed in.
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					// Tags 1 and 2 run the same code; the only difference is the tag value, 1 or
					// 2, passed to GetEntireLineByBlock.
					case 1:
						stripeCounter++;
						AddScore(150, b._Block.position, b._Candy.name.Substring(6, 1));
						UpdateCandyCounter(b, false);
						UpdateNewCandyCounter(b, false);
						StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5));
						// Each block of the line is destroyed in turn, and each call is awaited,
						// so a stripe that hits another special candy finishes that candy's whole
						// chain before moving to the next block.
						foreach(BlockManager block in GetEntireLineByBlock(b, int.Parse(b._Candy.tag), true))
						{
							destroyedObject.Remove(b._Candy);
							yield return StartCoroutine(DestroyThisCandy(block,0,true));
							if(!affectedColumns.Contains(block._ColumnID))
								affectedColumns.Add(block._ColumnID);
						}
						yield break;
					case 2:
						stripeCounter++;
						AddScore(150, b._Block.position, b._Candy.name.Substring(6, 1));
						UpdateCandyCounter(b, false);
						UpdateNewCandyCounter(b, false);
						StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5));
						foreach(BlockManager block in GetEntireLineByBlock(b, int.Parse(b._Candy.tag), true))
						{
							destroyedObject.Remove(b._Candy);
							yield return StartCoroutine(DestroyThisCandy(block,0,true));
							if(!affectedColumns.Contains(block._ColumnID))
								affectedColumns.Add(block._ColumnID);
						}
						yield break;
					// Increments both wrapBlast and wrapCounter, drops the candy from
					// bombContainer, and clears the 3-sized square from GetSquareMatrix around it.
					case 3:
						wrapBlast++;
						wrapCounter++;
						AddScore(250, b._Block.position, b._Candy.name.Substring(6, 1));
						UpdateCandyCounter(b, false);
						UpdateNewCandyCounter(b, false);
						StartCoroutine(PlayClip(GamePlaySounds.instance.WrapBlastClip));
						if(bombContainer.Contains(b._Candy))
							bombContainer.Remove(b._Candy);
						foreach(BlockManager block in GetSquareMatrix(b, 3, true, true))
						{
							destroyedObject.Remove(b._Candy);
							yield return StartCoroutine(DestroyThisCandy(block,specialCase,true));
							if(!affectedColumns.Contains(block._ColumnID))
								affectedColumns.Add(block._ColumnID);
						}
						yield break;
					// The start point of the trails is the candy's position moved one unit lower
					// in z; the trails keep that z all the way to their targets.
					case 4:
						chocolateCounter++;
						UpdateCandyCounter(b, false);
						UpdateNewCandyCounter(b, false);
						List<BlockManager> bList=new List<BlockManager>();
						butterfliesGenerarion=new Vector3 (b._Candy.transform.position.x,b._Candy.transform.position.y,b._Candy.transform.position.z-1);
						// With isFromTwoRainbow set, no trails are spawned, no score is added and
						// no wait happens, so bList stays empty and only this block is cleared.
						if(!isFromTwoRainbow)
						{
							StartCoroutine(PlayClip(GamePlaySounds.instance.match5TrailSound));
							// While a power is in use, the colour candidates come from the first
							// source that has entries: ringggColours, then ColorToDisplayForBoss,
							// then IcebagColorsForPlusOne, then orderNo.
							if(GamePlayUI.instance.isPowerInUse)
							{
								List<int> randomColors=new List<int>();
								if(ringggColours.Count>0){
									// A ring colour is added only when orderNo contains 33, and it
									// is added once for each ring that is not completed and holds
									// this candy's colour. If two open rings hold it, that colour
									// is added twice and is picked more often after the shuffle.
									foreach(int c in ringggColours){
										if(orderNo.Contains(33))
										{
											foreach(RingggManager rMan in groupOfRinggg){
												if(!rMan._IsCompleted){
													int count=rMan.colorCountInRing(int.Parse(b._Candy.name.Substring(6, 1)));
													if(count>0)
														randomColors.Add(c);
												}
											}
										}
									}
								}
								else if(ColorToDisplayForBoss.Count>0){
									randomColors.AddRange(ColorToDisplayForBoss);
								}
								else if(IcebagColorsForPlusOne.Count>0){
									randomColors.AddRange(IcebagColorsForPlusOne);
								}
								else{
									randomColors.AddRange(orderNo);
								}
								// After the shuffle only randomColors[0] is used.
								ShuffleGenericList<int>(randomColors);
								BlockManager nextBlockAfterShuffle=null;
								if(randomColors.Count>0){
									// Searches for a tag "0" candy on a type 46 block whose colour
									// matches. When orderNo is not empty, the first test compares
									// candyNo-1: for randomColors[0]=2 a candy with digit 3
									// matches. Each break ends only the scan of the current row,
									// and the outer loop goes on to the remaining rows.
									foreach(List<BlockManager> bmList in _BlockList){
										foreach(BlockManager bMan in bmList){
											if(bMan._Candy!=null && bMan._Candy.tag=="0" && bMan._BlockType==46){
												if(int.Parse(bMan._Candy.name.Substring(6, 1))-1==randomColors[0] && orderNo.Count>0)
												{
													nextBlockAfterShuffle=bMan;
													b._Candy.name=nextBlockAfterShuffle._Candy.name+",Chocolate";
													break;
												}	
												
												else if(int.Parse(bMan._Candy.name.Substring(6, 1))==randomColors[0])
												{
													nextBlockAfterShuffle=bMan;
													b._Candy.name=nextBlockAfterShuffle._Candy.name+",Chocolate";
													break;
												}
											}
										}
									}
								}
								
								// Both branches below spawn trails and fill bList in the same way.
								if(nextBlockAfterShuffle!=null)
								{
									foreach(BlockManager block in GetAllSameTypedObject(b))
									{
										int clrInd=int.Parse(b._Candy.name.Substring(6, 1));
										Transform butterflies=ParticleSpawner.ParticlePool.Spawn("five match trail-"+clrInd.ToString());						
										iTween.Init(butterflies.gameObject);
										butterflies.position =new Vector3(butterfliesGenerarion.x,butterfliesGenerarion.y,butterfliesGenerarion.z);
										// SlerpTest1 moves each trail to its target candy.
										// butterEndAnim gets candyNo as read before any rename, so
										// it uses the bomb's original colour digit.
										butterflies.gameObject.AddComponent<SlerpTest1> ().startAnimation(butterflies.position,new Vector3(block._Candy.transform.position.x,block._Candy.transform.position.y,butterflies.position.z));
										StartCoroutine(butterEndAnim(butterflies,candyNo.ToString(),block,false,string.Empty));
										bList.Add(block);
									}
								}
								else{
									foreach(BlockManager block in GetAllSameTypedObject(b))
									{
										int clrInd=int.Parse(b._Candy.name.Substring(6, 1));
										Transform butterflies=ParticleSpawner.ParticlePool.Spawn("five match trail-"+clrInd.ToString());
										iTween.Init(butterflies.gameObject);
										butterflies.position =new Vector3(butterfliesGenerarion.x,butterfliesGenerarion.y,butterfliesGenerarion.z);
										butterflies.gameObject.AddComponent<SlerpTest1> ().startAnimation(butterflies.position,new Vector3(block._Candy.transform.position.x,block._Candy.transform.position.y,butterflies.position.z));
										StartCoroutine(butterEndAnim(butterflies,candyNo.ToString(),block,false,string.Empty));
										bList.Add(block);
									}
								}
							}
							else{
								foreach(BlockManager block in GetAllSameTypedObject(b))
								{
									int clrInd=int.Parse(b._Candy.name.Substring(6, 1));
									Transform butterflies=ParticleSpawner.ParticlePool.Spawn("five match trail-"+clrInd.ToString());
									iTween.Init(butterflies.gameObject);
									butterflies.position =new Vector3(butterfliesGenerarion.x,butterfliesGenerarion.y,butterfliesGenerarion.z);
									butterflies.gameObject.AddComponent<SlerpTest1> ().startAnimation(butterflies.position,new Vector3(block._Candy.transform.position.x,block._Candy.transform.position.y,butterflies.position.z));
									StartCoroutine(butterEndAnim(butterflies,candyNo.ToString(),block,false,string.Empty));
									bList.Add(block);
								}
							}
							// Adds 100 for each target: 12 targets give 1200.
							AddScore(100*bList.Count, b._Block.position, b._Candy.name.Substring(6, 1));
							// The 1.2 s wait gives the trails time to arrive before their targets
							// are destroyed.
							yield return new WaitForSeconds(1.2f);
						}
						destroyedObject.Remove(b._Candy);
						foreach(BlockManager block in bList)
						{
							// The bomb's own block is skipped, so this branch does not call itself
							// on the block it is already clearing.
							if(block!=b){
								yield return StartCoroutine(DestroyThisCandy(block,0,true));
								if(!affectedColumns.Contains(block._ColumnID))
									affectedColumns.Add(block._ColumnID);
							}
						}
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj));
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					// Removes the candy's first child from allBombCounter and destroys it. A candy
					// without children throws at GetChild(0).
					case 5:
						GameObject cldre=b._Candy.transform.GetChild(0).transform.gameObject;
						allBombCounter.Remove(cldre);
						Object.Destroy(cldre);
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj));
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					// A layer text of "2" leaves the candy on the block with one layer left: it
					// plays a sound and a splash, swaps the sprite, sets the text to "1" and
					// scores 500. A text of "1", or no layer child, hands the candy to
					// destroyLicorice. Any other text does nothing.
					case 8:
						if(b._Candy.transform.Find("layer")!=null){
							if(b._Candy.transform.Find("layer").GetComponent<TextMesh>().text=="2"){
								StartCoroutine(PlayClip(GamePlaySounds.instance.TwoLayerShellBreakingSound));
								Transform t=ParticleSpawner.ParticlePool.Spawn("icecream_splash");
								t.transform.position=new Vector3(b._Candy.transform.position.x,b._Candy.transform.position.y,-1);
								tk2dSprite becomeOneCookieSprite=b._Candy.GetComponent <tk2dSprite>();
								becomeOneCookieSprite.spriteId=becomeOneCookieSprite.GetSpriteIdByName("Licorice2_1");
								b._Candy.transform.Find("layer").GetComponent<TextMesh>().text="1";							
								AddScore(500, b._Block.position, "-1");
							}
							else if(b._Candy.transform.Find("layer").GetComponent<TextMesh>().text=="1"){
								destroyLicorice(b,thisObj,true);
							}
						}
						else{
							destroyLicorice(b,thisObj);
						}
						yield break;
					// Tags 37, 39 and 40 are awaited. Tag 18 is started without waiting, and tags
					// 19 and 41 are plain calls.
					case 37:
						yield return StartCoroutine(case37(b,thisObj));
						yield break;
					// Adds extraTime, parsed as an integer, to timeCounter and shows the new
					// count. An extraTime string that is not numeric throws.
					case 6:
						GameObject cldre1=b._Candy.transform.GetChild(0).transform.gameObject;
						Object.Destroy(cldre1);
						timeCounter=timeCounter+int.Parse(extraTime);
						GamePlayUI.instance.updateMovesCountText(timeCounter,false);
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj));
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					// Drops the counter text's first character, so "+3" becomes "3". That number
					// is the flying sprite's tag and the amount given to MovesAddAnimation. The
					// sprite position is scaled by aspectDiff and placed at z -7.5.
					case 7:
						string cont=b._Candy.transform.Find("counter").GetComponent<TextMesh>().text;
						cont=cont.Substring(1);
						GameObject moveAddImg=ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;
						moveAddImg.tag=cont;
						tk2dSprite moveAddSprite=moveAddImg.GetComponent<tk2dSprite>();
						moveAddSprite.spriteId=moveAddSprite.GetSpriteIdByName(moveAddSprite.name.Substring(0, 6)+candyNo.ToString()+"_Fish_Moves");
						moveAddImg.layer=9;
						moveAddImg.transform.position=new Vector3(b._Candy.transform.position.x*aspectDiff,b._Candy.transform.position.y*aspectDiff,-7.5f);
						AddScore(750, b._Block.position, b._Candy.name.Substring(6, 1));
						StartCoroutine(GamePlayUI.instance.MovesAddAnimation(true, true, int.Parse(cont)));
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj));
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					// Takes one life off the "main" text. At zero or below, the child is destroyed
					// and the candy is queued in generateSurprisePower. A candy with no "main"
					// child is queued at once. The candy stays on the block either way.
					case 12:
						if(b._Candy.transform.Find("main")!=null){
							GameObject child=b._Candy.transform.Find("main").transform.gameObject;
							TextMesh jellyLifeText=child.GetComponent<TextMesh>();
							jellyLifeText.text=(int.Parse(jellyLifeText.text)-1).ToString();
							if(int.Parse(jellyLifeText.text)<=0)
							{
								Object.Destroy(child);
								if(!generateSurprisePower.Contains(b._Candy))
									generateSurprisePower.Add(b._Candy);
							}																		
						}else{
							if(!generateSurprisePower.Contains(b._Candy))
								generateSurprisePower.Add(b._Candy);
						}
						yield break;
					case 14:
						openCloseCounter++;
						AddScore(500, b._Block.position, b._Candy.name.Substring(6, 1));
						// For each orderNo entry equal to 23, a key sprite flies to the objective
						// icon while the icon is punch-scaled.
						if(objectives[2])
						{
							for(int i=0;i<orderNo.Count;i++)
							{
								if(orderNo[i]==23)
								{
									Transform scrollIcon=ObjectiveRootContainer.Find("img-gameobjective-23").Find("img-objective");
									GameObject candy=ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;
									tk2dSprite CandySprite=candy.GetComponent<tk2dSprite>();
									CandySprite.spriteId=CandySprite.GetSpriteIdByName(CandySprite.name.Substring(0, 6)+candyNo.ToString()+"_key");
									candy.layer=9;
									candy.transform.position=new Vector3(b._Candy.transform.position.x,b._Candy.transform.position.y,-7.5f);
									iTween.MoveTo(candy,iTween.Hash("x",scrollIcon.position.x,"y",scrollIcon.position.y,"time",0.5f,"easeType",iTween.EaseType.linear,"oncompletetarget",this.gameObject,"oncomplete",("destroyCandiesForKey"),"oncompleteparams",candy,"ignoretimescale",true));
									iTween.PunchScale(scrollIcon.gameObject, iTween.Hash("x",1.1f,"y",1.1f,"time",0.5f,"delay",0.45f,"oncompletetarget",this.gameObject,"oncomplete",("resetTransforms"),"oncompleteparams",scrollIcon.gameObject)); 
								}
							} 
						}
						GameObject lockObj=null;
						// The lowest positive "hide" count wins among locks whose first seven name
						// characters match the candy's: counts 3 and 1 pick the lock showing 1.
						int finalCount=9999;
						foreach(GameObject lockO in LockContainer)
						{
							if(b._Candy.name.Substring(0, 7).Equals(lockO.name.Substring(0, 7)))
							{
								TextMesh tm=lockO.transform.Find("hide").GetComponent<TextMesh>();
								if(tm!=null && int.Parse(tm.text)>0)
								{
									int t=int.Parse(tm.text);
									if(t<finalCount){
										finalCount=t;
										lockObj=lockO;
									}
								}
							}
						}
						
						// The key flies and the count drops only when the chosen lock's full name
						// equals the candy's name. The count drops right away, not when the tween
						// ends; at zero the lock's "main" child is destroyed and the lock is
						// queued in locksReadyToBlast.
						if(lockObj!=null && lockObj.name.Equals(b._Candy.name))
						{
							GameObject candy=ParticleSpawner.ParticlePool.Spawn("Candy_1").gameObject;
							tk2dSprite CandySprite=candy.GetComponent<tk2dSprite>();
							CandySprite.spriteId=CandySprite.GetSpriteIdByName(CandySprite.name.Substring(0, 6)+candyNo.ToString()+"_key");
							GameObject lockChild=lockObj.transform.Find("main").gameObject;
							candy.transform.position=new Vector3(b._Candy.transform.position.x,b._Candy.transform.position.y,-7.5f);
							iTween.MoveTo(candy,iTween.Hash("x",lockObj.transform.position.x,"y",lockObj.transform.position.y,"time",0.5f,"easeType",iTween.EaseType.linear,"oncompletetarget",this.gameObject,"oncomplete",("destroyCandiesForLock"),"oncompleteparams",new collectCandyComplete(candy,lockChild.transform,null,0),"ignoretimescale",true));
							TextMesh tm=lockObj.transform.Find("hide").GetComponent<TextMesh>();
							if(tm!=null){
								tm.text=(int.Parse(tm.text)-1).ToString();
								if(int.Parse(tm.text)<=0)
								{
									Object.Destroy(lockChild);
									if(!locksReadyToBlast.Contains(lockObj))
										locksReadyToBlast.Add(lockObj);
								}
							}
						}
						
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj));
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					case 16:
						// Scores before the combo grows: with fishCollectCombo at 1 the first
						// collect scores 2000 and the next scores 4000.
						AddScore(2000*fishCollectCombo, b._Block.position, "-1");
						fishCollectCombo++;
						// A collectible taken counts for the turn's combo and the ingredients objective (5).
						destroyedCollectibles++;
						ingCounter--;
						// Renderers are switched back on before recycling, so the pooled object is
						// visible when it is reused.
						if(b._Candy!=null)
							b._Candy.GetComponent<Renderer>().enabled=true;
						if(thisObj!=null)
							thisObj.GetComponent<Renderer>().enabled=true;
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj));
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					case 17:
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj));
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					case 18:
						StartCoroutine(case18(b,thisObj,2));
						yield break;
					case 19:
						case19(b,thisObj);
						yield break;
					case 41:
						case41(b,thisObj);
						yield break;
					case 20:
						AddScore(250, b._Block.position, b._Candy.name.Substring(6, 1));
						UpdateCandyCounter(b, false);
						UpdateNewCandyCounter(b, false);
						// Clears the line that GetEntireLineByBlock returns for the value 6 and
						// passes specialCase on.
						foreach(BlockManager block in GetEntireLineByBlock(b, 6, true))
						{
							destroyedObject.Remove(b._Candy);
							yield return StartCoroutine(DestroyThisCandy(block,specialCase,true));
							if(!affectedColumns.Contains(block._ColumnID))
								affectedColumns.Add(block._ColumnID);
						}
						yield break;
					case 21:
						objBCounter++;
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj));
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					case 22:
						objACounter++;
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj));
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					// Only queues the block in objectDList; the candy stays on it.
					case 23:
						objectDList.Add(b);
						yield break;
					case 24:
						UpdateCandyCounter(b, false);
						UpdateNewCandyCounter(b, false);
						StartCoroutine(PlayClip(GamePlaySounds.instance.cookieBreak));
						AddScore(100, b._Block.position, b._Candy.name.Substring(6, 1));
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
						{
							// The object is given a new colour from getCandyAsPerProb before it
							// goes back for recycling.
							changeCandyColor(thisObj, getCandyAsPerProb());
							StartCoroutine(RecycleThisCandy(thisObj));
						}
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					// Runs only when a "main" child exists and the block type is between 42 and
					// 47. isDone is always false at this check, so one hit takes exactly one off
					// the counter.
					case 25:
						bool isDone = false;
						Transform packPacks = b._Candy.transform.Find("main");
						if(packPacks!=null && b._BlockType>41 && b._BlockType<48)
						{
							Transform total=b._Candy.transform.Find("total");
							EasyFontTextMesh packPackText=packPacks.gameObject.GetComponent<EasyFontTextMesh>();
							EasyFontTextMesh totalText=total.gameObject.GetComponent<EasyFontTextMesh>();
							int counter=int.Parse(packPackText.text);
							int totalCount=int.Parse(totalText.text);
							if(!isDone)
							{
								isDone=true;
								counter--;
								// With total 6 and counter 4, the decrement gives 3, which equals
								// Floor(6/2), so the opened sprite and a new splash replace
								// "spleshObj". The old "spleshObj" must exist, or Find returns
								// null and this line throws.
								if(counter==Mathf.Floor(totalCount/2))
								{
									b._Candy.GetComponent<tk2dSprite>().SetSprite("party-pack-open");
									Object.Destroy(b._Candy.transform.Find("spleshObj").gameObject);
									GameObject splash=LannoLin.Controllers.StackManager.instance.SpawnPrefabFromResources("GamePlay/gift open", true);
									splash.transform.SetParent(b._Candy.transform);
									splash.name="spleshObj";
									splash.transform.localPosition=new Vector3(0.2f,-0.25f,-0.5f);
								}
								packPackText.text=counter.ToString();
								// At zero the counter is hidden and the candy is queued once in
								// generatePartypack; it stays on the block.
								if(counter==0)
								{
									packPacks.gameObject.SetActive(false);
									if(!generatePartypack.Contains(b._Candy))
										generatePartypack.Add(b._Candy);
								}
							}
						}
						yield break;
					case 27:
						AddScore(400, b._Block.position, b._Candy.name.Substring(6, 1));
						UpdateCandyCounter(b, false);
						UpdateNewCandyCounter(b, false);
						StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5));
						foreach(BlockManager block in GetEntireLineByBlock(b, 3, true))
						{
							destroyedObject.Remove(b._Candy);
							yield return StartCoroutine(DestroyThisCandy(block,specialCase,true));
							if(!affectedColumns.Contains(block._ColumnID))
								affectedColumns.Add(block._ColumnID);
						}
						yield break;
					case 28:
						AddScore(250, b._Block.position, b._Candy.name.Substring(6, 1));
						UpdateCandyCounter(b, false);
						UpdateNewCandyCounter(b, false);
						StartCoroutine(PlayClip(GamePlaySounds.instance.cookieBreak));
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
						{
							changeCandyColor(thisObj, getCandyAsPerProb());
							StartCoroutine(RecycleThisCandy(thisObj));
						}
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					// Clears the candy without the block type remap used by the other branches.
					case 29:
						b._Candy=null;
						if(thisObj!=null)
						{
							changeCandyColor(thisObj, getCandyAsPerProb());
							StartCoroutine(RecycleThisCandy(thisObj));
						}
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					case 30:
						b._Candy.GetComponent<tk2dSprite>().scale=new Vector3(1,1,1);
						b._Candy=null;
						// Sets the block type to 46 whatever it was before.
						b._BlockType=46;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj));
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					// Collects the line from GetEntireLineByBlock (3, false) and the square from
					// GetSquareMatrix and passes them to addToMatchedBlock, so they are not
					// destroyed here one by one. The blast particle is scaled by aspectDiff and
					// moved 2.57 units lower in z.
					case 32:
						List<BlockManager> blocksToDestroy=new List<BlockManager>();
						blocksToDestroy.AddRange(GetEntireLineByBlock(b, 3, false));
						StartCoroutine(PlayClip(GamePlaySounds.instance.StripeBlastClip5));
						StartCoroutine(PlayClip(GamePlaySounds.instance.WrapBlastClip));
						blocksToDestroy.AddRange (GetSquareMatrix(b, 3, false, true));
						Transform rainbowBlast=ParticleSpawner.ParticlePool.Spawn("soda_blast_boost");
						rainbowBlast.position=new Vector3(b._Block.transform.position.x*aspectDiff,b._Block.transform.position.y*aspectDiff,b._Block.transform.position.z-2.57f);
						addToMatchedBlock(blocksToDestroy, false);
						b._Candy.GetComponent<tk2dSprite>().scale=new Vector3(1,1,1);
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj));
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					case 33:
						// Calls CollectIceCreamFiller before the candy reference is cleared.
						CollectIceCreamFiller(b);
						icecreamCounter++;
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj));
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					case 35:
						AddScore(2500, b._Block.position, "-1");
						// Takes the object out of counterObjContainer before it is recycled.
						counterObjContainer.Remove(thisObj);
						b._Candy=null;
						if(b._BlockType==42)
							b._BlockType=44;
						else if(b._BlockType==43)
							b._BlockType=45;
						else if(b._BlockType==46)
							b._BlockType=47;
						if(thisObj!=null)
							StartCoroutine(RecycleThisCandy(thisObj));
						if(!affectedColumns.Contains(b._ColumnID))
							affectedColumns.Add(b._ColumnID);
						yield break;
					case 39:
						yield return StartCoroutine(case39(b,thisObj));
						yield break;
					case 40:
						yield return StartCoroutine(case40(b,thisObj));
						// break has the same effect as yield break here, because no code follows
						// the switch.
						break;
					default:
						break;
					}
				}
			}
		}
	}
}
