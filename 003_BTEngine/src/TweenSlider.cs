/*
 * Tweens a UISlider's value between from and to, using mUISlider or, when it is unset, the slider
 * on this object.
 */
using UnityEngine;

/// <summary>
/// Tween a slider's value.
/// </summary>

public class TweenSlider : TweenTemplate<float>
{ 
    //预加载(尚未指定对象时, 需要先指定对象)
    public UISlider mUISlider = null;

    /// <summary>
    /// If no slider is found, reads return 0 and writes are ignored, so the tween runs without
    /// effect.
    /// </summary>
    public override float value
    {
        get
        {
            //初始化
            if (mUISlider == null)
                mUISlider = GetComponent<UISlider>();

            //保险判断
            if (mUISlider == null)
                return 0;

            return mUISlider.value;
        }
        set
        {
            //初始化
            if (mUISlider == null)
                mUISlider = GetComponent<UISlider>();

            //保险判断
            if (mUISlider == null)
                return;

            mUISlider.value = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}
