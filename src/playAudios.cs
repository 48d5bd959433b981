using UnityEngine;
using LannoLin.Controllers;

public class playAudios : MonoBehaviour {

	#region PUBLIC_VARIABLES
	/// <summary>
	/// The audio clip.
	/// </summary>
	public AudioClip audioClip;
	/// <summary>
	/// The audio clip2.
	/// </summary>
	public AudioClip audioClip2;
	#endregion

	#region PUBLIC_METHODS
	/// <summary>
	/// Plays the clip.
	/// </summary>
	public void playClip()
	{

		// An unset clip is skipped silently; PlayOneShot lets clips overlap on one source.
		if(AudioManager.isSoundEnabled && audioClip!=null){
			// Playing sound
			GetComponent<AudioSource>().PlayOneShot(audioClip);
		}
	}

	/// <summary>
	/// Plays the clip2.
	/// </summary>
	public void playClip2()
	{
		if(AudioManager.isSoundEnabled && audioClip2!=null){
			// Playing sound
			GetComponent<AudioSource>().PlayOneShot(audioClip2);
		}
	}

	/// <summary>
	/// Plays the audio clip.
	/// </summary>
	/// <param name="clip">Clip.</param>
	public void PlayAudioClip(AudioClip clip){
		// Same rule for a passed-in clip: nothing plays if it is null.
		if(AudioManager.isSoundEnabled && clip!=null){
			// Playing sound
			GetComponent<AudioSource>().PlayOneShot(clip);
		}
	}
	#endregion
}
