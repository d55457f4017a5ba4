/*
 * Starts the UITweeners on this object's children one after another, each child getting
 * mOneDuration of the total time. A child's enabled flag marks it as still waiting. The first
 * update after a reset enables every child, and the value setter then disables and starts each
 * waiting child once its turn comes. When mGrid repositions, the children are collected again and,
 * if mIsResetPlay is set, the sequence replays.
 */
using UnityEngine;
/// <summary>
/// us0: All UITweeners under this participate in anim, each animate execute in sequence
/// </summary>
//usage: 等多个物体有重排事件 （UIGrid）的时候，依次启动播放动画。目前支持 UITweeners 这样的类型 (每个物体上的UITweeners  的duration 不一样的话 体验打点不佳)
public class TweenOneByOne : UITweener
{
    public UIGrid mGrid;
    UITweeners[] mUITweeners;

    public float mOneDuration = 0.1f;

    //true: replay when the grid repositions
    public bool mIsResetPlay = true;

    //Is time to ResetValue?
    private bool mIsReset = true;

    public VoidIntDelegate onStartPlayThat;

    public void CloseAniAll()
    {
        enabled = false;
        if (mUITweeners != null)
        {
            mUITweeners.Stops();
        }
    }

    public void OnReset()
    {
        mIsReset = true;
        mUITweeners = GetComponentsInChildren<UITweeners>();
        // Example: 8 children with mOneDuration 0.1 give a 0.8 second sequence.
        duration = mUITweeners.Length * mOneDuration;

        if (mIsResetPlay)
        {
            ResetToBeginning();
            enabled = true;
        }
    }

    void Awake()
    {
        if (mGrid != null)
        {
            // The handler is added here and removed in OnDestroy, so a destroyed component stops
            // getting grid callbacks.
            mGrid.onReposition += OnReset;
        }
    }

    void OnDestroy()
    {
        if (mGrid != null)
        {
            mGrid.onReposition -= OnReset;
        }
    }

    public int value
    {
        set
        {
            if (mUITweeners == null || mUITweeners.Length == 0)
                return;


            int bValue = (value >= mUITweeners.Length) ? (mUITweeners.Length - 1) : value;

            // Walks down from the reached index and stops at the first child already started,
            // since every lower child was started on an earlier frame.
            for (int i = bValue; i >= 0; i--)
            {
                if (mUITweeners[i].enabled)
                {
                    mUITweeners[i].enabled = false;
                    mUITweeners[i].ResetToPlayForwards();

                    if (onStartPlayThat != null)
                    {
                        onStartPlayThat(i);
                    }
                }
                else
                {
                    break;
                }
            }
        }
    }
    //this update will call upper mostly
    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (mUITweeners == null)
        {
            mUITweeners = GetComponentsInChildren<UITweeners>();
        }
        if (mUITweeners == null) return;

        if (mIsReset)//初始化的情况下关闭显示
        {
            mIsReset = false;

            for (int i = mUITweeners.Length - 1; i >= 0; i--)
            {
                mUITweeners[i].enabled = true;
            }
        }
        else if (factor > 0)
        {
            if (isFinished)//播放结束
            {
                // On finishing, every child still waiting is started and the reset is armed for
                // the next play.
                value = mUITweeners.Length - 1;
                mIsReset = true;
            }
            else
            {
                // Example: with 5 children, factor 0.5 gives Lerp(0, 5, 0.5) = 2.5, truncated to
                // index 2, so children 0 to 2 are started. Nothing starts while factor is 0.
                value = (int)Mathf.Lerp(0, mUITweeners.Length, factor);
            }
        }
    }
}
