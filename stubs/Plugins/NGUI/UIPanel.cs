// Stand-in for NGUI 3's UIPanel: depth, alpha and the clip region (x, y centre; z, w size) with its offset.
using UnityEngine;

public class UIPanel : UIRect
{
    public int depth = 0;
    public Vector2 clipOffset = Vector2.zero;
    public Vector4 baseClipRegion = Vector4.zero;

    [SerializeField] float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public Vector4 clipRange
    {
        get { return baseClipRegion; }
        set { baseClipRegion = value; }
    }

    /// <summary>
    /// The clip region moved by the clip offset; z and w are 0 for a panel that does not clip.
    /// </summary>
    public Vector4 finalClipRegion
    {
        get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
    }

    /// <summary>
    /// Size of the clip region, or of the screen when the panel does not clip.
    /// </summary>
    public Vector2 GetViewSize()
    {
        if (baseClipRegion.z == 0f || baseClipRegion.w == 0f)
        {
            return new Vector2(Screen.width, Screen.height);
        }
        return new Vector2(baseClipRegion.z, baseClipRegion.w);
    }

    /// <summary>
    /// Sets the clip region to the size w by h, centred on (x, y).
    /// </summary>
    public void SetRect(float x, float y, float w, float h)
    {
        baseClipRegion = new Vector4(x, y, w, h);
    }
}
