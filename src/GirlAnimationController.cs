/*
 * Drives a Spine skeleton's animations for the girl character and plays sounds to match. Callers
 * ask for an animation by name through PlayGirlAnimation, which picks its behaviour from the state
 * of the GamePlay singleton. The current animation is recorded in the GameObject's name so that a
 * repeat request is skipped. A Complete listener on the Spine animation state, added in Start and
 * removed in OnDestroy, chains follow-up animations: back to a looping idle, or into the dance
 * sequence once the game is complete. A flag with a ten-second cooldown limits how often some
 * sounds play.
 */
using System.Collections;
using UnityEngine;
using Spine.Unity;
using Spine;
using LannoLin.Controllers;

public class GirlAnimationController : MonoBehaviour
{
    /// <summary>
    /// Fetched in OnEnable, which Unity runs before Start, so Start can subscribe to its state.
    /// </summary>
    SkeletonAnimation GirlSkeletonAnimation;
    /// <summary>
    /// While false, the happy-animation sound is skipped. Hi, Bell and happy sounds clear it, and
    /// EnableGirlSound sets it back.
    /// </summary>
    bool ShouldPlayGirlSound = true;
    // Use this for initialization
    void OnEnable()
    {
        GirlSkeletonAnimation = transform.GetComponent<SkeletonAnimation>();
    }

    void Start()
    {
        GirlSkeletonAnimation.state.Complete += OnAnimationComplete;
    }

    /// <summary>
    /// Ends the cooldown ten seconds after the last Hi, Bell or happy sound. Callers stop any
    /// running copy first, so each new sound restarts the full ten seconds instead of letting an
    /// older timer end it early.
    /// </summary>
    IEnumerator EnableGirlSound()
    {
        yield return new WaitForSeconds(10.0f);  //Waiting for 10 seconds
        ShouldPlayGirlSound = true;

    }
    /// <summary>
    /// The sound setting and AudioSource checks are made once, before the wait. A Delay of zero
    /// plays the clip in the same frame.
    /// </summary>
    IEnumerator PlayClip(AudioClip CurrentClip, float Delay=0)
    {
        if (AudioManager.isSoundEnabled == true && transform.GetComponent<AudioSource>().enabled == true)
        {
            if (Delay != 0)
            {
                yield return new WaitForSeconds(Delay);//Delaying on Play Clip
                transform.GetComponent<AudioSource>().PlayOneShot(CurrentClip);
            }
            else
            {
                transform.GetComponent<AudioSource>().PlayOneShot(CurrentClip);
            }
        }
    }
    /// <summary>
    /// Maps an animation name to its clip and start delay, and names not listed play nothing. For
    /// example, Girl_Happy while the flag is true plays the happy clip after 0.3 seconds and blocks
    /// happy sounds for ten seconds, so a second Girl_Happy in that time is silent.
    /// </summary>
    void PlayGirlSound(string AnimationName)
    {
        if (AudioManager.isSoundEnabled)
        {
            if (AnimationName.Equals("Girl_Hi"))
            {
                StartCoroutine(PlayClip(HippoAudio.instance._girl_Hello, 0.7f));//Playing after 0.7 sec
                ShouldPlayGirlSound = false;
                StopCoroutine("EnableGirlSound");
                StartCoroutine("EnableGirlSound");
            }
            else if (AnimationName.Equals("Girl_Skid"))
                StartCoroutine(PlayClip(HippoAudio.instance._girl_ComingWithCart, 0));
            else if (AnimationName.Equals("Girl_Bell_Total"))
            {
                StartCoroutine(PlayClip(HippoAudio.instance._girl_Bell, 0.7f));
                ShouldPlayGirlSound = false;
                StopCoroutine("EnableGirlSound");
                StartCoroutine("EnableGirlSound");
            }
            else if (AnimationName.Equals("Girl_Extreme_Happy") || AnimationName.Equals("Girl_Happy"))
            {
                if (ShouldPlayGirlSound == true)
                {
                    StartCoroutine(PlayClip(HippoAudio.instance._girl_HappyJump, 0.3f));
                    ShouldPlayGirlSound = false;
                    StopCoroutine("EnableGirlSound");
                    StartCoroutine("EnableGirlSound");
                }
            }
            else if (AnimationName.Equals("Girl_Afraid"))//Girl getting afraid when bomb comes
            {
                StartCoroutine(PlayClip(HippoAudio.instance._girl_MovesLeft, 0.5f));
            }
        }
    }
    //Play Girl animation with name
    public void PlayGirlAnimation(string AnimationName, bool ShouldPlayInLoop = false, float DelayInAnimation = 0)
    {
        // Immediate path. Which branch runs depends on whether a GamePlay instance exists and
        // whether its game is complete.
        if (DelayInAnimation == 0)//Play animation without delay
        {
            if (GamePlay.instance != null && GamePlay.instance.gameComplete == false)
            {
                // Skid always resets the pose and plays at double speed, bypassing the name check,
                // so it restarts even if it is already current. It does not update the recorded
                // name or call PlayGirlSound.
                if (AnimationName == "Girl_Skid")
                {
                    if (AnimationName != "Story_Step_3_&_5_2nd")
                    {
                        GirlSkeletonAnimation.state.ClearTracks(); //Clears all tracks of animation State.
                        GirlSkeletonAnimation.skeleton.SetToSetupPose(); //Resets the skeleton to its setup pose(Converts the Pose to IDLE)
                    }
                    var entry = GirlSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
                    entry.timeScale = 2.0f;
                }
                else
                {
                    // The GameObject's name holds the last animation started here, so a request
                    // for the one already playing does nothing. For example, a second Girl_Idle
                    // request leaves the running loop alone.
                    if (gameObject.name != AnimationName)
                    {
                        // Story_Step_3_&_5_2nd is laid over the current pose without clearing
                        // tracks, and it is not recorded in the name.
                        if (AnimationName != "Story_Step_3_&_5_2nd")
                        {
                            GirlSkeletonAnimation.state.ClearTracks(); //Clears all tracks of animation State.
                            GirlSkeletonAnimation.skeleton.SetToSetupPose(); //Resets the skeleton to its setup pose(Converts the Pose to IDLE)
                        }
                        GirlSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
                        // While the game is paused the name is left unchanged, so the same request
                        // can start the animation again after resuming.
                        if (AnimationName != "Story_Step_3_&_5_2nd" && !GamePlayUI.instance.isGamePaused)
                        {
                            gameObject.name = AnimationName; //GameObject name replaced with AnimationName
                        }

                        PlayGirlSound(AnimationName);
                    }
                }
            }
            else if (GamePlay.instance != null && GamePlay.instance.gameComplete == true)
            {
                // After the game completes, only the three dance animations are accepted. Once
                // Girl_Dance_loop is recorded, every later request in this branch is ignored. Only
                // Girl_Dance_start resets the pose first.
                if (gameObject.name.Equals("Girl_Dance_loop") == false)
                {
                    if (AnimationName == "Girl_Dance_start")
                    {
                        GirlSkeletonAnimation.state.ClearTracks(); //Clears all tracks of animation State.
                        GirlSkeletonAnimation.skeleton.SetToSetupPose(); //Resets the skeleton to its setup pose(Converts the Pose to IDLE)
                    }
                    if (AnimationName == "Girl_Dance_start" || AnimationName == "Girl_Dance_loop" || AnimationName == "Girl_Dance_Reverse")
                    {
                        GirlSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
                        gameObject.name = AnimationName; //GameObject name replaced with AnimationName
                    }
                }
            }
            else
            {
                // With no GamePlay instance, the animation always restarts from the setup pose,
                // with no name record and no sound.
                GirlSkeletonAnimation.state.ClearTracks(); //Clears all tracks of animation State.
                GirlSkeletonAnimation.skeleton.SetToSetupPose(); //Resets the skeleton to its setup pose(Converts the Pose to IDLE)
                GirlSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
            }
        }
        else //Play animation with delay
        {
            StartCoroutine(PlayGirlAnimWithDelay(AnimationName, ShouldPlayInLoop, DelayInAnimation));
        }
    }
    /// <summary>
    /// Delayed requests skip all GamePlay checks, name recording and sounds. They reset the pose
    /// and play the animation after the wait.
    /// </summary>
    IEnumerator PlayGirlAnimWithDelay(string AnimationName, bool ShouldPlayInLoop = false, float DelayInAnimation = 0)
    {
        yield return new WaitForSeconds(DelayInAnimation);

        GirlSkeletonAnimation.state.ClearTracks(); //Clears all tracks of animation State.
        GirlSkeletonAnimation.skeleton.SetToSetupPose(); //Resets the skeleton to its setup pose(Converts the Pose to IDLE)
        GirlSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
    }
    void OnDestroy()
    {
        GirlSkeletonAnimation.state.Complete -= OnAnimationComplete;
    }
    /// <summary>
    /// Fires whenever a track finishes an animation, and for looping animations at the end of each
    /// loop.
    /// </summary>
    void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // The state's string form is compared against animation names to decide what plays next.
        string Animationname = state.ToString();
        // Hi, Bell, Afraid_Reverse, Dance_Reverse and both happy animations all fall back the same
        // way: Girl_Dance_start if the game is complete, otherwise a looping Girl_Idle.
        if (Animationname.Equals("Girl_Hi"))
        {
            if (GamePlay.instance != null && GamePlay.instance.gameComplete == true)
            {
                PlayGirlAnimation("Girl_Dance_start");
            }
            else
            {
                PlayGirlAnimation("Girl_Idle", true);
            }
        }
        else if (Animationname.Equals("Girl_Bell_Total"))
        {
            if (GamePlay.instance != null && GamePlay.instance.gameComplete == true)
            {
                PlayGirlAnimation("Girl_Dance_start");
            }
            else
            {
                PlayGirlAnimation("Girl_Idle", true);
            }
        }
        else if (Animationname.Equals("Girl_Dance_start"))
        {
            // The dance start flows straight into the looping dance.
            PlayGirlAnimation("Girl_Dance_loop", true);
        }
        else if (Animationname.Equals("Girl_Dance_loop"))
        {
            // Checked at each loop end. Clearing the flag means the reverse is requested once each
            // time the flag is set.
            if (GamePlay.instance != null && GamePlay.instance.changeGirlAnimState == true)
            {
                PlayGirlAnimation("Girl_Dance_Reverse");
                GamePlay.instance.changeGirlAnimState = false;
            }
        }
        else if (Animationname.Equals("Girl_Afraid_Reverse"))
        {
            if (GamePlay.instance != null && GamePlay.instance.gameComplete == true)
            {
                PlayGirlAnimation("Girl_Dance_start");
            }
            else
            {
                PlayGirlAnimation("Girl_Idle", true);
            }
        }
        else if (Animationname.Equals("Girl_Dance_Reverse"))
        {
            if (GamePlay.instance != null && GamePlay.instance.gameComplete == true)
            {
                PlayGirlAnimation("Girl_Dance_start");
            }
            else
            {
                PlayGirlAnimation("Girl_Idle", true);
            }
        }
        else if (Animationname.Equals("Girl_Extreme_Happy"))
        {
            if (GamePlay.instance != null && GamePlay.instance.gameComplete == true)
            {
                PlayGirlAnimation("Girl_Dance_start");
            }
            else
            {
                PlayGirlAnimation("Girl_Idle", true);
            }
        }
        else if (Animationname.Equals("Girl_Happy"))
        {
            if (GamePlay.instance != null && GamePlay.instance.gameComplete == true)
            {
                PlayGirlAnimation("Girl_Dance_start");
            }
            else
            {
                PlayGirlAnimation("Girl_Idle", true);
            }
        }
        else if (Animationname.Equals("Girl_Afraid"))
        {
            // Afraid is followed one second later by its reverse, through the delayed path. When
            // the reverse completes, the handler returns to idle or to the dance.
            PlayGirlAnimation("Girl_Afraid_Reverse", false, 1.0f);
        }
    }
}
