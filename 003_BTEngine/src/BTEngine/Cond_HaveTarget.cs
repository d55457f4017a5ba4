/*
 * Holds only when attackTarget is set and not dead, so a dead target counts the same as no target.
 * The instance registers under the negated BTPID_HasTarget value.
 */
namespace BTEngine
{
    public class Cond_HaveTarget : BTNManager.Precondition
    {
        public Cond_HaveTarget()
        {
            int id = (int)EBTPreCondID.BTPID_HasTarget;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            if (_input.mSelf.attackTarget != null)
            {
                return !_input.mSelf.attackTarget.isDied();
            }

            return false;
        }
    }
}
