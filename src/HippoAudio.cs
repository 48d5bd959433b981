using UnityEngine;

/// <summary>
/// The girl character's voice clips. GirlAnimationController plays them through its own PlayClip.
/// </summary>
public class HippoAudio : MonoBehaviour
{
	public static HippoAudio instance;

	public AudioClip _girl_Hello;
	public AudioClip _girl_ComingWithCart;
	public AudioClip _girl_Bell;
	public AudioClip _girl_HappyJump;
	public AudioClip _girl_MovesLeft;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
