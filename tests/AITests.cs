// Tests of the AI: behaviour trees from the shipped data, the frame AI under Main's FixedUpdate, the simple enemy AI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BTEngine;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test rebuilds its state through Host.Reset or StartScene, because AIActor.allActors,
/// AIObj's started state, GameUnit_AI_Temp._targets and the Assistant singleton are static, and
/// xUnit runs the tests of one class one after another in one process.
/// </summary>
public class AITests
{
    /// <summary>
    /// Parses the shipped ai_assistant table into a fresh TableFile, loads it into the Assistant
    /// singleton (the load must succeed) and returns the named row; a name not in the table gives
    /// null.
    /// </summary>
    static Assistant.AssistantData Table(string aiName)
    {
        TableFile tab = new TableFile("ai_assistant");
        tab.AnalyzeString(File.ReadAllText(Path.Combine(Host.Repo, "003_BTEngine", "Data", "ai", "ai_assistant", "ai_assistant.txt")));
        Assert.True(Assistant.Instance.onLoadData(tab));
        return Assistant.Instance.getAssistantData(aiName);
    }

    /// <summary>
    /// The actor has 100 of 100 HP and view radius 10, and stands at (x, 0, z) on its own
    /// GameObject; the tests use camp 1 for self and camp 2 for its target.
    /// </summary>
    static AIActor Actor(float x, int camp, float z = 0)
    {
        AIActor a = new AIActor();
        a.bevActor.bevActorData = new BevActorData { mMaxHp = 100, mViewRadius = 10, mActorCampID = camp, mNavTrans = new GameObject("actor").transform };
        a.bevActor.bevActorData.mNavTrans.position = new Vector3(x, 0, z);
        a.curHp = 100;
        return a;
    }

    /// <summary>
    /// Moves along x only and resets y and z to 0, so with self at the origin the distance to the
    /// target equals x.
    /// </summary>
    static void Place(AIActor a, float x)
    {
        a.bevActor.bevActorData.mNavTrans.position = new Vector3(x, 0, 0);
    }

    /// <summary>
    /// Looks the precondition up under the negated enum value and evaluates it for self, with param
    /// as the extra parameter string; the output is discarded, though some conditions change self
    /// as they run.
    /// </summary>
    static bool Cond(EBTPreCondID id, AIActor self, string param = "")
    {
        return ExtraInfo.Instance.getPrecondition(-(int)id).isTrue(new InputParameter { mSelf = self, mExtraParamer = param }, new OutputParameter());
    }

    /// <summary>
    /// The static registries are cleared before Main is added, so the new Main starts against an
    /// empty actor list and a shut-down AIObj.
    /// </summary>
    static void StartScene()
    {
        Host.Reset();
        Host.ResetResMgr();
        AIActor.allActors.Clear();
        AIObj.Shutdown();
        new GameObject("Main").AddComponent<Main>();
    }

    [Fact]
    public void MonsterTreeFromShippedXmlFollowsItsConditions()
    {
        StartScene();
        Host.PlaceBundle("Settings/startcfg", "Settings/startcfg.Unity3D");
        Host.PlaceBundle("ai/ai_monster", "AI/ai_monster.Unity3D");
        new LoadAIXmlMgr();
        // GetFileCfg gives an empty string until the XML has been read; the wait is capped at 50
        // frames, so a load that never finishes fails here instead of hanging.
        Assert.True(PlayerLoop.RunUntil(() => LoadAIXmlMgr.GetFileCfg("ai_monster") != "", 50));
        BTNManager.BTNode tree = BehaviorTree.Instance.getBTree("ai_monster");

        AIActor self = Actor(0, 1);
        self.assistantData = Table("monster_melee");
        InputParameter input = new InputParameter { mSelf = self };
        OutputParameter output = new OutputParameter();
        // Each evaluation must succeed and must leave the chosen state both in the output and in
        // self.curState.
        Func<AIState> run = () => { Assert.True(tree.evaluate(input, output)); Assert.Equal(output.mState, self.curState); return output.mState; };
        Assert.Equal(AIState.AI_State_Idle, run());
        // Atk1Dist 2, trace radius 6 + 2.
        AIActor target = Actor(1.5f, 2);
        // The target is 1.5 away, inside attack distance 2, so the tree attacks.
        self.attackTarget = target;
        Assert.Equal(AIState.AI_State_Attack, run());
        // An attack interval that ends 3 s from now blocks the attack while the target is still in
        // reach, so the monster waits.
        self.attackInterval = Time.time + 3;
        Assert.Equal(AIState.AI_State_Wait, run());
        // At 5 the target is past the attack distance but inside trace radius 8, so it is chased.
        Place(target, 5);
        Assert.Equal(AIState.AI_State_Trace, run());
        // At 9 the target is beyond 8, so the monster goes back to its trace point.
        Place(target, 9);
        Assert.Equal(AIState.AI_State_BackToTracePoint, run());
        // A target at 0 HP no longer holds the monster, and it returns to Idle.
        target.curHp = 0;
        Assert.Equal(AIState.AI_State_Idle, run());
    }

    [Fact]
    public void AssistantTableDrivesStrategyMoves()
    {
        Host.Reset();
        Assistant.AssistantData melee = Table("monster_melee");
        Assistant.AssistantData dancer = Table("monster_dancer");
        Assert.Equal("ai_monster", melee._aiXmlName);
        Assert.Equal(100, melee._programMoveInfo._totalRatio);
        Assert.Equal(new float[] { 2500, 5000, 7500, 10000 }, melee._atkDodgeDir);
        Assert.Equal(8f, melee.traceRadius);
        Assert.Equal(1.5f, melee.escapeRadius);
        Assert.Equal(1f, melee.getAttackInterval(true));
        // At 30 of 100 the melee row allows turning crazy, at 31 it does not; the dancer row
        // refuses even at 1.
        Assert.True(melee.canCrazy(30, 100));
        Assert.False(melee.canCrazy(31, 100));
        Assert.False(dancer.canCrazy(1, 100));
        Assert.Null(Assistant.Instance.getAssistantData("none"));

        AIActor self = Actor(0, 1);
        self.attackTarget = Actor(0, 2, 5);
        PlayerLoop.RunFrames(10);
        // The target stands 5 ahead on z; the melee move goes sideways, a unit step on x, and ends
        // 1.5 s from now.
        Assert.True(StrategyMoveManager.Instance.doStrategyMove(self, melee));
        Assert.Equal(AIState.AI_State_MoveDir, self.curState);
        Assert.Equal(1f, Mathf.Abs(self.moveDir.x));
        Assert.Equal(Time.time + 1.5f, self.moveEndTime);
        // The dancer's side is not fixed, so either dodge name is accepted.
        Assert.True(StrategyMoveManager.Instance.doStrategyMove(self, dancer));
        Assert.Contains(self.moveAnimation, new[] { "dodge_left", "dodge_right" });
    }

    [Fact]
    public void PreconditionRules()
    {
        Host.Reset();
        AIActor.allActors.Clear();
        AIActor self = Actor(0, 1);
        self.assistantData = Table("monster_melee");
        AIActor target = Actor(3, 2);
        self.attackTarget = target;

        // HP value, and percent in 1/10000.
        self.curHp = 40;
        // 40 < 41 passes but 40 < 40 does not, so the comparison is strict; a parameter that is
        // not a number gives false.
        Assert.True(Cond(EBTPreCondID.BTPID_HpValueLessThan, self, "41"));
        Assert.False(Cond(EBTPreCondID.BTPID_HpValueLessThan, self, "40"));
        Assert.False(Cond(EBTPreCondID.BTPID_HpValueLessThan, self, "x"));
        Assert.True(Cond(EBTPreCondID.BTPID_HpValueMoreThan, self, "39"));
        Assert.False(Cond(EBTPreCondID.BTPID_HpValueMoreThan, self, "40"));
        // 40 of 100 HP is 4000 in ten-thousandths: less than 4001, not less than 4000, more than
        // 3999.
        Assert.True(Cond(EBTPreCondID.BTPID_HpPercentLessThan, self, "4001"));
        Assert.False(Cond(EBTPreCondID.BTPID_HpPercentLessThan, self, "4000"));
        Assert.True(Cond(EBTPreCondID.BTPID_HpPercentMoreThan, self, "3999"));
        Assert.False(Cond(EBTPreCondID.BTPID_HpPercentMoreThan, self, "4000"));

        // Distances: attack sections 2, 2.5, 3, 3.5; skills 1-4 at 4-7; escape 1; trace keep 6; start point within 1.
        Assert.False(Cond(EBTPreCondID.BTPID_IsTargetInNormalAttackSection, self, "1"));
        Assert.True(Cond(EBTPreCondID.BTPID_IsTargetNotInNormalAttackSection, self, "1"));
        Assert.True(Cond(EBTPreCondID.BTPID_IsTargetInNormalAttackSection, self, "2"));
        Assert.True(Cond(EBTPreCondID.BTPID_IsTargetInSkillTakeRange, self, "1"));
        Assert.False(Cond(EBTPreCondID.BTPID_IsTargetInSkillTakeRange, self, "0"));
        Assert.False(Cond(EBTPreCondID.BTPID_IsTargetNotInSkillTakeRange, self, "1"));
        // At 3 the target is outside escape distance 1 and short of trace-keep distance 6; at 0.5
        // escape holds, and at 6 trace-keep holds.
        Assert.False(Cond(EBTPreCondID.BTPID_IsInEscapeDistanceRange, self));
        Assert.False(Cond(EBTPreCondID.BTPID_IsInTraceDistanceRange, self));
        Place(target, 0.5f);
        Assert.True(Cond(EBTPreCondID.BTPID_IsInEscapeDistanceRange, self));
        Place(target, 6);
        Assert.True(Cond(EBTPreCondID.BTPID_IsInTraceDistanceRange, self));
        // These checks have side effects: the trace-keep check has set self.fixedState to Trace.
        Assert.Equal(AIState.AI_State_Trace, self.fixedState);
        // A start point 1 away counts as near, so that limit is inclusive; at 1.5 away the
        // not-near check also aims self at the start point and sets Defense.
        self.bevActor.bevActorData.mStartMovePoint = new Vector3(1, 0, 0);
        Assert.True(Cond(EBTPreCondID.BTPID_IsNearStartPoint, self));
        Assert.False(Cond(EBTPreCondID.BTPID_IsNotNearStartPoint, self));
        self.bevActor.bevActorData.mStartMovePoint = new Vector3(0, 0, 1.5f);
        Assert.True(Cond(EBTPreCondID.BTPID_IsNotNearStartPoint, self));
        Assert.Equal(new Vector3(0, 0, 1.5f), self.movetoTargetPosition);
        Assert.Equal(AIState.AI_State_Defense, self.fixedState);

        // View radius 10; trace radius 6 + 2; out of trace range counts from the trace start point.
        Place(target, 9);
        // At 9 the target is inside view 10 but past trace radius 8; at 8 it is in trace range, so
        // that limit is inclusive; at 10.5 it is out of view.
        Assert.True(Cond(EBTPreCondID.BTPID_TargetIsInViewRange, self));
        Assert.False(Cond(EBTPreCondID.BTPID_TargetIsInTraceRange, self));
        Assert.True(Cond(EBTPreCondID.BTPID_TargetIsNotInTraceRange, self));
        Place(target, 8);
        Assert.True(Cond(EBTPreCondID.BTPID_TargetIsInTraceRange, self));
        Place(target, 10.5f);
        Assert.True(Cond(EBTPreCondID.BTPID_TargetIsNotInViewRange, self));
        // The out-of-trace check stays false while tracePointValid is unset; once it is set, self
        // at the origin is 8.5 from the trace start point, past radius 8.
        self.traceStartPoint = new Vector3(8.5f, 0, 0);
        Assert.False(Cond(EBTPreCondID.BTPID_OutOfTraceRange, self));
        self.tracePointValid = true;
        Assert.True(Cond(EBTPreCondID.BTPID_OutOfTraceRange, self));

        // Attack interval and wait are end times; escape interval 3 s from its start; target lock 5 s (TargetChangeType 1).
        PlayerLoop.RunFrames(500);
        // Intervals and waits are end times compared with Time.time: an interval ending 0.5 s from
        // now still runs, while a wait ending now is over.
        self.attackInterval = Time.time + 0.5f;
        self.attackWaitTime = Time.time;
        Assert.True(Cond(EBTPreCondID.BTPID_IsInAtkInterval, self));
        Assert.False(Cond(EBTPreCondID.BTPID_IsNotInAtkInterval, self));
        Assert.False(Cond(EBTPreCondID.BTPID_IsInAttackWaitTime, self));
        // The escape interval is reached once 3 s have passed since escapeStartTime (2.9 s is too
        // few), and the target lock times out at 5 s; both limits are inclusive.
        self.escapeStartTime = Time.time - 2.9f;
        Assert.False(Cond(EBTPreCondID.BTPID_IsInEscapeInterval, self));
        Assert.True(Cond(EBTPreCondID.BTPID_IsNotInEscapeInterval, self));
        self.escapeStartTime = Time.time - 3;
        Assert.True(Cond(EBTPreCondID.BTPID_IsInEscapeInterval, self));
        self.attackTargetTime = Time.time - 4.9f;
        Assert.False(Cond(EBTPreCondID.BTPID_BTPID_IsTargetLockedTimeOut, self));
        self.attackTargetTime = Time.time - 5;
        Assert.True(Cond(EBTPreCondID.BTPID_BTPID_IsTargetLockedTimeOut, self));

        // Buff and debuff skills.
        self.skillTypes[2] = SkillType.ST_Buff;
        self.skillTypes[3] = SkillType.ST_Debuff;
        // Both checks read the skill type at attackSkillIdx; index 1 was never set, so it is no
        // buff.
        self.attackSkillIdx = 2;
        Assert.True(Cond(EBTPreCondID.BTPID_IsBuffSkill, self));
        Assert.False(Cond(EBTPreCondID.BTPID_IsDebuffSkill, self));
        self.attackSkillIdx = 3;
        Assert.True(Cond(EBTPreCondID.BTPID_IsDebuffSkill, self));
        self.attackSkillIdx = 1;
        Assert.False(Cond(EBTPreCondID.BTPID_IsBuffSkill, self));
    }

    // The game logic's side of the frame AI: units on a line (uid < 100 monsters, the rest their enemies), moves arrive at once.
    class World
    {
        /// <summary>
        /// Positions by uid; the delegates read and write these directly, so a move made through
        /// _d_move_to is where the unit stands at the next query.
        /// </summary>
        public Dictionary<int, Vector3> pos = new Dictionary<int, Vector3>();
        /// <summary>
        /// Entries read "uid move x,z", "uid skill i", "uid dodge d" and "uid crazy".
        /// </summary>
        public List<string> log = new List<string>();
        public int masterTarget = -1;
        /// <summary>
        /// Serials in the order the skill and dodge delegates received them.
        /// </summary>
        public List<int> serials = new List<int>();

        /// <summary>
        /// Returns the closest unit on the other side (uid below 100 against 100 and up) within
        /// radius of self, or -1; a tie keeps the unit met first. E.g. monster 1 at 0 with hero 100
        /// at 3 and radius 5 gives 100, with the hero at 20 gives -1.
        /// </summary>
        int Nearest(int self, float radius)
        {
            int best = -1;
            foreach (KeyValuePair<int, Vector3> p in pos)
                if ((p.Key < 100) != (self < 100) && Vector3.Distance(p.Value, pos[self]) <= radius && (best < 0 || Vector3.Distance(p.Value, pos[self]) < Vector3.Distance(pos[best], pos[self])))
                    best = p.Key;
            return best;
        }

        /// <summary>
        /// Places the unit at (x, 0, 0) and stores that as its start position before AIObj.New
        /// reads param. It then wires every game-side delegate to this World and activates the
        /// first process. Life comes from param; target, skill and dodge checks always succeed.
        /// </summary>
        public AIObj New(int uid, float x, AIObjParam param, params AIAction[] processes)
        {
            pos[uid] = new Vector3(x, 0, 0);
            param._startPos = pos[uid];
            AIObj o = AIObj.New(uid, param, processes);
            o._d_process_reset = () => false;
            o._d_skill_running = () => false;
            o._d_do_dodge = s => { serials.Add(s); return true; };
            o._d_target_exist = r => true;
            o._d_skill_energy_cost = i => true;
            o._d_skill_cooldown = i => true;
            o._d_skill_enable = i => true;
            o._d_doskill = (i, a, s, n) => { log.Add(uid + " skill " + i); serials.Add(n); return true; };
            o._d_get_pet_move_target = () => pos[100] + Vector3.right;
            o._d_get_master_position = () => pos[100];
            o._d_get_position = () => pos[uid];
            o._d_rotate_to_target = t => { };
            o._d_rotate_to_dir = d => log.Add(uid + " dodge " + d);
            o._d_look_at_target = t => { };
            o._d_get_target_position = t => pos[t];
            o._d_get_self_radius = () => 0.5f;
            o._d_get_master_radius = () => 0.5f;
            o._d_get_life = () => param._life / param._maxLife;
            o._d_get_target_radius = t => 0.5f;
            // The angle is ignored: the sector query gives the nearest enemy within r.
            o._d_get_target_sector = (r, a) => Nearest(uid, r);
            o._d_get_target_nearby = r => Nearest(uid, r);
            o._d_get_target_master = () => masterTarget;
            // A move arrives at once: the unit is placed at p, and its x and z are logged.
            o._d_move_to = (p, t) => { pos[uid] = p; log.Add(uid + " move " + p.x + "," + p.z); };
            o._d_stop_move = () => { };
            o._d_no_target = () => { };
            o._d_creazy = () => log.Add(uid + " crazy");
            o._d_on_fight_active = () => { };
            o._d_is_fight_active = () => true;
            o._d_move_left = t => { };
            o._d_move_right = t => { };
            o._d_show_bubble = id => { };
            o._d_reduce_life = atk => { };
            o._d_show_patrol_view = v => { };
            o.ActiveProcess(0);
            return o;
        }
    }

    // Links each action to the next through the child its success takes (a cast skill or dodge: ci_1, the others: ci_0).
    static AIAction Chain(params AIAction[] acts)
    {
        // The last action gets no child. E.g. Chain(GuanQia, atk, Wait, Space, atk), with one atk
        // object passed twice, links atk to Wait, so the patrol loops atk, Wait, Space, atk, Wait
        // and so on.
        for (int i = 0; i + 1 < acts.Length; i++)
            acts[i]._children[acts[i] is AIAction_DoSkill || acts[i] is AIAction_DoSkill_Player || acts[i] is AIAction_DoDodge_Player ? 1 : 0] = acts[i + 1];
        return acts[0];
    }

    /// <summary>
    /// Reads the private active process by reflection and drops the nine-letter "AIAction_" prefix,
    /// so AIAction_DoSkill gives DoSkill.
    /// </summary>
    static string Cur(AIObj o)
    {
        AIProcess p = (AIProcess)typeof(AIObj).GetField("_activeAIProcess", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        return p.curAct.GetType().Name.Substring(9);
    }

    // The actions the object goes through while the scene runs for the given seconds.
    static List<string> Run(AIObj o, float seconds)
    {
        List<string> seq = new List<string> { Cur(o) };
        // A name is appended only when it differs from the last one recorded, so an action met
        // again after another shows twice. The condition never ends the run; seconds become frames
        // at 0.02 s each, so 1.2 s gives 60.
        PlayerLoop.RunUntil(() => { if (seq[seq.Count - 1] != Cur(o)) seq.Add(Cur(o)); return false; }, (int)Math.Round(seconds / 0.02f));
        return seq;
    }

    [Fact]
    public void MonsterActionsAdvanceUnderMainFixedUpdate()
    {
        StartScene();
        World w = new World();
        // The hero, uid 100, starts at 20, well beyond the monster's view radius 5.
        w.pos[100] = new Vector3(20, 0, 0);
        AIObjParam param = new AIObjParam { _viewRadius = 5, _enemyGroup = 7, _attackWaitTime = 0.4f, _normalAttackInterval = 0.4f, _atk1Dist = 1, _skill1Dist = 3,
            _radius = 0.5f, _life = 100, _maxLife = 100, _crazyHpPercent = 5000, _targetChangeTime = 10, _traceKeepDistance = 4 };
        AIAction_DoSkill atk = new AIAction_DoSkill("atk1");
        AIAction patrol = Chain(new AIAction_GuanQia(), atk, new AIAction_Wait(), new AIAction_Space(), atk);
        // Process 0 is the patrol; process 1 casts skill1 and then waits.
        AIObj monster = w.New(1, 0, param, patrol, Chain(new AIAction_DoSkill("skill1"), new AIAction_Wait()));
        // The mate stands at -30, far from the hero, and shares enemy group 7 with the monster.
        AIObj mate = w.New(2, -30, new AIObjParam { _viewRadius = 5, _enemyGroup = 7 }, Chain(new AIAction_GuanQia(), new AIAction_Wait()));
        AIObj.Startup();

        Assert.Equal(new[] { "GuanQia" }, Run(monster, 1));
        // At 3 the hero is inside view 5: within 2 s the monster moves once to 1.7, casts skill
        // index 0 (atk1) and runs on through the chain.
        w.pos[100] = new Vector3(3, 0, 0);
        Assert.Equal(new[] { "GuanQia", "DoSkill", "Wait", "Space", "DoSkill" }, Run(monster, 2));
        Assert.Equal(new[] { "1 move 1.7,0", "1 skill 0" }, w.log);
        // It found the hero for its group: its mate left patrol too, for the same target.
        Assert.Equal("Wait", Cur(mate));
        Assert.Equal(100, mate.targetId);
        AIObj hero = w.New(100, 3, new AIObjParam(), new AIAction_Wait());
        Assert.Equal(1, AIObj.WhoTargetMe(hero));

        // Below half life (5000 / 10000) it turns crazy and switches to its fight process; paused, no action advances.
        AIObj.Pause();
        monster.OnReduceLife(100, 40);
        Assert.False(monster.crazyState);
        monster.OnReduceLife(100, 20);
        Assert.True(monster.crazyState);
        // While paused, the crazy process stays on its first action for a whole second; after
        // Startup it reaches Wait, having logged the crazy call and skill index 1.
        Assert.Equal(new[] { "DoSkill" }, Run(monster, 1));
        AIObj.Startup();
        Assert.Equal(new[] { "DoSkill", "Wait" }, Run(monster, 1));
        Assert.Equal(new[] { "1 crazy", "1 skill 1" }, w.log.GetRange(w.log.Count - 2, 2));

        AIObj.Shutdown();
        Assert.NotNull(AIObj.New(1, param, new AIAction[0]));
    }

    [Fact]
    public void PlayerPetAndEscortActionsAdvance()
    {
        StartScene();
        World w = new World();
        // Unit 5 has a uid below 100, so it is the enemy of all three units here, whose uids are
        // 100 and up.
        w.pos[5] = new Vector3(5, 0, 0);
        AIObjParam param = new AIObjParam { _skill1Dist = 3, _atkDodgeDir = new float[] { 0, 0, 10000, 10000 }, _life = 1, _maxLife = 1, _targetChangeTime = 10 };
        AIAction_GuanQia_Player pick = new AIAction_GuanQia_Player();
        AIAction_DoDodge_Player dodge = new AIAction_DoDodge_Player();
        dodge.Init(emDodgeType.dt_atk);
        AIObj player = w.New(100, 1, param, Chain(pick, new AIAction_DoSkill_Player("skill1"), dodge, pick));
        AIObj pet = w.New(200, 10, new AIObjParam(), Chain(new AIAction_PetFollow(), new AIAction_Wait()));
        AIObjParam escort = new AIObjParam { _patrolPath = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(0, 0, 10), new Vector3(0, 0, 20) }, _life = 10, _maxLife = 10 };
        AIObj husong = w.New(300, 0, escort, Chain(new AIAction_HuSong(), new AIAction_Wait()));
        AIObj.Startup();

        // Within 1.2 s the player moves from 1 to 2.1 toward unit 5, casts skill index 1, dodges
        // left and is back on its pick action.
        Assert.Equal(new[] { "GuanQia_Player", "DoSkill_Player", "DoDodge_Player", "GuanQia_Player" }, Run(player, 1.2f));
        Assert.Contains("100 move 2.1,0", w.log);
        Assert.Contains("100 skill 1", w.log);
        Assert.Contains("100 dodge " + (int)emDodgeDir.dd_left, w.log);
        // The skill's serial came first, and the dodge's serial is one lower.
        int serial = w.serials[0];
        Assert.Equal(new[] { serial, serial - 1 }, w.serials);
        // The pet walks to its master, and joins in once the master has a target.
        Assert.Contains("200 move 3.1,0", w.log);
        w.masterTarget = 5;
        Assert.Equal(new[] { "PetFollow", "Wait" }, Run(pet, 1.2f));
        Assert.Equal(5, pet.targetId);
        // The escort walks its path to the end, and turns on whoever hits it.
        Assert.Contains("300 move 0,20", w.log);
        Assert.Equal(2, escort._maxPatrolIndex);
        husong.OnReduceLife(5, 1);
        Assert.Equal(new[] { "HuSong", "Wait" }, Run(husong, 0.1f));
        Assert.Equal(5, husong.targetId);
        // The game logic keeps each skill's serial state for its live time (Common_SerialState).
        Common_SerialState.Set(serial, 0.5f);
        Assert.Equal(Common_SerialState.emSerialStateResult.ssr_live, Common_SerialState.Get(serial));
        // Past the 0.5 s live time the state reads as over time once; that read drops it, so the
        // next read gives not_exist.
        PlayerLoop.RunSeconds(0.6f);
        Assert.Equal(Common_SerialState.emSerialStateResult.ssr_over_time, Common_SerialState.Get(serial));
        Assert.Equal(Common_SerialState.emSerialStateResult.ssr_not_exist, Common_SerialState.Get(serial));
        // A live time of 0 reads as finished.
        Common_SerialState.Set(serial, 0);
        Assert.Equal(Common_SerialState.emSerialStateResult.ssr_finished, Common_SerialState.Get(serial));
        Common_SerialState.Remove(serial);
        Assert.Equal(Common_SerialState.emSerialStateResult.ssr_not_exist, Common_SerialState.Get(serial));
    }

    [Fact]
    public void SimpleEnemyIdlesPicksMovesStrikesAndSleeps()
    {
        Host.Reset();
        GameObject heroGo = new GameObject("hero");
        heroGo.AddComponent<NavMeshAgent>();
        heroGo.AddComponent<CharacterController>();
        heroGo.transform.position = new Vector3(4, 0, 0);
        GameObject go = new GameObject("enemy");
        NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
        go.AddComponent<CharacterController>();
        go.AddComponent<EntityController>();
        GameUnit_AI_Temp ai = go.AddComponent<GameUnit_AI_Temp>();
        // _targets is static, so it is cleared before the hero is made the only target.
        GameUnit_AI_Temp._targets.Clear();
        GameUnit_AI_Temp._targets.Add(heroGo.AddComponent<EntityController>());
        ai.skillRange = 2;
        ai.PushSkill(1f);
        List<int> picked = new List<int>(), done = new List<int>();
        ai._onRandomSkill = i => picked.Add(i);
        ai._onDoSkill = i => { done.Add(i); return true; };
        PlayerLoop.Frame();
        ai.Active(true);

        // Idle finds the hero (4 < alert range 5), picks a skill, then heads for 20% of the skill range short of it.
        PlayerLoop.RunSeconds(1);
        Assert.Equal(new[] { 0 }, picked);
        // Hero at 4, skill range 2: the enemy aims 0.2 × 2 = 0.4 short, at 3.6.
        Assert.Equal(new Vector3(3.6f, 0, 0), agent.destination);
        Assert.Empty(done);
        go.transform.position = agent.destination;
        PlayerLoop.RunSeconds(0.2f);
        Assert.Equal(new[] { 0 }, done);
        // It sleeps the skill's 1 s, then idles and picks again.
        PlayerLoop.RunSeconds(0.8f);
        // 0.8 s after the strike it still sleeps; by 1.0 s it has idled and picked again.
        Assert.Single(picked);
        PlayerLoop.RunSeconds(0.2f);
        Assert.Equal(2, picked.Count);
        // A hit puts it to sleep for its time; inactive it does nothing.
        ai.OnHit(2);
        // No strike comes within 1.9 s after OnHit(2); by 2.6 s one has.
        PlayerLoop.RunSeconds(1.9f);
        Assert.Single(done);
        PlayerLoop.RunSeconds(0.7f);
        Assert.Equal(2, done.Count);
        ai.Active(false);
        PlayerLoop.RunSeconds(3);
        Assert.Equal(2, done.Count);
        Assert.Equal(3, picked.Count);
    }
}
