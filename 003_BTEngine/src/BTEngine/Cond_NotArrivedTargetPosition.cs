/*
 * While moving to a set position, passes as long as the actor is more than 0.5 units from
 * movetoTargetPosition. The instance registers under the negated BTPID_NotArrivedTargetPosition
 * value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_NotArrivedTargetPosition : BTNManager.Precondition
    {
        public Cond_NotArrivedTargetPosition()
        {
            int id = (int)EBTPreCondID.BTPID_NotArrivedTargetPosition;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            // Outside AI_State_MoveTo the condition is false whatever the distance.
            if (_input.mSelf.curState == AIState.AI_State_MoveTo)
            {
                float distance = AIActor.distance(_input.mSelf.movetoTargetPosition, _input.mSelf.getActorPosition());
                // Example: at distance 0.6 it passes; at 0.5 or less the actor counts as arrived.
                return distance > 0.5f;
            }

            return false;
        }
    }
}
