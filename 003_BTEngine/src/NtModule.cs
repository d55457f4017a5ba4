/*
 * Wraps a native Android class that handles login, payment, notifications and device queries, and
 * also starts TalkingData and keeps a per-key input callback registry. One instance survives scene
 * loads, and any later copy destroys itself in Awake. Each static wrapper of the Java class first
 * calls initializeClass, which loads the class once and keeps it in mModule. Asynchronous calls
 * pass the name of one of the handler methods below, such as _OnLogin or _OnBuyProduct. Those
 * handlers parse the JSON string they receive and raise the matching public event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NtModule : MonoBehaviour
{
	public delegate void PAccountChanged(string sessionID);
	public delegate void PBuyProduct(Json.JsonObject buyResult);
	public delegate void PDestroy();
	public delegate void PLogin(Json.JsonObject loginResult);
	public delegate void POnLoginOut();
	public delegate void PSwitchAccount();
	public string PayCallbackUrl;
	public GameObject[] setShows;
	public event NtModule.PDestroy onGameDestroy;
	public event NtModule.PLogin OnLoginResult;
	public event NtModule.PAccountChanged OnAccountChanged;
	public event NtModule.PBuyProduct OnBuyProduct;
	public event NtModule.PSwitchAccount OnSwitchAccount;
	public event NtModule.POnLoginOut OnLoginOut;
	/// <summary>
	/// Set in Start only when a TalkingData app id was found in the saved statistics-platform
	/// string.
	/// </summary>
	public bool UseingTalkingData;
	public static NtModule instance;
	public VoidDelegate onApplicationPause;
	/// <summary>
	/// Set when the native side calls OnNtApplicationLoaded; nothing here resets it.
	/// </summary>
	public bool initialized;
	/// <summary>
	/// Cached "Products" node from the last non-empty product-info reply; null until the first such
	/// reply arrives.
	/// </summary>
	private Json.JsonProperty mProducts;
	/// <summary>
	/// Loaded lazily by initializeClass and shared by all instances. Null means it is not loaded
	/// yet or loading failed, and some wrappers check for that to return a default.
	/// </summary>
	private static AndroidJavaClass mModule;
	private static AndroidJavaObject androidClipBoardObject;
	private static Dictionary<string, int> gc;
	private static Dictionary<string, int> gd;
	/// <summary>
	/// One entry per key, each holding the combined delegate of every handler registered for that
	/// key.
	/// </summary>
	private List<NtModule.ClickData> onClickCallList = new List<NtModule.ClickData>();
	/// <summary>
	/// Seconds left before Update activates setShows again; counts down once from 1.
	/// </summary>
	private float runUpdateTimeOpen = 1f;
	private static string TalkingDataAppId = string.Empty;

	private void Awake()
	{
		// A second copy still shows its own setShows objects, then removes itself so the first
		// instance stays the only one.
		if (NtModule.instance != null)
		{
			Extend.SetActives(this.setShows, true);
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			NtModule.instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			// Platform type 1 is the default when nothing is saved. Only other values load the
			// Java class here; otherwise it loads on the first wrapper call, such as the startup
			// call made from Start.
			int platformType = c_savefile.instance.GetInt("c_localverinfoeditor.platformType", 1);
			if (platformType != 1)
			{
				this.runUpdateTimeOpen = 1f;
				this._initializeClass();
			}
			Extend.SetActives(this.setShows, true);
		}
	}

	private void Start()
	{
		// Expected form is name:value pairs separated by semicolons. For example,
		// "other:1;TalkingData:abc" gives the app id "abc". The name match ignores case, and the
		// first matching pair wins.
		string statisticsPlatform = c_savefile.instance.GetString("c_localverinfoeditor.statisticsplatform", string.Empty);
		string[] platforms = statisticsPlatform.Split(new char[]
		{
			';'
		});
		for (int i = 0; i < platforms.Length; i++)
		{
			string text = platforms[i];
			string[] pair = text.Split(new char[]
			{
				':'
			});
			if (pair.Length >= 2 && pair[0].ToLower().Contains("talkingdata"))
			{
				NtModule.TalkingDataAppId = pair[1];
				break;
			}
		}
		// With no app id found, TalkingData is not started and UseingTalkingData stays false.
		if (!string.IsNullOrEmpty(NtModule.TalkingDataAppId))
		{
			TalkingDataGA.OnStart(NtModule.TalkingDataAppId, ResourcesVersion.authName);
			this.UseingTalkingData = true;
			MyDebug.Log("talkingdata OnStart:");
			MyDebug.Log("subplatName:" + ResourcesVersion.authName);
			MyDebug.LogError("当前电量: " + GameTool.GetBatteryLevel());
		}
		// Passes an empty option string to applicationStartup, which does nothing when the Java
		// class can't be loaded.
		this.startup(string.Empty);
	}

	private void OnDestroy()
	{
		if (this.onGameDestroy != null)
		{
			this.onGameDestroy();
		}
	}

	public void Update()
	{
		this.UpdateClickData();
		// The countdown runs once: on the frame it drops below zero it activates setShows, and
		// after that the positive check stops it.
		if (this.runUpdateTimeOpen > 0f)
		{
			this.runUpdateTimeOpen -= Time.deltaTime;
			if (this.runUpdateTimeOpen < 0f)
			{
				Extend.SetActives(this.setShows, true);
			}
		}
	}

	public static void QuitGame()
	{
		Application.Quit();
	}

	/// <summary>
	/// Handlers for a key that is already registered are combined into the existing entry, so one
	/// key press invokes all of them in registration order.
	/// </summary>
	public void addClickCall(KeyCode _key, TemplateVoidDelegate<KeyCode> _onCall)
	{
		for (int i = 0; i < this.onClickCallList.Count; i++)
		{
			if (this.onClickCallList[i].key == _key)
			{
				this.onClickCallList[i].onCall = (TemplateVoidDelegate<KeyCode>)Delegate.Combine(this.onClickCallList[i].onCall, _onCall);
				return;
			}
		}
		NtModule.ClickData item = new NtModule.ClickData
		{
			key = _key,
			onCall = _onCall
		};
		this.onClickCallList.Add(item);
	}

	/// <summary>
	/// Removes one handler and drops the key's entry once no handlers remain; keys that were never
	/// registered are ignored.
	/// </summary>
	public void removeClickCall(KeyCode _key, TemplateVoidDelegate<KeyCode> _onCall)
	{
		for (int i = 0; i < this.onClickCallList.Count; i++)
		{
			if (this.onClickCallList[i].key == _key)
			{
				this.onClickCallList[i].onCall = (TemplateVoidDelegate<KeyCode>)Delegate.Remove(this.onClickCallList[i].onCall, _onCall);
				if (this.onClickCallList[i].onCall == null)
				{
					this.onClickCallList.RemoveAt(i);
				}
				return;
			}
		}
	}

	/// <summary>
	/// Polled every frame from Update. Each registered key pressed this frame fires its handlers
	/// once, with that key as the argument.
	/// </summary>
	private void UpdateClickData()
	{
		if (this.onClickCallList.Count > 0)
		{
			for (int i = 0; i < this.onClickCallList.Count; i++)
			{
				if (Input.GetKeyDown(this.onClickCallList[i].key))
				{
					NtModule.ClickData clickData = this.onClickCallList[i];
					if (clickData.onCall != null)
					{
						MyDebug.LogError("点击: " + clickData.key);
						clickData.onCall(clickData.key);
					}
					else
					{
						MyDebug.LogError(clickData.key + ": clickData.onCall == null");
					}
				}
			}
		}
	}

	private void OnApplicationPause()
	{
		if (this.onApplicationPause != null)
		{
			this.onApplicationPause();
		}
	}

	public bool canMakePayments()
	{
		return NtModule.iapCanMakePayments();
	}

	/// <summary>
	/// Falls back to SystemInfo.deviceUniqueIdentifier when the native id is empty, which includes
	/// the case where the Java class isn't loaded. Returns an empty string if the native call
	/// throws.
	/// </summary>
	public string getImei()
	{
		string result;
		try
		{
			string text = NtModule.iapGetImei();
			if (text.Equals(string.Empty))
			{
				result = SystemInfo.deviceUniqueIdentifier;
			}
			else
			{
				result = NtModule.iapGetImei();
			}
		}
		catch (Exception exception)
		{
			MyDebug.LogError(exception.ToString());
			result = string.Empty;
		}
		return result;
	}

	/// <summary>
	/// authType and payType are updated only when both keys are present. payType is cast to byte,
	/// so 300 becomes 44. authName is updated on its own.
	/// </summary>
	public void UpdateRealAuthType(string json)
	{
		Json.JsonObject jsonObject = new Json.JsonObject(json);
		if (jsonObject["authType"] != null && jsonObject["payType"] != null)
		{
			int authType = Extend.ToInt(jsonObject["authType"].Value);
			byte payType = (byte)Extend.ToInt(jsonObject["payType"].Value);
			ResourcesVersion.authType = authType;
			ResourcesVersion.payType = payType;
		}
		if (jsonObject["authName"] != null)
		{
			string value = jsonObject["authName"].Value.ToString();
			ResourcesVersion.authName = value;
		}
	}

	/// <summary>
	/// Any exception from the native call yields an empty string.
	/// </summary>
	public string GetPlatformUserInfo()
	{
		string result;
		try
		{
			result = NtModule.iapGetPlatformUserInfo();
		}
		catch (Exception)
		{
			MyDebug.LogError("未找到android静态方法：iapGetPlatformUserInfo，返回空串");
			result = string.Empty;
		}
		return result;
	}

	/// <summary>
	/// Asynchronous: the reply arrives in _OnGetProductInfo, which caches it for Products.
	/// </summary>
	public void getProductInfo(string jsonString)
	{
		NtModule.iapGetProductInfo(jsonString, "_OnGetProductInfo");
	}

	public string getExternalPath()
	{
		return NtModule.iapGetExternalPath();
	}

	/// <summary>
	/// The return value only reports the native call's result. The purchase outcome is delivered to
	/// _OnBuyProduct and raised as OnBuyProduct.
	/// </summary>
	public bool buyProduct(string productID, string orderSerial)
	{
		return NtModule.iapBuyProduct(productID, orderSerial, "_OnBuyProduct");
	}

	public void finishOrder(string orderSerial)
	{
		NtModule.iapFinishOrder(orderSerial);
	}

	/// <summary>
	/// login, loginAnonymous and switchAccount all route their reply to _OnLogin, so OnLoginResult
	/// subscribers see all three. Exceptions here are logged, not rethrown.
	/// </summary>
	public void login(string options)
	{
		try
		{
			NtModule.authLogin(options, "_OnLogin");
		}
		catch (Exception exception)
		{
			Debug.LogError("not found method:_OnLogin " + exception.ToString());
		}
	}

	/// <summary>
	/// Returns true when the native call was made without throwing; the logout reply itself goes to
	/// _OnLoginOut.
	/// </summary>
	public bool loginOut(string options)
	{
		bool result;
		try
		{
			NtModule.authLoginout(options, "_OnLoginOut");
			result = true;
		}
		catch (Exception)
		{
			result = false;
		}
		return result;
	}

	public void loginAnonymous(string options)
	{
		NtModule.authLoginAnonymous(options, "_OnLogin");
	}

	public bool isLogined()
	{
		return NtModule.authIsLogined();
	}

	public void handleExtraData(string extraData)
	{
		NtModule.authHandleExtraData(extraData);
	}

	public bool isGuest()
	{
		return NtModule.authIsGuest();
	}

	public string getNickname()
	{
		return NtModule.authGetNickname();
	}

	public void enterPlatform()
	{
		NtModule.authEnterPlatform();
	}

	public void enterAppBBS()
	{
		NtModule.authEnterAppBBS();
	}

	public bool switchAccount(string options)
	{
		return NtModule.authSwitchAccount(options, "_OnLogin");
	}

	/// <summary>
	/// Returns false without touching the Java class when platformType is 1, the default.
	/// </summary>
	public bool isSwitchAccount()
	{
		int platformType = c_savefile.instance.GetInt("c_localverinfoeditor.platformType", 1);
		return platformType != 1 && NtModule.isAuthSwitchAccount();
	}

	public void roleCreated(int serverID)
	{
		NtModule.authRoleCreated(serverID);
	}

	public void logined(int serverID, long characterid)
	{
		NtModule.authLogined(serverID, characterid);
	}

	public void startup(string jsonOption)
	{
		NtModule.applicationStartup(jsonOption);
	}

	public void addNotification(string message, int timeSinceNow)
	{
		NtModule.addLocalNotification(message, timeSinceNow);
	}

	public void clearAllNotification()
	{
		NtModule.clearAllLocalNotification();
	}

	public void submitInfoToPlatform(int type, string jsonString)
	{
	}

	public bool showExitDialog()
	{
		return NtModule.showExit();
	}

	public void loadUrlBrowser(string url)
	{
	}

	/// <summary>
	/// Null until the first non-empty product-info reply; _getBuyPrice reads it.
	/// </summary>
	public Json.JsonProperty Products
	{
		get
		{
			return this.mProducts;
		}
	}

	/// <summary>
	/// Searches the cached Products items in order for a matching ProductID and parses that item's
	/// price text. For example, an item with ProductID "p1" and price "6" gives 6. Returns 0 when
	/// nothing is cached or no item matches.
	/// </summary>
	private float _getBuyPrice(string productid)
	{
		float result;
		if (this.Products == null)
		{
			result = 0f;
		}
		else
		{
			foreach (Json.JsonProperty current in this.Products.Items)
			{
				string value = current["ProductID"].Value;
				if (productid == value)
				{
					result = float.Parse(current["price"].Value);
					return result;
				}
			}
			result = 0f;
		}
		return result;
	}

	/// <summary>
	/// An empty reply leaves the previous cache as it was; otherwise the reply's "Products" node
	/// replaces it.
	/// </summary>
	private void _OnGetProductInfo(string jsonString)
	{
		if (jsonString != string.Empty)
		{
			Json.JsonObject jsonObject = new Json.JsonObject(jsonString);
			this.mProducts = jsonObject["Products"];
		}
	}

	/// <summary>
	/// Empty replies are dropped without raising OnBuyProduct.
	/// </summary>
	private void _OnBuyProduct(string jsonString)
	{
		if (jsonString != string.Empty)
		{
			Json.JsonObject jsonObject = new Json.JsonObject(jsonString);
			if (this.OnBuyProduct != null)
			{
				this.OnBuyProduct(jsonObject);
			}
		}
	}

	/// <summary>
	/// Each login, anonymous-login or switch-account reply is logged and parsed before
	/// OnLoginResult fires.
	/// </summary>
	private void _OnLogin(string jsonString)
	{
		MyDebug.LogError("收到SDK消息: " + jsonString);
		Json.JsonObject jsonObject = new Json.JsonObject(jsonString);
		if (this.OnLoginResult != null)
		{
			this.OnLoginResult(jsonObject);
		}
	}

	/// <summary>
	/// The payload is ignored; subscribers get no arguments.
	/// </summary>
	public void _OnSwitchAccount(string jsonString)
	{
		if (this.OnSwitchAccount != null)
		{
			this.OnSwitchAccount();
		}
	}

	public void _OnLoginOut(string jsonString)
	{
		if (this.OnLoginOut != null)
		{
			this.OnLoginOut();
		}
	}

	/// <summary>
	/// The session id is passed to subscribers unchanged.
	/// </summary>
	private void _OnAccountChanged(string sessionID)
	{
		Debug.Log(" === _OnAccountChanged " + sessionID);
		if (this.OnAccountChanged != null)
		{
			this.OnAccountChanged(sessionID);
		}
	}

	/// <summary>
	/// Only the exact text "true" quits; anything else, including null, is just logged.
	/// </summary>
	private void _OnExitShowed(string ret)
	{
		string text = ret;
		if (text != null)
		{
			if (text == "true")
			{
				this._OnExitGame(string.Empty);
			}
		}
		Debug.Log("_OnExitShowed: " + ret);
	}

	private void _OnExitGame(string ret)
	{
		Application.Quit();
	}

	/// <summary>
	/// The payload is ignored; only the flag is set.
	/// </summary>
	public void OnNtApplicationLoaded(string jsonString)
	{
		this.initialized = true;
	}

	public void logError(string value)
	{
		MyDebug.LogError("recvSdk:" + value);
	}

	public void log(string value)
	{
		MyDebug.LogError("recvSdk:" + value);
	}

	/// <summary>
	/// The clipboard helper object is created on first use and kept in a static field for later
	/// calls.
	/// </summary>
	public void copyTextToClipboard(string input)
	{
		if (NtModule.androidClipBoardObject == null)
		{
			NtModule.androidClipBoardObject = new AndroidJavaObject("com.clipboard.ClipboardTools", new object[0]);
		}
		NtModule.androidClipBoardObject.Call("copyTextToClipboard", new object[]
		{
			input
		});
		string text = NtModule.androidClipBoardObject.Call<string>("getTextFromClipboard", new object[0]);
	}

	private void _initializeClass()
	{
		NtModule.initializeClass();
	}

	/// <summary>
	/// Sets mModule, then calls realApplicationStartup on the Java side. On any exception mModule
	/// is reset to null, so the next wrapper call tries the load again.
	/// </summary>
	private static void initializeClass()
	{
		if (NtModule.mModule == null)
		{
			try
			{
				NtModule.mModule = new AndroidJavaClass("com.velbeno.NtModule");
				NtModule.mModule.CallStatic("realApplicationStartup", new object[]
				{
					string.Empty
				});
				MyDebug.Log("nt初始化完成");
			}
			catch (Exception exception)
			{
				MyDebug.LogError(exception.ToString());
				NtModule.mModule = null;
			}
		}
	}

	public static string iapGetImei()
	{
		NtModule.initializeClass();
		string result;
		if (NtModule.mModule == null)
		{
			result = string.Empty;
		}
		else
		{
			result = NtModule.mModule.CallStatic<string>("getIMEI", new object[0]);
		}
		return result;
	}

	public static string iapGetExternalPath()
	{
		NtModule.initializeClass();
		return NtModule.mModule.CallStatic<string>("getPersistentPath", new object[0]);
	}

	public static bool iapCanMakePayments()
	{
		NtModule.initializeClass();
		return NtModule.mModule.CallStatic<bool>("iapCanMakePayments", new object[0]);
	}

	public static string iapGetPlatformUserInfo()
	{
		NtModule.initializeClass();
		return NtModule.mModule.CallStatic<string>("iapGetPlatformUserInfo", new object[0]);
	}

	public static void iapGetProductInfo(string jsonString, string callback)
	{
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("iapGetProductInfo", new object[]
		{
			jsonString,
			callback
		});
	}

	public static bool iapBuyProduct(string productID, string orderSerial, string callback)
	{
		NtModule.initializeClass();
		return NtModule.mModule.CallStatic<bool>("iapBuyProduct", new object[]
		{
			productID,
			orderSerial,
			callback
		});
	}

	public static void iapFinishOrder(string orderSerial)
	{
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("iapFinishOrder", new object[]
		{
			orderSerial
		});
	}

	public static void authLogin(string options, string callback)
	{
		MyDebug.Log("发送登录请求");
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("authLogin", new object[]
		{
			options,
			callback
		});
	}

	public static void authLoginout(string options, string callback)
	{
		MyDebug.Log("发送登录请求");
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("authLoginout", new object[]
		{
			options,
			callback
		});
	}

	public static void authLoginAnonymous(string options, string callback)
	{
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("authLoginAnonymous", new object[]
		{
			options,
			callback
		});
	}

	/// <summary>
	/// Like several other wrappers here, this returns a default (false here) when the Java class is
	/// unavailable instead of calling it.
	/// </summary>
	public static bool authIsLogined()
	{
		NtModule.initializeClass();
		bool result;
		if (NtModule.mModule == null)
		{
			result = false;
		}
		else
		{
			result = NtModule.mModule.CallStatic<bool>("authIsLogined", new object[0]);
		}
		return result;
	}

	public static bool authHandleExtraData(string extraData)
	{
		NtModule.initializeClass();
		bool result;
		if (NtModule.mModule == null)
		{
			result = false;
		}
		else
		{
			result = NtModule.mModule.CallStatic<bool>("authHandleExtraData", new object[]
			{
				extraData
			});
		}
		return result;
	}

	public static bool authIsGuest()
	{
		NtModule.initializeClass();
		return NtModule.mModule.CallStatic<bool>("authIsGuest", new object[0]);
	}

	public static string authGetNickname()
	{
		NtModule.initializeClass();
		string result;
		if (NtModule.mModule == null)
		{
			result = string.Empty;
		}
		else
		{
			// The Java method name differs in case from this wrapper's name.
			result = NtModule.mModule.CallStatic<string>("authGetNickName", new object[0]);
		}
		return result;
	}

	public static void authEnterPlatform()
	{
		NtModule.initializeClass();
		if (NtModule.mModule != null)
		{
			NtModule.mModule.CallStatic("authEnterPlatform", new object[0]);
		}
	}

	public static void authEnterAppBBS()
	{
		NtModule.initializeClass();
		if (NtModule.mModule != null)
		{
			NtModule.mModule.CallStatic("authEnterAppBBS", new object[0]);
		}
	}

	/// <summary>
	/// True means the request was handed to the Java class, not that the account changed. When
	/// called through switchAccount, the result comes back through _OnLogin.
	/// </summary>
	public static bool authSwitchAccount(string options, string callback)
	{
		NtModule.initializeClass();
		bool result;
		if (NtModule.mModule == null)
		{
			result = false;
		}
		else
		{
			NtModule.mModule.CallStatic("authSwitchAccount", new object[]
			{
				options,
				callback
			});
			result = true;
		}
		return result;
	}

	public static bool isAuthSwitchAccount()
	{
		NtModule.initializeClass();
		bool result;
		if (NtModule.mModule == null)
		{
			result = false;
		}
		else
		{
			result = NtModule.mModule.CallStatic<bool>("isAuthSwitchAccount", new object[0]);
		}
		return result;
	}

	public static void authRoleCreated(int serverID)
	{
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("authRoleCreated", new object[]
		{
			serverID
		});
	}

	public static void authLogined(int serverID, long characterid)
	{
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("authLogined", new object[]
		{
			serverID
		});
	}

	/// <summary>
	/// Skipped silently when the class is unavailable.
	/// </summary>
	public static void applicationStartup(string jsonOption)
	{
		NtModule.initializeClass();
		if (NtModule.mModule != null)
		{
			NtModule.mModule.CallStatic("applicationStartup", new object[]
			{
				jsonOption
			});
		}
	}

	public static void addLocalNotification(string message, int timeSinceNow)
	{
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("addLocalNotification", new object[]
		{
			message,
			timeSinceNow
		});
	}

	public static void clearAllLocalNotification()
	{
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("clearAllLocalNotification", new object[0]);
	}

	public static void isWifiActive()
	{
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("isWifiActive", new object[0]);
	}

	public static void setAwake()
	{
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("setAwake", new object[0]);
	}

	public static bool showExit()
	{
		NtModule.initializeClass();
		return NtModule.mModule.CallStatic<bool>("showExit", new object[0]);
	}

	public static string setting(long size)
	{
		NtModule.initializeClass();
		return NtModule.mModule.CallStatic<string>("setting", new object[]
		{
			size
		});
	}

	public static bool fileIsExist(string filePath)
	{
		NtModule.initializeClass();
		return NtModule.mModule.CallStatic<bool>("fileIsExist", new object[]
		{
			filePath
		});
	}

	public static void dialog(string title, string msg, bool isExit)
	{
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("dialog", new object[]
		{
			title,
			msg,
			isExit
		});
	}

	public static void clearMemory()
	{
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("clearMemory", new object[0]);
	}

	public static void setTips(string tips, int time)
	{
		NtModule.initializeClass();
		NtModule.mModule.CallStatic("setTips", new object[]
		{
			tips,
			time
		});
	}

	/// <summary>
	/// Maps a two-character status to the "yybPlatform" preference: "00" clears it, and "01" and
	/// "10" store the two tags shown. Any other value, or null, leaves the preference as it was.
	/// </summary>
	public void OnSDKYYB_PlatformInstalled(string status)
	{
		string text = status;
		if (text != null)
		{
			if (text == "00")
			{
				PlayerPrefs.SetString("yybPlatform", string.Empty);
				return;
			}
			if (text == "01")
			{
				PlayerPrefs.SetString("yybPlatform", "QQ");
				return;
			}
			if (text == "10")
			{
				PlayerPrefs.SetString("yybPlatform", "WX");
				return;
			}
		}
	}

	/// <summary>
	/// A class rather than a struct, so onCall can be reassigned in place through the list indexer.
	/// </summary>
	private class ClickData
	{
		public KeyCode key;
		public TemplateVoidDelegate<KeyCode> onCall;
	}
}
