/*
 * Treats attackWaitTime as an end timestamp on the Time.time clock and holds while the current
 * time is still before it. The instance registers under the negated BTPID_IsInAttackWaitTime
 * value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_IsInAttackWaitTime : BTNManager.Precondition
    {
        public Cond_IsInAttackWaitTime()
        {
            int id = (int)EBTPreCondID.BTPID_IsInAttackWaitTime;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            if (_input.mSelf.assistantData != null)
            {
                // Example: attackWaitTime 12.0 passes at Time.time 11.9 and fails from 12.0 on.
                return Time.time < _input.mSelf.attackWaitTime;
            }

            return false;
        }
    }
}
