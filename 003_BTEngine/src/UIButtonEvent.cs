/*
 * Turns NGUI press and click messages into UnityEvents and adds a long press. Pressing starts a
 * TimeManager timer; if it fires before release, onLongPress runs and a flag is set. The next
 * OnClick clears that flag and is dropped unless longPressEndInvokeClick is true. Release stops
 * the timer, and disabling while pressed goes through the release path.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// 弥补 ngui 缺失的按钮事件
/// 
/// 1. 长按事件 -- 常用. TD技能,取消技能
/// </summary>
public class UIButtonEvent : MonoBehaviour
{
    [Serializable]
    public class GameObjectEvent : UnityEvent<GameObject>
    {
    }

    /// <summary>
    /// 拉起事件
    /// </summary>
    public GameObjectEvent onPress = new GameObjectEvent();

    /// <summary>
    /// 拉起超过时间的长按
    /// </summary>
    public GameObjectEvent onLongPress = new GameObjectEvent();

    /// <summary>
    /// 松手事件
    /// </summary>
    public GameObjectEvent onRelease = new GameObjectEvent();

    /// <summary>
    /// 点击事件
    /// </summary>
    public GameObjectEvent onClick = new GameObjectEvent();

    /// <summary>
    /// 长按事件时间
    /// </summary>
    public float longPressTime = 1f;

    /// <summary>
    /// 长按事件触发后松手是否执行click
    /// </summary>
    public bool longPressEndInvokeClick;

    TimeManager.Node mTimerLongPress;
    bool mIsTriggerLongPress;
    bool mIsPressed;

    void OnDisable()
    {
        if (mIsPressed)
        {
            // Runs the release path so onRelease fires and the pending long-press timer stops.
            OnPress(false);
        }
    }

    void OnClick()
    {
        if (mIsTriggerLongPress)
        {
            mIsTriggerLongPress = false;
            if (!longPressEndInvokeClick)
            {
                return;
            }
        }

        onClick.Invoke(gameObject);
    }

    void OnPress(bool pressed)
    {
        // This is an assignment, not a comparison: it stores the press state and then branches on
        // it.
        if (mIsPressed = pressed)
        {
            // Cleared on each press so an earlier long press cannot swallow this click.
            mIsTriggerLongPress = false;
            onPress.Invoke(gameObject);
            // GetPersistentEventCount counts only listeners set in the inspector, so listeners
            // added only through AddListener do not arm the timer. A longPressTime of zero or less
            // also turns the long press off.
            if (onLongPress.GetPersistentEventCount() > 0 && longPressTime > 0)
            {
                if (mTimerLongPress == null)
                {
                    mTimerLongPress = new TimeManager.Node();
                    mTimerLongPress.onCall = OnTimerLongPress;
                }
                mTimerLongPress.Begin(longPressTime);
            }
        }
        else 
        {
            onRelease.Invoke(gameObject);
            if (mTimerLongPress != null)
            {
                mTimerLongPress.End();
            }
        }
    }

    float OnTimerLongPress()
    {
        mIsTriggerLongPress = true;
        onLongPress.Invoke(gameObject);
        return -1;
    }
}
