/*
 * Shared AI types: behaviour states, attack ranges, skill kinds and actor categories. BevActorData
 * is a value struct that bundles one actor's setup fields, such as view range, health, patrol and
 * waypoint data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BTEngine
{
	public enum AIState{
		AI_State_Invalid = 0,
		AI_State_Idle = 1,
		AI_State_Patrol = 2,
		AI_State_Trace = 3,
		AI_State_Attack = 4,
		AI_State_Move = 5,
		AI_State_MoveTo = 6,
		AI_State_MoveDir = 7,
		AI_State_Defense = 8,
		AI_State_Follow = 9,
		AI_State_BackToTracePoint = 10,
		AI_State_Wait = 11,
	}

	public enum AttackType{
		AT_Remote = 0,
		AT_ShortRange = 1,
	}

	/// <summary>
	/// Because this is a struct, assigning it copies the scalar and Vector3 fields. mWayPoints and
	/// mNavTrans are references, so every copy shares the same list and transform.
	/// </summary>
	public struct BevActorData
	{
		public int mActorIdx;
		public int mActorType;
		public int mActorCampID;
		public float mViewRadius;
		public float mViewDegree;
		public bool mAIControlled;
		public float mPatrolStandTime;
		public int mMaxHp;
		public int mMoveType;
		public Vector3 mStartMovePoint;
		public Vector3 mStartFaceDir;
		public int mPatrolBubbleID;
		public float mBubbleInterval;
		public int mWayPointMoveType;
		public List<Vector3> mWayPoints;
		public int mFoundTargetBubbleID;
		public int mBeAttackedBubbleID;
		public int mGroupID;
		public Transform mNavTrans;
	}

	public enum SkillType{
		ST_Buff = 0,
		ST_Debuff = 1,
	}

	public enum eActorType{
		Actor_Type_Null = 0,
		Actor_Type_Player = 1,
		Actor_Type_Pet = 2,
		Actor_Type_Monster = 3,
		Actor_Type_Monster_Elite = 4,
		Actor_Type_Boss = 5,
		Actor_Type_Boss_Elite = 6,
		Actor_Type_Npc = 7,
		/// <summary>
		/// Actor_Type_Max follows the last real category, so its value 8 equals the count of
		/// entries before it, Actor_Type_Null included.
		/// </summary>
		Actor_Type_Max = 8,
	}
}
