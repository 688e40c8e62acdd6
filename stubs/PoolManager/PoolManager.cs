// Stand-in for PoolManager: the named pools (PoolManager.Pools) of SpawnPool components that reuse instances of their prefabs.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
	public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

/// <summary>Pools by name. A pool leaves the list when its GameObject is destroyed (e.g. by a level load).</summary>
public class SpawnPoolsDict
{
	readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

	public SpawnPool this[string poolName]
	{
		get
		{
			SpawnPool pool;
			if (!TryGetLive(poolName, out pool)) throw new KeyNotFoundException("PoolManager: no pool named " + poolName);
			return pool;
		}
	}

	public bool ContainsKey(string poolName)
	{
		SpawnPool pool;
		return TryGetLive(poolName, out pool);
	}

	/// <summary>Makes a pool on a new GameObject of that name; an existing live pool of the name is returned as it is.</summary>
	public SpawnPool Create(string poolName)
	{
		SpawnPool pool;
		if (TryGetLive(poolName, out pool))
		{
			Debug.LogWarning("PoolManager: a pool named " + poolName + " already exists");
			return pool;
		}
		GameObject group = new GameObject(poolName + "Pool");
		pool = group.AddComponent<SpawnPool>();
		pool.poolName = poolName;
		pools[poolName] = pool;
		return pool;
	}

	internal void Remove(SpawnPool pool)
	{
		SpawnPool registered;
		if (pool.poolName != null && pools.TryGetValue(pool.poolName, out registered) && ReferenceEquals(registered, pool))
			pools.Remove(pool.poolName);
	}

	bool TryGetLive(string poolName, out SpawnPool pool)
	{
		if (pools.TryGetValue(poolName, out pool))
		{
			if (pool != null) return true;
			pools.Remove(poolName);
		}
		pool = null;
		return false;
	}
}

/// <summary>The instances of one prefab in a pool: those in use (spawned) and those kept inactive for reuse.</summary>
public class PrefabPool
{
	public Transform prefab;
	public int preloadAmount = 1;
	/// <summary>Frames to spread the preload over; here the preload happens at once.</summary>
	public int preloadFrames = 1;
	/// <summary>Only the false setting is used by the game: despawned instances are kept, never culled.</summary>
	public bool cullDespawned;
	/// <summary>Only the false setting is used by the game: a pool may grow without limit.</summary>
	public bool limitInstances;

	internal readonly List<Transform> spawned = new List<Transform>();
	internal readonly List<Transform> despawned = new List<Transform>();

	public PrefabPool(Transform prefab)
	{
		this.prefab = prefab;
	}

	internal void Prune()
	{
		spawned.RemoveAll(t => t == null);
		despawned.RemoveAll(t => t == null);
	}
}

public class SpawnPool : MonoBehaviour
{
	public string poolName;

	readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

	/// <summary>The parent of every instance of the pool (this pool's own transform).</summary>
	public Transform group { get { return transform; } }

	public void CreatePrefabPool(PrefabPool prefabPool)
	{
		if (FindPrefabPool(prefabPool.prefab) != null)
		{
			Debug.LogWarning("SpawnPool " + poolName + ": prefab " + prefabPool.prefab.name + " already has a pool");
			return;
		}
		prefabPools.Add(prefabPool);
		for (int i = 0; i < prefabPool.preloadAmount; i++)
		{
			Transform instance = MakeInstance(prefabPool, prefabPool.prefab.position, prefabPool.prefab.rotation);
			instance.gameObject.SetActive(false);
			prefabPool.despawned.Add(instance);
		}
	}

	public Transform Spawn(Transform prefab)
	{
		return Spawn(prefab, prefab.position, prefab.rotation);
	}

	/// <summary>Re-activates a despawned instance of the prefab at pos/rot, or makes a new one.</summary>
	public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
	{
		PrefabPool prefabPool = FindPrefabPool(prefab);
		if (prefabPool == null)
		{
			prefabPool = new PrefabPool(prefab);
			prefabPool.preloadAmount = 0;
			prefabPools.Add(prefabPool);
		}
		prefabPool.Prune();
		Transform instance;
		if (prefabPool.despawned.Count > 0)
		{
			instance = prefabPool.despawned[0];
			prefabPool.despawned.RemoveAt(0);
			instance.position = pos;
			instance.rotation = rot;
			instance.gameObject.SetActive(true);
		}
		else
		{
			instance = MakeInstance(prefabPool, pos, rot);
			instance.gameObject.SetActive(true);
		}
		prefabPool.spawned.Add(instance);
		return instance;
	}

	/// <summary>Deactivates a spawned instance and keeps it under the pool for the next Spawn.</summary>
	public void Despawn(Transform instance)
	{
		foreach (PrefabPool prefabPool in prefabPools)
		{
			if (prefabPool.spawned.Remove(instance))
			{
				prefabPool.despawned.Add(instance);
				instance.gameObject.SetActive(false);
				if (instance.parent != group) instance.parent = group;
				return;
			}
		}
		Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool");
	}

	public bool IsSpawned(Transform instance)
	{
		if (instance == null) return false;
		foreach (PrefabPool prefabPool in prefabPools)
			if (prefabPool.spawned.Contains(instance)) return true;
		return false;
	}

	PrefabPool FindPrefabPool(Transform prefab)
	{
		foreach (PrefabPool prefabPool in prefabPools)
			if (prefabPool.prefab == prefab) return prefabPool;
		return null;
	}

	Transform MakeInstance(PrefabPool prefabPool, Vector3 pos, Quaternion rot)
	{
		Transform instance = (Transform)Instantiate(prefabPool.prefab, pos, rot);
		instance.parent = group;
		return instance;
	}

	protected virtual void OnDestroy()
	{
		PoolManager.Pools.Remove(this);
	}
}
