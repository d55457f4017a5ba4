/*
 * Passes when the actor, while in AI_State_Move, stands within 0.5 units of its attack target. The
 * instance registers under the negated BTPID_NearTarget value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_NearTarget : BTNManager.Precondition
    {
        public Cond_NearTarget()
        {
            int id = (int)EBTPreCondID.BTPID_NearTarget;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            // 有无目标
            if (_input.mSelf.attackTarget != null && _input.mSelf.curState == AIState.AI_State_Move)
            {
                // This branch runs only with a target set and curState equal to AI_State_Move;
                // every other case falls through to false.
                Vector3 self = _input.mSelf.getActorPosition();
                Vector3 target = _input.mSelf.attackTarget.getActorPosition();
                var distance = Vector3.Distance(self, target);
                // The limit is inclusive: 0.5 passes, while 0.51 is what Cond_NotNearTarget
                // accepts.
                return distance <= 0.5f;
            }

            return false;
        }
    }
}
