/*
 * Passes when the actor is more than 1.0 units from mStartMovePoint. The instance registers under
 * the negated BTPID_IsNotNearStartPoint value.
 */
namespace BTEngine
{
    public class Cond_IsNotNearStartPoint : BTNManager.Precondition
    {
        public Cond_IsNotNearStartPoint()
        {
            int id = (int)EBTPreCondID.BTPID_IsNotNearStartPoint;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            float distance = AIActor.distance(_input.mSelf.getActorPosition(), _input.mSelf.bevActor.bevActorData.mStartMovePoint);
            if (distance > 1.0f)
            {
                // Only on the passing branch, the start point is written to movetoTargetPosition
                // and fixedState becomes AI_State_Defense, so evaluating this condition changes
                // actor state.
                _input.mSelf.movetoTargetPosition = _input.mSelf.bevActor.bevActorData.mStartMovePoint;
                _input.mSelf.fixedState = AIState.AI_State_Defense;
                return true;
            }

            return false;
        }
    }
}
