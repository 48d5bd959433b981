/*
 * Drives one Spine character through a fixed chain of animations on track 0. The two public calls
 * start Greedy_Pose or Eating. The Complete handler, subscribed in Start and removed in OnDestroy,
 * picks the next animation from the finished one's name. So Eating falls back to looping Idle,
 * Idle later plays Idle_EB, and Greedy_Pose leads to Greedy.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class DeliciousCharAnimContorller : MonoBehaviour
{
  
    public SkeletonAnimation CharacterSkeletonAnimation;
    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static DeliciousCharAnimContorller instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        CharacterSkeletonAnimation.state.Complete += OnAnimationComplete; //Called when animation gets Complete
    }

    void PlayCharacterAnimation(string AnimationName, bool ShouldPlayInLoop = false, float DelayInAnimation = 0)
    {
        CharacterSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
        // Component.name renames the GameObject, so the object's name records the last animation
        // started.
        CharacterSkeletonAnimation.name = AnimationName;
    }

    public void greedyAnimation()
    {
        PlayCharacterAnimation("Greedy_Pose");
    }

    public void eatingAnimation()
    {
        PlayCharacterAnimation("Eating");
    }

    private void OnDestroy()
    {
        CharacterSkeletonAnimation.state.Complete -= OnAnimationComplete;
    }

    private void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        string tempString = state.ToString();

        switch (tempString)
        {
            case "Idle":
                {
                    // When the looping Idle reports a loop count of 3, Idle_EB plays once, and its
                    // completion returns to looping Idle.
                    if (loopCount == 3)
                    {
                        PlayCharacterAnimation("Idle_EB");
                    }
                }
                break;

            case "Idle_EB" :
                PlayCharacterAnimation("Idle",true);
                break;

            case "Eating":
                PlayCharacterAnimation("Idle", true);
                break;

            case "Greedy_Pose":
                PlayCharacterAnimation("Greedy");
                break;
        }
    }

}
