/*
 * Plays one guided sequence made of the child GuideElement objects, sorted by name and shown one
 * at a time. Awake registers the player in GuidePanelRoot's queue and hides the elements. Start,
 * or a matching game event, shows the intro prompt. Each PlayNextGuide hides the current element
 * and plays the next, until none remain or one fails to play, and then EndGuide runs. Events
 * matching the current element set a flag that LateUpdate consumes, so advancing happens late in
 * the frame. Static helpers load guide prefabs through LocalResMgr, and loadingGuide marks a load
 * in progress.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class GuidePlayer : MonoBehaviour
{
	/// <summary>
	/// Matches only when both the trigger type and the parameter string are equal.
	/// </summary>
	[System.Serializable]
	public class Condition
	{
		public enTriggerBy con;
		public string conParam = string.Empty;

		public bool match(enTriggerBy etb, string param)
		{
			if (etb != con)
			{
				return false;
			}
			if (conParam != param)
			{
				return false;
			}
			return true;
		}
	}

	public string guideDesc = string.Empty;
	[HideInInspector]
	public string guideTitle = string.Empty;
	public string soundKey = string.Empty;
	public VoidDelegate onGuideFinish;
	public bool closeGameUI = true;
	public bool onlyPlayInCityOrOutDoor = true;
	public bool checkMainUiOpened = false;
	public bool onlyWhenNoUIOverlapped = false;
	/// <summary>
	/// Events that activate an inactive player directly, bypassing canGuideNow.
	/// </summary>
	public List<Condition> otherActiveCondition = new List<Condition>();

	List<GuideElement> elements;
	/// <summary>
	/// -1 is the prompt stage before the first element; values at or beyond elements.Count mean the
	/// sequence is done.
	/// </summary>
	private int curGuideIndex = -1;
	/// <summary>
	/// Set by Start; until then ProcessGameEvent leaves showing the prompt to Start.
	/// </summary>
	private bool started = false;
	void Awake()
	{
		curGuideIndex = -1;
		GuidePanelRoot.AddGuidePlayer(this);
		// Includes inactive children. Sorting by name sets the play order, so "01_a" plays before
		// "02_b".
		elements = new List<GuideElement>(GetComponentsInChildren<GuideElement>(true));
		elements.Sort(delegate(GuideElement s1, GuideElement s2)
		{
			return s1.name.CompareTo(s2.name);
		}
		);
		for (int i = 0; i < elements.Count; ++i)
		{
			elements[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A tab-separated row of "1", name, description and soundKey, with newlines stored as '|'.
	/// ImportAsString reads columns 2 and 3 of this layout and turns '|' back into newlines.
	/// </summary>
	public string exportString
	{
		get
		{
			string desc = guideDesc;
			desc = desc.Replace('\n', '|');
			return "1" + "\t" + name + "\t" + desc + "\t" + soundKey;
		}
	}

	public void ImportAsString(string[] clums)
	{
		guideDesc = clums[2];
		soundKey = clums[3];
		guideDesc = guideDesc.Replace('|', '\n');
	}

	// Use this for initialization
	void Start()
	{
		// If canGuideNow fails, the player deactivates and waits for ProcessGameEvent; otherwise
		// it shows the prompt, unless elements have already started.
		started = true;
		if (closeGameUI && GuidePanelRoot.funcCloseGameUI != null)
		{
			GuidePanelRoot.funcCloseGameUI(false);
		}

		if (!canGuideNow())
		{
			gameObject.SetActive(false);
			return;
		}

		if (curGuideIndex == -1)
		{
			BeginGuidePrompt();
		}
	}

	public bool isFirstGuide
	{
		get
		{
			return curGuideIndex == 0;
		}
	}

	static public bool loadingGuide = false;

	/// <summary>
	/// LoadAndPlayGuide's completion. On success it names the object, keeps it across scene loads
	/// and, when a callback was passed, attaches it and activates the player. On failure it calls
	/// the callback immediately.
	/// </summary>
	static public void OnGuideCallback(string path, string itName, object obj, object custom)
	{
		loadingGuide = false;
		if (obj != null)
		{
			GameObject go = obj as GameObject;
			go.name = itName;
			GuidePlayer gp = go.GetComponent<GuidePlayer>();
			DontDestroyOnLoad(go);
			if (custom != null)
			{
				gp.onGuideFinish = custom as VoidDelegate;
				gp.gameObject.SetActive(true);
			}
		}
		else
		{
			Debug.LogError("load guide failed " + itName);
			VoidDelegate script = custom as VoidDelegate;
			if (script != null)
			{
				script();
			}
		}
	}

	/// <summary>
	/// Looks up an already registered player by name; the lookup result is discarded.
	/// </summary>
	static public void PlayGuide(string guideName, VoidDelegate onGuideFinish)
	{
		if (GuidePanelRoot.funcStopPlayerAction != null)
		{
			GuidePanelRoot.funcStopPlayerAction();
		}
		GuidePanelRoot.PlayGuide(guideName, onGuideFinish);
	}

	/// <summary>
	/// Loads "Guide/" plus guideName plus GlobalVariable_Unity.u3dExtName, passing the finish
	/// callback as custom data for OnGuideCallback.
	/// </summary>
	static public void LoadAndPlayGuide(string guideName, VoidDelegate onGuideFinish)
	{
		if (GuidePanelRoot.funcStopPlayerAction != null)
		{
			GuidePanelRoot.funcStopPlayerAction();
		}
		loadingGuide = true;
		LocalResMgr.Instance.InitLocalResource(Main.instance, string.Format("Guide/{0}{1}", guideName, GlobalVariable_Unity.u3dExtName), guideName, OnGuideCallback, eResourceType.t_gameobject, eOrder.o_default, onGuideFinish);
	}

	/// <summary>
	/// Same load, but OnGuideCallback2 hands the object (or null on failure) to the callback and
	/// then deactivates it, without attaching any finish callback.
	/// </summary>
	static public void LoadGuide(string guideName, VoidObjectDelegate onGuideFinish)
	{
		loadingGuide = true;
		LocalResMgr.Instance.InitLocalResource(Main.instance, string.Format("Guide/{0}{1}", guideName, GlobalVariable_Unity.u3dExtName), guideName, OnGuideCallback2, eResourceType.t_gameobject, eOrder.o_default, onGuideFinish);
	}

	static public void OnGuideCallback2(string path, string itName, object obj, object custom)
	{
		loadingGuide = false;
		if (obj != null)
		{
			GameObject go = obj as GameObject;
			go.name = itName;
			DontDestroyOnLoad(go);
			VoidObjectDelegate script = custom as VoidObjectDelegate;
			if (script != null)
			{
				script(go);
			}
			go.SetActive(false);
		}
		else
		{
			VoidObjectDelegate script = custom as VoidObjectDelegate;
			if (script != null)
			{
				script(null);
			}
		}
	}

	/// <summary>
	/// Does nothing once elements have started, so a repeated activation does not restart the
	/// prompt.
	/// </summary>
	public void BeginGuidePrompt()
	{
		if (curGuideIndex != -1)
		{
			return;
		}

		if (closeGameUI && GuidePanelRoot.funcCloseGameUI != null)
		{
			GuidePanelRoot.funcCloseGameUI(false);
		}

		if (GuidePanelRoot.funcStopPlayerAction != null)
		{
			GuidePanelRoot.funcStopPlayerAction();
		}

		GuidePanelRoot.beginGuidePrompt(guideTitle, guideDesc);

		if (!string.IsNullOrEmpty(soundKey) && GuidePanelRoot.funcPlaySound != null)
		{
			GuidePanelRoot.funcPlaySound(soundKey);
		}
	}


	/// <summary>
	/// Each check applies only when its flag is set and its delegate is present. The city/outdoor
	/// flag also blocks while the loading screen object is active, whatever the delegate.
	/// </summary>
	private bool canGuideNow()
	{
		if (GuidePanelRoot.funcCheckMainUIOpened != null && checkMainUiOpened)
		{
			if (!GuidePanelRoot.funcCheckMainUIOpened())
			{
				return false;
			}
		}
		if (GuidePanelRoot.funcCheckNoUiOverlapped != null && onlyWhenNoUIOverlapped)
		{
			if (!GuidePanelRoot.funcCheckNoUiOverlapped())
			{
				return false;
			}
		}
		if (onlyPlayInCityOrOutDoor)
		{
			if (GuidePanelRoot.funcCheckInCityOrOutDoor != null)
			{
				if (!GuidePanelRoot.funcCheckInCityOrOutDoor())
				{
					return false;
				}
			}
		}
		if (onlyPlayInCityOrOutDoor)
		{
			if (Main.instance.mLoading != null && Main.instance.mLoading.gameObject.activeSelf)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// An inactive player with onlyPlayInCityOrOutDoor is activated by a matching
	/// otherActiveCondition, or else by passing canGuideNow. Otherwise an event matching the
	/// current element queues an advance for LateUpdate.
	/// </summary>
	public void ProcessGameEvent(enTriggerBy evt, string param)
	{
		if (!gameObject.activeSelf && onlyPlayInCityOrOutDoor)
		{
			if (otherActiveCondition != null)
			{
				for (int i = 0; i < otherActiveCondition.Count; ++i)
				{
					if (otherActiveCondition[i].match(evt, param))
					{
						gameObject.SetActive(true);
						BeginGuidePrompt();
						return;
					}
				}
			}
			if (!canGuideNow())
			{
				return;
			}
			gameObject.SetActive(true);
			if (started)
			{
				BeginGuidePrompt();
			}
			return;
		}
		if (curGuideIndex >= 0 && curGuideIndex < elements.Count)
		{
			if (elements[curGuideIndex].matchCondition(evt, param))
			{
				bNext = true;
			}
		}
	}

	void LateUpdate()
	{
		if (bNext)
		{
			bNext = false;
			PlayNextGuide();
		}
	}

	bool bNext = false;
	/// <summary>
	/// Defers the advance to this object's next LateUpdate.
	/// </summary>
	public void PlayNextGuideThen()
	{
		bNext = true;
	}

	/// <summary>
	/// With 3 elements, the first call moves from -1 to 0 and plays element 0; the call after
	/// element 2 reaches 3 and ends the guide. An element whose Play returns false ends it at once.
	/// </summary>
	public void PlayNextGuide()
	{
		if (curGuideIndex >= 0 && curGuideIndex < elements.Count)
		{
			elements[curGuideIndex].gameObject.SetActive(false);
		}

		curGuideIndex++;
		if (curGuideIndex < elements.Count)
		{
			gameObject.SetActive(true);
			elements[curGuideIndex].gameObject.SetActive(true);
			if (!elements[curGuideIndex].Play(this))
			{
				EndGuide();
			}
		}
		else
		{
			EndGuide();
		}
	}

	/// <summary>
	/// Outside the element stage (prompt or finished), there is nothing to validate, so it returns
	/// true.
	/// </summary>
	public bool DoValidCheck()
	{
		if (curGuideIndex >= 0 && curGuideIndex < elements.Count)
		{
			return elements[curGuideIndex].DoValidCheck();
		}
		return true;
	}

	/// <summary>
	/// Advances the panel queue and fires any pending callback once.
	/// </summary>
	void OnDestroy()
	{
		GuidePanelRoot.endGuide();
		if (onGuideFinish != null)
		{
			onGuideFinish();
			onGuideFinish = null;
		}
	}

	/// <summary>
	/// With a callback set, it invokes the callback and releases this object's resource usage.
	/// Without one, it deactivates itself and advances the panel queue directly.
	/// </summary>
	public void EndGuide()
	{
		if (onGuideFinish != null)
		{
			onGuideFinish();
			LocalResMgr.Instance.DiscardUsage(Main.instance, string.Empty, gameObject);
			onGuideFinish = null;
		}
		else
		{
			this.gameObject.SetActive(false);
			GuidePanelRoot.endGuide();
			Debug.LogWarning("this is not a  regular way, you should awlays set a callback function, really!");
		}
	}
}
