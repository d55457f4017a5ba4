/// <summary>
/// Runs AI behavior as a graph of actions. Each AIAction keeps up to eleven child slots, and Quit
/// picks the child for an emChildIndex as next and marks the action finished. AIProcess owns the
/// current action and feeds it time through UpdateBase, which calls Update only once every fg
/// seconds. When the current action reports finished, the following AIProcess.Update switches to
/// its next action through Active. Active deactivates and resets the old action, then binds the
/// AIObj and its parameters to the new one before OnActive, so an action can run again when the
/// graph loops back to it.
/// </summary>
public class AIActionParam
{
    public float _actRadius;
    public int _nextCondition;
    public float _wait;
    public int _skillIndex = -1;
}

public abstract class AIAction
{
    public AIObjParam _param;
    public AIObj _aiObj;
    private float _timeUpdateDelta;

    protected float fg = 0.2f;

    private AIAction _next;
    private bool _finished = false;

    public AIAction[] _children = new AIAction[11];

    public abstract void	OnActive();
    public abstract void	OnDeactive();
    public abstract void	Update(float timeDelta);
    public abstract void    OnInterrupt();

    protected AIAction()
    {
    }

    public void UpdateBase(float timeDelta)
    {
        _timeUpdateDelta += timeDelta;
        // Update receives the summed time: with 0.05 s frames and fg 0.2, every fourth frame calls
        // Update(0.2).
        if (_timeUpdateDelta >= fg)
        {
            Update(_timeUpdateDelta);
            _timeUpdateDelta = 0.0f;
        }
    }

    public bool Quit(emChildIndex index)
    {
        if (_children[index.GetHashCode()] != null)
        {
            _next = _children[index.GetHashCode()];
            _finished = true;
            return true;
        }
        return false;
    }

    public void DoDelay(float t)
    {
        _timeUpdateDelta -= t;
    }

    public void Reset()
    {
        _finished = false;
        _timeUpdateDelta = 0;
    }

    public bool finished { get { return _finished; } }

    public AIAction next { get { return _next; } }
}

public class AIProcess
{
    private AIAction _curAct;
    private AIAction _firstAct;
    private AIObj _aiObj;
    private float _coolDownTimeDelta = 0;

    public AIProcess(AIObj aiObj, AIAction act)
    {
        _aiObj = aiObj;
        _firstAct = act;
    }

    public void OnActive()
    {
        Active(_firstAct);
    }

    public void Update(float timeDelta)
    {
        if (_curAct != null)
        {
            if (_curAct.finished)
            {
                _coolDownTimeDelta = 0.0f;
                // A null next leaves the process with no current action, so it stops.
                Active(_curAct.next);
            }
            else
            {
                _curAct.UpdateBase(timeDelta);
            }
        }
    }

    public void ResetProcess()
    {
        Active(_firstAct);
    }

    public void Active(AIAction act)
    {
        if (_curAct != null)
        {
            _curAct.OnDeactive();
            _curAct.Reset();
        }
        _curAct = act;

        if (_curAct != null)
        {
            _curAct._aiObj = _aiObj;
            _curAct._param = _aiObj._param;
            _curAct.OnActive();
        }
    }

    public AIAction curAct { get { return _curAct; } }
}
