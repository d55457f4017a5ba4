// Stand-in for NGUI 3's UIWidget: size, pivot, depth, colour and alpha (drawing is plain).
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int width = 100;
    public int height = 100;
    public int depth = 0;

    public override float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    /// <summary>
    /// Pivot as a fraction of the size: x 0 left .. 1 right, y 0 bottom .. 1 top.
    /// </summary>
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)pivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    public Vector2 localSize
    {
        get { return new Vector2(width, height); }
    }

    /// <summary>
    /// Bottom-left and top-right corners in the widget's own space.
    /// </summary>
    public void GetLocalRect(out Vector3 min, out Vector3 max)
    {
        Vector2 po = pivotOffset;
        min = new Vector3(-po.x * width, -po.y * height, 0f);
        max = new Vector3(min.x + width, min.y + height, 0f);
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    /// <summary>
    /// Sizes the widget and places it so its bottom-left corner is at (x, y) in the parent's space.
    /// </summary>
    public void SetRect(float x, float y, float w, float h)
    {
        width = Mathf.RoundToInt(w);
        height = Mathf.RoundToInt(h);
        Vector2 po = pivotOffset;
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(x + po.x * width, y + po.y * height, pos.z);
    }

    public virtual void MakePixelPerfect() { }
}
