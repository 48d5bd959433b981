using UnityEngine;
using PathologicalGames;

/// <summary>
/// Holds the pool of board effects (blasts, trails, texts) for every script that spawns one. The
/// pool is the SpawnPool on this object, and spawned effects go back under this object when they
/// are despawned.
/// </summary>
public class ParticleSpawner : MonoBehaviour
{
	public static SpawnPool ParticlePool;
	public static Transform PartiplePoolRoot;

	/// <summary>
	/// Both are set in Awake, so they exist before any board script's Start spawns an effect.
	/// </summary>
	void Awake()
	{
		PartiplePoolRoot = transform;
		ParticlePool = GetComponent<SpawnPool>();
	}

	void OnDestroy()
	{
		if (PartiplePoolRoot == transform)
		{
			PartiplePoolRoot = null;
			ParticlePool = null;
		}
	}
}
