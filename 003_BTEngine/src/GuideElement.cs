/*
 * Defines one step of a guide and drives its life. Play resolves the target, by path through
 * GameObject.Find or by bag item through a GuidePanelRoot hook, and checks it is active, clickable
 * and has the named siblings. It then turns the step's conditions into a countdown, a mouse
 * trigger or boss-skill listeners, hands everything to a GuideDisplay through SetInfo, and starts
 * a TimeManager timer. Update, onUpdateClickTimer and onMonsterUseSkill advance the guide through
 * GuidePlayer.PlayNextGuide. matchCondition tests outside events against the conditions, and
 * DoValidCheck asks whether the step can still be finished. OnDisable releases the display,
 * listeners and timer. exportString and ImportAsString convert the text to and from a
 * tab-separated row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class GuideElement : MonoBehaviour
{
    /// <summary>
    /// Stored with newlines written as '|' in exportString.
    /// </summary>
    public string guideText = string.Empty;

    /// <summary>
    /// 指向目标的名称
    /// </summary>
    public string guideTargetPath = string.Empty;

    /// <summary>
    /// 选中这个目标时触发的event
    /// </summary>
    public string triggerEvent = string.Empty;
    
    public int guideDisplayIndex = 0; 
    private GuideDisplay display;
    //执行下一步的条件
    public List<enTriggerBy> guideCondition = new List<enTriggerBy>();
    //参数，对guideCondition进行进一步描述
    public List<string> guideParams = new List<string>();
    public string soundKey = string.Empty;
    /// <summary>
    /// string.Format pattern where {0} is the whole seconds left.
    /// </summary>
    public string counterFormat = "{0}秒后下一步";
    public bool showCounterDown = false;
    public bool showShadow = true;
    public bool autoOffsetFinger = true;
    public Vector3 fingerOffset = Vector3.zero;
    public int dftAudioGroupId = 9;
	public int dftAudioStack = 9;
    /// <summary>
    /// When true the text goes to GuidePanelRoot's girl and the display gets empty text.
    /// </summary>
    public bool showTextAsGirl = true;
    public Vector2 rectOffset = Vector2.zero; 
    /// <summary>
    /// Play moves this UIDraggedPage to dragTo before the target is looked up.
    /// </summary>
    public string dragPanelPath = string.Empty;
    public bool lockTarget = true;
    public Vector3 dragTo = Vector3.zero;
    //切换到这个刷时，需要检查的属性的名称，
    //比如确认退出UI的确定按钮，切换时可能还没有实例化，所以需要额外赋名称进去
    //从这个记录的位置开始搜指定名字
    public List<string> objNamesToCheck = null;
    public bool showClose = false;
    [HideInInspector]
    public UIDraggedPage dragPanel = null;

    public static string getPathOfGameObject(GameObject obj)
    {
        string path = obj.name;

        while (obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
            path = obj.name + "/" + path;
        }
        return path;
    }

    GameObject guideTarget;   
    public GameObject guidetarget { get { return guideTarget; } set { guideTarget = value; } }


    public enGuideConditionType conditionType;
    public enGuideTargetType guideTargetType = enGuideTargetType.gameobject;
    public bool checkCanClick=false;

    public string exportString
    {
        get { 
          
            string txt = guideText; 
                txt = txt.Replace('\n','|');
            return "2\t" + base.transform.parent.name + "/" + this.name + "\t" + txt + "\t" + soundKey + "\t" + counterFormat; 
        }
    }
    public void ImportAsString(string[] clums)
    {
        guideText = clums[2];
        soundKey = clums[3];
        guideText = guideText.Replace('|', '\n'); 
        if (clums.Length > 4)
        {
            counterFormat = clums[4];
        }
    }
    private GuidePlayer guidePlayer;

    /// <summary>
    /// Seconds left for etb_after_seconds; onUpdateClickTimer takes 1 off per call.
    /// </summary>
    private float guideTimer;
    /// <summary>
    /// Which mouse trigger Update listens for; etb_none turns listening off.
    /// </summary>
    private enTriggerBy triggerByMouseClick;
    /// <summary>
    /// Seconds before a mouse trigger may advance; Update ignores clicks until it reaches 0.
    /// </summary>
    private float MouseClickTimer;//等于0标识已经触发
    private List<int> monsterIdListened;
    /// <summary>
    /// Real time when Play finished, used for DoValidCheck's grace period.
    /// </summary>
    private float stepBgTm;
    void Start()
    {
    
    }

    public bool matchCondition(enTriggerBy evt, string param)
    {
        for (int i = 0; i < guideCondition.Count; i++)
        {
            if (this.conditionType == enGuideConditionType.matchAny)
            {
                if (evt == guideCondition[i])
                {
                    if (param.StartsWith(guideParams[i]) || string.IsNullOrEmpty(guideParams[i]))
                    {
 
                        return true;
                    }
                }
            }
            else
            {
                if (evt == guideCondition[i])
                {
                    if (param.StartsWith(guideParams[i]) || string.IsNullOrEmpty(guideParams[i]))
                    {
                        guideCondition.RemoveAt(i);
                        guideParams.RemoveAt(i);
                        i--;
                        continue;
                    }
                }
                return false;
            }
        }
        if (conditionType == enGuideConditionType.matchAny)
        {
            return false;
        }

        return true;
    }

    public bool DoValidCheck()
    {
        if (Time.realtimeSinceStartup - stepBgTm < 3)
        {
            return true;
        }
        for (int i = 0; i < guideCondition.Count; i++)
        {
            switch (guideCondition[i])
            {
                case enTriggerBy.etb_after_seconds:
                    return true;                       
                case enTriggerBy.etb_mouse_clicked:
                    return true;
            }
        }
        for (int i = 0; i < guideCondition.Count; i++)
        {
            switch (guideCondition[i])
            {
                case enTriggerBy.etb_ui_closed:
                    // Invalid when the hook reports that the UI named by the param is not open.
                    if (GuidePanelRoot.funcCheckUIOpened != null && !GuidePanelRoot.funcCheckUIOpened(guideParams[i]))
                    {
                        return false;
                    }
                    break;
                case enTriggerBy.etb_button_clicked:
                    // A locked button target must be active and still on the guide layer.
                    if (guideTarget == null || guidetarget.activeInHierarchy == false)
                    {
                        return false;
                    }
                    if (this.lockTarget && guideTarget.layer != GuideDisplay.guideLayer)
                    {
                        return false;
                    }
                    break;
                case enTriggerBy.etb_ui_opened:
                    // A ui_opened step with no target returns true at once, skipping any later
                    // entries.
                    if (guideTarget == null)
                    {
                        return true;
                    }
                    else 
                    if (lockTarget)
                    {
                        if (guideTarget.activeInHierarchy == false)
                        {
                            return false;
                        }
                        if (guideTarget.layer != GuideDisplay.guideLayer)
                        {
                            return false;
                        }
                    }

                    break;
            }
        }
        return true;
    }
    void Update()
    {
        switch (triggerByMouseClick)
        {
            case enTriggerBy.etb_mouse_clicked:
                if (Input.GetMouseButtonUp(0))
                {
                    if (this.MouseClickTimer <= 0)
                    {
                        guidePlayer.PlayNextGuide();
                    }
                }
                break;
            case enTriggerBy.etb_mouse_pressed: 
                if (Input.GetMouseButtonDown(0))
                {
                    if (this.MouseClickTimer <= 0)
                    {
                        guidePlayer.PlayNextGuide();
                    }
                }
                break;
            default:
                break;
        }
    }
    
    float onUpdateClickTimer()
    {
        if (guideTimer > 0)
        {
            guideTimer -= 1;
            if (guideTimer <= 0)
            {
                guidePlayer.PlayNextGuide();
                
            }
        }
        if (this.MouseClickTimer > 0)
        {
            this.MouseClickTimer -= 1;
        }

            if (showCounterDown)
            {
                // The larger counter is shown, rounded, so 2.4 shows as 2.
                float showCounter = Mathf.Max(guideTimer, MouseClickTimer);
                int intShowCounter = Mathf.RoundToInt(showCounter);
                if (this.showTextAsGirl)
                {
                    GuidePanelRoot.mInstance.UpdateCounterDown(intShowCounter, counterFormat);
                }
                else if (display!=null)
                {
                    display.UpdateCounterDown(intShowCounter, counterFormat);
                }
                
            }
       
        if (this.MouseClickTimer <= 0 && guideTimer <=0)
        {
            return -1;
		}  
        float minTime = 0;
        if (guideTimer > 0 && MouseClickTimer > 0)
        {
            minTime = Mathf.Min(guideTimer,MouseClickTimer);
        }
        else
        {
            if (guideTimer > 0)
            {
                minTime = guideTimer;
            }
            else
            {
                minTime = MouseClickTimer;
            }
        }
        return Mathf.Min(minTime, 1);
	}
	public void FixedUpdate()
	{
		if(guidetarget!=null&&display!=null)
		{
			if(!guidetarget.activeInHierarchy)
			{
				display.gameObject.SetActive(false);
			}
			else
			if(display!=null&&!display.gameObject.activeSelf)
			{
				display.gameObject.SetActive(true);
			}
			 
		}
        // A configured path with no target ends the whole guide. This includes a failed Play,
        // because guidePlayer is set before Play's checks, and the case where the clickability
        // check clears the target.
        if (null == guideTarget)
        {
            if (!string.IsNullOrEmpty(guideTargetPath))
            {
                Debug.LogWarning("End Guid because target not found " + guideTargetPath);
                if (guidePlayer != null)
                {
                    guidePlayer.EndGuide();
                }
            }
        }
	}
    void OnEnable()
    {
    }
    void OnDisable()
    {
        if (guidePlayer != null)
        {
            guidePlayer = null;
        }

        if (display != null)
        {
            display.Release();
            display = null;
        }
        if (showTextAsGirl)
        {
            GuidePanelRoot.mInstance.HideGirl();
        }

        if (monsterIdListened != null)
        {
            for (int i = 0; i < monsterIdListened.Count; ++i)
            {
                EventDispatcher.RemoveListener(monsterIdListened[i], new VoidStringDelegate(onMonsterUseSkill));
            }
            monsterIdListened.Clear();
        }
        if (clickTimer != null)
        {
            clickTimer.End();
            clickTimer = null;
        }
    }
    void OnDestroy()
    {
        if (clickTimer != null)
        {
            clickTimer.End();
            clickTimer = null;
        }
    }
    void onMonsterUseSkill(string str)
    {
        if (str.StartsWith("Notice_"))
        {
            guidePlayer.PlayNextGuide();
        }
    }
    /// <summary>
    /// Created once and reused; Play ends a running timer before starting it again.
    /// </summary>
    TimeManager.Node clickTimer;
    public bool Play(GuidePlayer player)
    {
        if (!string.IsNullOrEmpty(triggerEvent) && GuidePanelRoot.funcTriggerEvent != null)
        {
            GuidePanelRoot.funcTriggerEvent.Invoke(triggerEvent);
       }
        display = GuidePanelRoot.mInstance.defaultDisplay(guideDisplayIndex);
        guidePlayer = player;
        if (!string.IsNullOrEmpty(dragPanelPath))
        {
            GameObject pn = GameObject.Find(dragPanelPath);
            if (pn == null)
                Debug.LogWarning("not found "+ dragPanelPath);
            else{
                UIDraggedPage udp = pn.GetComponent<UIDraggedPage>();
                if (udp != null)
                {
                    udp.MoveToPos(this.dragTo, true); 
                }
            }
        }
        // Cleared first so a failed lookup cannot leave the previous target in place.
        guideTarget = null;
        if (!string.IsNullOrEmpty(guideTargetPath))
        {
            switch (this.guideTargetType)
            {
                case enGuideTargetType.gameobject:
                case enGuideTargetType.path:
                    // GameObject.Find only returns active objects.
                    guideTarget = GameObject.Find(this.guideTargetPath); 
                    break;
                case enGuideTargetType.bagitem:

                    if (GuidePanelRoot.funcFindBagObjByItemId != null)
                    {
                        // A path such as "101|102" reaches the hook as ["101", "102"].
                        guideTarget = GuidePanelRoot.funcFindBagObjByItemId(guideTargetPath.Split('|'));
                    }
                    break;
                    
            }
            if (guideTarget == null)
            {
                Debug.LogError("not found gameobject "+ guideTargetPath);
                return false;
            }
            if (!guideTarget.activeInHierarchy)
            {
                Debug.LogWarning("guid target  is not actived " + guideTargetPath);
                return false;
            }
            if (checkCanClick)
            {
                bool canClick = false;
              BoxCollider[] bc=  guideTarget.GetComponentsInChildren<BoxCollider>();
              foreach (BoxCollider b in bc)
              {
                  if (b.GetComponentsInChildren<UISprite>().Length == 0)
                  {
                      continue;
                  }
                  UICamera uic = UICamera.FindCameraForLayer(b.gameObject.layer);
                  if (uic != null && b.enabled && ((uic.eventReceiverMask & (1 << b.gameObject.layer)) != 0))
                  {
                      canClick = true;
                      break;
                  }
              }
              if (canClick == false)
              {
                  guideTarget = null;
                  Debug.LogWarning("nothing can be clicked "+ guideTargetPath);
                  return false;
              }
            }

            if (guideTarget!=null&&objNamesToCheck != null)
            {
                for (int i = 0; i < objNamesToCheck.Count; ++i)
                {
                    if (!string.IsNullOrEmpty(objNamesToCheck[i]))
                    {
                        Transform p = guideTarget.transform.parent.FindChild(objNamesToCheck[i]);
                        if (p == null || p.gameObject.activeSelf == false)
                        {
                            Debug.LogWarning("check failed"+objNamesToCheck[i]);
                            return false;
                        }
                    }
                }
            }
            display.gameObject.SetActive(true);
          
        }

        // Trigger state is reset before the conditions are parsed; later entries of the same kind
        // overwrite earlier ones.
        triggerByMouseClick = enTriggerBy.etb_none;
        guideTimer = 0;
        for (int i = 0; i < guideCondition.Count; i++)
        {
            if (guideCondition[i] == enTriggerBy.etb_after_seconds)
            {
                // Parsed with the invariant culture, so "2.5" reads as 2.5 whatever the locale.
                // The TryParse calls below leave 0 when a param does not parse.
                guideTimer = float.Parse(guideParams[i], System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (guideCondition[i] == enTriggerBy.etb_mouse_clicked)
            {
                triggerByMouseClick = guideCondition[i]; 
                float.TryParse(guideParams[i], out MouseClickTimer);

                
            }
            else if (guideCondition[i] == enTriggerBy.etb_mouse_pressed)
            {
                triggerByMouseClick = guideCondition[i];
                float.TryParse(guideParams[i], out MouseClickTimer);
                
            }
            else if (guideCondition[i] == enTriggerBy.etb_boss_use_skill)
            {
                int dungeonId=0;
                // A param that does not parse leaves 0, which is treated as not set.
                int.TryParse(this.guideParams[i], out dungeonId);
                if (dungeonId != 0)
                {
                    if (GuidePanelRoot.funcFindMonsterByEnemyMapId != null)
                    {
                       int monsterId= GuidePanelRoot.funcFindMonsterByEnemyMapId(dungeonId);
                       if (monsterId > 0)
                       {
                           if (monsterIdListened == null)
                           {
                               monsterIdListened = new List<int>();
                           }
                           monsterIdListened.Add(monsterId);
                           EventDispatcher.AddListener(monsterId, new VoidStringDelegate(onMonsterUseSkill));
                       }
                    }
                   
                }
                else
                {
                    Debug.LogWarning("not set bossDungeonId");
                }
            }
        }
   
        // The arrow pivots are fixed at mid and top. The last argument is true for either mouse
        // trigger, which decides whether SetInfo may drop the guide-layer bit from the display's
        // camera.
        display.SetInfo(
            this.showTextAsGirl? string.Empty:this.guideText, 
            guideTarget,
			lockTarget,
			guidePlayer, 
			showShadow,
            autoOffsetFinger,
            xDirection.mid,
            yDirection.top,
            this.fingerOffset, 
            this.showClose,
            this.GetComponent<UIAnchor>(),
            this.rectOffset,
            triggerByMouseClick==enTriggerBy.etb_mouse_clicked 
            ||triggerByMouseClick==enTriggerBy.etb_mouse_pressed
            );
        if (!string.IsNullOrEmpty(this.guideText)&& showTextAsGirl)
        {
            GuidePanelRoot.mInstance.showGirl(this.guideText,this.GetComponent<UIAnchor>(), showShadow,true);
        }

        // A timer is only started when a countdown is pending; its first delay is capped at 1, so
        // guideTimer 5 starts with 1.
        if (guideTimer > 0 || MouseClickTimer>0)
        {
            if (clickTimer != null)
            {
                clickTimer.End();
            }
            else
            {
                clickTimer = new TimeManager.Node();
                clickTimer.onCall = this.onUpdateClickTimer;
            }

            float minTime = 0;
            if (guideTimer > 0 && MouseClickTimer > 0)
            {
                minTime = Mathf.Min(guideTimer, MouseClickTimer);
            }
            else
            {
                if (guideTimer > 0)
                {
                    minTime = guideTimer;
                }
                else
                {
                    minTime = MouseClickTimer;
                }
            }
            clickTimer.Begin(Mathf.Min(minTime,1));
        }
        if (!string.IsNullOrEmpty(this.soundKey))
        {
            if (GuidePanelRoot.funcPlaySound != null)
            {
                GuidePanelRoot.funcPlaySound(soundKey);
            }
		}
		// Marks the start of DoValidCheck's 3-second grace period.
		stepBgTm = Time.realtimeSinceStartup;
        return true;
    }
}
