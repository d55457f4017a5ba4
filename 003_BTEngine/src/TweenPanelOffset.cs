/*
 * Tweens a UIPanel's clip offset between from and to, using trigger or, if it is unset, the
 * UIPanel on this object.
 */
using UnityEngine;

/// <summary>
/// Tween the panel's clip offset.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Panel Offset")]
public class TweenPanelOffset : TweenTemplate<Vector2>
{
    //预加载(尚未指定对象时, 需要先指定对象)

    public UIPanel trigger;

    public override Vector2 value
    {
        get
        {
            // The panel is looked up lazily, so the tween works before trigger is assigned. With
            // no UIPanel on the object this throws.
            if (trigger == null)
                trigger = GetComponent<UIPanel>();

            return trigger.clipOffset;
        }
        set
        {
            if (trigger == null)
                trigger = GetComponent<UIPanel>();

            trigger.clipOffset = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Vector2.Lerp(from, to, factor);
    }
}
