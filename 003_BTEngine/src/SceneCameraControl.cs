using UnityEngine;

public class SceneCameraControl : MonoBehaviour {


    /// <summary>
    /// 单例
    /// </summary>
    public static SceneCameraControl Instanse;

    /// <summary>
    /// 场景基本模型
    /// </summary>
    public GameObject mSceneBasic;

    /// <summary>
    /// 3DUI相机
    /// </summary>
    public GameObject m3DUICamera;

    /// <summary>
    /// 3D特效相机
    /// </summary>
    public GameObject m3DEffectCamera;

	public void Awake()
	{
		Instanse           =       this;
		mSceneBasic.SetActive(false);
		NGUITools.SetLayer(m3DEffectCamera ,LayerMask.NameToLayer("3DUI"));
	}

    // Use this for initialization
	void Start () 
	{
		
	}

    // Update is called once per frame
	void Update () 
	{
	
	}

    /// <summary>
    /// 设置舞台相机是否可见--也同时设置3DUICamera
    /// </summary>
    public static void SetSceneBasicShow(bool bshow)
    {
        if (DontDestroyGameObject.instance != null)
        {
            DontDestroyGameObject.instance.GetComponent<SceneCameraControl>().mSceneBasic.SetActive(bshow);

            DontDestroyGameObject.instance.GetComponent<SceneCameraControl>().m3DUICamera.SetActive(!bshow);

            DontDestroyGameObject.instance.GetComponent<SceneCameraControl>().m3DEffectCamera.SetActive(bshow);
        }
    }
}
