/*
 * Steers an EntityController along a queue of waypoints flattened to the ground plane. Start takes
 * the first node and sets the controller moving. Update, called by the owner, waits until the
 * controller has covered the distance to the current node and then takes the next one. It either
 * walks toward that node or, if it is farther than 2 units, places the controller there directly.
 * When the queue runs dry, the path counts as finished either through the last AddPathNode flag or
 * after a wait equal to the last leg's expected travel time.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityPathMove
{
    List<Vector3> _path = new List<Vector3>();
    Vector3 _currentTo = Vector3.zero;
    Vector3 _currentFrom = Vector3.zero;
    float _currentDis = 0f;
    bool _runFlag = false;
    bool _pathFinished = false;
    EntityController _entityController = null;

    bool _timeCountFlag = false;
    float _timeDelta = 0;

    float _speed = 0f;
    public EntityPathMove(EntityController entityController)
    {
        _entityController = entityController;
    }

    public void Update(float delta)
    {
        _currentFrom.y = 0;
        if (!_runFlag)
        {
            return;
        }

        // Progress is measured on XZ only, from the point where the current leg began.
        if (
            Vector3.Distance(Vector3.Scale(_entityController.navPosition, new Vector3(1f, 0f, 1f)), _currentFrom) >= _currentDis
            )
        {
            if (_path.Count > 0)
            {
                _currentFrom = _entityController.navPosition;
                _currentFrom.y = 0;
                PickCurrentNode();
                _currentDis = Vector3.Distance(_currentTo, _currentFrom);


                // Legs longer than 2 are not walked; _setPos jumps the controller there while
                // keeping its current height.
                if (_currentDis > 2)
                {
                    _currentTo.y = _entityController.navPosition.y;
                    _entityController._setPos = _currentTo;
                }
                else
                {
                    _entityController.MoveDirLoop(_currentTo - _currentFrom, _speed);
                }

                _timeCountFlag = false;
            }
            else if (_pathFinished)
            {
                    _entityController.StopMove(false);
                    Stop();
            }
            else
            {
                if(!_timeCountFlag)
                {
                    _timeCountFlag = true;
                    // For example, a last leg of 1.5 at speed 3 waits 0.5 s for more nodes before
                    // finishing; this countdown uses Time.deltaTime, not delta.
                    _timeDelta = _currentDis / _speed;
                }
                else
                {
                    _timeDelta -= Time.deltaTime;
                    if(_timeDelta <= 0)
                    {
                        _pathFinished = true;
                        _timeCountFlag = false;
                    }
                }
            }
        }
    }

    public void AddPathNode(Vector3 pos, bool pathFinished = false)
    {
        pos.y = 0;
        _path.Add(pos);
        // Each call overwrites the finished flag, so adding a node later clears an earlier true.
        _pathFinished = pathFinished;
    }

    public void Start(Vector3 startPos, float spd)
    {
        if (_path.Count == 0)
        {
            return;
        }

        _speed = spd;

        PickCurrentNode();

        _currentFrom = startPos;
        _currentDis = Vector3.Distance(_currentTo, _currentFrom);
        _entityController.MoveDirLoop(_currentTo - _currentFrom, _speed);
        _runFlag = true;
    }

    public void Stop()
    {
        _runFlag = false;
        _path.Clear();
    }

    void PickCurrentNode()
    {
        _currentTo = _path[0];
        _path.RemoveAt(0);
        _currentTo.y = 0;
    }

    public float speed
    {
        get
        {
            return _speed;
        }
        set
        {
            _speed = value;
        }
    }

    public int nodeCount
    {
        get
        {
            return _path.Count;
        }
    }

    public bool runFlag
    {
        get
        {
            return _runFlag;
        }
    }
}
