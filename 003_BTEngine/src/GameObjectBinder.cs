/*
 * Forwards Unity's enable, disable, destroy and pool-despawn messages to optional delegates, so
 * other code can react without subclassing. Unset delegates are skipped.
 */
using UnityEngine;

public class GameObjectBinder : MonoBehaviour
{
    public VoidDelegate onDisableEvent;

    public VoidDelegate onEnableEvent;

    public VoidDelegate onDestroyEvent;

    public VoidDelegate onDespawnedEvent;

	void OnDisable ()
    {
        if (onDisableEvent != null)
            onDisableEvent();
    }

    void OnEnable ()
    {
        if (onEnableEvent != null)
            onEnableEvent();
    }

    void OnDestroy ()
    {
        if (onDestroyEvent != null)
            onDestroyEvent();
    }

    void OnDespawned ()
    {
        if (onDespawnedEvent != null)
            onDespawnedEvent();
    }
}
