/*
 * Shows or hides a cutscene target and caches it in the shared static mAllobject map under its
 * object name. The target is the mTarget reference, a scene lookup by mTargetName, or this
 * component's own object. SetState is the entry point: it first resolves and caches the target
 * through TimeShowObject. It then optionally sets the player and pets visible, or moves a UI
 * target's whole hierarchy onto the UIStory layer, and finally applies mIsShow to the cached
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 动画编辑器扩展
/// 设置隐藏特效的值
/// </summary>
[AddComponentMenu("Cutscene/Events/Set Object Active State")]
[CutsceneEventOverrideNameAttribute("Set Object Active State")]
public class Event_SetObjectActiveFlag : CutsceneEvent
{
	/// <summary>
	/// Shared by every instance; entries are never removed here, so a cached name keeps its last
	/// object, which compares null once destroyed.
	/// </summary>
	public static Dictionary<string, GameObject> mAllobject = new Dictionary<string, GameObject>();
	public bool isGameObject;
	public GameObject mTarget;
	public bool isPlayer;
	public bool isUI;
	public string mTargetName = string.Empty;
	public bool mIsShow;
	private GameObject tmpObject;

	private void Start()
	{

	}
	
	/// <summary>
	/// Later checks override earlier ones: a non-empty mTargetName wins over mTarget, and
	/// this.gameObject is used only when both are unset. The target is first set active to the
	/// inverse of mIsShow; SetState then applies mIsShow itself.
	/// </summary>
	private void TimeShowObject()
	{
		if ((mTarget == null) && (mTargetName.Equals(string.Empty)))
		{
			tmpObject = this.gameObject;
		}
		if (mTarget != null)
		{
			tmpObject = mTarget;
		}
		if (!mTargetName.Equals(string.Empty))
		{
			tmpObject = GameObject.Find(mTargetName);
		}
		if (tmpObject != null)
		{
			mAllobject[tmpObject.name] = tmpObject;
		}
		if (tmpObject != null)
		{
			tmpObject.SetActive(!mIsShow);
		}
	}
	
	/// <summary>
	/// 设置entity是否显示
	/// </summary>
	private void SetGameObjectVisible(GameObject entity, bool flag)
	{
		EntityController entityController = null;
		entityController = entity.GetComponent<EntityController>();
		if (entityController != null)
		{
			entityController.SetVisible(flag);
		}
		else
		{
			entity.SetActive(flag);
		}
	}

	/// <summary>
	/// 设置显示特效
	/// </summary>
	public void SetState()
	{
		TimeShowObject();
		if (isGameObject)
		{
			if (isPlayer)
			{
				if (CreateScene.mPlayerEntityController != null)
				{
					SetGameObjectVisible(CreateScene.mPlayerEntityController, mIsShow);
					
					List<GameObject> mPetObjectList = CreateScene.mPetObjectList;
					if (mPetObjectList.Count > 0)
					{
						for (int i = 0, max = mPetObjectList.Count; i < max; ++i)
						{
							SetGameObjectVisible(mPetObjectList[i] , mIsShow);
						}
					}
				}
			}
			else if (isUI)
			{
				if (mAllobject.ContainsKey(mTargetName))
				{
					if (mAllobject[mTargetName] != null)
					{
						Transform[] list = mAllobject[mTargetName].GetComponentsInChildren<Transform>();
						foreach (Transform tran in list)
						{
							tran.gameObject.layer = LayerMask.NameToLayer("UIStory");
						}
					}
				}
			}
		}
		//显示隐藏物体
		if (mAllobject.ContainsKey(mTargetName))
		{
			if (mAllobject[mTargetName] != null)
			{
				SetGameObjectVisible(mAllobject[mTargetName], mIsShow);
			}
		}
		else if (tmpObject != null)
		{
			if (mAllobject.ContainsKey(tmpObject.name))
			{
				SetGameObjectVisible(mAllobject[tmpObject.name], mIsShow);
			}
		}
		else
		{
			Debug.LogWarning("Event_SetObjectActiveFlag  tmpObject == null");
			return;
		}
	}
}
