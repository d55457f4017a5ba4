/*
 * Passes when the currently chosen attack skill is one that isDebuffSkill accepts. The instance
 * registers under the negated BTPID_IsDebuffSkill value.
 */
namespace BTEngine
{
    public class Cond_IsDebuffSkill : BTNManager.Precondition
    {
        public Cond_IsDebuffSkill()
        {
            int id = (int)EBTPreCondID.BTPID_IsDebuffSkill;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            // An attackSkillIdx of -1 returns false without calling isDebuffSkill.
            if (_input.mSelf.attackSkillIdx != -1)
            {
                return _input.mSelf.isDebuffSkill(_input.mSelf.attackSkillIdx);
            }

            return false;
        }
    }
}
