/*
 * Caches prefab templates and reuses their instances. Prepare registers a PoolInfo under the key
 * resPath + resName and starts loading the template, either with Resources.LoadAsync in a
 * coroutine or through LocalResMgr. Once the template is set the pool is ready, and
 * CreateGameObject hands out instances from the free list or clones new ones. Each clone's
 * instance ID is mapped back to its PoolInfo so that Recycle can return it with only the object.
 * Release destroys every instance and, for unity3D loads, gives the template back to LocalResMgr.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoolInfo
{
    public UnityEngine.Object template;

    /// <summary>
    /// Instances handed out and not yet recycled. Release destroys these too, even while they are
    /// still in use.
    /// </summary>
    public List<GameObject> usedList = new List<GameObject>();

    public List<GameObject> freeList = new List<GameObject>();

    public enResLoadType loadType;

    public string resPath = string.Empty;

    public string resName = string.Empty;

    public ResourceReadyCallback callback;

    /// <summary>
    /// Instances are not activated or reparented here. Recycled ones come back inactive under the
    /// manager, and new clones copy the template, which OnResLoaded deactivates, so callers must
    /// call SetActive(true) themselves.
    /// </summary>
    public GameObject Spawn()
    {
        if (freeList.Count > 0)
        {
            GameObject go = freeList[0];
            freeList.RemoveAt(0);
            usedList.Add(go);

            return go;
        }
        else
        {
            GameObject goo = Object.Instantiate(template) as GameObject;
            // Only new clones are registered. Reused instances are already in the map from when
            // they were first created.
            GameObjectPoolMgr.Instance.mDicGameObjectPool.Add(goo.GetInstanceID(), this);
            usedList.Add(goo);
            return goo;
        }
    }

    public void Recycle(GameObject obj)
    {
        int i = usedList.IndexOf(obj);
        // Objects not in usedList are refused, including a second recycle of the same object,
        // because the first call moved it to freeList.
        if (i == -1)
        {
            Debug.LogError("recycle not exits gameobject!!");
            return;
        }

        usedList.RemoveAt(i);
        freeList.Add(obj);
        obj.SetActive(false);
        obj.transform.parent = GameObjectPoolMgr.Instance.transform;
    }

    public void Release()
    {
        foreach (var item in usedList)
        {
            GameObjectPoolMgr.Instance.mDicGameObjectPool.Remove(item.GetInstanceID());
            Object.Destroy(item);
        }

        foreach (var item in freeList)
        {
            GameObjectPoolMgr.Instance.mDicGameObjectPool.Remove(item.GetInstanceID());
            Object.Destroy(item);
        }

        freeList.Clear();
        usedList.Clear();

        // Runtime templates loaded with Resources stay referenced here. Only unity3D templates are
        // released to LocalResMgr and cleared.
        switch (loadType)
        {
            case enResLoadType.runtime:
                {
                    break;
                }
            case enResLoadType.unity3D:
                {
                    LocalResMgr.Instance.DiscardUsage(this, resPath, template);
                    template = null;

                    break;
                }
            default:
                break;
        }
    }

    public bool ready
    {
        get
        {
            return template != null;
        }
    }

    public void load()
    {
        switch (loadType)
        {
            case enResLoadType.unity3D:
                {
                    LocalResMgr.Instance.InitLocalResource(this, resPath, resName,
                        OnResLoaded, eResourceType.t_gameobject, eOrder.o_back, string.Empty);
                }
                break;
            case enResLoadType.runtime:
                {

                    break;
                }
        }
    }

    public void OnResLoaded(string resPath, string resName, UnityEngine.Object obj, object custom)
    {
        template = obj;
        // On failure the template stays null, so the pool never becomes ready. The callback below
        // still runs, with a null object.
        if (obj == null)
        {
            Debug.LogError("load failed: " + resPath);
        }
        else
        {
            (obj as GameObject).SetActive(false);
            (obj as GameObject).transform.parent = GameObjectPoolMgr.Instance.transform;
            Object.DontDestroyOnLoad(obj);
        }

        if (callback != null)
            callback(resPath, resName, obj, custom);
    }
}

public class GameObjectPoolMgr : MonoBehaviour {

    private static GameObjectPoolMgr mSelf;

    private Dictionary<string, PoolInfo> mPools = new Dictionary<string, PoolInfo>();

    public Dictionary<int, PoolInfo> mDicGameObjectPool = new Dictionary<int, PoolInfo>();

    public static GameObjectPoolMgr Instance
    {
        get { return GameObjectPoolMgr.mSelf; }
    }

    void Awake()
    {
        // Both Awake and Start set the singleton, so the last manager to wake wins, and Instance
        // is null before any Awake.
        mSelf = this;
    }

    // Use this for initialization
    void Start () {
        mSelf = this;
	}

    public GameObject CreateGameObject(string resPath, string resName)
    {
        // The key is the two strings joined with nothing between them. Prepare, isReady and
        // Release build it the same way.
        if (mPools.ContainsKey(resPath + resName) == false)
        {
            Debug.LogWarning(resPath + "have not been preared!");
            return null;
        }

        PoolInfo info = mPools[resPath + resName];
        if (!info.ready)
        {
            Debug.LogWarning(resPath + "maybe loading now!");
            return null;
        }

        return info.Spawn();
    }


    public void Prepare(string resPath, string resName, enResLoadType loadType, ResourceReadyCallback callback)
    {
        string path = resPath + resName;
        if (mPools.ContainsKey(path))
        {
            Debug.LogWarning(resPath + "already prepared? !");
            return;
        }

        PoolInfo info = new PoolInfo();
        info.resName = resName;
        info.resPath = resPath;
        info.loadType = loadType;
        info.callback = callback;

        mPools[path] = info;

        if (loadType == enResLoadType.runtime)
        {
            StartCoroutine(runtimeLoad(info));
        }
        else
        {
            info.load();
        }
    }

    /// <summary>
    /// An unknown object throws KeyNotFoundException in the lookup, and that becomes false. An
    /// object that is known but already free only logs inside PoolInfo.Recycle, and this method
    /// still returns true.
    /// </summary>
    public bool Recycle(GameObject obj)
    {
        try
        {
            PoolInfo info = mDicGameObjectPool[obj.GetInstanceID()];
            info.Recycle(obj);
            return true;
        }
        catch
        {
            return false;
        }
    }

    public void RleaseAll()
    {
        foreach (KeyValuePair<string, PoolInfo> item in mPools)
            item.Value.Release();

        mPools.Clear();
    }

    IEnumerator runtimeLoad(PoolInfo info)
    {
        // Only resPath is passed to Resources, so resName serves only as part of the key and in
        // the callback.
        ResourceRequest req = Resources.LoadAsync(info.resPath, typeof(GameObject));
        yield return req;
        info.OnResLoaded(info.resPath, info.resName, req.asset, string.Empty);
    }

    /// <summary>
    /// True when nothing has been prepared, because the loop then finds no pool that is not ready.
    /// </summary>
    public bool isAllReady
    {
        get
        {
            foreach (KeyValuePair<string, PoolInfo> item in mPools)
                if (item.Value.ready == false)
                    return false;

            return true;
        }
    }

    public bool isReady(string resPath, string resName)
    {
        string path = resPath + resName;
        if (!mPools.ContainsKey(path))
        {
            Debug.LogWarning("have you call Preare before?");
            return false;
        }

        return mPools[path].ready;
    }

    public void Release(string resPath, string resName)
    {
        string path = resPath + resName;
        if (!mPools.ContainsKey(path))
            return;
        mPools[path].Release();

        mPools.Remove(path);
    }
}
