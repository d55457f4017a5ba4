// Stand-in for PoolManager's PrefabPool (PathologicalGames): one prefab of a SpawnPool with its spawned and despawned instances.
using System.Collections.Generic;
using UnityEngine;

public class PrefabPool
{
    public Transform prefab;
    public int preloadAmount = 1;
    public SpawnPool spawnPool;
    public List<Transform> spawned = new List<Transform>();
    public List<Transform> despawned = new List<Transform>();

    public PrefabPool(Transform prefab)
    {
        this.prefab = prefab;
    }

    public void inspectorInstanceConstructor()
    {
        spawned = new List<Transform>();
        despawned = new List<Transform>();
    }
}
