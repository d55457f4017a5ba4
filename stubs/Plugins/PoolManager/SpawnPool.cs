// Stand-in for PoolManager's SpawnPool (PathologicalGames): spawns clones of its prefabs, reusing despawned (deactivated) ones.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnPool : MonoBehaviour
{
    public string poolName = "";
    public Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
    public Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();
    public Action<Transform> OnDespwanPrefabEvent;
    public Action<Transform> onNewPrefab;
    public static Action<Transform> onSpawnPrefab;

    /// <summary>
    /// An empty poolName takes the object's name unchanged, unlike PoolManager, which strips "Pool"
    /// and "(Clone)" from that name.
    /// </summary>
    void Awake()
    {
        if (string.IsNullOrEmpty(poolName))
        {
            poolName = gameObject.name;
        }
        PoolManager.Pools[poolName] = this;
    }

    void OnDestroy()
    {
        SpawnPool pool;
        if (PoolManager.Pools.TryGetValue(poolName, out pool) && pool == this)
        {
            PoolManager.Pools.Remove(poolName);
        }
    }

    public void CreatePrefabPool(PrefabPool prefabPool)
    {
        prefabPool.spawnPool = this;
        prefabPools[prefabPool.prefab.name] = prefabPool;
        prefabs[prefabPool.prefab.name] = prefabPool.prefab;
        if (onNewPrefab != null)
        {
            onNewPrefab(prefabPool.prefab);
        }
    }

    public void Add(Transform instance, string prefabName, bool despawn, bool parent)
    {
        PrefabPool prefabPool = prefabPools[prefabName];
        if (parent)
        {
            instance.parent = transform;
        }
        if (despawn)
        {
            instance.gameObject.SetActive(false);
            prefabPool.despawned.Add(instance);
        }
        else
        {
            prefabPool.spawned.Add(instance);
        }
    }

    public Transform Spawn(Transform prefab)
    {
        return Spawn(prefab, prefab.position, prefab.rotation);
    }

    public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
    {
        PrefabPool prefabPool;
        if (!prefabPools.TryGetValue(prefab.name, out prefabPool))
        {
            prefabPool = new PrefabPool(prefab);
            CreatePrefabPool(prefabPool);
        }
        Transform inst;
        if (prefabPool.despawned.Count > 0)
        {
            inst = prefabPool.despawned[prefabPool.despawned.Count - 1];
            prefabPool.despawned.RemoveAt(prefabPool.despawned.Count - 1);
        }
        else
        {
            inst = ((GameObject)Instantiate(prefabPool.prefab.gameObject, pos, rot)).transform;
            inst.name = prefabPool.prefab.name;
        }
        inst.parent = transform;
        inst.position = pos;
        inst.rotation = rot;
        prefabPool.spawned.Add(inst);
        inst.gameObject.SetActive(true);
        if (onSpawnPrefab != null)
        {
            onSpawnPrefab(inst);
        }
        inst.gameObject.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
        return inst;
    }

    /// <summary>
    /// An instance that no prefab pool lists as spawned is ignored without a message, whereas
    /// PoolManager logs an error for it.
    /// </summary>
    public void Despawn(Transform instance)
    {
        foreach (PrefabPool prefabPool in prefabPools.Values)
        {
            if (prefabPool.spawned.Remove(instance))
            {
                prefabPool.despawned.Add(instance);
                instance.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
                instance.parent = transform;
                instance.gameObject.SetActive(false);
                if (OnDespwanPrefabEvent != null)
                {
                    OnDespwanPrefabEvent(instance);
                }
                return;
            }
        }
    }

    public void Despawn(Transform instance, float seconds)
    {
        StartCoroutine(DespawnAfter(instance, seconds));
    }

    IEnumerator DespawnAfter(Transform instance, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Despawn(instance);
    }

    public void DespawnAll()
    {
        foreach (PrefabPool prefabPool in new List<PrefabPool>(prefabPools.Values))
        {
            foreach (Transform instance in prefabPool.spawned.ToArray())
            {
                Despawn(instance);
            }
        }
    }

    public void OnDestroySpwanPrefab(string prefabName)
    {
        PrefabPool prefabPool;
        if (!prefabPools.TryGetValue(prefabName, out prefabPool))
        {
            return;
        }
        prefabPools.Remove(prefabName);
        prefabs.Remove(prefabName);
        foreach (Transform instance in prefabPool.despawned)
        {
            if (instance != null)
            {
                Destroy(instance.gameObject);
            }
        }
        prefabPool.despawned.Clear();
        if (prefabPool.prefab != null)
        {
            Destroy(prefabPool.prefab.gameObject);
        }
    }
}
