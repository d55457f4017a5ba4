/*
 * Moves one object to a fixed world-space position when the cutscene invokes SetObjectPosition.
 */
using UnityEngine;

/// <summary>
/// 动画编辑器扩展
/// 设置物体位置
/// </summary>
[AddComponentMenu("Cutscene/Events/Set Object Position")]
[CutsceneEventOverrideNameAttribute("Set Object Position")]
public class Event_SetObjectPosition : CutsceneEvent
{
	public bool isGameName;
	public GameObject mGameObject;
	public string mObjectName = string.Empty;
	public Vector3 position = Vector3.zero;

	private void Start()
	{
	}

	public void SetObjectPosition()
	{
		GameObject tmpObject = null;
		// isGameName picks a scene lookup by mObjectName over the mGameObject reference;
		// GameObject.Find returns only active objects, so an inactive target logs an error.
		if (isGameName)
		{
			tmpObject = GameObject.Find(mObjectName);
		}
		else
		{
			tmpObject = mGameObject;
		}
		if (tmpObject != null)
		{
			tmpObject.transform.position = position;
		}
		else
		{
			Debug.LogError("Event_SetObjectPosition not find tmpObject");
		}
	}
}
