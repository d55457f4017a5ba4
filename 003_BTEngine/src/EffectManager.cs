/*
 * Spawns visual effects from the "EffectPool" spawn pool, caps how many are live, and switches
 * quality sub-objects on or off. Every pooled spawn goes through SpawnEff, which counts it through
 * OnNewEffect before asking the pool. The pool calls OnDespawnEffect back when an instance
 * returns, which keeps _effCount in step. Effects created with manualDespawn are tracked as
 * EffectManual records grouped by a unique id, and Update_Manual timing or the Despawn_Manual
 * calls remove them. The pool is fetched lazily the first time __effectPool is read, and that is
 * also when the callbacks and quality are hooked up.
 */
using System.Collections.Generic;


using UnityEngine;
using RaldaVel;

/// <summary>
/// Bookkeeping for an effect whose despawn is driven by Update_Manual instead of the pool's timer;
/// instances are recycled through _lstEffectManualFree.
/// </summary>
public class EffectManual
{
    public Transform _trans;
    public int _id = -1;
    public float _despawnDelay = 0;
    public float _timeDelta = 0;
    public int _bindActionState = 0;
}

public static class EffectManager
{
    static int _effectQuality = 0;
    static SpawnPool _effectPool = null;

    public static int _effCount = 0;					// 当前已显示特效总数
    public static int _effMax = 0;						// 当前显示的特效峰值
    /// <summary>
    /// Compared with a strict greater-than, so with a limit of 200 a non-necessary effect is still
    /// accepted at count 200 and rejected from 201 on.
    /// </summary>
    public static int _effLimit = 200;					// 控制同屏显示的特效上限

    // 需要必须显示的特效集合
    public static HashSet<string> _necessaryEffectNames = new HashSet<string>();


    //临时的
    static List<EffectManual> _lstEffectManualFree = new List<EffectManual>();
    /// <summary>
    /// Live manual records; _dictEffectManualCount tracks how many of them share each id.
    /// </summary>
    static List<EffectManual> _lstEffectManual = new List<EffectManual>();
    //记录指定了唯一标识的特效的数量
    static Dictionary<int, int> _dictEffectManualCount = new Dictionary<int, int>();

    public static int effectQuality
    {
        get
        {
            return _effectQuality;
        }
        set
        {
            if(_effectQuality == value)
            {
                return;
            }
            _effectQuality = value;
            // Before the pool has been fetched, the new level is only stored; __effectPool applies
            // it on first access.
            if(_effectPool == null)
            {
                return;
            }
            SetEffectQualityAll();
        }
    }

    static void LogInfo()
    {
    }
    /// <summary>
    /// Calls the new effect event.
    /// 创建特效时判断是否显示
    /// </summary>
    /// <returns><c>true</c>, if new effect event was called, <c>false</c> otherwise.</returns>
    /// <param name="trans">Trans.</param>
    static bool OnNewEffect(Transform trans)
    {
        // 除可以强制接受的特效，当同屏显示的特效数量超过性能限制，不在显示新的特效
        if (_effCount > _effLimit)
        {
            // This is the prefab's name, because SpawnEff is handed the pool's prefab transform.
            string name = trans.name;
            if (!_necessaryEffectNames.Contains(name))
            {
                return false;
            }
        }

        _effCount++;
        if (_effCount > _effMax)
        {
            _effMax = _effCount;
        }

        return true;
    }

    /// <summary>
    /// Calls the despawn effect event.
    /// 回收特效时，更新计数器
    /// </summary>
    /// <param name="trans">Trans.</param>
    static void OnDespawnEffect(Transform trans)
    {
        // Runs as the pool's despawn callback, which is set in __effectPool.
        _effCount--;
        if (_effCount > _effMax)
        {
            _effMax = _effCount;
        }
    }

    static void OnPoolPrefabChange(Transform trans)
    {
        // Registered as the pool's onNewPrefab callback in __effectPool.
        SetEffectQuality(trans);
    }

    static void SetEffectQualityAll()
    {
        // Only the direct children of the pool's transform are visited.
        Transform topTransform = __effectPool.transform;
        for (int i = 0, len = topTransform.childCount; i < len; ++i)
        {
            SetEffectQuality(topTransform.GetChild(i));
        }
    }

    static void SetEffectQuality(Transform trans)
    {
        if (trans == null)
        {
            MyDebug.LogErrorFormat("设置特效品质, 特效为空");

            return;
        }

        // Only the first three children are examined; a child whose name is a leading q followed
        // by 1 or 2 is a quality variant.
        int len = trans.childCount;
        if (len > 3)
        {
            len = 3;
        }
        for (int i = 0; i < len; ++i)
        {
            Transform childObj = trans.GetChild(i);
            string name = childObj.name;

            if (name[0] == 'q')
            {
                // q1 stays on for quality 0 and 1, and q2 for quality 0 to 2; for example, quality
                // 2 hides q1 and shows q2, and quality 3 hides both. Other names are left
                // untouched.
                switch (name[1])
                {
                    case '1':
                        {
                            childObj.gameObject.SetActive(_effectQuality <= 1);

                                break;
                        }
                    case '2':
                        {
                            childObj.gameObject.SetActive(_effectQuality <= 2);

                                break;
                        }
                }
            }

        }
    }

    // 创建新特效
    public static Transform NewEffect(string prefabName, Vector3 pos, float delayDespwan = 2.0f)
    {
        // An empty name or "0" means no effect.
        if (prefabName.Equals(string.Empty) || prefabName.Equals("0"))
        {
            return null;
        }

        // 池中没有该预制体则创建一个占位物体
        Transform trans = null;
        __effectPool.prefabs.TryGetValue(prefabName, out trans);
        if (!trans) // 引擎代码存在问题，出现isNull为true的情况仍返回adNull == false
        {
            // Placeholder cube for a name the pool lacks; it is neither pooled nor counted in
            // _effCount, and no despawn is scheduled for it.
            trans = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
            trans.name = prefabName;
            trans.position = pos;
            trans.localScale = Vector3.one;
            return trans;
        }

        // 对象池不为空则从池中取一个，取出时会调用OnNewEffect，注意返回值为Transform
        trans = SpawnEff(trans);
        // Null here means the on-screen cap rejected the effect.
        if (trans == null)
        {
            return null;
        }
        trans.gameObject.SetActive(true);
        trans.position = pos;
        trans.localScale = Vector3.one;

        // 有延时的特效添加到对象池回收队列中（超时后会进入OnDespwanPrefabEvent，而不是销毁掉）
        if (delayDespwan != 0)
        {
            // A nonzero delay hands the instance back to the pool after that many seconds; with 0
            // the caller must despawn it.
            DespawnEff(trans, delayDespwan);
        }

        return trans;
    }

    /// <summary>
    /// Neww the effect.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="parent">Parent.</param>
    /// <param name="body">Body.</param>
    /// <param name="delayDespwan">Delay despwan.</param>
    /// <param name="att">If set to <c>true</c> att.</param>
    public static Transform NewEffect(string name, Transform parent, Transform body, float delayDespwan = 2.0f, bool att = true, int uniqueId = -1, bool manualDespawn = false, int actState = 0)
    {
        if (name.Equals(string.Empty) || name.Equals("0"))
        {
            return null;
        }

        Transform trans = NewEffect(name, parent, delayDespwan, att, uniqueId, manualDespawn, actState);
        // When the effect is not attached, only the body's yaw is copied: body angles (10, 90, 5)
        // give the effect (0, 90, 0).
        if (trans != null && body != null && !att)
        {
            Vector3 euler = body.eulerAngles;
            euler.x = 0;
            euler.z = 0;
            trans.eulerAngles = euler;
        }

        return trans;
    }

    public static Transform NewEffect(string name, Transform parent, float delayDespwan = 2.0f, bool att = true, int uniqueId = -1, bool manualDespawn = false, int actState = 0)
    {
        if (name.Equals(string.Empty) || name.Equals("0"))
        {
            return null;
        }

        // Manual effects are tracked by id and timed by Update_Manual; the others rely on the
        // pool's delayed despawn.
        if (manualDespawn)
        {
            return NewEffect_Manual(name, parent, delayDespwan, att, uniqueId,actState);
        }
        else
        {
            return NewEffect_Auto(name, parent, delayDespwan, att);
        }
    }

    // 创建特效
    static Transform NewEffect_Auto(string name, Transform parent = null, float delayDespwan = 2.0f, bool att = true)
    {
        if (name.Equals(string.Empty) || name.Equals("0"))
        {
            return null;
        }

        Transform trans = NewEffect_Auto(name, parent, att);
        if (trans == null)
        {
            return null;
        }
        if (delayDespwan != 0)
        {
            DespawnEff(trans, delayDespwan);
        }
        return trans;
    }

    /// <summary>
    /// Neww the effect.
    /// </summary>
    /// <param name="name">特效名字.</param>
    /// <param name="parent">特效挂载节点.</param>
    /// <param name="att">表示是否依附父物体做运动.</param>
    public static Transform NewEffect_Auto(string name, Transform parent, bool att)
    {
        if (name.Equals(string.Empty) || name.Equals("0"))
        {
            return null;
        }

        Transform trans = null;
        __effectPool.prefabs.TryGetValue(name, out trans);
        if (!trans)
        {
            // Unlike the positioned overload, this placeholder is neither moved nor parented.
            trans = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
            trans.name = name;
            return trans;
        }

        trans = SpawnEff(trans);
        if (trans == null)
        {
            return null;
        }
        trans.gameObject.SetActive(true);
        // The effect is placed at the parent's origin first; clearing the parent afterwards keeps
        // that world pose but stops the effect from following the parent.
        trans.parent = parent;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;

        if (!att)
        {
            trans.parent = null;
        }
        return trans;
    }

    static Transform NewEffect_Manual(string name, Transform parent, float delayDespwan, bool att, int uniqueId, int actState)
    {
        if (name.Equals(string.Empty) || name.Equals("0"))
        {
            return null;
        }

        Transform trans = null;
        __effectPool.prefabs.TryGetValue(name, out trans);
        // Unlike the auto paths, a missing prefab yields null rather than a placeholder cube, so
        // no record is made for an unknown name.
        if (!trans) // 引擎代码存在问题，出现isNull为true的情况仍返回adNull == false
        {
            return null;
        }

        trans = SpawnEff(trans);
        if (trans == null)
        {
            return null;
        }

        trans.gameObject.SetActive(true);
        trans.parent = parent;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;

        if (!att)
        {
            trans.parent = null;
        }

        // The delay here becomes the Update_Manual countdown; the pool is not given a timed
        // despawn.
        Build_EffectManual( uniqueId, trans, delayDespwan, actState);
        return trans;
    }

    /// <summary>
    /// The owner must call this each frame with the elapsed time; for example, delay 2 with steps
    /// of 0.5 despawns on the fourth call.
    /// </summary>
    public static void Update_Manual(float timeDelta)
    {
        if(_lstEffectManual.Count <= 0)
        {
            return;
        }
        EffectManual effManual = null;
        // The index advances only when nothing was removed, so RemoveAt does not skip the next
        // record.
        for(int i = 0; i < _lstEffectManual.Count;)
        {
            effManual = _lstEffectManual[i];
            effManual._timeDelta += timeDelta;
            if(effManual._timeDelta >= effManual._despawnDelay)
            {
                // The id's count is decremented, but its key is kept even at zero.
                _dictEffectManualCount[effManual._id]--;
                //强行回收
                if(effManual._trans != null)
                {
                    DespawnEff(effManual._trans);
                }
                Free_EffectManual(effManual);
                _lstEffectManual.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
    }

    /// <summary>
    /// Despawns the records for id whose bound action state differs from actState; records bound to
    /// the current state stay.
    /// </summary>
    public static void Despawn_Manual_ActChanged(int id,int actState)
    {
        if(!_dictEffectManualCount.ContainsKey(id))
        {
            //当前指定id没有特效
            return;
        }
        //还有特效
        for( int i = 0; i < _lstEffectManual.Count;)
        {
            if(_lstEffectManual[i]._id == id && _lstEffectManual[i]._bindActionState != actState)
            {
                DespawnEff(_lstEffectManual[i]._trans);
                Free_EffectManual(_lstEffectManual[i]);
                _lstEffectManual.RemoveAt(i);
                _dictEffectManualCount[id]--;
            }
            else
            {
                ++i;
            }
        }
    }

	/// <summary>
	/// 删除指定特效，调用对象池的Despawn方法，然后调用一个销毁监听，但不一定销毁，
	///  超时入队调用Despawn，复用则调用OnDespawnEffect
	/// </summary>
	/// <param name="id">Identifier.</param>
    public static void Despawn_Manual(int id)
    {
        if (!_dictEffectManualCount.ContainsKey(id))
        {
            return;
        }

        for (int i = 0; i < _lstEffectManual.Count;)
        {
            if (_lstEffectManual[i]._id == id)
            {
                DespawnEff(_lstEffectManual[i]._trans);
                Free_EffectManual(_lstEffectManual[i]);
                _lstEffectManual.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }

        // Unlike the other paths, the id's key is removed here once all its records are gone.
        _dictEffectManualCount.Remove(id);
    }

    public static void DespawnAll_Manual()
    {
        for(int i = 0, len = _lstEffectManual.Count; i < len; ++i)
        {
            // Each pooled instance is despawned and its prefab released through LoadModelToPool;
            // records with no transform are simply dropped.
            if(_lstEffectManual[i]._trans != null)
            {
                DespawnEff(_lstEffectManual[i]._trans);
				LoadModelToPool.ReleasePrefab(__effectPool.poolName, _lstEffectManual[i]._trans.name);
			}
        }

        _lstEffectManual.Clear();
        _dictEffectManualCount.Clear();
        // The free list is cleared too, so later records are allocated anew.
        _lstEffectManualFree.Clear();
    }

    public static void Despawn(Transform trans)
    {
        DespawnEff(trans);
    }

    static void Build_EffectManual(int id, Transform trans, float delay, int actState)
    {
        EffectManual effManual = null;
        // Takes the first free record; every field is overwritten below, so nothing carries over
        // from its last use.
        if (_lstEffectManualFree.Count > 0)
        {
            effManual = _lstEffectManualFree[0];
            _lstEffectManualFree.RemoveAt(0);
        }
        else
        {
            effManual = new EffectManual();
        }

        effManual._id = id;
        effManual._trans = trans;
        effManual._despawnDelay = delay;
        effManual._timeDelta = 0;
        effManual._bindActionState = actState;

        // 加入列表
        _lstEffectManual.Add(effManual);

        if (_dictEffectManualCount.ContainsKey(id))
        {
            _dictEffectManualCount[id]++;
        }
        else
        {
            _dictEffectManualCount[id] = 1;
        }
    }

    static void Free_EffectManual(EffectManual eff)
    {
        _lstEffectManualFree.Add(eff);
    }

    static SpawnPool __effectPool
    {
        get
        {
            if (_effectPool == null)
            {
                // Looked up once and cached; the callbacks and the current quality are attached
                // only on this first fetch.
                PoolManager.Pools.TryGetValue("EffectPool", out _effectPool); // 单例的获取对象池方法

                _effectPool.OnDespwanPrefabEvent = OnDespawnEffect; // 设置回调（复用时回调）
						_effectPool.onNewPrefab = OnPoolPrefabChange;

                SetEffectQualityAll(); // 设置特效参数
            }
            return _effectPool;
        }
    }

	/// <summary>
	/// Gatekeeper for pooled spawns: returns null when the cap rejects the prefab, and otherwise
	/// the pool's spawned instance. The count is raised before Spawn is called.
	/// </summary>
	public static Transform SpawnEff(Transform trans)
	{
		// 除可以强制接受的特效，当同屏显示的特效数量超过性能限制，不在显示新的特效
        if(!OnNewEffect(trans))
        {
            return null;
        }

        return __effectPool.Spawn(trans);
    }

    /// <summary>
    /// Despawns the eff.
    /// </summary>
    /// <param name="trans">Trans.</param>
    public static void DespawnEff(Transform trans)
    {
        __effectPool.Despawn(trans);
    }

    /// <summary>
    /// Despawns the eff.
    /// </summary>
    /// <param name="trans">Trans.</param>
    /// <param name="seconds">Seconds.</param>
    public static void DespawnEff(Transform trans, float seconds)
    {
        // Defers the return to the pool by the given number of seconds.
        __effectPool.Despawn(trans, seconds);
    }

    // 销毁全部特效
    public static void DespawnEffAll()
    {
        __effectPool.DespawnAll();
    }
}
