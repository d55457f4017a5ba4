/*
 * Holds process-wide static settings: reconnect and auth flags, the web API URL, audio volume, run
 * type, UI cameras, and asset path format strings.
 */
using UnityEngine;

public static class GlobalVariable_Unity
{
	public static  string _webApiUrl = string.Empty;
	public static  bool _isAuthVersion = false;
	public static  bool _needReconnect = false;	
	public static  bool _needInsideReconnect = false;	
	/// <summary>
	/// The path fields below read this value once, when the class is initialised. Changing it later
	/// does not change paths that were already built.
	/// </summary>
	public static  string u3dExtName = ".Unity3D";
	public static  string _identifyCode = string.Empty;
	
	public static  float _AudioVolume = 0;
	
	public static  emRunType _runType;	
	
	
	public static  UICamera cameraUI = null;
	public static  UICamera cameraTips = null;
	public static  UICamera cameraNpcClick = null;
	
	/// <summary>
	/// Each path has a {0} placeholder for string.Format: formatting prefabPath with "Hero" gives
	/// "Unit/Unit_Entity/Hero.Unity3D".
	/// </summary>
	public static  string prefabPath = "Unit/Unit_Entity/{0}"+ u3dExtName;  //模型路径
	public static  string effectPath = "Effect/Skill/{0}"+ u3dExtName;	   //技能特效
	public static  string weaponPath = "Unit/Unit_Weapon/{0}" + u3dExtName;  //武器模型
	public static  string balletPath = "Unit/Unit_Bullet/{0}" + u3dExtName;  //子弹模型
	public static  string audioPath = "Audio/{0}" + u3dExtName;	      //音效路径
	public static  string skinPath = "Unit/SkinPool/{0}" + u3dExtName;  //技能文件路径
	public static  string animationPath = "Unit/ControllerPool/{0}" + u3dExtName;  //动画控制器
	public static string texTurePath = "Unit/TexTurePool/{0}" + u3dExtName; //贴图资源
}
