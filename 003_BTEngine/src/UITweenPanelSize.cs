/*
 * Tweens a UIPanel's clip size in a straight line from mFrom to mTo over mDuration seconds, with
 * the rect always anchored at (0,0), and then runs onFinish. mRunBeginTime holds the timing state:
 * Update measures elapsed time from it, finishing resets it to 0, and OnEnable restarts timing
 * only when it is 0. Call SetFromTo before Begin so the cached delta matches the new endpoints.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITweenPanelSize : MonoBehaviour
{
	public UIPanel mUIPanel;
	public List<EventDelegate> onFinish = new List<EventDelegate>();

	public Vector2 mTo;
	public Vector2 mFrom;
	public float mDuration;

	private float mRunBeginTime;
	
	/// <summary>
	/// Cached mTo minus mFrom. Only SetFromTo, Start and OnEnable refresh it.
	/// </summary>
	private Vector2 mFromTo;

    public Vector2 value
    {
        set
        {
            mUIPanel.SetRect(0, 0, value.x, value.y);
        }
        get
        {
			return mUIPanel.GetViewSize();
        }
    }

    public void SetFromTo(Vector2 _from, Vector2 _to)
    {
        mFrom = _from;
        mTo = _to;
        mFromTo = mTo - mFrom;
    }

    public void ResetAndBegin()
    {
		mUIPanel.SetRect(0,0,mFrom.x, mFrom.y);
        mRunBeginTime = Time.time;
        this.enabled = true;
    }

    /// <summary>
    /// Leaves the panel at its current size instead of snapping it to mTo.
    /// </summary>
    public void CompletedImmediately()
    {
        mRunBeginTime = 0;
        this.enabled = false;
		if ( onFinish.Count > 0 ) EventDelegate.Execute(onFinish);
    }

    public void Begin()
    {
        mRunBeginTime = Time.time;
        this.enabled = true;
    }

    public void ResetPosition()
    {
		mUIPanel.SetRect(0,0,mFrom.x, mFrom.y);
    }

	private void Start ()
	{
        mFromTo = mTo - mFrom;
        mRunBeginTime = Time.time;
	}
    private void Update () 
    {
        // This is elapsed seconds, not a fraction. For 100x50 to 300x50 over 2s, 0.5s gives
        // 0.25*(200,0)+(100,50) = 150x50.
        float percent = Time.time - mRunBeginTime;
		
		// A duration of 0 or less finishes on the first frame.
		if ( mDuration <= percent ) 
		{
			//执行结束
			mUIPanel.SetRect(0,0,mTo.x, mTo.y);
            mRunBeginTime = 0;
            this.enabled = false;
			if ( onFinish.Count > 0 ) EventDelegate.Execute(onFinish);
		}
		else
		{
			//执行中
			Vector2 v = percent / mDuration * mFromTo + mFrom;
			mUIPanel.SetRect(0,0,v.x, v.y);
		}
	}

	void OnEnable()
	{
		if ( mRunBeginTime == 0)
		{
			mFromTo = mTo - mFrom;
			mRunBeginTime = Time.time;
		}
	}

	public void SetGameObjectShow()
	{
		gameObject.SetActive(true);
	}
	
	public void SetGameObjectHide()
	{
		gameObject.SetActive(false);
	}

	public bool GetIsFinish()
	{
		return !enabled;
	}
}
