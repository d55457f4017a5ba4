/*
 * Passes only while followerActor is set and its isDied check reports it alive. The instance
 * registers itself with ExtraInfo under the negated BTPID_HasFollower value.
 */
namespace BTEngine
{
    public class Cond_HaveFollower : BTNManager.Precondition
    {
        public Cond_HaveFollower()
        {
            int id = (int)EBTPreCondID.BTPID_HasFollower;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            // 有无关联怪物
            if (_input.mSelf.followerActor != null)
            {
                return !_input.mSelf.followerActor.isDied();
            }

            return false;
        }
    }
}
