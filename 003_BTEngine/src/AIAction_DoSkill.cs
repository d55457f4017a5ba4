/*
 * Moves an AI toward its target until the chosen skill is in range, then casts it once and exits.
 * Init turns the name into a skill index and, for the attack chain atk1–atk4, a section. OnActive
 * can leave at once through the cooldown, disabled-skill or life checks. After that, Update runs a
 * two-state machine, move_to_target then doskill. Alongside it, Update retargets, restarts the
 * process when the target leaves the trace radius, and starts fight mode when something is near.
 * Every exit goes through Quit, so an exit whose child slot is empty is skipped and the action
 * carries on.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIAction_DoSkill : AIAction
{
    private string _skillName = string.Empty;
    public int _skillIndex = -1;
    /// <summary>
    /// Seconds since the last retarget; reset on activation.
    /// </summary>
    float _timeMoveDelta = 0;
    public int _skillSection = 0;
    private emAIObjState _state = emAIObjState.aios_default;
    private bool _init = false;
    private bool _doSkill = false;
    static Dictionary<string, int> s_nameToIndex;

    public AIAction_DoSkill(string skillName)
        : base()
    {
        Init(skillName);
    }

    public override void OnActive()
    {
        if (!_init) Debug.LogError("未初始化，检查代码！ AIAction_DoSkill");

        _doSkill = false;
        _state = emAIObjState.aios_move_to_target;
        _timeMoveDelta = 0;

        // Each check leaves only when its child slot is wired; with an empty slot the action
        // proceeds even on cooldown or when the skill is disabled.
        if (!_aiObj._d_skill_cooldown(_skillIndex) && Quit(emChildIndex.ci_2))
        {
            return;
        }

        if (!_aiObj._d_skill_enable(_skillIndex) && Quit(emChildIndex.ci_3))
        {
            return;
        }

        // _triggerLife is in 1/10000: 5000 compares life against 0.5, and ci_7 is taken while life
        // is above it.
        if (_aiObj._d_get_life() > _param._triggerLife / 10000f && Quit(emChildIndex.ci_7))
        {
            return;
        }
    }

    public override void OnDeactive()
    {
    }

    public override void OnInterrupt()
    {
    }

    public override void Update(float timeDelta)
    {
        // The process restarts at its first action, yet this Update still runs to the end on the
        // now deactivated instance.
        if (_aiObj._d_process_reset())
        {
            _aiObj.ResetActiveProcess();
        }

        if (!_aiObj._d_is_fight_active())
        {
            // Any target id above zero within 10 units switches the owner into fight mode.
            int result = _aiObj._d_get_target_nearby(10);
            if (result > 0)
            {
                _aiObj._d_on_fight_active();
            }
        }

        switch (_state)
        {
            case emAIObjState.aios_move_to_target:
                {
                    bool changeTarget = false;
                    _timeMoveDelta += timeDelta;
                    // After every _targetChangeTime seconds of moving, selection type 1 re-picks
                    // the nearest target; any other type drops the target and restarts the
                    // process.
                    if (_timeMoveDelta > _param._targetChangeTime)
                    {
                        _timeMoveDelta = 0;
                        changeTarget = true;
                        if (_param._targetSelectType == 1)
                        {
                            _aiObj.targetId = _aiObj._d_get_target_nearby(9999.9f);
                        }
                        else
                        {
                            _aiObj.targetId = -1;
                            _aiObj.ResetActiveProcess();
                            return;
                        }
                    }

                    Vector3 targetPos = _aiObj._d_get_target_position(_aiObj.targetId);
                    if (changeTarget)
                    {
                        // The trace leash is checked only on retarget ticks, measured from the
                        // start position with y zeroed; a _traceRadius of 0 disables it.
                        Vector3 tmp = _param._startPos; tmp.y = 0;
                        if (_param._traceRadius > 0 && Vector3.Distance(targetPos, tmp) > _param._traceRadius)
                        {
                            _aiObj.targetId = -1;
                            _aiObj.ResetActiveProcess();
                            return;
                        }
                    }

                    if (_aiObj.targetId > 0)
                    {
                        Vector3 myPos = _aiObj._d_get_position();
                        float distance = Vector3.Distance(targetPos, myPos);
                        float targetRadius = _aiObj._d_get_target_radius(_aiObj.targetId);
                        float skillRadius = GetSkillRadius();


                        // The approach threshold adds own, target and skill radius: 0.5 + 1 + 2 =
                        // 3.5. The move point lies on the line from the target toward self at 1 +
                        // 2 × 0.8 = 2.6, so on arrival the distance falls below the threshold.
                        if (distance > _aiObj.param._radius + targetRadius + skillRadius)
                        {
                            Vector3 dir = (myPos - targetPos);
                            dir.Normalize();
                            Vector3 radiusPos = targetPos + dir * (targetRadius + skillRadius * 0.8f);

                            _aiObj._d_move_to(radiusPos, GetMoveType());
                        }
                        else
                        {
                            _aiObj._d_stop_move();
                            _state = emAIObjState.aios_doskill;
                        }
                    }
                    else
                    {
                        // Without a valid target, adopt whoever targets this object, or -1.
                        _aiObj.targetId = AIObj.WhoTargetMe(_aiObj);
                    }
                }
                break;
            case emAIObjState.aios_doskill:
                {
                    if (!_doSkill)
                    {
                        // The cast is requested on each update until the owner accepts it. Success
                        // leaves through ci_1; without that slot, the action waits for the skill
                        // to stop running and leaves through ci_0.
                        _doSkill = _aiObj._d_doskill(_skillIndex, -1, _skillSection, -1);

                        if (_doSkill)
                        {
                            Quit(emChildIndex.ci_1);
                        }
                    }
                    else
                    {
                        if (!_aiObj._d_skill_running())
                        {
                            Quit(emChildIndex.ci_0);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Index 0 is the attack chain, which has its own move type; every skill index uses the skill
    /// move type.
    /// </summary>
    public int GetMoveType()
    {
        if (_skillIndex == 0)
        {
            return _aiObj.param._arrivedNormalAtkDistanceMoveType;
        }
        else
        {
            return _aiObj.param._arrivedSkillDistanceMoveType;
        }
    }

    /// <summary>
    /// Sections beyond 3 and unknown indices give 0, so only the body radii decide range.
    /// </summary>
    public float GetSkillRadius()
    {
        float skillRadius = 0;
        switch (_skillIndex)
        {
            case 0:
                {
                    if (_skillSection == 0)
                    {
                        skillRadius = _aiObj.param._atk1Dist;
                    }
                    else if (_skillSection == 1)
                    {
                        skillRadius = _aiObj.param._atk2Dist;
                    }
                    else if (_skillSection == 2)
                    {
                        skillRadius = _aiObj.param._atk3Dist;
                    }
                    else if (_skillSection == 3)
                    {
                        skillRadius = _aiObj.param._atk4Dist;
                    }
                }
                break;
            case 1:
                {
                    skillRadius = _aiObj.param._skill1Dist;
                }
                break;
            case 2:
                {
                    skillRadius = _aiObj.param._skill2Dist;
                }
                break;
            case 3:
                {
                    skillRadius = _aiObj.param._skill3Dist;
                }
                break;
            case 4:
                {
                    skillRadius = _aiObj.param._skill4Dist;
                }
                break;
        }
        return skillRadius;
    }

    /// <summary>
    /// Unknown names set index -1 and log an error; _init is still set.
    /// </summary>
    private void Init(string skillName)
    {
        _init = true;
        _skillName = skillName;

        switch (skillName)
        {
            case "atk1":
                {
                    _skillIndex = 0;
                    _skillSection = 0;
                }
                break;
            case "atk2":
                {
                    _skillIndex = 0;
                    _skillSection = 1;
                }
                break;
            case "atk3":
                {
                    _skillIndex = 0;
                    _skillSection = 2;
                }
                break;
            case "atk4":
                {
                    _skillIndex = 0;
                    _skillSection = 3;
                }
                break;
            case "skill1":
                {
                    _skillIndex = 1;
                }
                break;
            case "skill2":
                {
                    _skillIndex = 2;
                }
                break;
            case "skill3":
                {
                    _skillIndex = 3;
                }
                break;
            case "skill4":
                {
                    _skillIndex = 4;
                }
                break;
            default:
                _skillIndex = -1;
                Debug.LogError("invalid skill name!"); break;
        }
    }
}
