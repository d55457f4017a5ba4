/*
 * Holds the AIState chosen by the last Action node evaluated.
 */
namespace BTEngine
{
    public class OutputParameter
    {
        public AIState mState;
    }
}
