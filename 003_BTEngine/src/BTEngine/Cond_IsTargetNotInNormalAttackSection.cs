/*
 * Reads a distance id from mExtraParamer and passes when the attack target lies strictly beyond
 * the range getNormalAttackTakeDistance returns. The instance registers under the negated
 * BTPID_IsTargetNotInNormalAttackSection value.
 */
using System;
using UnityEngine;

namespace BTEngine
{
    public class Cond_IsTargetNotInNormalAttackSection : BTNManager.Precondition
    {
        public Cond_IsTargetNotInNormalAttackSection()
        {
            int id = (int)EBTPreCondID.BTPID_IsTargetNotInNormalAttackSection;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            int distanceId = 0;
            // A missing target, missing assistantData, unparsable id or failed lookup all give
            // false, so this is not the plain negation of Cond_IsTargetInNormalAttackSection.
            if (Int32.TryParse(_input.mExtraParamer, out distanceId) && _input.mSelf.attackTarget != null && _input.mSelf.assistantData != null)
            {
                float distance = _input.mSelf.distance(_input.mSelf.attackTarget);

                float distanceValue;
                if (_input.mSelf.assistantData.getNormalAttackTakeDistance(distanceId, out distanceValue))
                {
                    // The test is strict: a target exactly at the returned distance falls to the
                    // in-section condition instead.
                    return distance > distanceValue;
                }
            }

            return false;
        }
    }
}
