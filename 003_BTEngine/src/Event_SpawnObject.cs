/*
 * Spawns a cutscene model or effect and prepares it for the story camera. Spawn gets a transform
 * in one of three ways: by cloning the player's EntityController, by spawning the prefab named in
 * the c_storyLineSpwanPrefab entry for id (or objectName when there is no entry), or, when isRole
 * is false, by creating an effect. In the editor, an empty result falls back to the stroy_preview
 * model. SetPrefab then fits weapons and shadow, resets the entity, sets the UIStory layer,
 * parents and places it, records it in StoryLinePrefab.mSpwanPrefabParam, and starts the chosen
 * animation.
 */
using UnityEngine;

/// <summary>
/// 动画编辑器扩展
/// 从外部预设库中产生对象
/// </summary>
[AddComponentMenu("Cutscene/Events/Spawn Object")]
[CutsceneEventOverrideNameAttribute("Spawn Object")]
public class Event_SpawnObject : CutsceneEvent
{
	/// <summary>
	/// 是否是人物
	/// </summary>
	public bool isPlayer;
	public bool isRole = true;
	public int id = -1000;
	public string objectName = string.Empty;
	public string weaponName = string.Empty;
	/// <summary>
	/// 父物体
	/// </summary>
	public Transform parentObject;
	/// <summary>
	/// 产生物体的父物体信息
	/// </summary>
	public Transform spawnTransform;
	/// <summary>
	/// 产生物体的位置
	/// </summary>
	public Vector3 spawnPosition = Vector3.zero;
	/// <summary>
	/// 产生物体的角度
	/// </summary>
	public Vector3 spawnEulerAngles = Vector3.zero;
	/// <summary>
	/// 产生物体的大小
	/// </summary>
	public Vector3 spawnSize = Vector3.zero;
	/// <summary>
	/// 存放类型
	/// </summary>
	public eSpwanPoolName spwanType;
	/// <summary>
	/// Reassigned only for the two known pool kinds; any other spwanType keeps the previous name,
	/// which starts as EntityPool.
	/// </summary>
	private string spwanName = "EntityPool";

	/// <summary>
	/// 如果有播放动画
	/// </summary>
	public float mEffectShowTime = 0;
	public float mEffectSpeed = 1f;
	public string mAnimationName = string.Empty;
	public Event_PlayAnimator.ePlayType mPlayType = Event_PlayAnimator.ePlayType.intType;
	public bool mBool;
	public int mInt;
	public float mFloat;

	private Transform prefab;

	private void Start()
	{
	}
	
	/// <summary>
	/// 生成物体
	/// </summary>
	public void Spawn()
	{
		//生成物
		switch (spwanType)
		{
			case eSpwanPoolName.effectPool:
				spwanName = "EffectPool";
				break;
			case eSpwanPoolName.entityPool:
				spwanName = "EntityPool";
				break;
			default:
				break;
		}
		// isPrefabSet marks that LoadFinish already ran SetPrefab, so it is not applied twice;
		// isPlayPrefab marks a player clone whose parts are refreshed at the end.
		bool isPlayPrefab = false;
		bool isPrefabSet = false;
		if (isRole)
		{
			if (isPlayer)
			{
				if (CreateScene.mPlayerEntityController != null)
				{
					EntityController entity = CreateScene.mPlayerEntityController.GetComponent<EntityController>();
					if (entity != null)
					{
						//clone玩家
						EntityController clonePlayer = entity.Clone();
						prefab = clonePlayer.transform;
						//记录剧情玩家
						StoryLinePrefab.instance.mPlayerPrefab = clonePlayer;
						//设置为玩家模型
						isPlayPrefab = true;
					}
				}
			}
			else
			{
				c_storyLineSpwanPrefab spwanData = c_storyLineSpwanPrefab.GetThis(id, true);
				//通过配置表生成
				if (spwanData != null)
				{
					prefab = StoryLinePrefab.instance.SpawnPrefab(spwanName, spwanData.prefabName );
				}
				else
				{
					prefab = StoryLinePrefab.instance.SpawnPrefab(spwanName, objectName);
				}
				if (prefab != null)
				{
					LoadFinish(prefab);
					isPrefabSet = true;
				}
			}
		}
		else
		{
			// Non-role spawns skip the pool: EffectManager creates the effect under parentObject,
			// with mEffectShowTime passed along.
			prefab = EffectManager.NewEffect(objectName, parentObject, mEffectShowTime, true, -1, false, 0);
		}
		if (prefab == null)
		{
			// Runs only in the Windows or macOS editor, taking the preview model from the
			// stroy_preview object when nothing was spawned.
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				GameObject mEditorObject = GameObject.Find("stroy_preview");
				if (mEditorObject != null)
				{
					StroyPreview mEditor = mEditorObject.GetComponent<StroyPreview>();
					if (mEditor != null)
					{
						prefab = mEditor.sModel;
					}
				}
			}
		}
		if (!isPrefabSet)
		{
			SetPrefab(prefab);
		}
		if (isPlayPrefab)
		{
			//显示玩家武器
			StoryLinePrefab.instance.mPlayerPrefab.ShowAllParts(false);
			StoryLinePrefab.instance.mPlayerPrefab.ShowAllParts(true);
		}
	}

	private void LoadFinish(Transform trans)
	{
		if (trans != null)
		{
			prefab = trans;
			SetPrefab(prefab);
		}
	}

	private void SetPrefab(Transform trans)
	{
		if (trans != null)
		{
			EntityController mEntityController = trans.GetComponent<EntityController>();
			//设置武器
			if (mEntityController != null)
			{
				// Weapon and shadow setup applies only to table- or name-spawned roles; a table
				// entry overrides weaponName, otherwise the serialized weaponName is used.
				if (isRole && !isPlayer)
				{
					c_storyLineSpwanPrefab spwanData = c_storyLineSpwanPrefab.GetThis(id, true);
					if (spwanData != null)
					{
						weaponName = spwanData.weaponName;
					}
					WeaponNameParam wNameParam = StoryLinePrefab.GetPrefabWeapon(weaponName);
					if (wNameParam != null)
					{
						mEntityController.SetupParts(wNameParam._partLeft, wNameParam._partRight, wNameParam._partBack, wNameParam._effectLeft, wNameParam._effectRight, wNameParam._effectBack, objectName);
					}
					if (spwanData != null)
					{
						//设置阴影
						mEntityController.EnableShadowQuad(true, spwanData.shadowScale);
					}
				}
				mEntityController.gameObject.SetActive(true);
				mEntityController.EnableNavMeshAgent(false);
				// Internal offsets and rotations are zeroed so the placement below starts from a
				// neutral pose.
				mEntityController._setLoacalPos = Vector3.zero;
				if (mEntityController.entityTransCache != null)
				{
					mEntityController.entityTransCache.localEulerAngles = Vector3.zero;
				}
				if (mEntityController.characterTrans != null)
				{
					mEntityController.characterTrans.localEulerAngles = Vector3.zero;
				}
				//设置缩放、旋转角度
				mEntityController.ResetPrefab();
			}
			//设置层级为UIStory
			int layer = LayerMask.NameToLayer("UIStory");
			NGUITools.SetLayer(prefab.gameObject, layer);
			//设置父物
			if (parentObject != null)
			{
				trans.parent = parentObject;
			}
			//平台的位置
			if (spawnTransform != null)
			{
				trans.position = spawnTransform.position;
				trans.eulerAngles = spawnTransform.eulerAngles;
				trans.localScale = spawnTransform.localScale;
			}
			else
			{
				trans.localPosition = spawnPosition;
				trans.localEulerAngles = spawnEulerAngles;
				trans.localScale = Vector3.one + spawnSize;
			}
			// Only effect-pool spawns get particle speed changed; an mEffectSpeed of 2 plays them
			// twice as fast.
			if (spwanType == eSpwanPoolName.effectPool)
			{
				ParticleSystem[] ps = trans.GetComponentsInChildren<ParticleSystem>();
				foreach (ParticleSystem t in ps)
				{
					t.playbackSpeed = mEffectSpeed;
				}
			}
			//记录模型，用于恢复
			SpwanPrefabParam mSpwanPrefabParam = new SpwanPrefabParam();
			mSpwanPrefabParam.spawnPoolType = spwanType;
			mSpwanPrefabParam.modelTransform = trans;
			StoryLinePrefab.mSpwanPrefabParam.Add(mSpwanPrefabParam);

			//播放动画
			if (mEntityController != null)
			{
				// nullType calls PlayAnimation with mAnimationName and mInt; the other types pass
				// a value of the matching kind to SetAnimationState.
				switch (mPlayType)
				{
					case Event_PlayAnimator.ePlayType.nullType: mEntityController.PlayAnimation(mAnimationName ,mInt); break;
					case Event_PlayAnimator.ePlayType.boolType: mEntityController.SetAnimationState(mAnimationName, mBool); break;
					case Event_PlayAnimator.ePlayType.floatType: mEntityController.SetAnimationState(mAnimationName, mFloat); break;
					case Event_PlayAnimator.ePlayType.intType: mEntityController.SetAnimationState(mAnimationName, mInt); break;
				}
			}
		}
		else
		{
			Debug.LogError("没有在EntityPool找到:" + objectName);
		}
	}
}
