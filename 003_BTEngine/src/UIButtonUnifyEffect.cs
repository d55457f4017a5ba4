/*
 * Gives a button a press effect: it tweens the scale down to 85% on press and back on release, and
 * it can fake a full click. Press creates a TweenScale on first use and records the current scale
 * as the rest scale. VirtualClikeEventTrigger presses, releases after gVirtualClikeTimer, and
 * after a further gVirtualClikeUpTimer calls OnClick on the UIEventTrigger. In the editor, Reset
 * adds whichever is missing: a UIEventTrigger wired to the nearest UIObject or UIWrapper up the
 * hierarchy, a BoxCollider, and an AudioNameCompent.
 */
using UnityEngine;

/// <summary>
/// 按钮统一效果.
/// 
/// 1. 按下效果(缩放/透明/摇晃/颜色渐变). -- 使用tween 
/// 2. 点击虚拟点击.
/// </summary>
public class UIButtonUnifyEffect : MonoBehaviour
{
    protected Transform mTransform;
    protected TweenScale mTweenScale;
    protected Vector3 mScalePress;
    protected Vector3 mScaleRelease;
    protected bool mIsPress;

    protected static float mPressed = 0.85f;
    protected static float mDurationPress = 0.15f;
    protected static float mDurationRelease = 0.05f;

    TimeManager.Node mTimer_VirtualClikeEventTrigger;
    UIEventTrigger mUIEventTrigger;
    bool mIsVirtualClike;

    public static float gVirtualClikeTimer = 0.1f;
    public static float gVirtualClikeUpTimer = 0.05f;

    /// <summary>
    /// 相当于触发了按钮Click事件.
    /// </summary>
    public void VirtualClikeEventTrigger()
    {
        if (mTimer_VirtualClikeEventTrigger == null)
        {
            mTimer_VirtualClikeEventTrigger = new TimeManager.Node();
        }

        mIsVirtualClike = true;
        Press(true);
        mTimer_VirtualClikeEventTrigger.Begin(gVirtualClikeTimer, OnTimer_ClikeEventTrigger);
    }

    float OnTimer_ClikeEventTrigger()
    {
        // mTransform is set on the first Press. Unity reports a destroyed Transform as null, so a
        // button destroyed during a virtual click ends the timer here without clicking.
        if (mTransform == null)
        {
            MyDebug.LogWarning("UIButtonUnifyEffect被摧毁, 之前虚拟点击效果被强制取消.");
            return -1;
        }

        if (mIsVirtualClike)
        {
            mIsVirtualClike = false;
            Press(false);
            // The else branch runs only on a later call with mIsVirtualClike false, so this
            // positive return brings the timer back for the click. The full sequence is a 0.1s
            // press, a 0.05s release, then the click.
            return gVirtualClikeUpTimer;
        }
        else
        {
            if (mUIEventTrigger == null)
            {
                mUIEventTrigger = GetComponent<UIEventTrigger>();
            }
            mUIEventTrigger.OnClick();
        }
        return -1;
    }

    void OnPress(bool isPress)
    {
        Press(isPress);
    }

    void Press(bool value)
    {
        // Repeated press or release messages are ignored so the tween does not restart.
        if (mIsPress == value)
        {
            return;
        }

        if (mTweenScale == null)
        {
            mTweenScale = gameObject.AddComponent<TweenScale>();
            mTransform = transform;
            // The rest scale is whatever the scale is at the first press; e.g. (1,1,1) gives a
            // press scale of (0.85,0.85,0.85).
            mScaleRelease = mTransform.localScale;
            mScalePress = mScaleRelease * mPressed;
        }
        mIsPress = value;
        if (value)
        {
            // Starts from the current scale, so an interrupted tween continues from where it
            // stopped.
            Extend.Begin(mTweenScale, mTransform.localScale, mScalePress, mDurationPress);
        }
        else 
        {
            Extend.Begin(mTweenScale, mTransform.localScale, mScaleRelease, mDurationRelease);
        }
    }

    void OnDisable()
    {
        if (mTransform != null)
        {
            mTweenScale.enabled = false;
            // Snaps back to the rest scale so a button disabled mid-press does not stay shrunk.
            mTransform.localScale = mScaleRelease;
        }
    }

    void OnDragStart()
    {
        // Dragging counts as a release, so the button returns to full size while it is dragged.
        Press(false);
    }

    void Reset()
    {
        GameObject go = gameObject;

        if (go.GetComponent<UIEventTrigger>() == null)
        {
            var uiEventTrigger = go.AddComponent<UIEventTrigger>();
            SetClickEvent(go.transform, uiEventTrigger);
        }

        if (go.GetComponent<BoxCollider>() == null)
        {
            var boxCollider = go.AddComponent<BoxCollider>();
            var uiSprite = go.GetComponent<UISprite>();
            if (uiSprite != null)
            {
                // NGUITools.AddWidgetCollider sizes the collider to the widget.
                NGUITools.AddWidgetCollider(go);
            }
        }

        if (go.GetComponent<AudioNameCompent>() == null)
        {
            var audioNameCompent = go.AddComponent<AudioNameCompent>();
            audioNameCompent.mAudioNameType = AudioNameCompent.eAudioNameType.dianji;
            audioNameCompent.ResetButtonName();
        }
    }
    void SetClickEvent(Transform trans, UIEventTrigger uiEventTrigger)
    {
        if (trans == null)
        {
            return;
        }

        // Stops the search when a click handler is already wired.
        if (uiEventTrigger.onClick.Count > 0)
        {
            return;
        }

        var obj = trans.GetComponent<UIObject>();
        if (obj != null)
        {
            Extend.Add(uiEventTrigger.onClick, obj.OnTrigClick);
        }
        else 
        {
            var wrapper = trans.GetComponent<UIWrapper>();
            if (wrapper != null)
            {
                Extend.Add(uiEventTrigger.onClick, wrapper.OnTrigClick);
            }
            else
            {
                // Walks up one parent at a time until it finds a UIObject or UIWrapper. Passing
                // the root gives null, which ends the search with nothing added.
                SetClickEvent(trans.parent, uiEventTrigger);
            }
        }
    }
}
