// Stand-in for NGUI 3's NGUITools: the hierarchy helpers the project calls.
using UnityEngine;

public static class NGUITools
{
    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// The first T on the object or above it.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? FindInParents<T>(go.transform) : null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    /// <summary>
    /// Destroys at the end of the frame; a game object leaves its parent at once, so layouts done
    /// before then no longer count it.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    /// <summary>
    /// Plain: widgets do not cache their panel here.
    /// </summary>
    public static void MarkParentAsChanged(GameObject go) { }

    /// <summary>
    /// The object's path from its root, e.g. "UI Root/Panel/Button".
    /// </summary>
    public static string GetHierarchy(GameObject go)
    {
        if (go == null) return "";
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
        {
            path = t.name + "/" + path;
        }
        return path;
    }

    /// <summary>
    /// Gives the object a box collider the size of its widget.
    /// </summary>
    public static void AddWidgetCollider(GameObject go)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null) box = go.AddComponent<BoxCollider>();
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null)
        {
            Vector3 min, max;
            w.GetLocalRect(out min, out max);
            box.center = (min + max) * 0.5f;
            box.size = new Vector3(w.width, w.height, 0f);
        }
    }
}
