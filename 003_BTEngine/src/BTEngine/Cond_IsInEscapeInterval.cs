/*
 * Passes once at least _escapeInterval seconds have elapsed since escapeStartTime. The instance
 * registers under the negated BTPID_IsInEscapeInterval value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_IsInEscapeInterval : BTNManager.Precondition
    {
        public Cond_IsInEscapeInterval()
        {
            int id = (int)EBTPreCondID.BTPID_IsInEscapeInterval;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            if (_input.mSelf.assistantData != null)
            {
                // Example: escapeStartTime 10 and _escapeInterval 4 give true from Time.time 14
                // onward.
                return Time.time - _input.mSelf.escapeStartTime >= _input.mSelf.assistantData._escapeInterval;
            }

            // Without assistantData the condition passes.
            return true;
        }
    }
}
