/*
 * Runs the startup update check. It reads the persistent and packaged version.txt, then fetches
 * the remote version.txt. If the major part of the version grows, it sends the player to a new
 * package; otherwise it compares resList.txt tables and downloads changed files into the
 * persistent folder. Each step is a WWWResourceManager load task whose callback starts the next,
 * in the order Init, ReadLocalVersion, OnLoadOrginalVersionFinished, LocalVersionLoadFinish,
 * OnLoadVersionFinished, OnLoadServerVersion, ReadOrgResList, ReadLocalResList,
 * LocalResListLoadFinish, OnLoadResListFinished and, after the player agrees, LoadServerRes. The
 * handlers this class attaches to its OnLoad...Finish delegates remove themselves once run, and
 * VersionCheck ends a run by saving files and raising VersionCheckEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class ResourcesVersion 
{
	/// <summary>
	/// Number of file downloads still pending; LoadServerRes raises it once per queued file and
	/// each successful OnLoadResObjectFinished lowers it, and reaching zero ends the check.
	/// </summary>
	private int loadResCount = 0;
	/// <summary>
	/// Bytes downloaded since the resource list was last written to disk; reset to zero each time
	/// it reaches 1024000.
	/// </summary>
	private long downloadedbytes = 0;
	/// <summary>
	/// Bytes downloaded in total during this run, divided by downloadedbytesTotal to give the
	/// progress value.
	/// </summary>
	private long downloadedbytes2 = 0;
	/// <summary>
	/// Expected download size in bytes, set to the KB sum from getUpdateResSize times 1024.
	/// </summary>
	private long downloadedbytesTotal = 0;

	/// <summary>
	/// Divisor that splits a dot-stripped version number into a major part and a two-digit minor
	/// part: 1205 / 100 gives 12, so only a change above the last two digits counts as a new
	/// package.
	/// </summary>
	public static int maxMiniNumber = 100;

	/// <summary>
	/// Set once the local version step has finished; OnLoadServerVersion compares major versions
	/// only when it is true.
	/// </summary>
	private bool isLocalVersionTxt = false;
	/// <summary>
	/// Set when any local resource list was parsed; without it getUpdateResSize returns 0.
	/// </summary>
	private bool isLocalResListTxt = false;

	public VoidBoolDelegate OnLoadLocalVersionFinish;
	public VoidBoolDelegate OnLoadLocalResListFinish;

	public VoidBoolDelegate OnLoadServerVersionFinish;
	public VoidBoolDelegate OnLoadServerResListFinish;

	/// <summary>
	/// Server resource list keyed by resPath, refilled by LoadServerResList and looked up by
	/// OnLoadResObjectFinished through the loader name.
	/// </summary>
	private Dictionary<string,ResListParam> mServerResDic = new Dictionary<string, ResListParam> ();
	/// <summary>
	/// Entries that getUpdateResSize found missing or changed; LoadServerRes queues one download
	/// for each.
	/// </summary>
	private List<ResListParam> mLoadResList = new List<ResListParam> ();

	static ResourcesVersion _instance = null;

	/// <summary>
	/// Copied from LoginScene in Init; when false, persistent files are ignored and the server
	/// check is skipped.
	/// </summary>
	static bool isCheckRes = true;

	/// <summary>
	/// Resources recorded as present in the persistent folder, keyed by resPath; static, updated
	/// after each finished download and written out by SaveResListTxt.
	/// </summary>
	public static Dictionary<string,ResListParam> mLocalResDic = new Dictionary<string, ResListParam> ();
	/// <summary>
	/// Resource list of the packaged StreamingAssets copy, used to skip files the installed package
	/// already holds; cleared when a check succeeds.
	/// </summary>
	public static Dictionary<string,ResListParam> mLocalOrgResDic = new Dictionary<string, ResListParam> ();

	//version.txt 版本文件名
	private static string versionName = "version.txt";
	//ResList.txt 资源列表文件名
	private string resListName = "resList.txt";

	//本地版本信息
	public VersionParam localVersionParam = new VersionParam();

	//下载服务器版本信息
	public VersionParam serverVersionParam = new VersionParam();

	/// <summary>
	/// Retries left for the server version.txt; starting at 5, a failed first load plus five failed
	/// retries takes it below zero and shows the quit box.
	/// </summary>
	private int loadServerVersionNum = 5;
	/// <summary>
	/// Same retry budget for the server resList.txt.
	/// </summary>
	private int loadServerResListNum = 5;

	/// <summary>
	/// Stays "1.0.00" until OnLoadOrginalVersionFinished sets it from localVersionParam.
	/// </summary>
	static string _gameVersion = "1.0.00";
	/// <summary>
	/// Empty until the packaged version loads, so the audit check cannot match before then.
	/// </summary>
	static string _orgVersion = string.Empty;

	public static event VoidBoolDelegate VersionCheckEvent;
	public static event VoidStringDelegate VersionCheckTextEvent;
	public static event VoidFloatDelegate VersionProgressEvent;

	/// <summary>
	/// Creates the shared instance on first use; Start runs right after and does nothing, so Init
	/// must still be called to begin the check.
	/// </summary>
	public static ResourcesVersion instance
	{
		get
		{
			if (_instance == null) {
				_instance = new ResourcesVersion ();
				_instance.Start ();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Dot-stripped number of the packaged StreamingAssets version, set in
	/// OnLoadOrginalVersionFinished.
	/// </summary>
	public static int orgVersionNum{get;private set;}

	static int _authType = 0;
	/// <summary>
	/// 1android  2ios
	/// </summary>
	public static int authType {
		// Zero means not yet read: the getter loads the saved value with default 1 and caches it,
		// so setting 0 makes the next read go back to c_savefile.
		get {
			if(_authType==0){
				_authType = c_savefile.instance.GetInt ("c_localverinfoeditor.platformType", 1);
			}
			return _authType;
		}
		set{
			_authType = value;
			MyDebug.Log("set authType to "+value);
		}
	}

	static int _payType = 0;
	public static int payType {
		get {
			// Same lazy read with default 0, so a stored 0 is looked up again on every read.
			if(_payType==0){
				_payType = c_savefile.instance.GetInt ("c_localverinfoeditor.payType", 0);
			}
			return _payType;
		}
		set{
			MyDebug.Log("set paytype to "+value);
			_payType = value;
		}
	}
	static string _authName = string.Empty;
	public static string authName {
		get {
			// An empty cached name is read again from c_savefile on each access, which also
			// happens whenever the saved value is empty.
			if(_authName.Equals(string.Empty)){
				_authName = c_savefile.instance.GetString ("c_localverinfoeditor.authName", string.Empty);
			}
			return _authName;
		}
		set{
			MyDebug.Log("set authName to "+value);
			_authName = value;
		}
	}
	private static string _curlang = null;
	static float lasttm = 0f;
	public static string curLang  {
		// Returns an empty string whatever was set, so getResExportPath always builds
		// "/StreamingAssets/" with no language part.
		get {
				return string.Empty;
		}
		set {
			_curlang = value;
		}
	}
	
	public static string getResExportPath(string filename)
	{
		string head = "pc";
		head = "android";
		
		string file = filename.Replace("\\","/");
		if(file.StartsWith("/")){
			file = file.Substring(1);
		}

		string headLang =  string.Format("/StreamingAssets{0}/",curLang);
		return Application.dataPath+"/../res/"+head+headLang+file;
	}
	/// <summary>
	/// game version
	/// 
	/// eg 1.0.00
	/// </summary>
	public static string version
	{
		get {  
			// Outside play mode the version comes from the exported version.txt, taking its first
			// tab-separated field such as "1.0.00"; in play mode it is the cached _gameVersion.
			if (!Application.isPlaying) {
				StreamReader reader = File.OpenText (getResExportPath (versionName));
				if (reader != null) {
					string str = reader.ReadToEnd ();
					string[] vers = str.Split ('\t');
					reader.Close ();
					return vers[0];
				}
				
				MyDebug.LogWarning("not found "+versionName);
				return _gameVersion;
			}
		return _gameVersion;}
		set {
			// Assignment is refused outside play mode, so editor code cannot change _gameVersion.
			if (!Application.isPlaying) {
				MyDebug.LogError("can not call me not at runtime!");
				return;
			}
			_gameVersion = value;
		}
	}
	
	public static int versionNum{
		get{
			// Drops the dots and parses the rest: "1.0.05" gives 105. int.Parse throws
			// FormatException if anything other than digits remains.
			string numStr = _gameVersion.Replace(".",string.Empty);
			return int.Parse(numStr);
		}
	}
	

	void Start()
	{

	}

	/// <summary>
	/// 初始化数据
	/// </summary>
	public void Init()
	{
		//是否检查资源
		isCheckRes = LoginScene.instance.isCheckRes;
		// Retry budgets are reset so each Init starts with five retries again.
		loadServerVersionNum = 5;
		loadServerResListNum = 5;

		// Attached before the read starts, so the finish event raised at the end of
		// ReadLocalVersion's chain reaches it.
		OnLoadLocalVersionFinish += LocalVersionLoadFinish;
		ReadLocalVersion ();
	}

	/// <summary>
	/// Puts the remote version.txt under an authName subfolder and appends Time.time as a rand
	/// query so each request has a different URL; base "R/" with authName "cn" at time 3.5 gives
	/// "R/cn/version.txt?rand=3.5".
	/// </summary>
	private string getChanneledVersionTxt(string path){
		string url = path + authName + "/" + versionName+"?rand="+Time.time;
		MyDebug.LogError("getChanneledVersionTxt: "+url + " : "+authName);
		return url;

	}

	private void LocalVersionLoadFinish(bool isLoad)
	{
		// Local values are published first, so the UI and the web API URL are set even when the
		// server check is skipped.
		UIResLoad.instance.resVersion = localVersionParam.versionTxt;
		GlobalVariable_Unity._webApiUrl = localVersionParam.serverListUrl;
		if (isCheckRes)
		{
			OnLoadServerVersionFinish += OnLoadServerVersion;
			//加载服务器版本文件
			LoadVersionTxt ();
			MyDebug.Log( " load server Version  url:"+ getChanneledVersionTxt( localVersionParam.versionTxtRemoteUrl ) );
		}
		else
		{
			//未检测资源，加载下一场景
			if (VersionCheckEvent != null)
			{
				VersionCheckEvent (true);
				MyDebug.Log( " load server Version  url:"+ localVersionParam.serverListUrl );
			}
		}
		
		// Set only after the server request is queued; when OnLoadServerVersion sees false it
		// takes the resource-list path without comparing major versions.
		isLocalVersionTxt = true;
		// Removed after running so a later Init, which attaches it again, does not run it twice.
		OnLoadLocalVersionFinish -= LocalVersionLoadFinish;
	}

	/// <summary>
	/// 加载服务器版本版本文件,当存在目录时会自动使用authName
	/// </summary>
	public void LoadVersionTxt()
	{
		// Completion goes to OnLoadVersionFinished, which retries on failure and raises
		// OnLoadServerVersionFinish only on success.
		WWWResourceManager.AddLoadTask ("version", getChanneledVersionTxt( localVersionParam.versionTxtRemoteUrl ), OnLoadVersionFinished,true);
		WWWResourceManager.DoLoadTask ();
	}

	/// <summary>
	/// 加载完服务器版本文件回调
	/// </summary>
	/// <param name="isLoad">If set to <c>true</c> is load.</param>
	private void OnLoadServerVersion(bool isLoad)
	{
		// Detached first so this handler runs once per subscription.
		OnLoadServerVersionFinish -= OnLoadServerVersion;
		if (isLoad)
		{
			if (!isCheckRes)
			{
				if (VersionCheckEvent != null)
					VersionCheckEvent (true);
				return;
			}

			if (isLocalVersionTxt)
			{
				// Compares major versions only: server "1.3.00" (1300/100=13) against local
				// "1.2.05" (1205/100=12) takes this branch, while "1.2.10" against "1.2.05" (12
				// equals 12) goes to the resource patch path.
				if (serverVersionParam.versionNumber / maxMiniNumber > localVersionParam.versionNumber / maxMiniNumber)
				{
					//删除更新目录文件
					ResourceSeve.instance.DeleteDir(ResourceSeve.instance.persistentPath);

					// After the persistent update folder is deleted, the player is asked to fetch
					// the new package; OnDownloadNewPAK opens upResUrl or quits.
					string msg = c_init_info.GetValue("cstr_login_haveUpdate","有新的版本更新，是否前往下载");
					LoginMessageBox.SetBoxMsg(msg,OnDownloadNewPAK);
				}
				else
				{
					// Minor change or none: the packaged and local resource lists are read, then
					// LocalResListLoadFinish fetches the server list.
					OnLoadLocalResListFinish += LocalResListLoadFinish;
					ReadOrgResList();
				}
			}
			else
			{
				OnLoadLocalResListFinish += LocalResListLoadFinish;
				ReadOrgResList();
			}
		}
		else
		{
		}
	}

	/// <summary>
	/// Field 0 gives the version text and, with dots removed, the number ("1.0.05" gives 105,
	/// non-digits give 0); fields 1 to 4 are patch URL, server list URL, size and update URL, field
	/// 5 the remote version.txt base. With fewer than five fields the index exception is caught and
	/// logged, and the partly filled object is returned.
	/// </summary>
	private static VersionParam ParseVersionParam(string[] resList)
	{
		VersionParam info = new VersionParam();
		// A null array yields version "0.0.0" and number 0.
		if (resList == null || resList.Length < 0)
		{
			info.versionTxt = "0.0.0";
			info.versionNumber = 0;
			return info;
		}
		int numVal = 0;
		string numStr = resList[0].Replace(".",string.Empty);
		int.TryParse(numStr,out numVal);
		try{
			info.versionNumber = numVal;
			info.versionTxt = resList[0];
			info.resPatchUrl = resList[1];
			info.serverListUrl = resList[2];
			info.resSize = resList[3];
			info.upResUrl = resList[4];
			if(resList.Length>5){
				info.versionTxtRemoteUrl = resList[5];
			}
			// Trimmed so a trailing line break or space is removed; without field 5 it stays the
			// empty default.
			info.versionTxtRemoteUrl = info.versionTxtRemoteUrl.Trim();
		}catch(System.Exception e){
			MyDebug.LogError(e.ToString());
			MyDebug.LogError(resList.ToString());
		}
		return info;
	}

	/// <summary>
	/// 读取本地保存的版本文件
	/// </summary>
	private void ReadLocalVersion()
	{
		StreamReader reader = null;

		// Persistent files are read only when checking is enabled; otherwise localVersionParam
		// keeps number 0 and the packaged version replaces it.
		if (isCheckRes)
		{
			string path = ResourceSeve.instance.persistentPath  + "/" + versionName;
			MyDebug.Log(path);
			if (File.Exists(path))
			{
				reader = File.OpenText (path);
			}
			else
			{
				MyDebug.Log("not find res PersistentPath : path="+path);
			}
			if(reader != null)
			{
				string str = reader.ReadToEnd();
				// Line breaks are removed before splitting so the last field has no trailing CRLF.
				str = str.Replace("\r\n",string.Empty);
				string[] resInfo = str.Split('\t');
				localVersionParam = ParseVersionParam(resInfo);
				reader.Dispose();
				reader.Close();
			}
		}

		//加载游戏原始文件夹版本号
		string orgPath = ResourceSeve.instance.streamingPath + versionName;
		// The packaged version.txt is loaded in every case; its callback decides which copy wins
		// and raises OnLoadLocalVersionFinish.
		WWWResourceManager.AddLoadTask ("localOrgVersion", orgPath, OnLoadOrginalVersionFinished,true);
		WWWResourceManager.DoLoadTask ();
	}

	private void OnLoadOrginalVersionFinished(ResourceLoader resLoader){
		if (resLoader.www.error == null){
			string str = resLoader.www.text;
			string[] resInfo = str.Split('\t');
			VersionParam info = ParseVersionParam(resInfo);
			// The packaged copy wins when its number is equal or higher: persistent 104 against
			// packaged 105 switches to 105, while a persistent 106 stays.
			if(localVersionParam.versionNumber<=info.versionNumber)
			{
				MyDebug.LogWarning("using org version param local="+localVersionParam.versionTxt + " org="+info.versionTxt);
				localVersionParam = info;
			}
			// Kept separately for the audit check in OnLoadVersionFinished and as orgVersionNum.
			_orgVersion = info.versionTxt;
			int numVal = 0;
			string numStr = _orgVersion.Replace(".",string.Empty);
			int.TryParse(numStr,out numVal);
			orgVersionNum = numVal;
			_gameVersion = localVersionParam.versionTxt;
			UIResLoad.instance.gameVersion = _gameVersion;
			if (OnLoadLocalVersionFinish!=null)
				OnLoadLocalVersionFinish(true);
		}else{
			// On error only a log line is written and OnLoadLocalVersionFinish is not raised, so
			// the chain stops here.
			MyDebug.Log("not find version:"+resLoader.www.error);
		}
		// The loader is released for both outcomes.
		WWWResourceManager.DestoryResourceLoader(resLoader);
	}

	/// <summary>
	/// 读取Streaming中ResList.txt文件
	/// </summary>
	private void ReadOrgResList()
	{
		string orgPath = ResourceSeve.instance.streamingPath + resListName;
		// Parses the packaged list into mLocalOrgResDic when it loaded, and calls ReadLocalResList
		// even on error, leaving that dictionary as it was.
		WWWResourceManager.AddLoadTask ("orgresList", orgPath, (ResourceLoader resLoader) => {
			if(string.IsNullOrEmpty(resLoader.www.error)){
				string str = resLoader.www.text;
				ParseResList(str,mLocalOrgResDic);
			}else{
				Debug.LogError(resLoader.www.error);
			}
			WWWResourceManager.DestoryResourceLoader(resLoader);
			ReadLocalResList();
			return;
		},true);
		WWWResourceManager.DoLoadTask ();

	}

	/// <summary>
	/// 读取本地ResList.txt文件
	/// </summary>
	private void ReadLocalResList()
	{
		StreamReader reader = null;
		string orgPath = string.Empty;

		// Only with checking enabled is the persistent resList.txt used; otherwise the packaged
		// one is loaded instead.
		if (isCheckRes)
		{
			orgPath = ResourceSeve.instance.persistentPath + "/" + resListName;
			if (File.Exists(orgPath))
			{
				reader = File.OpenText (orgPath);
			}
		}

		if (reader != null)
		{
			string str = reader.ReadToEnd();
			LoadLocalResList(str);
			reader.Dispose();
			reader.Close();
			isLocalResListTxt = true;
			MyDebug.Log(" resLocalListt ==true ");
			// Here the finish event fires within this call, while the fallback branch raises it
			// from OnLoadLocalResListFinished.
			if (OnLoadLocalResListFinish!=null)
				OnLoadLocalResListFinish(true);
		}
		else
		{
			MyDebug.Log("no local PersistentPath resList txt readed!:"+orgPath);
			//加载Streaming文件夹资源列表
			string path = ResourceSeve.instance.streamingPath + resListName;

			// Fallback: the packaged list becomes mLocalResDic, so entries matching the package
			// need no download.
			WWWResourceManager.AddLoadTask ("localresList", path, OnLoadLocalResListFinished,true);
			WWWResourceManager.DoLoadTask ();
		}
	}
	
	/// <summary>
	/// 加载完本地资源列表文件
	/// </summary>
	/// <param name="resLoader">Res loader.</param>
	private void OnLoadLocalResListFinished(ResourceLoader resLoader)
	{
		bool isLoad = false;
		if (resLoader.www.error == null)
		{
			string str = resLoader.www.text;
			LoadLocalResList(str);
			isLocalResListTxt = true;
			isLoad = true;
			MyDebug.Log(" resLocalListt ==true ");
		}
		else
		{
			MyDebug.Log("not find resList:"+resLoader.www.error);
		}

		// The loader is looked up again by its task name "localresList" and released.
		ResourceLoader rl = WWWResourceManager.GetResourceLoder ("localresList");
		WWWResourceManager.DestoryResourceLoader (rl);

		// Raised on failure too, with false; LocalResListLoadFinish ignores the flag and still
		// requests the server list.
		if (OnLoadLocalResListFinish!=null)
			OnLoadLocalResListFinish(isLoad);
	}

	/// <summary>
	/// 加载完版本文件回调
	/// </summary>
	/// <param name="resLoader">Res loader.</param>
	public void OnLoadVersionFinished(ResourceLoader resLoader)
	{
		lasttm = Time.time;
		bool isLoad = false;
		if (resLoader.www.error == null)
		{
			isLoad = true;
			// Parsed inline in the same tab layout as ParseVersionParam; with eight or more
			// fields, fields 6 and 7 give the audit version and its server list URL.
			string[] resInfo = resLoader.www.text.Split('\t');

			int numVal = 0;
			string numStr = resInfo[0].Replace(".",string.Empty);
			int.TryParse(numStr,out numVal);

				serverVersionParam.versionNumber = numVal;
				serverVersionParam.versionTxt = resInfo [0];
				serverVersionParam.resPatchUrl = resInfo [1];
				serverVersionParam.serverListUrl = resInfo [2];
				serverVersionParam.resSize = resInfo [3];
				serverVersionParam.upResUrl = resInfo [4];
				if (resInfo.Length > 5) {
					serverVersionParam.versionTxtRemoteUrl = resInfo [5];
					serverVersionParam.versionTxtRemoteUrl = serverVersionParam.versionTxtRemoteUrl.Trim ();
				}

				// 2016/7/11 添加审核版本地址
				if( resInfo.Length > 7){
					serverVersionParam.authVersion = resInfo[6];
					serverVersionParam.authServerListUrl = resInfo[7];
					MyDebug.Log("auth version: "+serverVersionParam.authVersion+" "+serverVersionParam.authServerListUrl);
				}
				MyDebug.Log("serverVersion:"+serverVersionParam.versionNumber +
				            "   resListUrl:"+ serverVersionParam.resPatchUrl + 
				            " serverListUrl:"+ serverVersionParam.serverListUrl +
				            "  serverResSize:" + serverVersionParam.resSize);
				
				
				GlobalVariable_Unity._webApiUrl = serverVersionParam.serverListUrl;
				// 2016/7/11 判断当前是否要进入 审核版本
				if( !string.IsNullOrEmpty(serverVersionParam.authVersion) && _orgVersion.Equals(serverVersionParam.authVersion)){
					Debug.Log("当前是审核状态:"+serverVersionParam.authVersion);
					GlobalVariable_Unity._webApiUrl = serverVersionParam.authServerListUrl;
					GlobalVariable_Unity._isAuthVersion = true;
				}
				UIResLoad.instance.resVersion = serverVersionParam.versionTxt;
		}
		else
		{
			VersionCheckText(c_init_info.GetValue("cstr_versionGetFail_againGet","版本信息获取失败,尝试重新获取版本信息！"));
			// Each failure spends one retry; below zero the player gets a quit box and
			// VersionCheck(false) reports failure.
			loadServerVersionNum --;
			if (loadServerVersionNum < 0)
			{
				string msg = c_init_info.GetValue("cstr_versionGetFail_switchNetwork","获取服务器版本信息失败,请尝试换个网络重新进入游戏");
				LoginMessageBox.SetBoxMsg(msg,OnQuitGame);
				VersionCheck(false);
			}
		}

		// Name and URL are read before the loader is destroyed; the retry URL appends another rand
		// query to the one already present.
		string resName = resLoader.resName;
		string resUrl = resLoader.resUrl + "?rand="+Time.time;

		WWWResourceManager.DestoryResourceLoader(resLoader);

		// Retries run while the budget is zero or more, so starting at 5 the request is tried up
		// to six times.
		if (!isLoad && loadServerVersionNum >= 0)
		{
			WWWResourceManager.AddLoadTask(resName,resUrl,OnLoadVersionFinished,true);
			WWWResourceManager.DoLoadTask();
		}

		// Only success raises OnLoadServerVersionFinish; a final failure ends through
		// VersionCheck(false).
		if (isLoad && OnLoadServerVersionFinish!=null)
			OnLoadServerVersionFinish(isLoad);
	}

	/// <summary>
	/// 重新刷新服务器资源信息
	/// </summary>
	public void RefreshServerVersion()
	{
		// Reloads the remote version.txt outside the startup chain; OnRefreshSvrVersionFinished
		// updates serverVersionParam and the web API URL without raising any finish delegate.
		WWWResourceManager.AddLoadTask ("version", getChanneledVersionTxt( localVersionParam.versionTxtRemoteUrl ), OnRefreshSvrVersionFinished,true);
		WWWResourceManager.DoLoadTask ();
	}

	/// <summary>
	/// 刷新加载完成服务器资源
	/// </summary>
	/// <param name="resLoader">Res loader.</param>
	public void OnRefreshSvrVersionFinished(ResourceLoader resLoader)
	{
		if (resLoader.www.error == null)
		{
			string[] resInfo = resLoader.www.text.Split('\t');

			int numVal = 0;
			string numStr = resInfo[0].Replace(".",string.Empty);
			int.TryParse(numStr,out numVal);

				serverVersionParam.versionNumber = numVal;
				serverVersionParam.versionTxt = resInfo [0];
				serverVersionParam.resPatchUrl = resInfo [1];
				serverVersionParam.serverListUrl = resInfo [2];
				serverVersionParam.resSize = resInfo [3];
				serverVersionParam.upResUrl = resInfo [4];
				if (resInfo.Length > 5) {
					serverVersionParam.versionTxtRemoteUrl = resInfo [5];
					serverVersionParam.versionTxtRemoteUrl = serverVersionParam.versionTxtRemoteUrl.Trim ();
				}
				
				// 2016/7/11 添加审核版本地址
				if (resInfo.Length > 7) {
					serverVersionParam.authVersion = resInfo [6];
					serverVersionParam.authServerListUrl = resInfo[7];
					MyDebug.Log ("auth version: " + serverVersionParam.authVersion + " " + serverVersionParam.authServerListUrl);
				}
				MyDebug.Log ("serverVersion:" + serverVersionParam.versionNumber +
				            "   resListUrl:" + serverVersionParam.resPatchUrl + 
				            " serverListUrl:" + serverVersionParam.serverListUrl +
				            "  serverResSize:" + serverVersionParam.resSize);
				
				
				GlobalVariable_Unity._webApiUrl = serverVersionParam.serverListUrl;
				// 2016/7/11 判断当前是否要进入 审核版本
				if (!string.IsNullOrEmpty (serverVersionParam.authVersion) && _orgVersion.Equals (serverVersionParam.authVersion)) {
					Debug.Log ("当前是审核状态:" + serverVersionParam.authVersion);
					GlobalVariable_Unity._webApiUrl = serverVersionParam.authServerListUrl;
					GlobalVariable_Unity._isAuthVersion = true;
				}
				UIResLoad.instance.resVersion = serverVersionParam.versionTxt;
		}
		else
		{
				VersionCheckText (c_init_info.GetValue ("cstr_versionGetFail_againGet", "版本信息获取失败,尝试重新获取版本信息！"));
				// Failure only spends a retry and shows the quit box below zero; no new request is
				// queued here.
				loadServerVersionNum--;
				if (loadServerVersionNum < 0) {
					string msg = c_init_info.GetValue ("cstr_versionGetFail_switchNetwork", "获取服务器版本信息失败,请尝试换个网络重新进入游戏");
					LoginMessageBox.SetBoxMsg (msg, OnQuitGame);
					VersionCheck (false);
				}
		}
		
		WWWResourceManager.DestoryResourceLoader(resLoader);
	}

	/// <summary>
	/// 加载本地资源勾列表完成后触发
	/// </summary>
	/// <param name="isLoad">If set to <c>true</c> is load.</param>
	private void LocalResListLoadFinish(bool isLoad)
	{
		// URL is resPatchUrl plus resList.txt plus a rand query; Trim removes surrounding
		// whitespace.
		string people = serverVersionParam.resPatchUrl+resListName + "?rand="+Time.time;;
		people = people.Trim();
		WWWResourceManager.AddLoadTask ("resList", people, OnLoadResListFinished,true);
		WWWResourceManager.DoLoadTask ();
		// isLoad is not checked, so the server list is requested even when no local list was read;
		// getUpdateResSize then returns 0.
		OnLoadLocalResListFinish -= LocalResListLoadFinish;
	}

	/// <summary>
	/// 加载完资源列表文件
	/// </summary>
	/// <param name="resLoader">Res loader.</param>
	public void OnLoadResListFinished(ResourceLoader resLoader)
	{
		bool isLoad = false;
		if (resLoader.www.error == null)
		{
			isLoad = true;
			
			LoadServerResList(resLoader.www.text);

			// Sizes are treated as KB: entries of 300 and 700 give 1000, shown as (KB) and stored
			// as 1,024,000 bytes for progress.
			long needLoadRes = getUpdateResSize();

			if (needLoadRes > 0)
			{
				string msg = string.Empty;
				// The network type picks the first line of the prompt.
				switch(Application.internetReachability)
				{
				case NetworkReachability.NotReachable:
					msg = c_init_info.GetValue("cstr_login_UnconnectedNetwork","未能连接网络\n");
					break;
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					msg = c_init_info.GetValue("cstr_login_cellularConnection","当前为数据连接网络\n");
					break;
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					msg = c_init_info.GetValue("cstr_login_wifiConnection","当前为WiFi或有线网络\n");
					break;
				}
				downloadedbytesTotal = needLoadRes * 1024;
				msg += c_init_info.GetValue("cstr_have","有[b]") + needLoadRes + c_init_info.GetValue("cstr_haveResUpdate","(KB)[/b]资源更新\n是否需要更新资源");
				// The player's answer goes to OnClickResLoad, which downloads or quits.
				LoginMessageBox.SetBoxMsg(msg,OnClickResLoad);
			}
			else
			{
				// Nothing to download: VersionCheck(true) still saves the server state as local.
				VersionCheck(true);
			}
		}
		else
		{
			VersionCheckText(c_init_info.GetValue("cstr_serverResGetFail_againGet","获取服务器资源列表错误，尝试重新获取！"));
			loadServerResListNum--;
			if (loadServerResListNum < 0)
			{
				string msg = c_init_info.GetValue("cstr_serverResGetFail_switchNetwork","获取服务器资源列表失败,请尝试换个网络重新进入游戏");
				LoginMessageBox.SetBoxMsg(msg,OnQuitGame);
				VersionCheck(false);
			}
		}

		string resName = resLoader.resName;
		string resUrl = resLoader.resUrl;
		
		WWWResourceManager.DestoryResourceLoader(resLoader);
		
		if (!isLoad && loadServerResListNum >= 0)
		{
			WWWResourceManager.AddLoadTask(resName,resUrl,OnLoadResListFinished,true);
			WWWResourceManager.DoLoadTask();	
		}
		
		// Unlike the version step, this event is raised after a failure too, with false.
		if (OnLoadServerResListFinish!=null)
			OnLoadServerResListFinish(isLoad);
	}

	/// <summary>
	/// 获取要更新资源的大小
	/// </summary>
	/// <returns>The update res size.</returns>
	private long getUpdateResSize()
	{
		long downloadSize = 0;
		mLoadResList.Clear();
		// A nonzero saved "mini" value turns off the version filter and forces a download of any
		// missing file.
		bool isMini = !(c_savefile.instance.GetInt ("mini", 0) == 0);
			//是否进入游戏读取有更新标记资源
			if(isLocalResListTxt)
			{
				foreach(ResListParam info in this.mServerResDic.Values)
				{
					// Entries older than the running game are skipped unless mini: with game
					// "1.0.05" (105), an entry at "1.0.03" (103) is skipped and one at "1.0.05" is
					// kept.
					if( versionNum>info.versionNum && !isMini)
						continue;

					//不对资源一天false标记的资源下载
					if (info.loadPathType.Equals("0"))
					{
						// Rows with loadType "0" are never queued.
						continue;
					}

					if(mLocalResDic.ContainsKey(info.resPath))
					{
						// A different MD5 means the file changed, so it is queued with its size.
						if(!info.versionMd5.Equals(mLocalResDic[info.resPath].versionMd5))
						{
							downloadSize += info.resSize;
							mLoadResList.Add(info);
						}
						else
						{
							// Same MD5 but missing from the persistent folder: mini always
							// downloads it; otherwise it is skipped when the packaged list has the
							// same MD5 for that path.
							bool exists = ResourceSeve.instance.GetResource (ResourceSeve.instance.persistentPath, info.resPath);
							if (!exists) {
								if(isMini){
									downloadSize += info.resSize;
									mLoadResList.Add(info);
								}else{
									//如新包内含标准资源则不下载
									ResourcesVersion.ResListParam orginfo = null;
									bool hasOrign = false;
									if(mLocalOrgResDic.TryGetValue(info.resPath,out orginfo) && orginfo.versionMd5.Equals(info.versionMd5)){
										hasOrign = true;
									}
									if(!hasOrign){
										downloadSize += info.resSize;
										mLoadResList.Add(info);
									}
								}
							}
						}
					}
					else
					{
						// Not in the local list at all, so it is queued.
						downloadSize += info.resSize;
						
						mLoadResList.Add(info);
					}
				} 
			}
		return downloadSize;
	}

	/// <summary>
	/// 加载服务器文件 资源
	/// </summary>
	private void LoadServerRes()
	{
		// Each task is named by resPath so OnLoadResObjectFinished can find its entry in
		// mServerResDic.
		for(int i=0,imax=mLoadResList.Count;i<imax;i++)
		{
			ResListParam info = mLoadResList[i] ;
			string fileURL = serverVersionParam.resPatchUrl + info.resPath+ "?rand="+Time.time;

			WWWResourceManager.AddLoadTask (info.resPath, fileURL, OnLoadResObjectFinished,true);
			loadResCount++;
		}
		// With nothing queued the check ends at once through VersionCheck(true); otherwise
		// progress starts at 0 and the queue runs.
		if (loadResCount > 0)
		{
			if (VersionProgressEvent!=null)
				VersionProgressEvent(0);
			WWWResourceManager.DoLoadTask();
		}
		else
		{
			VersionCheck(true);
		}
	}

	/// <summary>
	/// 加载完成单个服务器文件 资源
	/// </summary>
	/// <param name="resLoader">Res loader.</param>
	public void OnLoadResObjectFinished(ResourceLoader resLoader)
	{
		bool isLoad = false;
		if (resLoader.www.error == null)
		{
			isLoad = true;
			// Count and mLocalResDic are updated before saving, so a periodic SaveResListTxt
			// includes this file.
			loadResCount--;
			ResListParam info = mServerResDic[resLoader.resName];
			mLocalResDic[info.resPath]= info;

			MyDebug.Log("下载完成资源:"+resLoader.resName);

			#region 保存资源

			string resFullPath = ResourceSeve.instance.persistentPath+"/"+info.resPath;
			// Bytes are written only when resPath resolves inside persistentPath, so a path such
			// as "../x" is logged and not saved, while the entry still counts as done.
			if (IsUnderDir(ResourceSeve.instance.persistentPath, resFullPath))
			{
				string savePath = Path.GetDirectoryName(resFullPath);
				string fileName = Path.GetFileName(resFullPath);
				ResourceSeve.instance.SaveResource(savePath,fileName,resLoader.www.bytes);
			}
			else
			{
				MyDebug.LogError("resPath outside persistentPath, not saved: "+info.resPath);
			}

			#endregion

			downloadedbytes += resLoader.www.size;
			downloadedbytes2 += resLoader.www.size;


			// About every 1,024,000 bytes the local list is written out, so an interrupted update
			// keeps the record of files already saved.
			if(downloadedbytes>=1024000)
			{
				downloadedbytes = 0;
				SaveResListTxt( );
			}

			VersionCheckText(c_init_info.GetValue("cstr_downloadCompletRes","下载完成资源")+":"+resLoader.resName);

			// Any asset bundle the request loaded is unloaded with its objects; the raw bytes were
			// already saved above.
			if (resLoader.www != null && resLoader.www.assetBundle != null) {
				resLoader.www.assetBundle.Unload (true);
			}
		}
		else
		{
			// A failed file shows a box and is queued again, with no retry limit.
			string msg = c_init_info.GetValue("cstr_downloadResFail","资源下载错误")+":" + resLoader.resName;
			LoginMessageBox.SetBoxMsg(msg,null);
		}

		
		string resUrl = resLoader.resUrl;
		string resName = resLoader.resName;

		//资源释放
		ResourceLoader loader = WWWResourceManager.GetResourceLoder (resLoader.resName);
		// Released by name before a retry is queued under that same name.
		WWWResourceManager.DestoryResourceLoader (loader);

		//判断是否继续下载
		if (!isLoad)
		{
			WWWResourceManager.AddLoadTask(resName,resUrl,OnLoadResObjectFinished,true);
			WWWResourceManager.DoLoadTask();
		}

		VersionCheckText(c_init_info.GetValue("cstr_loadingRes","资源加载中....."));

		// Cumulative bytes over the expected total: 512,000 of 1,024,000 gives 0.5.
		float val = (float)downloadedbytes2 / (float)downloadedbytesTotal;
		
		if (VersionProgressEvent!=null)
			VersionProgressEvent(val);

		// When the last pending download succeeds, VersionCheck(true) finishes the run.
		if (loadResCount < 1)
		{
			VersionCheck(true);
		}
	}

	/// <summary>
	/// Resolves both paths and requires the target to start with the base plus a separator,
	/// ordinal: "/p/../q/a" resolves outside "/p" and fails, and "/pp/a" does not match base "/p";
	/// an empty base means the current directory.
	/// </summary>
	private static bool IsUnderDir(string baseDir, string fullPath)
	{
		string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
		string target = Path.GetFullPath(fullPath);
		return target.StartsWith(root, System.StringComparison.Ordinal);
	}

	/// <summary>
	/// 点击资源更新事件
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	private void OnClickResLoad(bool flag)
	{
		// Accepting starts the downloads; declining quits the application.
		if (flag)
			LoadServerRes();
		else
			Application.Quit();
	}
	
	/// <summary>
	/// 未连接到服务器,退出游戏
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	private void OnQuitGame(bool flag)
	{
		Application.Quit();
	}
	
	/// <summary>
	/// 资源更新对话框 
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	private void OnDownloadNewPAK(bool flag)
	{
		// Accepting opens upResUrl and quits; declining also quits, so the old package does not
		// continue past a major update.
		if (flag)
		{
			Application.OpenURL(serverVersionParam.upResUrl);
			Application.Quit();
		}
		else
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// 登陆界面消息提示
	/// </summary>
	/// <param name="text">Text.</param>
	public void VersionCheckText(string text)
	{
		if (VersionCheckTextEvent != null)
			VersionCheckTextEvent (text);
	}

	/// <summary>
	/// 资源检查版本完成
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void VersionCheck(bool flag)
	{
		// On success, server state replaces local state when the local number is not higher, and
		// the local list becomes a copy of the whole server list, including entries
		// getUpdateResSize skipped.
		if (flag)
		{
			if (localVersionParam.versionNumber <= serverVersionParam.versionNumber)
			{
				localVersionParam = serverVersionParam;
				mLocalResDic = new Dictionary<string, ResListParam>(mServerResDic);
			}

			// Runs after the swap so resList.txt holds the new list; version.txt is written from
			// serverVersionParam in either case.
			SaveVersionTxt();

			//清除原版资源版本缓存
			mLocalOrgResDic.Clear();
		}
		// Raised for both outcomes so the UI always learns the result.
		if (VersionCheckEvent != null)
			VersionCheckEvent (flag);
	}

	/// <summary>
	/// 保存信息文件
	/// </summary>
	private void SaveVersionTxt()
	{
		//保存资源信息
		SaveResListTxt();
		//保存版本文件
		SaveVersion();
	}

	public void OnDestroy() {
		// Writes the current local list when checking was enabled and the UI still exists.
		if (UIResLoad.instance != null && isCheckRes) {
			SaveResListTxt();
		}
	}

	/// <summary>
	/// 保存版本文件
	/// </summary>
	private void SaveVersion()
	{
		//保存文件
		string savePath = ResourceSeve.instance.persistentPath;
		string resVersionPath = savePath + "/" + versionName;
		// The persistent folder is created when missing.
		if (!Directory.Exists(savePath))
		{
			MyDebug.Log("创建文件夹"+savePath);
			Directory.CreateDirectory(savePath);
		}
		
		if (File.Exists(resVersionPath))
			File.Delete(resVersionPath);
		
		//创建文件
		FileStream nfile = new FileStream(resVersionPath, FileMode.Create, FileAccess.Write);
		StreamWriter sw = new StreamWriter(nfile);

		// Six tab fields in the order ParseVersionParam reads them; the audit fields are not
		// written.
		string versionStr = serverVersionParam.versionTxt + "\t" + serverVersionParam.resPatchUrl + "\t" + serverVersionParam.serverListUrl +"\t"+serverVersionParam.resSize+ "\t" + serverVersionParam.upResUrl + "\t" + serverVersionParam.versionTxtRemoteUrl;
		sw.WriteLine(versionStr);

		sw.Close();
		sw.Dispose();
		nfile.Close();
		MyDebug.Log("保存成功:"+resVersionPath);
	}
	
	/// <summary>
	/// 在本次资源检查完成后,保存ResList文件
	/// </summary>
	private void SaveResListTxt()
	{
		// An empty list writes nothing, leaving any earlier file in place.
		if(mLocalResDic.Count < 1){
			return;
		}
		//保存文件
		string resVersionPath = ResourceSeve.instance.persistentPath + "/" + resListName;
		if (!Directory.Exists(ResourceSeve.instance.persistentPath))
		{
			MyDebug.Log("创建文件夹"+ResourceSeve.instance.persistentPath);
			Directory.CreateDirectory(ResourceSeve.instance.persistentPath);
		}
		
		if (File.Exists(resVersionPath))
			File.Delete(resVersionPath);
		
		//创建文件
		FileStream nfile = new FileStream(resVersionPath, FileMode.Create, FileAccess.Write);
		StreamWriter sw = new StreamWriter(nfile);

		// Header row uses the column names ParseResList and LoadServerResList look up;
		// loadPathType is stored under loadType.
		string allKeyStr = "resPath\tresName\tversionMd5\tloadType\tversion\tresSize";
		sw.WriteLine(allKeyStr);
		foreach(ResListParam info in mLocalResDic.Values)
		{
			string vnum = info.version;
			sw.WriteLine( info.resPath+"\t"+info.resName+"\t"+info.versionMd5+"\t"+info.loadPathType+ "\t"+vnum+"\t"+info.resSize);
		} 

		sw.Close();
		sw.Dispose();
		nfile.Close();
		MyDebug.Log("保存成功:"+resVersionPath);
	}

	
	/// <summary>
	/// 服务器加载的资源
	/// </summary>
	/// <param name="text">Res list.</param>
	private void LoadServerResList(string text)
	{
		// Cleared first so rows dropped from the server disappear; quotes are stripped before
		// TableFile parses, rows are read from index 1, and a repeated resPath keeps the last row.
		mServerResDic.Clear();
		string text2 = text;
		text2 = text2.Replace("\"",string.Empty);
		
		TableFile jobFile = new TableFile("serverResList");
		//加载表
		List<string[]> value = jobFile.AnalyzeString(text2);
		
		for (int i = 1,imax = jobFile.ReadRowNum; i < imax; i++)
		{
			ResListParam info = new ResListParam();
			
			info.resPath = jobFile.GetString(i, "resPath");
			info.resName = jobFile.GetString(i, "resName");
			info.loadPathType = jobFile.GetString(i, "loadType");
			info.versionMd5 = jobFile.GetString(i, "versionMd5");
			info.version = jobFile.GetString(i, "version");
			info.resSize = jobFile.GetInteger(i, "resSize");
			int numVal = 0;
			// Version "1.0.03" becomes versionNum 103, or 0 when the rest is not a number.
			string numStr = info.version.Replace(".",string.Empty);
			int.TryParse(numStr,out numVal);

			info.versionNum = numVal;
			this.mServerResDic[info.resPath] = info;
		}
	}

	/// <summary>
	/// 本地资源
	/// </summary>
	/// <param name="text">Res list.</param>
	// 原始资源
	private void ParseResList(string text, Dictionary<string,ResListParam> dic)
	{
		// Same parsing as LoadServerResList into the given dictionary, which is emptied first.
		dic.Clear();
		string text2 = text;
		text2 = text2.Replace("\"",string.Empty);
		
		TableFile jobFile = new TableFile("localResList");
		//加载表
		List<string[]> value = jobFile.AnalyzeString(text2);
		
		for (int i = 1,imax = jobFile.ReadRowNum; i < imax; i++)
		{
			ResListParam info = new ResListParam();
			
			info.resPath = jobFile.GetString(i, "resPath");
			info.resName = jobFile.GetString(i, "resName");
			info.loadPathType = jobFile.GetString(i, "loadType");
			info.versionMd5 = jobFile.GetString(i, "versionMd5");
			info.version = jobFile.GetString(i, "version");
			info.resSize = jobFile.GetInteger (i, "resSize");
			int numVal = 0;
			string numStr = info.version.Replace(".",string.Empty);
			int.TryParse(numStr,out numVal);
			
			info.versionNum = numVal;
			dic[info.resPath] = info;
		}
	}

	/// <summary>
	/// The local list always goes to the static mLocalResDic.
	/// </summary>
	private void LoadLocalResList(string text)
	{
		ParseResList(text, mLocalResDic);
	}

	/// <summary>
	/// 获取本地游戏版本的数字形式
	/// </summary>
	/// <param name="versNumber">Versnumber.</param>
	public static int GetVersionCode(string versNumber)
    {
        // Uses only the first two dot parts: "1.0.01" gives 1*100+0 = 100, so every 1.0.xx version
        // shares one code; fewer than two parts give 0.
        string[] vers = versNumber.Split('.');
        if (vers.Length < 2)
        {
        	return 0;
        }
        int verMain = vers[0].ToInt();
        int verSub = vers[1].ToInt();
        int version = verMain * 100 + verSub;
		return version;
	}

	/// <summary>
	/// 加密Dll
	/// </summary>
	/// <param name="dllBytes">Dll bytes.</param>
	/// <param name="versNumber">版本号,例"1.0.01"</param>
	public static void EncryptDll(byte[] dllBytes,string versNumber)
	{
		// EncryptControl receives only GetVersionCode's result, so "1.0.01" and "1.0.07" both pass
		// 100.
		int versCode = GetVersionCode(versNumber);
		RaldaVel.EncryptControl encry = new RaldaVel.EncryptControl(versCode);
		encry.Encrypt(dllBytes);
	}

	/// <summary>
	/// 解密Dll
	/// </summary>
	/// <param name="dllBytes">Dll bytes.</param>
	/// <param name="versNumber">版本号,例"1.0.01"</param>
	public static void DecodeDll(byte[] dllBytes,string versNumber)
	{
		// Built from the same version code as EncryptDll for the given version string.
		int versCode = GetVersionCode(versNumber);
		RaldaVel.EncryptControl encry = new RaldaVel.EncryptControl(versCode);
		encry.Decode(dllBytes);
	}
	
	/// <summary>
	/// One row of a resList.txt: resSize is in KB as getUpdateResSize uses it, versionNum is the
	/// dot-stripped version, and loadPathType "0" keeps the row out of downloads.
	/// </summary>
	public class ResListParam
	{
		public int versionNum;
		public long resSize;
		public string resPath = string.Empty;
		public string resName = string.Empty;
		public string versionMd5 = string.Empty;
		public string loadPathType = string.Empty;
		public string version = string.Empty;
	}

	/// <summary>
	/// Parsed version.txt: versionNumber is the dot-stripped versionTxt, resSize stays text, and
	/// the two audit fields come only from fields 6 and 7 of the server file.
	/// </summary>
	public class VersionParam
	{
		public int versionNumber;
		public string versionTxt = string.Empty;
		public string serverListUrl = string.Empty;
		public string resPatchUrl = string.Empty;
		public string resSize = string.Empty;
		//更新地址
		public string upResUrl= string.Empty;
		public string versionTxtRemoteUrl= string.Empty;

		/// 2016/7/11 增加审核地址
		public string authVersion = string.Empty;
		public string authServerListUrl = string.Empty;
	}
}
