/*
 * Keeps the story-line (cutscene) runtime in one scene-wide component: it loads story bundles
 * through LocalResMgr, prepares their cameras and curves, plays and stops cutscenes, and hands out
 * pooled UI pieces, audio sources and spawned models while a cutscene runs. The UI pieces sit in
 * static lists that are reused when inactive and destroyed all at once by CloseAllUI, so they
 * outlive any one instance. Static delegates let outside code react to load completion, start,
 * stop, music and weapon lookups. Every load callback runs SetStoryObject first and only then its
 * counters, callbacks and playback, while StopCutscene tears down UI, audio, spawned models and
 * the given root together.
 */
using System;
using UnityEngine;
using RaldaVel;
using PathologicalGames;
using System.Collections.Generic;

public class StoryLinePrefab : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the instance property only searches by tag while this is still null.
	/// </summary>
	public static StoryLinePrefab _instance = null;

	public EntityController mPlayerPrefab; //主角模型

	public Transform bubbleTips;			//浮动气泡
	public Transform compressTips;			//压缩剧情对话框
	public Transform compressEffect;		//压缩剧情人物站场效果
	public Transform maskingEffect;			//全屏黑色遮罩特效
	public Transform subtitleTips;			//字幕信息
	public Transform button;				//按钮
	public Transform genericTips;			//通用剧情（多功能）
	public Transform greyScreenEffect;		//全屏灰色遮罩特效
	public Transform imgEffect;				//2DUI大图特效
	public Transform SwitchScreen;			//切黑屏特殊效果

	public UILabel button_skip;				//跳过这段剧情id

	private GameObject mObjStoryLine;

	/// <summary>
	/// These static callbacks are invoked only when non-null, so leaving any of them unset skips
	/// that step silently.
	/// </summary>
	public static VoidDelegate StartStoryLine = null;												//开始剧情回调
	public static VoidDelegate StopStoryLine = null;												//停止剧情回调
	public static VoidIntIntStringDelegate StoryLineMusicEvent = null;								//剧情音效播放回调
	public static VoidListIntDelegate StopMusicGroupEvent = null;									//停止音效组播放回调
	public static VoidBoolDelegate StartStoryShowGamePrefabEvent = null;							//开始剧情展示游戏模型回调
	public static StoryWeaponDelegate StoryWeaponEvent = null;										//获得武器预设回调
	public static VoidDelegate storyLineLoadFinish = null;											//播放剧情相关资源加载完成回调
	public static VoidStringDelegate OnClickStoryLineEvent = null;									//点击跳过或快进的回调
	public static VoidListStringDelegate OnGetSotryNameListEvent = null;							//获得剧情名列表

	/// <summary>
	/// Parent of the last Cutscene found by PlayCutscene, which is the loaded story root.
	/// </summary>
	public static GameObject curStoryLineGameObject = null;			//当前播放的剧情根物件	
	/// <summary>
	/// Raised once per dungeon story root loaded in OnStoryLineLoaded and lowered once per root
	/// destroyed in StopCutscene.
	/// </summary>
	public static int curDungeonStoryLineGameObject = 0;			//当前加载的关卡剧情数
	/// <summary>
	/// Holds a cutscene name that PlayCutscene could not find; StopCutscene resets it to empty.
	/// </summary>
	public static string awaitPlayStory = string.Empty;				//待播放的剧情

	public UIRoot uiRoot															//UIRoot
	{
		get
		{
			// Looked up by object name once and cached; if no "UI Root" exists yet, the next read
			// searches again.
			if (_uiRoot == null)
			{
				GameObject go = GameObject.Find("UI Root");
				if (go != null)
				{
					_uiRoot = go.GetComponent<UIRoot>();
				}
			}
			return _uiRoot;
		}
		set
		{
			_uiRoot = value;
		}
	}

	public static StoryLinePrefab instance															//自身实例
	{
		get
		{
			// Falls back to the object tagged "StoryLine" when read before Awake has run or after
			// the instance is gone.
			if (_instance == null)
			{
				GameObject storyline = GameObject.FindGameObjectWithTag("StoryLine");
				if (storyline != null)
				{
					_instance = storyline.GetComponent<StoryLinePrefab>();
				}
			}
			return _instance;
		}
	}

	private UIRoot _uiRoot;

	/// <summary>
	/// Each spawned cutscene model is recorded here; DespwanAll walks the list, returns the models
	/// and clears it.
	/// </summary>
	public static List<SpwanPrefabParam> mSpwanPrefabParam = new List<SpwanPrefabParam>();  //生成预设队列
	private static List<Transform> compressEffectList = new List<Transform>();				//剧情站位列表
	private static List<Transform> compressTipsList = new List<Transform>();				//剧情压缩对话列表
	private static List<Transform> bubbleList = new List<Transform>();						//浮动气泡列表
	private static List<Transform> subtitleList = new List<Transform>();					//字幕信息列表
	private static List<Transform> maskingEffectList = new List<Transform>();				//全屏黑色遮罩特效
	private static List<Transform> buttonList = new List<Transform>();						//按钮列表
	private static List<Transform> genericTipsList = new List<Transform>();					//通用剧情列表（多功能）
	private static List<Transform> audioSourceList = new List<Transform>();					//音效源列表
	private static List<Transform> greyScreenEffectList = new List<Transform>();			//全屏灰色遮罩特效
	private static List<Transform> imgEffectList = new List<Transform>();					//2DUI大图特效


	private static string curCutsceneName = string.Empty;										//当前加载的剧情名
	/// <summary>
	/// Pending-load counters: each LoadStoryLine call adds one and each matching load callback
	/// removes one, so storyLineLoadFinish fires once the last load of a batch arrives.
	/// </summary>
	private static int curDungeonStoryLineNum = 0;												//关卡剧情加载个数
	private static int curMainStoryLineNum = 0;													//主界面剧情加载个数
	

	void Awake()
	{
		_instance = this;

		// Disabled here so the switch-screen tween does not start by itself; PlaySwitchScreen
		// re-enables it on demand.
		TweenAutoPlayer tweenPlayer = SwitchScreen.GetComponent<TweenAutoPlayer>();
		tweenPlayer.enabled = false;
	}


	void Start()
	{
		// Reparents under the persistent UI Root so the story UI survives scene loads, then resets
		// the scale that reparenting may distort.
		GameObject go = GameObject.Find("DontDestroyOnLoad/UI Root");
		if (go != null)
		{
			transform.parent = go.transform;
			transform.localScale = Vector3.one;
		}
		// Localized text, with "Skip" as the fallback.
		button_skip.text = c_init_info.GetValue("cstr_skipStory", "Skip");
	}
	
	//获得剧情压缩对话框
	public Transform GetCompressTips()
	{
		// Reuses an inactive pooled dialog when one exists; the loop keeps the last match, so with
		// entries [active, inactive A, inactive B] it returns B. Only when none is free is a new
		// copy made and added. Its active state is left unchanged here, so callers show it and
		// deactivate it to give it back.
		Transform t = null;
		for (int i = 0, imax = compressTipsList.Count; i < imax; i++)
		{
			if (compressTipsList[i] != null && !compressTipsList[i].gameObject.activeSelf)
			{
				t = compressTipsList[i];
			}
		}
		if (t == null)
		{
			t = Instantiate(compressTips) as Transform;
			compressTipsList.Add(t);
		}
		// Parent, scale and position are reset on every call because a reused copy keeps whatever
		// transform it had last.
		t.parent = transform;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		return t;
	}

	//获得剧情人物站场效果
	public Transform GetCompressEffect()
	{
		// Same reuse scheme as GetCompressTips; a new copy is only instantiated when the prefab
		// field is set.
		Transform t = null;
		for (int i = 0, imax = compressEffectList.Count; i < imax; i++)
		{
			if (compressEffectList[i] != null && !compressEffectList[i].gameObject.activeSelf)
			{
				t = compressEffectList[i];
			}
		}
		if (t == null && compressEffect != null)
		{
			t = Instantiate(compressEffect) as Transform;
			compressEffectList.Add(t);
		}
		t.parent = transform;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		return t;
	}

	//获得浮动气泡
	public Transform GetBubbleTips()
	{
		Transform t = null;
		for (int i = 0, imax = bubbleList.Count; i < imax; i++)
		{
			if (bubbleList[i] != null && !bubbleList[i].gameObject.activeSelf)
			{
				t = bubbleList[i];
			}
		}
		if (t == null)
		{
			// Clones from the static instance's prefab rather than from this object's field.
			t = Instantiate(instance.bubbleTips) as Transform;
			bubbleList.Add(t);
		}
		t.parent = transform;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		return t;
	}

	//获得字幕信息
	public Transform GetSubtitleTips()
	{
		Transform t = null;
		for (int i = 0, imax = subtitleList.Count; i < imax; i++)
		{
			if (subtitleList[i] != null && !subtitleList[i].gameObject.activeSelf)
			{
				t = subtitleList[i];
			}
		}
		if (t == null)
		{
			t = Instantiate(instance.subtitleTips) as Transform;
			subtitleList.Add(t);
		}
		t.parent = transform;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		return t;
	}
	
	//全屏黑色遮罩特效
	public Transform GetMaskingEffect()
	{
		// Same reuse-then-instantiate scheme, keyed on inactive entries of maskingEffectList.
		Transform t = null;
		for (int i = 0, imax = maskingEffectList.Count; i < imax; i++)
		{
			if (maskingEffectList[i] != null && !maskingEffectList[i].gameObject.activeSelf)
			{
				t = maskingEffectList[i];
			}
		}
		if (t == null)
		{
			t = Instantiate(maskingEffect) as Transform;
			maskingEffectList.Add(t);
		}
		t.parent = transform;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		return t;
	}

	//获得按钮
	public Transform GetButton()
	{
		// Always instantiates a new button; buttonList only tracks them so CloseAllUI can destroy
		// them.
		Transform t = null;
		if (t == null)
		{
			t = Instantiate(button) as Transform;
			buttonList.Add(t);
		}
		t.parent = transform;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		return t;
	}

	//获得通用剧情（多功能）
	public Transform GetGenericTips()
	{
		Transform t = null;
		for (int i = 0, imax = genericTipsList.Count; i < imax; i++)
		{
			if (genericTipsList[i] != null && !genericTipsList[i].gameObject.activeSelf)
			{
				t = genericTipsList[i];
			}
		}
		if (t == null)
		{
			t = Instantiate(genericTips) as Transform;
			genericTipsList.Add(t);
		}
		t.parent = transform;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		return t;
	}
	
	//全屏灰色遮罩特效
	public Transform GetGreyScreenEffect()
	{
		Transform t = null;
		for (int i = 0, imax = greyScreenEffectList.Count; i < imax; i++)
		{
			if (greyScreenEffectList[i] != null && !greyScreenEffectList[i].gameObject.activeSelf)
			{
				t = greyScreenEffectList[i];
			}
		}
		if (t == null)
		{
			t = Instantiate(greyScreenEffect) as Transform;
			greyScreenEffectList.Add(t);
		}
		t.parent = transform;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		return t;
	}

	//2DUI大图特效
	public Transform GetImgEffectList()
	{
		// Same reuse-then-instantiate scheme as the other getters, keyed on inactive entries of
		// imgEffectList.
		Transform t = null;
		for (int i = 0, imax = imgEffectList.Count; i < imax; i++)
		{
			if (imgEffectList[i] != null && !imgEffectList[i].gameObject.activeSelf)
			{
				t = imgEffectList[i];
			}
		}
		if (t == null)
		{
			t = Instantiate(imgEffect) as Transform;
			imgEffectList.Add(t);
		}
		t.parent = transform;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		return t;
	}

	//获得音效源
	public Transform GetAudioSource()
	{
		// Reuses an AudioSource object that CloseAllAudioSource deactivated; unlike the UI
		// getters, this one activates its result itself.
		Transform t = null;
		for (int i = 0, imax = audioSourceList.Count; i < imax; i++)
		{
			if (audioSourceList[i] != null && !audioSourceList[i].gameObject.activeSelf)
			{
				t = audioSourceList[i];
			}
		}
		if (t == null)
		{
			GameObject audioSource = new GameObject();
			audioSource.name = "AudioSource";
			AudioSource source = audioSource.AddComponent<AudioSource>();
			// With linear rolloff the volume falls in a straight line toward zero at 10000 units,
			// so a listener 5000 units away hears it at roughly half volume.
			source.rolloffMode = AudioRolloffMode.Linear;
			source.maxDistance = 10000f;
			source.volume = 1f;
			t = audioSource.transform;
			audioSourceList.Add(t);
		}
		t.gameObject.SetActive(true);
		t.parent = transform;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
		return t;
	}

	//关闭所有UI
	public void CloseAllUI()
	{
		// Destroys every pooled object in these lists and empties them, so the next getter call
		// instantiates fresh copies; entries that are already null are skipped.
		for (int i = 0, imax = compressEffectList.Count; i < imax; i++)
		{
			if (compressEffectList[i] != null)
			{
				Destroy(compressEffectList[i].gameObject);
			}
		}
		compressEffectList.Clear();
		for (int i = 0, imax = compressTipsList.Count; i < imax; i++)
		{
			if (compressTipsList[i] != null)
			{
				Destroy(compressTipsList[i].gameObject);
			}
		}
		compressTipsList.Clear();
		for (int i = 0, imax = bubbleList.Count; i < imax; i++)
		{
			if (bubbleList[i] != null)
			{
				Destroy(bubbleList[i].gameObject);
			}
		}
		bubbleList.Clear();
		for (int i = 0, imax = subtitleList.Count; i < imax; i++)
		{
			if (subtitleList[i] != null)
			{
				Destroy(subtitleList[i].gameObject);
			}
		}
		subtitleList.Clear();
		for (int i = 0, imax = buttonList.Count; i < imax; i++)
		{
			if (buttonList[i] != null)
			{
				Destroy(buttonList[i].gameObject);
			}
		}
		buttonList.Clear();
		for (int i = 0, imax = genericTipsList.Count; i < imax; i++)
		{
			if (genericTipsList[i] != null)
			{
				Destroy(genericTipsList[i].gameObject);
			}
		}
		genericTipsList.Clear();
		// Audio objects are destroyed here too, so a later CloseAllAudioSource call finds an empty
		// list.
		for (int i = 0, imax = audioSourceList.Count; i < imax; i++)
		{
			if (audioSourceList[i] != null)
			{
				Destroy(audioSourceList[i].gameObject);
			}
		}
		audioSourceList.Clear();
		for (int i = 0, imax = greyScreenEffectList.Count; i < imax; i++)
		{
			if (greyScreenEffectList[i] != null)
			{
				Destroy(greyScreenEffectList[i].gameObject);
			}
		}
		greyScreenEffectList.Clear();
		for (int i = 0, imax = imgEffectList.Count; i < imax; i++)
		{
			if (imgEffectList[i] != null)
			{
				Destroy(imgEffectList[i].gameObject);
			}
		}
		imgEffectList.Clear();
	}

	//关闭所有音频源
	public void CloseAllAudioSource()
	{
		// Stops and deactivates only the sources still active, which makes them available to
		// GetAudioSource again.
		for (int i = 0, imax = audioSourceList.Count; i < imax; i++)
		{
			if (audioSourceList[i] != null && audioSourceList[i].gameObject.activeSelf)
			{
				AudioSource source = audioSourceList[i].GetComponent<AudioSource>();
				source.Stop();
				audioSourceList[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Finds the cutscene by name; on failure it logs, stores the name in awaitPlayStory and
	/// returns false without playing. On success the cutscene's parent becomes
	/// curStoryLineGameObject before playback starts.
	/// </summary>
	public bool PlayCutscene(string cutsceneName)
	{
		Cutscene cutscene = Cutscene.Find(cutsceneName);
		if (cutscene == null)
		{
			MyDebug.LogError("没有找到当前要播放的剧情名字：" + cutsceneName);
			awaitPlayStory = cutsceneName;
			return false;
		}
		curStoryLineGameObject = cutscene.transform.parent.gameObject;
		cutscene.Play();
		curCutsceneName = cutsceneName;
		return true;
	}

	/// <summary>
	/// Drops the skip callback, clears pooled UI and audio, returns spawned models and resets time
	/// scale to normal speed. Given a story root, it then notifies CreateScene, releases the root's
	/// resource usage, lowers the dungeon root count and destroys it; a null root skips that block.
	/// StopStoryLine fires last, after all cleanup.
	/// </summary>
	public void StopCutscene(GameObject curStoryLine)
	{
		OnClickStoryLineEvent = null;
		CloseAllUI();
		CloseAllAudioSource();
		DespwanAll();
		Time.timeScale = 1;
		
		if (curStoryLine != null)
		{
			CreateScene.OnCommunicateDeath(curStoryLine);
			LocalResMgr.Instance.DiscardUsage(Main.instance, string.Empty, curStoryLine);
			curDungeonStoryLineGameObject--;
			DestroyObject(curStoryLine);
		}

		awaitPlayStory = string.Empty;
		if (StopStoryLine != null)
		{
			StopStoryLine();
		}
	}

	/// <summary>
	/// Returns true only when a listener took the request; false means no StoryLineMusicEvent was
	/// set.
	/// </summary>
	public bool PlayStoryLineMusic(int groudid, int gui, string audioidentifystr)
	{
		bool isReturn = false;
		if (StoryLineMusicEvent != null)
		{
			StoryLineMusicEvent(groudid, gui, audioidentifystr);
			isReturn = true;
		}
		return isReturn;
	}

	/// <summary>
	/// Returns null when no StoryWeaponEvent listener is set.
	/// </summary>
	public static WeaponNameParam GetPrefabWeapon(string weaponName)
	{
		WeaponNameParam param = null;
		if (StoryWeaponEvent != null)
		{
			param = StoryWeaponEvent(weaponName);
		}
		return param;
	}

	/// <summary>
	/// In the editor with no Main instance, the model comes from the "stroy_preview" object instead
	/// of a pool, so a cutscene can be previewed on its own. Otherwise the prefab is looked up by
	/// name in the named PoolManager pool; an unknown pool logs and returns null, and an unknown
	/// prefab also returns null.
	/// </summary>
	public Transform SpawnPrefab(string spawnPoolName, string modelName)
	{
		Transform model = null;
		if (Main.instance == null && (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor))
		{
			GameObject go = GameObject.Find("stroy_preview");
			if (go != null)
			{
				StroyPreview sp = go.GetComponent<StroyPreview>();
				if (sp != null)
				{
					model = sp.sModel;
				}
			}
		}
		else
		{
			SpawnPool sPool = null;
			PoolManager.Pools.TryGetValue(spawnPoolName, out sPool);
			if (sPool == null)
			{
				Debug.LogError("not find entityPool name = " + spawnPoolName);
				return null;
			}
			Transform modelPefab = null;
			if (sPool != null)
			{
				sPool.prefabs.TryGetValue(modelName, out modelPefab);
			}
			if (modelPefab != null)
			{
				model = sPool.Spawn(modelPefab);
				// Activated explicitly because DespawnPrefab leaves models inactive.
				model.gameObject.SetActive(true);
			}
		}
		
		return model;
	}
	
	public bool DespawnPrefab(string spawnPoolName, Transform modelTransform)
	{
		// Returns false for a null transform or an unknown pool, and true once the model is
		// despawned.
		bool isReturn = false;
		Transform emodel = modelTransform;
		if (emodel != null)
		{
			SpawnPool sPool = null;
			PoolManager.Pools.TryGetValue(spawnPoolName, out sPool);
			if (sPool == null)
			{
				Debug.LogError("not find entityPool name=" + spawnPoolName);
				return false;
			}

			// Every child is moved back to the GameUnit_Collision layer before despawning, so a
			// model reused from the pool does not keep a layer the cutscene gave it.
			Transform[] allChildren = emodel.GetComponentsInChildren<Transform>();
			foreach (Transform child in allChildren)
			{
				child.gameObject.layer = LayerMask.NameToLayer("GameUnit_Collision");
			}
			
			sPool.Despawn(emodel);
			// Transform and active state are reset after despawning so the next spawn starts from
			// unit scale, zero position and zero rotation.
			emodel.localScale = Vector3.one;
			emodel.localPosition = Vector3.zero;
			emodel.localEulerAngles = Vector3.zero;
			emodel.gameObject.SetActive(false);
			isReturn = true;
		}
		return isReturn;
	}

	public void DespwanAll()
	{
		// Entity-pool models are returned through their EntityController and effect-pool models
		// through DespawnPrefab on "EffectPool"; entries with a null transform are skipped, and
		// the list is cleared afterwards either way.
		for (int i = 0, imax = mSpwanPrefabParam.Count; i < imax; i++)
		{
			SpwanPrefabParam param = mSpwanPrefabParam[i];
			if (param.spawnPoolType == eSpwanPoolName.entityPool && param.modelTransform != null)
			{
				EntityController entity = param.modelTransform.GetComponent<EntityController>();
				if (entity != null)
				{
					entity.DespawnSelf();
					entity = null;
				}
			}
			if (param.spawnPoolType == eSpwanPoolName.effectPool)
			{
				string effectPoolName = string.Empty;
				switch (param.spawnPoolType)
				{
					case eSpwanPoolName.effectPool:
						effectPoolName = "EffectPool";
						break;
					case eSpwanPoolName.entityPool:
						effectPoolName = "EntityPool";
						break;
				}
				if (param.modelTransform != null)
				{
					DespawnPrefab(effectPoolName, param.modelTransform);
				}
			}
		}
		mSpwanPrefabParam.Clear();
	}

	//主界面剧情
	public static void LoadStoryLine(string storyLineName)
	{
		// Example: three calls raise the count to 3; the callbacks bring it to 2, 1, then 0, and
		// only the third one fires storyLineLoadFinish.
		curMainStoryLineNum++;
		LocalResMgr.Instance.InitLocalResource(instance, "StoryLine/" + storyLineName + ".Unity3D", storyLineName, OnLoadStoryLineLoadedFinish, eResourceType.t_gameobject, eOrder.o_default, storyLineName);
	}
	static void OnLoadStoryLineLoadedFinish(string path, string name, UnityEngine.Object obj, object custom)
	{
		GameObject storyObj = (GameObject)obj;
		SetStoryObject(storyObj);

		// Decremented after SetStoryObject, so the finish callback only runs once this root is
		// prepared.
		curMainStoryLineNum--;
		if (curMainStoryLineNum <= 0 && storyLineLoadFinish != null)
		{
			storyLineLoadFinish();
		}
	}

	public static void PlayStoryLine(string storyLineName)
	{
		// Loads and plays in one step: the custom value carries the name, which the callback uses
		// as the cutscene to play. This path touches neither pending-load counter.
		LocalResMgr.Instance.InitLocalResource(instance, "StoryLine/" + storyLineName + ".Unity3D", storyLineName, OnLoadPlayStoryLineLoaded, eResourceType.t_gameobject, eOrder.o_default, storyLineName);
	}
	static void OnLoadPlayStoryLineLoaded(string path, string name, UnityEngine.Object obj, object custom)
	{
		GameObject storyObj = (GameObject)obj;
		SetStoryObject(storyObj);

		if (storyLineLoadFinish != null)
		{
			storyLineLoadFinish();
		}
		if (StartStoryLine != null)
		{
			StartStoryLine();
		}
		// The cutscene is looked up only after both callbacks have run, so listeners to
		// StartStoryLine act before playback begins.
		instance.PlayCutscene(custom.ToString());
		// Resource usage for the bundle path is released once the object is set up and playback
		// requested.
		LocalResMgr.Instance.DiscardUsage(instance, path);
	}

	//关卡剧情
	public static void LoadStoryLine(string name, string storyLineWaveGroup)
	{
		// The wave group travels as the custom value and must parse as an integer in the callback,
		// e.g. "2" stores the root at CreateScene.storyLineList[2].
		curDungeonStoryLineNum++;
		string path = "StoryLine/" + name + ".Unity3D";
		LocalResMgr.Instance.InitLocalResource(Main.instance, path, name, OnStoryLineLoaded, eResourceType.t_gameobject, eOrder.o_default, storyLineWaveGroup);
	}
	static void OnStoryLineLoaded (string path, string uiname, UnityEngine.Object obj, object custom)
	{
		GameObject storyObj = (GameObject)obj;
		SetStoryObject(storyObj);
		int group = int.Parse(custom.ToString());
		CreateScene.SetWaveGroupCommunicate(group, storyObj);
		
		curDungeonStoryLineNum--;
		if (curDungeonStoryLineNum <= 0 && storyLineLoadFinish != null)
		{
			storyLineLoadFinish();
		}

		// Overwrites whatever root was stored for this group before.
		CreateScene.storyLineList[group] = storyObj;
		curDungeonStoryLineGameObject++;
	}

	/// <summary>
	/// Prepares a freshly loaded story root: disables its Curve components, rewrites every camera's
	/// culling mask, copies the scene camera's ScreenOverlay onto each story camera, registers
	/// prefab names and moves the root under the persistent object when one exists.
	/// </summary>
	private static void SetStoryObject(GameObject story)
	{
		Curve[] curveList = story.GetComponentsInChildren<Curve>();
		if (curveList.Length > 0)
		{
			for (int i = 0, imax = curveList.Length; i < imax; i++)
			{
				curveList[i].enabled = false;
			}
		}

		string[] layers = {
							  "Default",
							  "SceneGround",
							  "player",
							  "UIStory",
							  "GameUnit_Collision",
							  "GameUnit_NoCollision",
							  "ShadowQuad"
		};
		// Inactive cameras are included, so cameras switched on later in the cutscene get the same
		// mask.
		Camera[] cameraList = story.GetComponentsInChildren<Camera>(true);
		if (cameraList.Length > 0)
		{
			for (int i = 0, imax = cameraList.Length; i < imax; i++)
			{
				Camera c = cameraList[i];
				int cullingMask = 0;
				for (int k = 0, kmax = layers.Length; k < kmax; k++)
				{
					int layer = LayerMask.NameToLayer(layers[k]);
					// Each layer index sets one bit, masked to 0..31 to fit the 32-bit mask; a
					// layer at index 8 adds 1 << 8 = 256.
					cullingMask += (1 << (layer & 31));
				}
				c.cullingMask = cullingMask;

				//屏幕全黑效果一起加过去
				if (SceneBasic.instance != null)
				{
					// Copies shader, texture and blend mode from the scene camera's overlay;
					// nothing is added when the scene instance or its overlay is absent.
					ScreenOverlay so = SceneBasic.instance._camera.GetComponent<ScreenOverlay>();
					if (so != null)
					{
						ScreenOverlay nso = c.gameObject.AddComponent<ScreenOverlay>();
						nso.overlayShader = so.overlayShader;
						nso.texture = so.texture;
						nso.blendMode = so.blendMode;
						nso.enabled = true;
					}
				}
			}
		}

		StorySpwanPrefab.SetPrefabName(story);
		if (DontDestroyGameObject.instance != null)
		{
			story.transform.parent = DontDestroyGameObject.instance.transform;
		}
	}

	//根据屏占比转换成坐标
	public static Vector3 OffsetToPosition(Vector3 offset)
	{
		// Scales a screen-fraction offset by the UIRoot's manual size; with 1280×720 and offset
		// (0.5, 0.25, 3) the result is (640, 180, 3), and z passes through unchanged.
		Vector3 pos = new Vector3(instance.uiRoot.manualWidth * offset.x, instance.uiRoot.manualHeight * offset.y, offset.z);
		return pos;
	}

	//播放剧情切白屏特效
	public static void PlaySwitchScreen()
	{
		Transform tran = instance.SwitchScreen;
		tran.gameObject.SetActive(true);
		TweenAutoPlayer tweenPlayer = tran.GetComponent<TweenAutoPlayer>();
		// Disabling and then enabling the tween player restarts it even if it is already running.
		tweenPlayer.enabled = false;
		tweenPlayer.enabled = true;
	}
}
