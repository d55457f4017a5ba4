/*
 * Drives one pooled character built from three linked transforms: the NavMeshAgent's transform
 * (nav position), the CharacterController's transform, and the Animator's model transform.
 * Movement requests (nav destinations, looping direction moves, DOTween slides, a lerp) change the
 * nav position in FixedUpdate. LateUpdate then folds the model's horizontal root-motion offset
 * into that position and pushes the CharacterController after it, stopping on side hits. The
 * component also sets animator parameters, shader rim, flash and ambient values on cached
 * renderers, and pooled weapons and effects on named bones. Awake finds the components and runs
 * Init; SetupParts dresses a spawned model; DespawnParts undoes it before pooling.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class EntityController : MonoBehaviour {

	/// <summary>
	/// UpdateMoveLerp uses these three while the flag is set: each fixed step moves the nav
	/// transform from moveLerpFrom toward moveLerpTo.
	/// </summary>
	public bool isOpenMoveLerp = false;
	public Vector3 moveLerpFrom;
	public Vector3 moveLerpTo;

	/// <summary>
	/// Gates all of FixedUpdate. Init sets it true, and SetFixUpdate can switch the whole movement
	/// tick off.
	/// </summary>
	bool IsFixUpdate;

	/// <summary>
	/// Shared by every instance. Set from the first "zd_idle" state that LateUpdate sees while a
	/// non-zero state is active. Stays 0 until then, and 0 turns off the idle re-walk check.
	/// </summary>
	public static int zd_idle_namehash = 0;

	//传入模型的上的特效名字和挂接点
	public string _addModelEffectName;
	public int _addModelEffectSlot;

	/// <summary>
	/// The dragon effect's name and slot, recorded by AddDragonEffect so Clone can request it
	/// again. Empty and -1 mean none.
	/// </summary>
	string _dragEffectName;
	int _dragEffectSlot;

	/// <summary>
	/// Token of this controller's latest async dragon-effect request. OnLoadComplete compares it
	/// with the returned parameter.
	/// </summary>
	int mIdentifier;

    public Vector3 _testPos = Vector3.zero;

    /// <summary>
    /// FindClosestEdge with area mask -1 considers every area. It returns false when no navmesh is
    /// found near TargetPos.
    /// </summary>
    public bool CheckMoveTargetPos(Vector3 TargetPos)
    {
        NavMeshHit hit;
        bool IsHit = NavMesh.FindClosestEdge(TargetPos, out hit, -1);
        if (!IsHit)
        {
            return false;
        }
        return true;
    }

    public bool isRendering = true;

	private bool _enableShadowQuad = false;
	private FS_ShadowSimple _shadowQuad = null;
	private float _shadowSize = 0;

	public Transform[] _referencePoint;//0：身体中心，1：胸部，2：头部
	
	//移动的委托
	public VoidVector3Delegate OnMoveBegin;
	public VoidVector3Delegate OnMoveBeginLeft;
	public VoidVector3Delegate OnMoveBeginRight;
	public VoidVector3Delegate OnMoveEnd;
	public VoidDelegate OnAnimChanged;

	private bool _forEnableAmbientTest = true;
	
	public RuntimeAnimatorController mRuntimeAnimatorController;
	public GameObject mSkin;
	public Material mMaterial;
	public int _id;

	public SkinnedMeshRenderer _flashRender;

	private bool _rimEnable = false;
	public bool _targetAble = true;

	public List<Transform> _lstEffectPoint = new List<Transform>();
	public Dictionary<string, Transform> _dictEffectPoint = new Dictionary<string, Transform> ();
	
	/// <summary>
	/// Created in Awake with this controller and advanced by FixedUpdate with the fixed time step.
	/// </summary>
	private EntityPathMove _entityPathMove;
	
	/// <summary>
	/// Another entity that LateUpdate keeps this one from walking into, when collision detection is
	/// enabled.
	/// </summary>
	private EntityController _moveTarget;

	private EntityController _obstacleEntity;

	private float _aniSpeedCache = -1;

	private Color _flashColorTemp_current = Color.black;
	private Color _flashColorTemp_1 = Color.black;
	private Color _flashColorTemp_2 = Color.black;
	private Tweener _flashTweener;
	private Material _flashMat;
	private float _flashPower = 0;

	private bool _enableFlashFlag = false;
	
	/// <summary>
	/// Receives the nav position every fixed step and stop notifications. Init and DespawnParts
	/// clear its two callbacks.
	/// </summary>
	private EntityMovePoint_Cache _entityMovePointCache = new EntityMovePoint_Cache();
	
	//动画相关
	private Animator _animator;
	
	private Vector3 _vecTemp1;
	private Vector3 _vecTemp2;
	
	private NavMeshAgent _navMeshAgent;
	
	private AnimationEventDispatch _animEventDispatcher;
	
	private RendererEvent _rendererEvent;
	
	private Transform _entityTransformCache;
	
	/// <summary>
	/// Set once the agent reports a complete path or a positive remaining distance. The end-of-move
	/// check in FixedUpdate fires only after this is true, so a path that has not yet been computed
	/// is not taken as arrival.
	/// </summary>
	private bool _initPath = false; // NavMeshAgent
	
	private bool _navMove = false;
	
	private bool _enableDetectCollisions = true;
	
	//角色控制节点controller
	private CharacterController _character;
	private Transform _characterTrans;
	
	private Transform _bip001; // 阴影骨骼位置
	private Transform _shadowTrans; // 阴影套
	
	private Transform _despawnDragonEffect; // 龙脉效果
	
	/// <summary>
	/// When true, FixedUpdate re-issues MoveDir every step with _moveLoopDirTemp,
	/// _moveLoopSpeedTemp and _moveDirType.
	/// </summary>
	private bool _moveDirLoop = false;
	
	private float _moveLoopSpeedTemp = 0;
	
	private Vector3 _to; // NavMeshAgent移动的终点位置
	
	private Vector3 _lastPostion = Vector3.zero;
	
	private Transform _navTransformCache;
	
	/// <summary>
	/// Set by MoveDir and cleared by MoveTo_Nav and StopMove.
	/// </summary>
	private bool _moveDir = false;
	
	/// <summary>
	/// When true and no direction loop runs, FixedUpdate turns the model toward its nav
	/// displacement since the last step.
	/// </summary>
	private bool _moveFlag = false;

	/// <summary>
	/// The one running position tween. A new tween or a _setPos write kills it with Kill(false), so
	/// its OnComplete callback does not fire.
	/// </summary>
	private Tweener _currentNavTweener;
	
	public Transform navTransformCache
	{
		get{return _navTransformCache;}
	}
	
	public Transform characterTrans
	{
		get{return _characterTrans;}
	}
	
	public Transform entityTransCache
	{
		get{return _entityTransformCache;}
	}
	
	/// <summary>
	/// Reads the agent's transform. Writes go through NavMeshAgent.Move, so they take effect only
	/// while the agent is enabled and are ignored otherwise.
	/// </summary>
	public Vector3 navPosition
	{
		get{return _navTransformCache.position;}
		set
		{
			if(_navMeshAgent.enabled)
			{
				_navMeshAgent.Move(value - _navTransformCache.position);
			}
		}
	}
	
	/// <summary>
	/// Teleports both the nav and character transforms. The agent is disabled around the writes and
	/// then restored, so its own position handling does not override the new position. A running
	/// tween is killed first so it cannot pull the entity back.
	/// </summary>
	public Vector3 _setPos
	{
		set
		{
			bool navCache = _navMeshAgent.enabled;
			if(navCache)
			{
				_navMeshAgent.enabled = false;
			}
			if(_currentNavTweener != null && _currentNavTweener.IsPlaying())
			{
				_currentNavTweener.Kill(false);
			}
			_navTransformCache.position = value;
			_characterTrans.position = value;
			if(navCache)
			{
				_navMeshAgent.enabled = true;
			}
		}
	}

	/// <summary>
	/// Same as _setPos but in local space. It does nothing when there is no agent and does not
	/// touch the running tween.
	/// </summary>
	public Vector3 _setLoacalPos
	{
		set
		{
			if(_navMeshAgent == null) return;
			bool navCache = _navMeshAgent.enabled;
			if(navCache)
			{
				_navMeshAgent.enabled = false;
			}

			_navTransformCache.localPosition = value;
			_characterTrans.localPosition = value;
			if(navCache)
			{
				_navMeshAgent.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// The path mover is created before Init, so it exists when FixedUpdate first runs.
	/// </summary>
	void Awake()
	{
		_entityPathMove = new EntityPathMove(this);

		AwakeInit ();

		Init();
	}

	/// <summary>
	/// Every lookup is skipped when the reference is already set. A CharacterController gets an
	/// EntityCharacter whose _father points back here, and it is registered in the shared
	/// _allCharacters list.
	/// </summary>
	void AwakeInit()
	{
		if(_navMeshAgent == null)
		{
			_navMeshAgent = GetComponentInChildren<NavMeshAgent>();
		}
		
		if(_character == null)
		{
			_character = GetComponentInChildren<CharacterController>();
		}
		
		if(_navMeshAgent != null)
		{
			_navTransformCache = _navMeshAgent.transform;
		}
		
		if(_character != null)
		{
			_allCharacters.Add(_character);

			_characterTrans = _character.transform;
			
			EntityCharacter ec = _character.GetComponent<EntityCharacter>();
			if(ec == null)
			{
				ec = _character.gameObject.AddComponent<EntityCharacter>();
			}
			
			ec._father = this;
		}
	}
	
	/// <summary>
	/// Names of the prefab, weapons and weapon effects that actually spawned. Clone replays them on
	/// a fresh instance.
	/// </summary>
	string _prefabName = string.Empty;
	string _weaponLeftName = string.Empty;
	string _weaponBackName = string.Empty;
	string _weaponRightName = string.Empty;
	string _effLeftName = string.Empty;
	string _effBackName = string.Empty;
	string _effRightName = string.Empty;

	/// <summary>
	/// Spawned weapons and their effects. DespawnParts returns them to their pools.
	/// </summary>
	private List<Transform> _entityPartsBuff = new List<Transform>();
	private List<Transform> _effectPartsBuff = new List<Transform>();
	public List<Transform> _despawnEffectList = new List<Transform>();


	/// <summary>
	/// Can be called again to reset a pooled instance. It re-parents mSkin under the character,
	/// applies the animator controller, rebuilds the renderer list, hooks RendererEvent and
	/// AnimationEventDispatch back to this controller, and looks up bones by exact name. When
	/// several transforms share a bone name, the last one found wins.
	/// </summary>
	public void Init()
	{
		_prefabName = string.Empty;
		_weaponLeftName = string.Empty;
		_weaponBackName = string.Empty;
		_weaponRightName = string.Empty;
		_effLeftName = string.Empty;
		_effBackName = string.Empty;
		_effRightName = string.Empty;
		
		IsFixUpdate = true;
		
		_dragEffectName = string.Empty;
		_dragEffectSlot = -1;

		if(mSkin != null && _character != null)
		{
			mSkin.transform.parent = _character.transform;
			mSkin.transform.localPosition = Vector3.zero;
			mSkin.transform.localEulerAngles = Vector3.zero;
			mSkin.transform.localScale = Vector3.one;
		}
		if(_animator == null)
		{
			_animator = GetComponentInChildren<Animator>();
		}
		
		if(_animator != null)
		{
			if(mRuntimeAnimatorController != null)_animator.runtimeAnimatorController = mRuntimeAnimatorController;
		}
		
		
		CacheRenderers();
		
		if(_flashRender == null)
		{
			_flashRender = GetComponentInChildren<SkinnedMeshRenderer>();
		}
		
		if(mMaterial != null && _flashRender != null)
		{
			_flashRender.sharedMaterial = mMaterial;
			_flashRender.receiveShadows = false;
			
			_flashMat = null;
			
			_rendererEvent = _flashRender.GetComponent<RendererEvent>();
			if(_rendererEvent == null)
			{
				_rendererEvent = _flashRender.gameObject.AddComponent<RendererEvent>();
			}
			
			_rendererEvent._entityController = this;
		}
		
		if(_animator != null)
		{
			_entityTransformCache = _animator.transform;
			
			_animEventDispatcher = _entityTransformCache.gameObject.GetComponent<AnimationEventDispatch>();
			if(_animEventDispatcher == null)
			{
				_animEventDispatcher = _entityTransformCache.gameObject.AddComponent<AnimationEventDispatch>();
			}
			
			_animEventDispatcher._entityController = this;

			_lastAnimatorInfo = _animator.GetCurrentAnimatorStateInfo(0);
		}
		
		if(_entityMovePointCache != null)
		{
			_entityMovePointCache._movePointEnd = null;
			_entityMovePointCache._movePointUpdate = null;
		}
		
		Transform[] ts = null;
		Transform[] allTransforms = transform.GetComponentsInChildren<Transform> ();


		// Index 0 is "Bip001 Spine", 1 is "Bip001 Spine1" and 2 is "Bip001 Head". GetSlot(int)
		// maps slots 3, 2 and 1 onto these. A missing bone leaves its entry null.
		_referencePoint = new Transform[3];
		
		foreach(Transform t in allTransforms)
		{
			if(t.name == "Bip001 Spine")
			{
				_referencePoint [0] = t;
			}
			
			if(t.name == "Bip001")
			{
				_bip001 = t;
			}
		}
		
		foreach(Transform t in allTransforms)
		{
			if(t.name == "Bip001 Spine1")
			{
				_referencePoint [1] = t;
			}
		}
		
		foreach(Transform t in allTransforms)
		{
			if(t.name == "Bip001 Head")
			{
				_referencePoint [2] = t;
			}
		}
		

		
		// Every transform under Bip001, including Bip001 itself, becomes an effect point keyed by
		// name. GetSlot(string) and SetupParts look weapon slots up here.
		if(_bip001 != null)
		{
			ts = _bip001.GetComponentsInChildren<Transform> ();
			
			_lstEffectPoint.Clear();
			
			foreach(Transform t in ts)
			{
				_lstEffectPoint.Add(t);
			}
		}

		Transform tsCache = null;
		// Entries are written by name. A later transform with the same name replaces an earlier
		// one.
		for(int i = 0, max = _lstEffectPoint.Count; i < max; i++)
		{
			tsCache = _lstEffectPoint[i];

			_dictEffectPoint[tsCache.name] = tsCache;

		}

		SetVisible (true);
		_targetAble = true;
	}
	
	/// <summary>
	/// The ambient override keeps saved values by list index. If the override is still active, it
	/// is restored first so the saved values still line up with the old list before it is rebuilt.
	/// </summary>
	void CacheRenderers()
	{
		if(false == _forEnableAmbientTest)
		{
			EnableAmbient(true);
			Debug.LogError("环境光影响未正常还原  EntityController:CacheRenderers");
		}
		
		_renderers.Clear();
		Renderer[] rs = GetComponentsInChildren<MeshRenderer>();
		
		_renderers.AddRange(rs);
		
		rs = GetComponentsInChildren<SkinnedMeshRenderer>();
		
		_renderers.AddRange(rs);
	}

	/// <summary>
	/// Set by DoOnStart. Start calls it once, so it must be assigned before Unity runs Start.
	/// </summary>
	private VoidDelegate _onStart;

	void Start()
	{
		if(_onStart != null)
		{
			_onStart();
		}
	}

	/// <summary>
	/// Re-enabling drops any pending delayed callback from DoCallback_Delay.
	/// </summary>
	void OnEnable()
	{
		_callbackFlag = false;

		if(_character != null)
		{
			_character.enabled = true;
		}
	}
	
	void OnDestroy()
	{
		if(_character != null)
		{
			_allCharacters.Remove(_character);
		}
	}

	/// <summary>
	/// Turning the agent off and on again makes it re-read its transform position.
	/// </summary>
	void ActiveNavMeshAgent()
	{
		if(_navMeshAgent != null)
		{
			_navMeshAgent.enabled = false;
			_navMeshAgent.enabled = true;
		}
	}
	
	/// <summary>
	/// State of layer 0 in the previous LateUpdate. A change in nameHash counts as an animation
	/// change.
	/// </summary>
	AnimatorStateInfo _lastAnimatorInfo;

	/// <summary>
	/// Shared by all instances. When false, LateUpdate places the character transform directly
	/// instead of calling CharacterController.Move.
	/// </summary>
	public static bool _enableCollisionFlags = true;

	/// <summary>
	/// Runs after animation so root motion is already applied. If the model is in idle while the
	/// agent still has more than its stopping distance to go, the walk state 1 is set again.
	/// Entering "zd_idle" with a non-zero state forces state 0. Every state change raises
	/// OnAnimChanged.
	/// </summary>
	public void LateUpdate()
	{
		if(_animator == null) return;

		AnimatorStateInfo nowAnimatorInfo = _animator.GetCurrentAnimatorStateInfo(0);
		if(zd_idle_namehash != 0)
		{
			if(nowAnimatorInfo.nameHash == zd_idle_namehash && _navMeshAgent.enabled)
			{
				if(_navMeshAgent.hasPath && _navMeshAgent.remainingDistance > _navMeshAgent.stoppingDistance)
				{
					SetAnimationState("state", 1);
				}
			}
		}
		
		if(_lastAnimatorInfo.nameHash != nowAnimatorInfo.nameHash)
		{
			_lastAnimatorInfo = nowAnimatorInfo ;
			
			if(_currentAnimationState != 0 && nowAnimatorInfo.IsName("zd_idle"))
			{
				SetAnimationState("state", 0);
				
				if(zd_idle_namehash == 0)
				{
					zd_idle_namehash = nowAnimatorInfo.nameHash;
				}
			}
			
			if(OnAnimChanged != null)
			{
				OnAnimChanged();
			}
		}
		
		if(_navMeshAgent != null && false == _navMeshAgent.enabled) return;
		
		// Root motion is moved off the model and onto the nav position: the model keeps only its
		// local height. For example, model local (0.3, 0.1, 0.2) and nav (5, 0, 5) give model
		// local (0, 0.1, 0) and target (5.3, 0, 5.2).
		_vecTemp1 = _entityTransformCache.localPosition;
		
		_vecTemp2 = _vecTemp1;
		_vecTemp2.x = 0;
		_vecTemp2.z = 0;
		_entityTransformCache.localPosition = _vecTemp2;
		
		_vecTemp1.y = 0;
		
		_vecTemp2 = navPosition;
		_vecTemp2 += _vecTemp1;
		
		_vecTemp1 = _vecTemp2;
		
		// No horizontal motion this frame, so there is nothing to move.
		if(_vecTemp2 == _characterTrans.position)
		{
			return;
		}
		
		// The step is skipped when the target position lies within the two radii of moveTarget and
		// is closer to moveTarget than the current position. Steps that lead away are still
		// allowed.
		if(moveTarget != null && moveTarget._targetAble && _enableDetectCollisions == true)
		{
			float moveTargetDistance = Vector3.Distance(_vecTemp2, moveTarget.navPosition);
			
			if(moveTargetDistance < characterRadius + moveTarget.characterRadius)
			{
				float detectCollisionsDistance = Vector3.Distance(navPosition, moveTarget.navPosition);
				
				if(detectCollisionsDistance > moveTargetDistance) // 更近
				{
					return;
				}
			}
		}
		
		// The agent moves first. The CharacterController then follows by the difference between
		// the agent's position and its own.
		navPosition = _vecTemp2;
		if(_enableCollisionFlags == false)
		{
			_characterTrans.position = navPosition;
		}
		else
		{
			CollisionFlags cf = _character.Move(navPosition - _characterTrans.position);
			
			// After the second Move, the nav position is reset to wherever the controller ended,
			// so the two transforms agree again.
			if((cf & CollisionFlags.Sides) == CollisionFlags.Sides)
			{
				// 如果是侧面碰撞关闭移动
				StopMove_Nav();
				
				// 附上 Y 轴的向量再次移动一次 到 地面上
				_character.Move(_vecTemp1 - characterTrans.position);
				
				// 刷新位置
				navPosition = characterTrans.position;
				
				_entityMovePointCache.OnStopMove(navPosition, false);
			}
		}
	}
	
	/// <summary>
	/// One renderer's ambient and gray values, saved by EnableAmbient(false) so EnableAmbient(true)
	/// can restore them.
	/// </summary>
	public struct ShaderParams
	{
		public float _ambientScale;
		public float _grayScale;
	}
	
	/// <summary>
	/// Null when no override is active. Otherwise it lines up index by index with _renderers.
	/// </summary>
	ShaderParams[] _shaderParams;


    /// <summary>
    /// The shadow object is built on the first frame the shadow is enabled, Bip001 exists, and no
    /// shadow object exists yet. After that, its x and z follow Bip001 each frame while its own
    /// height stays.
    /// </summary>
    void Update()
	{
		if(_shadowQuad == null && _bip001 != null && enableShadowQuad == true)
		{
			GameObject go = new GameObject("fs_shadow");
			_shadowTrans = go.transform;
			
			go.transform.parent = _characterTrans;
			
			go.transform.localPosition = new Vector3(0, 2, 0);
			go.transform.localEulerAngles = Vector3.zero;
			go.transform.localScale = Vector3.one;
			
			FS_ShadowSimple fss = go.AddComponent<FS_ShadowSimple>(); // 阴影
			
			fss.maxProjectionDistance = 6;
			fss.shadowHoverHeight = 0.1f;
			
			_shadowQuad = fss;

			_shadowQuad.girth = _shadowSize;
			
			_shadowQuad.enabled = enableShadowQuad;
		}
		
		if(_shadowTrans != null && _bip001 != null)
		{
			_vecTemp1 = _bip001.position;
			_vecTemp2 = _shadowTrans.position;
			_vecTemp1.y = _vecTemp2.y;
			_vecTemp2 = _vecTemp1;
			_shadowTrans.position = _vecTemp2;
		}
	}
	
	void CharacterMoveTo(Vector3 pos)
    {
		if(_character.Move(pos - _characterTrans.position) == CollisionFlags.Sides)
		{
			navPosition = _vecTemp1;
		}
	}

    /// <summary>
    /// Starts from the character transform's current position. UpdateMoveLerp applies the motion to
    /// the nav transform.
    /// </summary>
    public void OpenMoveLerp(Vector3 endPosition)
    {
		isOpenMoveLerp = true;
		moveLerpFrom = characterTrans.position;
		moveLerpTo = endPosition;
    }

    public void CloseMoveLerp()
    {
		isOpenMoveLerp = false;
    }

	/// <summary>
	/// Shared by all instances. It is the fraction of the remaining distance covered per second.
	/// </summary>
	public static float lerpSpd = 6;

    /// <summary>
    /// Each step moves lerpSpd × deltaTime of the remaining gap. With 6 and 0.02 that is 0.12, so 1
    /// unit away gives a 0.12 move. The lerp stops once the squared distance is under 0.05, about
    /// 0.22 units. It writes the nav transform directly, not through the agent.
    /// </summary>
    public void UpdateMoveLerp()
    {
		if (isOpenMoveLerp)
		{
			Vector3 postionCur = Vector3.Lerp(moveLerpFrom, moveLerpTo, lerpSpd * Time.deltaTime);
			Vector3 offset = postionCur - moveLerpFrom;
			_navTransformCache.position += offset;
			moveLerpFrom = postionCur;

			if (Vector3.SqrMagnitude(moveLerpFrom - moveLerpTo) < 0.05f)
			{
				isOpenMoveLerp = false;
			}
		}
    }

	public void SetFixUpdate(bool flag)
	{
		IsFixUpdate = flag;
	}

	/// <summary>
	/// Runs in this order: lerp, move-point cache, path mover, look-at, control re-enable timer,
	/// delayed callback timer, then movement. With the agent enabled, movement is a direction loop
	/// or turning toward the path plus arrival detection. Without it, the transform walks toward
	/// _moveTo.
	/// </summary>
	public void FixedUpdate()
	{
		if (!IsFixUpdate) return;

		UpdateMoveLerp ();

		_entityMovePointCache.OnUpdateCachePoint(navTransformCache.position, Time.fixedDeltaTime);

		if(_entityPathMove != null)
		{
			_entityPathMove.Update(Time.fixedDeltaTime);
		}
		
		if(_lookAtTarget != null)
		{
			RotateToTarget(_lookAtTarget.position);
		}
		
		// 流程控制使能的时间使能
		if(_enableControlDelayFlag)
		{
			_enableControlDelayDelta += Time.fixedDeltaTime;
			
			if(_enableControlDelayDelta >= _enableControlDelayTime)
			{
				_enableControlDelayFlag = false;
				_enableControlDelayDelta = 0;
				
				_enableControl = true;
			}
		}
		
		if(_callbackFlag == true)
		{
			_callbackTimeDelta += Time.fixedDeltaTime;
			
			if(_callbackTimeDelta >= _callbackDelay)
			{
				_callbackFlag = false;
				_callbackTimeDelta = 0;
				
				if(_onCallback != null)
				{
					_onCallback(this);
				}
			}
		}
		
		if(_navMeshAgent != null && _navMeshAgent.enabled)
		{
			if(_moveDirLoop == true)
			{
				switch(_moveDirType)
				{
				
				case emMoveDir.md_forward:
					// Left and right loops recompute the side vector from the current facing each
					// step, so the entity keeps strafing relative to where it looks. Forward keeps
					// a fixed direction and turns toward it.
					RotateToDir(_moveLoopDirTemp);
					break;
					
				case emMoveDir.md_left:
					_moveLoopDirTemp = -_entityTransformCache.right;
					break;
					
				case emMoveDir.md_right:
					_moveLoopDirTemp = _entityTransformCache.right;
					break;
				}
				
				MoveDir(_moveLoopDirTemp, _moveLoopSpeedTemp, _moveDirType);
				
				// MoveDir goes through MoveTo_Nav, which clears the loop flag, so the flag is set
				// again here to keep the loop running.
				_moveDirLoop = true;
			}
			else
			{
				if(_moveFlag == true)
				{
					if(navTransformCache.position != _lastPostion)
					{
						_moveDirTemp = navTransformCache.position - _lastPostion;
						_moveDirTemp.Normalize();
						
						RotateToDir(_moveDirTemp);
					}
					
					_lastPostion = navTransformCache.position ;
				}
			}
			
			// Everything below applies only to destinations set through MoveTo_Nav.
			if(_navMove == false) return;
			
			entityMovePointCache.OnMove();
			
			if(_navMeshAgent.pathStatus == NavMeshPathStatus.PathComplete || _navMeshAgent.remainingDistance > 0)
			{
				_initPath = true;
				
				if(_navMeshAgent.pathStatus == NavMeshPathStatus.PathComplete)
				{
					// Once the path is complete, the character transform is snapped to the agent's
					// position through _setPos.
					_setPos = navPosition;
				}
			}
			
			if(_navMeshAgent.pathStatus == NavMeshPathStatus.PathComplete || _navMeshAgent.remainingDistance <= _navMeshAgent.stoppingDistance)
			{
				// The move finishes only when OnMoveEnd is assigned. It then stops the agent,
				// reports the recorded destination, and tells the move-point cache.
				if(_initPath && OnMoveEnd != null)
				{
					_navMove = false;
					_initPath = false;
					
					StopMove_Nav();
					OnMoveEnd(_to);
					_entityMovePointCache.OnStopMove(navPosition, false);
				}
			}
		}
		else
		{
			if(_moveTo != null)
			{
				_moveDirTemp = _moveTo.position - navTransformCache.position;
				_moveDirTemp.Normalize();
				
				RotateToDir(_moveDirTemp);
				
				// Moves at _moveSpeed units per second. When within 0.1 units it clears _moveTo
				// and raises _onMoveTargetEnd once.
				navTransformCache.position = Vector3.MoveTowards(navTransformCache.position, _moveTo.position, _moveSpeed * Time.fixedDeltaTime);
				
				if(Vector3.Distance(navTransformCache.position, _moveTo.position) < 0.1f)
				{
					_moveTo = null;
					
					if(_onMoveTargetEnd != null)
					{
						_onMoveTargetEnd(this);
					}
				}
			}
		}
	}

	//call back

	private VoidEntityController _onMoveEndDotTween;

	private VoidEntityController _onMoveEndDotTweenNav;
	private VoidEntityController _onMoveTargetEnd;
	
	private VoidEntityController _OnFallDownBegin;
	private VoidEntityController _OnFallDownEnd;
	private VoidEntityController _OnStandUp;

	private VoidEntityController _onCallback;
	
	#region animation

	public void SetAnimationSpeed(float spd)
	{
		if(_animator == null) return;

		_animator.speed = spd;
	}

	/// <summary>
	/// The names "0" and empty are treated as no animation. The clip restarts at normalized time 0
	/// on layer 0.
	/// </summary>
	public void PlayAnimation(string name)
	{
		if(_animator == null || name.Equals("0") || name.Equals(string.Empty)) {
			return;
		}
		_animator.Play(name, 0, 0);//去掉过渡
	}
	
	public void PlayAnimation(string name, int state)
	{
		if(_animator == null || name.Equals("0") || name.Equals(string.Empty))
		{
			return;
		}
		
		_animator.Play(name, 0, 0);//去掉过渡
		
		SetAnimationState("state", state);
	}
	
	/// <summary>
	/// Sets the state parameter before Play and does not pass a start time, unlike the other
	/// overloads.
	/// </summary>
	public void PlayAnimation_CacheAction(string name, int state)
	{
		if(_animator == null || name.Equals("0") || name.Equals(string.Empty))
		{
			return;
		}
		
		SetAnimationState("state", state);
		
		_animator.Play(name,0);
	}
	
	int _currentAnimationState = 0;
	
	public int currentAnimationState
	{
		get{return _currentAnimationState;}
	}
	
	/// <summary>
	/// The integer parameter is written only when val differs from the cached
	/// _currentAnimationState. The cache does not depend on name, so a different parameter name
	/// with the same value is skipped.
	/// </summary>
	public void SetAnimationState(string name, int val)
	{
		if(_animator == null)
		{
			return;
		}
		
		if(val != _currentAnimationState)
		{
			_currentAnimationState = val;
			
			_animator.SetInteger(name, val);
		}
	}
	
	public void SetAnimationState(string name, bool val)
	{
		if(_animator == null)
		{
			return;
		}
		_animator.SetBool(name, val);
	}
	
	public void SetAnimationState(string name, float val)
	{
		if(_animator == null)
		{
			return;
		}
		_animator.SetFloat(name, val);
	}

	#endregion animation

	#region nav agent

	/// <summary>
	/// The agent is reset only when its object is active and it is enabled. _moveFlag is cleared in
	/// every case, so turning toward the travel direction always stops.
	/// </summary>
	void StopMove_Nav()
	{
		if(_navMeshAgent == null)
		{
			return;
		}
		
		if(navTransformCache.gameObject.activeSelf && _navMeshAgent.enabled)
		{
			_navMove = false;
			_initPath = false;
			_navMeshAgent.ResetPath();

            _navMeshAgent.Stop();
		}
		
		_moveFlag = false;
	}
	
	public float GetCurrentAnimationLength()
	{
		if(_animator == null)
		{
			return 0;
		}
		
		return _animator.GetCurrentAnimatorStateInfo(0).length;
	}
	
	/// <summary>
	/// Root motion follows the agent. LateUpdate then turns the model's root motion into nav
	/// movement, and without the agent it stays on the model.
	/// </summary>
	public void EnableNavMeshAgent(bool val)
	{
		if(_navMeshAgent == null)
		{
			return;
		}
		
		_navMeshAgent.enabled = val;
		
		if(_animator != null)
		{
			_animator.applyRootMotion = val;
		}
	}
	
	/// <summary>
	/// 是否分配碰撞体躲避 
	/// </summary>
	/// <param name="val">If set to <c>true</c> value.</param>
	public void EnableDetectCollisions(bool val)
	{
		if(_enableDetectCollisions == val)
		{
			return;
		}
		
		if(character == null)
			return;
		
		_enableDetectCollisions = val;
	}
	
	/// <summary>
	/// The direction is flattened to the ground plane, and a zero direction is ignored. After
	/// LookRotation, pitch and roll are cleared.
	/// </summary>
	public void RotateCharacterToDir(Vector3 dir)
	{
		dir.y = 0;
		
		if(dir.sqrMagnitude == 0)
		{
			return;
		}
		
		if(_characterTrans == null)
			return;
		
		_characterTrans.localRotation = Quaternion.LookRotation(dir, Vector3.up);
		
		ResetCharacterEulerXZ();
	}
	
	public void ResetCharacterEulerXZ()
	{
		Vector3 vetemp = _characterTrans.eulerAngles;
		
		vetemp.x = 0;
		vetemp.z = 0;
		
		_characterTrans.eulerAngles = vetemp;
	}
	
	public void RotateToDir(Vector3 dir)
	{
		dir.y = 0;
		
		if(dir.sqrMagnitude == 0)
		{
			return;
		}
		
		if(_entityTransformCache == null)
			return;
		
		_entityTransformCache.localRotation = Quaternion.LookRotation(dir, Vector3.up);
		
		ResetEulerXZ();
	}
	
	Transform _lookAtTarget = null;

	Transform _moveTo;

	float _moveSpeed;
	
	/// <summary>
	/// 复写旋转 每帧进行
	/// </summary>
	/// <param name="lookat">Lookat.</param>
	public void LookAtTarget(Transform lookat)
	{
		_lookAtTarget = lookat;
	}
	
	/// <summary>
	/// Called every fixed step while a look-at target is set. The target's height is matched to the
	/// nav transform, or to the model when the agent is off, so the entity turns only around y.
	/// </summary>
	public void RotateToTarget(Vector3 targetPos)
	{
		if(_navMeshAgent.enabled)
		{
			targetPos.y = navTransformCache.position.y;
			
			Vector3 vetemp = targetPos - navTransformCache.position;
			if(vetemp.Equals(Vector3.zero) == false)
			{
				_entityTransformCache.localRotation = Quaternion.LookRotation(vetemp, Vector3.up);
			}
		}
		else
		{
			targetPos.y = entityTransCache.position.y;
			
			Vector3 vetemp = targetPos - entityTransCache.position;
			if(vetemp.Equals(Vector3.zero) == false)
			{
				_entityTransformCache.localRotation = Quaternion.LookRotation(vetemp, Vector3.up);
			}
		}
		
		ResetEulerXZ();
	}
	
	public void ResetEulerXZ()
	{
		Vector3 vetemp = _entityTransformCache.eulerAngles;
		
		vetemp.x = 0;
		vetemp.z = 0;
		
		_entityTransformCache.eulerAngles = vetemp;
	}
	

	/// <summary>
	/// If SetDestination refuses targetPos, the nearest sampled navmesh point is tried once. The
	/// result is false when there is no agent or both attempts fail. On success it stores the
	/// destination and start position, clears any direction loop, and raises the begin delegate
	/// that matches dir.
	/// </summary>
	public bool MoveTo_Nav(Vector3 targetPos, float speed = 3.5f, emMoveDir dir = emMoveDir.md_forward)
	{
		if(_navMeshAgent == null)
		{
			return false;
		}
		
		_navMeshAgent.speed = speed;

		if(_navMeshAgent.SetDestination(targetPos) == false) 
		{
			NavSamplePositionResult sampleResult = NavSamplePosition.Do(targetPos);
			if (sampleResult._flag == false)
			{
				return false;
			}

			targetPos = sampleResult._pos;
			if (_navMeshAgent.SetDestination(targetPos) == false)
			{
				return false;
			}
		}
		
		_to = targetPos; // NavMeshAgent 移动的终点
		
		_lastPostion = _navTransformCache.position;
		
		_initPath = false;
		
		_navMove = true;
		_moveDirLoop = false;
		
		switch(dir)
		{
		case emMoveDir.md_forward:
			if(OnMoveBegin != null)
			{
				OnMoveBegin(_to);
			}
			break;
			
		case emMoveDir.md_left:
			if(OnMoveBeginLeft != null)
			{
				OnMoveBeginLeft(_to);
			}
			break;
			
		case emMoveDir.md_right:
			if(OnMoveBeginRight != null)
			{
				OnMoveBeginRight(_to);
			}
			break;
        default:
            break;
		}
		
		_moveFlag = true; // 是否允许转身
		_moveDir = false;
		
		return true;
	}

	/// <summary>
	/// 移动到 Entity 身体的位置，不是 Nav 的位置
	/// </summary>
	/// <param name="targetPos">Target position.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="callBack">Call back.</param>
	public void MoveTo_DotTween_Entity(Vector3 targetPos, float duration, VoidEntityController callBack = null)
	{
		if(_currentNavTweener != null && _currentNavTweener.IsPlaying())
		{
			_currentNavTweener.Kill(false);
		}

		_currentNavTweener = DOTween.To(
			()=>{ return entityTransCache.position; },  // getter
			x=>{ entityTransCache.position = x;}, // setter
			targetPos,
			duration);
		_currentNavTweener.OnComplete(OnMoveToEnd_DotTween);
		_onMoveEndDotTween = callBack;
	}
	
	/// <summary>
	/// 通过 dotween 移动
	/// </summary>
	/// <param name="targetPos">终点位置.</param>
	/// <param name="duration">移动时间.</param>
	/// <param name="callBack">完成移动后的回调.</param>
	public void MoveTo_DotTween_Nav(Vector3 targetPos, float duration, VoidEntityController callBack = null)
	{
		if(_navMeshAgent == null)
		{
			return;
		}
		
		if(_currentNavTweener != null && _currentNavTweener.IsPlaying())
		{
			_currentNavTweener.Kill(false);
		}

		_onMoveEndDotTweenNav = callBack;
		
		if(duration <= 0)
		{
			navPosition = targetPos;
			OnMoveToEnd_DotTween_Nav();
		}
		else
		{
			_currentNavTweener = DOTween.To(
				()=>{ return navTransformCache.position; },  // getter
				x=>{ navPosition = x;}, // setter
				targetPos,
				duration);
			_currentNavTweener.OnComplete(OnMoveToEnd_DotTween_Nav);
		}
	}
	

	/// <summary>
	/// 向前冲击
	/// </summary>
	/// <param name="dis">距离</param>
	/// <param name="dur">持续时间</param>
	public void ImpactForward_Nav(float dis, float dur)
	{
		Vector3 forward = _entityTransformCache.forward;
		Vector3 to = navTransformCache.position;
		
		forward.Normalize();
		
		MoveTo_DotTween_Nav(to + forward * dis, dur, null);
	}
	
	void OnMoveToEnd_DotTween_Nav()
	{
		StopMove_Nav();
		
		if(_onMoveEndDotTweenNav != null)
		{
			_onMoveEndDotTweenNav(this);
		}
	}
	
	private void OnMoveToEnd_DotTween()
	{
		if(_onMoveEndDotTween != null)
		{
			_onMoveEndDotTween(this);
		}
	}

	#endregion nav agent
	
	#region shader
	/// <summary>
	/// Mesh and skinned renderers under this object, rebuilt by CacheRenderers. The material calls
	/// below use Renderer.material, which gives each renderer its own material instance.
	/// </summary>
	private List<Renderer> _renderers = new List<Renderer>();

	/// <summary>
	/// false saves each renderer's _AmbientScale and _GrayScale, then sets them to 0 and 1. true
	/// writes the saved values back. A repeated false keeps the first saved set.
	/// </summary>
	public void EnableAmbient(bool flag)
	{
		if(flag)
		{
			if(_shaderParams != null)
			{
				for(int i = 0, max = _renderers.Count; i < max; i++)
				{
					_renderers[i].material.SetFloat("_AmbientScale", _shaderParams[i]._ambientScale);
					_renderers[i].material.SetFloat("_GrayScale", _shaderParams[i]._grayScale);
				}
			}
			_shaderParams = null;
		}
		else
		{
			if(_shaderParams == null)
			{
				if(_renderers != null && _renderers.Count > 0)
				{
					_shaderParams = new ShaderParams[_renderers.Count];
					for(int i = 0; i < _renderers.Count; i++)
					{
						_shaderParams[i]._ambientScale = _renderers[i].material.GetFloat("_AmbientScale");
						_shaderParams[i]._grayScale = _renderers[i].material.GetFloat("_GrayScale");
					}
				}
			
				for(int i = 0, max = _renderers.Count; i < max; i++)
				{
					_renderers[i].material.SetFloat("_AmbientScale", 0f);
					_renderers[i].material.SetFloat("_GrayScale", 1f);
				}
			}
		}
		
		_forEnableAmbientTest = flag;
	}

	public void SetColor_MainColor(Color col)
	{
		for(int i = 0, max = _renderers.Count; i < max; i++)
		{
			_renderers[i].material.color = col;
		}
	}
	
	public void SetColor_TintColor(Color col)
	{
		for(int i = 0, max = _renderers.Count; i < max; i++)
		{
			_renderers[i].material.SetColor("_TintColor", col);
		}
	}
	
	public void AlphaTo_DotTween_TintColor(float endVal, float dur)
	{
		for(int i = 0, max = _renderers.Count; i < max; i++)
		{
			DOFade(_renderers[i].material, endVal, dur);
		}
	}


	public void AlphaTo_DotTween_MainColor(float endVal, float dur)
	{
		for(int i = 0, max = _renderers.Count; i < max; i++)
		{
			_renderers[i].material.DOFade(endVal, dur);
		}
	}

	/// <summary>
	/// Only the alpha of _TintColor changes toward endValue. RGB tweens from the current color to
	/// itself. SetTarget ties the tween to the material so it can be found or killed through it.
	/// </summary>
	void DOFade(Material target, float endValue, float duration)
	{
		Color col = target.GetColor("_TintColor");
		col.a = endValue;
		DOTween.To(()=>{ return target.GetColor("_TintColor"); }, x=> target.SetColor("_TintColor", x), col, duration)
			.SetTarget(target);
	}
	#endregion shader


	public Vector3 moveDirTmp
	{
		get{return _moveDirTemp;}
	}
	
	public EntityMovePoint_Cache entityMovePointCache
	{
		get{return _entityMovePointCache;}
	}
	
	public EntityPathMove entityPathMove
	{
		get{return _entityPathMove;}
	}
	
	public Vector3 moveLoopDirTemp
	{
		get{return _moveLoopDirTemp;}
	}

	public EntityController moveTarget
	{
		get{return _moveTarget;}
		set{_moveTarget = value;}
	}

	public RuntimeAnimatorController runtimeAnimatorController
	{
		get{return mRuntimeAnimatorController;}
		set
		{
			mRuntimeAnimatorController = value;
			if(animator != null)
			{
				animator.runtimeAnimatorController = mRuntimeAnimatorController;
			}
		}
	}

	public Renderer[] allChildrenRenderer
	{
		get{return _renderers.ToArray();}
	}

	public NavMeshAgent navMeshAgent
	{
		get{return _navMeshAgent;}
	}

	public RendererEvent rendererEvent
	{
		get{return _rendererEvent;}
	}

	public bool moveFlag
	{
		get{return _moveFlag;}
	}

	/// <summary>
	/// The shadow shows only when both this entity's flag and the global QualityMgr switch allow
	/// it. The setter also updates an existing shadow component right away.
	/// </summary>
	public bool enableShadowQuad
	{
		get{return _enableShadowQuad && QualityMgr.shadowQuadEnable;}
		set
		{
			_enableShadowQuad = value;
			if(_shadowQuad != null)
			{
				_shadowQuad.enabled = _enableShadowQuad && QualityMgr.shadowQuadEnable;
			}
		}
	}
	
	public void MoveDirLoop_Left(float speed = 3.5f)
	{
		MoveDirLoop(- _entityTransformCache.right, speed, emMoveDir.md_left);
	}
	
	public void MoveDirLoop_Right(float speed = 3.5f)
	{
		MoveDirLoop(_entityTransformCache.right, speed, emMoveDir.md_right);
	}
	
	Vector3 _moveLoopDirTemp = Vector3.zero;

	emMoveDir _moveDirType;
	
	/// <summary>
	/// Only stores the loop parameters. FixedUpdate carries out the movement while the agent is
	/// enabled.
	/// </summary>
	public void MoveDirLoop(Vector3 dir, float speed = 3.5f, emMoveDir dirType = emMoveDir.md_forward)
	{
		_moveDirLoop = true;
		
		_moveLoopDirTemp = dir;
		_moveLoopSpeedTemp = speed;
		_moveDirType = dirType;
	}

	/// <summary>
	/// 方向移动
	/// </summary>
	/// <param name="dir">方向</param>
	/// <param name="speed">移动速度</param>
	/// <param name="dirType">Dir type.</param>
	public void MoveDir(Vector3 dir, float speed = 3.5f, emMoveDir dirType = emMoveDir.md_forward)
	{
		_moveDirTemp.x = dir.x;
		_moveDirTemp.z = dir.z;
		_moveDirTemp.Normalize();
		MoveTo_Nav(navTransformCache.position + _moveDirTemp, speed, dirType);
		_moveDir = true;
		_moveDirType = dirType;
	}
	
	Vector3 _moveDirTemp = Vector3.zero;
	
	/// <summary>
	/// Clears every movement mode, then raises OnMoveEnd with the last recorded destination even if
	/// no nav move was running. notify is passed on to the move-point cache.
	/// </summary>
	public void StopMove(bool notify = false)
	{
		isOpenMoveLerp = false;

		_moveDirLoop = false;
		_moveDir = false;
		_navMove = false;
		_initPath = false;
		StopMove_Nav();
		
		if(OnMoveEnd != null)
		{
            OnMoveEnd(_to);
		}
		
		if(_entityPathMove != null)
		{
			_entityPathMove.Stop();
		}
		
		_entityMovePointCache.OnStopMove(navPosition, notify);
	}

	/// <summary>
	/// Gives the counter-clockwise turn angle in degrees, 0 to 360, on the xz plane. From (0, 0, 1)
	/// to (1, 0, 0): cosine 0 gives π/2, cross is -1, so the angle is 3π/2, which is 270. With eps
	/// 0, the 0 and 180 cases need exact cosines.
	/// </summary>
	float GetVectorRotateAngle(Vector3 from, Vector3 to)
	{
		//不要在y轴上计算角度，人物只能再xz平面进行旋转，投影到xz平面上。
		from.y = 0;
		to.y = 0;
		float Fromx, Fromz, Tox, Toz, angle = 0.0f, eps = 0.0f, PI, sqr, cosine;
		Fromx = from.x;
		Fromz = from.z;
		Tox = to.x;
		Toz = to.z;
		PI = Mathf.Acos(-1.0f);
		sqr = Mathf.Sqrt(Fromx * Fromx + Fromz * Fromz);
		Fromx /= sqr;
		Fromz /= sqr;
		sqr = Mathf.Sqrt(Tox * Tox + Toz * Toz);
		Tox /= sqr;
		Toz /= sqr;
		cosine = Fromx * Tox + Fromz * Toz;
		if (Mathf.Abs(cosine - 1.0f) <= eps)
			angle = 0.0f;
		else if (Mathf.Abs(cosine + 1.0f) <= eps)
			angle = PI;
		else
		{
			angle = Mathf.Acos(cosine);
			float cross = Fromx * Toz - Tox * Fromz;
			if (cross < 0)
				angle = 2.0f * PI - angle;
		}
		float vectorAngle;
		vectorAngle = angle * 180.0f / PI;
		return vectorAngle;
	}
	
	/// <summary>
	/// Resets the three linked transforms to their local origins and makes all renderers visible
	/// again.
	/// </summary>
	public void ResetPrefab()
	{
		if(_character != null)
		{
			_characterTrans.localPosition = Vector3.zero;
			_characterTrans.localEulerAngles = Vector3.zero;
		}
		
		if(_navMeshAgent != null)
		{
			_navTransformCache.localPosition = Vector3.zero;
			_navTransformCache.localEulerAngles = Vector3.zero;
			_navTransformCache.localScale = Vector3.one;
		}
		
		if(_animator != null)
		{
			_entityTransformCache.localPosition = Vector3.zero;
			_entityTransformCache.localEulerAngles = Vector3.zero;
			_entityTransformCache.localScale = Vector3.one;
		}
		
		SetVisible(true);
	}

	public void DoOnStart(VoidDelegate callback)
	{
		_onStart = callback;
	}

	/// <summary>
	/// One pending callback at a time. A new DoCallback_Delay replaces it, and the timer counts
	/// fixed time steps.
	/// </summary>
	bool _callbackFlag = false;
	float _callbackTimeDelta = 0;
	float _callbackDelay = 0;

	public void DoCallback_Delay(float delay, VoidEntityController callback)
	{
		_callbackFlag = true;
		_callbackDelay = delay;
		_callbackTimeDelta = 0;
		_onCallback = callback;
	}
	
	bool _enableControl = true;

	bool _enableControlDelayFlag;
	float _enableControlDelayDelta;
	float _enableControlDelayTime;

	public bool enableControl
	{
		get{return _enableControl;}
	}

	/// <summary>
	/// A positive autoEnableDelay sets control back to true after that many seconds of fixed steps,
	/// whatever flag was. For example, (false, 1.5) turns control off for 1.5 s.
	/// </summary>
	public void EnableControlFlag(bool flag, float autoEnableDelay = 0)
	{
		_enableControl = flag;
		
		if(autoEnableDelay > 0)
		{
			_enableControlDelayFlag = true;
			_enableControlDelayTime = autoEnableDelay;
			_enableControlDelayDelta = 0;
		}
	}
	
	public SkinnedMeshRenderer skinMeshRenderer
	{
		get{return _flashRender;}
	}
	
	/// <summary>
	/// Caches the flash renderer's material instance on first use. Flash and rim writes then go to
	/// that one instance.
	/// </summary>
	public Material oldMat
	{
		get
		{
			if (_flashMat == null && _flashRender != null)
			{
				_flashMat = _flashRender.material;
			}
			return _flashMat;
		}
	}
	
	public float flashPower
	{
		get {return _flashPower;}
		set
		{
			_flashPower = value;
			oldMat.SetFloat("_RimParam", _flashPower);
		}
	}
	
	public Animator animator
	{
		get{return _animator;}
	}

	float _characterRadius;

	/// <summary>
	/// The capsule center height is half of the larger of radius and height. Radius 0.5 with height
	/// 2 gives (0, 1, 0), and radius 3 with height 2 gives (0, 1.5, 0). The radius is stored even
	/// without a CharacterController.
	/// </summary>
	public float characterRadius
	{
		get{return _characterRadius;}
		set
		{
			if(_character != null)
			{
				_character.radius = value;

				if(_character.radius > _character.height)
				{
					_character.center = new Vector3(0, _character.radius * 0.5f, 0);
				}
				else
				{
					_character.center = new Vector3(0, _character.height * 0.5f, 0);
				}
			}
			
			_characterRadius = value;
		}
	}
	
	public CharacterController character
	{
		get{return _character;}
	}
	
	/// <summary>
	/// Completing the tween jumps flashPower to 0, and it is set to 0 again afterwards. A two-color
	/// flash also has its scheduled Invoke calls cancelled.
	/// </summary>
	public void StopFlash()
	{
		if(_flashTweener != null && _flashTweener.IsPlaying())
		{
			_flashTweener.Complete();
		}
		_flashTweener = null;
		
		flashPower = 0f;

		if(_enableFlashFlag)
		{
			_enableFlashFlag = false;
			
			CancelInvoke("DoFlashColor_1");
			CancelInvoke("DoFlashColor_2");
			CancelInvoke("DoFlashEnd");
		}
    }

	/// <summary>
	/// A positive power sets rim power and color on every cached renderer. Zero or less only zeroes
	/// the power.
	/// </summary>
	public void StartRimColor(Color col, float power)
	{
		if(power > 0)
		{
			_rimEnable = true;
			for(int i = 0, max = _renderers.Count; i < max; i++)
			{
				_renderers[i].material.SetFloat("_RimParam", power);
				_renderers[i].material.SetColor("_RimColor", col);
			}
		}
		else
		{
			for(int i = 0, max = _renderers.Count; i < max; i++)
			{
				_renderers[i].material.SetFloat("_RimParam", 0f);
			}
		}
	}
	
	public void EndRimColor()
	{
		if(!_rimEnable)
			return;
		_rimEnable = false;
		
		for(int i = 0, max = _renderers.Count; i < max; i++)
		{
			_renderers[i].material.SetFloat("_RimParam", 0f);
		}
	}

	/// <summary>
	/// 设置阴影的开关
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void EnableShadowQuad(bool flag, float size = 0)
	{
		enableShadowQuad = flag;
		
		if(size > 0)
		{
			_shadowSize = size;
		}
		
		if(_shadowQuad != null && size > 0)
		{
			_shadowQuad.girth = size;
		}
	}
	
	/// <summary>
	/// Does nothing while a two-color flash runs. Otherwise it sets the rim color and power on the
	/// cached material and, when dur &gt; 0, tweens the power down to 0 over dur.
	/// </summary>
	public void DoFlash(float dur, float power, Color col)
	{
		if(_enableFlashFlag)
		{
			return;
		}
		
		if(_flashTweener != null && _flashTweener.IsPlaying())
		{
			_flashTweener.Complete();
		}
		_flashTweener = null;
		
		_flashColorTemp_current = col;
		oldMat.SetColor("_RimColor", _flashColorTemp_current);

		flashPower = power;
		
		if(dur > 0)
		{
			_flashTweener = DOTween.To(
				() => flashPower, 
				x => flashPower = x, 
				0f, 
				dur);
		}
	}
	
	/// <summary>
	/// Schedules whole color cycles with Invoke, so the method names must match these strings.
	/// durTotal 1, dur1 0.2 and dur2 0.3 give 2 cycles: color 1 at 0, color 2 at 0.2, color 1 at
	/// 0.5, color 2 at 0.7, and the end at 1.
	/// </summary>
	public void DoFlash(float durTotal, float power, Color col1, float dur1, Color col2, float dur2)
	{
		if(_enableFlashFlag)
		{
			return;
		}
		
		if(_flashTweener != null && _flashTweener.IsPlaying())
		{
			_flashTweener.Complete();
		}
		
		_enableFlashFlag = true;
		
		flashPower = power;

		_flashColorTemp_current = col1;
		_flashColorTemp_1 = col1;
		_flashColorTemp_2 = col2;
		
		// 不一定整除的!!
		float durCir = dur1 + dur2;
		int count = 0;
		count = (int)(durTotal / durCir);

		float nextTime = 0;
		for(int i = 0; i < count; i++)
		{
			Invoke("DoFlashColor_1", nextTime);
			nextTime += dur1;
			
			Invoke("DoFlashColor_2", nextTime);
			nextTime += dur2;
		}

		Invoke("DoFlashEnd", durTotal);
	}
	
	void DoFlashColor_1()
	{
		if(_enableFlashFlag == false) return;
		_flashColorTemp_current = _flashColorTemp_1;
		oldMat.SetColor("_RimColor", _flashColorTemp_current); // 虽然是 material 但是已经调用过 oldmat 缓存的原因无法打开 原来属性
	}
	
	void DoFlashColor_2()
	{
		if(_enableFlashFlag == false) return;
		_flashColorTemp_current = _flashColorTemp_2;
		oldMat.SetColor("_RimColor", _flashColorTemp_current); // 虽然是 material 但是已经调用过 oldmat 缓存的原因无法打开 原来属性
	}
	
	void DoFlashEnd()
	{
		flashPower = 0;
		_enableFlashFlag = false;
	}
	
	/// <summary>
	/// Indexed by emEntityParts: 0 is the skinned mesh, then the left, right and back weapons.
	/// </summary>
	Transform[] _entityParts = new Transform[4];
	
	public void ShowParts(emEntityParts partType, bool visable)
	{
		if((int)partType >= 0 && (int)partType < _entityParts.Length && _entityParts[(int)partType] != null)
		{
			_entityParts[(int)partType].gameObject.SetActive(visable);
		}
		
		if(partType == emEntityParts.ep_mesh)
		{
			enableShadowQuad = visable;
		}
	}

	/// <summary>
	/// show/hide all child mesh renderers
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void ShowAllParts(bool flag)
	{
		for(int i = 0, max = _entityParts.Length; i < max; i++)
		{
			if(_entityParts[i] != null)
			{
				_entityParts[i].gameObject.SetActive(flag);
			}
		}
		
		enableShadowQuad = flag;
	}
	
	/// <summary>
	/// Includes inactive children, so renderers under hidden objects are switched too.
	/// </summary>
	public void SetVisible(bool flag)
	{
		Renderer[] ren = GetComponentsInChildren<Renderer>(true);
		for (int i = 0, max = ren.Length; i < max; i ++)
		{
			ren[i].enabled = flag;
		}
		
		enableShadowQuad = flag;
	}
	
	/// <summary>
	/// 如果是模型文件中的结构，以 prefabName 命产生新的 Entity
	/// </summary>
	public EntityController Clone()
	{
		Transform spawnCache = null;
		EntityController ec = null;
		
		entityPool.prefabs.TryGetValue(_prefabName, out spawnCache);
		if(spawnCache != null)
		{
			spawnCache = entityPool.Spawn(spawnCache);
		}
		
		if(spawnCache != null)
		{
			ec = spawnCache.GetComponent<EntityController>();
			if(ec != null)
			{
				ec.SetupParts(_weaponLeftName, _weaponRightName, _weaponBackName, _effLeftName, _effRightName, _effBackName, _prefabName);
				ec.AddDragonEffect(_dragEffectName, _dragEffectSlot);
			}
		}
		
		return ec;
	}
	
	/// <summary>
	/// 模型文件生成后，动态调整
	/// </summary>
	/// <param name="weaponLeft">Weapon left.</param>
	/// <param name="weaponRight">Weapon right.</param>
	/// <param name="weaponBack">Weapon back.</param>
	/// <param name="effectLeft">Effect left.</param>
	/// <param name="effectRight">Effect right.</param>
	/// <param name="effectBack">Effect back.</param>
	public void SetupParts(string weaponLeft, string weaponRight, string weaponBack, string effectLeft, string effectRight, string effectBack, string prefabName)
	{
		if(skinMeshRenderer == null) return;
		_entityParts[0] = skinMeshRenderer.transform;
		
		Transform spawnCache = null;
		Transform slot = null;
		
		if(entityPool == null) return;
		
		entityPool.prefabs.TryGetValue(weaponLeft, out spawnCache);
		if(spawnCache != null)
		{
			slot = GetSlot("WeaponLeft");
			
			if(slot != null)
			{
				spawnCache = entityPool.Spawn(spawnCache);
				
				_entityPartsBuff.Add(spawnCache);
				_weaponLeftName = weaponLeft;

				spawnCache.parent = slot;
				spawnCache.localPosition = Vector3.zero;
				spawnCache.localEulerAngles = Vector3.zero;
				spawnCache.localScale = Vector3.one;
				_entityParts[1] = spawnCache;
				
				spawnCache = EffectManager.NewEffect(effectLeft, spawnCache, 0, true);
				
				if(spawnCache != null)
				{
					_effLeftName = effectLeft;
					
					_effectPartsBuff.Add(spawnCache);
				}
			}
		}
		
		entityPool.prefabs.TryGetValue(weaponRight, out spawnCache);
		if(spawnCache != null)
		{
			slot = GetSlot("WeaponRight");
			
			if(slot != null)
			{
				spawnCache = entityPool.Spawn(spawnCache);
				
				_entityPartsBuff.Add(spawnCache);
				_weaponRightName = weaponRight;
				
				spawnCache.parent = slot;
				spawnCache.localPosition = Vector3.zero;
				spawnCache.localEulerAngles = Vector3.zero;
				spawnCache.localScale = Vector3.one;
				_entityParts[2] = spawnCache;
				
				spawnCache = EffectManager.NewEffect(effectRight, spawnCache, 0, true);

				if(spawnCache != null)
				{
					_effRightName = effectRight;
					
					_effectPartsBuff.Add(spawnCache);
				}
			}
		}
		

		entityPool.prefabs.TryGetValue(weaponBack, out spawnCache);
		if(spawnCache != null)
		{
			slot = GetSlot("WeaponBack");
			
			if(slot != null)
			{
				spawnCache = entityPool.Spawn(spawnCache);
				
				_entityPartsBuff.Add(spawnCache);
				_weaponBackName = weaponBack;
				
				spawnCache.parent = slot;
				spawnCache.localPosition = Vector3.zero;
				spawnCache.localEulerAngles = Vector3.zero;
				spawnCache.localScale = Vector3.one;
				_entityParts[3] = spawnCache;
				
				spawnCache = EffectManager.NewEffect(effectBack, spawnCache, 0, true);

				if(spawnCache != null)
				{
					_effBackName = effectBack;
					
					_effectPartsBuff.Add(spawnCache);
				}
			}
		}
		
		_prefabName = prefabName;
		
		CacheRenderers();
	}
	
	public List<string> getPartsNames()
	{
		List<string> retVal = new List<string>();
		for(int i = 0, max = _entityParts.Length; i < max; i++)
		{
			if(_entityParts[i] != null)
			{
				retVal.Add(_entityParts[i].name);
			}
		}
		return retVal;
	}
	
	/// <summary>
	/// Slot 0 is the model root, 1 the head, 2 the upper spine and 3 the spine. Any other value, or
	/// a missing bone, gives null.
	/// </summary>
	public Transform GetSlot(int effectSlot)
	{
		Transform t = null;
		
		switch(effectSlot)
		{
		case 0:
			t = entityTransCache;
			break;
			
		case 1:
			t = _referencePoint [2];
			break;
			
		case 2:
			t = _referencePoint [1];
			break;
			
		case 3:
			t = _referencePoint [0];
			break;
		}
		
		return t;
	}

	private static SpawnPool _entityPool = null;
	
	/// <summary>
	/// Looked up lazily from PoolManager under "EntityPool". While no pool is found, each access
	/// tries again.
	/// </summary>
	public static SpawnPool entityPool
	{
		get
		{
			if(_entityPool == null)
			{
				PoolManager.Pools.TryGetValue("EntityPool", out _entityPool);
			}
			return _entityPool;
		}
	}
	
	/// <summary>
	/// CharacterControllers of all controllers that have run Awake and not yet been destroyed.
	/// </summary>
	private static List<CharacterController> _allCharacters = new List<CharacterController>();

	/// <summary>
	/// "nil" and the empty name mean no effect. Spawned effects are kept so DespawnParts can return
	/// them.
	/// </summary>
	public void AddModelEffect(string addModelEffectName, int addModelEffectSlot)
	{
		if(addModelEffectName.Equals("nil") || addModelEffectName.Equals(string.Empty))
		{
			return;
		}
		
		Transform slotTrans = GetSlot(addModelEffectSlot);
		
		if(slotTrans == null)
		{
			MyDebug.Log("AddModelEffect 骨骼点传入错误: {0}".FormatExtend(addModelEffectSlot));
			return;
		}
		
		Transform tr = EffectManager.NewEffect(addModelEffectName, slotTrans, entityTransCache, 0, true);
		
		if(tr != null)
		{
			_despawnEffectList.Add(tr);
		}
	}

	/// <summary>
	/// The static counter gives each request a unique token across all controllers. If requests 5
	/// and then 6 are made, the late result for 5 fails the token check in OnLoadComplete and is
	/// despawned, so only the newest effect is kept.
	/// </summary>
	public void AddDragonEffect(string addModelEffectName, int addModelEffectSlot)
	{
		Transform slotTrans = GetSlot(addModelEffectSlot);
		
		if(slotTrans == null)
		{
			MyDebug.Log("AddDragonEffect 骨骼点传入错误: {0}".FormatExtend(addModelEffectSlot));
			return;
		}
		
		_dragEffectName = addModelEffectName;
		_dragEffectSlot = addModelEffectSlot;
		
		DespawnDragonEffect();
		
		s_idxeffectSync ++;
		
		mIdentifier = s_idxeffectSync ;
		
		AsysnLoadingEffect.instance.SpawnAsync(addModelEffectName, slotTrans, OnLoadComplete, s_idxeffectSync, 10000);
	}
	
	void OnLoadComplete(Transform tr, object param)
	{
		if(tr == null)
		{
			return;
		}
		
		if(!param.Equals(mIdentifier))
		{
			EffectManager.Despawn(tr);
			
			MyDebug.LogWarning("entity controller model already changed!");
			
			return;
		}
		
		_despawnDragonEffect = tr;
	}
	public static int s_idxeffectSync = 0;
	
	/// <summary>
	/// Returns spawned effects, weapons and model effects to their pools, releases weapon prefabs
	/// by name, clears the part slots and records, and resets the animation state cache and
	/// move-point callbacks. It also rebuilds the renderer list from what remains.
	/// </summary>
	public void DespawnParts()
	{
		for(int i = 0, max = _effectPartsBuff.Count; i < max; i++)
		{
			EffectManager.DespawnEff(_effectPartsBuff[i]);
		}
		
		_effectPartsBuff.Clear();
		
		for(int i = 0, max = _entityPartsBuff.Count; i < max; i++)
		{
			entityPool.Despawn(_entityPartsBuff[i]);
			
			LoadModelToPool.ReleasePrefab(entityPool.poolName, _entityPartsBuff[i].name);
		}
		
		_entityPartsBuff.Clear();
		
		for(int i = _despawnEffectList.Count - 1; i >= 0; i--)
		{
			EffectManager.DespawnEff(_despawnEffectList[i]);
		}
		
		_despawnEffectList.Clear();

		for(int i = 0, max = _entityParts.Length; i < max; i++)
		{
			_entityParts[i] = null;
		}
		
		_currentAnimationState = 0;
		
		CacheRenderers();
		
		if(_entityMovePointCache != null)
		{
			_entityMovePointCache._movePointEnd = null;
			_entityMovePointCache._movePointUpdate = null;
		}
		
		DespawnDragonEffect();
		
		_dragEffectName = string.Empty;
		_dragEffectSlot = -1;
	}
	
	public void DespawnDragonEffect()
	{
		if(_despawnDragonEffect != null)
		{
			EffectManager.DespawnEff(_despawnDragonEffect);
			_despawnDragonEffect = null;
		}
	}
	
	/// <summary>
	/// Parts go first so pooled weapons and effects are not carried along with this object into the
	/// pool.
	/// </summary>
	public void DespawnSelf()
	{
		DespawnParts();
		entityPool.Despawn(transform);
	}

	public Transform GetSlot(string slotName)
	{
		if(_dictEffectPoint.ContainsKey(slotName))
		{
			return _dictEffectPoint[slotName];
		}
		return null;
	}

	public void OnTriggerEnter(Collider other)
	{
		Debug.Log(other.name);
	}
	private List<Vector3> _movePath = new List<Vector3>();

	public void AddPathNode(Vector3 pos)
	{
		_movePath.Add(pos);
	}
	
	public void ClearPathNodes()
	{
		_movePath.Clear();
	}
	
	private List<Vector3> _aroundPathNodes = new List<Vector3>();
}



/// <summary>
/// 角色骨骼
/// </summary>
public enum emEntityBone
{
	ebone_spine_0,
	
	ebone_spine_1,
	
	ebone_shoulder_l,
	
	ebone_shoulder_r,
	
	ebone_head,
	
	ebone_max
}

/// <summary>
/// 角色的 部件
/// </summary>
public enum emEntityParts
{
	/// <summary>
	/// The order matches the _entityParts indices written by SetupParts and read by ShowParts, and
	/// ep_max equals that array's length of 4.
	/// </summary>
	ep_mesh,
	
	ep_weaponLeft,
	
	ep_weaponRight,
	
	ep_weaponBack,
	
	ep_max
}


