// Stand-in for NGUI 3's UIRoot: the UI's fixed virtual screen size.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;

    /// <summary>
    /// UI units per screen pixel, for a UI that is manualHeight units tall.
    /// </summary>
    public float pixelSizeAdjustment
    {
        get { return Screen.height > 0 ? (float)manualHeight / Screen.height : 1f; }
    }
}
