/*
 * Runs an enemy through a timed state machine in FixedUpdate. It idles until a unit from the
 * shared _targets list is within alert range, picks a random skill, moves toward the target, fires
 * the skill, and then sleeps for that skill's duration before idling again. Each state sets how
 * long to wait before the next tick, counted in fixed time steps. Skill choice and execution go
 * through callbacks, so the durations must be pushed in the same index order those callbacks use.
 * Activation, hits and death all put it into sleep.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameUnit_AI_Temp : MonoBehaviour 
{
    /// <summary>
    /// Shared by every AI instance and read by GetTarget; nothing in this class adds to it.
    /// </summary>
    public static List<EntityController> _targets = new List<EntityController>(4);

    private EntityController _target = null;
    private EntityController _self = null;

	// Use this for initialization
	void Start () 
    {
        _self = GetComponent<EntityController>();
	}

	void FixedUpdate() 
    {
        if (!_active)
        {
            return;
        }

        
        // A state only advances once the accumulated time reaches the delay set by the last
        // SetState. For example, after a skill is chosen the AI waits 0.5 seconds before moving.
        _timeDelta += Time.fixedDeltaTime;
       
        if (_timeDelta < _timeDeltaUpdate)
        {
            return;
        }

        _timeDelta = 0;

        switch (_state)
        {
            case emAIStateTemp.ast_idle:
                if (_target == null)
                {
                    // Once found, a target is kept and is not checked against the range again.
                    _target = GetTarget(alertRange);
                }

                if (_target != null)
                {
                    SetState(emAIStateTemp.ast_random_skill, 0f);
                }
                break;

            case emAIStateTemp.ast_random_skill:
                int num = -1;
                num = RandomSkill();

                // With no pushed skills, RandomSkill returns -1, so the state stays here and logs
                // on every tick.
                if (num != -1 && _onRandomSkill != null)
                {
                    _onRandomSkill(num);
                    SetState(emAIStateTemp.ast_move_to_target, 0.5f);
                }
                else
                {
                    Debug.LogError("no skill exist!");
                }

                break;

            case emAIStateTemp.ast_move_to_target:

                // Moves toward a point 20% of skillRange short of the target, on the AI's side of
                // it. For example, with skillRange 5 at distance 10 the goal is 1 unit from the
                // target; once the distance is 4 or less, the AI stops and switches to the skill
                // state.
                float dis = Vector3.Distance(_self.navTransformCache.position, _target.navTransformCache.position);
                Vector3 dir = _self.navTransformCache.position - _target.navTransformCache.position;
                dir.Normalize();

                if (dis > skillRange * 0.8f)
                {
                    _self.MoveTo_Nav(_target.navTransformCache.position + dir * skillRange * 0.2f, _moveSpeed,emMoveDir.md_forward);
                }
                else if (dis < skillRange)
                {
                    _self.StopMove();
                    SetState(emAIStateTemp.ast_do_sklii, 0f);
                }

                break;

            case emAIStateTemp.ast_do_sklii:
                
                if (_onDoSkill != null)
                {
                    // If the skill callback rejects the index, the AI goes idle and forgets the
                    // skill. Otherwise it sleeps for the time pushed at that same index.
                    if (!_onDoSkill(_currentSkillIndex))
                    {
                        SetState(emAIStateTemp.ast_idle, 0f);
                        _currentSkillIndex = -1;
                    }
                    else
                    {
                        SetState(emAIStateTemp.ast_sleep, _skillTime[_currentSkillIndex]);
                    }
                }
                break;

            case emAIStateTemp.ast_sleep:
                SetState(emAIStateTemp.ast_idle, 0f);
                break;

            default:
                break;
        }
	}

    public void Active(bool flag)
    {
        _active = flag;
        // Always parks in sleep with a zero delay, so the next active tick returns to idle.
        SetState(emAIStateTemp.ast_sleep, 0f, true);
    }

    public void OnHit(float duration = 0.5f)
    {
        Sleep(duration);
    }

    public void OnDead()
    {
        Active(false);
    }

    /// <summary>
    /// Restarting the timer means a hit sets the wait to duration from now, replacing whatever
    /// delay was pending; movement stops at once.
    /// </summary>
    public void Sleep(float time)
    {
        SetState(emAIStateTemp.ast_sleep, time, true);
        _self.StopMove();
    }

    #region random skill

    private List<float> _skillTime = new List<float>();
    private int _currentSkillIndex = -1;

    public void ClearSkill()
    {
        _skillTime.Clear();
    }

    public void PushSkill(float time)
    {
        _skillTime.Add(time);
    }

    #endregion

    #region ai temp

    private float _alertRange = 5.0f;
    private float _timeDelta = 0.0f;
    private float _timeDeltaUpdate = 0.1f;
    private emAIStateTemp _state = emAIStateTemp.ast_idle;
    public VoidIntDelegate _onRandomSkill = null;
    public BoolIntDelegate _onDoSkill = null;
    public BoolIntDelegate _onStopSkill = null;
    private float _skillRange = 0.0f;
    private bool _active = false;
    private float _moveSpeed = 0.0f;

    /// <summary>
    /// FixedUpdate already zeroes the timer before each tick, so resetDelta matters only for calls
    /// made outside the tick, such as Sleep and Active.
    /// </summary>
    private void SetState(emAIStateTemp state, float deltaUpdate = 0.1f, bool resetDelta = false)
    {
        _state = state;
        _timeDeltaUpdate = deltaUpdate;
        if (resetDelta)
        {
            _timeDelta = 0.0f;
        }
    }

    private int RandomSkill()
    {
        if (_skillTime.Count == 0)
        {
            _currentSkillIndex = -1;
            return _currentSkillIndex;
        }

        int index = 0;
        index = Random.Range(0, _skillTime.Count);

        // _onStopSkill runs whenever a previous skill was picked, receiving that index before the
        // new pick replaces it.
        if (_currentSkillIndex >= 0 && _onStopSkill != null)
        {
            _onStopSkill(_currentSkillIndex);
        }
        _currentSkillIndex = index;

        return _currentSkillIndex;
    }

    private EntityController GetTarget(float range)
    {
        EntityController target = null;

        float sqeDis = float.MaxValue;
        float dis = float.MaxValue;

        // Returns the nearest unit strictly inside alertRange, or null if none qualifies or the
        // list is empty.
        for (int i = 0, imax = _targets.Count; i < imax; i++)
        {
            dis = Vector3.Distance(_self.navTransformCache.position, _targets[i].navTransformCache.position);
            if (dis < alertRange && dis < sqeDis)
            {
                sqeDis = dis;
                target = _targets[i];
            }
        }

        return target;
    }

    public float alertRange
    {
        get { return _alertRange; }
        set { _alertRange = value; }
    }

    public float skillRange
    {
        get { return _skillRange; }
        set { _skillRange = value; }
    }

    public float moveSpeed
    {
        get { return _moveSpeed; }
        set { _moveSpeed = value; }
    }

    #endregion
}
