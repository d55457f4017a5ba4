/*
 * Passes only when tracePointValid is set and curState is AI_State_BackToTracePoint; it looks at
 * neither the target nor any distance. The instance registers under the negated
 * BTPID_TargetIsBackToTracePoint value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_TargetIsBackToTracePoint : BTNManager.Precondition
    {
        public Cond_TargetIsBackToTracePoint()
        {
            int id = (int)EBTPreCondID.BTPID_TargetIsBackToTracePoint;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            return _input.mSelf.tracePointValid && _input.mSelf.curState == AIState.AI_State_BackToTracePoint;
        }
    }
}
