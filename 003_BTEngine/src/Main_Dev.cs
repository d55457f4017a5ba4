/*
 * Starts the game by loading GameMain.dll through WWWResourceManager and loading its bytes as an
 * assembly. It registers that assembly with an L# (CLRSharp) environment and calls
 * GameMain.GameMain.Start_CallFromUnity with this component. From then on FixedUpdate drives
 * networking, effects and LocalResMgr. Networking is static: StartNetWork opens a NetClient and
 * subscribes NetProcess.onProxy, and each fixed step raises the connect event once and drains
 * received packets to _onRecvData.
 */
using UnityEngine;

using System.Reflection;
using System.IO;

using System.Diagnostics;

public class Main_Dev : MonoBehaviour {
	public emRunType _runType = emRunType.rt_skill_dev;

	public static Main_Dev _instance = null;

	public static VoidDelegate _onConnectSuccess;
	public static VoidDelegate _onDestory;
	public static VoidBytesDelegate _onRecvData;
	public static VoidIntDelegate _onSelectPlayer;
	public static NetClient _netClient = null;

	public static bool _showGUI = false;
	private static bool _raisesConnectSuccessEvent = false;

	byte[] _dll = null;
	byte[] _pdb = null;

	CLRSharp.CLRSharp_Environment _env = null;
	CLRSharp.ThreadContext _context = null;
	
	bool _dllLoad = false;
	bool _pdbLoad = false;

    bool usingpdb = false;

	void Awake(){
		GlobalVariable_Unity._runType = _runType;
		_instance = this;
	}

	bool _creatFlag = false;

	void Start(){
		GlobalVariable_Unity.cameraUI = UICamera.FindCameraForLayer(LayerMask.NameToLayer ("UI"));
		GlobalVariable_Unity.cameraTips = UICamera.FindCameraForLayer(LayerMask.NameToLayer ("tips"));

		Application.targetFrameRate = 30;
		WWWResourceManager.AddLoadTask("res_dll", Main.GetGameMianPath("GameMain.dll"), OnDLLLoadFinished, true);
		// The pdb is marked loaded without being fetched, so the dll callback alone starts the
		// game; OnPdbLoadFinished is not queued here.
		_pdbLoad = true;

		WWWResourceManager.DoLoadTask ();
	}

	public GUISkin _guiSkin;
	
	/// <summary>
	/// Only in rt_multiplayer_dev with _showGUI set: two buttons, each a quarter of the screen wide
	/// and a third tall, starting at 2/12 and 7/12 of the width, pass player 1 or 2 to
	/// _onSelectPlayer.
	/// </summary>
	void OnGUI(){
		if(!_showGUI)
			return;

		if(_runType == emRunType.rt_multiplayer_dev){
			if(GUI.Button(new Rect(Screen.width/12f*2f, Screen.height/3f, Screen.width/12f*3f, Screen.height/3f), "剑侠",_guiSkin.button))
			{
				if(_onSelectPlayer != null)
					_onSelectPlayer(1);
			}
			
			if(GUI.Button(new Rect(Screen.width/12f*7f, Screen.height/3f, Screen.width/12f*3f, Screen.height/3f), "英豪",_guiSkin.button))
			{
				if(_onSelectPlayer != null)
					_onSelectPlayer(2);
			}
		}
	}

	void OnApplicationQuit(){
	}
	
	void OnDestroy(){
		if(_onDestory!=null)_onDestory();
		
		StopNetWork();
	}

	public static void StartNetWork(string hostName, int port){
		// When a client exists it is closed first, which also unsubscribes onProxy before it is
		// added again, so the handler is not attached twice.
		if(_netClient!=null)StopNetWork();
		
		_onRecvData += NetProcess.onProxy;
		_raisesConnectSuccessEvent = false;
		_netClient = new NetClient(hostName, port);
	}
	
	public static void StopNetWork(){
		_onRecvData -= NetProcess.onProxy;
		
		if(_netClient!=null)
		{
			_netClient.close();
			_netClient = null;
		}
	}
	
	public static bool Send(byte[] data){
		return _netClient.sendData(data);
	}

	/// <summary>
	/// The connect event fires once per StartNetWork, on the first fixed step where the client
	/// reports Connected.
	/// </summary>
	private static void UpdateNetClient(){
		if(_netClient!=null && _netClient.Connected)
		{
			if(!_raisesConnectSuccessEvent && _onConnectSuccess!=null)
			{
				_onConnectSuccess();
				_raisesConnectSuccessEvent = true;
			}
			
			UpdateRecvData();
		}
	}
	
	/// <summary>
	/// Drains every packet queued on the client in one call, until recvData returns null.
	/// </summary>
	private static void UpdateRecvData(){
		byte[] data = _netClient.recvData();
		while(data!=null){
			if(_onRecvData!=null)_onRecvData(data);
			data = _netClient.recvData();
		}
	}
	
	//加载dll回调
	public void OnDLLLoadFinished(ResourceLoader resLoader){
		// The game starts only once both the dll and pdb flags are set; whichever callback
		// finishes second launches it.
		_dll = resLoader.www.bytes;

		_dllLoad = true;

		if(_pdbLoad){
			StartGameMain_DLL();
		}
	}

	//加载pdb回调
	public void OnPdbLoadFinished(ResourceLoader resLoader){
		_pdb = resLoader.www.bytes;

		_pdbLoad = true;

		if(_dllLoad){
			StartGameMain_DLL();
		}
	}

	/// <summary>
	/// useReflect is a local constant true, so the dll bytes are loaded as a normal assembly and
	/// added as a search assembly, and the LoadModule branches are not taken. The entry point must
	/// be Start_CallFromUnity(MonoBehaviour) on type GameMain.GameMain.
	/// </summary>
	public void StartGameMain_DLL(){
		WWWResourceManager.DestoryAllResourceLoader();
		
		_env = new CLRSharp.CLRSharp_Environment(new Logger());

		MemoryStream ms = new MemoryStream(_dll);

		bool useReflect = true;
		if(useReflect) {
			byte[] asb = _dll;
			Assembly dll = Assembly.Load(asb);
			_env.AddSerachAssembly(dll);
		}else if(!usingpdb) {
			_env.LoadModule(ms);
		}else {
			MemoryStream mss = new MemoryStream(_pdb);
			_env.LoadModule(ms, mss, new Mono.Cecil.Pdb.PdbReaderProvider());
		}
		
		UnityEngine.Debug.Log ("LoadModule HotFixCode.dll done.");
		
		_context = new CLRSharp.ThreadContext(_env);
		
		UnityEngine.Debug.Log ("Create ThreadContext for L#.");

		CLRSharp.ICLRType gameMainType = _env.GetType(("GameMain.GameMain"));
		CLRSharp.MethodParamList mp = CLRSharp.MethodParamList.Make (_env.GetType(typeof (MonoBehaviour)));
		CLRSharp.IMethod startmethod = gameMainType.GetMethod ("Start_CallFromUnity", mp);

		UnityEngine.Debug.Log ("Start_CallFromUnity");

		startmethod.Invoke (_context, mp, new object[]{ this });
	}

	/// <summary>
	/// Runs at the fixed step, so LocalResMgr's queue advances once per physics tick rather than
	/// once per frame.
	/// </summary>
	void FixedUpdate(){
		UpdateNetClient();
		EffectManager.Update_Manual(Time.fixedDeltaTime);

		LocalResMgr.Instance.Update();
	}

	public class Logger : CLRSharp.ICLRSharp_Logger
    {
        public void Log(string str)
        {
			UnityEngine.Debug.Log(str);
        }
        public void Log_Error(string str)
        {
			UnityEngine.Debug.LogError(str);

        }
        public void Log_Warning(string str)
        {
			UnityEngine.Debug.LogWarning(str);

        }
    }

	/// <summary>
	/// Shared timer: StartWatch resets it and logs elapsed 0, and StopWatch logs the milliseconds
	/// since the last StartWatch.
	/// </summary>
	public static Stopwatch _watch = new Stopwatch();
	
	public static void StartWatch(){
		_watch.Reset();
		_watch.Start();
		UnityEngine.Debug.Log("watch begin");
		UnityEngine.Debug.Log(string.Format("start : {0}", _watch.ElapsedMilliseconds));
	}

	public static void StopWatch(){
		_watch.Stop();
		UnityEngine.Debug.Log(string.Format("start : {0}", _watch.ElapsedMilliseconds));
		UnityEngine.Debug.Log("watch end");
	}
}
