using RaldaVel;
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 游戏主要逻辑
/// </summary>
public class Main : MonoBehaviour
{

    /// <summary>
    /// 每帧回调
    /// </summary>
    public static VoidFloatDelegate _update;

    /// <summary>
    /// FixedUpdate回调
    /// </summary>
    public static VoidFloatDelegate _fixedUpdate;
    
    /// <summary>
    /// lateupdate回调
    /// </summary>
    public static VoidFloatDelegate _lateUpdate;

    /// <summary>
    /// 接收数据回调
    /// </summary>
    public static VoidBytesDelegate _onRecvData;
    
    /// <summary>
    /// 联机连接失败的回调
    /// </summary>
    public static VoidIntDelegate _onNetConnectError;


    /// <summary>
    /// 联机断线的回调
    /// </summary>
    public static VoidDelegate _onNetClientDropped;

    /// <summary>
    /// 最后一次ping的时间
    /// </summary>
    public static System.DateTime _pingTime = System.DateTime.Now;

    /// <summary>
    /// 是否长链接等待超时
    /// </summary>
    public static bool _isLongPing = false;

    /// <summary>
    /// 客户端协议计数器
    /// </summary>
    public static int _clientProtocolSerial = 0;

    public byte payTypeTest = 0;

    public static Main instance = null;

    public GameObject mMyDebugGameObject;

    #region 游戏主逻辑
    byte[] _dll;
    byte[] _pdb;
    CLRSharp.CLRSharp_Environment _env;
    CLRSharp.ThreadContext _context;
    bool _dllLoad;
    bool _pdbLoad;
    #endregion

    /// <summary>
    /// 背水客户端专有
    /// </summary>
    public LoadingLogic mLoading;


    public static VoidBytesDelegate _bsOnRecvData;
    public static VoidIntDelegate _bsOnConnectSuccess;
    public static VoidDelegate _bsOnNetClientDroped;
    public static VoidBoolDelegate _PingLongNotify;

    /// <summary>
    /// 最后一次ping的时间
    /// </summary>
    public static System.DateTime _bsPingTime = System.DateTime.Now;

    /// <summary>
    /// 是否长链接等待超时
    /// </summary>
    public static bool _bsIsLongPing = false;

    public enum enConnectResult : int
    {
        suc,
        err
    }
    
    #region 联机相关
    public static int serverProtocolSerial = 1;            // 服务器端协议序号，与服务器端client._protocolSerial相同，每次SUC_CONNECT后或收到PING协议后加１

    public static int _serverProtocolSerial
    {
        get { return serverProtocolSerial; }
        set { serverProtocolSerial = value; }
    }
    static NetClient _netClient = null;
    static bool _raisesConnectSuccessEvent = false;

    public static RaldaVel.NetClientNoBlock bsNetClient { get { return _bsNetClient; } }
    public static NetClient netClient { get { return _netClient; } }

    float deltaTime = 0f;
    static bool _bsRaisesConnectSuccessEvent = false;
    static RaldaVel.NetClientNoBlock _bsNetClient = null;
    #endregion
    public void ResetPingTime()
    {
        _bsPingTime = System.DateTime.Now;
        _pingTime = System.DateTime.Now;
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            ResetPingTime();

        }
    }

    void Awake()
    {
        instance = this;

        if (mMyDebugGameObject == null)
        {
            UnityEngine.Debug.LogWarning("mMyDebugGameObject == null");
        }
        else
        {
            bool enable = (c_savefile.instance.GetInt("MyDebug._isDebug", 1) == 1);
            MyDebug._isDebug = enable;

            mMyDebugGameObject.SetActive(enable);
        }
    }

    public static float _pinglongNotifyCounter = 3f;
    // Use this for initialization
    void Start()
    {
        GlobalVariable_Unity.cameraUI= UICamera.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        GlobalVariable_Unity.cameraTips = UICamera.FindCameraForLayer(LayerMask.NameToLayer("tips"));
        UnityEngine.Application.targetFrameRate = 40;      //限制到最高40帧

        string strDllRes = string.Empty;
        string dllUrl = cDownloadInfo.getPathUrl(false, "GameMain.dll.bytes");

        // 下载进底层的游戏主逻辑dll
        WWWResourceManager.AddLoadTask("res_dll",
            dllUrl, OnDLLLoadFinished, true);
        _pdbLoad = true;
        WWWResourceManager.DoLoadTask();
    }

    public static string GetGameMianPath(string name)
    {
        string path = string.Empty;
        switch (UnityEngine.Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
                {
                    if (!LocalResMgr.ms_UsingRuntimeRes)
                    {
                        path = cDownloadInfo.getPathUrl(false, name) + ".bytes";
                    }
                    else
                    {
                        path = "File:///" + UnityEngine.Application.dataPath + "/../../" + "GameMain/bin/Release/" + name;//读取运行时dll
                    }
                }
                break;
            default:
                {
                    path = cDownloadInfo.getPathUrl(false, name);
                }
                break;
        }
        return path;
    }

    void OnApplicationQuit()
    {
    }

    void OnDestroy()
    {
        MyDebug.Log("game main on destroyed");

    }

    // Update is called once per frame
    void Update()
    {

        TimeManager.Update();

        if (_update != null)
        {
            _update(UnityEngine.Time.deltaTime);
        }

        LocalResMgr.Instance.Update();

        deltaTime += UnityEngine.Time.unscaledDeltaTime;
        // 如果上次更新时间大于n秒，进行一次网络循环
        if (liveUpdateTime <= deltaTime)
        {
            _pinglongNotifyCounter += deltaTime;
            UpdateNetClient();

            deltaTime = 0;
        }

        UpdateBSNetClient();
    }

    void FixedUpdate()
    {
        frameStartRealtimeSinceStartup = UnityEngine.Time.realtimeSinceStartup;

        if (_fixedUpdate != null)
        {
            _fixedUpdate(UnityEngine.Time.fixedDeltaTime);
        }

        EffectManager.Update_Manual(UnityEngine.Time.fixedDeltaTime);
        AIObj.UpdateALL(UnityEngine.Time.fixedDeltaTime);

        checkTimeDelta += UnityEngine.Time.deltaTime;
        if (checkTimeDelta >= 2)
        {
            LoadModelToPool.DoCheck();
            checkTimeDelta = 0;
        }
    }

    public static float frameStartRealtimeSinceStartup
    {
        get;
        private set;
    }

    public static bool isFrameTimeout
    {
        get
        {
            return IsFrameTimeout(0);
        }
    }

    public static bool IsFrameTimeout(float time)
    {
        return UnityEngine.Time.realtimeSinceStartup >
            frameStartRealtimeSinceStartup + time;
    }

    /// <summary>
    /// 更新网络协议
    /// </summary>
    void LateUpdate()
    {
        if (_lateUpdate != null)
        {
            _lateUpdate(UnityEngine.Time.deltaTime);
        }

        if (_bsNetClient != null)
        {
            UpdateBSNetClient();

            if (_bsNetClient != null)
                _bsNetClient.EndSend();
        }
    }

    private void UpdateNetClient()
    {
        if (_netClient == null)
        {
            return;
        }

        if (_netClient.Connected)
        {
            if (_raisesConnectSuccessEvent == false
                && _onNetConnectError != null)
            {
                _onNetConnectError(0);
                _raisesConnectSuccessEvent = true;
            }

            UpdateRecvData();

            double ts = (DateTime.Now - _pingTime).TotalSeconds;

            if (ts > 15 && _pinglongNotifyCounter>5)
            {
                if (_PingLongNotify!=null)
                {
                    _PingLongNotify(true);
                }

                _pinglongNotifyCounter = 0;
            }

            if (ts > 25)
            {
                _isLongPing = true;
                _netClient.close();
            }
            else
            {
                _isLongPing = false;
            }
        }
        else if (_netClient.Connecting == false)
        {
            if (_raisesConnectSuccessEvent == false
                && _onNetConnectError != null)
            {
                _onNetConnectError(1);
            }

            if (_raisesConnectSuccessEvent)
            {
                if (_onNetClientDropped != null)
                    _onNetClientDropped();
                _raisesConnectSuccessEvent = false;
            }
        }
    }

    private void UpdateBSNetClient()
    {
        if (_bsNetClient == null)
        {
            return;
        }

        if (_bsNetClient.Connected)
        {
            if (_bsRaisesConnectSuccessEvent == false
                && _bsOnConnectSuccess != null)
            {
                _bsOnConnectSuccess(0);
                _bsRaisesConnectSuccessEvent = true;
            }

            BSUpdateRecvData();

            double ts = (DateTime.Now - _bsPingTime).TotalSeconds;

            if (ts > 15 && _pinglongNotifyCounter > 5)
            {
                if (_PingLongNotify != null)
                {
                    _PingLongNotify(true);
                }

                _pinglongNotifyCounter = 0;
            }

            if (ts > 25)
            {
                _bsIsLongPing = true;
                _bsNetClient.close();
            }
            else
            {
                _bsIsLongPing = false;
            }
        }
        else if (_bsNetClient.Connecting == false)
        {

            if (_bsRaisesConnectSuccessEvent == false
                && _bsOnConnectSuccess != null)
            {
                _bsOnConnectSuccess(1);
            }

            if (_bsRaisesConnectSuccessEvent)
            {
                if (_bsOnNetClientDroped != null)
                    _bsOnNetClientDroped();
                _bsRaisesConnectSuccessEvent = false;
            }
        }
    }

    private void UpdateRecvData()
    {
        if (_netClient == null)
        {
            return;
        }

        byte[] recvData = _netClient.recvData();
        while (recvData != null)
        {
            if (_onRecvData != null)
            {
                _onRecvData(recvData);
            }
            if (_netClient == null) return;
            recvData = _netClient.recvData();
        }
    }

    private void BSUpdateRecvData()
    {
        byte[] recvData = _bsNetClient.recvData();
        while (recvData != null)
        {
            if (_bsOnRecvData != null)
            {
                _bsOnRecvData(recvData);
            }

            recvData = _bsNetClient.recvData();
        }
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            if (SysOpenCallEvent.OnApplicationPauseEvent != null)
            {
                SysOpenCallEvent.OnApplicationPauseEvent(true);
            }

            MyDebug.Log("游戏暂停 一切停止");

        }
        else
        {
            MyDebug.Log("游戏开始  万物生机");
        }
    }


    #region 联机相关
    /// <summary>
    /// 启动连接
    /// </summary>
    public static void StartNetWork(string hostName, int port)
    {
        if (_netClient != null)
        {
            StopNetWork();
        }


        NetProcess.AddCallback_CS2C((byte)CS2CProtocol.CS2C_Ping, NetProcess.onPing);
        NetProcess.AddCallback_CS2C((byte)CS2CProtocol.CS2C_Proxy, NetProcess.onProxy);
        NetProcess.AddCallback_CS2C((byte)CS2CProtocol.CS2C_GameStatus, NetProcess.onGameStatus);

        _serverProtocolSerial = 1;
        _clientProtocolSerial = 0;

        _pingTime = System.DateTime.Now;

        _onRecvData += NetProcess.onRecvData;
        _netClient = new NetClient(hostName, port);
    }

    /// <summary>
    /// 关闭连接
    /// </summary>
    public static void StopNetWork()
    {

        NetProcess.RemoveCallback_CS2C((byte)CS2CProtocol.CS2C_Ping, NetProcess.onPing);
        NetProcess.RemoveCallback_CS2C((byte)CS2CProtocol.CS2C_Proxy, NetProcess.onProxy);
        NetProcess.RemoveCallback_CS2C((byte)CS2CProtocol.CS2C_GameStatus, NetProcess.onGameStatus);


        _serverProtocolSerial = 1;
        _clientProtocolSerial = 0;

        _pingTime = System.DateTime.Now;

        _onRecvData -= NetProcess.onRecvData;
        if (_netClient != null)
        {
            _netClient.close();
            _netClient = null;
            _raisesConnectSuccessEvent = false;
        }
    }


    /// <summary>
    /// 启动ｂｓ连接
    /// </summary>
    public static void StartBSNetWork(string hostName, int port)
    {
        if (_bsNetClient != null)
        {
            StopBSNetWork();
        }

        NetProcessBS.AddCallback_BS2C((byte)BS2CProtocol.BS2C_Ping, NetProcessBS.onPing);

        _bsPingTime = System.DateTime.Now;

        _bsOnRecvData += NetProcessBS.onRecvData;

        _bsNetClient = new NetClientNoBlock(hostName, port);
    }

    /// <summary>
    /// 关闭ｂｓ连接
    /// </summary>
    public static void StopBSNetWork()
    {

        NetProcessBS.RemoveCallback_BS2C((byte)BS2CProtocol.BS2C_Ping, NetProcessBS.onPing);

        _bsPingTime = System.DateTime.Now;
        _bsOnRecvData -= NetProcessBS.onRecvData;
        _bsRaisesConnectSuccessEvent = false;
        _bsOnConnectSuccess = null;
        _bsOnNetClientDroped = null;
        if (_bsNetClient != null)
        {
            _bsNetClient.close();
            _bsNetClient = null;
        }
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    /// <param name="data">数据包</param>
    public static bool Send(byte[] data)
    {
        if (IsOffline())
        {
            return false;
        }

        bool result = _netClient.sendData(data);
        return result;
    }

    /// <summary>
    /// 是否离线
    /// </summary>
    public static bool IsOffline()
    {
        if (_netClient == null)
        {
            return true;
        }
        return (_netClient.Connected == false);
    }

    /// <summary>
    /// 是否正在连接中
    /// </summary>
    public static bool IsConnecting()
    {
        if (_netClient == null)
        {
            return false;
        }
        return _netClient.Connecting;
    }

    /// <summary>
    /// 是否已连接
    /// </summary>
    public static bool IsConnected()
    {
        if (_netClient == null)
        { return false; }
        return _netClient.Connected;
    }

    public static bool IsBsConnected()
    {
        if (_bsNetClient == null)
        { return false; }
        return _bsNetClient.Connected;
    }

    /// <summary>
    /// 是否长链接等待超时
    /// </summary>
    public static bool IsLongPing()
    {
        return _isLongPing;
    }

    /// <summary>
    /// 重新连接
    /// </summary>
    public static bool Reconnect()
    {
        if (_netClient == null)
            return false;
        _pingTime = System.DateTime.Now;
        _isLongPing = false;
        _raisesConnectSuccessEvent = false;
        _serverProtocolSerial = 1;
        _clientProtocolSerial = 0;
        return _netClient.reconnect();
    }
    #endregion



    #region 核心逻辑相关

    public void OnDLLLoadFinished(ResourceLoader resLoader)
    {

        WWW rl = resLoader.www;
        _dll = rl.bytes;

        if (rl.url.EndsWith(".bytes"))
        {
            string resVersion = "1.98.99";
            ResourcesVersion.DecodeDll(_dll, resVersion);
        }

        _dllLoad = true;

        if (_pdbLoad)
            StartGameMain_DLL();
    }

    float checkTimeDelta = 0;
    float liveUpdateTime = 0.1f;


    public static System.Diagnostics.Stopwatch _watch = new System.Diagnostics.Stopwatch();
    public static void StartWatch()
    {
        _watch.Reset();
        _watch.Start();
        MyDebug.Log("watch begin");
        MyDebug.Log(string.Format("start : {0}", _watch.ElapsedMilliseconds));

    }

    public static void StopWatch()
    {
        _watch.Stop();
        MyDebug.Log(string.Format("start : {0}", _watch.ElapsedMilliseconds));
        MyDebug.Log("watch end");
    }

    public class Logger : CLRSharp.ICLRSharp_Logger
    {
        public void Log(string str) {
            UnityEngine.Debug.Log(str);
        }
        public void Log_Error(string str) {
            UnityEngine.Debug.LogError(str);
        }
        public void Log_Warning(string str) {
            UnityEngine.Debug.LogWarning(str);
        }
    }
    public void StartGameMain_DLL()
    {
        WWWResourceManager.DestoryAllResourceLoader();

        _env = new CLRSharp.CLRSharp_Environment(new Logger());

        var isDebug = UnityEngine.Debug.isDebugBuild;

        MemoryStream fs = new MemoryStream(_dll);

        MemoryStream p = null;//pdb 暂时不进调试了


        bool useDll = true;
#if UNITY_IPHONE
        useDll = false;
#endif

# if UNITY_EDITOR
        useDll = false;
#endif

        if (useDll)
        {
            var dll = _dll;
            var pdb = _pdb;
            System.Reflection.Assembly ass = System.Reflection.Assembly.Load(dll);
            _env.AddSerachAssembly(ass);
        }
        else
        {

            _env.LoadModule(fs, p, new Mono.Cecil.Pdb.PdbReaderProvider());//这个是倒入内存文件（仅支持unity端）
        }


        MyDebug.Log("LoadModule HotFixCode.dll done.");

        _context = new CLRSharp.ThreadContext(_env);
        MyDebug.Log("Create ThreadContext for L#.");

        var typeSt = _env.GetType("GameMain.GameMain");
        var param = CLRSharp.MethodParamList.Make(_env.GetType(typeof(MonoBehaviour)));
        var method = typeSt.GetMethod("Start_CallFromUnity", param);
        MyDebug.Log("Start_CallFromUnity");
        method.Invoke(_context, param, this);
    }
    #endregion
}
