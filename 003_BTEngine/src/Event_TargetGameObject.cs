/*
 * Points the Action_FollowCurve on mGameObject at a target, taken from a scene lookup by
 * mGameObjectname or from mLookObject; a missing object only logs an error.
 */
using UnityEngine;

/// <summary>
/// 动画编辑器扩展
/// 设置镜头行进曲线 追逐游戏模型
/// </summary>
[AddComponentMenu("Cutscene/CutsceneTargetGameObject")]
public class Event_TargetGameObject : MonoBehaviour
{
	public string mGameObjectname = string.Empty;
	public bool isGameObject;
	public GameObject mGameObject;
	public GameObject mLookObject;

	private void Start()
	{
	}
	
	public void SetTarget()
	{
		GameObject tmpGameObject = null;
		// isGameObject selects GameObject.Find by name, which returns only active objects;
		// otherwise mLookObject is used.
		if (isGameObject)
		{
			tmpGameObject = GameObject.Find(mGameObjectname);
		}
		else
		{
			tmpGameObject = mLookObject;
		}
		//人物
		if (mGameObject != null && tmpGameObject != null)
		{
			Action_FollowCurve followCurve = mGameObject.GetComponent<Action_FollowCurve>();
			followCurve.target = tmpGameObject.transform;
		}
		else
		{
			Debug.LogError("Event_TargetGameObject -->  mGameObject == null || tmpGameObject == null");
		}
	}
}
