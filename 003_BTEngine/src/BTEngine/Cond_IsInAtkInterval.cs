/*
 * Treats attackInterval as an end timestamp on the Time.time clock and holds until that moment
 * passes. The instance registers under the negated BTPID_IsInAtkInterval value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_IsInAtkInterval : BTNManager.Precondition
    {
        public Cond_IsInAtkInterval()
        {
            int id = (int)EBTPreCondID.BTPID_IsInAtkInterval;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            if (_input.mSelf.assistantData != null)
            {
                return Time.time < _input.mSelf.attackInterval;
            }

            // Without assistantData the condition fails, and Cond_IsNotInAtkInterval fails in that
            // case too.
            return false;
        }
    }
}
