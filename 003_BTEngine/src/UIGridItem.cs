/*
 * Tells the nearest parent UIGrid to Reposition whenever this item is enabled or disabled. Without
 * a grid it only logs a warning in Awake.
 */
using UnityEngine;

public class UIGridItem : MonoBehaviour
{
    private UIGrid _GridTarget;

    void Awake()
    {
        _GridTarget = GetComponentInParent<UIGrid>();
        if (_GridTarget == null)
            Debug.LogWarning("未能发现目标");
    }

    void OnDisable()
    {
        if (_GridTarget == null)
            return;
        _GridTarget.Reposition();
    }

    void OnEnable()
    {
        if (_GridTarget == null)
            return;
        _GridTarget.Reposition();
    }
}
