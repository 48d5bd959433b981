/*
 * Plays Spine animations on this object's SkeletonAnimation for the character named by
 * GamePlayUI.instance.lastCharacter: a panda clip when it equals "panda", a cat clip otherwise.
 * Every public Play method funnels into StartAnimation, which replaces whatever is on track 0. A
 * Complete handler chains clips: a finished happy clip returns to looping idle, and a finished
 * sad-reverse clip plays happy once. Start caches the component and subscribes the handler;
 * OnEnable re-subscribes only after that cache exists.
 */
using Spine.Unity;
using UnityEngine;

public class CatAndPandaAnimatorController : MonoBehaviour
{
    SkeletonAnimation SkeletonAnimation;
    void Start()
    {
        SkeletonAnimation = GetComponent<SkeletonAnimation>();
        SkeletonAnimation.state.Complete += OnAnimationComplete;
    }
    private void OnEnable()
    {
        // On first activation OnEnable runs before Start, so the component is still null here and
        // Start does the subscription instead.
        if (SkeletonAnimation != null)
            SkeletonAnimation.state.Complete += OnAnimationComplete;
    }
    private void OnDisable()
    {
        SkeletonAnimation.state.Complete -= OnAnimationComplete;
    }

    public void PlayIdleAnimation()
    {
        if (GamePlayUI.instance.lastCharacter == "panda")
        {
            StartAnimation("panda idle", true);
        }
        else
        {
            StartAnimation("Cat_Idle", true);
        }
    }

    public void PlayExtremeHappyAnimation(bool isFromStoryStep = false)
    {
        // isFromStoryStep forces the panda clip whatever the last character is, and plays it once
        // instead of looping.
        if (GamePlayUI.instance.lastCharacter == "panda" || isFromStoryStep)
        {
            if (isFromStoryStep)
            {
                StartAnimation("panda_Extreme_Happy", false);
            }
            else
            {
                StartAnimation("panda_Extreme_Happy", true);
            }
        }
        else
        {
            StartAnimation("Cat_Extreme_Happy", true);
        }
    }
    public void PlayHappyAnimation(bool shouldPlayInLoop)
    {
        if (GamePlayUI.instance.lastCharacter == "panda")
        {
            StartAnimation("panda_Happy", shouldPlayInLoop);
        }
        else
        {
            StartAnimation("Cat_Happy", shouldPlayInLoop);
        }
    }

    public void PlaySadAnimation()
    {
        if (GamePlayUI.instance.lastCharacter == "panda")
        {
            StartAnimation("Panda Sad", false);
        }
        else
        {
            StartAnimation("Sad", false);
        }
    }
    public void PlaySadReverseAnimation()
    {
        if (GamePlayUI.instance.lastCharacter == "panda")
        {
            StartAnimation("Panda Sad Reverse");

        }
        else
        {
            StartAnimation("Sad_Reverse");
        }
    }
    private void StartAnimation(string animationName, bool shouldPlayInLoop = false)
    {
        // Acts as an if: returns without playing when Start has not cached the component yet, so
        // early calls are dropped rather than queued.
        while (SkeletonAnimation == null)
            return;
        SkeletonAnimation.state.SetAnimation(0, animationName, shouldPlayInLoop);
    }
    private void OnAnimationComplete(Spine.TrackEntry entry)
    {
        var animationName = entry.animation.name.ToString();

        if (animationName.Equals("Cat_Happy") || animationName.Equals("panda_Happy"))
        {
            // While a power is in use the happy clip is left to finish without going back to idle.
            if (!GamePlayUI.instance.isPowerInUse)
            {
                PlayIdleAnimation();
            }
        }
        else if (animationName.Equals("Sad_Reverse") || animationName.Equals("Panda Sad Reverse"))
        {
            // Non-looping, so its own completion then hits the branch above, e.g. Sad_Reverse,
            // then Cat_Happy once, then Cat_Idle looping.
            PlayHappyAnimation(false);
        }
    }
}
