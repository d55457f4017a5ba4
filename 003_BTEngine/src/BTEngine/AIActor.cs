/*
 * Holds the per-actor AI state that behavior-tree actions and preconditions read and write, and
 * registers each new actor in a shared static list. Position, camp, view radius and max HP are
 * read through the wrapped BevActorData, and trace radius through assistantData, so both must be
 * set before those members are used. getAllEnemyTargets scans the shared list, while programMove
 * and animationMove store move settings and switch the actor into AI_State_MoveDir.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BTEngine
{
    public class BevActor
    {
        public BevActorData bevActorData;
    }

    public class AIActor
    {
        /// <summary>
        /// Every constructed AIActor is appended here and nothing in this class removes it, so dead
        /// actors stay in the list; getAllEnemyTargets skips them through isDied.
        /// </summary>
        public static List<AIActor> allActors = new List<AIActor>();

        public BevActor bevActor = new BevActor();
        public Assistant.AssistantData assistantData;
        public AIActor attackTarget;
        public AIActor followerActor;
        public int curHp;
        public AIState curState = AIState.AI_State_Idle;
        public AIState fixedState = AIState.AI_State_Invalid;
        public bool crazy;
        public bool arrivedStartMovePoint;
        public bool tracePointValid;
        public Vector3 traceStartPoint;
        public Vector3 movetoTargetPosition;
        public int attackSkillIdx = -1;
        public int lastSucessCastSkillIndex = -1;
        public int lastNormalAttackIndex = -1;
        public float attackTargetTime;
        public float attackInterval;
        public float attackWaitTime;
        public float escapeStartTime;
        public float beAttackedTime;
        public Dictionary<int, SkillType> skillTypes = new Dictionary<int, SkillType>();
        public Vector3 moveDir;
        public Assistant.eMoveType moveType;
        public float moveEndTime;
        public string moveAnimation;

        public AIActor()
        {
            allActors.Add(this);
        }

        public int maxHp { get { return bevActor.bevActorData.mMaxHp; } }

        public float viewRadius { get { return bevActor.bevActorData.mViewRadius; } }

        public float traceRadius { get { return assistantData.traceRadius; } }

        public bool isDied()
        {
            return curHp <= 0;
        }

        public Vector3 getActorPosition()
        {
            return bevActor.bevActorData.mNavTrans.position;
        }

        public Vector3 getTraceStartPoint()
        {
            return traceStartPoint;
        }

        public float distance(AIActor other)
        {
            return distance(getActorPosition(), other.getActorPosition());
        }

        public static float distance(Vector3 a, Vector3 b)
        {
            return Vector3.Distance(a, b);
        }

        public bool isBuffSkill(int skillIdx)
        {
            SkillType type;
            // An index missing from skillTypes is neither buff nor debuff, so both checks return
            // false for it.
            return skillTypes.TryGetValue(skillIdx, out type) && type == SkillType.ST_Buff;
        }

        public bool isDebuffSkill(int skillIdx)
        {
            SkillType type;
            return skillTypes.TryGetValue(skillIdx, out type) && type == SkillType.ST_Debuff;
        }

        public List<AIActor> getAllEnemyTargets(float degree)
        {
            List<AIActor> targets = new List<AIActor>();
            Vector3 self = getActorPosition();
            Vector3 forward = bevActor.bevActorData.mNavTrans.forward;
            foreach (AIActor actor in allActors)
            {
                // Keeps actors of another camp that are alive and lie within half the cone on
                // either side of forward; with degree 90, an enemy up to 45 degrees off forward
                // qualifies. The actor itself never matches because it shares its own camp.
                if (actor.bevActor.bevActorData.mActorCampID != bevActor.bevActorData.mActorCampID && !actor.isDied() &&
                    Vector3.Angle(forward, actor.getActorPosition() - self) <= degree * 0.5f)
                {
                    targets.Add(actor);
                }
            }
            return targets;
        }

        public void programMove(Assistant.eMoveDir dir, Assistant.eMoveType mt, float stillTime, AIActor target)
        {
            // Right is up crossed with the direction to the target: with self at the origin and
            // the target at (0,0,1) this gives (1,0,0), and Left negates it to (-1,0,0).
            Vector3 right = Vector3.Cross(Vector3.up, target.getActorPosition() - getActorPosition()).normalized;
            moveDir = dir == Assistant.eMoveDir.Left ? -right : right;
            moveType = mt;
            moveEndTime = Time.time + stillTime;
            // Clears any name left by animationMove. animationMove in turn leaves moveDir,
            // moveType and moveEndTime as they were.
            moveAnimation = null;
            curState = AIState.AI_State_MoveDir;
        }

        public void animationMove(string animationName)
        {
            moveAnimation = animationName;
            curState = AIState.AI_State_MoveDir;
        }
    }
}
