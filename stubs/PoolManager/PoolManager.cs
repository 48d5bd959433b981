// Stand-in for PathologicalGames' PoolManager: PoolManager.Pools by name, and SpawnPool spawning and
// despawning for real. A SpawnPool component registers under its poolName (else its object's name) when
// it wakes; asking Pools for a name no pool has makes a pool object of that name on the spot, as the scene
// would have held one. A prefab is found by name: Resources.Load<GameObject>(prefabsFolder + name), which
// gives a blank object of that name where no prefab file is. Despawned instances are deactivated, put back
// under the pool and reused by the next Spawn of the same prefab.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string poolName]
		{
			get
			{
				SpawnPool pool;
				if (pools.TryGetValue(poolName, out pool) && pool != null)
				{
					return pool;
				}
				GameObject go = new GameObject(poolName);
				pool = go.AddComponent<SpawnPool>();
				pool.poolName = poolName;
				pools[poolName] = pool;
				return pool;
			}
		}

		public bool ContainsKey(string poolName)
		{
			SpawnPool pool;
			return pools.TryGetValue(poolName, out pool) && pool != null;
		}

		internal void Add(SpawnPool pool)
		{
			pools[pool.poolName] = pool;
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool known;
			if (pools.TryGetValue(pool.poolName, out known) && known == pool)
			{
				pools.Remove(pool.poolName);
			}
		}
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		/// <summary>Stand-in only: the Resources folder (with a trailing '/') spawned prefab names are loaded from.</summary>
		public string prefabsFolder = "";

		readonly Dictionary<string, List<Transform>> idle = new Dictionary<string, List<Transform>>();
		readonly Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName))
			{
				poolName = gameObject.name.Replace("Pool", "");
			}
			PoolManager.Pools.Add(this);
		}

		void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		public Transform Spawn(string prefabName)
		{
			return Spawn(prefabName, null, false, Vector3.zero, Quaternion.identity);
		}

		public Transform Spawn(string prefabName, Transform parent)
		{
			return Spawn(prefabName, parent, false, Vector3.zero, Quaternion.identity);
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
		{
			return Spawn(prefabName, null, true, pos, rot);
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
		{
			return Spawn(prefabName, parent, true, pos, rot);
		}

		public Transform Spawn(Transform prefab)
		{
			return Spawn(prefab.name, null, false, Vector3.zero, Quaternion.identity, prefab.gameObject);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			return Spawn(prefab.name, null, true, pos, rot, prefab.gameObject);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			return Spawn(prefab.name, parent, true, pos, rot, prefab.gameObject);
		}

		Transform Spawn(string prefabName, Transform parent, bool placed, Vector3 pos, Quaternion rot, GameObject prefab = null)
		{
			Transform inst = TakeIdle(prefabName);
			if (inst == null)
			{
				if (prefab == null)
				{
					prefab = Resources.Load<GameObject>(prefabsFolder + prefabName);
				}
				GameObject go = (GameObject)Object.Instantiate(prefab);
				go.SetActive(false);
				inst = go.transform;
			}
			inst.SetParent(parent != null ? parent : transform, false);
			if (placed)
			{
				inst.position = pos;
				inst.rotation = rot;
			}
			else
			{
				inst.localPosition = Vector3.zero;
				inst.localRotation = Quaternion.identity;
			}
			spawned[inst] = prefabName;
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		Transform TakeIdle(string prefabName)
		{
			List<Transform> list;
			if (!idle.TryGetValue(prefabName, out list))
			{
				return null;
			}
			while (list.Count > 0)
			{
				Transform t = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
				if (t != null)
				{
					return t;
				}
			}
			return null;
		}

		public bool IsSpawned(Transform instance)
		{
			return instance != null && spawned.ContainsKey(instance);
		}

		/// <summary>Deactivates the instance, puts it back under the pool and keeps it for reuse.</summary>
		public void Despawn(Transform instance)
		{
			string prefabName;
			if (instance == null || !spawned.TryGetValue(instance, out prefabName))
			{
				Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool");
				return;
			}
			spawned.Remove(instance);
			instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			instance.SetParent(transform, false);
			List<Transform> list;
			if (!idle.TryGetValue(prefabName, out list))
			{
				list = new List<Transform>();
				idle[prefabName] = list;
			}
			list.Add(instance);
		}

		public void Despawn(Transform instance, float seconds)
		{
			StartCoroutine(DespawnLater(instance, seconds));
		}

		IEnumerator DespawnLater(Transform instance, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			if (IsSpawned(instance))
			{
				Despawn(instance);
			}
		}
	}
}
