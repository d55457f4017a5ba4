/*
 * Lets the user spin a 3D model by dragging: each NGUI drag rotates target (or this object when
 * target is null) about local Y by -0.5 × delta.x × speed degrees, so delta.x 10 at speed 1 gives
 * -5°. Clicks dispatch event id -987 with this component while isOnClick is true. With flag set,
 * Update keeps the object's layer at layer.
 */
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 3D模型旋转组件 
/// </summary>
public class ModelOnclickEvent : MonoBehaviour
{
	public Transform target;
	public float speed = 1f;
	private Transform mTrans;
	[HideInInspector]
	public bool isOnClick = true;

	public int layer;
	
	public bool flag;

	void Start ()
	{
		mTrans = transform;
	}

	/// <summary>
	/// 拖拽 旋转模型
	/// </summary>
	/// <param name="delta"></param>
	public void OnDrag (Vector2 delta)
	{
		// Suppresses the click notification for this touch so that a drag is not also reported as
		// a click on release.
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		if(target==null||target.Equals("null"))
		{
			mTrans.localRotation = Quaternion.Euler (0f, -0.5f * delta.x * speed, 0f) * mTrans.localRotation;
		}
		else
		{
			target.localRotation = Quaternion.Euler (0f, -0.5f * delta.x * speed, 0f) * target.localRotation;
		}
	}

	void Update()
	{
		if(flag)
		{
			if (layer != gameObject.layer)
			{
				NGUITools.SetLayer(gameObject, layer);
				
			}
		}
	}
	
	public void OnClick()
	{
		if(isOnClick)
		{
			EventDispatcher.Dispatch(-987, this);
		}
	}
}
