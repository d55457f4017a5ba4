/*
 * Passes when the attack target is closer than the configured _escapeDistance. The instance
 * registers under the negated BTPID_IsInEscapeDistanceRange value.
 */
namespace BTEngine
{
    public class Cond_IsInEscapeDistanceRange : BTNManager.Precondition
    {
        public Cond_IsInEscapeDistanceRange()
        {
            int id = (int)EBTPreCondID.BTPID_IsInEscapeDistanceRange;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            // A zero _escapeDistance disables the check, and a missing target or missing
            // assistantData also gives false.
            if (_input.mSelf.attackTarget != null && _input.mSelf.assistantData != null && _input.mSelf.assistantData._escapeDistance != 0)
            {
                float distance = _input.mSelf.distance(_input.mSelf.attackTarget);
                // Example: distance 3 with _escapeDistance 5 passes; 5 or more fails.
                return distance < _input.mSelf.assistantData._escapeDistance;
            }

            return false;
        }
    }
}
