/*
 * Returns the negation of the stored arrivedStartMovePoint flag and measures no distance. The
 * instance registers under the negated BTPID_IsNotArrivedStartPointFlag value.
 */
namespace BTEngine
{
    public class Cond_IsNotArrivedStartPointFlag : BTNManager.Precondition
    {
        public Cond_IsNotArrivedStartPointFlag()
        {
            int id = (int)EBTPreCondID.BTPID_IsNotArrivedStartPointFlag;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            return !_input.mSelf.arrivedStartMovePoint;
        }
    }
}
