/*
 * Reparents mTarget under mParentObject and zeroes its local position so it sits at the parent's
 * origin; world rotation and scale are kept, and a missing reference only logs an error.
 */
using UnityEngine;

/// <summary>
/// 动画编辑器扩展
/// 设置物体父节点
/// </summary>
[AddComponentMenu("Cutscene/Events/SetObjectParent")]
[CutsceneEventOverrideNameAttribute("SetObjectParent")]
public class Event_SetObjectParent : CutsceneEvent
{
	public GameObject mTarget;
	public GameObject mParentObject;

	/// <summary>
	/// 设置拍摄物体的父节点
	/// </summary>
	public void SetParent()
	{
		if (mTarget != null && mParentObject != null)
		{
			mTarget.transform.parent = mParentObject.transform;
			//将相机归正
			mTarget.transform.localPosition = Vector3.zero;
		}
		else
		{
			Debug.LogError("mTarget or mParentObject == null");
		}
	}
}
