/*
 * Passes when attackTarget is null or isDied reports it dead, which makes it the complement of
 * Cond_HaveTarget. The instance registers under the negated BTPID_HasNotTarget value.
 */
namespace BTEngine
{
    public class Cond_NotHaveTarget : BTNManager.Precondition
    {
        public Cond_NotHaveTarget()
        {
            int id = (int)EBTPreCondID.BTPID_HasNotTarget;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            if (_input.mSelf.attackTarget == null) return true;
            return _input.mSelf.attackTarget.isDied();
        }
    }
}
