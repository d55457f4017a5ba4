/*
 * Plays the UITweeners of a list's items in order, forward or backward according to the direction
 * this tween is playing. The items are taken from the children of mTransform at each reset, and
 * references can be added or removed in between. Each item's enabled flag shows whether it has
 * been started. At reset, all flags are set to the play direction, and the value setter flips and
 * starts items up to the reached index, stopping at the first one already flipped.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// usage: 可以控制子物体的UITweeners对象, 依次序播放动画
/// </summary>
//1.可以动态增加和删除节点
public class TweenShowList : UITweener
{
    [HideInInspector]
    public UITweeners[] mUITweeners;
    public Transform mTransform;

    private bool isPlayForward = true;
    private bool isReset = true;

    public void tryRefreshDirectory()
    {
        if (mTransform == null)
            mTransform = transform;

        // The array is rebuilt only when its length differs from the child count. So references
        // changed through TryAddNoChild or TryRemoveChild are replaced by the children at the next
        // play unless the counts still match. A child without UITweeners leaves a null entry.
        if (mUITweeners == null || mUITweeners.Length != mTransform.childCount)
        {
            mUITweeners = new UITweeners[mTransform.childCount];

            for (int i = 0, iMax = mTransform.childCount; i < iMax; i++)
            {
                mUITweeners[i] = mTransform.GetChild(i).GetComponent<UITweeners>();
            }
        }
    }

    // 仅增加节点的引用，不会挂载到父类下  
    //useage: your have two lists, after showlist had played, you could use 'TryAddNoChild/TryRemoveChild' change item 
    public bool TryAddNoChild(UITweeners uiTweeners)
    {
        // Returns false if the item is already in the list, so an item is never added twice.
        int index = mUITweeners.IndexOf<UITweeners>(uiTweeners);
        if (index != -1) return false;

        mUITweeners = mUITweeners.Add<UITweeners>(uiTweeners);
        return true;
    }

    // 仅删除节点的引用，不会删除节点  
    public bool TryRemoveChild(UITweeners uiTweeners)
    {
        int index = mUITweeners.IndexOf<UITweeners>(uiTweeners);
        if (index == -1) return false;

        mUITweeners = mUITweeners.Remove<UITweeners>(index);

        return true;
    }

    //外部使用的一个setvalue方式的封装，增加数值显示列表长度的功能
    public int value
    {
        set
        {
            if (mUITweeners == null || mUITweeners.Length == 0)
                return;

            if (isPlayForward)
            {
                int bValue = (value >= mUITweeners.Length) ? (mUITweeners.Length - 1) : value;

                for (int i = bValue; i >= 0; i--)
                {
                    if (mUITweeners[i].enabled)
                    {
                        mUITweeners[i].enabled = false;
                        mUITweeners[i].PlayForwards();
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else
            {
                // Backward play counts from the end. With 5 items, value 1 gives start index 3,
                // and the loop enables and reverses items from 3 upward until it meets one already
                // enabled.
                int length = mUITweeners.Length;
                int bValue = (value >= length) ? (length - 1) : value;
                bValue = length - 1 - bValue;

                for (int i = bValue; i < length; i++)
                {
                    if (!mUITweeners[i].enabled)
                    {
                        mUITweeners[i].enabled = true;
                        mUITweeners[i].PlayReverses();
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }

    //this update will call upper mostly
    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (isReset)//初始化的情况下关闭显示
        {
            tryRefreshDirectory();

            // A positive amountPerDelta means forward play, so items start out enabled (waiting)
            // for forward play and disabled for backward play.
            isPlayForward = amountPerDelta > 0 ? true : false;

            for (int i = mUITweeners.Length - 1; i >= 0; i--)
            {
                mUITweeners[i].enabled = isPlayForward;
            }

            isReset = false;
        }

        if (isFinished)//播放结束
        {
            // The last index starts every item not yet started and arms the reset for the next
            // play.
            value = mUITweeners.Length - 1;
            isReset = true;
        }
        else
        {
            value = (int)Mathf.Lerp(0, mUITweeners.Length, isPlayForward ? factor : 1f - factor);
        }
    }
}
