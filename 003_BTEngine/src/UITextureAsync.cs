/*
 * Shows a texture on a UITexture by resource name, loading it in the background through
 * LocalResMgr. Setting resName releases the old resource, then clears the image, reuses a cached
 * texture, or hides the widget and requests a load. OnLoadResComplete sets and shows the result
 * and, for buffered instances, caches it in a static dictionary shared by all instances. Buffered
 * instances never release, so cached textures stay loaded, while others release on every name
 * change and on destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using RaldaVel;

/// <summary>
/// 能对象池化并延期卸载资源；也可以描述卸载资源
/// </summary>
public class UITextureAsync : MonoBehaviour 
{
	#region =================================== 变量声明 ===================================

	/// <summary>
	/// 是否常驻对象
	/// </summary>
	public	bool		mIsUseBuffer;

	/// <summary>
	/// 贴图变化的时候，UITexture同时改变大小
	/// </summary>
	public	bool		mIsChangeWidget;

	public	UITexture	mUITexture;

	/// <summary>
	/// 资源名字
	/// </summary>
	[System.NonSerialized]
	private string		mResName;

	/// <summary>
	/// 该贴图真正的路径
	/// </summary>
	[System.NonSerialized]
	private string		mResPath;

	public VoidDelegate<UITextureAsync> onSetTextureFinish;

	#endregion
	//========================public method==========================
	#region =================================== 公开属性 ===================================

	public UITexture uiTexture
	{
		get
		{
			if (mUITexture == null)
			{
				return mUITexture = GetComponent<UITexture>();
			}
			else
			{
				return mUITexture;
			}
		}
	}


	public void SetResName(string resname, bool ischangewidget)
	{
		mIsChangeWidget = ischangewidget;
		resName = resname;
	}
	#endregion
	
	#region =================================== MonoBehaviour  ===================================
	
	private void Awake()
	{
		// With no name set, any texture already on the widget is cleared, so nothing stale shows
		// before a load.
		if (string.IsNullOrEmpty(mResName))
		{
			SetMainTexture(null);
		}
	}
	
	private void Reset()
	{
		// Reset runs when the component is added or reset in the editor, and fills in the widget
		// reference.
		mUITexture = GetComponent<UITexture>();
	}
	#endregion
	
	#region =================================== 加载和释放 ===================================

	/// <summary>
	/// 存储ref的缓存
	/// </summary>
	private static Dictionary<string, Texture> mPersistenceData = new Dictionary<string, Texture>();

	/// <summary>
	/// 资源读取路径以及后续命名格式
	/// {0}用名字填入
	/// </summary>
	public static string mResDirectory = "Texture/{0}.Unity3D";

	/// <summary>
	/// 读取资源真实计算 暂时无用
	/// </summary>
	private static int mLoadRefCount = 0;

	/// <summary>
	/// 加载对象
	/// </summary>
	private static object GetLoadObj()
	{
        // The same owner object is passed to every load and discard in this class.
        return Main.instance;
	}

	public string resName
	{
		get
		{
			return mResName;
		}
		set
		{
			// Setting the same name again does nothing, so there is no duplicate load or release.
			if (!string.Equals(mResName, value))
			{
				TryReleaseRes();

				if (string.IsNullOrEmpty(mResName = value))
				{
					SetMainTexture(null);
					return;
				}
				else
				{
					if (mIsUseBuffer && mPersistenceData.ContainsKey(mResName))
					{
						Texture tempres = mPersistenceData[mResName];
						if (tempres == null)
						{
							MyDebug.LogError("存储的资源已被释放");
						}
						SetMainTexture(tempres);
						return;
					}
					else
					{
						mLoadRefCount++;

						// With the default format, a name of Icon01 gives the path
						// Texture/Icon01.Unity3D.
						mResPath = string.Format(mResDirectory, mResName);
						if (mUITexture != null)
						{
                            // The widget stays hidden until the loaded texture is assigned, so the
                            // previous image is not visible during the load.
                            mUITexture.enabled = false;
						}

                        // The instance ID passed as custom data lets the callback ignore results
                        // meant for other instances.
                        LocalResMgr.Instance.GetLocalResource(GetLoadObj(), mResPath, mResName,
                        OnLoadResComplete, eResourceType.t_texture, eOrder.o_ui, GetInstanceID());
					}
				}
			}
		}
	}

	private void SetMainTexture(Texture res)
	{
		if (mUITexture == null)
		{
			mUITexture = GetComponent<UITexture>();
		}
		
		if (mUITexture != null)
		{
			if (res == null)
			{
				mUITexture.mainTexture = null;
			}
			else
			{
				// A texture that arrives for a name other than the current one is not assigned,
				// though the widget is still resized to it when mIsChangeWidget is set.
				if (string.Equals(res.name, mResName))
				{
					mUITexture.mainTexture = res;
				}

				if (mIsChangeWidget)
				{
					mUITexture.width = res.width;
					mUITexture.height = res.height;
				}
			}
			
			// 能手动卸载资源
			if (onSetTextureFinish != null)
			{
				onSetTextureFinish(this);
			}
		}
	}

	private void OnDestroy()
	{
        TryReleaseRes();
	}

	private void TryReleaseRes()
	{
		if (mIsUseBuffer)
		{
			return;
		}

		if (!string.IsNullOrEmpty(mResName))
		{
			mLoadRefCount--;
			LocalResMgr.Instance.DiscardUsage(GetLoadObj(), mResPath, null);

			// Clearing both names makes OnLoadResComplete drop any load that finishes after this
			// release.
			mResName = mResPath = string.Empty;
		}
	}

    private void OnLoadResComplete(string resPath, string resName, UnityEngine.Object obj, object custom)
    {
		if (!object.Equals(GetInstanceID (), custom))
		{   
			return;
		}
		if(mResName==string.Empty && mResPath==string.Empty)
		{
			return;
		}
		if (obj == null)
		{
			MyDebug.LogError("加载失败, obj == null: " + resPath);
			return;
		}

        Texture mTemRes = obj as Texture;
		if (mTemRes == null)
		{
			MyDebug.LogError("加载的资源转换出问题: " + resPath);
			// A loaded object that is not a Texture has its usage given back at once by buffered
			// instances, since nothing will hold it; others give it back on release.
			if (mIsUseBuffer)
			{
				mLoadRefCount--;
				LocalResMgr.Instance.DiscardUsage(GetLoadObj(), resPath, null);
			}
			return;
		}

		if (string.Equals(resName, mResName))			// a load for a name since replaced is not shown
		{
			SetMainTexture(obj as Texture);		// 设置贴图
			
			if (mUITexture != null)						// 设置完贴图后再显示
			{
	            mUITexture.enabled = true;
			}
		}

		if (mIsUseBuffer)									// 常驻对象，缓存贴图。
		{
			// The first texture cached under a name is kept, and later loads do not replace it.
			if (!mPersistenceData.ContainsKey(resName))
			{
				mPersistenceData.Add(resName, (mTemRes as Texture));
			}
		}
    }
	#endregion

	#region =================================== 窗口关闭回调 ===================================

	/// <summary>
	/// 物品ICON卸载， 缓存卸载中问题，来回打开界面，会让贴图卸载情况下，还在赋值使用，贴图就不是原理的材质，使用会报错
	/// </summary>
	private class DiscardUsagePath
	{
		/// <summary>
		/// 要卸载的贴图路径
		/// </summary>
		public string mResPath;

		/// <summary>
		/// 定时卸载
		/// </summary>
		public TimeManager.Node mTimer = new TimeManager.Node();

		/// <summary>
		/// 命名构造
		/// </summary>
		public DiscardUsagePath()
		{
			mTimer.onCall = OnTimer;
		}

		/// <summary>
		/// 定时读取
		/// </summary>
		/// <returns></returns>
		public float OnTimer()
		{
			LocalResMgr.Instance.DiscardUsage(GetLoadObj(), mResPath, null);

			ObjectPool.Recycle(this);

			return -1;
		}

		/// <summary>
		/// 开始卸载贴图 自身销毁之后 卸载缓存
		/// </summary>
		/// <param name="path">要卸载的贴图</param>
		public static void BeginDiscardUsage(string path)
		{
			// A pooled helper gives back a texture path's usage after a timer started with 1f.
			// OnTimer then discards the usage and returns the helper to the pool.
			DiscardUsagePath tempIcon = ObjectPool.Allot<DiscardUsagePath>();
			tempIcon.mResPath = path;
			tempIcon.mTimer.Begin(1f);
		}
	}
	#endregion
}
