/*
 * Drives a Spine small-yeti character through a chain of animations. PlaySmallYetiAnimation clears
 * all tracks and sets the clip on track 0; "Devil_Laugh" also schedules a laugh sound half a
 * second later. The completion handler sends short reactions back to looping Idle, Devil_Laugh on
 * to Eyebrow_Up_Down, and at one point picks a random idle variation. The component is cached in
 * OnEnable, the handler is subscribed in Start and removed on destroy.
 */
using LannoLin;
using LannoLin.Controllers;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SmallYetiCageAnimation : MonoBehaviour
{
    [HideInInspector]
    public SkeletonAnimation SmallYetiSkeletonAnimation;
    public AudioClip smallYetiLaughSound;
    int loopCount = 0;
    [HideInInspector]
    public bool shouldPlaySmallYetiSound = true;

    private void OnEnable()
    {
        loopCount = 0;
        SmallYetiSkeletonAnimation = transform.GetComponent<SkeletonAnimation>();
    }

    private void Start()
    {
        SmallYetiSkeletonAnimation.state.Complete += OnAnimationComplete;
    }

    private void OnDestroy()
    {
        if (SmallYetiSkeletonAnimation != null && SmallYetiSkeletonAnimation.state != null)
        {
            SmallYetiSkeletonAnimation.state.Complete -= OnAnimationComplete;
        }
    }

    public void PlaySmallYetiAnimation(string AnimationName, bool ShouldPlayInLoop = false)
    {
        // Clearing first means the new clip starts at once instead of mixing with whatever was
        // playing.
        SmallYetiSkeletonAnimation.state.ClearTracks();
        SmallYetiSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);

        if (AnimationName.Equals("Devil_Laugh"))
        {
            Invoke("smallYetiLaughSoundPlay", 0.5f);
        }
    }
    void smallYetiLaughSoundPlay()
    {
        playAudioOneShot(smallYetiLaughSound);
    }

    public void playAudioOneShot(AudioClip clip)
    {
        // Plays only when sound is enabled globally and the object's audio source is enabled.
        if (AudioManager.isSoundEnabled && transform.audioSource().enabled)
        {
            transform.audioSource().PlayOneShot(clip);
        }
    }

    void OnAnimationComplete(Spine.TrackEntry entry)
    {
        // Counts every completion since the last enable, not just Idle loops, and is reset only in
        // OnEnable.
        loopCount++;
        var animationName = entry.animation.name.ToString();
        // These clips play once and fall back to looping Idle, which then keeps completing each
        // loop.
        if (animationName.Equals("Idle_EB") || animationName.Equals("Angry") || animationName.Equals("Eyebrow_Up_Down") || animationName.Equals("See_Right_Left"))
        {
            PlaySmallYetiAnimation("Idle", true);
        }
        else if (animationName.Equals("Devil_Laugh"))
        {
            PlaySmallYetiAnimation("Eyebrow_Up_Down");
        }
        else if (animationName.Equals("Idle") && loopCount == 3)
        {
            // The integer upper bound is exclusive, so index is 0 or 1, an even choice between the
            // two clips.
            var index = Random.Range(0, 2);
            if (index == 0)
            {
                PlaySmallYetiAnimation("Idle_EB");
            }
            else
            {
                PlaySmallYetiAnimation("See_Right_Left");
            }
        }
    }

}
