/*
 * Turns NGUI trigger callbacks on its object into click, press, long-press and release
 * notifications. Each is raised both as a C# event and as an EventDispatcher message keyed by the
 * object's instance ID; lifecycle and animation milestones are sent as messages too. A press
 * records the time, clears the drag flag and schedules checkLongPress after clickCheckTm seconds.
 * A release or a drag keeps the long press from firing. A click is dropped if the object was
 * dragged, or if it was held past that threshold.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWrapper : MonoBehaviour {
    public event VoidObjectDelegate evtOnClick;
    public event VoidObjectDelegate evtOnPress;
    public event VoidObjectDelegate evtOnLongPress;
    public event VoidObjectDelegate evtOnRelease;
    public bool showShadow = true;

    /// <summary>
    /// One second serves both as the long-press delay and as the hold time after which a click is
    /// ignored.
    /// </summary>
    const float clickCheckTm = 1f;
    VoidObjectDelegate _invokeCallback;
    VoidObjectDelegate _invokeCallbackRepeating;
    GameObject _CurrPressObj = null;
    public TextAsset luaFile;
    [HideInInspector]
    public List<EventDelegate> evtBeginClose = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> evtBeginStart = new List<EventDelegate>();
    float startPressTm;
    bool beingPress = false;
    bool dragged = false;
    bool longPressed = false;
    
    void Awake()
    {
        EventDispatcher.Dispatch(-997, gameObject);
    }

    void Start()
    {
        EventDispatcher.Dispatch(gameObject.GetInstanceID(), -996, gameObject);
    }

    public void TestCallback()
    {
        if (evtOnClick != null)
            evtOnClick(gameObject);
        if (evtOnPress != null)
            evtOnPress(gameObject);
    }
    
    void OnDestroy()
    {
        EventDispatcher.Dispatch(gameObject.GetInstanceID(), -995, gameObject);
    }

    /// <summary>
    /// Unity's Invoke finds its target by method name, so renaming OnInvoke or OnInvokeRepeating
    /// stops these timers without any error. Each call cancels the pending timer, so only one timer
    /// of each kind runs.
    /// </summary>
    public void RegisterInvoke(float delay, VoidObjectDelegate callback)
    {
        CancelInvoke("OnInvoke");
        Invoke("OnInvoke", delay);
        _invokeCallback = callback;
    }

    public void RegisterInvoke(float delay, float repatRate, VoidObjectDelegate callback)
    {
        CancelInvoke("OnInvokeRepeating");
        InvokeRepeating("OnInvokeRepeating", delay, repatRate);
        _invokeCallbackRepeating = callback;
    }

    public void RemoveInvoke()
    {
        CancelInvoke("OnInvoke");
    }

    public void CancelInvokeRepeating()
    {
        CancelInvoke("OnInvokeRepeating");
    }

    void OnInvoke()
    {
        if(_invokeCallback != null)
        {
            _invokeCallback(gameObject);
        }
    }

    void OnInvokeRepeating()
    {
        if(_invokeCallbackRepeating != null)
        {
            _invokeCallbackRepeating(gameObject);
        }
    }

    public void OnTrigClick()
    {
        // A click that follows a long press is ignored, though the release has cleared beingPress.
        if (!longPressed)
        {
            if (!dragged)
            {
                EventDispatcher.Dispatch(gameObject.GetInstanceID(), -998, UIEventTrigger.current.gameObject);
                if (evtOnClick != null)
                    evtOnClick(UIEventTrigger.current.gameObject);

                if(GuidePanelRoot.curGuidePlayer != null)
                    GuidePanelRoot.curGuidePlayer.ProcessGameEvent(enTriggerBy.etb_button_clicked, UIEventTrigger.current.gameObject.name);
            }
        }
        beingPress = false;
        longPressed = false;
    }

    void FixedUpdate()
    {
    }

    void OnEnable()
    {
        EventDispatcher.Dispatch(gameObject.GetInstanceID(), -894, null);
    }

    void OnDisable()
    {
        EventDispatcher.Dispatch(gameObject.GetInstanceID(), -893, null);
    }

    public void OnTrigPress()
    {
        dragged = false;
        longPressed = false;
        startPressTm = Time.time;
        beingPress = true;

        // Cancelling first keeps a quick second press from being hit by the earlier press's
        // long-press check.
        CancelInvoke("checkLongPress");
        Invoke("checkLongPress", clickCheckTm);
            
        EventDispatcher.Dispatch(gameObject.GetInstanceID(), -993, UIEventTrigger.current.gameObject);
        if(evtOnPress != null)
            evtOnPress(UIEventTrigger.current.gameObject);
        _CurrPressObj = UIEventTrigger.current.gameObject;
    }

    public void OnDrag()
    {
        dragged = true;
    }
    void checkLongPress()
    {
        if (beingPress && _CurrPressObj != null && !dragged)
        {
            longPressed = true;
            EventDispatcher.Dispatch(gameObject.GetInstanceID(), -994, _CurrPressObj);
            if (evtOnLongPress != null)
                evtOnLongPress(_CurrPressObj);
        }
    }

    public void OnTrigRelease()
    {
        beingPress = false;
        EventDispatcher.Dispatch(gameObject.GetInstanceID(), -992, UIEventTrigger.current.gameObject);
        // The release event passes the object stored at press time, while the dispatcher message
        // above uses the current trigger object.
        if(evtOnRelease != null)
            evtOnRelease(_CurrPressObj);
    }

    public void OnOpenAnimationFinish()
    {
        EventDispatcher.Dispatch(-897, gameObject);
    }

    public void OnCloseAnimationFinish()
    {
        EventDispatcher.Dispatch(-896, gameObject);
    }
}
