/*
 * Drives a list of child UITweeners entries from this tweener's own progress. Each OnUpdate maps
 * the factor to a list index and moves mPlayIndex toward it, triggering every entry it passes
 * exactly once. In Loop style each passed entry restarts with ResetToPlayForwards. Otherwise
 * entries play forward or in reverse to match the step direction, and IsPlay moves the start to
 * one end when the direction flips or after a finished run. ResetValue and ResetToBeginningAll
 * pass resets down to every inner UITweener.
 */
using UnityEngine;
using System.Collections.Generic;

public class TweenTweeners : UITweener
{
    [HideInInspector]
    [SerializeField]
    public List<UITweeners> mTweenList = new List<UITweeners>();

    private Transform mTransform;
    /// <summary>
    /// Last entry already triggered: -1 means none yet from the front, Count means none yet from
    /// the back.
    /// </summary>
    private int mPlayIndex = -1;
    private bool mIsPlayForward;
    private bool mNeedReset = true;

    //对象节点
    public Transform triggerTrans
    {
        get
        {
            if (mTransform == null)
            {
                mTransform = transform;
            }
            return mTransform;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (mTweenList.Count == 0)
        {
            return;
        }

        int listId = mTweenList.Count - 1;
        // Spreads the factor over the entries: with 5 entries, factor 0.6 gives round(0.6 * 4) =
        // 2, and factor 1 reaches index 4.
        int curIndex = Mathf.RoundToInt(factor * listId);
        if (style != Style.Loop)
        {
            // Runs before the index comparison so a restart or direction change resets mPlayIndex
            // first and the entries play again.
            IsPlay();
        }
        if (curIndex != mPlayIndex)
        {
            if (style == Style.Loop)
            {
                PlayLoop(curIndex);
            }
            else
            {
                Play(curIndex);
            }
        }
        if (isFinished)
        {
            mNeedReset = true;
        }
    }

    void Play(int curIndex)
    {
        //正方向播放
        while (mPlayIndex < curIndex)
        {
            // Pre-increment visits every index after the last one played, up to curIndex, so
            // skipped frames still trigger the entries in between.
            mTweenList[++mPlayIndex].Plays(true);
        }

        //逆方向播放
        while (mPlayIndex > curIndex)
        {
            // Walking back from Count, e.g. with 5 entries and curIndex 3, plays entries 4 and 3
            // in reverse.
            mTweenList[--mPlayIndex].Plays(false);
        }
    }

    void IsPlay()
    {
        var isPlayForward = amountPerDelta > 0;
        if (mNeedReset || mIsPlayForward != isPlayForward)
        {
            mPlayIndex = isPlayForward ? -1 : mTweenList.Count;
            mIsPlayForward = isPlayForward;
            mNeedReset = false;
        }
    }

    void PlayLoop(int curIndex)
    {
        // A loop wraps back to index 0, so the index is put before the first entry to replay it
        // instead of walking backward.
        if (curIndex == 0)
        {
            mPlayIndex = -1;
        }

        //正方向播放(先加1在使用,才能获得当前正确的index)
        while (mPlayIndex < curIndex)
        {
            mTweenList[++mPlayIndex].ResetToPlayForwards();
        }

        //逆方向播放
        while (mPlayIndex > curIndex)
        {
            mTweenList[--mPlayIndex].ResetToPlayForwards();
        }
    }

    #region 添加，获取，设置列表

    public void ResetTweenList(bool isAddChildHideInactive = true)
    {
        mPlayIndex = -1;
        mTweenList.Clear();
        // When true, only children active on their own are added; when false, every child is
        // added.
        if (isAddChildHideInactive)
        {
            for (int i = 0, max = triggerTrans.childCount; i < max; i++)
            {
                var child = triggerTrans.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    AddChildAni(child);
                }
            }
        }
        else
        {
            for (int i = 0, max = triggerTrans.childCount; i < max; i++)
            {
                AddChildAni(triggerTrans.GetChild(i));
            }
        }
        ResetValue();
    }

    public void AddChildAni(Transform aniNode)
    {
        mTweenList.Add(aniNode.GetComponent<UITweeners>());
    }

    /// <summary>
    /// Returns false for an index outside the list; it never grows the list.
    /// </summary>
    public bool SetChildAni(Transform aniNode, int index)
    {
        if (index >= mTweenList.Count  || index < 0)
        {
            return false;
        }
        mTweenList[index] = aniNode.GetComponent<UITweeners>();
        return true;
    }

    public UITweeners this[int index]
    {
        get
        {
            if (index >= mTweenList.Count || index < 0)
            {
                return null;
            }
            return mTweenList[index];
        }

        set
        {
            if (index >= mTweenList.Count || index < 0)
            {
                return;
            }
            mTweenList[index] = value;
        }
    }

    #endregion

    public override void ResetValue()
    {
        base.ResetValue();
        for (var i = mTweenList.Count - 1; i >= 0; i--)
        {
            var uiTweener = mTweenList[i].mUITweener;
            if (uiTweener != null)
            {
                for (var j = uiTweener.Length - 1; j >= 0; j--)
                {
                    uiTweener[j].ResetValue();
                }
            }
        }
    }

    public void ResetToBeginningAll(bool value)
    {
        for (var i = mTweenList.Count - 1; i >= 0; i--)
        {
            var uiTweener = mTweenList[i].mUITweener;
            if (uiTweener != null)
            {
                for (var j = uiTweener.Length - 1; j >= 0; j--)
                {
                    uiTweener[j].ResetToBeginning();
                    uiTweener[j].enabled = value;
                }
            }
        }
        ResetToBeginning();
        this.enabled = value;
    }
}
