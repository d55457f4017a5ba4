/*
 * Holds one spawn point's settings (enemy, patrol, view, life bar, story and camera values) and
 * runs a delayed one-shot trigger for it. One of three public arming methods stores a wave-group
 * key and a callback, resets the timer and turns detection on. Update adds frame time until it
 * passes triggerDelayTime, then BirthEvent fires every armed action and turns detection off. Each
 * fired action ends in StartTriggerEvent, which can pull the group's event start time in the
 * shared CreateScene.mAllBirthCommunicateGroupList back to the current time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectParam : MonoBehaviour {

	public GameObject mGameObject;
	public int dungeonID = 1;
	public int enemyMapID;
	public int communicateName = 1;
	public int enemyLevel = 1;
	public int enemyDifficulty = 1;
	public int enemyGroup;
	public int battleAiId = 1;
	public eCommunicateType mCommunicateType = eCommunicateType.monster;
	public bool initFightActive = true;
	public bool isShowWaypoint;
	public float showDelayWaypoint;
	public int waypointStyle;
	public int focusLifebarShowState;
	public float focusLifebarShowTime;
	public int focusLifebarLayer;
	public int lifebarShowStyle;
	public int lifebarShowState;
	public float lifebarShowTime;
	public int mCampId = 1;
	public string birthAnimation = string.Empty;
	public int monsterTextId;
	public int[] skillLevels;
	public int[] skillAdvLevels;
	public string enemyAIID = string.Empty;
	public Vector3 startMoveTo = Vector3.zero;
	public eEnemyMoveType startMoveType = eEnemyMoveType.walk;
	public Vector3 moveEndDirection = Vector3.zero;


	public float triggerDelayTime;
	public eEnemyType mEnemyType;
	public float fightActiveRadius;
	public bool isFadein;
	public List<Vector3> patrolPointList = new List<Vector3>();
	public GameObject patrolPoint;
	public float patrolRandomRadius;
	public float patrolStandTime = 1;
	public eEnemyMoveType patrolMoveType = eEnemyMoveType.walk;
	public int patrolTextID;
	public float patrolTextTimeSpan = 1;
	public float traceRadius = 1;
	public int isViewAngel;
	public int findTargerTextID;
	public float viewRadius = 1;
	public float viewAngel = 360;
	public float viewAngelSize = 1;
	public string mCameraOffset = string.Empty;
	public string eventTriggerName = string.Empty;
	public string triggerTextId = string.Empty;
	public bool franticType;
	public string drop = string.Empty;
	public float survivalTime;
	public int isBossMusic;
	public int behaviorMusicGroup;
	public eStoryType storyType = eStoryType.taskStory;
	public string role_1_StoryID = "0";
	public string role_2_StoryID = "0";
	public string role_3_StoryID = "0";
	public string role_4_StoryID = "0";
	public int bornTextID;
	public int deadTextID;
	public string birthBossAniPathName = string.Empty;
	public int exTaskID;
	public float bossDelayShowUITime;
	public int boosBirthNameUIID;
	public float switchScreen = -1;
	public int killScore;

	#region method

	private int mCommunicateWaveGroup;
	private BrithPlayerPointDelegate mBrithCommunicateEvent;
	private VoidStrStrCallBackDelegate mBrithEventTriggerEvent;
	private VoidDelegate mEventTriggerCallback;
	private VoidIntStringDelegate mCameraOffsetEvent;

	// Use this for initialization
	private void Start () {

	}
	
	// Update is called once per frame
	private void Update () {
		// Detection stays off until an arming method sets it, and it is cleared after firing, so
		// each arming fires at most once.
		if (!this.isDetection) {
			return;
		}
		this.dataTime += Time.deltaTime;
		// The comparison is strict. With triggerDelayTime 1.5 and 0.5 s frames the totals are 0.5,
		// 1.0, 1.5 and 2.0, so the action fires on the fourth frame. A delay of 0 fires on the
		// first frame with positive deltaTime.
		if (this.dataTime > this.triggerDelayTime) {
			this.BirthEvent();
			this.isDetection = false;
		}
	}

	/// <summary>
	/// The three flags are independent and fire in this order. Each flag is cleared when it
	/// fires, so an action fires only once per arming.
	/// </summary>
	private void BirthEvent() {
		if (this.isTrigger) {
			this.isTrigger = false;
			this.BirthTriggerEvent();
		}
		if (this.isBrithEnemy) {
			this.isBrithEnemy = false;
			this.EventTriggerEvent();
		}
		if (this.isCameraOffset) {
			this.isCameraOffset = false;
			this.CameraOffsetEvent();
		}
	}

	/// <summary>
	/// enemy出生控制
	/// </summary>
	public void EnemytBirthTrigger(int communicateWaveGroup, BrithPlayerPointDelegate brithCommunicateEvent) {
		// The timer restarts here, so the delay is counted from this call and not from when the
		// object was created.
		this.mCommunicateWaveGroup = communicateWaveGroup;
		this.mBrithCommunicateEvent = brithCommunicateEvent;
		this.dataTime = 0;
		this.isTrigger = true;
		this.isDetection = true;
	}
	
	private bool isTrigger;
	/// <summary>
	/// 延迟出生
	/// </summary>
	private void BirthTriggerEvent() {
		// The callback always receives a one-element list holding only this spawn point.
		List<ObjectParam> param = new List<ObjectParam> ();
		param.Add (this);
		if (this.mBrithCommunicateEvent != null) {
			this.mBrithCommunicateEvent(this.mCommunicateWaveGroup, param);
		}
		this.StartTriggerEvent();
	}

	/// <summary>
	/// 事件触发
	/// </summary>
	public void EventBirthTrigger(VoidStrStrCallBackDelegate brithEventTriggerEvent, VoidDelegate callback) {
		this.mBrithEventTriggerEvent = brithEventTriggerEvent;
		this.mEventTriggerCallback = callback;
		this.dataTime = 0;
		this.isBrithEnemy = true;
		this.isDetection = true;
	}

	private bool isBrithEnemy;
	/// <summary>
	/// 事件触发
	/// </summary>
	private void EventTriggerEvent() {
		if (this.mBrithEventTriggerEvent != null) {
			this.mBrithEventTriggerEvent(this.eventTriggerName, this.triggerTextId, this.mEventTriggerCallback);
		}
		this.StartTriggerEvent();
	}

	/// <summary>
	/// CameraOffset触发
	/// </summary>
	public void EventCameraOffset(int communicateWaveGroup, VoidIntStringDelegate callback) {
		// The camera offset string is passed on unparsed; the callback interprets it.
		this.mCommunicateWaveGroup = communicateWaveGroup;
		this.mCameraOffsetEvent = callback;
		this.dataTime = 0;
		this.isCameraOffset = true;
		this.isDetection = true;
	}

	private bool isCameraOffset;
	/// <summary>
	/// CameraOffset触发
	/// </summary>
	private void CameraOffsetEvent() {
		if (this.mCameraOffsetEvent != null) {
			this.mCameraOffsetEvent(this.mCommunicateWaveGroup, this.mCameraOffset);
		}
		this.StartTriggerEvent();
	}

	/// <summary>
	/// 开始计时
	/// </summary>
	private void StartTriggerEvent() {
		// The key is mCommunicateWaveGroup. EventBirthTrigger never sets it, so on that path the
		// key is whatever the last other arming stored, or 0.
		if (CreateScene.mAllBirthCommunicateGroupList.ContainsKey(this.mCommunicateWaveGroup)) {
			CreateCommunicateGroup tempCommunicateGroup = CreateScene.mAllBirthCommunicateGroupList[this.mCommunicateWaveGroup];
			// The time only ever moves earlier, so the group keeps the earliest event time of its
			// members. For example, a stored 30 with Time.time 25 becomes 25, while a current time
			// of 40 leaves it at 30.
			if (tempCommunicateGroup.mCurrentCommunicateEventBirthTime > Time.time) {
				tempCommunicateGroup.mCurrentCommunicateEventBirthTime = Time.time;
			}
		}
	}

	private bool isDetection;
	/// <summary>
	/// Seconds accumulated since the last arming; it is reset by each arming method.
	/// </summary>
	private float dataTime;
	#endregion
}
