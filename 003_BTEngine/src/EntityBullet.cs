/*
 * Drives a pooled bullet that travels in a straight line from one point to another over a set
 * duration and reports hits through delegates. GetEntityBullet spawns the "bullet" prefab from
 * "EntityPool" and clears its hit memory. DoFire starts the flight, FixedUpdate advances it until
 * the horizontal distance is covered, and DoKill returns it to the pool. Trigger events from this
 * object and from EntityBulletCenter both funnel into ProcessHit.
 */
using UnityEngine;

public class EntityBullet : MonoBehaviour
{
    private static SpawnPool _entityPool = null;

    public static SpawnPool entityPool
    {
        get
        {
            if (_entityPool == null)
            {
                PoolManager.Pools.TryGetValue("EntityPool", out _entityPool);
            }

            return _entityPool;
        }
    }

    static public EntityBullet GetEntityBullet()
    {
        Transform trans = null;
        entityPool.prefabs.TryGetValue("bullet", out trans);
        trans = entityPool.Spawn(trans);

        EntityBullet entityBullet = trans.GetComponent<EntityBullet>();
        // Cleared because pooled instances keep state from their previous flight.
        entityBullet._lastHitCollider = null;
        entityBullet._lastHitEntityCharacter = null;

        return entityBullet;
    }

    public VoidIntDelegate _onHitEntityCharacter = null;
    public VoidDelegate _onDestroy = null;
    public VoidIntDelegate _onComplete = null;

    public int _fatherId = 0;
    public int _selfId = 0;
    public SphereCollider _self = null;
    public EntityBulletCenter _center;

    private EntityCharacter _lastHitEntityCharacter = null;
    private Collider _lastHitCollider = null;

    private Vector3 _from = Vector3.zero;
    private Vector3 _to = Vector3.zero;

    private Vector3 _dir = Vector3.zero;

    private float _speed = 0;
    private float _pathLength = 0;
    private float _timeDelta = 0;
    private bool _moveEnable = false;
    public Vector3 _currentPos = Vector3.zero;

    void Awake()
    {
        _self = gameObject.GetComponent<SphereCollider>();
    }

    public void OnTriggerEnter(Collider other)
    {
        ProcessHit(other);
    }

    public void OnTriggerStay(Collider other)
    {
        ProcessHit(other);
    }

    public void DoFire(Vector3 from, Vector3 to, float dur)
    {
        transform.position = from;
        transform.rotation = Quaternion.LookRotation(to - from, Vector3.up);

        _from = from;
        _to = to;
        _dir = to - from;
        _dir.Normalize();
        _pathLength = Vector3.Distance(from, to);
        // For example, going from (0,0,0) to (3,0,4) with dur 0.5 gives length 5 and speed 10.
        _speed = _pathLength / dur;
        _timeDelta = 0;
        _moveEnable = true;
        _currentPos = _from;
        // _pathLength is replaced by the squared XZ distance (25 in that example), which
        // FixedUpdate compares with squared distances, so height differences are ignored for
        // completion.
        _pathLength = GetSqrMagnitude2D(from, to);
    }

    public void FixedUpdate()
    {
        if(_moveEnable == false)
        {
            return;
        }
        _currentPos += _dir * Time.fixedDeltaTime * _speed;
        transform.position = _currentPos;

        // With speed 10 and a 0.02 s fixed step, each step covers 0.2, so the example finishes
        // after 25 steps.
        if (GetSqrMagnitude2D(_from, _currentPos) >= _pathLength )
        {
            _moveEnable = false;
            OnComplete();
        }
    }

    static float GetSqrMagnitude2D(Vector3 a, Vector3 b)
    {
        Vector2 pa;
        pa.x = a.x;
        pa.y = a.z;

        Vector2 pb;
        pb.x = b.x;
        pb.y = b.z;

        return (pa - pb).sqrMagnitude;
    }

    public void DoKill()
    {
        _moveEnable = false;
        entityPool.Despawn(transform);
    }

    public void SetType(int type)
    {
        _center.SetType(type);
    }

    public void ProcessHit(Collider other)
    {
        // A repeat on the same collider skips GetComponent and reuses the cached character; since
        // OnTriggerStay also lands here, the hit callback fires every physics step while the
        // colliders overlap.
        if (_lastHitCollider == other)
        {
            if (_lastHitEntityCharacter != null)
            {
                _onHitEntityCharacter(_lastHitEntityCharacter._father._id);
            }
        }
        else
        {
            _lastHitEntityCharacter = other.GetComponent<EntityCharacter>();
            if (_lastHitEntityCharacter == null)
            {
                // Anything without an EntityCharacter ends the bullet through _onDestroy.
                if (_onDestroy != null)
                {
                    _onDestroy();
                }
            }
            _lastHitCollider = other;

            if (_lastHitEntityCharacter != null)
            {
                _onHitEntityCharacter(_lastHitEntityCharacter._father._id);
            }
        }
    }

    /// <summary>
    /// Reached only when the path is covered; completion reports _fatherId before calling
    /// _onDestroy.
    /// </summary>
    void OnComplete()
    {
        if(_onComplete != null)
        {
            _onComplete(_fatherId);
        }

        if(_onDestroy != null)
        {
            _onDestroy();
        }
    }
}
