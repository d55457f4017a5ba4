/*
 * Reads a normal-attack index from mExtraParamer and checks it against the actor's last normal
 * attack. The instance registers under the negated BTPID_IsNormalAttackSectionDone value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_IsNormalAttackSectionDone : BTNManager.Precondition
    {
        public Cond_IsNormalAttackSectionDone()
        {
            int id = (int)EBTPreCondID.BTPID_IsNormalAttackSectionDone;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            int distanceId = 0;
            // Passes only when the parameter parses, lastSucessCastSkillIndex is 0 and
            // lastNormalAttackIndex equals the parsed value; a parameter of "2" needs
            // lastNormalAttackIndex 2.
            if (int.TryParse(_input.mExtraParamer, out distanceId) &&
               _input.mSelf.lastSucessCastSkillIndex == 0 && _input.mSelf.lastNormalAttackIndex == distanceId)
            {
                return true;
            }

            return false;
        }
    }
}
