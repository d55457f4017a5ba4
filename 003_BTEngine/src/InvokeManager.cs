/*
 * Runs callbacks on pooled timer objects, either once after a delay, a fixed number of times, or
 * in an endless cycle. InvokeManager spawns a pooled object, takes its BehaviourScript and starts
 * it with DoInvoke or DoInvokeCycle. Cycle and manual timers count scaled fixed-step time in
 * FixedUpdate. Other one-shot or repeating timers use MonoBehaviour.Invoke instead. Each timer
 * despawns its own object when it finishes or is cancelled.
 */
using UnityEngine;

public class BehaviourScript : MonoBehaviour{
    private VoidDelegate _callback;
    private Transform _transformCache;
    private bool _cycleEnable = false;
    /// <summary>
    /// When _cycleEnable and _manual are both false, FixedUpdate does nothing and timing is left to
    /// the MonoBehaviour.Invoke calls made in DoInvoke.
    /// </summary>
    private bool _manual;
    private float _timeDuration;
    private float _timeDelta;
    /// <summary>
    /// A value of -1 means unlimited calls. A positive value is the number of calls left for a
    /// manual timer.
    /// </summary>
    private int _callCount;
    float _deltaLeft = 0;
    /// <summary>
    /// Scales only the FixedUpdate timers (cycle and manual); the MonoBehaviour.Invoke path never
    /// reads it.
    /// </summary>
    float _deltaScale = 1;

    public float deltaScale
    {
        get { return _deltaScale; }
        set
        {
            _deltaScale = value;
        }
    }

    /// <summary>
    /// Remaining time before the next call, in unscaled seconds. For example, with _timeDelta 2,
    /// _timeDuration 0.5 and scale 0.5, it returns 1.5 / 0.5 = 3. A scale of zero or below returns
    /// -1, because the timer would never advance.
    /// </summary>
    public float deltaLeft
    {
        get {


            if (_deltaScale > 0)
            {
                _deltaLeft = (_timeDelta - _timeDuration) / _deltaScale;
            }
            else
            {
                _deltaLeft = -1;
            }
            return _deltaLeft; }
    }

    void Awake(){
        _transformCache = transform;
    }

    void FixedUpdate()
    {
        if (!_cycleEnable && !_manual)
            return;

        _timeDuration += Time.fixedDeltaTime * _deltaScale;

        // Resetting to 0, rather than subtracting _timeDelta, drops any overshoot, so each
        // interval restarts from the step that fired.
        if (_timeDuration >= _timeDelta && _callback != null)
        {
            _timeDuration = 0;
            _callback();

            if (_callCount > 0)
            {
                --_callCount;
                // Only manual timers despawn here. Cycle timers keep _callCount at -1 and run
                // until CancelInvokeCycle.
                if (_manual && _callCount <= 0)
                {
                    _manual = false;
                    InvokeManager.invokePool.Despawn(_transformCache);
                }
            }
        }
    }

    public void DoInvokeCycle(VoidDelegate callback, float delta)
    {
        _cycleEnable = true;
        _deltaScale = 1;
        _callback = callback;
        _timeDelta = delta;
        _timeDuration = 0;
        _callCount = -1;
    }

    public void CancelInvokeCycle()
    {
        _cycleEnable = false;
        _timeDuration = 0;
        _callback = null;
        _callCount = -1;

        // Despawns this object through InvokeRepeatEnd, so the returned BehaviourScript must not
        // be reused after cancelling.
        InvokeRepeatEnd();
    }

    public void RefreshDuration() {
        _timeDuration = 0;
    }

    public void DoInvoke(VoidDelegate callback, float time, float repeatRate = 0, bool manual = false)
    {
        // Ignored while a cycle is running on this object, so it cannot replace the cycle's
        // callback.
        if (_cycleEnable)
            return;

        _callback = callback;
        _deltaScale = 1;

        if (manual)
        {
            _manual = manual;
            _timeDuration = 0;
            if (repeatRate > 0)
            {
                _timeDelta = repeatRate;
                // With time 5 and repeatRate 2, (int)(5/2) gives 2 calls, one every 2 seconds.
                // Time less than repeatRate still gives 1 call.
                _callCount = Mathf.Max(1, (int)(time / repeatRate));
            }
            else
            {
                _timeDelta = time;
                _callCount = 1;
            }
            return;
        }

        if (repeatRate > 0)
        {
            // The despawn is scheduled 0.1 seconds after the first repeating call.
            Invoke("InvokeRepeatEnd", time + 0.1f);
            InvokeRepeating("InvokeCallbackRepeat", time, repeatRate);
        }
        else
        {
            Invoke("InvokeCallback", time);
        }
    }

    void InvokeCallbackRepeat()
    {
        if (_callback != null)
        {
            _callback();
        }
    }

    void InvokeRepeatEnd()
    {
        CancelInvoke();
        InvokeManager.invokePool.Despawn(_transformCache);
    }

    void InvokeCallback()
    {
        if (_callback != null)
        {
            _callback();
        }

        InvokeManager.invokePool.Despawn(_transformCache);
    }
}

/// <summary>
/// Every timer is a spawned copy of the "InvokeGameObject" prefab from the pool named "InvokePool".
/// The returned component lets callers change deltaScale or cancel the timer.
/// </summary>
public static class InvokeManager
{
    private static SpawnPool _invokePool = null;

    public static BehaviourScript Invoke(VoidDelegate callback, float time, float repeatRate = 0, bool manual = false)
    {
        Transform tr = null;
        tr = invokePool.Spawn(invokePool.prefabs["InvokeGameObject"]);
        BehaviourScript bs = tr.GetComponent<BehaviourScript>();
        bs.DoInvoke(callback, time, repeatRate, manual);

        return bs;
    }

    public static BehaviourScript InvokeCycle(VoidDelegate callback, float delta)
    {
        Transform tr = null;
        tr = invokePool.Spawn(invokePool.prefabs["InvokeGameObject"]);
        BehaviourScript bs = tr.GetComponent<BehaviourScript>();
        bs.DoInvokeCycle(callback, delta);
        
        return bs;
    }

    public static SpawnPool invokePool
    {
        get
        {
            if (_invokePool == null)
            {
                // If the pool is not registered yet, the field stays null and the lookup is tried
                // again on the next access.
                PoolManager.Pools.TryGetValue("InvokePool", out _invokePool);
            }

            return _invokePool;
        }
    }
}
