/*
 * Reads a skill index from mExtraParamer and passes when it matches lastSucessCastSkillIndex. The
 * instance registers under the negated BTPID_StrategyPreSkillIsCasted value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_StrategyPreSkillIsCasted : BTNManager.Precondition
    {
        public Cond_StrategyPreSkillIsCasted()
        {
            int id = (int)EBTPreCondID.BTPID_StrategyPreSkillIsCasted;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            int skillIdx = 0;
            // An unparsable parameter gives false; a parameter of "3" passes only while
            // lastSucessCastSkillIndex is 3.
            if (int.TryParse(_input.mExtraParamer, out skillIdx))
            {
                return _input.mSelf.lastSucessCastSkillIndex == skillIdx;
            }

            return false;
        }
    }
}
