/*
 * Sets mGameObject's local Euler angles, relative to its parent, to rotation, and does nothing
 * when no object is assigned.
 */
using UnityEngine;

/// <summary>
/// 动画编辑器扩展
/// 设置物体旋转角度
/// </summary>
[AddComponentMenu("Cutscene/Events/Set Rotation")]
[CutsceneEventOverrideNameAttribute("Set Rotation")]
public class Event_SetRotation : CutsceneEvent
{
	public Vector3 rotation;
	public GameObject mGameObject;

	private void Start()
	{
	}
	
	/// <summary>
	/// 设置拍摄物体的旋转
	/// </summary>
	public void SetRotation()
	{
		if (mGameObject != null)
		{
			mGameObject.transform.localEulerAngles = rotation;
		}
	}
}
