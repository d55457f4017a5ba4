/*
 * Reports its GameObject's lifecycle and input events through dispatchFunc as fixed negative ids,
 * and raises the onEnable/onDisable UnityEvents. mIsState is 1 after Awake, at least 2 after the
 * first OnEnable and 3 after Start; isAwake, isEnable and isStart are read from it. Click, press
 * and release arrive either from UIEventTrigger through the OnTrig methods or directly through the
 * OnEvent methods.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIObject : MonoBehaviour
{
	public UIObject.EnableEvent onEnable = new UIObject.EnableEvent();
	public UIObject.EnableEvent onDisable = new UIObject.EnableEvent();
	public SystemDesc systemDescCheckClick;
	public VoidIdentityObjectDelegate dispatchFunc;

	public object value
	{
		get;
		set;
	}

	//是否调用了 Awake
	private int mIsState = 0;

	public bool isAwake
	{
		get{ return mIsState > 0;}
	}
	
	public bool isStart
	{
		get{ return mIsState > 2;}
	}
	
	/// <summary>
	/// Also requires the component itself to be enabled.
	/// </summary>
	public bool isEnable
	{
		get{ return mIsState > 1 && enabled;}
	}
	
	private void Awake()
	{
		mIsState = 1;
		// The Awake event reaches only a dispatchFunc already assigned at that moment.
		if(dispatchFunc != null)
			dispatchFunc(-997, gameObject);
	}

	void Start()
	{
		mIsState = 3;
		if(dispatchFunc != null)
			dispatchFunc(-996, gameObject);
	}

	private void OnDestroy()
	{
		if(dispatchFunc != null)
			dispatchFunc(-995, gameObject);
	}
	
	private void OnEnable()
	{
		// Never lowers the state, so re-enabling after Start keeps it at 3.
		if(mIsState < 2)
			mIsState = 2;
		if(dispatchFunc != null)
			dispatchFunc(-894, gameObject);
		if(this.onEnable != null)
		{
			this.onEnable.Invoke(gameObject);
		}
	}

	private void OnDisable()
	{
		if(this.onDisable != null)
		{
			this.onDisable.Invoke(gameObject);
		}
		if(dispatchFunc != null)
			dispatchFunc(-893, gameObject);
	}

	public void OnTrigClick()
	{
		if(UIEventTrigger.current != null)
		{
			OnEventClick(UIEventTrigger.current.gameObject);
		}
	}

	public void OnTrigPress()
	{
		if(UIEventTrigger.current != null)
		{
			OnEventPress(UIEventTrigger.current.gameObject);
		}
	}

	public void OnTrigRelease()
	{
		if(UIEventTrigger.current != null)
		{
			OnEventRelease(UIEventTrigger.current.gameObject);
		}
	}

	public void OnEventClick(GameObject trigger)
	{
		// systemDescCheckClick can veto a click, which then skips both the dispatch and the guide
		// event.
		if(systemDescCheckClick != null && !systemDescCheckClick.CheckClick(trigger))
			return;

		if(dispatchFunc != null)
			dispatchFunc(-998, trigger);

		// After dispatching, passes the clicked object's name to the active guide as a
		// button-click event.
		if(GuidePanelRoot.curGuidePlayer != null)
		{
			GuidePanelRoot.curGuidePlayer.ProcessGameEvent(enTriggerBy.etb_button_clicked, trigger.name);
		}
	}
	
	public void OnEventPress(GameObject trigger)
	{
		if(dispatchFunc != null)
			dispatchFunc(-993, trigger);
	}

	public void OnEventRelease(GameObject trigger)
	{
		if(dispatchFunc != null)
			dispatchFunc(-992, trigger);
	}

	public void OnEventLongPress(GameObject trigger)
	{
		if(dispatchFunc != null)
			dispatchFunc(-994, trigger);
	}
	
	[System.Serializable]
	public class EnableEvent : UnityEvent<GameObject>
	{
	}
}
