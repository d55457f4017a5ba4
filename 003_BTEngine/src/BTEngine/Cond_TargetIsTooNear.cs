/*
 * Registers under the negated BTPID_TargetIsTooNear value. Each evaluation logs an error through
 * Debug.LogError and returns false.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_TargetIsTooNear : BTNManager.Precondition
    {
        public Cond_TargetIsTooNear()
        {
            int id = (int)EBTPreCondID.BTPID_TargetIsTooNear;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            Debug.LogError("no implement[Cond_TargetIsTooNear]");

            return false;
        }
    }
}
