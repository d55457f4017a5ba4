/*
 * Passes when the target is at or beyond _traceKeepDistance, and on that path it also switches the
 * actor's fixedState. The instance registers under the negated BTPID_IsInTraceDistanceRange value.
 */
namespace BTEngine
{
    public class Cond_IsInTraceDistanceRange : BTNManager.Precondition
    {
        public Cond_IsInTraceDistanceRange()
        {
            int id = (int)EBTPreCondID.BTPID_IsInTraceDistanceRange;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            if (_input.mSelf.attackTarget != null && _input.mSelf.assistantData != null)
            {
                float distance = _input.mSelf.distance(_input.mSelf.attackTarget);
                // Example: _traceKeepDistance 2 with distance 2.0 passes, while 1.9 fails and
                // leaves fixedState untouched.
                if (distance >= _input.mSelf.assistantData._traceKeepDistance)
                {
                    // Only the passing branch forces fixedState to AI_State_Trace, so evaluating
                    // this condition changes state as well as testing it.
                    _input.mSelf.fixedState = AIState.AI_State_Trace;
                    return true;
                }
            }

            return false;
        }
    }
}
