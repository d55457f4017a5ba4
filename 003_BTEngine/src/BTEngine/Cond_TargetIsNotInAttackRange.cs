/*
 * Registers under the negated BTPID_TargetIsNotInAttackRange value. Each evaluation writes an
 * error through Debug.LogError and returns false.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_TargetIsNotInAttackRange : BTNManager.Precondition
    {
        public Cond_TargetIsNotInAttackRange()
        {
            int id = (int)EBTPreCondID.BTPID_TargetIsNotInAttackRange;
            ExtraInfo.Instance.register(-id, this);
        }
        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            Debug.LogError("no implement[Cond_TargetIsNotInAttackRange]");

            return false;
        }
    }
}
