/*
 * Loads asset bundles by path for requesting script objects, caches the named assets taken from
 * them, and keeps a reference count per requester so a path's bundle is unloaded once nobody holds
 * it. GetLocalResource either answers from the cache at once or queues a cDownloadInfo in one list
 * per eOrder. Update (called from Main_Dev.FixedUpdate) walks those lists from index 0 upward and
 * hands finished requests to ProcessLoaded for caching and callbacks. It returns early once a
 * per-order WWW or async-load quota is hit. DiscardUsage drops references, and m_dictGameObjectRes
 * maps instantiated clones back to their path so they can be discarded by object.
 */
using UnityEngine;
using System.Collections.Generic;


public class LocalResMgr
{
	/// <summary>
	/// Every eOrder index below o_max gets an empty list up front, so Update, loadingCount and the
	/// request scans can index m_dictDownload without key checks.
	/// </summary>
	private LocalResMgr() {
		for(int i=0;i<(int)eOrder.o_max;++i) {
			m_dictDownload[i] = new List<cDownloadInfo>();
		}
	}

	private static bool mAutoReleaseWWW = false;
	/// <summary>
	/// Bookkeeping for one bundle path: the bundle once known, named assets already extracted,
	/// clones made from them, and a reference count per requester object; the path entry lives
	/// until that count map is empty.
	/// </summary>
	class LocalResInfo
	{
		public bool mWWWReleased = false;

		public AssetBundle mAssetBundle;  // 这个ab目前只有当资源从缓存或者沙盒中完整加载后，在我们注册的回掉函数里面，
										 // 使用System.IO加载的，并没有使用www对象返回的ab对象
		
		public Dictionary<object,int> mRefCount = new Dictionary<object,int>();
		public List<GameObject> mRefrenceObject;
		public string mResPath;

		/// <summary>
		/// Cache of extracted assets by resource name; GetLocalResource answers from it directly,
		/// and Update treats a hit as a finished request.
		/// </summary>
		public Dictionary<string, Object> assetRequestDic = new Dictionary<string, Object>();
		public LocalResInfo(AssetBundle ab, string path)
		{
			mAssetBundle = ab;
			mResPath = path;
		}

		public Object asset(string resname)
		{
			if(assetRequestDic.ContainsKey(resname))
			{
				return assetRequestDic[resname];
			}
			return null;
		}
		
		/// <summary>
		/// Null objects are ignored, so a clone that is not a GameObject is not tracked here.
		/// </summary>
		public void AddGameObjectRef(GameObject obj)
		{
			if(obj != null)
			{
				if(mRefrenceObject == null)
				{
					mRefrenceObject = new List<GameObject>();
				}
				mRefrenceObject.Add(obj);
			}
		}

		/// <summary>
		/// Counts repeat requests from the same object, e.g. two requests from one script give it a
		/// count of 2, and it must discard twice before the path can be released.
		/// </summary>
		public void AddRefCount(object sobj)
		{
			if(sobj == null)
			{
				Debug.LogError("sobj is null");
				return;	
			}

			if(!mRefCount.ContainsKey(sobj))
			{
				mRefCount.Add(sobj,1);
			}else
			{
				mRefCount[sobj]++;
			}
		}

		/// <summary>
		/// The key is removed on reaching zero, so canRelease turns true only after every requester
		/// has dropped all its references.
		/// </summary>
		public void DecRefCount(object sobj)
		{
			
			if(!mRefCount.ContainsKey(sobj))
			{
				Debug.LogError("Dec not exist script object");
				return;
			}
			mRefCount[sobj]--;
			if(mRefCount[sobj] == 0)
			{
				mRefCount.Remove(sobj);
			}
		}

		public bool canRelease { get{ return mRefCount.Count == 0;} }

		/// <summary>
		/// Walks backward so RemoveAt does not shift unvisited entries; destroyed clones, which
		/// compare equal to null in Unity, are pruned on the way, and only the clone equal to obj
		/// is destroyed.
		/// </summary>
		public void ClearRes(GameObject obj)
		{
			if(mRefrenceObject != null)
			{
				int count = mRefrenceObject.Count;
				if(count > 0)
				{
					for(int i = count-1;i >= 0; --i)
					{
						GameObject loadObj = mRefrenceObject[i];
						
						if(loadObj == null)
						{
							mRefrenceObject.RemoveAt(i);
						}
						else if(System.Object.Equals(obj,loadObj))
						{
							Object.Destroy(loadObj);
							mRefrenceObject.RemoveAt(i);
						}
					}
				}
			}
		}

		// 为啥AllowUnloadingAssets == True 会导致Texture2D的对象被释放，但还没释放内存
		public void Release()
		{
			// Unload(true) also destroys the assets loaded from the bundle, which is why the name
			// cache is cleared here as well.
			assetRequestDic.Clear();
			if (mAssetBundle != null)
			{
				mAssetBundle.Unload(true);
			}
			mAssetBundle = null;
			
			mRefrenceObject = null;

			mWWWReleased = true;
		}
	}

	/// <summary>
	/// Read from the save file on first Instance access, where a stored 1, also the default, means
	/// true.
	/// </summary>
	public static bool ms_UsingRuntimeRes = true;

	static private LocalResMgr m_self;
	/// <summary>
	/// Lazily creates the singleton; on that first call it also zeros the per-order WWW and
	/// async-load counters in cDownloadInfo and, if no URL was assigned, builds one into the
	/// packaged assets folder.
	/// </summary>
	static public LocalResMgr Instance
	{
		get
		{
			if(m_self == null)
			{
				m_self = new LocalResMgr();
				ms_UsingRuntimeRes = c_savefile.instance.GetInt("LocalResMgr.ms_UsingRuntimeRes",1)==1;
				for(eOrder i = eOrder.o_ui; i < eOrder.o_max; ++i) {
					cDownloadInfo.mLoadAsyncCountByOrder[i] = 0;
					cDownloadInfo.mWWWCountByOrder[i] = 0;
				}


				// bUseExportPath is a local constant false, so the jar:file URL under
				// Application.dataPath is the one taken.
				if(string.IsNullOrEmpty(m_strResUrl)) {
					bool bUseExportPath = false;
					if(bUseExportPath) {
						m_strResUrl = "file://" + ResourcesVersion.getResExportPath("");
					}else {
						m_strResUrl = "jar:file://" + Application.dataPath +"!/assets/";
					}
				}
			}
			return m_self;
		}
	}

	// 加载URL
	public static string m_strResUrl;
	
	// 存储所有加载的AssetBundle资源
	private Dictionary<string,LocalResInfo> m_dictLocalResource = new Dictionary<string,LocalResInfo>();

	// 存储所有加载请求的，下载信息记录
	public Dictionary<int,List<cDownloadInfo>> m_dictDownload = new Dictionary<int,List<cDownloadInfo>>();

	// 存储产生的gameobject 和 预加载资源的对应关系
	private Dictionary<int,LocalResInfo> m_dictGameObjectRes = new Dictionary<int,LocalResInfo>();

	/// <summary>
	/// First order a path was requested with; later requests for the same path under another order
	/// do not change it, and the entry is removed when the path is released.
	/// </summary>
	private Dictionary<string,eOrder> m_dictWWWOrder = new Dictionary<string, eOrder>();
	private int frontLoadingWWWCount = 0;

	/// <summary>
	/// Counts queued requests in orders below o_back that are flagged for WWW or loading; the scan
	/// is redone only after wwwDirty is set by a new path, a finished request or a release.
	/// </summary>
	public int loadingCount { 
		get { 

			if(wwwDirty) {
				frontLoadingWWWCount = 0;
				for(eOrder odr = eOrder.o_ui; odr < eOrder.o_max; ++odr) {
					if(odr >= eOrder.o_back) {
						// 背景显示级别的加载请求只在背景显示时再接入，不统计在内
						continue;
					}
					List<cDownloadInfo> theList = m_dictDownload[(int)odr];
					for(int i = 0; i < theList.Count; ++i) {
						cDownloadInfo fd = theList[i];
						if(fd.m_LoadFromWWW || fd.m_bLoadingWWW || fd.m_bLoading) {
							frontLoadingWWWCount++;
						}
					}
				}
				wwwDirty = false;
			}
			return frontLoadingWWWCount;
		} 
	}
	bool wwwDirty = true;

	/// <summary>
	/// Convenience overload that queues under eOrder.o_default without instantiating.
	/// </summary>
	public void GetLocalResource(object scriptObject,string path,string name,
	                             ResourceReadyCallback callback,eResourceType type = eResourceType.t_gameobject,
	                             object customData = null)
	{
		GetLocalResource(scriptObject, path,name, callback, type, eOrder.o_default, customData);
	}
		
	public void GetLocalResource(object scriptObject,string path,string name,
	                             ResourceReadyCallback callback, eResourceType type, eOrder order, object customData)
	{
		
		GetLocalResource(scriptObject, path, name, callback, type, order, customData, false);

	}

	/// <summary>
	/// Logs it only for paths ending in that suffix and reports whether it logged.
	/// </summary>
	private bool logit(string it, string path) {
		if(string.IsNullOrEmpty(path)) {
			return false;
		}
		if(path.EndsWith("tx_ty_.Unity3D")) {
			Debug.Log(it);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the asset, or its clone when bInstantiate, only when it is already cached; otherwise
	/// it returns null and the callback fires later from Update. Each accepted call adds one
	/// reference for scriptObject, except a cache hit with no callback, which returns the asset
	/// without counting.
	/// </summary>
	private Object GetLocalResource(object scriptObject,string path,string name,
	                             ResourceReadyCallback callback, eResourceType type, eOrder order, object customData, bool bInstantiate)
	{
		
		// An empty name or path still invokes the callback with a null object before returning.
		if(string.IsNullOrEmpty(name) || string.IsNullOrEmpty(path)) {
			if(callback != null) {
				callback(path, name, null, customData);
			}
			Debug.LogError("error load param for " + path);
			return null;
		}
		
		if(string.IsNullOrEmpty(name))
		{
			Debug.LogWarning("load error res " + path);
			if(callback != null) {
				callback(path, name, null, customData);
			}
			return null;
		}
		
		if(!m_dictWWWOrder.ContainsKey(path)) {
			m_dictWWWOrder[path] = order;
			wwwDirty = true;
		}
		
		bool bNeedDownWWW = true;
		if (m_dictLocalResource.ContainsKey(path))
		{
			
			LocalResInfo info = m_dictLocalResource[path];
			Object o = info.asset(name);
			if(o != null) {
				if(callback != null) {
					info.AddRefCount(scriptObject);
					return RunCallBackResourceReady(path, name, callback, o, customData, bInstantiate);
				}
				return o;
			}
			
			if(info.mAssetBundle != null) {
				// 剩下可能为自己的资源已经被释放
				info.AddRefCount(scriptObject);
				cDownloadInfo cdi = new cDownloadInfo(scriptObject,path,name,callback,type, order, customData, bInstantiate, false);
				cdi.m_ab = info.mAssetBundle;
				m_dictDownload[(int)order].Add(cdi);
				return null;
			}else {
				// 没有但是存在
				info.AddRefCount(scriptObject);
				// Path is known but its bundle is not ready: search every order list for a request
				// on the same path that is already downloading or loading; if one exists, the new
				// request is queued without its own WWW fetch.
				for(eOrder od = eOrder.o_ui; od < eOrder.o_max; ++od) {
					var downLoadList = m_dictDownload[(int)od];
					if(bNeedDownWWW == false)	break;
					for(int i = 0;i < downLoadList.Count;++i) {
						if(downLoadList[i].m_strpath.Equals(path)) {
							if(downLoadList[i].m_LoadFromWWW || downLoadList[i].m_bLoadingWWW || downLoadList[i].m_bLoading || downLoadList[i].m_Www != null) {
								bNeedDownWWW = false;
								break;
							}
						}
					}
				}
			}

		}else
		{
			// First request for this path: the entry starts with no bundle, so bNeedDownWWW stays
			// true and the request queued below starts the download.
			LocalResInfo info = new LocalResInfo(null,path);
			m_dictLocalResource[path] = info;
			info.AddRefCount(scriptObject);
		}

		int outIdx = (int)order;
		m_dictDownload[outIdx].Add(new cDownloadInfo(scriptObject,path,name,callback,type, order, customData, bInstantiate, bNeedDownWWW));
		return null;
	}

	/// <summary>
	/// Same as GetLocalResource, but the delivered object is an instantiated clone, tracked so
	/// DiscardUsage can later destroy it by object.
	/// </summary>
	public Object InitLocalResource(object scriptObject, string path, string name, ResourceReadyCallback callback, eResourceType type, eOrder order, object customData) {
		return GetLocalResource(scriptObject, path, name, callback, type, order, customData, true);
	}
		

	/// <summary>
	/// Passes the bundle's mainAsset, or null when there is no bundle.
	/// </summary>
	private void RunCallBackResourceReady(string path, string name, ResourceReadyCallback callback, AssetBundle ab, string customData, bool bInstantiate) {
		if(ab != null) {
			RunCallBackResourceReady(path, name, callback, ab.mainAsset, customData, bInstantiate);
		}else {
			RunCallBackResourceReady(path, name, callback, (Object)null, (object)customData, bInstantiate);
		}
	}

	/// <summary>
	/// With bInstantiate the clone is registered in the path's clone list and in
	/// m_dictGameObjectRes under its instance ID before the callback sees it; this needs the path
	/// entry to exist in m_dictLocalResource.
	/// </summary>
	private Object RunCallBackResourceReady(string path, string name, ResourceReadyCallback callback, Object obj, object customData, bool bInstantiate)
	{
		if(bInstantiate && obj != null) {
			
			Object go = Object.Instantiate (obj);
			m_dictLocalResource[path].AddGameObjectRef(go as GameObject);
			m_dictGameObjectRes[go.GetInstanceID()] = m_dictLocalResource[path];

			if(go == null)
			{
				
				MyDebug.LogError("path:" + path + " name:" + name);
			}else if(callback != null) {
				callback(path, name, go, customData);
			}
			return go;
		} else {
			if(callback != null) {
				callback(path, name, obj, customData);
			}
			return obj;
		}
	}

	/// <summary>
	/// Returns false only when a script object was supplied and Equals(null) is true for it, which
	/// holds for a destroyed UnityEngine.Object.
	/// </summary>
	private bool IsNeedCallBack(bool bHasScriptObj,object scriptObj)
	{
		
		if(bHasScriptObj)
		{
			if(scriptObj.Equals(null))
			{
				return false;
			}else
			{
				return true;
			}
		}else
		{
			return true;
		}
	}

	/// <summary>
	/// Builds a debug dump, one line per path: bundle instance ID or null, number of distinct
	/// requesters, then the live clones with their parent names.
	/// </summary>
	public string LocalResourceInfo()
	{
		string k = string.Empty;
		foreach(KeyValuePair<string,LocalResInfo> kdc
		        in m_dictLocalResource)
		{
			k = k + "-" + kdc.Key 
				+ " : " + (kdc.Value.mAssetBundle != null ? kdc.Value.mAssetBundle.GetInstanceID().ToString() : "null") +" count:" + kdc.Value.mRefCount.Count + " #";
			string t = "null";
			if(kdc.Value.mRefrenceObject != null)
			{
				k = k + kdc.Value.mRefrenceObject.Count + " [";
				foreach(GameObject go in kdc.Value.mRefrenceObject)
				{
					t = "null";
					if(go != null)
					{
						if(go.transform.parent != null)
						{
							t = go.transform.parent.name;
						}
						if(go != null) {
							k = k + "[" + t + ":" + go.name + "];";
						}
					}else
					{
						k += " error obj is null!!!!";
					}
				}
			}
			k += "]\n";
		}
		return k;
	}

	// 使用了直接将www释放，它会导致asset bundle中何止的对象未加载???，贴图会显示为空白，并且无法加载贴图
	// http://forum.unity3d.com/threads/texture-is-not-loaded-after-loading-asset-with-www-and-releasing-it.261315/
	// 这个貌似也会释放AssetBundle对象
	public void DiscardWWW(object sobj,string path)
	{
		
		// Unload(false) frees the bundle but keeps already loaded assets; it is skipped while any
		// queued request for this path remains in any order.
		if(!string.IsNullOrEmpty(path) && !m_dictLocalResource.ContainsKey(path))
		{
			return;
		}

		bool bReleaseWWW = true;

		for(eOrder od = eOrder.o_ui; od < eOrder.o_max; ++od) {
			List<cDownloadInfo> downLoadList = m_dictDownload[(int)od];
			for(int i = 0;i < downLoadList.Count;++i)
			{
				if(downLoadList[i].m_strpath.Equals(path))
				{
					bReleaseWWW = false;
					break;
				}
			}	
			
			if(!bReleaseWWW)	break;
		}
		

		if(!bReleaseWWW)
			return;
		
		LocalResInfo info = m_dictLocalResource[path];
		if(info.mAssetBundle != null) {
			info.mAssetBundle.Unload(false);
		}else {
			MyDebug.LogWarning("unload mAssetBundle error " + path);
		}
	}

	/// <summary>
	/// Drops one reference of sobj on a path. When obj is a clone made through InitLocalResource,
	/// the path is taken from the clone's entry and the clone is destroyed; a clone not found in
	/// m_dictGameObjectRes is ignored without touching counts. When the last reference goes, the
	/// bundle is unloaded with its assets and the path is removed from both maps, so the next
	/// request starts over.
	/// </summary>
	public void DiscardUsage(object sobj,string path,Object obj = null)
	{
		if(!string.IsNullOrEmpty(path) && !m_dictLocalResource.ContainsKey(path))
		{
			return;
		}
		LocalResInfo info = null;
		if(obj != null)
		{
			int objInstanceId = obj.GetInstanceID();
			if(m_dictGameObjectRes.ContainsKey(objInstanceId))
			{
				info = m_dictGameObjectRes[objInstanceId];
				m_dictGameObjectRes.Remove(objInstanceId);
				path = info.mResPath;
				info.ClearRes(obj as GameObject);
			}else
			{
				Debug.LogWarning("discardusage obj not created by InitLocalResource:" + path);
				return;
			}
		}else
		{
			info = m_dictLocalResource[path];
		}
		info.DecRefCount(sobj);
		if(info.canRelease)
		{
			info.Release();
			m_dictLocalResource.Remove(path);
			m_dictWWWOrder.Remove(path);
			wwwDirty = true;
		}
	}
	
	/// <summary>
	/// Stores the request's bundle on the path entry, then by type calls back with null for t_map
	/// or with the request's own uncached asset for t_table. Other types cache the asset under its
	/// name once and call back with the cached one. Callbacks run only while the requester is
	/// alive, and the request is released afterwards.
	/// </summary>
	void ProcessLoaded(LocalResInfo resInfo, cDownloadInfo loaded, List<cDownloadInfo> loadingList) {
		if(loaded.m_ab != null) {
			resInfo.mAssetBundle = loaded.m_ab;
		}

		switch(loaded.m_type)
		{
		case eResourceType.t_map:
		{
			if(loaded.m_bHasScriptObj && !loaded.m_scriptObj.Equals(null)) {
				RunCallBackResourceReady(loaded.m_strpath,loaded.m_strPerfabName,loaded.m_Callback,(Object)null,loaded.m_customData, loaded.m_bIns);
			}
			break;
		}
			
		case eResourceType.t_table:
		{
			if(loaded.m_bHasScriptObj && !loaded.m_scriptObj.Equals(null))
			{
                RunCallBackResourceReady(loaded.m_strpath,loaded.m_strPerfabName,loaded.m_Callback,loaded.asset,loaded.m_customData, loaded.m_bIns);
            }
			break;
		}

		default:
		{
			// 存储请求的对象
			if(!resInfo.assetRequestDic.ContainsKey(loaded.m_strPerfabName) && loaded.asset != null) {
				resInfo.assetRequestDic.Add(loaded.m_strPerfabName, loaded.asset);
			}
			if(loaded.m_bHasScriptObj && !loaded.m_scriptObj.Equals(null))
			{
				RunCallBackResourceReady(loaded.m_strpath,loaded.m_strPerfabName,loaded.m_Callback,resInfo.asset(loaded.m_strPerfabName),loaded.m_customData, loaded.m_bIns);
				
			}
			break;
		}
		}
		
		loaded.Release(false);
	}
	
	/// <summary>
	/// Once one request has its bundle, records it on the path entry and offers the finished
	/// request to SyncAsset of every queued request across all orders; the path must still be
	/// registered.
	/// </summary>
	public void CheckSyncAsset(cDownloadInfo loaded) {
		if(loaded.m_ab != null) {
			LocalResInfo info = m_dictLocalResource[loaded.m_strpath];
			info.mAssetBundle = loaded.m_ab;
			
			for(eOrder od = eOrder.o_ui; od < eOrder.o_max; ++od) {
				List<cDownloadInfo> downLoadList = m_dictDownload[(int)od];
				for(int i = 0;i < downLoadList.Count;++i)
				{
					downLoadList[i].SyncAsset(loaded);
				}
			}
		}
	}

	/// <summary>
	/// Per-order counts of pending requests examined in this call, reset at the start of each
	/// order's pass.
	/// </summary>
	Dictionary<eOrder, int> checkedWWWCount = new Dictionary<eOrder, int>();
	Dictionary<eOrder, int> checkedLoadingCount = new Dictionary<eOrder, int>();
	/// <summary>
	/// For each request: drop it if its path was released, complete it if its asset is cached or
	/// isDone, otherwise count it against its order's WWW or async-load quota. Reaching a quota, or
	/// reaching a list's last request while it is checking, returns from the whole method, so
	/// higher-index orders wait for a later call.
	/// </summary>
	public void Update()
	{
		for(int i = 0; i < (int)eOrder.o_max; ++i) {
			checkedWWWCount[(eOrder)i] = 0;
			checkedLoadingCount[(eOrder)i] = 0;
			if(m_dictDownload[i].Count <= 0) {
				continue;
			}
			// Orders with index 2 and up set Unity's background loading priority to Low; the value
			// from the last non-empty order visited stays in effect.
			if(i >= 2) {
				Application.backgroundLoadingPriority = ThreadPriority.Low;
			}else {
				Application.backgroundLoadingPriority = ThreadPriority.High;
			}

			List<cDownloadInfo> downLoadList = m_dictDownload[i];


			
			// j advances only for pending requests; after a removal, j already points at the next
			// item.
			for(int j = 0; j < downLoadList.Count ; )
			{
				cDownloadInfo cur_Info = downLoadList[j];
				
				// A path missing from m_dictLocalResource was fully discarded, so its stale
				// request is dropped and released.
				if(!m_dictLocalResource.ContainsKey(cur_Info.m_strpath))
				{
					downLoadList.RemoveAt(j);
					cur_Info.Release(true);
					continue;
				}
				
				LocalResInfo info = m_dictLocalResource[cur_Info.m_strpath];
				
				bool bHasLoaded = false;
				if(info.asset(cur_Info.m_strPerfabName) != null) {
					bHasLoaded = true;
				}
				
				// Captured before isDone is read, so the check further down can tell whether that
				// read started a new request.
				bool bManaulSend = cur_Info.m_curRequest != null;
				
				if(bHasLoaded || downLoadList[j].isDone)
				{
					wwwDirty = true;
					downLoadList.RemoveAt(j);
					
					// 如果http加载发生错误,直接回调null也录入释放
					if(cur_Info.m_Www!=null && !string.IsNullOrEmpty(cur_Info.m_Www.error))
					{
						// On a WWW error the requester gets null and its reference is dropped,
						// which can release the whole path.
						RunCallBackResourceReady(cur_Info.m_strpath, cur_Info.m_strPerfabName, cur_Info.m_Callback, (Object)null, cur_Info.m_customData, cur_Info.m_bIns);
						DiscardUsage(cur_Info.m_scriptObj,cur_Info.m_strpath,null);
						cur_Info.Release(false);
						continue;
					}
					
					// A destroyed requester gets no callback; its reference is dropped instead.
					if(cur_Info.m_bHasScriptObj && !cur_Info.m_scriptObj.Equals(null))
					{
						
						ProcessLoaded(info, cur_Info, downLoadList);
						
					}else
					{
						MyDebug.LogError("" + cur_Info.m_strpath + " 's Script Obj has been destoryed!");
						DiscardUsage(cur_Info.m_scriptObj,cur_Info.m_strpath,null);
						cur_Info.Release(false);
						continue;
					}
					
					if(cDownloadInfo.mLoadAsyncCountByOrder[cur_Info.m_eOrder] > cDownloadInfo.getMaxAsyncCount(cur_Info.m_eOrder))
					{
						continue;
					}
				}else
				{
					
					// m_curRequest became non-null during the isDone read above; it is offered to
					// every queued request through SyncRequest.
					if(!bManaulSend && cur_Info.m_curRequest != null) {

						for(eOrder od = eOrder.o_ui; od < eOrder.o_max; ++od) {
							List<cDownloadInfo> sdownLoadAll = m_dictDownload[(int)od];
							for(int k = 0; k < sdownLoadAll.Count; ++k) {
								sdownLoadAll[k].SyncRequest(cur_Info);
							}
						}
					}

					// Example: if getMaxWWWCount returns 2 for this order, the second pending WWW
					// request seen ends the pass.
					if(cur_Info.IsCheckingWWW) {
						checkedWWWCount[cur_Info.m_eOrder]++;
						if(checkedWWWCount[cur_Info.m_eOrder] >= cDownloadInfo.getMaxWWWCount(cur_Info.m_eOrder)) {
							// 析够多,以后再说
							return;
						}
						if(j == downLoadList.Count -1) {
							return;
						}
					}else if(cur_Info.IsCheckingLoading) {
						checkedLoadingCount[cur_Info.m_eOrder]++;
						if(checkedLoadingCount[cur_Info.m_eOrder] >= cDownloadInfo.getMaxAsyncCount(cur_Info.m_eOrder)) {
							return;
						}
						if(j == downLoadList.Count -1) {
							return;
						}
					}else {
						// 移走其他都没穿来
					}
					j++;
				}
			}
		}
	}

}
