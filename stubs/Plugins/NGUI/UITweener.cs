// Stand-in for NGUI 3's UITweener (with the project's ResetValue/Reset): timing driven by Update.
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor = 0f;
    float mSign = 1f;
    bool mStarted = false;
    float mStartTime = 0f;

    /// <summary>
    /// Factor change per second, negative while playing in reverse.
    /// </summary>
    public float amountPerDelta
    {
        get { return (duration > 0f ? 1f / duration : 1000f) * mSign; }
    }

    public Direction direction
    {
        get { return mSign < 0f ? Direction.Reverse : Direction.Forward; }
    }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? RealTime.time : Time.time;

        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime)
        {
            return;
        }

        mFactor += amountPerDelta * delta;

        if (style == Style.Loop)
        {
            if (mFactor > 1f)
            {
                mFactor -= Mathf.Floor(mFactor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mSign = -mSign;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mSign = -mSign;
            }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else
        {
            OnUpdate(mFactor, false);
        }
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        onFinished.Clear();
        onFinished.Add(new EventDelegate(del));
    }

    /// <summary>
    /// Plays from the current factor in the given direction.
    /// </summary>
    public void Play(bool forward = true)
    {
        mSign = forward ? 1f : -1f;
        enabled = true;
    }

    /// <summary>
    /// Rewinds to the start of the current direction (the delay counts again) and shows that state.
    /// </summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mSign < 0f ? 1f : 0f;
        OnUpdate(mFactor, false);
    }

    /// <summary>
    /// Puts the target back to its start value; the tweens that have one override this.
    /// </summary>
    public virtual void ResetValue() { }

    public virtual void SetStartToCurrentValue() { }

    public virtual void SetEndToCurrentValue() { }

    protected virtual void Reset() { }

    protected abstract void OnUpdate(float factor, bool isFinished);
}
