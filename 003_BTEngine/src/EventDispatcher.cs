/*
 * Keeps static tables that map an int id to a multicast delegate, one table for each listener
 * signature. AddListener combines a delegate into the table for its type. RemoveListener takes it
 * out again. Dispatch calls every delegate under the id in the order they were added. Because the
 * tables are separate, the same id used with two signatures names two unrelated listener lists.
 * Entries stay until ClearAll, and instances of the class share them all.
 */
using System;
using System.Collections.Generic;

public class EventDispatcher
{
	public EventDispatcher ()
	{
	}
	
	/// <summary>
	/// In each table, the value is the combined delegate for one id. It is stored as Delegate and
	/// cast back to its signature on every read.
	/// </summary>
	private static  Dictionary<int, Delegate> mListenerDictString = new Dictionary<int, Delegate>();
	private static  Dictionary<int, Delegate> mListenerDictObject = new Dictionary<int, Delegate>();
	private static  Dictionary<int, Delegate> mListenerDictIdentity = new Dictionary<int, Delegate>();
	private static  Dictionary<int, Delegate> mListenerDictIdentityObject = new Dictionary<int, Delegate>();
	/// <summary>
	/// This table holds VoidIntStringDelegate listeners, which are fired by Dispatch(int, string,
	/// int).
	/// </summary>
	private static  Dictionary<int, Delegate> mListenerDicIdentityBool = new Dictionary<int, Delegate>();
	/// <summary>
	/// This table holds VoidUnityObjintDelegate listeners, which are fired by Dispatch(int, Object,
	/// int).
	/// </summary>
	private static  Dictionary<int, Delegate> mListenerDicIntIntObject = new Dictionary<int, Delegate>();
	
	/// <summary>
	/// The method returns false only for a null delegate. Adding the same delegate twice puts it in
	/// the list twice, so one Dispatch then calls it twice.
	/// </summary>
	public static  bool AddListener(int objectID, VoidStringDelegate voidFunc)
	{
	    if(voidFunc == null)

	        return false;
	
	
	    if(mListenerDictString.ContainsKey(objectID))
	        mListenerDictString[objectID] = (VoidStringDelegate)Delegate.Combine(mListenerDictString[objectID], voidFunc);
	    else
	        mListenerDictString[objectID] = voidFunc;
	
	    return true;
	}
	
	public static  bool RemoveListener(int objectID, VoidStringDelegate voidFunc)
	{
	    // The method returns false for a null delegate or an id that was never added. It returns
	    // true even when the delegate was not in the list.
	    if(voidFunc == null || !mListenerDictString.ContainsKey(objectID))
	        return false;
	
	    // Delegate.Remove drops the last matching entry. Removing the only listener stores null
	    // but keeps the key, which is why Dispatch checks for null.
	    mListenerDictString[objectID] = (VoidStringDelegate)Delegate.Remove(mListenerDictString[objectID], voidFunc);
	
	    return true;
	}
	
	/// <summary>
	/// This overload follows the same rules as the string overload, for VoidObjectDelegate
	/// listeners that Dispatch(int, Object) fires.
	/// </summary>
	public static  bool AddListener(int objectID, VoidObjectDelegate voidFunc)
	{
	    if(voidFunc == null)

	        return false;
	
	
	    if(mListenerDictObject.ContainsKey(objectID))
	        mListenerDictObject[objectID] = (VoidObjectDelegate)Delegate.Combine(mListenerDictObject[objectID], voidFunc);
	    else
	        mListenerDictObject[objectID] = voidFunc;
	
	    return true;
	}
	
	public static  bool RemoveListener(int objectID, VoidObjectDelegate voidFunc)
	{
	    if(voidFunc == null || !mListenerDictObject.ContainsKey(objectID))
	        return false;
	
	    mListenerDictObject[objectID] = (VoidObjectDelegate)Delegate.Remove(mListenerDictObject[objectID], voidFunc);
	
	    return true;
	}
	
	/// <summary>
	/// VoidIdentityObjectDelegate listeners go here and are fired by Dispatch(int, int, Object).
	/// </summary>
	public static  bool AddListener(int objectID, VoidIdentityObjectDelegate voidFunc)
	{
		if(voidFunc == null)
			return false;
		
		
		if(mListenerDictIdentityObject.ContainsKey(objectID))
			mListenerDictIdentityObject[objectID] = (VoidIdentityObjectDelegate)Delegate.Combine(mListenerDictIdentityObject[objectID], voidFunc);
		else
			mListenerDictIdentityObject[objectID] = voidFunc;
		
		return true;
	}
	
	public static  bool RemoveListener(int objectID, VoidIdentityObjectDelegate voidFunc)
	{
		if(voidFunc == null || !mListenerDictIdentityObject.ContainsKey(objectID))
			return false;
		
		mListenerDictIdentityObject[objectID] = (VoidIdentityObjectDelegate)Delegate.Remove(mListenerDictIdentityObject[objectID], voidFunc);
		
		return true;
	}
	
	/// <summary>
	/// VoidIntDelegate listeners are stored in mListenerDictIdentity and fired by Dispatch(int,
	/// int).
	/// </summary>
	public static  bool AddListener(int objectID, VoidIntDelegate voidFunc)
	{
	    if(voidFunc == null)

	        return false;
	
	
	    if(mListenerDictIdentity.ContainsKey(objectID))
	        mListenerDictIdentity[objectID] = (VoidIntDelegate)Delegate.Combine(mListenerDictIdentity[objectID], voidFunc);
	    else
	        mListenerDictIdentity[objectID] = voidFunc;
	
	    return true;
	}
	
	public static  bool RemoveListener(int objectID, VoidIntDelegate voidFunc)
	{
	    if(voidFunc == null || !mListenerDictIdentity.ContainsKey(objectID))
	        return false;
	
	    mListenerDictIdentity[objectID] = (VoidIntDelegate)Delegate.Remove(mListenerDictIdentity[objectID], voidFunc);
	
	    return true;
	}
	
	public static  bool  AddListener(int id, VoidIntStringDelegate voidFunc)
	{
		if(voidFunc == null)
		    return false;

		if(mListenerDicIdentityBool.ContainsKey(id))
		    mListenerDicIdentityBool[id] = (VoidIntStringDelegate)Delegate.Combine(mListenerDicIdentityBool[id], voidFunc);
		else
		    mListenerDicIdentityBool[id] = voidFunc;
		
		return  true;
	}
	
	public static  bool RemoveListener(int id, VoidIntStringDelegate voidFunc)
	{
		if(voidFunc == null || !mListenerDicIdentityBool.ContainsKey(id))
		    return false;
		
		mListenerDicIdentityBool[id] = (VoidIntStringDelegate)Delegate.Remove(mListenerDicIdentityBool[id], voidFunc);
		
		return  true;
	}
	public static  bool  AddListener(int id, VoidUnityObjintDelegate voidFunc)
	{
		if(voidFunc == null)
		    return false;

		if(mListenerDicIntIntObject.ContainsKey(id))
		    mListenerDicIntIntObject[id] = (VoidUnityObjintDelegate)Delegate.Combine(mListenerDicIntIntObject[id], voidFunc);
		else
		    mListenerDicIntIntObject[id] = voidFunc;
		
		return  true;
	}
	
	public static  bool RemoveListener(int id, VoidUnityObjintDelegate voidFunc)
	{
		if(voidFunc == null || !mListenerDicIntIntObject.ContainsKey(id))
		    return false;
		
		mListenerDicIntIntObject[id] = (VoidUnityObjintDelegate)Delegate.Remove(mListenerDicIntIntObject[id], voidFunc);
		
		return  true;
	}
	
	/// <summary>
	/// An unknown id returns without doing anything. If one listener throws, the listeners after it
	/// in the list are not called.
	/// </summary>
	public static  void Dispatch(int id, string str)
	{
	    if(!mListenerDictString.ContainsKey(id))
	        return;
	
	    VoidStringDelegate action;
	    // The value is null once every listener for this id has been removed, so nothing is
	    // invoked.
	    if((action = (VoidStringDelegate)mListenerDictString[id]) != null)
	        action(str);
	}

	/// <summary>
	/// EventReciver passes its trigger Collider through this overload.
	/// </summary>
	public static  void Dispatch(int id, UnityEngine.Object obj)
	{
	    if(!mListenerDictObject.ContainsKey(id))
	        return;
	
	    VoidObjectDelegate action;
	    if((action = (VoidObjectDelegate)mListenerDictObject[id]) != null)
	        action(obj);
	}

	public static  void Dispatch(int id, int eventIdentity, UnityEngine.Object obj)
	{
		if(!mListenerDictIdentityObject.ContainsKey(id))
			return;
		
		VoidIdentityObjectDelegate action;
		if((action = (VoidIdentityObjectDelegate)mListenerDictIdentityObject[id]) != null)
			action(eventIdentity, obj);
	}
	
	
	public static  void Dispatch(int id, int eventIdentity  )
	{
	    if(!mListenerDictIdentity.ContainsKey(id))
	        return;
	
	    VoidIntDelegate action;
	    if((action = (VoidIntDelegate)mListenerDictIdentity[id]) != null)
	        action(eventIdentity);
	}
	
	/// <summary>
	/// The caller passes the string first, but listeners receive the int first and the string
	/// second.
	/// </summary>
	public  static void  Dispatch(int id, string  sysname, int open )
	{
		if(!mListenerDicIdentityBool.ContainsKey(id))

		    return;
		
		VoidIntStringDelegate action;
		if((action = (VoidIntStringDelegate)mListenerDicIdentityBool[id]) != null)

		    action(open, sysname  );
	
		
	}
	
	public  static void  Dispatch(int id, UnityEngine.Object obj, int param)
	{
		if(!mListenerDicIntIntObject.ContainsKey(id))

		    return;
		
		VoidUnityObjintDelegate action;
		if((action = (VoidUnityObjintDelegate)mListenerDicIntIntObject[id]) != null)

		    action( obj, param );
	
		
	}
	
	/// <summary>
	/// After this call, every Dispatch is a no-op until listeners are added again.
	/// </summary>
	public  static void  ClearAll()
	{
	    mListenerDictString.Clear();
	    mListenerDictObject.Clear();
	    mListenerDictIdentity.Clear();
		mListenerDictIdentityObject.Clear();
		mListenerDicIdentityBool.Clear();
		mListenerDicIntIntObject.Clear();
	}
}
