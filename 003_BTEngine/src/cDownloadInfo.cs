/*
 * Tracks one resource load and moves it forward each time isDone is polled. The stages are: start
 * a WWW download once its order has a free slot, take the asset bundle when the download finishes,
 * then load the named asset from the bundle, synchronously or asynchronously. Two static per-order
 * dictionaries count downloads and async loads in flight, capped at 2 for the back orders and 5
 * for the rest, so each increment in isDone needs a matching decrement there or in Release.
 * SyncRequest and SyncAsset copy results from another request for the same path, and Release frees
 * slots and disposes the download.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class cDownloadInfo
{
    public cDownloadInfo() { }

    /// <summary>
    /// A null scriptObj leaves m_bHasScriptObj false. bDownload sets m_LoadFromWWW, which makes the
    /// first isDone poll try to start a download.
    /// </summary>
    public cDownloadInfo(object scriptObj, string path, string name, ResourceReadyCallback callback, eResourceType type, eOrder order, object customData, bool ins, bool bDownload)
    {
        if (scriptObj != null)
        {
            m_scriptObj = scriptObj;
            m_bHasScriptObj = true;
        }
        else
        {
            m_bHasScriptObj = false;
        }
        m_Callback = callback;
        m_strpath = path;
        m_strPerfabName = name;
        m_type = type;
        m_eOrder = order;
        m_customData = customData;
        m_bIns = ins;
        m_LoadFromWWW = bDownload;
        m_Www = null;
    }

    /// <summary>
    /// Formatted with the path and an extension by getInternalPath.
    /// </summary>
    static string sInternalDir = "Assets/a___res_pool/__forPackage/ResourcesSet/{0}.{1}";
    static string sSuffix_ogg = "ogg";
    static string sSuffix_prefab = "prefab";
    static string sSuffix_txt = "txt";
    static string sSuffix_png = "png";
    static string sSuffix_unity = "unity";
    static string sSuffix_controller = "controller";
    static string sSuffix_mat = "mat";
    static string sSuffix_xml = "xml";
    /// <summary>
    /// Group types share the extension of their single type. Unknown types are logged and fall back
    /// to prefab.
    /// </summary>
    public static string getResSuffix(eResourceType type)
    {
        switch (type)
        {
            case eResourceType.t_map:
            case eResourceType.t_map_pak:
                return sSuffix_unity;
            case eResourceType.t_audio:
                return sSuffix_ogg;
            case eResourceType.t_material:
            case eResourceType.t_matgroup:
                return sSuffix_mat;
            case eResourceType.t_gameobject:
            case eResourceType.t_efctgroup:
                return sSuffix_prefab;
            case eResourceType.t_texture:
                return sSuffix_png;
            case eResourceType.t_controller:
                return sSuffix_controller;
            case eResourceType.t_table:
            case eResourceType.t_tablegroup:
                return sSuffix_txt;
            case eResourceType.t_xml:
                return sSuffix_xml;
            default:
                MyDebug.LogErrorFormat("类型无法识别:{0}", type);
                return sSuffix_prefab;
        }
    }

    public static bool loadFromCache = false;

    /// <summary>
    /// Starts from the resource base URL. When not loading as runtime, and the path is listed
    /// locally with loadPathType "1", the URL switches to the persistent directory if the file
    /// exists there. Otherwise a warning is logged and the base URL is kept.
    /// </summary>
    public static string getPathUrl(bool bLoadingAsRuntime, string path)
    {
        LocalResMgr resMgr = LocalResMgr.Instance; // its first use sets m_strResUrl
        string pathUrl = LocalResMgr.m_strResUrl + path;
        if (!bLoadingAsRuntime)
        {
            if (ResourcesVersion.mLocalResDic.ContainsKey(path))
            {
                ResourcesVersion.ResListParam lp = ResourcesVersion.mLocalResDic[path];
                if (lp.loadPathType.Equals("1"))
                {
                    if (File.Exists(ResourceSeve.instance.persistentPath + "/" + path))
                    {
                        pathUrl = getPersistentDic(true) + path;
                    }
                    else
                    {
                        MyDebug.LogWarning("not exists " + ResourceSeve.instance.persistentPath + "/" + path);
                    }
                }
            }
        }
        return pathUrl;
    }

    /// <summary>
    /// Returns a plain directory path when isWWW is false. Otherwise it returns a file URL with two
    /// slashes after file: on Android and iOS, and three slashes on other platforms.
    /// </summary>
    public static string getPersistentDic(bool isWWW)
    {
        if(!isWWW)
        {
            return ResourceSeve.instance.persistentPath + "/";
        }
        string dd;
        if (Application.platform == RuntimePlatform.Android)
        {
            dd = "file://" + ResourceSeve.instance.persistentPath + "/";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            dd = "file://" + ResourceSeve.instance.persistentPath + "/";
        }
        else
        {
            dd = "file:///" + ResourceSeve.instance.persistentPath + "/";
        }
        return dd;
    }

    /// <summary>
    /// Prefers the object already loaded, and gives null in runtime mode. Otherwise it returns the
    /// async request's asset, catching and logging any exception. With no request it returns the
    /// bundle's mainAsset for tables and the bundle itself for other types.
    /// </summary>
    public Object asset
    {
        get
        {
            if (m_obj)
            {
                return m_obj;
            }
            if(m_bLoadingAsRuntime)
            {
                return null;
            }
            if (m_curRequest != null)
            {
                try
                {
                    return m_curRequest.asset;
                }
                catch (Exception)
                {
                    Debug.LogError(m_strpath + "  asset error");
                    return null;
                }
            }
            else
            {
                if (m_type.Equals(eResourceType.t_table))
                {
                    return m_ab != null ? m_ab.mainAsset : null;
                }
                else
                {
                    return m_ab;
                }
            }
        }
    }

    /// <summary>
    /// The Unity type passed to the bundle's Load and LoadAsync. Map types have no case here and
    /// fall to the logged default.
    /// </summary>
    Type systemType
    {
        get
        {
            switch (m_type)
            {
                case eResourceType.t_audio:

                    return typeof(AudioClip);
                case eResourceType.t_gameobject:
                case eResourceType.t_efctgroup:
                    return typeof(GameObject);
                case eResourceType.t_texture:
                    return typeof(Texture2D);
                case eResourceType.t_controller:
                    return typeof(RuntimeAnimatorController);
                case eResourceType.t_material:
                case eResourceType.t_matgroup:
                    return typeof(Material);
                case eResourceType.t_table:
                case eResourceType.t_tablegroup:
                case eResourceType.t_xml:
                    return typeof(TextAsset);
                default:
                    Debug.LogError(m_strPerfabName + "  error");
                    return typeof(UnityEngine.Object);
            }
        }
    }

    public bool IsCheckingWWW
    {
        get
        {
            return m_bLoadingWWW;
        }
    }

    public bool IsCheckingLoading
    {
        get
        {
            return m_bLoading;
        }
    }

    /// <summary>
    /// Each call can start work and change the shared counters, so this is polled until it returns
    /// true. True also covers failure, since a download error reports done with no asset.
    /// </summary>
    public bool isDone
    {
        get
        {
            // Runtime mode is a countdown that drops by one on each poll, so a value of 3 gives
            // false, false, true. The value -1 means the countdown was never set and is logged.
            if(m_bLoadingAsRuntime)
            {
                if (m_LoadWait == -1)
                {
                    MyDebug.LogError("读取文件模式出错");
                    return false;
                }
                m_LoadWait--;
                return (m_LoadWait <= 0);
            }

            // A pending download returns false here until its order is under the cap. Starting one
            // raises the order's counter and sets m_bLoadingWWW, so Release can give the slot
            // back.
            if (m_Www == null && m_LoadFromWWW)
            {
                if (mWWWCountByOrder[m_eOrder] < getMaxWWWCount(m_eOrder))
                {
                    if (onWWWDoneEvent != null)
                    {
                        onWWWDoneEvent(string.Format("{0}\t{1}\t{2}", string.Empty, m_strPerfabName, m_eOrder.ToString()));
                    }
                    if (loadFromCache)
                    {
                        // The cache version adds the path's hash code to the local version number,
                        // so a new version number leads Unity's cache to download again.
                        m_Www = WWW.LoadFromCacheOrDownload(getPathUrl(m_bLoadingAsRuntime, m_strpath), m_strpath.GetHashCode() + ResourcesVersion.instance.localVersionParam.versionNumber);
                    }
                    else
                    {
                        m_Www = new WWW(getPathUrl(m_bLoadingAsRuntime, m_strpath));
                    }
                    // Back orders download at low thread priority, the default order at normal,
                    // and all other orders at high.
                    if (m_eOrder == eOrder.o_back || m_eOrder == eOrder.o_back2)
                    {
                        m_Www.threadPriority = ThreadPriority.Low;
                    }
                    else if (m_eOrder == eOrder.o_default)
                    {
                        m_Www.threadPriority = ThreadPriority.Normal;
                    }
                    else
                    {
                        m_Www.threadPriority = ThreadPriority.High;
                    }
                    mWWWCountByOrder[m_eOrder]++;
                    m_bLoadingWWW = true;
                }
                else
                {
                    return false;
                }
            }
            if (m_Www != null)
            {
                // On error the slot is released and the request reports done with no asset, so
                // callers must check asset for null.
                if (!string.IsNullOrEmpty(m_Www.error))
                {
                    if (m_LoadFromWWW)
                    {
                        mWWWCountByOrder[m_eOrder]--;
                        m_LoadFromWWW = false;
                        m_bLoadingWWW = false;
                    }
                    Debug.LogError(string.Format("{0} {1}", m_Www.url, m_Www.error));
                    return true;
                }
                else if (m_Www.isDone)
                {
                    // Clearing m_LoadFromWWW makes this decrement run only once, even though
                    // isDone keeps being polled after completion.
                    if (m_LoadFromWWW)
                    {
                        mWWWCountByOrder[m_eOrder]--;
                        m_LoadFromWWW = false;
                        m_bLoadingWWW = false;
                    }
                    switch (m_type)
                    {
                        // Tables and maps keep only the bundle. Tables also pass this request to
                        // LocalResMgr.CheckSyncAsset.
                        case eResourceType.t_table:
                            m_ab = m_Www.assetBundle;
                            LocalResMgr.Instance.CheckSyncAsset(this);
                            return true;
                        case eResourceType.t_map:
                            m_ab = m_Www.assetBundle;
                            return true;
                        default:
                            {
                                // This branch runs only while no async request exists. Once
                                // m_curRequest is set, later polls go straight to the completion
                                // check below.
                                if (m_curRequest == null)
                                {
                                    try
                                    {
                                        m_ab = m_Www.assetBundle;
                                    }
                                    catch (Exception e)
                                    {
                                        Debug.LogError(e);
                                        return true;
                                    }
                                    LocalResMgr.Instance.CheckSyncAsset(this);
                                    if (m_ab == null)
                                    {
                                        return true;
                                    }
                                    // The bundle is ready but this order's async-load cap is
                                    // reached. Returning false repeats this whole step,
                                    // CheckSyncAsset included, on the next poll.
                                    if (mLoadAsyncCountByOrder[m_eOrder] >= getMaxAsyncCount(m_eOrder))
                                    {
                                        return false;
                                    }
                                    // For group and audio types outside the back orders, every
                                    // asset in the bundle is loaded before the named one is
                                    // fetched. Back orders fetch only the named asset.
                                    if (m_type == eResourceType.t_tablegroup || m_type == eResourceType.t_efctgroup || m_type == eResourceType.t_matgroup || m_type == eResourceType.t_audio)
                                    {
                                        if (m_eOrder != eOrder.o_back && m_eOrder != eOrder.o_back2)
                                        {
                                            m_ab.LoadAll();
                                            m_obj = m_ab.Load(m_strPerfabName, systemType);
                                        }
                                        else
                                        {
                                            m_obj = m_ab.Load(m_strPerfabName, systemType);
                                        }
                                    }
                                    else
                                    {
                                        m_obj = m_ab.Load(m_strPerfabName, systemType);
                                    }
                                    
                                    // An async load starts only when the synchronous Load returned
                                    // nothing. It gets priority 10 for back orders and 9 for
                                    // others.
                                    if (m_obj == null)
                                    {
                                        m_curRequest = m_ab.LoadAsync(m_strPerfabName, systemType);
                                    }
                                    if (m_curRequest != null)
                                    {
                                        if(m_eOrder == eOrder.o_back || m_eOrder == eOrder.o_back2)
                                        {
                                            m_curRequest.priority = 10;
                                        }
                                        else
                                        {
                                            m_curRequest.priority = 9;
                                        }
                                    }
                                    // The slot counted here stays held until the async request
                                    // completes below or Release runs, since m_bLoading guards
                                    // both decrements.
                                    mLoadAsyncCountByOrder[m_eOrder]++;
                                    m_bLoading = true;
                                }
                            }
                            break;
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (m_ab != null && m_curRequest == null)
            {                
                // Reached when the bundle arrived without a download of its own, as SyncRequest
                // and SyncAsset can set it. The async load starts once the order has a free slot.
                if (mLoadAsyncCountByOrder[m_eOrder] >= getMaxAsyncCount(m_eOrder))
                {
                    return false;
                }
                m_curRequest = m_ab.LoadAsync(m_strPerfabName, systemType);
                mLoadAsyncCountByOrder[m_eOrder]++;
                m_bLoading = true;
            }

            if (m_obj != null)
            {
                return true;
            }
            if (m_curRequest != null)
            {
                // The request counts as done when it finishes or its asset is already available.
                // m_bLoading makes sure the slot is returned only once.
                if (m_curRequest.isDone || m_curRequest.asset != null)
                {
                    if (m_bLoading)
                    {
                        mLoadAsyncCountByOrder[m_eOrder]--;
                        m_bLoading = false;
                    }
                    return true;
                }
                return false;
            }
            else if (m_LoadLevelRequest != null)
            {
                // A level load operation, when present, decides completion by itself.
                return m_LoadLevelRequest.isDone;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Back orders get 2 downloads at a time and every other order gets 5. getMaxAsyncCount uses
    /// the same numbers for async loads.
    /// </summary>
    public static int getMaxWWWCount(eOrder order)
    {
        if (order == eOrder.o_back ||order == eOrder.o_back2)
        {
            return 2;
        }

        return 5;
    }

    public static int getMaxAsyncCount(eOrder order)
    {
        if (order == eOrder.o_back || order == eOrder.o_back2)
        {
            return 2;
        }
        return 5;
    }

    /// <summary>
    /// Copies from an already-loaded request for the same path, but only while this request has no
    /// download of its own. The bundle and object are always copied. The async request is copied
    /// only when the asset name also matches and this request has none yet.
    /// </summary>
    public void SyncRequest(cDownloadInfo loaded)
    {
        if (m_Www != null || m_strpath != loaded.m_strpath)
        {
            return;
        }
        m_ab = loaded.m_ab;
        m_obj = loaded.m_obj;
        if (m_curRequest != null)
        {
            return;
        }
        if (m_strPerfabName == loaded.m_strPerfabName)
        {
            m_curRequest = loaded.m_curRequest;
        }
    }

    /// <summary>
    /// Like SyncRequest, except the object is copied only when the asset names match. With a
    /// different name only the bundle is shared, so a later isDone poll starts this request's own
    /// async load. A shared bundle that is null is logged.
    /// </summary>
    public void SyncAsset(cDownloadInfo loaded)
    {
        if (m_Www != null || m_strpath != loaded.m_strpath)
        {
            return;
        }
        m_ab = loaded.m_ab;
        if (m_curRequest != null)
        {
            return;
        }
        if (m_strPerfabName == loaded.m_strPerfabName)
        {
            m_obj = loaded.m_obj;
            m_curRequest = loaded.m_curRequest;
        }
        else if (m_ab == null)
        {
            Debug.LogError("SyncAsset failed " + m_strPerfabName);
        }
    }

    /// <summary>
    /// Fills the static path template with m_strpath and the extension for m_type, so a texture at
    /// ui/main ends in ui/main.png.
    /// </summary>
    public string getInternalPath()
    {
        string suffix = getResSuffix(m_type);
        return string.Format(sInternalDir, m_strpath, suffix);
    }

    /// <summary>
    /// Unload(false) frees the bundle but keeps assets already loaded from it.
    /// </summary>
    public void ReleaseWWW()
    {
        if (m_Www != null && m_Www.assetBundle != null)
        {
            m_Www.assetBundle.Unload(false);
        }
    }

    /// <summary>
    /// Gives back any download or async-load slot still held. The m_bLoadingWWW and m_bLoading
    /// flags keep a slot already returned in isDone from being returned twice. It then drops every
    /// reference. With Destroy true and no download error, Unload(true) also destroys the assets
    /// loaded from the bundle.
    /// </summary>
    public void Release(bool Destroy)
    {
        if (m_bLoadingWWW)
        {
            if (mWWWCountByOrder[m_eOrder] > 0)
            {
                mWWWCountByOrder[m_eOrder]--;
            }
            m_bLoadingWWW = false;
        }
        if (m_bLoading)
        {
            mLoadAsyncCountByOrder[m_eOrder]--;
            m_bLoading = false;
        }
        m_obj = null;
        m_ab = null;
        if (m_Www != null)
        {
            if (Destroy && string.IsNullOrEmpty(m_Www.error) && m_Www.assetBundle != null)
            {
                m_Www.assetBundle.Unload(true);
            }
            m_Www.Dispose();
            m_Www = null;
        }
        m_Callback = null;
        m_LoadLevelRequest = null;
        m_curRequest = null;
        if (m_RuntimeResReq != null)
        {
            m_RuntimeResReq = null;
        }
    }

    public bool m_bHasScriptObj;
    public object m_scriptObj;
    public string m_strpath;
    public string m_strPerfabName;
    public ResourceReadyCallback m_Callback;
    public eResourceType m_type;
    public eOrder m_eOrder;
    public object m_customData;
    public bool m_bIns;
    public WWW m_Www;
    public AssetBundle m_ab;
    Object m_obj;
    public AssetBundleRequest m_curRequest;
    public AsyncOperation m_LoadLevelRequest;
    /// <summary>
    /// Per-order counts of downloads in flight, shared by all requests. The dictionary is indexed
    /// directly, so each order used needs an existing entry. mLoadAsyncCountByOrder follows the
    /// same rule for async loads.
    /// </summary>
    public static Dictionary<eOrder, int> mWWWCountByOrder = new Dictionary<eOrder, int>();
    public static Dictionary<eOrder, int> mLoadAsyncCountByOrder = new Dictionary<eOrder, int>();
    public bool m_LoadFromWWW;
    public bool m_bLoading;
    public bool m_bLoadingWWW;
    /// <summary>
    /// Poll countdown for runtime-mode loads, where -1 means unset.
    /// </summary>
    public int m_LoadWait = -1;
    ResourceRequest m_RuntimeResReq;
    public bool m_bLoadingAsRuntime;

    /// <summary>
    /// Called each time a download starts, with a tab-joined string of an empty field, the asset
    /// name and the order.
    /// </summary>
    public static VoidStringDelegate onWWWDoneEvent;
    public static bool m_LoadingFromeFile = false;
}
