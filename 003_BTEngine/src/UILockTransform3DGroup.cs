/*
 * Places UI markers on a 2D map so they track 3D transforms. World X/Z divided by _minMaxScale,
 * plus a per-entry offset, gives the UI local position. World Y rotation becomes a negated Z
 * rotation plus mRotateZOffset. Update runs Lock on every RelevanceData entry on the frames its
 * countdown allows. InitMinMaxScale has to run first, because a zero scale component yields
 * non-finite positions.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 锁定多个3D物品
/// </summary>
public class UILockTransform3DGroup : MonoBehaviour
{
	public int _followCountRefresh = 2;
	public List<RelevanceData> _relevanceData = new List<RelevanceData>();
	int _curFollowCountRefresh = 0;
	Vector2 _minMaxScale;
	public Vector2 minMaxScale {get{return _minMaxScale;}}

	/// <summary>
	/// 旋转把 z 轴上并外旋
	/// </summary>
	public float mRotateZOffset;
	
	
	public class RelevanceData
	{
		public Transform _ui;
		public Vector2 _moveOffset;
		public Transform _moveGoal;
		public Transform _rotateGoal;
	}
	
	void Update()
	{
		// With _followCountRefresh 2, frames go reset, lock, lock, reset, and so on, updating two
		// frames out of every three.
		if(_curFollowCountRefresh <= 0)
			_curFollowCountRefresh = _followCountRefresh;
		else
		{
			--_curFollowCountRefresh;
			for(int i = _relevanceData.Count - 1;i >= 0;--i)
				Lock(_relevanceData[i]);
		}
	}

	public void InitMinMaxScale(float imgWidth, float imgHeight, float mapWidth, float mapHeight)
	{
		// World units per UI unit. A 200-unit-wide map drawn as a 100-wide image gives x = 2.
		_minMaxScale = new Vector2(mapWidth / imgWidth, mapHeight / imgHeight);
	}

	public Vector3 GetPointWordPosition(Vector3 pos)
	{
		// UI x/y map to world x/z, with world height fixed at 0.
		return new Vector3(_minMaxScale.x * pos.x, 0, _minMaxScale.y * pos.y);
	}

	public Vector3 GetPointUIPosition(Vector3 pos, bool isAddRelativePos = true)
	{
		// Inverse of GetPointWordPosition, optionally shifted by this group's own local position.
		if(isAddRelativePos)
			return new Vector3(pos.x / _minMaxScale.x, pos.z / _minMaxScale.y, 0)
						+ transform.localPosition;
		return new Vector3(pos.x / _minMaxScale.x, pos.z / _minMaxScale.y, 0);
	}
	
	public void Lock(RelevanceData relevanceData)
	{
		// _ui must be set on every entry. Position and rotation are each skipped when their goal
		// is null.
		if(relevanceData._moveGoal != null)
		{
			Vector3 moveGoalPos = relevanceData._moveGoal.position;
			relevanceData._ui.localPosition = new Vector3(moveGoalPos.x / _minMaxScale.x + relevanceData._moveOffset.x, moveGoalPos.z / _minMaxScale.y + relevanceData._moveOffset.y);
		}
		if(relevanceData._rotateGoal != null)
		{
			relevanceData._ui.eulerAngles = new Vector3(0, 0, -relevanceData._rotateGoal.eulerAngles.y + mRotateZOffset);
		}
	}
	
	/// <summary>
	/// Same as Lock, but uses the given world position instead of _moveGoal.
	/// </summary>
	public void Lock(RelevanceData relevanceData, Vector3 pos)
	{
		relevanceData._ui.localPosition = new Vector3(pos.x / _minMaxScale.x + relevanceData._moveOffset.x, pos.z / _minMaxScale.y + relevanceData._moveOffset.y);
		if(relevanceData._rotateGoal != null)
		{
			relevanceData._ui.eulerAngles = new Vector3(0, 0, -relevanceData._rotateGoal.eulerAngles.y + mRotateZOffset);
		}
	}
}
