/*
 * Registers under the negated BTPID_TargetIsInAttackRange value. Each evaluation logs an error
 * through Debug.LogError and returns false.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_TargetIsInAttackRange : BTNManager.Precondition
    {
        public Cond_TargetIsInAttackRange()
        {
            int id = (int)EBTPreCondID.BTPID_TargetIsInAttackRange;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            Debug.LogError("no implement[Cond_TargetIsInAttackRange]");

            return false;
        }
    }
}
