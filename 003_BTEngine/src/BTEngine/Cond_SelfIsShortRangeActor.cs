/*
 * Returns false for every input without reading the actor. The instance registers under the
 * negated BTPID_SelfIsShortRangeActor value.
 */
namespace BTEngine
{
    public class Cond_SelfIsShortRangeActor : BTNManager.Precondition
    {
        public Cond_SelfIsShortRangeActor()
        {
            int id = (int)EBTPreCondID.BTPID_SelfIsShortRangeActor;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            return false;
        }
    }
}
