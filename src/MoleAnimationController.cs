/*
 * Plays the mole's Spine animations on track 0, along with the voice clips, prop effects and
 * game-state changes tied to them. Callers request an animation by name through PlayMoleAnimation.
 * It filters each request against GamePlay's over and complete flags, the last animation recorded
 * in the GameObject's name, and reverse-after-forward rules. The Complete handler then chains
 * follow-up animations, and most sequences end in looping Mole_Idle. Sounds go through the parent
 * object's AudioSource, and the repeating power sound is a coroutine started by name so the
 * StopCoroutine("PlayMoleSoundInLoop") calls can end it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using LannoLin.Controllers;

/// <summary>
/// This class is used to play all the Mole Animation
/// </summary>
public class MoleAnimationController : MonoBehaviour
{
    public SkeletonAnimation MoleSkeletonAnimation;
    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static MoleAnimationController instance;
    /// <summary>
    /// Lets the dizziness clip play once; PlayMoleAnimation clears it and this class never sets it
    /// back.
    /// </summary>
    public bool shouldPlayMoleSound = true;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void OnEnable()
    {
        // Overwrites any Inspector value with the SkeletonAnimation on this same object; OnEnable
        // runs before Start, so the subscription there has a target.
        MoleSkeletonAnimation = transform.GetComponent<SkeletonAnimation>();
    }

    void Start()
    {
        MoleSkeletonAnimation.state.Complete += OnAnimationComplete; //Called when animation gets Complete
    }

    /// <summary>
    /// Repeats the power clip by waiting one clip length, then playing it if sound, the parent
    /// AudioSource and the game are all active. It then restarts itself by name while the game is
    /// neither over nor complete, so the chain ends only through StopCoroutine with this name or at
    /// game end.
    /// </summary>
    public IEnumerator PlayMoleSoundInLoop()
    {
        yield return new WaitForSeconds(MoleAudio.instance._mole_Power.length);
        if (AudioManager.isSoundEnabled)
            if (transform.parent.GetComponent<AudioSource>().enabled)
                if (GamePlay.instance != null && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
                {
                    transform.parent.GetComponent<AudioSource>().PlayOneShot(MoleAudio.instance._mole_Power);
                    StopCoroutine("PlayMoleSoundInLoop");
                }
        if (GamePlay.instance != null && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
            StartCoroutine("PlayMoleSoundInLoop");
    }

    //Plays Specified clip With sounds enabled
    public IEnumerator PlayClip(AudioClip CurrentClip, float Delay = 0, bool shouldPlayInLoop = false)
    {
        if (AudioManager.isSoundEnabled)
        {
            if (transform.parent.GetComponent<AudioSource>().enabled)
            {
                if (Delay != 0) //If Delay is Not 0 then wait till delay gets finished
                {
                    yield return new WaitForSeconds(Delay);
                    if (!shouldPlayInLoop)
                        transform.parent.GetComponent<AudioSource>().PlayOneShot(CurrentClip);
                    else
                    {
                        // Plays the first copy now; stopping before restarting keeps a single
                        // repeating chain, which replays the clip one clip length later.
                        transform.parent.GetComponent<AudioSource>().PlayOneShot(CurrentClip);
                        StopCoroutine("PlayMoleSoundInLoop");
                        StartCoroutine("PlayMoleSoundInLoop");
                    }
                }
                else //Play Clip Instantly
                {
                    if (!shouldPlayInLoop)
                        transform.parent.GetComponent<AudioSource>().PlayOneShot(CurrentClip);
                    else
                    {
                        transform.parent.GetComponent<AudioSource>().PlayOneShot(CurrentClip);
                        StopCoroutine("PlayMoleSoundInLoop");
                        StartCoroutine("PlayMoleSoundInLoop");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Undoes the charging state: hides the red lightning child, clears GamePlay's creating flag,
    /// stops the looping sound and removes the dizziness effect if present.
    /// </summary>
    public void ResetAnimations()
    {
        transform.Find("lightning-Red").gameObject.SetActive(false);
        GamePlay.instance.isCreatingAnimStarted = false;
        StopCoroutine("PlayMoleSoundInLoop");

        if (transform.Find("dizzyAnim") != null)
        {
            Destroy(transform.Find("dizzyAnim").gameObject);
        }
    }

    public void PlayMoleAnimation(string AnimationName, bool ShouldPlayInLoop = false, float DelayInAnimation = 0)
    {
        // A nonzero delay skips every check below and hands off to PlayMoleAnimWithDelay.
        if (DelayInAnimation == 0)
        {
            if (GamePlay.instance != null && !GamePlay.instance.gameOver && !GamePlay.instance.gameComplete)
            {
                // Throwing ends the charge, so its lightning, flag and looping sound are cleared
                // first.
                if (AnimationName.Equals("Mole_Object_Throw"))
                {
                    transform.Find("lightning-Red").gameObject.SetActive(false);
                    GamePlay.instance.isCreatingAnimStarted = false;
                    StopCoroutine("PlayMoleSoundInLoop");
                }

                // Any animation outside the dizziness and hit families and
                // Mole_Object_Creat_reverse removes the dizziness effect; e.g. Mole_Laugh clears
                // it but Mole_Hit_loop keeps it.
                if (!(AnimationName.Equals("Mole_Dizziness_loop") || AnimationName.Equals("Mole_Dizziness_start") || AnimationName.Equals("Mole_Dizziness_reverse") ||
                    AnimationName.Equals("Mole_Hit_loop") || AnimationName.Equals("Mole_Hit_start") || AnimationName.Equals("Mole_Hit_reverse") || AnimationName.Equals("Mole_Object_Creat_reverse")) && transform.Find("dizzyAnim") != null)
                {
                    Destroy(transform.Find("dizzyAnim").gameObject);
                }

                if (AnimationName.Equals("Mole_Cheer_Jump"))
                {

                    if (transform.Find("dizzyAnim") != null)
                    {
                        Destroy(transform.Find("dizzyAnim").gameObject);
                    }
                    StopCoroutine("PlayMoleSoundInLoop");
                    transform.Find("lightning-Red").gameObject.SetActive(false);
                    StartCoroutine(PlayClip(MoleAudio.instance._mole_LevelFailedmolehappy));
                }

                bool shouldPlayAnimation = true;

                // A reverse plays only right after its forward animation: Mole_Dizziness_reverse
                // while the name records Mole_Idle is ignored, but after Mole_Dizziness_loop it
                // plays.
                if (AnimationName.Equals("Mole_Object_reverse"))
                {
                    if (!MoleSkeletonAnimation.name.Equals("Mole_Object_Throw"))
                        shouldPlayAnimation = false;
                }
                else if (AnimationName.Equals("Mole_Dizziness_reverse"))
                {
                    if (!MoleSkeletonAnimation.name.Equals("Mole_Dizziness_loop"))
                        shouldPlayAnimation = false;
                }
                else if (AnimationName.Equals("Mole_Object_Creat_reverse"))
                {
                    if (!MoleSkeletonAnimation.name.Equals("Mole_Object_Creat_loop"))
                        shouldPlayAnimation = false;
                }

                // Set even when the animation itself won't restart; OnAnimationComplete reads this
                // flag before anything else.
                if (AnimationName.Equals("Mole_Object_Creat_loop"))
                {
                    GamePlay.instance.isCreatingAnimStarted = true;
                }

                if (AnimationName.Equals("Mole_Dizziness_loop"))
                {
                    transform.Find("lightning-Red").gameObject.SetActive(false);
                    StopCoroutine("PlayMoleSoundInLoop");

                    // The effect is spawned once and found later by its child name dizzyAnim; its
                    // x copies the mole's own local x, while y and z are fixed at 4 and -2.
                    if (transform.Find("dizzyAnim") == null)
                    {
                        GameObject tempPref = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/mole_dizzy_anim"));
                        tempPref.transform.SetParent(transform);
                        tempPref.name = "dizzyAnim";

                        tempPref.transform.localPosition = new Vector3(transform.localPosition.x,4,-2);
                    }
                }

                // Requesting the animation already recorded does nothing, so repeated calls don't
                // restart a looping animation or its sound.
                if (MoleSkeletonAnimation.name != AnimationName && shouldPlayAnimation) //Peform animation change only if different animation played
                {
                    if (AnimationName.Equals("Mole_Object_Throw"))
                    {
                        TrackEntry throwAnim = MoleSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
                        // Plays the throw 25% faster than authored.
                        throwAnim.timeScale = 1.25f;
                    }
                    else
                    {
                        MoleSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
                    }

                    // Recorded only here, so the delayed path and the game-over branch leave the
                    // name unchanged.
                    MoleSkeletonAnimation.name = AnimationName;

                    if (AnimationName.Equals("Mole_Laugh"))
                    {
                        // Voice lines start 0.2 s after the animation.
                        StartCoroutine(PlayClip(MoleAudio.instance._mole_hahaha, 0.2f));
                    }
                    else if (AnimationName.Equals("Mole_Come_On"))
                    {
                        StartCoroutine(PlayClip(MoleAudio.instance._mole_Comeonvoice, 0.2f));
                    }
                    else if (AnimationName.Equals("Mole_Object_Creat_loop"))
                    {
                        // The only call that passes the loop flag, starting the repeating power
                        // sound.
                        StartCoroutine(PlayClip(MoleAudio.instance._mole_Power, 0, true));
                    }
                    else if (AnimationName.Equals("Mole_Dizziness_loop") && shouldPlayMoleSound)
                    {
                        StartCoroutine(PlayClip(MoleAudio.instance._mole_Dizziness));
                        // After this, later dizziness loops stay silent unless the public field is
                        // set true again.
                        shouldPlayMoleSound = false;
                    }
                    else if (AnimationName.Equals("Mole_Fall_Down"))
                    {
                        StartCoroutine(PlayClip(MoleAudio.instance._mole_Death));
                    }
                    else if (AnimationName.Equals("Mole_Cheer_Jump"))
                    {
                        if (transform.Find("dizzyAnim") != null)
                        {
                            Destroy(transform.Find("dizzyAnim").gameObject);
                        }

                        transform.Find("lightning-Red").gameObject.SetActive(false);
                        StartCoroutine(PlayClip(MoleAudio.instance._mole_LevelFailedmolehappy));
                    }
                    else if (AnimationName.Equals("Mole_Object_reverse"))
                    {
                        StartCoroutine(PlayClip(MoleAudio.instance._mole_Throw_Power));
                    }
                }
            }
            else
            {
                // Reached when the game is over or complete, or when GamePlay.instance is null.
                if (GamePlay.instance != null && (GamePlay.instance.gameOver || GamePlay.instance.gameComplete))
                {
                    // A charge in progress is ended and MoleAudio's destroymoleobjectThrowAnim is
                    // called.
                    if (GamePlay.instance.isCreatingAnimStarted != false)
                    {
                        GamePlay.instance.isCreatingAnimStarted = false;
                        MoleAudio.instance.destroymoleobjectThrowAnim();
                    }

                    // The requested name is ignored here: game over shows Mole_Cheer_Jump and
                    // completion shows Mole_Fall_Down, with gameOver winning if both are set.
                    if (GamePlay.instance.gameOver)
                    {
                        MoleSkeletonAnimation.state.SetAnimation(0, "Mole_Cheer_Jump", false);
                    }
                    else if (GamePlay.instance.gameComplete)
                    {
                        MoleSkeletonAnimation.state.SetAnimation(0, "Mole_Fall_Down", false);
                    }
                }
                else
                {
                    // Without a GamePlay instance the request plays directly, with no filtering or
                    // side effects.
                    MoleSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
                }
            }
        }
        else
        {
            StartCoroutine(PlayMoleAnimWithDelay(AnimationName, ShouldPlayInLoop, DelayInAnimation));
        }
    }

    /// <summary>
    /// Plays after the wait without game-state checks or side effects, and without recording the
    /// name.
    /// </summary>
    IEnumerator PlayMoleAnimWithDelay(string AnimationName, bool ShouldPlayInLoop = false, float DelayInAnimation = 0)
    {
        yield return new WaitForSeconds(DelayInAnimation);
        MoleSkeletonAnimation.state.SetAnimation(0, AnimationName, ShouldPlayInLoop);
    }

    private void OnDestroy()
    {
        MoleSkeletonAnimation.state.Complete -= OnAnimationComplete;
    }

    private void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // The branch taken depends on the state's string form matching one animation name exactly.
        string tempString = state.ToString();
        // An active charge takes priority over the finished animation's name. The flag is cleared
        // and the loop re-requested, which sets the flag again while the game runs; if the name
        // already records the loop, the animation isn't restarted.
        if (GamePlay.instance != null && GamePlay.instance.isCreatingAnimStarted)
        {
            GamePlay.instance.isCreatingAnimStarted = false;
            PlayMoleAnimation("Mole_Object_Creat_loop", true, 0);
        }
        else if (tempString.Equals("Mole_Dizziness_reverse") || tempString.Equals("Mole_Object_reverse") || tempString.Equals("Mole_Hit_reverse")
           || tempString.Equals("Mole_Object_Creat_reverse") || tempString.Equals("Mole_Laugh"))
        {
            // A reverse or Mole_Laugh completing clears the effects and the looping sound, then
            // returns to looping Mole_Idle.
            if (transform.Find("dizzyAnim") != null)
            {
                Destroy(transform.Find("dizzyAnim").gameObject);
            }

            transform.Find("lightning-Red").gameObject.SetActive(false);
            StopCoroutine("PlayMoleSoundInLoop");
            PlayMoleAnimation("Mole_Idle", true, 0);
        }
        else if (tempString.Equals("Mole_Object_Creat_start"))
        {
            // Start flows into the loop; the lightning is shown after the request.
            PlayMoleAnimation("Mole_Object_Creat_loop", true, 0);
            transform.Find("lightning-Red").gameObject.SetActive(true);
        }
        else if (tempString.Equals("Mole_Object_Throw"))
        {
            // The name still records Mole_Object_Throw here, so the reverse guard in
            // PlayMoleAnimation lets Mole_Object_reverse through and its throw sound plays.
            PlayMoleAnimation("Mole_Object_reverse", false, 0);
        }
        else if (tempString.Equals("Mole_Hit_loop") || tempString.Equals("Mole_Hit_start"))
        {
            // Hit_reverse has no guard, so it follows either hit animation whenever the game is
            // running.
            PlayMoleAnimation("Mole_Hit_reverse", false, 0);
        }
    }
}
