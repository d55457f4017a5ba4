/*
 * Holds one AI-controlled entity and a static registry of them. The host wires the _d_ delegates
 * that actions call to query and command the game side. The host also supplies up to nine
 * AIProcess slots, one of which is active at a time. UpdateALL drives every registered object
 * while the run flag is set. Each object may carry an extra AIObj with the same uid, which it
 * updates itself. Death, damage and interrupts re-route the active process, and a static table of
 * per-group delegates lets callers broadcast a target id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIObj
{
    /// <summary>
    /// Actions call these delegates directly, so each one a process uses must be assigned before it
    /// runs; only _d_reduce_life and _d_creazy are tested for null here.
    /// </summary>
    public D_BOOL_VOID _d_process_reset;
    public D_BOOL_VOID _d_skill_running;
    public D_BOOL_INT _d_do_dodge;
    public D_BOOL_FLOAT _d_target_exist;
    public D_BOOL_INT _d_skill_energy_cost;
    public D_BOOL_INT _d_skill_cooldown;
    public D_BOOL_INT _d_skill_enable;
    public D_BOOL_INT_INT_INT_INT _d_doskill;
    public D_V3_VOID _d_get_pet_move_target;
    public D_V3_VOID _d_get_master_position;
    public D_V3_VOID _d_get_position;
    public D_VOID_INT _d_rotate_to_target;
    public D_VOID_INT _d_rotate_to_dir;
    public D_VOID_INT _d_look_at_target;
    public D_V3_INT _d_get_target_position;
    public D_FLOAT_VOID _d_get_self_radius;
    public D_FLOAT_VOID _d_get_master_radius;
    public D_FLOAT_VOID _d_get_life;
    public D_FLOAT_INT _d_get_target_radius;
    public D_INT_FLOAT_FLOAT _d_get_target_sector;
    public D_INT_FLOAT _d_get_target_nearby;
    public D_INT_VOID _d_get_target_master;
    public D_V3_INT_V3 _d_get_move_to_dir;
    public D_VOID_V3_INT _d_move_to;
    public D_VOID_VOID _d_stop_move;
    public D_VOID_VOID _d_no_target;
    public D_VOID_VOID _d_creazy;
    public D_VOID_VOID _d_on_fight_active;
    public D_BOOL_VOID _d_is_fight_active;
    public D_VOID_INT _d_move_left;
    public D_VOID_INT _d_move_right;
    public D_VOID_INT _d_show_bubble;
    public D_VOID_INT _d_reduce_life;
    public D_VOID_BOOL _d_show_patrol_view;
    public AIObjParam _param;
    /// <summary>
    /// A second AIObj under the same uid, created by New with aiEx; it is not in the registry and
    /// runs only through its owner's Update.
    /// </summary>
    public AIObj _aiObjectExtra;
    private AIProcess[] _aiProcess = new AIProcess[9];
    private int _uid;
    private AIProcess _activeAIProcess;
    private bool _crazyState;
    /// <summary>
    /// -1 means no target; actions treat only ids above zero as valid.
    /// </summary>
    private int _targetId = -1;

    public AIObj(int uid)
    {
        _uid = uid;
    }

    #region obj management static

    private static bool _runFlag = false;
    private static List<AIObj> _lstObjs = new List<AIObj>(32);
    private static Dictionary<int, AIObj> _dictObjs = new Dictionary<int, AIObj>();

    public static void Startup()
    {
        _runFlag = true;
    }

    public static void Pause()
    {
        _runFlag = false;
    }

    public static void Shutdown()
    {
        _runFlag = false;
        _lstObjs.Clear();
        _dictObjs.Clear();
    }

    /// <summary>
    /// Entry i of aiAction fills process slot i, so the array may hold at most nine entries; null
    /// entries leave their slot empty.
    /// </summary>
    public static AIObj New(int uid, AIObjParam objParam, AIAction[] aiAction, bool aiEx = false)
    {
        if (objParam == null || aiAction == null)
        {
            return null;
        }
        if (aiAction == null)
        {
            return null;
        }
        AIObj aiObject = new AIObj(uid);
        aiObject._param = objParam;
        for (int i = 0; i < aiAction.Length; ++i)
        {
            if (aiAction[i] != null)
            {
                aiObject._aiProcess[i] = new AIProcess(aiObject, aiAction[i]);
            }
        }
        // A repeated uid with aiEx attaches the new object as the extra, replacing any earlier
        // one, and returns it unregistered; without aiEx the call returns null.
        if (_dictObjs.ContainsKey(uid))
        {
            if (aiEx)
            {
                _dictObjs[uid]._aiObjectExtra = aiObject;
                MyDebug.Log("new ai obj extra.");
            }
            else
            {
                MyDebug.LogError("ai obj exists! AIObj:New");
                return null;
            }
        }
        else
        {
            _lstObjs.Add(aiObject);
            _dictObjs.Add(uid, aiObject);
        }
        return aiObject;
    }

    public static void Delete(int uid)
    {
        if (!_dictObjs.ContainsKey(uid))
        {
            MyDebug.LogError("ai obj not exists! AIObj:Delete");
            return;
        }

        // Active(null) calls OnDeactive on the running action of both the object and its extra
        // before they are dropped.
        if (_dictObjs[uid]._activeAIProcess != null && _dictObjs[uid]._activeAIProcess.curAct != null)
        {
            _dictObjs[uid]._activeAIProcess.Active(null);
        }

        if (_dictObjs[uid]._aiObjectExtra != null && _dictObjs[uid]._aiObjectExtra._activeAIProcess != null && _dictObjs[uid]._aiObjectExtra._activeAIProcess.curAct != null)
        {
            _dictObjs[uid]._aiObjectExtra._activeAIProcess.Active(null);
        }

        _lstObjs.Remove(_dictObjs[uid]);
        _dictObjs.Remove(uid);
    }

    public static void UpdateALL(float timeDelta)
    {
        // Pause stops updates but keeps the registry; Shutdown also clears it.
        if (!_runFlag)
        {
            return;
        }

        for (int i = 0; i < _lstObjs.Count; ++i)
        {
            _lstObjs[i].Update(timeDelta);
        }
    }

    public static void OnObjDead(int uid)
    {
        for (int i = 0; i < _lstObjs.Count; ++i)
        {
            // Every object aiming at the dead uid loses its target and restarts its active
            // process.
            if (_lstObjs[i].targetId == uid)
            {
                _lstObjs[i].targetId = -1;
                _lstObjs[i].ResetActiveProcess();
            }

            if (_lstObjs[i]._aiObjectExtra != null && _lstObjs[i]._aiObjectExtra.targetId == uid)
            {
                _lstObjs[i]._aiObjectExtra.targetId = -1;
                _lstObjs[i]._aiObjectExtra.ResetActiveProcess();
            }
        }

        int index = 0;
        // The index is not advanced after Delete, because the removal shifts later entries down.
        while (index < _lstObjs.Count)
        {
            if (_lstObjs[index]._uid == uid)
            {
                Delete(uid);
            }
            else
            {
                ++index;
            }
        }
    }

    /// <summary>
    /// Returns the uid of the first object or extra aiming at aiObjMe, else -1; an extra reports
    /// its owner's uid.
    /// </summary>
    public static int WhoTargetMe(AIObj aiObjMe)
    {
        for (int i = 0; i < _lstObjs.Count; ++i)
        {
            if (aiObjMe != _lstObjs[i] && _lstObjs[i].targetId == aiObjMe.uid)
            {
                return _lstObjs[i].uid;
            }

            if (_lstObjs[i]._aiObjectExtra != null && aiObjMe != _lstObjs[i]._aiObjectExtra && _lstObjs[i]._aiObjectExtra.targetId == aiObjMe.uid)
            {
                return _lstObjs[i]._aiObjectExtra.uid;
            }
        }
        return -1;
    }

    #endregion

    public AIObjParam param { get { return _param; } }

    public int targetId
    {
        get { return _targetId; }
        set { _targetId = value; }
    }

    public bool crazyState { get { return _crazyState; } }

    public int uid { get { return _uid; } }

    public void ResetActiveProcess()
    {
        if (_activeAIProcess != null)
        {
            _activeAIProcess.ResetProcess();
        }
    }

    /// <summary>
    /// Starts high so the AI is awake. SleepAI sets it to 0, and the process then stays frozen
    /// until the summed time reaches _aiReset; for example, 3 s at 0.1 s frames takes about 30
    /// frames.
    /// </summary>
    private float _sleepDelta = 9999;
    public void Update(float timeDelta)
    {
        if (_activeAIProcess != null)
        {
            if (_sleepDelta < _param._aiReset)
            {
                _sleepDelta += timeDelta;
            }
            else
            {
                _activeAIProcess.Update(timeDelta);
            }
        }

        // The extra keeps running even while this object sleeps or has no active process.
        if (_aiObjectExtra != null)
        {
            _aiObjectExtra.Update(timeDelta);
        }
    }

    public void SleepAI()
    {
        if (_activeAIProcess != null)
        {
            _sleepDelta = 0;
        }
    }

    /// <summary>
    /// Only the chosen process is restarted: its own current action is deactivated and it begins
    /// again at its first action. The action of the previously active process is left as it is.
    /// </summary>
    public void ActiveProcess(int index)
    {
        if (index < 0 || index > 8)
        {
            return;
        }
        if (_aiProcess[index] == null)
        {
            return;
        }
        _activeAIProcess = _aiProcess[index];
        _activeAIProcess.OnActive();
    }

    /// <summary>
    /// Stops updating without deactivating the current action.
    /// </summary>
    public void DeactiveProcess()
    {
        if (_activeAIProcess != null)
        {
            _activeAIProcess = null;
        }
    }

    public void OnInterrupt()
    {
        if (_activeAIProcess != null && _activeAIProcess.curAct != null)
        {
            _activeAIProcess.curAct.OnInterrupt();

            // If the interrupt made the action finish, Update(0) switches to its next action at
            // once instead of on the next tick.
            if (_activeAIProcess.curAct.finished)
            {
                _activeAIProcess.Update(0);
            }
        }
    }

    public void OnReduceLife(int attackerId, float val)
    {
        // Life drops even when no process is active; the delegate and the crazy check run only
        // when one is.
        param._life -= val;

        if (_activeAIProcess == null) { return; }

        if (_d_reduce_life != null)
        {
            _d_reduce_life(attackerId);
        }

        // _crazyHpPercent is in 1/10000, and 0 or below disables it. With 3000 and a maxLife of
        // 1000, the switch triggers once life is at or below 300. It fires only once, then
        // activates the fight process slot.
        if (param._crazyHpPercent > 0 && !_crazyState && ((param._life / param._maxLife) <= (param._crazyHpPercent / 10000f)))
        {
            if (_d_creazy != null)
            {
                _d_creazy();
            }
            _crazyState = true;
            ActiveProcess(emActiveProcessIndex.apt_1Fight.GetHashCode());
        }
    }

    #region listener static

    /// <summary>
    /// One multicast delegate per group; removing its last handler leaves a null entry, which
    /// Dispatch skips.
    /// </summary>
    private static Dictionary<int, Delegate> mListenerDic = new Dictionary<int, Delegate>();

    public static void AddListener(int groupId, VoidIntDelegate func)
    {
        if (!mListenerDic.ContainsKey(groupId))
        {
            mListenerDic[groupId] = func;
        }
        else
        {
            mListenerDic[groupId] = (VoidIntDelegate)Delegate.Combine(mListenerDic[groupId], func);
        }
    }

    public static void RemoveListener(int groupId, VoidIntDelegate func)
    {
        if (!mListenerDic.ContainsKey(groupId))
        {
            return;
        }
        mListenerDic[groupId] = (VoidIntDelegate)Delegate.Remove(mListenerDic[groupId], func);
    }

    public static void Dispatch(int groupId, int targetId)
    {
        if (!mListenerDic.ContainsKey(groupId))
        {
            return;
        }
        VoidIntDelegate func = (VoidIntDelegate)mListenerDic[groupId];
        if (func != null)
        {
            func(targetId);
        }
    }

    #endregion
}
