/*
 * Passes once Time.time reaches the attackInterval timestamp. The instance registers under the
 * negated BTPID_IsNotInAtkInterval value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_IsNotInAtkInterval : BTNManager.Precondition
    {
        public Cond_IsNotInAtkInterval()
        {
            int id = (int)EBTPreCondID.BTPID_IsNotInAtkInterval;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            if (_input.mSelf.assistantData != null)
            {
                return Time.time >= _input.mSelf.attackInterval;
            }

            // Without assistantData the condition fails, the same result Cond_IsInAtkInterval
            // gives, so the pair are not complements in that case.
            return false;
        }
    }
}
