// Stand-in for NGUI 3's UICamera: the event camera's settings and the statics of the event being handled (set by whoever plays the engine's part).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification
    {
        None,
        Always,
        BasedOnDelta,
    }

    public class MouseOrTouch
    {
        public Vector2 totalDelta;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    public static List<UICamera> list = new List<UICamera>();

    public static UICamera current;
    public static Camera currentCamera;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static int currentTouchID = -1;
    public static GameObject hoveredObject;
    public static Vector3 lastWorldPosition = Vector3.zero;

    public LayerMask eventReceiverMask = -1;
    public bool useMouse = true;
    public float mouseDragThreshold = 4f;
    public float touchDragThreshold = 40f;

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    /// <summary>
    /// The enabled event camera whose Camera draws the given layer.
    /// </summary>
    public static UICamera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        for (int i = 0; i < list.Count; i++)
        {
            Camera cam = list[i].GetComponent<Camera>();
            if (cam != null && (cam.cullingMask & mask) != 0)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Plain, as physics is: no UI object is hit.
    /// </summary>
    public static bool Raycast(Vector3 inPos)
    {
        hoveredObject = null;
        return false;
    }
}
