/*
 * Passes when the current target has been held for at least the configured time. The instance
 * registers under the negated BTPID_BTPID_IsTargetLockedTimeOut value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_IsTargetLockedTimeOut : BTNManager.Precondition
    {
        public Cond_IsTargetLockedTimeOut()
        {
            int id = (int)EBTPreCondID.BTPID_BTPID_IsTargetLockedTimeOut;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            // Only the TCT_Time change type can time out; other change types, or no assistantData,
            // give false.
            if (_input.mSelf.assistantData != null &&
                _input.mSelf.assistantData._targetChangeData._changeType == Assistant.eTargetChangeType.TCT_Time)
            {
                // Example: attackTargetTime 20 and _time 5 give true from Time.time 25 onward.
                return Time.time - _input.mSelf.attackTargetTime >= _input.mSelf.assistantData._targetChangeData._time;
            }

            return false;
        }
    }
}
