/*
 * Forwards Unity's visibility callbacks for this object's renderer to its EntityController. It
 * sets isRendering, raises the static event with the controller's _id, and toggles the shadow quad
 * when QualityMgr.shadowQuadEnable is false. With no controller assigned, nothing happens.
 */
using UnityEngine;

public class RendererEvent : MonoBehaviour
{
    /// <summary>
    /// Static, so one handler receives the ids of every entity.
    /// </summary>
    public static VoidIntDelegate OnBecameInvisibleEvent;
    public static VoidIntDelegate OnBecameVisibleEvent = null;

    public EntityController _entityController;
    
    void OnBecameVisible()
    {
        if (_entityController != null)
        {
            _entityController.isRendering = true;
        }
        if (OnBecameVisibleEvent != null && _entityController != null)
        {
            OnBecameVisibleEvent(_entityController._id);
        }
        if (QualityMgr.shadowQuadEnable == false && _entityController != null)
        {
            _entityController.EnableShadowQuad(true);
        }
    }

    void OnBecameInvisible()
    {
        if (_entityController != null)
        {
            _entityController.isRendering = false;
        }
        if (OnBecameInvisibleEvent != null && _entityController != null)
        {
            OnBecameInvisibleEvent(_entityController._id);
        }
        if (QualityMgr.shadowQuadEnable == false && _entityController != null)
        {
            _entityController.EnableShadowQuad(false);
        }
    }
}
