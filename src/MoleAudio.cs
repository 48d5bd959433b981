using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// The mole boss's sounds, and the object it throws onto the board during an attack. One-shot
/// clips and the looping clip play on separate sources, so stopping the loop leaves a one-shot
/// playing.
/// </summary>
public class MoleAudio : MonoBehaviour
{
	public static MoleAudio instance;

	public AudioClip _mole_Comeonvoice;
	public AudioClip _mole_Death;
	public AudioClip _mole_Dizziness;
	public AudioClip _mole_generateHurdle;
	public AudioClip _mole_hahaha;
	public AudioClip _mole_LevelFailedmolehappy;
	public AudioClip _mole_Power;
	public AudioClip _mole_rocketcandyhittomole;
	public AudioClip _mole_Throw_Power;
	public AudioClip _mole_WormGlassBreak;
	public AudioClip _mole_WormWrapperBreak;

	/// <summary>Time the thrown object takes from the mole's hand to the board.</summary>
	public float throwTime = 0.6f;

	private AudioSource oneShotSource;
	private AudioSource loopSource;
	private readonly List<Transform> thrownObjects = new List<Transform>();

	void Awake()
	{
		instance = this;
		oneShotSource = GetComponent<AudioSource>();
		if (oneShotSource == null)
			oneShotSource = gameObject.AddComponent<AudioSource>();
		loopSource = gameObject.AddComponent<AudioSource>();
		loopSource.loop = true;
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
		oneShotSource.PlayOneShot(clip);
	}

	public void playAudioLoop(AudioClip clip)
	{
		if (clip == null || !AudioManager.isSoundEnabled)
			return;
		loopSource.clip = clip;
		loopSource.loop = true;
		loopSource.Play();
	}

	public void stopAudioLoop()
	{
		loopSource.Stop();
	}

	/// <summary>
	/// Started by name from the mole's throw animation and from GamePlay's attack. The thrown
	/// object leaves the mole, arcs to the middle of the board and is put back in the pool; the
	/// board itself is changed by GamePlay.
	/// </summary>
	IEnumerator moleobjectThrowAnim1()
	{
		if (GamePlayUI.instance == null || ParticleSpawner.ParticlePool == null)
			yield break;

		playAudioOneShot(_mole_Throw_Power);
		Transform mole = GamePlayUI.instance.MoleCharacter;
		Transform thrown = ParticleSpawner.ParticlePool.Spawn("mole_object_throw");
		if (thrown == null)
			yield break;
		thrownObjects.Add(thrown);

		Vector3 start = new Vector3(mole.position.x, mole.position.y, -6f);
		Vector3 end = start;
		if (GameProcess.instance != null && GameProcess.instance.gameBoard != null)
		{
			Vector3 board = GameProcess.instance.gameBoard.transform.position;
			end = new Vector3(board.x, board.y, -6f);
		}
		float t = 0f;
		while (t < throwTime && thrown != null)
		{
			t += Time.deltaTime;
			float k = Mathf.Clamp01(t / throwTime);
			Vector3 p = Vector3.Lerp(start, end, k);
			// A sine arc lifts the object by up to 1.5 units on its way down to the board.
			p.y += Mathf.Sin(k * Mathf.PI) * 1.5f;
			thrown.position = p;
			yield return null;
		}

		if (thrown != null && thrownObjects.Contains(thrown))
		{
			thrownObjects.Remove(thrown);
			ParticleSpawner.ParticlePool.Despawn(thrown);
			thrown.SetParent(ParticleSpawner.PartiplePoolRoot);
		}
	}

	/// <summary>
	/// Ends a throw at once, when the level finishes while the mole is still throwing.
	/// </summary>
	public void destroymoleobjectThrowAnim()
	{
		StopCoroutine("moleobjectThrowAnim1");
		stopAudioLoop();
		foreach (Transform thrown in thrownObjects)
		{
			if (thrown != null && ParticleSpawner.ParticlePool != null)
			{
				ParticleSpawner.ParticlePool.Despawn(thrown);
				thrown.SetParent(ParticleSpawner.PartiplePoolRoot);
			}
		}
		thrownObjects.Clear();
	}
}
