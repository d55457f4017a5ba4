/*
 * Records the path an entity walks and periodically hands a thinned set of points to a listener
 * for syncing. The owner calls OnMove and OnStopMove around movement and OnUpdateCachePoint every
 * frame. While the cache is active and the entity is moving, points more than 0.1 apart are
 * cached. Every syncTime seconds those points are reduced into _sendPathPoint, and then
 * _movePointUpdate is called with the uid.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityMovePoint_Cache
{
    public List<Vector3> _sendPathPoint = new List<Vector3>();
    public Vector3 _startPos = Vector3.zero;

    List<Vector3> _cachePathPoint = new List<Vector3>();

    bool _init = false;
    bool _active = false;

    // 移动间隔定时
    float _SyncTime = 0.5f;
    float _timeDelta = 0;

    public Vector3 _current = Vector3.zero;

    bool _moveFlag = false;

    int _uid = -1;
    public VoidIntDelegate _movePointUpdate = null;
    public VoidIntDelegate _movePointEnd = null;
    public EntityMovePoint_Cache()
    {
    }

    public void Active(bool flag, int uid = -1)
    {
        // A uid of zero or below keeps the previous one.
        if (uid > 0)
        {
            _uid = uid;
        }
       _active = flag;
        _init = false;
       _cachePathPoint.Clear();
       _timeDelta = 0;
        _SyncTime = 0.5f;           // 移动间隔控制，周期同步当前位置
    }

    public void OnUpdateCachePoint(Vector3 pos, float delta)
    {
        _current = pos;
        if (_active == false || _moveFlag == false)
        {
            return;
        }

        // The first sample after a reset is only an anchor and is not cached.
        if (_init == false)
        {
            _init = true;
            _startPos = pos;
        }
        else
        {
            float dis = Vector3.Distance(_startPos, pos);
            // 间隔较大时，记录线路经过的点
            if (dis > 0.1f)
            {
                _cachePathPoint.Add(pos);
                _startPos = pos;
            }
        }

        _timeDelta += delta;
        // 周期性的更新(相当用于间隔里经过两点之间的直线段距离)
        if (_timeDelta >= syncTime)
        {
            _timeDelta = 0;
            if (_cachePathPoint.Count > 0)
            {
                // Without an update listener, the cached points are neither filtered nor cleared,
                // so they keep growing until the move stops.
                if (_movePointUpdate != null)
                {
					// 点选择，这里对点的数量做个删减
                    FilterNodePoint(2);
                    _movePointUpdate(_uid);
                }

            }
        }
    }

    public void OnMove()
    {
        if (_moveFlag == false)
        {
            // The timer restarts only when movement begins, not on repeated calls while already
            // moving.
            _timeDelta = 0;
        }
        _moveFlag = true;
    }

    public void OnStopMove(Vector3 pos, bool notify = false)
    {
        _moveFlag = false;
        _init = false;
        _current = pos;

        // 通知同步点移动结束
        if (_movePointEnd != null && notify)
        {
            _movePointEnd(_uid);
        }
        _cachePathPoint.Clear();
	}

    public void StopFlag()
    {
        _moveFlag = false;
    }

    void FilterNodePoint(int count)
    {
        if (_cachePathPoint.Count == 0)
        {
            return;
        }

        if(count <= 0)
        {
            return;
        }

        _sendPathPoint.Clear();

        // The threshold starts at the number of points divided by count and doubles on each pick,
        // and the last point is always added. For example, 5 points with count 2 give threshold
        // 2.5, picking index 3 and then the final index 4; 10 points pick indices 6 and 9.
        float dis = ((float)_cachePathPoint.Count / (float)count);
        int lastIdx = _cachePathPoint.Count - 1;
        for (int i = 0; i < lastIdx; ++i)
        {
            if (i > dis)
            {
                dis += dis;
                _sendPathPoint.Add(_cachePathPoint[i]);
            }
        }
        _sendPathPoint.Add(_cachePathPoint[lastIdx]);

        _cachePathPoint.Clear();
    }

    public float syncTime
    {
        get
        {
            return _SyncTime;
        }
        set
        {
            if(value < 0)
            {
                _SyncTime = 0;
            } 
            else
            {
                _SyncTime = value;
            }
        }
    }
}
