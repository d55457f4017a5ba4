/*
 * Tweens the width and height of a UIWidget, found on this object if not assigned. The values are
 * truncated to int when written, and they read as zero when there is no widget.
 */
using UnityEngine;

public class TweenWidget : TweenTemplate<Vector2>
{
    public UIWidget widget;

    public override Vector2 value
    {
        get
        {
            if (widget == null) widget = GetComponent<UIWidget>();
            return widget != null ? new Vector2(widget.width, widget.height): Vector2.zero;
        }
        set
        {
            if (widget == null) widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.width = (int)value.x;
                widget.height = (int)value.y;
            }
        }
    }

    /// Tween's update function.

    protected override void OnUpdate(float factor, bool isFinished) 
    { 
        // Interpolates linearly, so factor 0.5 between (100,50) and (200,50) gives width 150.
        value = Vector2.Lerp(from, to, factor); 
    }
}
