/*
 * Publishes this object's transform as a static in Awake and the GhostParticleSpawn pool as a
 * static in Start.
 */
using UnityEngine;
using PathologicalGames;

public class GhostParticleSpawner : MonoBehaviour {

	public static SpawnPool ParticlePool;
	public static Transform PartiplePoolRoot;

	void Awake() {
		PartiplePoolRoot = this.transform;
	}

	void Start () {
		ParticlePool = PoolManager.Pools["GhostParticleSpawn"];
	}
}
