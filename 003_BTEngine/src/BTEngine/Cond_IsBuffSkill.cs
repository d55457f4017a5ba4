/*
 * Passes when the currently chosen attack skill is one that isBuffSkill accepts. The instance
 * registers under the negated BTPID_IsBuffSkill value.
 */
namespace BTEngine
{
    public class Cond_IsBuffSkill : BTNManager.Precondition
    {
        public Cond_IsBuffSkill()
        {
            int id = (int)EBTPreCondID.BTPID_IsBuffSkill;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            // An attackSkillIdx of -1 returns false without calling isBuffSkill.
            if (_input.mSelf.attackSkillIdx != -1)
            {
                return _input.mSelf.isBuffSkill(_input.mSelf.attackSkillIdx);
            }

            return false;
        }
    }
}
