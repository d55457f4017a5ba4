/*
 * Loads groups of prefabs, skins, animator controllers and materials through LocalResMgr, builds
 * them into inactive template objects, and registers those with PoolManager spawn pools. It can
 * also unload templates that stay unused. LoadToPool turns resource names into LoadingInfo lists
 * held by a DisplayInfo batch. The batch's DoLoad starts every request, and its OnLoaded waits
 * until every item is ready before it builds pool entries and calls back. Built groups stay in the
 * static DisplayInfo.sAllPrefabLoadingInfo so their resource usage can be given back when a pool
 * prefab is cleared. ReleasePrefab, DoCheck and the spawn hook set by Init share CheckListToUnLoad
 * to schedule, cancel and carry out those unloads.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LoadModelToPool
{
    /// <summary>
    /// The kind chooses the path template in ParseResNameToPath, the resource type in
    /// getPrefabResType and the pool in getPrefabPoolName. Entity, call, weapon and ballet share
    /// EntityPool, and effect and weaponeffect share EffectPool.
    /// </summary>
    [System.Serializable]
    public enum LoadPrefabType
    {
        none,
        entity,
        effect,
        weapon,
        ballet,
        audio,
        skin,
        anim,
        texture,
        call,
        weaponeffect,
    }
    /// <summary>
    /// Maps a pool name to a map from prefab name to the realtimeSinceStartup value after which
    /// DoCheck discards that prefab. ReleasePrefab adds entries; DoCheck removes them, and so does
    /// spawning an object with that name.
    /// </summary>
    static Dictionary<string, Dictionary<string, float>> CheckListToUnLoad = new Dictionary<string, Dictionary<string, float>>();
    /// <summary>
    /// Scratch list reused by DoCheck, since entries cannot be removed from a dictionary while it
    /// is being enumerated.
    /// </summary>
    static List<string> toDel = new List<string>(10);
    //所有资源路径
    public static Dictionary<string, string> mResPathDic = new Dictionary<string, string>();
    /// <summary>
    /// Shared instance used to call the instance overloads of LoadToPool.
    /// </summary>
    public static LoadModelToPool sceneModelLoader = new LoadModelToPool();

    /// <summary>
    /// One resource to load, with its kind and its formatted path. The default value (kind none,
    /// null path) stands for an empty or "nil" name.
    /// </summary>
    public struct ToLoadInfo
    {
        public LoadPrefabType prefabType;
        public string prefabPath;
        public ToLoadInfo(LoadPrefabType pftype, string pfpath)
        {
            prefabType = pftype;
            prefabPath = pfpath;
        }
    }
    /// <summary>
    /// One asset request within a batch. ready becomes true once LocalResMgr calls back, even when
    /// the returned object is null, so a failed load never blocks the batch. obj then holds the
    /// loaded asset.
    /// </summary>
    public class LoadingInfo
    {
        public LoadPrefabType prefabType;
        public eResourceType resType;

        public string path = string.Empty;
        public string name = string.Empty;
        public UnityEngine.Object obj;
        public bool ready = false;
        VoidDelegate callback;
        bool bLoading = false;
        public LoadingInfo()
        {
        }
        /// <summary>
        /// The callback is stored before the request so OnLoaded finds it even if it runs during
        /// GetLocalResource. DisplayInfo.DoLoad guards that case with bLoop.
        /// </summary>
        public void DoLoad(VoidDelegate loadedCallBack)
        {
            ready = false;
            callback = loadedCallBack;
            bLoading = true;
            string preVal = string.Empty;
            // A name already registered with another path only logs an error. The first path stays
            // in mResPathDic, but this request still loads its own path.
            if (mResPathDic.TryGetValue(name, out preVal))
            {
                if (!preVal.Equals(path))
                {
                    Debug.LogError("duplicate prefab name with diffrient path " + name);
                }
            }
            else
            {
                mResPathDic[name] = path;
            }

            LocalResMgr.Instance.GetLocalResource(scriptObj, path, name, OnLoaded, resType);
        }
        /// <summary>
        /// Owner passed to LocalResMgr for every request and release of this item. It is
        /// Main.instance when that exists, otherwise Main_Dev._instance.
        /// </summary>
        object scriptObj
        {
            get
            {
                if (Main.instance != null)
                {
                    return Main.instance;
                }
                else
                {
                    return Main_Dev._instance;
                }
            }

        }
        /// <summary>
        /// Sets ready before the null check, so a failed item still counts as finished, then
        /// forwards to the batch's handler.
        /// </summary>
        void OnLoaded(string itPath, string itName, UnityEngine.Object itObj, object param)
        {
            ready = true;
            bLoading = false;
            if (itObj == null)
            {
                Debug.LogError(itPath + " error " + itName);
            }
            obj = itObj;
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Drops the asset reference and gives this owner's usage of path back to LocalResMgr.
        /// Called when the group's pool prefab is cleared, or when the pool already held the
        /// prefab.
        /// </summary>
        public void DiscardLoad()
        {
            obj = null;
            LocalResMgr.Instance.DiscardUsage(scriptObj, path);
        }
        public void Clear()
        {
            obj = null;
        }
        /// <summary>
        /// Unlike DiscardLoad, this keeps obj and does not call DiscardUsage. onModlePrepared calls
        /// it once the batch's templates are built.
        /// </summary>
        public void ReleaseWWW()
        {
            LocalResMgr.Instance.DiscardWWW(scriptObj, path);
        }
    }
    /// <summary>
    /// One LoadToPool batch. mLoading maps a pool key to the items that make up that key's
    /// template, and mLoadingPrefabType gives each key's kind. mCallBack with mCallBackParam is the
    /// caller's callback, which onModlePrepared runs.
    /// </summary>
    class DisplayInfo
    {
        public Dictionary<string, List<LoadingInfo>> mLoading = new Dictionary<string, List<LoadingInfo>>();
        public Dictionary<string, LoadPrefabType> mLoadingPrefabType = new Dictionary<string, LoadPrefabType>();
        public TemplateVoidDelegate<object> mCallBack = null;
        public object mCallBackParam = null;
        TemplateVoidDelegate<DisplayInfo> mLoadedCallBack = null;
        /// <summary>
        /// Every built group by pool key, across all batches. These are the same list objects as in
        /// mLoading, so they outlive Clear and DiscardEntity can still release them.
        /// </summary>
        static public Dictionary<string, List<LoadingInfo>> sAllPrefabLoadingInfo = new Dictionary<string, List<LoadingInfo>>();
        /// <summary>
        /// Releases every item of a registered group and forgets the group. An unknown name is only
        /// logged.
        /// </summary>
        public static void DiscardEntity(string prefabName)
        {
            List<LoadingInfo> preVal1 = null;
            if (sAllPrefabLoadingInfo.TryGetValue(prefabName, out preVal1))
            {
                for (int i = 0; i < preVal1.Count; i++)
                {
                    preVal1[i].DiscardLoad();
                }
                preVal1.Clear();
                sAllPrefabLoadingInfo.Remove(prefabName);
            }
            else
            {
                Debug.LogError("not found prefabName to Discard :" + prefabName);
            }
        }
        /// <summary>
        /// Releases every item for key and removes the key from this batch. OnLoaded uses it to
        /// undo the load of a key whose pool already holds the prefab.
        /// </summary>
        public void DiscardLoad(string key)
        {
            if (!mLoading.ContainsKey(key))
            {
                Debug.LogError("not found " + key);
            }
            List<LoadingInfo> prefabInfo = mLoading[key];
            for (int j = 0; j < prefabInfo.Count; j++)
            {
                prefabInfo[j].DiscardLoad();
            }
            prefabInfo.Clear();
            mLoading.Remove(key);
            mLoadingPrefabType.Remove(key);
        }
        public void Clear()
        {
            mLoading.Clear();
            mLoadingPrefabType.Clear();
        }
        public void ReleaseWWW()
        {
            var enumator = mLoading.GetEnumerator();
            while (enumator.MoveNext())
            {
                var item = enumator.Current;
                for (int i = 0; i < item.Value.Count; i++)
                {
                    item.Value[i].ReleaseWWW();
                }
            }
        }
        /// <summary>
        /// Starts every item's request with OnLoaded as the callback. While bLoop is set, callbacks
        /// only count in hasloaed; after the loop, one extra OnLoaded call stands in for all of
        /// them, so the readiness check runs with every request issued. Example: three items, two
        /// answered inside the loop, give hasloaed 2. The extra call then finds the third item not
        /// ready and returns, and the third item's later callback completes the batch. If no
        /// callback fires inside the loop, the last one to arrive completes it.
        /// </summary>
        public void DoLoad(TemplateVoidDelegate<DisplayInfo> LoadedCallBack)
        {
            mLoadedCallBack = LoadedCallBack;
            bLoop = true;
            hasloaed = 0;
            var enumator = mLoading.GetEnumerator();
            while (enumator.MoveNext())
            {
                var item = enumator.Current;
                for (int i = 0; i < item.Value.Count; i++)
                {                    
                    item.Value[i].DoLoad(OnLoaded);
                }
            }
            bLoop = false;
            if (hasloaed > 0)
                OnLoaded();
            hasloaed = 0;
        }
        bool bLoop = false;
        int hasloaed = 0;
        /// <summary>
        /// Builds templates only when all items of all keys are ready. Any item that is not ready
        /// returns early, and a later callback checks again.
        /// </summary>
        void OnLoaded()
        {
            hasloaed++;
            if (bLoop)
            {
                return;
            }
            var enumator = mLoading.GetEnumerator();
            while (enumator.MoveNext())
            {
                var item = enumator.Current;
                for (int i = 0; i < item.Value.Count; i++)
                {
                    if (!item.Value[i].ready)
                    {
                        return;
                    }
                }
            }
            //删除相同
            List<string> remove = new List<string>(mLoading.Keys);
            // Keys are copied because DiscardLoad removes entries from mLoading, which would break
            // a live enumeration. A key already present in its pool is released, so the existing
            // template is kept. Each key's kind has a pool, since LoadToPool skips keys whose pool
            // is not found.
            for (int i = 0; i < remove.Count; i++)
            {
                string poolName = getPrefabPoolName(mLoadingPrefabType[remove[i]]);
                var prefabPool = PoolManager.Pools[poolName];
                if (prefabPool.prefabPools.ContainsKey(remove[i]))
                {
                    DiscardLoad(remove[i]);
                }
                else
                {
                }
            }
            enumator = mLoading.GetEnumerator();
            while (enumator.MoveNext())
            {
                var item = enumator.Current;
                List<LoadingInfo> preVal2 = null;
                // Registers the group for a later DiscardEntity. A key already registered is
                // logged and the earlier list is kept.
                if(sAllPrefabLoadingInfo.TryGetValue(item.Key,out preVal2))
                {
                    Debug.LogError("already load " + item.Key);
                }
                else
                {
                    sAllPrefabLoadingInfo.Add(item.Key, item.Value);
                }
                // These slots are filled per key by the switch below from the items' loaded
                // objects. An entity or call key holds at most a prefab, skin, controller and
                // material, and a weapon key holds a prefab and a material.
                RuntimeAnimatorController controller = null;
                UnityEngine.Object skin = null;
                Material mat = null;

                UnityEngine.Object entityObj = null;
                UnityEngine.Object weaponObj = null;

                string entityName = string.Empty;
                GameObject entityObject = null;

                for (int i = 0; i < item.Value.Count; i++)
                {
                    LoadingInfo preVal = item.Value[i];
                    // Entity, call and weapon items supply the prefab and the name used for the
                    // template. Effect, ballet and weaponeffect items are made into pool templates
                    // right here.
                    switch (preVal.prefabType)
                    {
                        case LoadPrefabType.anim:
                            controller = preVal.obj as RuntimeAnimatorController;
                            break;
                        case LoadPrefabType.weapon:
                            weaponObj = preVal.obj;
                            entityName = preVal.name;
                            break;
                        case LoadPrefabType.entity:
                        case LoadPrefabType.call:
                            entityName = preVal.name;
                            entityObj = preVal.obj;
                            break;
                        case LoadPrefabType.texture:
                            mat = preVal.obj as Material;
                            break;
                        case LoadPrefabType.skin:
                            skin = preVal.obj;
                            break;
                        case LoadPrefabType.effect:
                        case LoadPrefabType.ballet:
                        case LoadPrefabType.weaponeffect:
                            string poolName = getPrefabPoolName(preVal.prefabType);                            
                            SpawnPool prefabPool = null;
                            if (PoolManager.Pools.TryGetValue(poolName, out prefabPool))
                            {
                                if (!prefabPool.prefabPools.ContainsKey(item.Key))
                                {
                                    if (preVal.obj != null)
                                    {
                                        // The pool gets a copy named by the pool key and
                                        // deactivated, not the loaded asset itself. A null
                                        // instance is logged and skipped.
                                        GameObject copyObj = UnityEngine.Object.Instantiate(preVal.obj) as GameObject;
                                        if (copyObj == null)
                                        {
                                            MyDebug.LogErrorFormat("实例化对象为空:{0}",preVal.name);
                                            break;
                                        }
                                        copyObj.name = item.Key;
                                        copyObj.SetActive(false);
                                        PoolRootPrefabManger.AddGameObjectToPool(copyObj, poolName);
                                    }
                                }
                            }
                            else
                            {
                                Debug.LogError("not found pool by name " + poolName);
                            }
                            break;
                        default:
                            Debug.LogError("not process " + preVal.prefabType.ToString());
                            break;
                    }
                }
                // entityObject is null for every key at this point, so this block always runs.
                if (entityObject == null)
                {
                    // A weapon template needs both the prefab and the material. The material
                    // replaces sharedMaterial, and shadow receiving is turned off, on the
                    // MeshRenderers of the root and its children. The pool check and the template
                    // name use entityName, the loaded item's name, rather than the batch key.
                    if (weaponObj != null && mat != null)
                    {
                        string prefabName = getPrefabPoolName(LoadPrefabType.weapon);
                        SpawnPool preVal = null;
                        if (PoolManager.Pools.TryGetValue(prefabName, out preVal))
                        {
                            if (!preVal.prefabPools.ContainsKey(entityName))
                            {
                                entityObject = UnityEngine.Object.Instantiate(weaponObj) as GameObject;
                                entityObject.name = entityName;
                                var com1 = entityObject.GetComponents<MeshRenderer>();
                                foreach (var item_render in com1)
                                {
                                    item_render.sharedMaterial = mat;
                                    item_render.receiveShadows = false;
                                }
                                com1 = entityObject.GetComponentsInChildren<MeshRenderer>();
                                foreach (var item_render in com1)
                                {
                                    item_render.sharedMaterial = mat;
                                    item_render.receiveShadows = false;
                                }
                                entityObject.SetActive(false);
                                PoolRootPrefabManger.AddGameObjectToPool(entityObject, prefabName);
                            }
                        }
                        else
                        {
                            Debug.LogError("not found pool by name " + entityName);
                        }
                    }
                    // The entity template is an instance of the prefab. A skin instance goes under
                    // the EntityController's character with zero position and rotation and unit
                    // scale, and the material, skin and controller are handed to the
                    // EntityController. The template is pooled inactive even when no
                    // EntityController is found.
                    if (entityObj != null)
                    {
                        string prefabName = getPrefabPoolName(LoadPrefabType.entity);
                        SpawnPool preVal = null;
                        if (PoolManager.Pools.TryGetValue(prefabName, out preVal))
                        {
                            if (!preVal.prefabPools.ContainsKey(entityName))
                            {
                                entityObject = UnityEngine.Object.Instantiate(entityObj) as GameObject;
                                entityObject.name = entityName;
                                EntityController entityController = entityObject.GetComponent<EntityController>();
                                GameObject skinObj = null;
                                if (skin != null && entityController != null)
                                {
                                    skinObj = UnityEngine.Object.Instantiate(skin) as GameObject;
                                    skinObj.transform.parent = entityController.character.transform;
                                    skinObj.transform.localPosition = Vector3.zero;
                                    skinObj.transform.localEulerAngles = Vector3.zero;
                                    skinObj.transform.localScale = Vector3.one;
                                }
                                if (entityController != null)
                                {
                                    entityController.mMaterial = mat;
                                    entityController.mSkin = skinObj;
                                    entityController.runtimeAnimatorController = controller;
                                }
                                else
                                {
                                    Debug.LogError("not get entity controller");
                                }
                                entityObject.SetActive(false);
                                PoolRootPrefabManger.AddGameObjectToPool(entityObject, prefabName);
                            }
                        }
                        else
                        {
                            Debug.LogError("not found pool by name " + entityName);
                        }
                    }
                }
            }
            // LoadToPool passes onModlePrepared here; it runs the caller's callback and empties
            // this batch.
            if (mLoadedCallBack != null)
            {
                mLoadedCallBack(this);
            }
        }
    }

    /// <summary>
    /// ParseResNameToPath treats this name like an empty one.
    /// </summary>
    const string nil = "nil";

    /// <summary>
    /// These hooks register type ids with a SceneBattleLoading and return it. They must be assigned
    /// before the list overload of LoadToPool runs.
    /// </summary>
    public static TemplateDelegate<SceneBattleLoading, List<int>> funcAddNpcTypeId;
    public static TemplateDelegate<SceneBattleLoading, List<int>, List<int>> funcAddGameUnitTypeId;
    public static TemplateVoidDelegate<List<string>, TemplateVoidDelegate<object>, object> funcPreLoadStartAudio;

    /// <summary>
    /// Must run before spawning for a spawn to cancel a scheduled unload. It replaces any handler
    /// already held by SpawnPool.onSpawnPrefab.
    /// </summary>
    public static void Init()
    {
        SpawnPool.onSpawnPrefab = OnSpawnNew;
    }
    /// <summary>
    /// A spawned object cancels any pending unload of a prefab with the same name, in every pool.
    /// </summary>
    static void OnSpawnNew(Transform t)
    {
        if (t == null)
        {
            Debug.LogError("Spawn NULL object ");
            return;
        }
        DeleteCheck(t.name);
    }
    static void DeleteCheck(string spawnName)
    {
        foreach (var item in CheckListToUnLoad.Values)
            item.Remove(spawnName);
    }
    public static void ClearCheckList()
    {
        CheckListToUnLoad.Clear();
    }

    /// <summary>
    /// Walks each pool's pending map in enumeration order. An entry is discarded when its time has
    /// passed, or once more than five unexpired entries were kept before it in that pool. Example:
    /// eight unexpired entries keep the first six, as m runs from 0 to 5, and discard the last two.
    /// Discarded names leave the map even when DiscardPoolPrefab fails, and removal waits for the
    /// enumeration to end.
    /// </summary>
    public static void DoCheck()
    {
        var enumator = CheckListToUnLoad.GetEnumerator();
        while (enumator.MoveNext())
        {
            var item = enumator.Current;
            if (item.Value.Count == 0)
            {
            }
            else
            {
                toDel.Clear();
                int m = 0;
                var enumator1 = item.Value.GetEnumerator();
                while (enumator1.MoveNext())
                {
                    var item1 = enumator1.Current;
                    if (item1.Value < Time.realtimeSinceStartup || m > 5)
                    {
                        if (!DiscardPoolPrefab(item.Key, item1.Key))
                        {
                            Debug.LogWarning("DiscardPoolPrefab failed " + item1.Key);
                        }
                        toDel.Add(item1.Key);
                    }
                    else
                    {
                        m++;
                    }
                }
                for (int i = 0; i < toDel.Count; i++)
                {
                    item.Value.Remove(toDel[i]);
                }
            }
        }
    }
    /// <summary>
    /// Clears the prefab from the spawn pool first. Only when that succeeds are the group's usages
    /// released and its sAllPrefabLoadingInfo entry removed.
    /// </summary>
    static bool DiscardPoolPrefab(string poolName, string prefabName)
    {
        if (PoolRootPrefabManger.ClearSpwanPrefab(poolName, prefabName))
        {
            DisplayInfo.DiscardEntity(prefabName);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Unloads at once, without the 30-second wait. Empty names and names never registered by
    /// LoadingInfo.DoLoad return false.
    /// </summary>
    public static bool DeletePrefab(string poolName, string prefabName)
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            return false;
        }
        if (!mResPathDic.ContainsKey(prefabName))
        {
            Debug.LogError("not found " + prefabName);
            return false;
        }
        return DiscardPoolPrefab(poolName, prefabName);
    }
    /// <summary>
    /// With bImmediate true, schedules prefabName in poolName for unload 30 seconds of real time
    /// from now, replacing any earlier time. AudioPool is never scheduled.
    /// </summary>
    public static void ReleasePrefab(string poolName, string prefabName, bool bImmediate = false)
    {
        if (poolName.Equals("AudioPool"))
        {
            return;
        }
        if (bImmediate)
        {
            if (string.IsNullOrEmpty(prefabName))
            {
                return;
            }
            Dictionary<string, float> preVal;
            if (!CheckListToUnLoad.TryGetValue(poolName, out preVal))
            {
                preVal = new Dictionary<string, float>();
                CheckListToUnLoad[poolName] = preVal;
            }
            preVal[prefabName] = Time.realtimeSinceStartup + 30f;
            return;
        }
    }
    /// <summary>
    /// Effects and weapon effects load as effect groups, anim as controllers, texture as materials,
    /// and the other kinds as GameObjects. none and audio are logged before falling back to
    /// GameObject.
    /// </summary>
    public static eResourceType getPrefabResType(LoadPrefabType prefabType)
    {
        eResourceType restype = eResourceType.t_gameobject;
        switch (prefabType)
        {
            case LoadPrefabType.effect:
            case LoadPrefabType.weaponeffect:
                restype = eResourceType.t_efctgroup;
                break;
            case LoadPrefabType.entity:
            case LoadPrefabType.weapon:
            case LoadPrefabType.ballet:
            case LoadPrefabType.skin:
            case LoadPrefabType.call:
                restype = eResourceType.t_gameobject;
                break;
            case LoadPrefabType.anim:
                restype = eResourceType.t_controller;
                break;
            case LoadPrefabType.texture:
                restype = eResourceType.t_material;
                break;
            default:
                Debug.LogError("error " + prefabType.ToString());
                break;
        }
        return restype;
    }
    /// <summary>
    /// skin, anim, texture, audio and none are logged and yield an empty name. LoadToPool skips
    /// keys whose pool name is not found in PoolManager.Pools.
    /// </summary>
    public static string getPrefabPoolName(LoadPrefabType prefabType)
    {
        string poolName = string.Empty;
        switch (prefabType)
        {
            case LoadPrefabType.entity:
            case LoadPrefabType.call:
                poolName = "EntityPool";
                break;
            case LoadPrefabType.effect:
            case LoadPrefabType.weaponeffect:
                poolName = "EffectPool";
                break;
            case LoadPrefabType.weapon:
                poolName = "EntityPool";
                break;
            case LoadPrefabType.ballet:
                poolName = "EntityPool";
                break;
            default:
                Debug.LogError("error " + prefabType.ToString());
                break;
        }
        return poolName;
    }
    /// <summary>
    /// Adds each name to toLoad; when a name repeats, the first entry wins.
    /// </summary>
    public static void ParseResNameToPath(LoadPrefabType prefabType, List<string> resName, Dictionary<string, ToLoadInfo> toLoad)
    {
        for (int i = 0; i < resName.Count; i++)
        {
            ParseResNameToPath(prefabType, resName[i], toLoad);
        }
    }
    /// <summary>
    /// Formats the path from the GlobalVariable_Unity template for the kind; effect names are
    /// trimmed and mapped to their c_effectParam folderName. Empty or "nil" names return the
    /// default value, and an unknown effect returns an empty path; neither is added to toLoad.
    /// Other results, including unhandled kinds with an empty path, go into toLoad under the
    /// untrimmed name unless it is already there. With toLoad null, only the result is returned.
    /// </summary>
    public static ToLoadInfo ParseResNameToPath(LoadPrefabType prefabType, string resName, Dictionary<string, ToLoadInfo> toLoad)
    {
        if (string.IsNullOrEmpty(resName) || resName.Equals(nil))
        {
            return new ToLoadInfo();
        }
        string path = string.Empty;
        switch (prefabType)
        {
            case LoadPrefabType.entity:
            case LoadPrefabType.call:
                path = string.Format(GlobalVariable_Unity.prefabPath, resName);
                break;
            case LoadPrefabType.effect:
            case LoadPrefabType.weaponeffect:
                c_effectParam eff = c_effectParam.GetThis(resName.Trim());
                if (eff != null)
                {
                    path = string.Format(GlobalVariable_Unity.effectPath, eff.folderName);
                }
                else
                {
                    Debug.Log("not found " + resName.Trim());
                    return new ToLoadInfo(prefabType, string.Empty);
                }
                break;
            case LoadPrefabType.weapon:
                path = string.Format(GlobalVariable_Unity.weaponPath, resName);
                break;
            case LoadPrefabType.ballet:
                path = string.Format(GlobalVariable_Unity.balletPath, resName);
                break;
            case LoadPrefabType.skin:
                path = string.Format(GlobalVariable_Unity.skinPath, resName);
                break;
            case LoadPrefabType.texture:
                path = string.Format(GlobalVariable_Unity.texTurePath, resName);
                break;
            case LoadPrefabType.anim:
                path = string.Format(GlobalVariable_Unity.animationPath, resName);
                break;
            default:
                Debug.LogError("error " + prefabType.ToString());
                break;
        }
        ToLoadInfo r = new ToLoadInfo(prefabType, path);
        if (toLoad != null)
        {
            if (!toLoad.ContainsKey(resName))
                toLoad.Add(resName, r);
        }
        return r;
    }
    /// <summary>
    /// 加载3d资源
    /// </summary>
    public void LoadToPool( Dictionary<string, ToLoadInfo> toLoad, TemplateVoidDelegate<object> callback, object param,string efct_prefix)
    {
        // Builds one DisplayInfo batch from toLoad and loads it. callback(param) runs once
        // everything is pooled, and runs synchronously when nothing needs loading. Skipped keys
        // are "0", keys whose pool is missing, keys already in their pool, and effect keys not
        // starting with a non-empty efct_prefix; weaponeffect keys are not filtered.
        DisplayInfo displayInfo = null;
        {
            displayInfo = new DisplayInfo();
            displayInfo.mLoadingPrefabType = new Dictionary<string, LoadModelToPool.LoadPrefabType>();
            displayInfo.mCallBack = callback;
            displayInfo.mCallBackParam = param;
            foreach(var item in toLoad)
            {
                if(item.Key.Equals("0"))
                {
                    continue;
                }
                string poolName = getPrefabPoolName(item.Value.prefabType);
                SpawnPool pool = null;
                if(PoolManager.Pools.TryGetValue(poolName,out pool))
                {
                    if(pool.prefabPools.ContainsKey(item.Key))
                    {
                        continue;
                    }
                    else
                    {
                        if(item.Value.prefabType.Equals(LoadPrefabType.effect))
                        {
                            if(!string.IsNullOrEmpty(efct_prefix) && !item.Key.StartsWith(efct_prefix))
                            {
                                continue;
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogError("not found pool by " + poolName);
                    continue;
                }
                List<LoadingInfo> loadingList = new List<LoadingInfo>();
                if (displayInfo.mLoading.ContainsKey(item.Key))
                {
                    Debug.LogError("why has " + item.Key);
                }
                else
                {
                    displayInfo.mLoading.Add(item.Key, loadingList);
                    displayInfo.mLoadingPrefabType[item.Key] = item.Value.prefabType;
                    // An entity or call key expands through c_fbx_build_param into a prefab, a
                    // skin unless it is "0_skin", a controller unless it is "0_controller", and a
                    // material. The prefab item is typed entity even for a call key. A missing
                    // build param leaves the key with an empty list.
                    if (item.Value.prefabType.Equals(LoadPrefabType.entity) || item.Value.prefabType.Equals(LoadPrefabType.call))
                    {
                        c_fbx_build_param fBXParam = c_fbx_build_param.GetThis(item.Key);
                        if (fBXParam == null)
                        {
                            continue;
                        }
                        if (!string.IsNullOrEmpty(fBXParam.prefabName))
                        {
                            LoadingInfo loading = new LoadingInfo();
                            loading.path = item.Value.prefabPath;
                            loading.name = fBXParam.prefabName;
                            loading.prefabType = LoadModelToPool.LoadPrefabType.entity;
                            loading.resType = getPrefabResType(item.Value.prefabType);
                            loadingList.Add(loading);
                        }
                        LoadingInfo skinLoading = new LoadingInfo();
                        LoadModelToPool.ToLoadInfo skin = ParseResNameToPath(LoadPrefabType.skin, fBXParam.skinName, null);
                        if (!string.IsNullOrEmpty(fBXParam.skinName) && !fBXParam.skinName.Equals("0_skin"))
                        {
                            skinLoading.path = skin.prefabPath;
                            skinLoading.name = fBXParam.skinName;
                            skinLoading.prefabType = LoadModelToPool.LoadPrefabType.skin;
                            skinLoading.resType = getPrefabResType(LoadPrefabType.skin);
                            loadingList.Add(skinLoading);
                        }
                        LoadingInfo ctrlLoading = new LoadingInfo();
                        LoadModelToPool.ToLoadInfo anim = ParseResNameToPath(LoadPrefabType.anim, (fBXParam.animationName), null);
                        if (!string.IsNullOrEmpty(fBXParam.animationName) && !fBXParam.animationName.Equals("0_controller"))
                        {
                            ctrlLoading.path = anim.prefabPath;
                            ctrlLoading.name = fBXParam.animationName;
                            ctrlLoading.prefabType = LoadModelToPool.LoadPrefabType.anim;
                            ctrlLoading.resType = getPrefabResType(LoadPrefabType.anim);
                            loadingList.Add(ctrlLoading);
                        }
                        LoadingInfo matLoading = new LoadingInfo();
                        LoadModelToPool.ToLoadInfo mat = ParseResNameToPath(LoadPrefabType.texture, (fBXParam.texTureName), null);
                        // "0_mat" ends this key with the items added so far, so no material item
                        // is made.
                        if (fBXParam.texTureName.Equals("0_mat"))
                        {
                            continue;
                        }
                        if (!string.IsNullOrEmpty(fBXParam.texTureName))
                        {
                            matLoading.path = mat.prefabPath;
                            matLoading.name = fBXParam.texTureName;
                            matLoading.prefabType = LoadModelToPool.LoadPrefabType.texture;
                            matLoading.resType = getPrefabResType(LoadPrefabType.texture);
                            loadingList.Add(matLoading);
                        }
                    }
                    else if (item.Value.prefabType.Equals(LoadPrefabType.weapon))
                    {
                        c_fbx_build_param fBXParam = c_fbx_build_param.GetThis(item.Key);
                        if (fBXParam != null)
                        {
                            if (!string.IsNullOrEmpty(fBXParam.prefabName))
                            {
                                LoadingInfo loading = new LoadingInfo();
                                loading.path = item.Value.prefabPath;
                                loading.name = fBXParam.prefabName;
                                loading.prefabType = LoadModelToPool.LoadPrefabType.weapon;
                                loading.resType = getPrefabResType(item.Value.prefabType);
                                loadingList.Add(loading);
                            }
                            LoadingInfo matLoading = new LoadingInfo();
                            LoadModelToPool.ToLoadInfo mat = ParseResNameToPath(LoadPrefabType.texture, (fBXParam.texTureName), null);
                            if (!string.IsNullOrEmpty(fBXParam.texTureName))
                            {
                                matLoading.path = mat.prefabPath;
                                matLoading.name = fBXParam.texTureName;
                                matLoading.prefabType = LoadModelToPool.LoadPrefabType.texture;
                                matLoading.resType = getPrefabResType(LoadPrefabType.texture);
                                loadingList.Add(matLoading);
                            }
                        }
                        else
                        {
                            Debug.LogError("not found fbx build param for " + item.Key);
                        }
                    }
                    else
                    {
                        // Any other kind loads one item, named by the key, with the path from
                        // toLoad.
                        LoadingInfo loading = new LoadingInfo();
                        loading.path = item.Value.prefabPath;
                        loading.name = item.Key;
                        loading.prefabType = item.Value.prefabType;
                        loading.resType = getPrefabResType(item.Value.prefabType);
                        loadingList.Add(loading);
                    }
                }
            }
            // An empty batch goes straight to onModlePrepared.
            if (displayInfo.mLoading.Count > 0)
            {
                displayInfo.DoLoad(onModlePrepared);
            }
            else
            {
                onModlePrepared(displayInfo);
            }
        }
    }

    /// <summary>
    /// Collects resource names for each type id from the SceneBattleLoading returned by the NPC or
    /// game-unit hook, then passes the resulting paths to the dictionary overload. Effects, weapon
    /// effects and ballets are added only when their flags are set. A name shared by several ids is
    /// loaded once.
    /// </summary>
    public void LoadToPool(List<int> playerTypeIdLis, List<int> weaponIdLis, bool includeEfct, bool includeAudio, bool includeballet, TemplateVoidDelegate<object> callback, object param, string efct_prefix, bool isnpc = false, bool includeweaponeEfct = false)
    {
        SceneBattleLoading load = null;
        if (isnpc)
        {
            load = funcAddNpcTypeId(playerTypeIdLis);
        }
        else
        {
            load = funcAddGameUnitTypeId(playerTypeIdLis, weaponIdLis);
        }
        var toLoad = new Dictionary<string, LoadModelToPool.ToLoadInfo>();
        List<string> playerSkillEffect = new List<string>();
        for (int i = 0; i < playerTypeIdLis.Count; i++)
        {
            var modelPrefabs = load.mModelPrefab[playerTypeIdLis[i]];
            ParseResNameToPath(LoadModelToPool.LoadPrefabType.entity, modelPrefabs.mEntityPool, toLoad);
            ParseResNameToPath(LoadModelToPool.LoadPrefabType.weapon, modelPrefabs.mWeaponPool, toLoad);
            ParseResNameToPath(LoadModelToPool.LoadPrefabType.call, modelPrefabs.mCallPool, toLoad);
            if(includeweaponeEfct)
            {
                ParseResNameToPath(LoadModelToPool.LoadPrefabType.weaponeffect, modelPrefabs.mWeaponEffectPool, toLoad);
            }
            if(includeEfct)
            {
                ParseResNameToPath(LoadModelToPool.LoadPrefabType.effect, modelPrefabs.mEffectPool, toLoad);
            }
            if(includeAudio)
            {
            }
            if(includeballet)
            {
                ParseResNameToPath(LoadModelToPool.LoadPrefabType.ballet, modelPrefabs.mBattlePool, toLoad);
            }
        }
        LoadToPool(toLoad, callback, param, efct_prefix);
    }
    /// <summary>
    /// Last step of a batch: runs the caller's callback, drops the download handles of all items,
    /// then empties the batch. The lists of built keys survive in sAllPrefabLoadingInfo for a later
    /// DiscardEntity.
    /// </summary>
    void onModlePrepared(DisplayInfo displayInfo)
    {
        if (displayInfo.mCallBack != null)
        {
            displayInfo.mCallBack(displayInfo.mCallBackParam);
        }
        if(displayInfo!=null)
        displayInfo.ReleaseWWW();
        displayInfo.mCallBack = null;
        displayInfo.Clear();
    }
}
