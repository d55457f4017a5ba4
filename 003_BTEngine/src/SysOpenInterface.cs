/*
 * Drives a UI entry gated by system-open state. SystemDesc asks
 * SysOpenCallEvent.CheckSysOpenCallback for a SystemNoticObj about its sysname and, from the flag,
 * shows or hides the parent, the lock text, sprite colors and the red-dot icon. Start, OnEnable
 * and the state-modify event only mark the entry dirty, and LateUpdate performs the refresh.
 * Clicks pass through CheckClick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public enum SystemResult
{
	none=0,
	enNULL=1,
	enSysopen=3,
	enSysnodisplay=4,
	enSyslevelnoenough=5,
	enSysclose=6,
	enSysnodungeon = 7,
	enSysviplevelnoenough = 8,
	enSysenovipdisplay = 9,
	
}

/// <summary>
/// Result of a check: flag drives visibility, desc holds the lock text, and a flagId above zero
/// turns on the red dot.
/// </summary>
public class SystemNoticObj
{
	public SystemResult flag;
	public string desc;
	public int flagId;
}
public class SystemDesc : MonoBehaviour 
{
	public UIWrapper mWarpper;
    public string sysname;
    public UISprite iconflag;
    public UILabel mSystemnamelbl,mDesclbl;
    public Transform parent;
    public UIToggle mTagComent;
    public UIGrid mGrid;
    public List<UISprite> mgraylist;

	
	/// <summary>
	/// In notice text cs1 is replaced by cs2, which strips newlines; DynamicUpdateSpecial also
	/// assigns cs2 to sysname.
	/// </summary>
	public static string cs1="\n",cs2=string.Empty;


	[HideInInspector]
	public List<EventDelegate> onClickSucceed = new List<EventDelegate>();
	public bool mIsControlBtnSprColor = true;
    public bool isneeduseWrap = false;
	
    public bool IsNeedDisableMsg = false;
	bool _needUpdate = false;
	
	Coroutine _curcot =null;
    void Awake()
    {
        if(iconflag != null)
				iconflag.gameObject.SetActive(false);
		
        EventDispatcher.AddListener((int)UIEventType.UIEvent_OnSystemOpenStateModify, SystemOperation);
		
        mTagComent = transform.GetComponent<UIToggle>();

		if(mgraylist == null)
			mgraylist = new List<UISprite>();

		// When no gray sprites are assigned, the object's own UISprite is used.
		if(mgraylist.Count == 0){
			UISprite mSpr = transform.GetComponent<UISprite>();
			if(mSpr != null)
				mgraylist.Add(mSpr);
		}
    }
	

    void Start()
    {
        if (string.IsNullOrEmpty(sysname))
            return;
        if (SysOpenCallEvent.setnamelableobj != null)
		       SysOpenCallEvent.setnamelableobj(this);
       

		UpdateMeNextFrame();
    }

    void SystemOperation(int flag, string namesys)
    {
        if (string.IsNullOrEmpty(sysname))
            return;
		// Skips entries hidden by an inactive ancestor while the entry itself stays active;
		// entries that are inactive on their own are still woken up.
		if(!gameObject.activeInHierarchy && gameObject.activeSelf == true) {
			return;
		}
		UpdateMeNextFrame();
    }

	void OnEnable()
	{
		if (string.IsNullOrEmpty(sysname))
			return;
		
		UpdateMeNextFrame();
	}
	
	void UpdateMeNextFrame()
	{
		// The dirty flag is set even when IsNeedDisableMsg stops the rest, but UpdateDisplay then
		// returns at once.
		_needUpdate = true;
		if(IsNeedDisableMsg)
			return;
		
		// An inactive object gets no LateUpdate and cannot run coroutines, so Main.instance runs
		// the one that turns it back on, stopping any older request first.
		if(gameObject.activeInHierarchy==false)
		{
			if(_curcot!=null) 
			{
				Main.instance.StopCoroutine(_curcot);
				_curcot = null;
			}
			
			_curcot = Main.instance.StartCoroutine (updateDisplayNextFrame());
		}
		
	}
	
	void LateUpdate()
	{
		if(_needUpdate)
		   this.UpdateDisplay();
    }

	IEnumerator updateDisplayNextFrame()
	{
		// If UpdateDisplay cleared the flag by the end of the frame, nothing is reactivated;
		// otherwise activation fires OnEnable and the next LateUpdate refreshes.
		yield return new WaitForEndOfFrame();
		//激活系统
		if(!_needUpdate)
			yield break;
		gameObject.SetActive(true);
		if (parent != null)
			parent.gameObject.SetActive(true);
	}

    void ResetBtnSprGray()
    {
        // Colors reset to white only for states other than none, level, VIP or dungeon locks, and
        // only when mIsControlBtnSprColor is set.
        SystemNoticObj obj = getSysOpenflagCallback(sysname, 1);
        if (obj.flag == SystemResult.enSyslevelnoenough || obj.flag == SystemResult.enSysviplevelnoenough || obj.flag == SystemResult.enSysnodungeon) return;
        if (obj.flag == SystemResult.none) return;
		if(mIsControlBtnSprColor)
		{
			for(int i=0;i<mgraylist.Count;i++)	
               mgraylist[i].color=new Color(1,1,1,1);
		}
    }

	
    void UpdateDisplayByChildren()
    {
        SystemNoticObj obj = getSysOpenflagCallback(sysname);
        if (obj.flag != SystemResult.enSysopen)
        {
            if (parent != null)
            {
                if (obj.flag == SystemResult.enSysnodisplay || obj.flag == SystemResult.enSysenovipdisplay)
                {
                    parent.gameObject.SetActive(false);
                    if (mGrid != null)
                        mGrid.Reposition();
                }
            }
            return;
        }
        FillIconState();
    }
	void FillIconState()
    {
        // Re-enables the toggle that UpdateDisplay disabled, so the toggle ends up enabled only
        // for open entries.
        UIToggle togle = gameObject.GetComponent<UIToggle>();
        if (togle != null)
        {
            togle.enabled = true;
        }
        SystemNoticObj obj = getSysOpenflagCallback(sysname);
        int nIconFlag = obj.flagId;
        if (iconflag != null)
        {
            if (nIconFlag > 0)
            {
                SysOpenCallEvent.setRedStateObj(this, nIconFlag);
                iconflag.gameObject.SetActive(true);
            }
            else
                iconflag.gameObject.SetActive(false);
        }
        if (mGrid != null)
            mGrid.Reposition();
        ResetBtnSprGray();
    }

	/// <summary>
	/// hero fusion使用 
	/// </summary>
	public void DynamicUpdateSpecial(bool isstart)
	{
		// Passing false blanks sysname, so later refreshes and Start return early until it is set
		// again.
		if(isstart)
			this.UpdateDisplay();
		else
		{
			sysname = cs2;
			iconflag.gameObject.SetActive(false);
		}
	}

    public void UpdateDisplay()
    {
		_needUpdate = false;
        if (this.IsNeedDisableMsg)
            return;
        if (string.IsNullOrEmpty(sysname))
            return;
        SystemNoticObj obj = getSysOpenflagCallback(sysname, 1);
        // A flagId of 100 hides the parent and ends the refresh before the flag is examined.
        if (obj.flagId == 100)
        {
            if (parent != null)
                parent.gameObject.SetActive(false);

            if (mGrid != null)
                mGrid.Reposition();

            return; 
        }
        if (mDesclbl != null)
        {
            mDesclbl.gameObject.SetActive(false);
        }

        // No-display states hide the parent; lock states and none show it, fill the description
        // label and run the gray callback; any other state, such as open, shows both the parent
        // and the entry.
        if (obj.flag == SystemResult.enSysnodisplay || obj.flag == SystemResult.enSysenovipdisplay)
        {
            if (parent != null)
                parent.gameObject.SetActive(false);
        }
        
        else if (obj.flag == SystemResult.enSyslevelnoenough || obj.flag == SystemResult.enSysviplevelnoenough || obj.flag == SystemResult.enSysnodungeon || obj.flag == SystemResult.none)
        {
            if (parent != null)
                parent.gameObject.SetActive(true);

            if (mDesclbl != null)
            {
                mDesclbl.gameObject.SetActive(true);
                SysOpenCallEvent.setlableobj(this);
                mDesclbl.text = obj.desc;
                SysOpenCallEvent.setbtnSprGrayobj(this);
            }
        }
        else
        {
            if (parent != null)
                parent.gameObject.SetActive(true);
			if(!this.gameObject.activeSelf){
				this.gameObject.SetActive(true);
			}
        }
        UIToggle togle = this.gameObject.GetComponent<UIToggle>();
        if (togle != null)
            togle.enabled = false;
		
        if (mGrid != null)
            mGrid.Reposition();
		
        if (obj.flag == SystemResult.enSysopen)
            FillIconState();	
	
	}
    void OnDestroy()
    {
        EventDispatcher.RemoveListener((int)UIEventType.UIEvent_OnSystemOpenStateModify, SystemOperation);
    }

    /// <summary>
    /// Display paths query with flag 1 and clicks with flag 0; the callback's result is cast to
    /// SystemNoticObj.
    /// </summary>
    public SystemNoticObj getSysOpenflagCallback(string sysname, int flag = 0)
    {
        SystemNoticObj obj = (SystemNoticObj)SysOpenCallEvent.CheckSysOpenCallback(sysname, flag);
		return obj;
    }

    public void OnClick()
    {
        if (UIEventTrigger.current == null)
            return;
        if (CheckClick(UIEventTrigger.current.gameObject))
        {
            EventDelegate.Execute(onClickSucceed);
        }
           
    }
	
	public bool CheckClick(GameObject trigger)
	{
		// The wrap path never reports success: a closed system shows the notice, and an open one
		// hands the click to mWarpper.
		if (isneeduseWrap)
		{
            SystemNoticObj obj = getSysOpenflagCallback(sysname, 0);
            if (obj.flag != SystemResult.enSysopen)
            {
                obj.desc = obj.desc.Replace(cs1, cs2);
                SysOpenCallEvent.sysnoticecall(obj.desc);
				return false;
            }
            if (mWarpper != null)
                mWarpper.OnTrigClick();
            return false;
		}

		// An open system informs the active guide, plays the click sound, opens the system UI and
		// returns true, so OnClick then runs onClickSucceed.
		SystemNoticObj obj1 = getSysOpenflagCallback(sysname, 0);
		if (obj1.flag != SystemResult.enSysopen)
		{
			obj1.desc = obj1.desc.Replace(cs1, cs2);
			SysOpenCallEvent.sysnoticecall(obj1.desc);
			SfxEvent.OnclickSfxEvent (this.gameObject);
			return false;
		}

		if (null != GuidePanelRoot.curGuidePlayer)
			GuidePanelRoot.curGuidePlayer.ProcessGameEvent(enTriggerBy.etb_button_clicked, trigger.name);

		SfxEvent.OnclickSfxEvent (this.gameObject);
		
		SysOpenCallEvent.openSystemUICall(this.sysname);
		
		return true;
	}
}
