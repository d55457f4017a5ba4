/*
 * Loads a game scene from asset bundles in two parts that run side by side: an optional scene
 * prefab, whose folder and prefab name come from a config row for the scene, and the scene bundle
 * itself. LoadLevel first releases whatever the previous load held, then issues both requests
 * through LocalResMgr. Each completion callback sets its own flag, and whichever finishes second
 * raises onLoadMapFinish. The level is started asynchronously but kept from activating, so
 * BeginEnterScene must be called afterwards to switch to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class LoadScene
{
    /// <summary>
    /// Raised by the later of the two completion callbacks, with the scene name.
    /// </summary>
    public static VoidStringDelegate onLoadMapFinish;

    private static LoadScene mInstance;

    /// <summary>
    /// With sceneName "Forest" this gives "Scenes/Forest.Unity3D"; the prefab format takes the
    /// table's folder name instead.
    /// </summary>
    public static string scenePathFormat = "Scenes/{0}.Unity3D";
    public static string scenePrefabPathFormat = "ScenePrefab/{0}.Unity3D";
    
    /// <summary>
    /// Public copy of the current scene bundle path; LoadLevel clears it first, but
    /// UnloadPreLoadedLevelInfo does not.
    /// </summary>
    public static string curMapResourceWWWPath = string.Empty;
    static string curMapResourcePath = string.Empty;
    /// <summary>
    /// Performs the same release LoadLevel does before it starts; the pending async level request
    /// and the finish flags are left as they are.
    /// </summary>
    public static void UnloadPreLoadedLevelInfo()
    {
        if (!curMapResourcePath.Equals(string.Empty))
        {
            LocalResMgr.Instance.DiscardUsage(Main.instance, curMapResourcePath, null);
            curMapResourcePath = string.Empty;
        }
        if (curScenePrefab != null)
        {
            LocalResMgr.Instance.DiscardUsage(Main.instance, null, curScenePrefab);
            curScenePrefab = null;
        }
    }
    
    static AsyncOperation m_LoadLevelRequest;

    static UnityEngine.GameObject curScenePrefab = null;

    /// <summary>
    /// Completion flags for the two parts; onLoadMapFinish fires only when both are true.
    /// </summary>
    static bool mScenePrefabFinished = false;
    static bool mSceneLevelFinished = false;

    public static void LoadLevel(string sceneName)
    {
        curMapResourceWWWPath = string.Empty;
        if (!curMapResourcePath.Equals(string.Empty))
        {
            LocalResMgr.Instance.DiscardUsage(Main.instance, curMapResourcePath, null);
            curMapResourcePath = string.Empty;
        }
        if (curScenePrefab != null)
        {
            LocalResMgr.Instance.DiscardUsage(Main.instance, null, curScenePrefab);
            curScenePrefab = null;
        }
        // Dropping the old request means a BeginEnterScene call made before this scene finishes
        // does nothing.
        m_LoadLevelRequest = null;
        //开始加载场景
        c_loadScenePrefabParam loadSP = c_loadScenePrefabParam.GetThis(sceneName);
        // Cleared before any request is issued, so no completion callback sees the flag left by
        // the previous load.
        mSceneLevelFinished = false;
        // The lookup does not log, so a scene missing from the table quietly takes the scene-only
        // branch.
        if (loadSP != null && !string.IsNullOrEmpty(loadSP.folderName))
        {
            mScenePrefabFinished = false;
            string path = string.Format(scenePrefabPathFormat, loadSP.folderName);
            // The scene name is passed as the custom argument and comes back to
            // OnScenePrefabFinish for the finish event.
            LocalResMgr.Instance.InitLocalResource(Main.instance, path, loadSP.prefabName, OnScenePrefabFinish, eResourceType.t_gameobject, eOrder.o_default, sceneName);

            curMapResourceWWWPath = curMapResourcePath = string.Format(scenePathFormat, sceneName);

            LocalResMgr.Instance.InitLocalResource(Main.instance, curMapResourcePath, sceneName, OnSceneFinish, eResourceType.t_map, eOrder.o_default, string.Empty);
        }
        else
        {
            // No prefab is needed, so its flag is preset and only OnSceneFinish decides when the
            // finish event fires.
            mScenePrefabFinished = true;
            curMapResourceWWWPath = curMapResourcePath = string.Format(scenePathFormat, sceneName);
            LocalResMgr.Instance.InitLocalResource(Main.instance, curMapResourcePath, sceneName, OnSceneFinish, eResourceType.t_map, eOrder.o_default, string.Empty);
        }
    }

    /// <summary>
    /// Parents the loaded prefab under DontDestroyGameObject so it outlives the level switch,
    /// resets its local transform and statically batches it, then marks its part done.
    /// </summary>
    static void OnScenePrefabFinish(string path, string mapName, UnityEngine.Object obj, object custom)
    {
        string sceneName = custom as string;
        if (obj == null)
        {
            MyDebug.Log("not find scenePrefabPath:" + path);
        }
        curScenePrefab = obj as UnityEngine.GameObject;
        if (curScenePrefab != null)
        {
            curScenePrefab.transform.parent = DontDestroyGameObject.instance.transform;
            curScenePrefab.transform.localPosition = Vector3.zero;
            curScenePrefab.transform.localEulerAngles = Vector3.zero;
            curScenePrefab.transform.localScale = Vector3.one;
        }
        StaticBatchingUtility.Combine(curScenePrefab);

        // The object is already in hand, so the bundle at this path is handed back to LocalResMgr
        // here.
        LocalResMgr.Instance.DiscardWWW(Main.instance, path);

        mScenePrefabFinished = true;
        if (mSceneLevelFinished && mScenePrefabFinished && onLoadMapFinish != null)
        {
            onLoadMapFinish(sceneName);
        }
    }

    /// <summary>
    /// Runs when the scene bundle is ready; the level is only queued here, and activation waits for
    /// BeginEnterScene.
    /// </summary>
    static void OnSceneFinish(string path, string mapName, UnityEngine.Object obj, object custom)
    {
        //预加载，场景暂停渲染,保证场景对象一次加载完
        m_LoadLevelRequest = Application.LoadLevelAsync(mapName);
        m_LoadLevelRequest.allowSceneActivation = false;

        mSceneLevelFinished = true;
        if (mSceneLevelFinished && mScenePrefabFinished && onLoadMapFinish != null)
        {
            onLoadMapFinish(mapName);
        }
    }

    /// <summary>
    /// Lets the held load activate. The request is then cleared, so repeated calls do nothing until
    /// the next scene bundle finishes.
    /// </summary>
    public static void BeginEnterScene()
    {
        if (m_LoadLevelRequest != null)
            m_LoadLevelRequest.allowSceneActivation = true;
        m_LoadLevelRequest = null;
    }

   
}

/// <summary>
/// One row of the scene prefab table, mapping a scene name to a prefab folder and prefab name.
/// </summary>
public class c_loadScenePrefabParam
{
    public readonly string sceneName;
    public readonly string folderName;
    public readonly string prefabName;
    c_loadScenePrefabParam(TableFile file, int row)
    {
        sceneName = file.GetString(row, "sceneName");
        folderName = file.GetString(row, "folderName");
        prefabName = file.GetString(row, "prefabName");
    }

    static Dictionary<string, c_loadScenePrefabParam> mInfos = new Dictionary<string, c_loadScenePrefabParam>();
    /// <summary>
    /// Returns the row for sceneName or null; the missing name is logged only when isLog is true.
    /// </summary>
    public static c_loadScenePrefabParam GetThis(string sceneName, bool isLog = false)
    {
        if (mInfos.ContainsKey(sceneName))
        {
            return mInfos[sceneName];
        }
        else if(isLog)
        {
            MyDebug.LogError("c_loadScenePrefabParam 未能发现sceneName:" + sceneName);
        }
        return null;
    }

    /// <summary>
    /// Walks from the last row down to row 1, so row 0 is never read. Because the walk runs
    /// bottom-up, a repeated sceneName keeps its lowest row in the table, and higher rows are
    /// logged and dropped.
    /// </summary>
    public static void Load(TableFile file)
    {
        for (int i = file.ReadRowNum - 1; i > 0; --i)
        {
            c_loadScenePrefabParam data = new c_loadScenePrefabParam(file, i);
            if (mInfos.ContainsKey(data.sceneName))
            {
                MyDebug.LogError("c_loadScenePrefabParam配置表p.sceneName重复:" + data.sceneName);
            }
            else
            {
                mInfos.Add(data.sceneName, data);
            }
        }
    }
}
