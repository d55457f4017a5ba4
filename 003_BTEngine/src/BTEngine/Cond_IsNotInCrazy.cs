/*
 * Returns the negation of the actor's crazy flag. The instance registers under the negated
 * BTPID_IsNotInCrazy value.
 */
namespace BTEngine
{
    public class Cond_IsNotInCrazy : BTNManager.Precondition
    {
        public Cond_IsNotInCrazy()
        {
            int id = (int)EBTPreCondID.BTPID_IsNotInCrazy;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            return !_input.mSelf.crazy;
        }
    }
}
