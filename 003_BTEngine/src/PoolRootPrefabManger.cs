/*
 * Helpers over the named spawn pools in PoolManager: one frees a prefab's pool once none of its
 * instances are spawned, and another adds an object to a pool.
 */
using UnityEngine;

public class PoolRootPrefabManger
{
	public static void ClearEnitySpwanPrefab(string prefabName = "", string weaponName = "")
	{
        Debug.LogError("ClearEnitySpwanPrefab  has been deleted");
	}

	/// <summary>
	/// Returns false when the prefab pool is unknown or still has spawned instances.
	/// </summary>
	public static bool ClearSpwanPrefab(string poolName, string spwanName)
	{
		if (!PoolManager.Pools[poolName].prefabPools.ContainsKey(spwanName))
		{
			Debug.LogError("not found spwanName " + spwanName);
			return false;
		}
		PrefabPool prefabPool = PoolManager.Pools[poolName].prefabPools[spwanName];
		if (prefabPool.spawned.Count > 0)
		{
			return false;
		}
		SpawnPool spawnPool = PoolManager.Pools[poolName];
		if (spawnPool != null)
		{
			spawnPool.OnDestroySpwanPrefab(spwanName);
		}
		return true;
	}

	/// <summary>
	/// Keyed by object name. A new prefab pool preloads nothing and is parented under the pool.
	/// </summary>
	public static void AddGameObjectToPool(GameObject gameobj, string poolName)
	{
		SpawnPool spawnPool = PoolManager.Pools[poolName];
		if (spawnPool.prefabPools.ContainsKey(gameobj.name))
		{
			spawnPool.Add(gameobj.transform, gameobj.name, true, true);
		}
		else
		{
			PrefabPool prefabPool = new PrefabPool(gameobj.transform);
			prefabPool.preloadAmount = 0;
			prefabPool.inspectorInstanceConstructor();
			spawnPool.CreatePrefabPool(prefabPool);
			gameobj.transform.parent = spawnPool.transform;
		}
	}
}
