/*
 * Carries the acting actor and the current Condition node's param into preconditions.
 */
namespace BTEngine
{
    public class InputParameter
    {
        public AIActor mSelf;
        public string mExtraParamer;
    }
}
