/*
 * Turns a loaded AI record's strategy-move setting into one weighted random move.
 * StrategyMoveManager keeps one handler per move type and forwards each request to the handler
 * matching _strategyMT. Each handler draws a number below the total weight, then walks its entries
 * adding up weights until the draw falls under the running sum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BTEngine;

public interface StrategyMove
{
    bool doStrategyMove(AIActor aiObj, Assistant.AssistantData data);
}

public class ProgramStrategyMove : StrategyMove
{
    public bool doStrategyMove(AIActor aiObj, Assistant.AssistantData data)
    {
        if (data._strategyMT != Assistant.eStrategyMoveType.SMT_Program)
        {
            return false;
        }

        int curWeights = 0;
        // The upper bound is exclusive, so with weights 30 and 70, draws 0 to 29 pick the first
        // entry and 30 to 99 pick the second.
        int randRet = UnityEngine.Random.Range(0, data._programMoveInfo._totalRatio);
        foreach (Assistant.MoveInfo moveInfo in data._programMoveInfo._infos)
        {
            curWeights += moveInfo._ratio;
            if (randRet < curWeights)
            {
                // Program moves always walk, and they pass the actor's current attack target
                // along.
                aiObj.programMove(moveInfo._dir, Assistant.eMoveType.MT_Walk, data._programMoveInfo._stillTime, aiObj.attackTarget);
                return true;
            }
        }
        // Reached only when no entry takes the draw, for example when the entry list is empty.
        return false;
    }
}

public class AnimationStrategyMove : StrategyMove
{
    public bool doStrategyMove(AIActor aiObj, Assistant.AssistantData data)
    {
        if (data._strategyMT != Assistant.eStrategyMoveType.SMT_Animation)
        {
            return false;
        }

        int curWeights = 0;
        // Same weighted draw as the program strategy, but over animation names.
        int randRet = UnityEngine.Random.Range(0, data._animationMoveInfo._totalRatio);
        foreach (Assistant.AnimationMoveData amd in data._animationMoveInfo._infos)
        {
            curWeights += amd._ratio;
            if (randRet < curWeights)
            {
                aiObj.animationMove(amd._animationName);
                return true;
            }
        }
        return false;
    }
}

public class StrategyMoveManager
{
    private static StrategyMoveManager _inst;
    public static StrategyMoveManager Instance
    {
        get
        {
            if (_inst == null) _inst = new StrategyMoveManager();
            return _inst;
        }
    }

    private Dictionary<Assistant.eStrategyMoveType, StrategyMove> _moveStrategies = new Dictionary<Assistant.eStrategyMoveType, StrategyMove>();
    public StrategyMoveManager()
    {
        _moveStrategies.Add(Assistant.eStrategyMoveType.SMT_Program, new ProgramStrategyMove());
        _moveStrategies.Add(Assistant.eStrategyMoveType.SMT_Animation, new AnimationStrategyMove());
    }

    /// <summary>
    /// SMT_None has no registered handler, so it returns false and nothing moves.
    /// </summary>
    public bool doStrategyMove(AIActor aiObj, Assistant.AssistantData data)
    {
        bool ret = false;
        if (_moveStrategies.ContainsKey(data._strategyMT))
        {
            StrategyMove sm = _moveStrategies[data._strategyMT];
            ret = sm.doStrategyMove(aiObj, data);
        }

        return ret;
    }

}
