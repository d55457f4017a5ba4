/*
 * Holds per-AI behaviour tuning read from a table and hands it out by AI name through one shared,
 * lazily created instance. onLoadData must run before any lookup: it turns each table row into an
 * AssistantData, parses the weighted strategy-move lists and dodge-direction strings, and stores
 * the record under its AIName. Callers fetch a record with getAssistantData and query it through
 * helpers. These pick crazy or normal timings and move types, add base and extra distances into
 * radii, map skill or combo-section indices to take distances, and test whether health has dropped
 * to the crazy threshold.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using BTEngine;

public class Assistant
{
    private static Assistant _inst;
    /// <summary>
    /// Created on first access and reused afterwards. The public constructor still allows separate
    /// instances, and each of those has its own empty dictionary.
    /// </summary>
    public static Assistant Instance
    {
        get
        {
            if (_inst == null) _inst = new Assistant();
            return _inst;
        }
    }

    /// <summary>
    /// One row of the AI table. onLoadData fills it, and the lookup methods index into the
    /// four-entry distance lists and four-slot dodge arrays it builds.
    /// </summary>
    public class AssistantData
    {
        public string _aiName;
        public string _aiXmlName;
        public int _crazyHpPercent;                        //疯狂血量触发点，-1为无疯狂

        public TargetChangeData _targetChangeData;         //目标切换
        public TargetSelectData _targetSelectData;         //目标选择
        public float _attackWaitTime;                      //普通攻击等待时间
        public float _crazyAttackWaitTime;                 //疯狂下的普通攻击时等待时间
        public float _attackInterval;                      //攻击间隔时间
        public float _crazyAttackInterval;                 //疯狂下的攻击间隔时间
        public float _escapeDistance;                      //逃逸半径
        public eMoveType _escapeMT;                        //逃逸行动中移动方式，None为攻击，Run：奔跑，Walk：行走
        public float _escapeDeltaDistance;                 //逃逸额外防范距离
        public float _escapeStillBrokenTime;               //逃逸行动中被破防，停留时间
        public float _escapeInterval;                      //逃逸间隔时间
        public float _traceKeepDistance;                    //追踪半径
        public eMoveType _traceMT;                         //追踪行动中移动方式
        public float _traceDeltaDistance;                  //追踪额外防范距离
        public float _strategyMoveInterval;                //策略移动时间间隔
        public eStrategyMoveType _strategyMT;              //策略移动方式
        /// <summary>
        /// Filled only when _strategyMT is SMT_Program; otherwise it stays default with a null info
        /// list.
        /// </summary>
        public ProgramMoveInfo _programMoveInfo;
        /// <summary>
        /// Filled only when _strategyMT is SMT_Animation; otherwise it stays default with a null
        /// info list.
        /// </summary>
        public AnimationMoveInfo _animationMoveInfo;
        public eMoveType _arrivedNormalAtkDistanceMT;
        public eMoveType _crazyArrivedNormalAtkDistanceMT;
        public List<float> _normalAtkSectionTakeDistance;          //当前状态对象的技能距离
        public eMoveType _arrivedSkillDistanceMT;
        public eMoveType _crazyArrivedSkillDistanceMT;
        /// <summary>
        /// Indexed from zero by skill number minus one. onLoadData always stores four entries,
        /// covering skills 1 to 4.
        /// </summary>
        public List<float> _skillTakeDistance;
        public float _triggerArriveTime;                   //击中目标滞留时间
        public float _triggerLife;                         //trigger生命周期
        /// <summary>
        /// Each slot holds the number after '-' in the matching ';'-separated entry of the
        /// AtkDodgeDir column. Slots without a well-formed entry stay 0.
        /// </summary>
        public float[] _atkDodgeDir = new float[4];
        public float[] _defDodgeDir = new float[4];
        public float _triggerPlayTime;                     //trigger若有动画，trigger持有时间
        public float _preSelect;                           //自动预支技能
        public float _aiReset;                             //重新恢复ai计时，进入暴走或者玩家点击在ai疯狂状态的时候触发检查
        /// <summary>
        /// Returns false with takeDist 0 when the list is missing or sectionIdx is past its end.
        /// With the four loaded entries, sections 0 to 3 succeed.
        /// </summary>
        public bool getNormalAttackTakeDistance(int sectionIdx, out float takeDist)
        {
            if (_normalAtkSectionTakeDistance != null && _normalAtkSectionTakeDistance.Count > sectionIdx)
            {
                takeDist = _normalAtkSectionTakeDistance[sectionIdx];
                return true;
            }

            takeDist = 0f;
            return false;
        }
        /// <summary>
        /// Skill indices start at 1, so skill 1 reads element 0 and skill 4 reads element 3. An
        /// index of 0 or below, or one above the list size, yields false and 0.
        /// </summary>
        public bool getSkillTakeDistance(int skillIndex, out float takeDist)
        {
            if (skillIndex > 0 && _skillTakeDistance != null && _skillTakeDistance.Count > skillIndex - 1)
            {
                takeDist = _skillTakeDistance[skillIndex - 1];
                return true;
            }

            takeDist = 0f;
            return false;
        }
        /// <summary>
        /// Skill index 0 stands for the normal attack, whose distance depends on the combo section;
        /// any other index ignores sectionIdx. For example, (0, 2) reads Atk3Dist and (2, any)
        /// reads Skill2Dist.
        /// </summary>
        public bool getTakeDistance(int skillIndex, int sectionIdx, out float takeDist)
        {
            bool ret = false;

            if (skillIndex == 0)
            {
                ret = getNormalAttackTakeDistance(sectionIdx, out takeDist);
            }
            else
            {
                ret = getSkillTakeDistance(skillIndex, out takeDist);
            }
            return ret;
        }
        /// <summary>
        /// Base radius plus the extra guard distance, e.g. 5 + 1.5 gives 6.5.
        /// </summary>
        public float escapeRadius
        {
            get
            {
                return _escapeDistance + _escapeDeltaDistance;
            }
        }

        /// <summary>
        /// Keep distance plus the extra guard distance, the same sum as escapeRadius.
        /// </summary>
        public float traceRadius
        {
            get
            {
                return _traceKeepDistance + _traceDeltaDistance;
            }
        }

        /// <summary>
        /// This getter and the three after it return the crazy variant when crazy is true and the
        /// normal one otherwise.
        /// </summary>
        public float getAttackWaitTime(bool crazy)
        {
            if (crazy)
            {
                return _crazyAttackWaitTime;
            }
            return _attackWaitTime;
        }

        public float getAttackInterval(bool crazy)
        {
            if (crazy)
            {
                return _crazyAttackInterval;
            }
            return _attackInterval;
        }

        public eMoveType getNormalAtkArrivedDistMoveType(bool crazy)
        {
            if (crazy)
            {
                return _crazyArrivedNormalAtkDistanceMT;
            }
            return _arrivedNormalAtkDistanceMT;
        }

        public eMoveType getSkillArrivedDistMoveType(bool crazy)
        {
            if (crazy)
            {
                return _crazyArrivedSkillDistanceMT;
            }
            return _arrivedSkillDistanceMT;
        }

        /// <summary>
        /// Scales the health ratio to parts of ten thousand and compares it inclusively with
        /// _crazyHpPercent. E.g. cur 300 and max 1000 give 3000, so a threshold of 3000 triggers
        /// and 2999 does not. A value of -1 disables the check. A max of 0 with non-negative cur
        /// also gives false, because the float division yields infinity or NaN.
        /// </summary>
        public bool canCrazy(int cur, int max)
        {
            if (_crazyHpPercent != Invalid_Value)
            {
                return cur * 1f / max * 10000f <= _crazyHpPercent * 1f;
            }
            return false;
        }
    }

    public enum eStrategyMoveType
    {
        SMT_None = 0,
        SMT_Program,
        SMT_Animation,
    }

    public enum eMoveDir
    {
        Left = 1,
        Right,
    }

    public struct MoveInfo
    {
        public eMoveDir _dir;
        public int _ratio;
    }

    public struct ProgramMoveInfo
    {
        public int _totalRatio;
        public List<MoveInfo> _infos;
        public float _stillTime;
    }

    public struct AnimationMoveData
    {
        public string _animationName;
        public int _ratio;
    }

    public struct AnimationMoveInfo
    {
        public int _totalRatio;
        public List<AnimationMoveData> _infos;
    }

    public enum eTargetChangeType
    {
        TCT_None = 0,
        TCT_Time = 1,
    }

    public struct TargetChangeData
    {
        public eTargetChangeType _changeType;
        public float _time;
    }

    public enum eTargetSelectType
    {
        TST_None = 0,
        TST_Nearest = 1
    }

    public struct TargetSelectData
    {
        public eTargetSelectType _selectType;
    }

    public enum eMoveType
    {
        MT_None = 0,
        MT_Run = 1,
        MT_Walk = 2,
    }


    /// <summary>
    /// Marks _crazyHpPercent as having no crazy state.
    /// </summary>
    const int Invalid_Value = -1;

    /// <summary>
    /// Keyed by AIName, so a later row with the same name replaces the earlier one.
    /// </summary>
    private Dictionary<string, AssistantData> _dictAssistantDatas = new Dictionary<string, AssistantData>();

    public Assistant()
    {

    }

    /// <summary>
    /// Reads every row after row 0 and registers each one as it completes. Returns false on the
    /// first malformed move list or on any exception, whose message is logged. Rows stored before
    /// the failure stay in the dictionary.
    /// </summary>
    public bool onLoadData(TableFile tab)
    {
        try
        {
            // Row 0 is skipped, so data starts at row 1.
            for (int i = 1; i < tab.ReadRowNum; ++i)
            {
                AssistantData data = new AssistantData();
                data._aiName = tab.GetString(i, "AIName");
                data._aiXmlName = tab.GetString(i, "AIXmlName");
                data._crazyHpPercent = tab.GetInteger(i, "CrazyHpPercent");

                data._targetChangeData = new TargetChangeData();
                // Integer columns are cast straight to enums, so a number the enum does not list
                // is kept as an unnamed value.
                data._targetChangeData._changeType = (eTargetChangeType)tab.GetInteger(i, "TargetChangeType");
                data._targetChangeData._time = tab.Getfloat(i, "TargetChangeTime");

                data._targetSelectData = new TargetSelectData();
                data._targetSelectData._selectType = (eTargetSelectType)tab.GetInteger(i, "TargetSelectType");

                data._attackWaitTime = tab.Getfloat(i, "AttackWaitTime");
                data._crazyAttackWaitTime = tab.Getfloat(i, "CrazyAttackWaitTime");
                data._attackInterval = tab.Getfloat(i, "NormalAttackInterval");
                data._crazyAttackInterval = tab.Getfloat(i, "CrazyNormalAttackInterval");

                data._escapeDistance = tab.Getfloat(i, "EscapeDistance");
                data._escapeMT = (eMoveType)tab.GetInteger(i, "EscapeMoveType");
                data._escapeDeltaDistance = tab.Getfloat(i, "EscapeDeltaDistance");
                data._escapeStillBrokenTime = tab.Getfloat(i, "EscapeStillBrokenTime");
                data._escapeInterval = tab.Getfloat(i, "EscapeInterval");

                data._traceKeepDistance = tab.Getfloat(i, "TraceKeepDistance");
                data._traceMT = (eMoveType)tab.GetInteger(i, "TraceMoveType");
                data._traceDeltaDistance = tab.Getfloat(i, "TraceDeltaDistance");

                data._strategyMoveInterval = tab.Getfloat(i, "StrategyMoveInterval");
                data._strategyMT = (eStrategyMoveType)tab.GetInteger(i, "StrategyMoveType");

                // Move lists take the form dir-ratio;dir-ratio. For example, "1-30;2-70" gives
                // Left weight 30 and Right weight 70 with _totalRatio 100, which
                // ProgramStrategyMove draws against.
                if (data._strategyMT == eStrategyMoveType.SMT_Program)
                {
                    string programMove = tab.GetString(i, "ProgramMoveInfo");
                    // An empty string, or a trailing ';', produces an empty entry. That entry
                    // fails the two-part check below and aborts the load.
                    string[] move = programMove.Split(";".ToCharArray());
                    if (move == null)
                    {
                        Debug.LogError("define program move, but no data");
                        return false;
                    }
                    data._programMoveInfo = new ProgramMoveInfo();
                    data._programMoveInfo._infos = new List<MoveInfo>();
                    data._programMoveInfo._totalRatio = 0;
                    foreach (string m in move)
                    {
                        string[] moveInfo = m.Split("-".ToCharArray());
                        if (moveInfo == null || moveInfo.Length != 2)
                        {
                            Debug.LogError("parse program move info format error:" + m);
                            return false;
                        }
                        MoveInfo minfo = new MoveInfo();
                        // A non-numeric part makes int.Parse throw, and the outer catch turns that
                        // into a false return. Direction numbers are cast without a range check.
                        minfo._dir = (eMoveDir)int.Parse(moveInfo[0]);
                        minfo._ratio = int.Parse(moveInfo[1]);
                        data._programMoveInfo._totalRatio += minfo._ratio;
                        data._programMoveInfo._infos.Add(minfo);
                    }
                    // Pause length for the program move, passed on to programMove. The animation
                    // branch does not read this column.
                    data._programMoveInfo._stillTime = tab.Getfloat(i, "MoveTime");
                }
                else if (data._strategyMT == eStrategyMoveType.SMT_Animation)
                {
                    // Same format, with an animation name in place of the direction number, e.g.
                    // "a-1;b-3".
                    string animationMove = tab.GetString(i, "AnimationMoveInfo");
                    string[] move = animationMove.Split(";".ToCharArray());
                    if (move == null)
                    {
                        Debug.LogError("define animation move, but no data");
                        return false;
                    }
                    data._animationMoveInfo = new AnimationMoveInfo();
                    data._animationMoveInfo._infos = new List<AnimationMoveData>();
                    data._animationMoveInfo._totalRatio = 0;
                    foreach (string m in move)
                    {
                        string[] moveInfo = m.Split("-".ToCharArray());
                        if (moveInfo == null || moveInfo.Length != 2)
                        {
                            Debug.LogError("parse program move info format error:" + m);
                            return false;
                        }
                        AnimationMoveData amd = new AnimationMoveData();
                        amd._animationName = moveInfo[0];
                        amd._ratio = int.Parse(moveInfo[1]);
                        data._animationMoveInfo._totalRatio += amd._ratio;
                        data._animationMoveInfo._infos.Add(amd);
                    }
                }

                data._arrivedNormalAtkDistanceMT = (eMoveType)tab.GetInteger(i, "ArrivedNormalAtkDistanceMoveType");
                data._crazyArrivedNormalAtkDistanceMT = (eMoveType)tab.GetInteger(i, "CrazyArrivedNormalAtkDistanceMoveType");

                // Always four entries, one per combo section, read in order.
                data._normalAtkSectionTakeDistance = new List<float>();
                data._normalAtkSectionTakeDistance.Add(tab.Getfloat(i, "Atk1Dist"));
                data._normalAtkSectionTakeDistance.Add(tab.Getfloat(i, "Atk2Dist"));
                data._normalAtkSectionTakeDistance.Add(tab.Getfloat(i, "Atk3Dist"));
                data._normalAtkSectionTakeDistance.Add(tab.Getfloat(i, "Atk4Dist"));

                data._arrivedSkillDistanceMT = (eMoveType)tab.GetInteger(i, "ArrivedSkillDistanceMoveType");
                data._crazyArrivedSkillDistanceMT = (eMoveType)tab.GetInteger(i, "CrazyArrivedSkillDistanceMoveType");
                data._skillTakeDistance = new List<float>();
                data._skillTakeDistance.Add(tab.Getfloat(i, "Skill1Dist"));
                data._skillTakeDistance.Add(tab.Getfloat(i, "Skill2Dist"));
                data._skillTakeDistance.Add(tab.Getfloat(i, "Skill3Dist"));
                data._skillTakeDistance.Add(tab.Getfloat(i, "Skill4Dist"));

                data._triggerArriveTime = tab.Getfloat(i, "TriggerArriveTime");
                data._triggerLife = tab.Getfloat(i, "TriggerLife");
                // Entries look like label-value separated by ';', and only the culture-invariant
                // number after '-' is kept, in slot j. More than four entries index past the
                // four-slot array and throw, which fails the load through the catch.
                string[] triggerEvadeDir = tab.GetString(i, "AtkDodgeDir").Split(';');
                for (int j = 0, jmax = triggerEvadeDir.Length; j < jmax; ++j)
                {
                    string[] ritem = triggerEvadeDir[j].Split('-');
                    if (ritem.Length == 2)
                    {
                        data._atkDodgeDir[j] = float.Parse(ritem[1], System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                // Same parsing for the defence dodge directions into _defDodgeDir.
                triggerEvadeDir = tab.GetString(i, "DefDodgeDir").Split(';');
                for (int j = 0, jmax = triggerEvadeDir.Length; j < jmax; ++j)
                {
                    string[] ritem = triggerEvadeDir[j].Split('-');
                    if (ritem.Length == 2)
                    {
                        data._defDodgeDir[j] = float.Parse(ritem[1], System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                data._triggerPlayTime = tab.Getfloat(i, "TriggerPlayTime");

                data._preSelect = tab.Getfloat(i, "PreSelect");
                data._aiReset = tab.Getfloat(i, "AIReset");

                // Stored only after the whole row has parsed, so a row that fails is never
                // registered.
                _dictAssistantDatas[data._aiName] = data;
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
    }


    /// <summary>
    /// Returns null for an unknown name or before any data has loaded, so callers must check the
    /// result. A null name makes the dictionary throw.
    /// </summary>
    public AssistantData getAssistantData(string AIName)
    {
        AssistantData data = null;
        if (_dictAssistantDatas.ContainsKey(AIName))
        {
            data = _dictAssistantDatas[AIName];
        }
        return data;
    }
}
