/*
 * Returns false for every input without reading the actor. The instance registers under the
 * negated BTPID_SelfIsRemoteActor value.
 */
namespace BTEngine
{
    public class Cond_SelfIsRemoteActor : BTNManager.Precondition
    {
        public Cond_SelfIsRemoteActor()
        {
            int id = (int)EBTPreCondID.BTPID_SelfIsRemoteActor;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            return false;
        }
    }
}
