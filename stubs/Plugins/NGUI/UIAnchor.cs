// Stand-in for NGUI 3's UIAnchor (its Update is public in the project's copy): pins the object to a side of the screen.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }

    public Side side = Side.Center;
    public Vector2 pixelOffset = Vector2.zero;
    public bool runOnlyOnce = true;

    /// <summary>
    /// Places the object at its side of the screen plus pixelOffset (pixels from the screen centre,
    /// turned into the UI root's units).
    /// </summary>
    public void Update()
    {
        float x = 0.5f;
        float y = 0.5f;
        if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = 0f;
        else if (side == Side.TopRight || side == Side.Right || side == Side.BottomRight) x = 1f;
        if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = 0f;
        else if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = 1f;

        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        float adj = root != null ? root.pixelSizeAdjustment : 1f;
        Vector3 local = new Vector3(((x - 0.5f) * Screen.width + pixelOffset.x) * adj, ((y - 0.5f) * Screen.height + pixelOffset.y) * adj, 0f);
        if (root != null)
        {
            Vector3 world = root.transform.TransformPoint(local);
            world.z = transform.position.z;
            transform.position = world;
        }
        else
        {
            local.z = transform.localPosition.z;
            transform.localPosition = local;
        }

        if (runOnlyOnce)
        {
            enabled = false;
        }
    }
}
