/*
 * Returns the actor's crazy flag unchanged. The instance registers under the negated
 * BTPID_IsInCrazy value.
 */
namespace BTEngine
{
    public class Cond_IsInCrazy : BTNManager.Precondition
    {
        public Cond_IsInCrazy()
        {
            int id = (int)EBTPreCondID.BTPID_IsInCrazy;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            return _input.mSelf.crazy;
        }
    }
}
