/*
 * Holds the board's audio clips as fields filled in the inspector and publishes the component
 * through a static reference, set when it wakes and cleared when it is destroyed.
 */
using UnityEngine;

/// <summary>
/// The clips of the board: music, power placing, blasts and the sounds of the level's objects.
/// Sits on the game play screen; the clips are set on the component.
/// </summary>
public class GamePlaySounds : MonoBehaviour
{
	/// <summary>
	/// Points at whichever component ran Awake last, so with two present the later one wins; it
	/// stays null until one wakes.
	/// </summary>
	public static GamePlaySounds instance;

	/// <summary>
	/// Headers only group the fields in the inspector and change nothing at run time.
	/// </summary>
	[Header("Music")]
	public AudioClip GameplayBgSound;
	public AudioClip HalloweenBgSound;
	public AudioClip MoleBgSound;
	public AudioClip powerBgSound;

	[Header("Powers")]
	public AudioClip BombPlusPowerPlacedSound;
	public AudioClip BombStripePowerPlacedSound;
	public AudioClip RainbowPowerPlacedSound;
	public AudioClip Power_Display_Sound_2;
	public AudioClip Power_UpSide_Whoosh_Sound_1;
	public AudioClip Trophy_appear_1;
	public AudioClip ChocolatePowerGenerateClip;
	public AudioClip StripePowerGenerateClip;
	public AudioClip WrapperPowerGenerateClip;
	public AudioClip positiveAreaPowerGeneration;

	[Header("Blasts and matches")]
	public AudioClip StripeBlastClip5;
	public AudioClip WrapBlastClip;
	public AudioClip match5TrailSound;
	public AudioClip WrongMatchClip;
	public AudioClip ShuffleClip;
	public AudioClip objectiveInst;
	public AudioClip mouthwateringSound;
	public AudioClip scrumptiousSound;

	[Header("Board objects")]
	public AudioClip cookieBreak;
	public AudioClip CounterObjectAnngrySound;
	public AudioClip CounterObjectBlastSound;
	public AudioClip CounterObjectLaughSound;
	public AudioClip honeyCombBlastSound;
	public AudioClip honeyCombScaleAnim;
	public AudioClip iceBagCollect;
	public AudioClip iceBagCountUpdate;
	public AudioClip iceBagProcessDone;
	public AudioClip partypackBlast;
	public AudioClip spreadJamDestroy;
	public AudioClip wireCandyBreak;
	public AudioClip OneLayerStickBreakingSound;
	public AudioClip TwoLayerStickBreakingSound;
	public AudioClip TwoLayerShellBreakingSound;

	/// <summary>
	/// Awake runs before any Start, so Start methods elsewhere can already read the reference.
	/// </summary>
	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		// Without this check, destroying an older component would clear the reference a newer one
		// had set.
		if (instance == this)
			instance = null;
	}
}
