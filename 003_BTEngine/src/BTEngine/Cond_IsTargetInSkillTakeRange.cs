/*
 * Reads a distance id from mExtraParamer, fetches the range through getSkillTakeDistance and
 * passes when the attack target lies within it. The instance registers under the negated
 * BTPID_IsTargetInSkillTakeRange value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_IsTargetInSkillTakeRange : BTNManager.Precondition
    {
        public Cond_IsTargetInSkillTakeRange()
        {
            int id = (int)EBTPreCondID.BTPID_IsTargetInSkillTakeRange;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            int distanceId = 0;
            if (int.TryParse(_input.mExtraParamer, out distanceId) &&
                _input.mSelf.attackTarget != null && _input.mSelf.assistantData != null)
            {
                float distance = _input.mSelf.distance(_input.mSelf.attackTarget);

                float distanceValue;
                // A lookup that returns false fails the condition, as do a missing target, missing
                // assistantData or an unparsable id.
                if (_input.mSelf.assistantData.getSkillTakeDistance(distanceId, out distanceValue))
                {
                    // The test is inclusive: with a returned range of 4, a target at distance 4.0
                    // passes.
                    return distance <= distanceValue;
                }
            }

            return false;
        }
    }
}
