/*
 * Base for typed tweens. A subclass maps value onto its target, and OnUpdate moves it from from to
 * to. The Begin overloads set whichever of duration, target and start are given, then rewind and
 * enable the tween.
 */
using UnityEngine;


public abstract class TweenTemplate<T> : UITweener
{
    // 用于控制范围数值变化的变量
    public T from;
    public T to;

    //用于监控改变的对象或数值
    public abstract T value
    {
        get;
        set;
    }

    public void Begin()
    {
        ResetToBeginning();
        enabled = true;
    }

    public void Begin(float duration)
    {
        this.duration = duration;
        ResetToBeginning();
        enabled = true;
    }

    public void Begin(float duration, T to)
    {
        this.duration = duration;
        this.to = to;
        ResetToBeginning();
        enabled = true;
    }

    public void Begin(float duration, T to, T from)
    {
        this.duration = duration;
        this.to = to;
        this.from = from;
        ResetToBeginning();
        enabled = true;
    }

    /// <summary>
    /// The target comes before the start in this overload, so Begin(to, from) plays from the second
    /// argument to the first.
    /// </summary>
    public void Begin(T to, T from)
    {
        this.to = to;
        this.from = from;
        ResetToBeginning();
        enabled = true;
    }

    public void Begin( T to )
	{
		this.to = to;
		ResetToBeginning();
		enabled = true;
	}

    [ContextMenu("Set 'From' to current value")]
    public override void SetStartToCurrentValue(){ from = value;}

    [ContextMenu("Set 'To' to current value")]
    public override void SetEndToCurrentValue() { to = value;}

    /// <summary>
    /// Rewinding writes from into the target, so the object shows its start state before playing.
    /// </summary>
    public override void ResetValue()
    {
        value = from;
    }
}
