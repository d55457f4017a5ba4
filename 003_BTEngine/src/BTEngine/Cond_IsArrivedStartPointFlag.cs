/*
 * Reports the stored arrivedStartMovePoint flag as is and measures no distance itself. The
 * instance registers under the negated BTPID_IsArrivedStartPointFlag value.
 */
namespace BTEngine
{
    public class Cond_IsArrivedStartPointFlag : BTNManager.Precondition
    {
        public Cond_IsArrivedStartPointFlag()
        {
            int id = (int)EBTPreCondID.BTPID_IsArrivedStartPointFlag;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            return _input.mSelf.arrivedStartMovePoint;
        }
    }
}
