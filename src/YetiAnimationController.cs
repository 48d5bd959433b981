/*
 * Drives a yeti's Spine skeleton and the sounds and effects that go with each animation.
 * PlayYetiAnimation is the single entry point: it clears leftover effects, starts the track-0
 * animation and triggers its sound. OnAnimationComplete chooses the follow-up animation, so the
 * yeti keeps moving through idle, snow-creating, hit and sad sequences by itself. The component
 * shares state with GamePlay (isCreatingAnimStarted, YetiAttackMode, isMoleHitStart) and plays
 * audio through the AudioSource on its parent. The looping creation sound runs as a named
 * coroutine, so later calls can stop it by that name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class YetiAnimationController : MonoBehaviour {
	/// <summary>
	/// Set in OnEnable from the same GameObject. Its GameObject name is overwritten with the last
	/// animation started, and YetiIdleAnimations reads that name.
	/// </summary>
	[HideInInspector]public SkeletonAnimation YetiSkeletonAnimation;
	/// <summary>
	/// Awake only fills this while it is null, so the first yeti to wake stays the shared instance.
	/// </summary>
	public static YetiAnimationController instance;
	/// <summary>
	/// Parity selects the idle variant in YetiIdleAnimations: odd counts look around, even counts
	/// jump.
	/// </summary>
	int YetiIdleAnimationCoutner;
	[HideInInspector]public bool shouldPlayYetiSound= true;

	/// <summary>
	/// Counts finished idle-family animations. It reaches 4 before an eye blink and is reset
	/// whenever an animation other than exactly "Yeti_Idle" is started.
	/// </summary>
	int YetiIdleBreathCoutner;


	void Awake(){

		if (instance == null) {
			instance = this;
		}
	}

	void OnEnable(){

		YetiSkeletonAnimation= transform.GetComponent<SkeletonAnimation> ();
	}
	void Start () {
		// Start runs after OnEnable, so the skeleton reference is already set here. The handler is
		// removed again in OnDestroy.
		YetiSkeletonAnimation.state.Complete += OnAnimationComplete;
	}


	/// <summary>
	/// Waits one clip length, plays the creation sound once, then starts itself again by name,
	/// which repeats the sound until something stops it. StopCoroutine with a string only stops
	/// coroutines started with the string overload, so both calls here and in PlayClip use the
	/// name.
	/// </summary>
	public IEnumerator PlayYetiSoundInLoop(){
		yield return new WaitForSeconds (0f);
		yield return new WaitForSeconds (YetiAudio.instance.YetiCreatingSnowballSound.length);
		if(AudioManager.isSoundEnabled == true && transform.parent.GetComponent<AudioSource>().enabled == true){
			transform.parent.GetComponent<AudioSource>().PlayOneShot (YetiAudio.instance.YetiCreatingSnowballSound);
			StopCoroutine ("PlayYetiSoundInLoop");
		}
		StartCoroutine ("PlayYetiSoundInLoop");
	}

	public IEnumerator PlayClip(AudioClip CurrentClip, float Delay = 0f, bool shouldPlayInLoop = false){
		// The sound and AudioSource checks run once, before any delay, and are not repeated after
		// the wait.
		if(AudioManager.isSoundEnabled == true && transform.parent.GetComponent<AudioSource>().enabled == true){
			if (Delay != 0) {
				yield return new WaitForSeconds (Delay);
				if (shouldPlayInLoop == false) {
					transform.parent.GetComponent<AudioSource> ().PlayOneShot (CurrentClip);
				} else {
					transform.parent.GetComponent<AudioSource>().PlayOneShot (CurrentClip);
					// Restarting the loop coroutine means only one copy keeps running. Its first
					// repeat starts one clip length after this immediate play.
					StopCoroutine ("PlayYetiSoundInLoop");
					StartCoroutine ("PlayYetiSoundInLoop");
				}
			} else {
				if (shouldPlayInLoop == false) {
					transform.parent.GetComponent<AudioSource> ().PlayOneShot (CurrentClip);
				} else {
					transform.parent.GetComponent<AudioSource>().PlayOneShot (CurrentClip);
					StopCoroutine ("PlayYetiSoundInLoop");
					StartCoroutine ("PlayYetiSoundInLoop");
				}
			}
		}
	}





	public IEnumerator YetiIdleAnimations(){
		// Skipped while a snowball is being created or while the object name, which holds the last
		// animation, marks a dizziness animation.
		if (GamePlay.instance.isCreatingAnimStarted == false && !YetiSkeletonAnimation.name.Contains ("Yeti_Dizziness")) {
			YetiIdleAnimationCoutner++;

			if (YetiIdleAnimationCoutner % 2 == 0) {
				PlayYetiAnimation ("Yeti_Idle_Jump_On_Stage");
				yield return new WaitForSeconds (0.7f);
				StartCoroutine (PlayClip(YetiAudio.instance.YetiJumpSnowAnimationSound));
				// Two jump puffs are placed 1 unit left and right of the yeti, 0.1 below its feet,
				// at z -1. A snowfall effect is placed between them.
				Transform yetiJumpBaseParticle= ParticleSpawner.ParticlePool.Spawn ("yeti_jump");
				yetiJumpBaseParticle.position = new Vector3 (transform.position.x-1f, transform.position.y-0.1f, -1f);

				Transform yetiJumpBaseParticle1= ParticleSpawner.ParticlePool.Spawn ("yeti_jump");
				yetiJumpBaseParticle1.position = new Vector3 (transform.position.x+1f, transform.position.y-0.1f, -1f);


				Transform snowFallingPaticles= ParticleSpawner.ParticlePool.Spawn ("yeti_jump-environ");
				snowFallingPaticles.position = new Vector3 (transform.position.x, transform.position.y-0.1f, -1f);

				StartCoroutine (PlayClip(YetiAudio.instance.SnowballSpreadingSound));
				iTween.ShakePosition (GamePlayUI.instance.gameObject, iTween.Hash("x", 0.15f, "y", 0.15f, "speed",0.3f, "easeType", iTween.EaseType.easeOutCirc, "loopType", iTween.LoopType.none));

			} else {
				PlayYetiAnimation ("Yeti_See_Right_Left");
			}
		}

		if (GamePlay.instance.isSmallYetiMode == true) {
			// In small-yeti mode one random small yeti raises its eyebrows 1.2 to 2.0 seconds
			// later. The integer Random.Range excludes its maximum, so the index stays within the
			// list.
			yield return new WaitForSeconds(UnityEngine.Random.Range(1.2f,2.0f));
			if (GamePlay.instance.smallYetiContainer.Count > 0) {
				GamePlay.instance.smallYetiContainer [UnityEngine.Random.Range (0, GamePlay.instance.smallYetiContainer.Count)].transform.Find ("smallYeti/Small_Yeti").GetComponent<SmallYetiAnimationController> ().PlaySmallYetiAnimation ("Eyebrow_Up_Down");
			}
		}
	}

	/// <summary>
	/// A nonzero DelayInAnimation only sets the animation after the wait. Cleanup, sounds, the name
	/// update and GamePlay flags are all skipped on that path, and also when GamePlay.instance is
	/// null.
	/// </summary>
	public void PlayYetiAnimation(string AnimationName, bool ShouldPlayInLoop = false, float DelayInAnimation = 0){
		if (DelayInAnimation == 0) {
			if (GamePlay.instance != null) {
				if (AnimationName.Equals("Yeti_Idle") == false) {
					YetiIdleBreathCoutner = 0;
				}

				// Contains also matches "Yeti_Idle_Eye_Blink" and "Yeti_Idle_Jump_On_Stage", so
				// they remove the dizzy effect, hide the snowball and silence the creation loop as
				// well.
				if (AnimationName.Contains ("Yeti_Idle") || AnimationName.Contains ("Yeti_Object_Throw")) {
					if (transform.Find ("dizzyAnim") != null) {
						Destroy (transform.Find ("dizzyAnim").gameObject);
					}
					transform.Find ("yeti_ball_create").gameObject.SetActive (false);

					StopCoroutine ("PlayYetiSoundInLoop");

				}
				if (AnimationName.Equals ("Yeti_Cheer_Jump")) {
					StopCoroutine ("PlayYetiSoundInLoop");
					if (transform.Find ("dizzyAnim") != null) {
						Destroy (transform.Find ("dizzyAnim").gameObject);
					}
					transform.Find ("yeti_ball_create").gameObject.SetActive (false);
					StartCoroutine (PlayClip (YetiAudio.instance._mole_LevelFailedmolehappy));
				}
				// Any animation outside the three dizziness names removes the dizzy effect, but
				// only once stunnedMove has run down to zero.
				if (AnimationName.Equals ("Yeti_Dizziness_loop") == false && AnimationName.Equals ("Yeti_Dizziness_start") == false && AnimationName.Equals ("Yeti_Dizziness_reverse") == false && GamePlay.instance.stunnedMove <= 0 && transform.Find ("dizzyAnim") != null) {
					Destroy (transform.Find ("dizzyAnim").gameObject);
				}
				if (AnimationName.Equals ("Yeti_Fall_Down") && transform.Find ("dizzyAnim") != null) {
					Destroy (transform.Find ("dizzyAnim").gameObject);
				}
				if (AnimationName.Equals ("Yeti_Dizziness_loop")) {
					StopCoroutine ("PlayYetiSoundInLoop");
					// Becoming dizzy cancels snowball creation and sets the attack mode to -1.
					// OnAnimationComplete chooses neither the big nor the small creation loop for
					// a negative mode.
					GamePlay.instance.isCreatingAnimStarted = false;
					GamePlay.instance.YetiAttackMode = -1;

					transform.Find ("yeti_ball_create").gameObject.SetActive (false);
					

					if (transform.Find ("dizzyAnim") == null) {
						GameObject dizzy = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/mole_dizzy_anim"));
						dizzy.transform.SetParent (transform);
						dizzy.name = "dizzyAnim";
						// The effect is a child of the yeti. Its local x copies the yeti's own
						// local x, and it sits 4 units up at z -2.
						dizzy.transform.localPosition = new Vector3 (transform.localPosition.x, 4f, -2f);
						StartCoroutine (PlayClip(YetiAudio.instance._mole_Dizziness));
					}
				}

				if (AnimationName.Contains ("Yeti_Object_Throw")) {
					StopCoroutine ("PlayYetiSoundInLoop");
				}


				// Only track 0 is used, so each call replaces the current animation.
				YetiSkeletonAnimation.state.SetAnimation (0, AnimationName, ShouldPlayInLoop);
				YetiSkeletonAnimation.name = AnimationName;




				if (AnimationName.Equals ("Yeti_Laugh")) {
					StartCoroutine (PlayClip(YetiAudio.instance.YetiLaughSound, 0.1f, false));
				} else if (AnimationName.Equals ("Yeti_Come_On")) {
					StartCoroutine (PlayClip(YetiAudio.instance.YetiLaughSound, 0.1f, false));
				} else if (AnimationName.Equals ("Yeti_Fall_Down")) {
					StartCoroutine (PlayClip(YetiAudio.instance._mole_Death));
				}else if (AnimationName.Equals ("Yeti_Cheer_Jump")) {
					if (transform.Find ("dizzyAnim") != null) {
						Destroy (transform.Find ("dizzyAnim").gameObject);
					}
					transform.Find ("yeti_ball_create").gameObject.SetActive (false);
					StartCoroutine (PlayClip(YetiAudio.instance._mole_LevelFailedmolehappy));
				} else if (AnimationName.Contains ("Yeti_Power_Create_loop")) {
					StartCoroutine (PlayClip(YetiAudio.instance.YetiCreatingSnowballSound, 0f, true));

				} else if (AnimationName.Equals ("Yeti_Jump_Down_On_Stage")) {
					StartCoroutine (PlayClip(YetiAudio.instance.YetiEntryJumpSound));

				} else if (AnimationName.Contains ("Yeti_Take_Snow")) {
					StartCoroutine (PlayClip(YetiAudio.instance.YetiTakingSnowSound, 0.5f));

				}
				// "Yeti_Power_Create_loop_Big_R" is kept out of creating mode. Its completion
				// therefore takes the non-creating branch of OnAnimationComplete and leads to the
				// sad animations.
				if ((AnimationName.Contains ("Yeti_Power_Create_loop") && AnimationName.Equals ("Yeti_Power_Create_loop_Big_R") == false) && GamePlay.instance != null) {
					GamePlay.instance.isCreatingAnimStarted = true;
				}
			} else {
				YetiSkeletonAnimation.state.SetAnimation (0, AnimationName, ShouldPlayInLoop);
			}
		} else {
			StartCoroutine (PlayYetiAnimWithDelay (AnimationName, ShouldPlayInLoop, DelayInAnimation));

		}
	}

	/// <summary>
	/// Sets the animation only, without the side effects of the undelayed path.
	/// </summary>
	IEnumerator PlayYetiAnimWithDelay(string AnimationName, bool ShouldPlayInLoop = false, float DelayInAnimation = 0){
		yield return new WaitForSeconds (DelayInAnimation);
		
		YetiSkeletonAnimation.state.SetAnimation (0, AnimationName, ShouldPlayInLoop);
	}



	private void OnDestroy(){
		if (YetiSkeletonAnimation != null && YetiSkeletonAnimation.state != null)
			YetiSkeletonAnimation.state.Complete -= OnAnimationComplete;
	}

	private void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount){

		// The state's string form is compared with single animation names. That works because
		// every call here sets track 0 only.
		string currentAnimtionName = state.ToString();
		// While creating, each completion is routed by combat state. Spine raises Complete at the
		// end of every loop cycle, so the looping create animation also arrives here each cycle.
		if (GamePlay.instance != null && GamePlay.instance.isCreatingAnimStarted == true) {
			
			if (currentAnimtionName.Equals ("Yeti_Object_Throw_Big") || currentAnimtionName.Equals ("Yeti_Object_Throw_Small")) {
				GamePlay.instance.isCreatingAnimStarted = false;
				PlayYetiAnimation ("Yeti_Idle");
			} else if (currentAnimtionName.Equals ("Yeti_Hit_loop_Big_Power") || currentAnimtionName.Equals ("Yeti_Hit_loop_Small_Power") || currentAnimtionName.Equals ("Yeti_Hit_loop_Big_Power_Pose") || currentAnimtionName.Equals ("Yeti_Hit_loop_Small_Power_Pose")) {
				// A positive attack mode leads to the small reverse and zero to the big one. A
				// negative mode only clears isMoleHitStart.
				if (GamePlay.instance.YetiAttackMode > 0) {
					PlayYetiAnimation ("Yeti_Hit_loop_Small_Power_Reverse");
					GamePlay.instance.isCreatingAnimStarted = false;
					transform.Find ("yeti_ball_create").gameObject.SetActive (false);
				} else if (GamePlay.instance.YetiAttackMode == 0) {
					PlayYetiAnimation ("Yeti_Hit_loop_Big_Power_Reverse");
					GamePlay.instance.isCreatingAnimStarted = false;
					transform.Find ("yeti_ball_create").gameObject.SetActive (false);
				}

				GamePlay.instance.isMoleHitStart = false;
			} else if (currentAnimtionName.Equals ("Yeti_Hit_loop") || currentAnimtionName.Equals ("Yeti_Hit_start")) {
				PlayYetiAnimation ("Yeti_Hit_reverse");
				GamePlay.instance.isMoleHitStart = false;
				GamePlay.instance.isCreatingAnimStarted = false;
				transform.Find ("yeti_ball_create").gameObject.SetActive (false);
			} else {
				// Any other completion, including each cycle of a create loop, starts the create
				// loop that matches the attack mode again and shows the snowball effect.
				if (GamePlay.instance.YetiAttackMode == 0) {
					PlayYetiAnimation ("Yeti_Power_Create_loop_Big", true);
					transform.Find ("yeti_ball_create").gameObject.SetActive (true);
				} else if (GamePlay.instance.YetiAttackMode > 0) {
					PlayYetiAnimation ("Yeti_Power_Create_loop_Small", true);
					transform.Find ("yeti_ball_create").gameObject.SetActive (true);
				}
			}
		} else {
			if (GamePlay.instance != null) {
				if (currentAnimtionName.Equals ("Yeti_Dizziness_reverse") || currentAnimtionName.Equals ("Yeti_Idle_Eye_Blink") || currentAnimtionName.Equals ("Yeti_See_Right_Left") || currentAnimtionName.Equals ("Yeti_Idle_Jump_On_Stage") || currentAnimtionName.Equals ("Yeti_Idle") || currentAnimtionName.Equals ("Yeti_Object_Throw_Big") || currentAnimtionName.Equals ("Yeti_Object_Throw_Small") || currentAnimtionName.Equals ("Yeti_Hit_reverse") || currentAnimtionName.Equals ("Yeti_Object_Creat_reverse") || currentAnimtionName.Equals ("Yeti_Laugh")) {

					if (transform.Find ("dizzyAnim") != null) {
						Destroy (transform.Find ("dizzyAnim").gameObject);
					}
					transform.Find ("yeti_ball_create").gameObject.SetActive (false);
					// Example: a blink starts with the counter at 0. Completions raise it to 1, 2
					// and 3, each replaying Idle, and the next one reaches 4 and blinks, so three
					// Idle cycles run between blinks.
					YetiIdleBreathCoutner++;

					if (YetiIdleBreathCoutner == 4) {
						YetiIdleBreathCoutner = 0;
						PlayYetiAnimation ("Yeti_Idle_Eye_Blink");
					} else {
						PlayYetiAnimation ("Yeti_Idle");
					}
				} else if (currentAnimtionName.Equals ("Yeti_Hit_loop") || currentAnimtionName.Equals ("Yeti_Hit_start")) {
					PlayYetiAnimation ("Yeti_Hit_reverse");
				} else if (currentAnimtionName.Equals ("Yeti_Take_Snow_Big") || currentAnimtionName.Equals ("Yeti_Hit_loop_Big_Power_Reverse") || currentAnimtionName.Equals ("Yeti_Hit_loop_Big_Power") || currentAnimtionName.Equals ("Yeti_Hit_loop_Big_Power_Pose")) {
					PlayYetiAnimation ("Yeti_Power_Create_loop_Big", true);
					transform.Find ("yeti_ball_create").gameObject.SetActive (true);
				} else if (currentAnimtionName.Equals ("Yeti_Take_Snow_Small") || currentAnimtionName.Equals ("Yeti_Hit_loop_Small_Power_Reverse") || currentAnimtionName.Equals ("Yeti_Hit_loop_Small_Power") || currentAnimtionName.Equals ("Yeti_Hit_loop_Small_Power_Pose")) {
					PlayYetiAnimation ("Yeti_Power_Create_loop_Small", true);
					transform.Find ("yeti_ball_create").gameObject.SetActive (true);
				} else if (currentAnimtionName.Equals ("Yeti_Sad_P")) {
					PlayYetiAnimation ("Yeti_Sad_L", true);
				} else if (currentAnimtionName.Equals ("Yeti_Power_Create_loop_Big_R")) {
					PlayYetiAnimation ("Yeti_Sad_P");
				}
			} else if (currentAnimtionName.Equals ("Yeti_Story_Step_Jump")) {
				
				PlayYetiAnimation ("Yeti_Story_Step_Idle", true);
			}
		}
	}
}
