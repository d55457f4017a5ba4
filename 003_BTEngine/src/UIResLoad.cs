/*
 * Drives the startup loading screen as a state machine ticked by Update. A state usually sets
 * curLoadType to none as it starts its work, and a callback later sets the next state. The steps
 * run in order: network check, version check through ResourcesVersion, UI bundle preloading
 * through LocalResMgr, config tables through TableMgr, and finally the hand-off to LoginScene. The
 * preload is itself a chain of three counted batches, each started by the last callback of the
 * batch before. Meanwhile the progress fields move the slider toward a per-state target as
 * LocalResMgr's loading count drops.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UIResLoad : MonoBehaviour
{
    /// <summary>
    /// Start copies this to isGlobalGameLocal and, when it is set, switches the global run type to
    /// local.
    /// </summary>
    public bool isGameLocal;
    public enum eLoadType
        : int
    {
        /// <summary>
        /// 不加载
        /// </summary>
        none,

        /// <summary>
        /// Initial state, set by Start; it runs the network check.
        /// </summary>
        startGame,

        /// <summary>
        /// No video is played here; the state moves straight on to checkVersion.
        /// </summary>
        playCG,

        /// <summary>
        /// 检查版本更新
        /// </summary>
        checkVersion,

        /// <summary>
        /// 加载游戏必要资源
        /// </summary>
        loadRes,

        /// <summary>
        /// 加载游戏配置表
        /// </summary>
        loadStartCfg,
        /// <summary>
        /// Only shows text and sets the progress span while the tables keep reading;
        /// OnFileReadFinish moves on.
        /// </summary>
        loadconfig,

        /// <summary>
        /// 切换场景
        /// </summary>
        loadScene,

        /// <summary>
        /// Waiting state while ResourcesVersion works; Update only refreshes the download text.
        /// </summary>
        loadingUpdateRes,
    }

    /// <summary>
    /// 网络连接提示
    /// </summary>
    public GameObject netBack;
    
    public UISlider sliderJingDu;
    public UILabel texResVersion;
    public UILabel texGameVersion;
    public UILabel tex_updateRes;
    public UILabel txt_downloadprogress;
    /// <summary>
    /// Bundles of the last batch still awaited; onIconAtlasResCallBack counts it down.
    /// </summary>
    public static int dependicesCount = 0;
    /// <summary>
    /// Pending counts for the first and second preload batches.
    /// </summary>
    int preDependicesCount = 0;
    int preDependicesTextureCount = 0;

    /// <summary>
    /// Loaded bundle objects keyed by name; FillObjectParams reads them once the last batch
    /// completes.
    /// </summary>
    private Dictionary<string, UnityEngine.Object> preloadObjs = new Dictionary<string, UnityEngine.Object>();
    public static UIResLoad instance;
    private eLoadType curLoadType = eLoadType.none;
    private bool cgIsPlayEnd = false;
    bool resIsPLoadEnd = false;
    bool isLoadRes = false;

    public string resVersion
    {
        set
        {
            texResVersion.text = c_init_info.GetValue("cstr_login_assetsVersion", "ResourcesCode") + value;
        }
    }
    public string gameVersion
    {
        set
        {
            texGameVersion.text = c_init_info.GetValue("cstr_login_programVersion", "VersionCode") + value;
        }
    }

    UIFont loadFont(string fontname)
    {
        GameObject go = Resources.Load(fontname, typeof(GameObject)) as GameObject;
        if (go != null)
            return go.GetComponent<UIFont>();
        return null;
    }

    /// <summary>
    /// Fonts come from Resources rather than bundles, so they exist before any download. The screen
    /// is kept awake and the frame rate capped at 40 while loading.
    /// </summary>
    void Awake()
    {
        GlobalGameAtlas.muifonthurt = loadFont("uifonthurt");
        GlobalGameAtlas.mmsyh16 = loadFont("uifont16");
        GlobalGameAtlas.muifont1 = loadFont("uifont1");

        instance = this;

        texResVersion.text = string.Empty;
        texGameVersion.text = string.Empty;
        tex_updateRes.text = c_init_info.GetValue("cstr_login_CheckUpdate", "Checking resource updates");

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 40;
    }

    public static bool isGlobalGameLocal;
    // Use this for initialization
    void Start()
    {
        isGlobalGameLocal = isGameLocal;
        if (isGameLocal)
            GlobalVariable_Unity._runType = emRunType.rt_gamelocal;

        curLoadType = eLoadType.startGame;
        _progress = _lastProgress = 0;
        _progressTarget = 0;
    }

    void OnEnable()
    {
    }

    void _TickForUpdateRes()
    {
        tex_updateRes.enabled = true;
        if (txt_downloadprogress != null)
        {
            txt_downloadprogress.enabled = true;
            txt_downloadprogress.text = WWWResourceManager.GetCurTaskProgress().ToString("F2");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // LocalResMgr is updated every frame in every state, waiting ones included, before the
        // state switch runs.
        LocalResMgr.Instance.Update();

        switch (curLoadType)
        {
            case eLoadType.startGame:
                // Set to none before DetectionNet, which may set playCG at once on a LAN
                // connection; setting it afterwards would overwrite that.
                curLoadType = eLoadType.none;
                {
                    tex_updateRes.text = c_init_info.GetValue("cstr_login_StartGame", "#正在启动游戏");
                    DetectionNet();

                    {
                        _progressTarget = 0;
                    }
                }
                break;
            case eLoadType.playCG:
                {
                    tex_updateRes.text = c_init_info.GetValue("cstr_login_LoadingCG", "#正在加载CG动画");
                    {
                        curLoadType = eLoadType.checkVersion;

                        _progressTarget = 0.1f;
                    }
                }
                break;
            case eLoadType.checkVersion:
                curLoadType = eLoadType.loadingUpdateRes;
                {
                    tex_updateRes.text = c_init_info.GetValue("cstr_login_CheckUpdate", "#正在检测资源更新");
                    // Handlers are attached before Init, so events raised during Init reach them.
                    ResourcesVersion.VersionCheckEvent += VersionCheckEvent;
                    ResourcesVersion.VersionCheckTextEvent += VersionCheckTextEvent;
                    ResourcesVersion.VersionProgressEvent += VersionProgressEvent;
                    //资源检查完毕会触发VersionCheckEvent函数
                    ResourcesVersion.instance.Init();

                    _progress = _lastProgress = 0;
                    _progressTarget = 0f;
                }
                break;
            case eLoadType.loadingUpdateRes:
                _TickForUpdateRes();
                // Returns before the progress code, so the slider value written by
                // VersionProgressEvent is not overwritten.
                return;
            case eLoadType.loadRes:
                curLoadType = eLoadType.none;
                {
                    tex_updateRes.text = c_init_info.GetValue("cstr_login_LoadAssets", "#正在加载游戏必要资源");
                    LoadPreDependices();

                    _progress = _lastProgress = 0;
                    _progressTarget = 0.15f;
                }
                break;
            case eLoadType.loadStartCfg:
                {
                    curLoadType = eLoadType.none;
                    tex_updateRes.text = c_init_info.GetValue("cstr_login_LoadGameSetting", "#正在加载游戏配置表");
                    // The instance is not kept; only the static finish events subscribed below
                    // carry the flow forward.
                    TableMgr mgr = new TableMgr();
                    TableMgr.OnFileReadFinish += OnFileReadFinish;
                    TableMgr.OnLoadStartCfgFinish += OnStartCfgFinish;

                    _progress = _lastProgress = 0.15f;
                    _progressTarget = 0.17f;
                }
                break;
            case eLoadType.loadconfig:
                tex_updateRes.text = c_init_info.GetValue("cstr_login_LoadGameSetting", "正在加载游戏配置表");
                curLoadType = eLoadType.none;

                _progress = _lastProgress = 0.17f;
                _progressTarget = 0.95f;
                break;
            case eLoadType.loadScene:
                curLoadType = eLoadType.none;
                LoadLevel();

                _progress = _progressTarget = 1;
                break;
        }
        // Interpolates within the span from _lastProgress to _progressTarget by the share of the
        // peak loading count that has finished. For a span of 0 to 0.15, a peak of 4 and one load
        // left, factor is 0.25 and progress is 0.1125. With nothing loading, factor is 0.99, so
        // only 1% of the span shows unless the clamp below keeps a higher earlier value.
        if (_progress < _progressTarget)
        {
            // _startCount only ever grows, so it holds the highest loading count seen since
            // startup.
            _startCount = (LocalResMgr.Instance.loadingCount > _startCount) ? LocalResMgr.Instance.loadingCount : _startCount;
            float factor = 0f;
            if (LocalResMgr.Instance.loadingCount == 0)
            {
                factor = 0.99f;
            }
            else
            {
                factor = LocalResMgr.Instance.loadingCount * 1.0f / _startCount;
            }
            if (factor >= 1)
            {
                factor = 0.99f;
            }
            _progress = _lastProgress + (_progressTarget - _lastProgress) * (1 - factor);
        }
        if (_progress > 1f)
        {
            _progress = 1f;
        }
        if (_progress < 0f)
        {
            _progress = 0f;
        }
        // The bar never moves backward, even when a state resets _progress to a lower value.
        if (_progress < _tmpProgress)
        {
            _progress = _tmpProgress;
        }
        _tmpProgress = _progress;
        sliderJingDu.value = _progress;
    }

    /// <summary>
    /// Value shown this frame.
    /// </summary>
    private float _progress = 0;
    /// <summary>
    /// Value shown last frame, which is the floor for the next.
    /// </summary>
    private float _tmpProgress = 0;
    /// <summary>
    /// Start of the current state's span.
    /// </summary>
    private float _lastProgress = 0;
    private float _progressTarget = 0;
    /// <summary>
    /// Peak loading count, used as the divisor for the share done.
    /// </summary>
    private float _startCount = 0;

    /// <summary>
    /// A LAN connection moves straight on, a cellular link asks first, and no network shows a box
    /// whose handler quits.
    /// </summary>
    void DetectionNet()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                {
                    //消息盒子提示
                    LoginMessageBox.SetBoxMsg(c_init_info.GetValue("cstr_login_UnconnectedNetwork", "未能连接网络"), OnClickNotReachable);
                    break;
                }
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                {
                    //消息盒子 提示是否加载运营商网络下继续加载
                    LoginMessageBox.SetBoxMsg(c_init_info.GetValue("cstr_login_cellularConnection", "当前为数据连接网络"), OnClickReachableViaCarrierDataNetwork);
                    break;
                }
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                {
                    curLoadType = eLoadType.playCG;
                    break;
                }
        }

    }
    /// <summary>
    /// Both answers quit the application.
    /// </summary>
    void OnClickNotReachable(bool flag)
    {
        if (flag)
        {
            Application.Quit();

        }
        else
        {
            Application.Quit();
        }
    }
    /// <summary>
    /// Confirming continues to playCG; declining quits.
    /// </summary>
    void OnClickReachableViaCarrierDataNetwork(bool flag)
    {
        if (flag)
        {
            //加载CG
            curLoadType = eLoadType.playCG;
        }
        else
        {
            Application.Quit();
        }
    }
    void PlayCGEvent(bool flag)
    {
        if (flag)
        {
            cgIsPlayEnd = true;
        }
    }
    void VersionProgressEvent(float val)
    {
        tex_updateRes.text = c_init_info.GetValue("cstr_login_Updating", "更新中");

        sliderJingDu.value = val;
    }

    /// <summary>
    /// Only a true result moves on to loadRes. All three handlers are detached either way, so a
    /// false result leaves the screen in loadingUpdateRes.
    /// </summary>
    void VersionCheckEvent(bool flag)
    {
        if (flag)
        {
            if (txt_downloadprogress != null)
            {
                txt_downloadprogress.enabled = false;
            }
            curLoadType = eLoadType.loadRes;
        }
        ResourcesVersion.VersionCheckEvent -= VersionCheckEvent;
        ResourcesVersion.VersionCheckTextEvent -= VersionCheckTextEvent;
        ResourcesVersion.VersionProgressEvent -= VersionProgressEvent;
    }
    void VersionCheckTextEvent(string text)
    {
    }
    void OnStartCfgFinish()
    {
        curLoadType = eLoadType.loadconfig;
        TableMgr.OnLoadStartCfgFinish -= OnStartCfgFinish;
    }
    /// <summary>
    /// All tables are read; the loadScene state then calls LoadLevel.
    /// </summary>
    void OnFileReadFinish()
    {
        resIsPLoadEnd = true;
        curLoadType = eLoadType.loadScene;
        TableMgr.OnFileReadFinish -= OnFileReadFinish;
    }
    /// <summary>
    /// Only sets LoginScene's scene type, and only once the tables have finished.
    /// </summary>
    void LoadLevel()
    {
        if (resIsPLoadEnd == true)
        {
            LoginScene.mSceneType = LoginScene.eLoadSceneType.startLogin;
        }
    }
    /// <summary>
    /// First preload batch; its callback starts the texture batch when the count reaches zero.
    /// </summary>
    void LoadPreDependices()
    {
        string[] arr = {
            "UI/dependices/0000.Unity3D",
        };
        preDependicesCount = arr.Length;
        for (int i = 0; i < arr.Length; i++)
            LocalResMgr.Instance.GetLocalResource(instance, arr[i], Path.GetFileNameWithoutExtension(arr[i]), onPreDependicesCallBack, eResourceType.t_gameobject);
    }

    /// <summary>
    /// Second batch, the texture bundles; with bUnload true the same paths are discarded instead.
    /// When LocalResMgr uses runtime resources the batch is skipped: a load goes straight to
    /// LoadDependices and an unload does nothing.
    /// </summary>
    void LoadAtlasTextures(bool bUnload)
    {
        if (LocalResMgr.ms_UsingRuntimeRes)
        {
            if (!bUnload)
                LoadDependices();
            return;
        }

        string[] arr = {
            "UI/dependices/tex_uiGameEnd.Unity3D",                
            "UI/dependices/tex_uicommon3_Atlas.Unity3D",
            "UI/dependices/tex_uiitemicon.Unity3D",							
        };
        preDependicesTextureCount = arr.Length;
        for (int i = 0; i < arr.Length; i++)
        {
            if (bUnload)
                LocalResMgr.Instance.DiscardWWW(instance, arr[i]);
            else
                LocalResMgr.Instance.GetLocalResource(instance, arr[i], Path.GetFileNameWithoutExtension(arr[i]), OnAtlasTexturesLoaded, eResourceType.t_texture);
        }
    }
    void OnAtlasTexturesLoaded(string path, string itname, UnityEngine.Object obj, object custom)
    {
        // Counted before the null check, so a failed texture still counts; but if the last
        // callback is the failed one, it returns before LoadDependices.
        preDependicesTextureCount--;
        if (obj == null)
        {
            MyDebug.LogError("load item atlas error! " + itname);
            return;
        }
        if (preDependicesTextureCount == 0)
        {
            LoadDependices();
        }
    }
    public void onPreDependicesCallBack(string path, string itname, UnityEngine.Object obj, object custom)
    {
        GameObject go = obj as GameObject;
        // A failed load returns before the count drops, so the count never reaches zero and the
        // chain halts.
        if (go == null)
        {
            MyDebug.LogError("load item atlas error! " + itname);
            return;
        }
        preloadObjs[itname] = obj;
        preDependicesCount--;
        if (preDependicesCount == 0)
        {
            LoadAtlasTextures(false);
        }
    }
    /// <summary>
    /// Third batch, the atlas and font bundles; the same four are requested in either run type.
    /// </summary>
    public void LoadDependices()
    {
        string[] arr;
        if (GlobalVariable_Unity._runType != emRunType.rt_gamelocal)
        {
            arr = new string[]{
                            "UI/dependices/atl_uiGameEnd.Unity3D",
							"UI/dependices/uicommon3_Atlas.Unity3D",    
							"UI/dependices/uiitemicon.Unity3D",    
                            "UI/dependices/fontBattle.Unity3D",
                        };
        }
        else
        {
            arr = new string[]{
                            "UI/dependices/atl_uiGameEnd.Unity3D",
							"UI/dependices/uicommon3_Atlas.Unity3D",    
							"UI/dependices/uiitemicon.Unity3D",    
                            "UI/dependices/fontBattle.Unity3D",
                        };
        }
        dependicesCount = arr.Length;
        for (int i = 0; i < arr.Length; i++)
            LocalResMgr.Instance.GetLocalResource(instance, arr[i], Path.GetFileNameWithoutExtension(arr[i]), onIconAtlasResCallBack, eResourceType.t_gameobject);
    }

    /// <summary>
    /// Stores the component of each known bundle name in GlobalGameAtlas; other names, including
    /// the first batch's, are ignored.
    /// </summary>
    void FillObjectParams(string itname, UnityEngine.Object obj)
    {
        GameObject go = obj as GameObject;
        switch (itname)
        {
            case "uicommon3_Atlas":
                GlobalGameAtlas.mCom2Atlas = go.GetComponent<UIAtlas>();
                if (GlobalGameAtlas.mCom2Atlas == null)
                    UnityEngine.Debug.LogError("GlobalGameAtlas.uicommon2_Atlas null");
                break;
            case "fontBattle":
                GlobalGameAtlas.mfontBattle = go.GetComponent<UIFont>();
                if (GlobalGameAtlas.mfontBattle == null)
                    UnityEngine.Debug.LogError("GlobalGameAtlas.fontBattle null");
                break;
            case "uiitemicon":
                GlobalGameAtlas.mItemIconAtlas = go.GetComponent<UIAtlas>();
                if (GlobalGameAtlas.mItemIconAtlas == null)
                    UnityEngine.Debug.LogError("GlobalGameAtlas.mItemIconAtlas null");
                break;
        }
    }

    public void onIconAtlasResCallBack(string path, string itname, UnityEngine.Object obj, object custom)
    {
        GameObject go = obj as GameObject;
        if (go == null)
        {
            MyDebug.LogError("load item atlas error! " + itname);
            return;
        }

        UIAtlas com = go.GetComponent<UIAtlas>();
        if (com != null)
        {
            // Registers the atlas under its bundle path without extension: path
            // "UI/dependices/uiitemicon.Unity3D" with itname "uiitemicon" gives
            // "UI/dependices/uiitemicon".
            UISprite.AddDynamicAtlas(Path.GetDirectoryName(path) + "/" + itname, com);
        }

        preloadObjs[itname] = obj;
        dependicesCount--;
        if (dependicesCount == 0)
        {
            foreach (var p in preloadObjs)
            {
                FillObjectParams(p.Key, p.Value);
            }

            // The next state is set, then the second batch's texture bundles are discarded.
            curLoadType = eLoadType.loadStartCfg;
            LoadAtlasTextures(true);
        }
    }
}
