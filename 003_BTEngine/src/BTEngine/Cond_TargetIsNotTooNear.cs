/*
 * Registers under the negated BTPID_TargetIsNotTooNear value. Each evaluation writes an error
 * through Debug.LogError and returns false.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_TargetIsNotTooNear : BTNManager.Precondition
    {
        public Cond_TargetIsNotTooNear()
        {
            int id = (int)EBTPreCondID.BTPID_TargetIsNotTooNear;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            Debug.LogError("no implement[Cond_TargetIsNotTooNear]");
            return false;
        }
    }
}
