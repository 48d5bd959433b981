/*
 * Shows the gift button for one level and removes itself when the gift timer runs out or stops, or
 * when the gift for its own level is collected. The level comes from the second dash-separated
 * part of the object's name. A tap plays a touch animation and half a second later opens the gift
 * screen with that level. Event handlers are added in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using LannoLin.Controllers;

public class LevelGiftButton : MonoBehaviour
{
    public GameObject timerObject;
    private Animator thisAnimator;
    private AudioSource thisAudioSource;

    void OnEnable()
    {
        thisAudioSource = GetComponent<AudioSource>();
        thisAnimator = transform.Find("Image").GetComponent<Animator>();
        // These subscriptions are undone in OnDisable, so a button that is disabled or destroyed
        // is no longer called by these events.
        LevelGiftEventController.OnLevelGiftCollected += LevelGiftEventController_OnLevelGiftCollected;
        LevelGiftEventController.OnLevelGiftTimerStopped += HandleOnLevelGiftTimerStopped;
        // The check comes after subscribing, and with no time left the button is destroyed at
        // once; destroying it also runs OnDisable, which unsubscribes.
        if (Singleton<LevelGiftEventTimerController>.Instance.RemainingTime <= 0)
        {
            Destroy(gameObject);
        }
    }

    void HandleOnLevelGiftTimerStopped()
    {
        Destroy(gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }

    public void SetIdleAnimation()
    {
        thisAnimator.SetTrigger("Idle");
        timerObject.SetActive(true);
    }

    /// <summary>
    /// Unlike SetIdleAnimation, this plays the sound, but only when sound is enabled; both make the
    /// timer visible.
    /// </summary>
    public void OnFallDownComplete()
    {
        thisAnimator.SetTrigger("FallDown");
        if (AudioManager.isSoundEnabled)
        {
            thisAudioSource.Play();
        }
        timerObject.SetActive(true);
    }

    void LevelGiftEventController_OnLevelGiftCollected(string obj)
    {
        // For a button named "Gift-7" the level is "7", so only a collected event carrying "7"
        // destroys it.
        string level = gameObject.name.Split('-')[1];
        if (level == obj)
        {
            Destroy(gameObject);
        }
    }
    void LevelGiftEventController_OnLevelGiftTimerCompleted()
    {
        Destroy(gameObject);
    }

    void OnDisable()
    {
        LevelGiftEventController.OnLevelGiftCollected -= LevelGiftEventController_OnLevelGiftCollected;
        LevelGiftEventController.OnLevelGiftTimerStopped -= HandleOnLevelGiftTimerStopped;
    }

    public void OnGiftButtonClicked(Transform clickedButton)
    {
        if(InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton);
            thisAnimator.SetTrigger("Touch");
            // The delay matches the half-second input lock, so the touch animation can play before
            // the screen opens.
            Invoke("OpenGiftSceen", 0.5f);
        }

    }

    void OpenGiftSceen()
    {
        GameObject _levelGifts = StackManager.instance.SpawnUIScreen("LevelGiftEventScreen");
        LevelGiftEventScreen _levelGiftEventScreen = _levelGifts.GetComponent<LevelGiftEventScreen>();
        _levelGiftEventScreen.levelNo = gameObject.name.Split('-')[1];
    }
}
