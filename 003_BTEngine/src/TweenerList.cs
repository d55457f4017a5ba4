/*
 * Plays a set of UITweener nodes forward or backward with separate timing for each direction. Each
 * TweenNode keeps a duration, delay and finish events per direction and writes them into its
 * tweener just before playing. PlayForwards and PlayReverses first run the local event lists, then
 * start every node, then raise the static global callback with this gameObject when
 * mIsGlobalPlayEvent is set. Plays does the same without the global callback. The Add…ValueAll
 * methods shift timing on all nodes at once, clamped at zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 渐变的多节点管理
/// 
/// 1. 管理子节点的动画,一个UITweener就是一个节点.节点包含了前进和后退的时长,延时及结束事件.控制前进.后退动画; 
///    多节点渐变管理.动画播放控制
///    可以设置: 动画时长, 渐变时间, 节点成员. 从开始帧播放, 播放结束后设置到末尾帧. 
/// 
/// 2. 控制打开和关闭
/// </summary>
public class TweenerList : MonoBehaviour
{
    public static TemplateVoidDelegate<GameObject> onGlobalPlayForwards;
    public static TemplateVoidDelegate<GameObject> onGlobalPlayReverses;

    [HideInInspector]
    public TweenNode[] tweenNodes;
    /// <summary>
    /// 是否全局事件触发, 默认是true.
    /// </summary>
    public bool mIsGlobalPlayEvent = true;

    /// <summary>
    /// 动画播放前拉之前的事件.
    /// </summary>
    [HideInInspector]
    public List<EventDelegate> onPlayForwards = new List<EventDelegate>();

    /// <summary>
    /// 动画播放倒退之前的事件.
    /// </summary>
    [HideInInspector]
    public List<EventDelegate> onPlayReverses = new List<EventDelegate>();

    /// <summary>
    /// 渐变节点
    /// </summary>
    [Serializable]
    public class TweenNode
    {
        public UITweener tweener;               // 动画
        public float forwardDuration;           // 动画前进时长
        public float forwardDelay;              // 动画前进延时
        public float reverseDuration;           // 动画后退时长
        public float reverseDelay;              // 动画后退延时
        public List<EventDelegate> onForwardFinished = new List<EventDelegate>();           // 前进结束事件
        public List<EventDelegate> onReverseFinished = new List<EventDelegate>();            // 后退结束事件

        /// <summary>
        /// Forward timing is copied from the tweener as it is now; reverse gets a fixed 0.15s with
        /// no delay until edited.
        /// </summary>
        public TweenNode(UITweener uitweener)
        {
            tweener = uitweener;
            forwardDuration = uitweener.duration;
            forwardDelay = uitweener.delay;
            reverseDuration = 0.15f;
            reverseDelay = 0f;
        }
        public void ResetValue()
        {
            if (tweener != null)
            {
                tweener.ResetValue();
            }
        }

        public void PlayForward()
        {
            if (tweener == null)
            {
                return;
            }
            // Overwrites onFinished, duration and delay on the tweener at every play. Values set
            // directly on the tweener are lost, and its finish events belong to whichever
            // direction started last.
            tweener.onFinished = onForwardFinished;
            tweener.duration = forwardDuration;
            tweener.delay = forwardDelay;
            tweener.Play(true);
        }

        public void PlayReverse()
        {
            if (tweener == null)
            {
                return;
            }
            tweener.onFinished = onReverseFinished;
            tweener.duration = reverseDuration;
            tweener.delay = reverseDelay;
            tweener.Play(false);
        }

        public void Play(bool value)
        {
            if (value)
            {
                PlayForward();
            }
            else 
            {
                PlayReverse();
            }
        }

        public void SetEnabled(bool value)
        {
            if (tweener == null)
            {
                return;
            }
            tweener.enabled = value;
        }
    }

    void Awake()
    {
        // Resets every node once when the object first wakes, before any play call.
        ResetValues();
    }

    /// <summary>
    /// 渐变重置
    /// </summary>
    public void ResetValues()
    {
        if (tweenNodes == null)
        {
            return;
        }
        for (int i = tweenNodes.Length - 1; i >= 0; i--)
        {
            tweenNodes[i].ResetValue();
        }
    }

    public void PlayForwards()
    {
        EventDelegate.Execute(onPlayForwards);

        // With no nodes, the local events have already run but the global callback is not raised.
        if (tweenNodes == null)
        {
            return;
        }
        for (int i = 0, max = tweenNodes.Length; i < max; i++)
        {
            tweenNodes[i].PlayForward();
        }

        if (mIsGlobalPlayEvent && onGlobalPlayForwards != null)
        {
            onGlobalPlayForwards(gameObject);
        }
    }

    public void PlayReverses()
    {
        EventDelegate.Execute(onPlayReverses);

        if (tweenNodes == null)
        {
            return;
        }
        for (int i = 0, max = tweenNodes.Length; i < max; i++)
        {
            tweenNodes[i].PlayReverse();
        }

        if (mIsGlobalPlayEvent && onGlobalPlayReverses != null)
        {
            onGlobalPlayReverses(gameObject);
        }
    }

    /// <summary>
    /// Never raises the static global callbacks, whatever mIsGlobalPlayEvent holds.
    /// </summary>
    public void Plays(bool value)
    {
        if (value)
        {
            EventDelegate.Execute(onPlayForwards);
        }
        else
        {
            EventDelegate.Execute(onPlayReverses);
        }

        if (tweenNodes == null)
        {
            return;
        }
        for (int i = 0, max = tweenNodes.Length; i < max; i++)
        {
            tweenNodes[i].Play(value);
        }
    }

    /// <summary>
    /// 设置所有子渐变动画启用禁用
    /// </summary>
    public void SetEnabledAll(bool value)
    {
        if (tweenNodes == null)
        {
            return;
        }
        for (int i = 0, max = tweenNodes.Length; i < max; i++)
        {
            tweenNodes[i].SetEnabled(value);
        }
    }

    /// <summary>
    /// 增加动画前进时间（动画时长和延时）
    /// </summary>
    public void AddForwardAniValueAll(float value)
    {
        if (tweenNodes == null)
        {
            return;
        }
        for (int i = 0, max = tweenNodes.Length; i < max; i++)
        {
            TweenNode node = tweenNodes[i];
            // The same amount goes to both delay and duration; e.g. delay 0.1 plus -0.3 gives
            // -0.2, which is clamped to 0.
            node.forwardDelay += value;
            if (node.forwardDelay < 0)
            {
                node.forwardDelay = 0;
            }
            if (node.tweener != null)
            {
                node.tweener.delay = node.forwardDelay;
            }

            node.forwardDuration += value;
            if (node.forwardDuration < 0)
            {
                node.forwardDuration = 0;
            }
            if (node.tweener != null)
            {
                node.tweener.duration = node.forwardDuration;
            }
        }
    }

    /// <summary>
    /// 增加动画后退时间（动画时长和延时）
    /// </summary>
    public void AddReverseAniValueAll(float value)
    {
        if (tweenNodes == null)
        {
            return;
        }
        for (int i = 0, max = tweenNodes.Length; i < max; i++)
        {
            TweenNode node = tweenNodes[i];
            // Only the stored reverse values change; the tweener receives them on the next
            // PlayReverse.
            node.reverseDelay += value;
            if (node.reverseDelay < 0)
            {
                node.reverseDelay = 0;
            }

            node.reverseDuration += value;
            if (node.reverseDuration < 0)
            {
                node.reverseDuration = 0;
            }
        }
    }

    public TweenNode GetTweenNode(int index)
    {
        // Returns null for an index outside the array instead of throwing.
        return (index < 0 || index >= tweenNodes.Length) ? null : tweenNodes[index];
    }

    /// <summary>
    /// 激活该物体
    /// </summary>
    public void SetActiveShow()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 禁用该物体
    /// </summary>
    public void SetActiveHide()
    {
        gameObject.SetActive(false);
    }
}
