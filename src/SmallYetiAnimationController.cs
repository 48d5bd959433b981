/*
 * Plays the small yeti's Spine animations on track 0 and chains them from the Complete handler, so
 * one-shot animations fall back to looping Idle. A laugh sound follows Devil_Laugh and
 * Eyebrow_Up_Down by half a second through YetiAudio.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class SmallYetiAnimationController : MonoBehaviour
{
	[HideInInspector]
    public SkeletonAnimation SmallYetiSkeletonAnimation;  
    public static SmallYetiAnimationController instance;
	[HideInInspector]
	public bool shouldPlaySmallYetiSound = true;

	private void Awake()
	{
        if (instance == null)
        {
            instance = this;
        }
	}

    void OnEnable()
    {
        // Takes the SkeletonAnimation from this object before Start subscribes to it.
        SmallYetiSkeletonAnimation = transform.GetComponent<SkeletonAnimation>();
    }

    void Start()
    {
        SmallYetiSkeletonAnimation.state.Complete += OnAnimationComplete; //Called when animation gets Complete
      
    }

    private void OnDestroy()
    {
       // Skips unsubscribing when the component or its state is gone.
       if(SmallYetiSkeletonAnimation != null && SmallYetiSkeletonAnimation.state!= null)
            SmallYetiSkeletonAnimation.state.Complete -= OnAnimationComplete;
    }

    public void PlaySmallYetiAnimation(string AnimationName, bool ShouldPlayInLoop = false, float DelayInAnimation = 0)
    {
        SmallYetiSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
        if (AnimationName.Equals("Devil_Laugh") || AnimationName.Equals("Eyebrow_Up_Down"))
        {
            // Invoke calls the method by name after 0.5 s.
            Invoke("smallYetiLaughSound",0.5f);
        }

        
    }

    void smallYetiLaughSound()
    {
        YetiAudio.instance.playAudioOneShot(YetiAudio.instance.smallYetiLaughSound);
    }

    private void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        string tempString = state.ToString();

        if (tempString.Equals("Devil_Laugh") ||
             tempString.Equals("Idle_EB") || tempString.Equals("Hit") || tempString.Equals("Eyebrow_Up_Down") || tempString.Equals("Jump_For_Power"))
        {
            PlaySmallYetiAnimation("Idle", true, 0);
        }
        else
        {
            if (tempString.Equals("Idle"))
            {
                // Idle's third reported loop plays Idle_EB once, whose completion returns to
                // looping Idle; See_Right_Left likewise leads to Devil_Laugh, then Idle.
                if (loopCount == 3)
                {
                    PlaySmallYetiAnimation("Idle_EB", false, 0);
                }
            }
            else if (tempString.Equals("See_Right_Left"))
            {
                PlaySmallYetiAnimation("Devil_Laugh", false, 0);
            }
        }
    }
}
