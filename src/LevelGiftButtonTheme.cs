/*
 * Drives a gift button's animator. A tap while input is allowed locks input, plays the Touch
 * trigger and opens the theme gift screen half a second later.
 */
using UnityEngine;
using LannoLin.Controllers;

public class LevelGiftButtonTheme : MonoBehaviour
{
	private Animator 	thisAnimator		= null;
	private AudioSource thisAudioSource		= null;

	private void OnEnable()
	{
		thisAudioSource 	= GetComponent<AudioSource>();
		// Requires a child named Image with an Animator; without it, enabling throws and every
		// later trigger call fails.
		thisAnimator 		= transform.Find("Image").GetComponent<Animator>();
	}

	private void HandleOnLevelGiftTimerStopped()
	{
        Destroy(gameObject);
	}

	public void SetIdleAnimation()
	{
		thisAnimator.SetTrigger("Idle");
	}

	public void OnFallDownComplete()
	{	
		thisAnimator.SetTrigger("FallDown");

		if(AudioManager.isSoundEnabled)
			thisAudioSource.Play();
	}

	public void OnGiftButtonClicked(Transform clickedButton)
    {
		if(InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton);

			thisAnimator.SetTrigger("Touch");
			// OpenGiftSceen is invoked by name after the same half second that input stays locked.
			Invoke("OpenGiftSceen",0.5f);
		}
    }

    private void OpenGiftSceen()
    {
        StackManager.instance.SpawnUIScreen("LevelGiftEventScreenTheme",false);
    }
}
