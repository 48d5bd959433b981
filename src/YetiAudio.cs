using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// The yeti boss's and the small yetis' sounds, and the cracks of the snow layers. The yeti
/// reuses the mole's slot names for the clips both bosses have.
/// </summary>
public class YetiAudio : MonoBehaviour
{
	public static YetiAudio instance;

	[Header("Yeti")]
	public AudioClip _mole_Death;
	public AudioClip _mole_Dizziness;
	public AudioClip _mole_LevelFailedmolehappy;
	public AudioClip _mole_rocketcandyhittomole;
	public AudioClip YetiCreatingSnowballSound;
	public AudioClip YetiEntryJumpSound;
	public AudioClip YetiJumpSnowAnimationSound;
	public AudioClip YetiLaughSound;
	public AudioClip YetiTakingSnowSound;
	public AudioClip SnowballSpreadingSound;

	[Header("Snow")]
	public AudioClip SnowFirstLayerCrackSound;
	public AudioClip SnowSecondLayerCrackSound;
	public AudioClip SnowThirdLayerCrackSound;
	public AudioClip SnowFourthLayerCrackSound;

	[Header("Small yeti")]
	public AudioClip smallYetiJumpSound;
	public AudioClip smallYetiLaughSound;
	public AudioClip smallYetiMovingSound;
	public AudioClip smallYetiObstacleSound;

	private AudioSource source;

	void Awake()
	{
		instance = this;
		source = GetComponent<AudioSource>();
		if (source == null)
			source = gameObject.AddComponent<AudioSource>();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void playAudioOneShot(AudioClip clip)
	{
		if (clip == null || !AudioManager.isSoundEnabled)
			return;
		source.PlayOneShot(clip);
	}
}
