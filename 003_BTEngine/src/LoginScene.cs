/*
 * Runs the login scene. Awake reads two saved flags through c_savefile, registers the static
 * instance, looks up two cameras by name and finds the two launch textures; Start then loads those
 * textures and shows the UI group for the static scene type. Setting mSceneType while an instance
 * exists switches at once which of the version-check root, the login root and the
 * DontDestroyOnLoad object are active. LoadScence stores its flags in statics and reloads level 0,
 * so the next Awake and Start read them. OnDestroy clears the camera statics so that a reloaded
 * scene looks the cameras up again.
 */
using DG.Tweening;
using RaldaVel;
using UnityEngine;

public class LoginScene : MonoBehaviour
{
    /// <summary>
    /// Values are read by ShowSceneUI; the static starts at versionCheck.
    /// </summary>
    public enum eLoadSceneType
    {
        versionCheck = 0,
        startLogin,
        showLogin,
    }

    public bool isCheckRes;//是否检查资源
    public bool isOpenZoreScence=true;
    public Transform mBack;
    public Transform mStatic;

    public static LoginScene instance;
    public GameObject DontDestroyOnLoad;
    public GameObject mUIVersionCheckRoot;
    public GameObject mUILoginRoot;
    public GameObject mmeishu;

    public GameObject UILaunchBackground2D;

    public GameObject mGenerialUpAndLogin;
    /// <summary>
    /// Kept across the reload started by LoadScence. Start copies it into isCheckRes only when it
    /// is true, so false never overrides the saved setting.
    /// </summary>
    private static bool tmpCheckRes;//是否检查资源
    /// <summary>
    /// Set by LoadScence before the reload; the next Awake destroys the DontDestroyOnLoad object
    /// when it is true.
    /// </summary>
    private static bool isDeleteDontDestroyOnLoad = false;//是否删除DontDestroyOnLoad对象
    private UITexture backmask;
    private UITexture launchbg;


    private static eLoadSceneType _mSceneType;
    /// <summary>
    /// 加载场景类型 var:0:版本检查 1:开始登陆 2:请求登陆
    /// </summary>
    public static eLoadSceneType mSceneType
    {
        get
        {
            return _mSceneType;
        }
        // The instance check lets the type be set while no scene object exists; Start applies it
        // later.
        set
        {
            _mSceneType = value;
            if (LoginScene.instance != null)
            {
                LoginScene.instance.ShowSceneUI(_mSceneType);
            }
        }
    }
    //加载登录场景结束
    public static VoidDelegate OnLoadLoginScenceFinish = null;

    void Awake()
    {
        // Runs before the field is reassigned below, so it destroys the object assigned in the
        // inspector.
        if (isDeleteDontDestroyOnLoad)
        {
            UnityEngine.Object.Destroy(DontDestroyOnLoad);
        }
        // The saved values default to 0 and 1, so with no saved entries isCheckRes is false and
        // isOpenZoreScence is true.
        this.isCheckRes = c_savefile.instance.GetInt("LoginScene.isCheckRes", 0) == 1;
        this.isOpenZoreScence = c_savefile.instance.GetInt("LoginScene.isOpenZoreScence", 1) == 1;
        LoginScene.instance = this;
        // A surviving DontDestroyGameObject replaces the inspector reference, so ShowSceneUI
        // toggles the surviving object.
        if (DontDestroyGameObject.instance != null)
        {
            DontDestroyOnLoad = DontDestroyGameObject.instance.gameObject;
        }
        SceneCameraControl.SetSceneBasicShow(false);

        mmeishu.SetActive(true);

        // The lookup runs only while the static is null, and OnDestroy nulls it. GameObject.Find
        // returns only active objects, so the named camera must be active when the scene loads.
        if (LoginScene.ms_xuanren == null)
        {
            LoginScene.ms_xuanren = GameObject.Find("SelectRoleCamera");
            LoginScene.ms_xuanren.SetActive(false);
        }

        if (LoginScene.ms_denglu == null)
        {
            LoginScene.ms_denglu = GameObject.Find("LoginCamera");
            LoginScene.ms_denglu.SetActive(true);
        }
        // Both children must exist under UILaunchBackground2D; Start fills them with textures.
        backmask = UILaunchBackground2D.transform.FindChild("backmask").GetComponent<UITexture>();
        launchbg = UILaunchBackground2D.transform.FindChild("launchbg").GetComponent<UITexture>();
    }


    void Start()
    {
        // Listeners run before the UI is shown. If they set mSceneType, the setter switches the UI
        // at once, and the call below shows it again.
        if (OnLoadLoginScenceFinish != null)
        {
            OnLoadLoginScenceFinish();
        }
        if (tmpCheckRes)
        {
            isCheckRes = tmpCheckRes;
        }
        //加载背景 底版
        LoadResourceTexture(launchbg, "LoadingTexture/img_loading");
        LoadResourceTexture(backmask, "LoadingTexture/img_loadingBg");
        // Applies whatever LoadScence or the setter left; on the first launch this is
        // versionCheck.
        ShowSceneUI(mSceneType);

    }

    void Update()
    {

    }
    /// <summary>
    /// versionCheck shows only the version-check root. startLogin keeps that root and also shows
    /// the DontDestroyOnLoad object. showLogin switches to the login root and keeps that object
    /// visible. Any other value changes nothing.
    /// </summary>
    public void ShowSceneUI(eLoadSceneType mSceneType)
    {

        switch (mSceneType)
        {
            case eLoadSceneType.versionCheck:
                this.mUILoginRoot.SetActive(false);
                this.DontDestroyOnLoad.SetActive(false);
                this.mUIVersionCheckRoot.SetActive(true);
                break;
            case eLoadSceneType.startLogin:
                this.mUILoginRoot.SetActive(false);
                this.mUIVersionCheckRoot.SetActive(true);
                this.DontDestroyOnLoad.SetActive(true);
                break;
            case eLoadSceneType.showLogin:
                this.mUIVersionCheckRoot.SetActive(false);
                this.mUILoginRoot.SetActive(true);
                this.DontDestroyOnLoad.SetActive(true);

                break;
            default:
                break;
        }
    }

    public void ShowStatic(bool flag)
    {
        if (mStatic != null)
        {
            mStatic.gameObject.SetActive(flag);
        }
    }
    public void ShowBack(bool flag)
    {
        if (mBack != null)
        {
            mBack.gameObject.SetActive(flag);
        }
    }
    /// <summary>
    /// Showing ms_xuanren hides mGenerialUpAndLogin, and hiding it shows that object.
    /// LoginScene.instance is used without a null check, so a live scene instance is required.
    /// </summary>
    public static void SetXuanren(bool show)
    {
        if (ms_xuanren != null)
        {
            ms_xuanren.SetActive(show);
        }


        if (LoginScene.instance.mGenerialUpAndLogin != null)
        {
            LoginScene.instance.mGenerialUpAndLogin.SetActive(!show);
        }
    }

    /// <summary>
    /// Does nothing when the camera was never found or has already been cleared.
    /// </summary>
    public static void Setdenglu(bool show)
    {
        if (ms_denglu == null)
        {
            return;
        }
        ms_denglu.SetActive(show);
    }

    public static GameObject ms_xuanren;
    public static GameObject ms_denglu;

    public static void Clear()
    {

    }

    /// <summary>
    /// Clearing the statics makes the next Awake search again instead of keeping references to
    /// objects destroyed with this scene.
    /// </summary>
    void OnDestroy()
    {
        LoginScene.ms_xuanren = null;
        LoginScene.ms_denglu = null;

    }

    ///<summary>
    ///加载场景
    ///<para>    var:_isCheckRes  是否检查服务器版本，数据更新 </para>
    ///<para>    var:_isDeleteDontDestroyOnLoad(是否删除DontDestroyOnLoad对象)</para>
    ///</summary>
    public static void LoadScence(bool _isCheckRes,bool _isDeleteDontDestroyOnLoad,string _scenceName)
    {
        Time.timeScale = 1.0f;
 
        LoginScene._mSceneType = eLoadSceneType.showLogin;
        LoginScene.isDeleteDontDestroyOnLoad = _isDeleteDontDestroyOnLoad;
        LoginScene.tmpCheckRes = _isCheckRes;
        SceneCameraControl.SetSceneBasicShow(false);
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Each time the application regains focus, the server version is refreshed.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == true)
        {
            ResourcesVersion.instance.RefreshServerVersion();
        }
    }

       /// <summary>
       /// Does nothing when either the widget or the resource is missing. Otherwise
       /// MakePixelPerfect resizes the widget to the texture's size.
       /// </summary>
       void LoadResourceTexture(UITexture uitex,string path)
        {
            Texture2D tex = Resources.Load<Texture2D>(path);
            if (null != uitex && tex != null) 
            {
                uitex.mainTexture = tex;
                uitex.MakePixelPerfect ();
            }
        }
    
}
