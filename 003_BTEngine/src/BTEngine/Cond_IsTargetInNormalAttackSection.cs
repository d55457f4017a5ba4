/*
 * Reads a distance id from mExtraParamer, fetches the matching range through
 * getNormalAttackTakeDistance and passes when the attack target lies within it. The instance
 * registers under the negated BTPID_IsTargetInNormalAttackSection value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_IsTargetInNormalAttackSection : BTNManager.Precondition
    {
        public Cond_IsTargetInNormalAttackSection()
        {
            int id = (int)EBTPreCondID.BTPID_IsTargetInNormalAttackSection;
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
                // When the lookup returns false the condition fails whatever the distance, as it
                // does for a missing target, missing assistantData or an unparsable id.
                if (_input.mSelf.assistantData.getNormalAttackTakeDistance(distanceId, out distanceValue))
                {
                    // The test is inclusive, so a target exactly at the returned distance counts
                    // as inside.
                    return distance <= distanceValue;
                }
            }

            return false;
        }
    }
}
