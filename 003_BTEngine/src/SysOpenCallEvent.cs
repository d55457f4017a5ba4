/*
 * Static hook points that other code fills with delegates for system-open checks, notices, UI
 * updates, loading screens and app focus or pause, plus a registry of string callbacks per system
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SysOpenCallEvent 
{
	public static TemplateDelegate<object, string, int> CheckSysOpenCallback;
	public static VoidStringDelegate sysnoticecall,openSystemUICall;
	public static VoidobjectDelegate setlableobj,setbtnSprGrayobj,setnamelableobj;
	public static VoidobjectintDelegate setRedStateObj;
	public static VoidDelegate PrintSystemFlagCall;
	public static VoidDelegate HorseEndCall, HorseFrameNewPosCall;
	public static VoidStringDelegate PlayEffectCall;
	public static VoidStringDelegate OnRuleEvent;
	public static TemplateDelegate<bool,string> IsShowRuleButton;
	public static VoidobjectDelegate OnClickEffigyCall,OnPlayerTouchEffigyCall;
	public static VoidobjectDelegate OnLoadingShowCall;
	public static VoidobjectDelegate OnLoadingHideCall;
	public static VoidBoolDelegate OnApplicationFocusEvent;
	public static VoidBoolDelegate OnApplicationPauseEvent;
	
	public static Dictionary<string, VoidStringDelegate> mEvent = new Dictionary<string, VoidStringDelegate>();
	/// <summary>
	/// A second registration under the same name is combined into the existing multicast delegate
	/// instead of replacing it.
	/// </summary>
	public static void RegisterSysOpenFun(string sysname,VoidStringDelegate func)
	{
		if(mEvent.ContainsKey(sysname))
		   mEvent[sysname]+=func;
		else
		   mEvent[sysname]=func;
	}

	/// <summary>
	/// Returns the stored delegate as object, or null when nothing was registered under the name.
	/// </summary>
	public static object GetSystemCheckFun(string sysname)
	{
		if (mEvent.ContainsKey(sysname))
			return mEvent[sysname];
		return null;
	}
}
