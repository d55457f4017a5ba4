// Stand-in for NGUI 3's UIRect: the common base of widgets and panels (alpha, anchoring).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public Transform anchorTarget;
    public Vector4 anchorOffsets;

    public abstract float alpha { get; set; }

    /// <summary>
    /// Plain: anchors are not followed; the anchor target and offsets are only kept.
    /// </summary>
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        anchorTarget = go != null ? go.transform : null;
        anchorOffsets = new Vector4(left, bottom, right, top);
    }
}
