/*
 * Plays the worm's Spine animations on track 0, resetting the skeleton before each one so no
 * earlier pose or track carries over. PlayWormAnimation speeds up the release and crossing
 * animations, and removes the worm once GamePlay reports the level complete. Delayed requests go
 * through a coroutine instead. The Complete handler answers Girl_Afraid with its reverse a second
 * later.
 */
using System.Collections;
using LannoLin.Controllers;
using Spine;
using Spine.Unity;
using UnityEngine;

public class WormAnimationController : MonoBehaviour
{
    /// <summary>
    /// Filled from this object in OnEnable, ahead of the subscription in Start.
    /// </summary>
    private SkeletonAnimation WormSkeletonAnimation;

    private void OnEnable()
    {
        WormSkeletonAnimation = transform.GetComponent<SkeletonAnimation>();
    }

    void Start()
    {
        WormSkeletonAnimation.state.Complete += OnAnimationComplete; //Called when animation gets Complete
    }

    //Plays Specified clip With sounds enabled
    IEnumerator PlayClip(AudioClip CurrentClip, float Delay = 0)
    {
        // Plays through this object's own AudioSource, only when sound is enabled and that source
        // is enabled.
        if (AudioManager.isSoundEnabled)
        {
            if (GetComponent<AudioSource>().enabled)
            {
                if (Delay != 0) //If Delay is Not 0 then wait till delay gets finished
                {
                    yield return new WaitForSeconds(Delay);
                    GetComponent<AudioSource>().PlayOneShot(CurrentClip);
                }
                else //Play Clip Instantly
                {
                    GetComponent<AudioSource>().PlayOneShot(CurrentClip);
                }
            }
        }
    }

    public void PlayWormAnimation(string AnimationName, bool ShouldPlayInLoop = false, float DelayInAnimation = 0)
    {
        if (DelayInAnimation == 0)
        {
            if (GamePlay.instance != null && !GamePlay.instance.gameComplete)
            {
                // Clearing tracks and returning to the setup pose first keeps bones moved by the
                // previous animation from showing in the new one.
                WormSkeletonAnimation.state.ClearTracks();
                WormSkeletonAnimation.skeleton.SetToSetupPose();

                if (AnimationName == "Worm_Release_From_Down" || AnimationName == "Worm_Release_From_Left")
                {
                    TrackEntry wormAnim2 = WormSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
        
                    // Release animations run 1.4 times as fast, crossing ones 1.5 times.
                    wormAnim2.timeScale = 1.4f;
                }
                else if (AnimationName == "Left_To_Right_Vertical" || AnimationName == "Left_To_Right_Horizontal" || AnimationName == "Right_To_Left_Vertical" || AnimationName == "Right_To_Left_Horizontal")
                {
                    TrackEntry wormAnim1 = WormSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
                    wormAnim1.timeScale = 1.5f;
                }
                else
                {
                    WormSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
                }

            }
            else if (GamePlay.instance != null && GamePlay.instance.gameComplete)
            {
                Destroy(gameObject);
            }

        }
        else
        {
            StartCoroutine(PlayWormAnimWithDelay(AnimationName, ShouldPlayInLoop, DelayInAnimation));
        }
    }

    /// <summary>
    /// Resets and plays after the wait with no game-state check and at normal speed.
    /// </summary>
    IEnumerator PlayWormAnimWithDelay(string AnimationName, bool ShouldPlayInLoop = false, float DelayInAnimation = 0)
    {
        yield return new WaitForSeconds(DelayInAnimation);
        WormSkeletonAnimation.state.ClearTracks();
        WormSkeletonAnimation.skeleton.SetToSetupPose();
        WormSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
    }

    private void OnDestroy()
    {
        WormSkeletonAnimation.state.Complete -= OnAnimationComplete;
    }

    private void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        string tempString = state.ToString();
        if (tempString.Equals("Girl_Afraid"))
        {
            // Passing a delay of 1 routes through PlayWormAnimWithDelay, so the reverse starts one
            // second later.
            PlayWormAnimation("Girl_Afraid_Reverse", false, 1);
        }
    }
}
