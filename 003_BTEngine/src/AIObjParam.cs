/*
 * Plain set of per-AI tunables read by the actions and AIObj; nothing here validates them. The
 * ratios _triggerLife and _crazyHpPercent are in 1/10000, and times are compared against summed
 * update seconds.
 */
using System.Collections.Generic;
using UnityEngine;


public class AIObjParam
{
    public string _processName = string.Empty;//switch key

    public int _patrolMoveType;//struct member key
    public int _startMoveType;//struct member key
    public float _patrolRandomRadius;//struct member key
    public float _patrolStandTime;//struct member key
    public float _traceRadius = 0;//struct member key
    public float _viewAngle;//struct member key
    public float _viewRadius;//struct member key
    public float _aiActiveRadius;
    /// <summary>
    /// A value of 0 or below turns off the crazy switch.
    /// </summary>
    public float _crazyHpPercent = -1;
    public float _targetChangeTime = 1;
    /// <summary>
    /// 1 re-picks the nearest target every _targetChangeTime; other values make AIAction_DoSkill
    /// drop the target instead.
    /// </summary>
    public int _targetSelectType = 1;
    public float _attackWaitTime = 1;
    public float _crazyAttackWaitTime = 1;
    /// <summary>
    /// Cumulative thresholds out of 10000 for forward, back, left and right, used by the dodge
    /// action.
    /// </summary>
    public float[] _atkDodgeDir = new float[4];
    public float[] _defDodgeDir = new float[4];
    public float _normalAttackInterval = 1;
    public float _crazyNormalAttackInterval = 1;
    public int _escapeMoveType = 1;

    public Vector3 _startPos;
    public List<Vector3> _patrolPath;

    public int _findTargetTextID;
    public int _patrolTextID;
    public float _patrolTextTimeSpan;
    public int _enemyGroup;
    public int _arrivedNormalAtkDistanceMoveType;
    public int _crazyArrivedNormalAtkDistanceMoveType;
    public float _atk1Dist;
    public float _atk2Dist;
    public float _atk3Dist;
    public float _atk4Dist;
    public int _arrivedSkillDistanceMoveType;
    public int _crazyArrivedSkillDistanceMoveType;
    public float _skill1Dist;
    public float _skill2Dist;
    public float _skill3Dist;
    public float _skill4Dist;
    public float _triggerArriveTime;
    public float _triggerLife;
    public float _triggerPlayTime;
    public float _preSelect;
    /// <summary>
    /// How long SleepAI freezes the active process.
    /// </summary>
    public float _aiReset;

    public float _escapeDistance;
    public float _escapeDeltaDistance;
    public float _escapeStillBrokenTime;
    public float _escapeInterval;

    public float _traceKeepDistance;
    public int _traceMoveType;
    public float _traceDeltaDistance;
    public float _stupidMoveTime;
    public float _strategyMoveInterval;
    /// <summary>
    /// Own body radius, added to the approach threshold only by AIAction_DoSkill.
    /// </summary>
    public float _radius;
    /// <summary>
    /// Lowered by OnReduceLife and compared with _maxLife.
    /// </summary>
    public float _life;
    public float _maxLife;
    public int _maxPatrolIndex;
}
