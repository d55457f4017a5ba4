/*
 * Spawns and despawns pooled models, effects and audio through named PoolManager pools. On spawn
 * it sets up EntityController state and weapon parts, and on despawn it releases the pooled prefab
 * through LoadModelToPool. The public wrappers only pick the pool name; SpwanPrefab and
 * DespwanPrefab do the work, and weapon parts come from StoryLinePrefab's weapon lookup.
 */
using UnityEngine;

/// <summary>
/// 把模型的生成，拆分出去。
/// 以便管理器管理消失时间以及释放物品体
/// </summary>
public class SpwanPrefabManager {

	private const string entityPool = "EntityPool";
	private const string effectPool = "EffectPool";
	private const string audioPool = "AudioPool";

	#region API 对外接口
	/// <summary>
	/// Only this entry lets a caller choose weapon parts and drop their effects; effect and audio
	/// spawns pass no weapon.
	/// </summary>
	public static Transform GetEntityPrefab(int uniqueId,string modelName ,string weaponName = "" , bool includeWeaponEfct = true  )
	{
		return SpwanPrefab(uniqueId, entityPool, modelName, weaponName, includeWeaponEfct);
	}
	
	public static bool DespwanEntityPrefab(Transform modelTransform , bool immediate = false)
	{
		return DespwanPrefab(entityPool, modelTransform,immediate);
	}


	public static Transform GetEffectPrefab(int uniqueId, string modelName)
	{
		return SpwanPrefab(uniqueId, effectPool, modelName, string.Empty, true);
	}
	
	public static bool DespwanEffectPrefab(Transform modelTransform)
	{
		return DespwanPrefab(effectPool, modelTransform, false);
	}

	public static Transform GetAudioPrefab(int uniqueId, string modelName)
	{
		return SpwanPrefab(uniqueId, audioPool, modelName, string.Empty, true);
	}
	
	public static bool DespwanAudioPrefab(Transform modelTransform)
	{
		return DespwanPrefab(audioPool, modelTransform, false);
	}

	/// <summary>
	/// Releases cached prefabs by name without despawning any instance: first the entity model,
	/// then the weapon's three parts from the entity pool and its three effects from the effect
	/// pool.
	/// </summary>
	public static void DespawnEntityPrefab(string entityName , string weaponName) 
	{
		LoadModelToPool.ReleasePrefab(entityPool, entityName, false);
		
		if(!weaponName.Equals(string.Empty))
		{
			WeaponNameParam param = StoryLinePrefab.GetPrefabWeapon(weaponName);
			if(param != null)
			{
				LoadModelToPool.ReleasePrefab(entityPool, param._partLeft, false);
				LoadModelToPool.ReleasePrefab(entityPool, param._partRight, false);
				LoadModelToPool.ReleasePrefab(entityPool, param._partBack, false);
				
				LoadModelToPool.ReleasePrefab(effectPool, param._effectLeft, false);
				LoadModelToPool.ReleasePrefab(effectPool, param._effectRight, false);
				LoadModelToPool.ReleasePrefab(effectPool, param._effectBack, false);
			}
		}
	}
	#endregion
	public static Transform SpwanPrefab(int uniqueId,string poolName, string prefabName, string weaponName = "", bool includeEffect = true)
	{
		Transform modelTransform = null;

		SpawnPool spawnPool = GetSpawnPool(poolName);
		// The prefab must already be registered in the pool under prefabName; if it is not, or if
		// Spawn yields nothing, null is returned.
		spawnPool.prefabs.TryGetValue(prefabName, out modelTransform);
		if(null == modelTransform)
		{
			return modelTransform;
		}
		
		modelTransform = spawnPool.Spawn(modelTransform);
		if (null == modelTransform)
		{
			return modelTransform;
		}
		
		// A reused instance is re-enabled and re-initialised before its id is set and the prefab
		// is reset, and only objects with an EntityController receive weapon parts.
		EntityController controller = modelTransform.GetComponent<EntityController>();
		if (null != controller) 
		{	
			controller.enabled = true;
			controller.Init();
			controller._id = uniqueId;
			controller.ResetPrefab();

			if(!weaponName.Equals(string.Empty))
			{
				WeaponNameParam param = StoryLinePrefab.GetPrefabWeapon(weaponName);
				if(param != null)
				{
					// With includeEffect false, the parts are set up with empty effect names.
					if(includeEffect)
					{
						controller.SetupParts(param._partLeft, param._partRight, param._partBack, param._effectLeft, param._effectRight, param._effectBack ,prefabName);
					}
					else	// 不加载武器效果.
					{
						controller.SetupParts(param._partLeft, param._partRight, param._partBack, string.Empty, string.Empty, string.Empty ,prefabName);
					}
				}
			}
		}
		
		return modelTransform;
	}

	/// <summary>
	/// Returns true once the model is despawned and its prefab release is requested; null input or
	/// an unknown pool logs an error and returns false.
	/// </summary>
	public static bool DespwanPrefab(string poolName , Transform modelTransform , bool immediate)
	{
		if(null == modelTransform)
		{
			Debug.LogError("modelTransform == null");

			return false;
		}
		
		SpawnPool spawnPool = GetSpawnPool(poolName);
		if(null == spawnPool)
		{
			Debug.LogError("not find entityPool name="+poolName);
			return false;
		}
		
		// Parts are despawned before the model goes back to the pool.
		EntityController controller = modelTransform.GetComponent<EntityController>();
		if(null != controller)
		{
			controller.EnableAmbient(true);
			controller.DespawnParts();
		}
		
		spawnPool.Despawn(modelTransform);
		
		LoadModelToPool.ReleasePrefab(poolName, modelTransform.name, immediate);
		
		return true;
	}

	/// <summary>
	/// Returns null when no pool has this name.
	/// </summary>
	private static SpawnPool GetSpawnPool(string poolName)
	{
		SpawnPool spawnPool = null;
		PoolManager.Pools.TryGetValue(poolName, out spawnPool);
		
		return spawnPool;
	}
}
