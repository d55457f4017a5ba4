/*
 * Tweens a UIPanel's view size between from and to, with x as width and y as height. If trigger is
 * unset, the panel on this object is used.
 */
using UnityEngine;

/// <summary>
/// Tween the object's size.
/// </summary>

public class TweenPanelSize : TweenTemplate<Vector2>
{
    //预加载(尚未指定对象时, 需要先指定对象)
    public UIPanel trigger = null;

    public override Vector2 value
    {
        get
        {
            if (trigger == null)
                trigger = GetComponent<UIPanel>();

            return trigger.GetViewSize();
        }
        set
        {
            if (trigger == null)
                trigger = GetComponent<UIPanel>();

            // The rectangle stays at 0, 0, so only its size changes.
            trigger.SetRect(0, 0, value.x, value.y);
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Vector2.Lerp(from, to, factor);
    }
}
