/*
 * Keeps its object alive across scene loads and, half a second after each level loads, raises
 * LoadLevelFinish with the level name and releases the map resource recorded in
 * LoadScene.curMapResourceWWWPath.
 */
using UnityEngine;
using System.Collections;

public class DontDestroyGameObject : MonoBehaviour
{
	public static DontDestroyGameObject instance;

	public static VoidStringDelegate LoadLevelFinish = null;

	void Awake()
	{
		instance  = this;
		DontDestroyOnLoad(gameObject);
	}
	
	void OnLevelWasLoaded(int level)
	{
		StartCoroutine(DelayLoadScenceFinish(Application.loadedLevelName));
	}

	/// <summary>
	/// 加载场景完成后，延迟0.5s，给几帧时间处理资源回收
	/// </summary>
	IEnumerator DelayLoadScenceFinish(string levelName)
	{
		yield return new WaitForSeconds(0.5f);
		
		if (LoadLevelFinish != null) 
			LoadLevelFinish(levelName);
		if(!levelName.Equals("loading")){
			MyDebug.Log("场景加载完成_____");
		}
		// Clearing the path after discarding means the same map resource is released only once.
		if (!LoadScene.curMapResourceWWWPath.Equals(string.Empty)){
			LocalResMgr.Instance.DiscardWWW(Main.instance , LoadScene.curMapResourceWWWPath);
			LoadScene.curMapResourceWWWPath = string.Empty;
		}
	}
}
