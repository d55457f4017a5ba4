/*
 * A singleton overlay panel that queues guide players and shows the shared guide UI: the speech
 * panel with title and description, the shadow, the guide displays and the continue collider.
 * Players register through AddGuidePlayer, where the first becomes current and later ones are
 * deactivated until endGuide removes the current one and promotes the next in list order.
 * beginGuidePrompt and showGirl show the panel and restart its tweens, while doGuide and
 * RetsetToBegin clear everything before the current player advances. The game plugs its checks,
 * sounds and event triggers into the static delegate fields. A counter turns off NPC clicking on
 * the camera while the speech panel is visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuidePanelRoot : MonoBehaviour
{
	public List<GuideDisplay> guideDisplays;
	public UISprite shadow;
	public GameObject girlPanel;
	public GameObject girlPanelObj;
	public UILabel lblDesc;
	public UILabel lblTitle;
	public UILabel lblContinue;
	public BoxCollider clderContinue;

	public static TemplateDelegate<GameObject, string[]> funcFindBagObjByItemId = null;

	/// <summary>
	/// The head of the queue; it also stays inside guideplayers until it ends, so the ending paths
	/// remove it from the list explicitly.
	/// </summary>
	private static GuidePlayer curguideplayer = null;
	private static List<GuidePlayer> guideplayers = new List<GuidePlayer>();
	public static VoidStringDelegate funcTriggerEvent = null;
	public static VoidStringDelegate funcPlaySound = null;
	public static VoidIntIntStringDelegate funcPlaySrcAudio = null;
	public static TemplateDelegate<List<string>, string> funcGetCfg = null;
	public static VoidBoolDelegate funcCloseGameUI = null;
	public static VoidDelegate funcStopPlayerAction = null;
	public static TemplateDelegate<int,int> funcFindMonsterByEnemyMapId = null;
	public static TemplateDelegate<bool> funcCheckInCityOrOutDoor = null;
	public static TemplateDelegate<bool> funcCheckMainUIOpened = null;
	public static TemplateDelegate<bool> funcCheckNoUiOverlapped = null;
	public static TemplateDelegate<bool, string> funcCheckUIOpened = null;
	public GameObject[] twnObjsForGirl;
	public GameObject[] twnObjsForAll;

	public static GuidePanelRoot mInstance = null;
	/// <summary>
	/// Last index handed out by defaultDisplay; -1 before the first call.
	/// </summary>
	static int preGuidePlayerIndex = -1;
	private static int TwnCount = 0;

	static public void FillFont()
	{
	}

	public void Awake()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null)
		{
			Debug.LogError("no guide PanelRoot Found");
		}
		else
		{
			// Reads the static panelLayer, so the default 60 gives depth 61; changing panelLayer
			// only affects panels that wake afterwards.
			panel.depth = panelLayer + 1;
		}
		// Every static method here dereferences mInstance, so they need this Awake to have run
		// first.
		mInstance = this;
		FillFont();

		Main._onNetClientDropped += OnNetDroped;
	}

	/// <summary>
	/// The current player is removed before the loop so it is not ended a second time; the rest are
	/// then ended and the queue cleared.
	/// </summary>
	public void EndAllGuide()
	{
		if (curguideplayer != null)
		{
			curguideplayer.EndGuide();
			guideplayers.Remove(curguideplayer);
			curguideplayer = null;
		}

		for (int i = 0; i < guideplayers.Count; ++i)
		{
			guideplayers[i].EndGuide();
		}
		guideplayers.Clear();
	}

	void OnNetDroped()
	{
		EndAllGuide();
	}

	/// <summary>
	/// Moves the newly chosen display's arrow to where the previous display's arrow was. For
	/// example, if the previous index was 0 and idx is 2, display 2's arrow starts at display 0's
	/// arrow position.
	/// </summary>
	public GuideDisplay defaultDisplay(int idx)
	{
		if (preGuidePlayerIndex >= 0 && preGuidePlayerIndex < guideDisplays.Count)
		{
			if (guideDisplays[idx].arrow != null && guideDisplays[preGuidePlayerIndex].arrow != null)
			{
				guideDisplays[idx].arrow.transform.position = guideDisplays[preGuidePlayerIndex].arrow.transform.position;
			}
		}
		preGuidePlayerIndex = idx;
		return guideDisplays[idx];
	}

	/// <summary>
	/// True while the current player's object is active. False when a current player exists but is
	/// inactive, waiting for PlayGuide or an event. With no current player, it reports whether a
	/// guide asset is still loading.
	/// </summary>
	static public bool isGuideing
	{
		get
		{
			if (curguideplayer != null)
			{
				if (!curguideplayer.gameObject.activeSelf)
				{
					MyDebug.Log(string.Format("{0} is guiding", (curguideplayer.gameObject).name));
					return false;
				}
				return true;
			}
			return GuidePlayer.loadingGuide;
		}
	}

	static public GuidePlayer curGuidePlayer
	{
		get
		{
			return curguideplayer;
		}
	}

	static public int panelLayer = 60;

	/// <summary>
	/// Called from GuidePlayer.Awake. The list head becomes current, and any player added while
	/// another is current is deactivated to wait its turn.
	/// </summary>
	static public void AddGuidePlayer(GuidePlayer gp)
	{
		guideplayers.Add(gp);
		if (curguideplayer == null)
		{
			curguideplayer = guideplayers[0];
		}
		else
		{
			gp.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Activates the first registered player whose object name equals guideName and attaches the
	/// callback; returns false if no name matches.
	/// </summary>
	static public bool PlayGuide(string guideName, VoidDelegate onGuideFinish)
	{
		bool b = false;
		for (int i = 0; i < guideplayers.Count; ++i)
		{
			if ((guideplayers[i]).name.Equals(guideName))
			{
				guideplayers[i].gameObject.SetActive(true);
				guideplayers[i].onGuideFinish = onGuideFinish;
				b = true;
				break;
			}
		}
		return b;
	}

	/// <summary>
	/// Dispatches on the name of the object that fired the UIEventTrigger.
	/// </summary>
	public void OnClickEvent()
	{
		switch (UIEventTrigger.current.name)
		{
			// 继续引导
		case "continue":
			doGuide();
			break;

			// 关闭引导面板
		case "btnClose":
			if (curGuidePlayer != null)
			{
				curGuidePlayer.EndGuide();
			}
			break;
		}
	}

	/// <summary>
	/// Only a finished reverse tween hides the panel and releases the NPC click lock; forward
	/// completions are ignored.
	/// </summary>
	void girlTwnFinished(UITweener tw)
	{
		if (tw.direction != AnimationOrTween.Direction.Forward)
		{
			if (mInstance.girlPanel.activeSelf)
			{
				mInstance.girlPanel.SetActive(false);
				EnableNpcClick();
			}
		}
	}

	/// <summary>
	/// Clears the overlay first so the next element starts from a hidden panel.
	/// </summary>
	static public void doGuide()
	{
		mInstance.RetsetToBegin();
		if (curGuidePlayer != null)
		{
			curGuidePlayer.PlayNextGuide();
		}
	}

	/// <summary>
	/// Shows the title only if it is non-empty, hides all displays and the shadow, then shows the
	/// speech panel with no anchor. The continue collider stays usable because closeByElement is
	/// false. An empty desc makes showGirl skip straight to the first element.
	/// </summary>
	static public void beginGuidePrompt(string descTitle, string desc)
	{
		if (funcStopPlayerAction != null)
		{
			funcStopPlayerAction();
		}
		PlayTwn(mInstance.twnObjsForAll, true);
		if (!string.IsNullOrEmpty(descTitle))
		{
			mInstance.lblTitle.text = descTitle;
			mInstance.lblTitle.gameObject.SetActive(true);
		}
		else
		{
			mInstance.lblTitle.gameObject.SetActive(false);
		}

		// No increment in the header, because RemoveAt shifts the next entry into index i; null
		// entries are pruned from the list.
		for (int i = 0; i < mInstance.guideDisplays.Count; )
		{
			GuideDisplay gd = mInstance.guideDisplays[i];
			if (gd == null)
			{
				mInstance.guideDisplays.RemoveAt(i);
			}
			else
			{
				gd.gameObject.SetActive(false);
				++i;
			}
		}

		mInstance.shadow.gameObject.SetActive(false);

		mInstance.showGirl(desc, null, true, false);
	}

	public void HideGirl()
	{
		if (mInstance.girlPanel.activeSelf)
		{
			EnableNpcClick();
			mInstance.girlPanel.SetActive(false);
		}
	}

	/// <summary>
	/// Nesting counter for NPC clicks, which stay enabled only while it is 0 or below; each
	/// DisableNpcClick is paired with an EnableNpcClick when the speech panel is shown or hidden.
	/// </summary>
	private static int disableClickCount = 0;
	static public void DisableNpcClick()
	{
		++disableClickCount;
		if (GlobalVariable_Unity.cameraNpcClick != null)
		{
			GlobalVariable_Unity.cameraNpcClick.enabled = disableClickCount <= 0;
		}
	}
	static public void EnableNpcClick()
	{
		--disableClickCount;
		if (GlobalVariable_Unity.cameraNpcClick != null)
		{
			GlobalVariable_Unity.cameraNpcClick.enabled = disableClickCount <= 0;
		}
	}

	/// <summary>
	/// A positive counter fills placeholder {0} of format, so 3 with "Continue ({0})" gives
	/// "Continue (3)". Zero or a negative value clears the label.
	/// </summary>
	public void UpdateCounterDown(int counter, string format)
	{
		if (lblContinue != null)
		{
			if (counter > 0)
			{
				if (!string.IsNullOrEmpty(format))
				{
					lblContinue.text = string.Format(format, counter);
				}
				else
				{
					lblContinue.text = counter.ToString();
				}
			}
			else
			{
				lblContinue.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// On each left mouse release, the current element validates itself; a failed check ends the
	/// guide.
	/// </summary>
	void Update()
	{
		if (curGuidePlayer == null)
		{
			return;
		}
		if (Input.GetMouseButtonUp(0))
		{
			if (!curGuidePlayer.DoValidCheck())
			{
				curGuidePlayer.EndGuide();
				MyDebug.LogError("guide  check failed,  auto  stoped!");
			}
		}
	}

	/// <summary>
	/// The continue collider is shown unless the element closes the panel itself. anchorWidget's
	/// side and offset are copied onto the panel anchor and applied once.
	/// </summary>
	public void showGirl(string desc, UIAnchor anchorWidget, bool showShadow, bool closeByElement)
	{
		if (!string.IsNullOrEmpty(desc))
		{
			mInstance.clderContinue.gameObject.SetActive(!closeByElement);
			mInstance.lblDesc.text = desc;
			if (!mInstance.girlPanel.activeSelf)
			{
				mInstance.girlPanel.SetActive(true);
				DisableNpcClick();
			}
			// Resets the position so the anchor places the panel from a known origin.
			mInstance.girlPanelObj.transform.localPosition = Vector3.zero;
			UIAnchor anchor = mInstance.girlPanelObj.GetComponent<UIAnchor>();
			if (anchor != null && anchorWidget != null)
			{
				anchor.side = anchorWidget.side;
				anchor.pixelOffset = anchorWidget.pixelOffset;
				anchor.runOnlyOnce = true;
				anchor.enabled = true;
				anchor.Update();
			}
			mInstance.shadow.gameObject.SetActive(showShadow);
			PlayTwn(mInstance.twnObjsForGirl, true);
			// The collider is disabled and re-enabled by EnableCollider 0.5 s later, so clicks in
			// that window do not continue.
			mInstance.clderContinue.enabled = false;
			this.Invoke("EnableCollider", 0.5f);
		}
		else
		{
			// An empty desc hides the panel and advances the current player, which therefore must
			// not be null here.
			HideGirl();
			curGuidePlayer.PlayNextGuide();
		}
	}

	/// <summary>
	/// Hides the continue collider, the speech panel (releasing its click lock), every display and
	/// the shadow.
	/// </summary>
	void RetsetToBegin()
	{
		mInstance.clderContinue.gameObject.SetActive(false);

		if (mInstance.girlPanel.activeSelf)
		{
			EnableNpcClick();
			mInstance.girlPanel.SetActive(false);
		}
		foreach (var x in mInstance.guideDisplays)
		{
			x.gameObject.SetActive(false);
		}
		mInstance.shadow.gameObject.SetActive(false);
	}

	public void EnableCollider()
	{
		clderContinue.enabled = true;
	}

	void OnDisable()
	{
	}

	/// <summary>
	/// Restarts every UITweener on each object from its beginning; bFoward picks the play
	/// direction.
	/// </summary>
	static void PlayTwn(GameObject[] objs, bool bFoward)
	{
		foreach (var x in objs)
		{
			UITweener[] tws = x.GetComponents<UITweener>();
			foreach (var i in tws)
			{
				i.ResetToBeginning();
				i.Play(bFoward);
			}
		}
	}

	/// <summary>
	/// Drops the finished current player, clears the overlay and promotes the next queued player,
	/// showing its prompt. When the queue is empty and the city/outdoor check passes, it fires the
	/// "checkequip" event.
	/// </summary>
	static public void endGuide()
	{
		if (curguideplayer != null)
		{
			guideplayers.Remove(curguideplayer);
			curguideplayer = null;
		}
		mInstance.RetsetToBegin();
		if (guideplayers.Count > 0)
		{
			curguideplayer = guideplayers[0];
			curguideplayer.gameObject.SetActive(true);
			curguideplayer.BeginGuidePrompt();
		}
		else
		{
			if (funcCheckInCityOrOutDoor != null && funcCheckInCityOrOutDoor())
			{
				if (funcTriggerEvent != null)
				{
					funcTriggerEvent("checkequip");
				}
			}
		}
	}
}
