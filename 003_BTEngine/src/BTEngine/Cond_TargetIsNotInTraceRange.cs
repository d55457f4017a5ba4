/*
 * Passes when the attack target is strictly farther than traceRadius from the actor. The instance
 * registers under the negated BTPID_TargetIsNotInTraceRange value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_TargetIsNotInTraceRange : BTNManager.Precondition
    {
        public Cond_TargetIsNotInTraceRange()
        {
            int id = (int)EBTPreCondID.BTPID_TargetIsNotInTraceRange;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            // With no attackTarget this condition and Cond_TargetIsInTraceRange both give false.
            if (_input.mSelf.attackTarget != null)
            {
                Vector3 self = _input.mSelf.getActorPosition();
                Vector3 target = _input.mSelf.attackTarget.getActorPosition();
                var distance = Vector3.Distance(self, target);
                // Example: traceRadius 10 at distance 10.0 fails here and passes in the in-range
                // condition.
                return _input.mSelf.traceRadius < distance;
            }

            return false;
        }
    }
}
