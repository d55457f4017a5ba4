// Stand-in for NGUI 3's NGUIMath: widget bounds from widget sizes, and rectangle constraint.
using UnityEngine;

public static class NGUIMath
{
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        return CalculateRelativeWidgetBounds(relativeTo, content, false, true);
    }

    /// <summary>
    /// Box around the enabled widgets of content (and below it if considerChildren), in relativeTo's
    /// space; a zero box at the origin when there are none.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive, bool considerChildren)
    {
        UIWidget[] widgets = considerChildren
            ? content.GetComponentsInChildren<UIWidget>(considerInactive)
            : content.GetComponents<UIWidget>();
        bool any = false;
        Bounds b = new Bounds(Vector3.zero, Vector3.zero);
        foreach (UIWidget w in widgets)
        {
            if (!considerInactive && !w.enabled) continue;
            Vector3 min, max;
            w.GetLocalRect(out min, out max);
            Vector3[] corners = { min, new Vector3(min.x, max.y, 0f), max, new Vector3(max.x, min.y, 0f) };
            foreach (Vector3 c in corners)
            {
                Vector3 p = w.transform.TransformPoint(c);
                if (relativeTo != null) p = relativeTo.InverseTransformPoint(p);
                if (!any)
                {
                    b = new Bounds(p, Vector3.zero);
                    any = true;
                }
                else
                {
                    b.Encapsulate(p);
                }
            }
        }
        return b;
    }

    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        return CalculateRelativeWidgetBounds(null, trans);
    }

    /// <summary>
    /// The offset that moves the rectangle (minRect, maxRect) inside the area (minArea, maxArea).
    /// </summary>
    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        Vector2 offset = Vector2.zero;
        if (minRect.x < minArea.x) offset.x = minArea.x - minRect.x;
        else if (maxRect.x > maxArea.x) offset.x = maxArea.x - maxRect.x;
        if (minRect.y < minArea.y) offset.y = minArea.y - minRect.y;
        else if (maxRect.y > maxArea.y) offset.y = maxArea.y - maxRect.y;
        return offset;
    }
}
