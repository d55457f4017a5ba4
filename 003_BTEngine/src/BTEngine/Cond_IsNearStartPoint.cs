/*
 * Measures how far the actor stands from bevActorData.mStartMovePoint and passes within 1.0 units.
 * The instance registers under the negated BTPID_IsNearStartPoint value.
 */
namespace BTEngine
{
    public class Cond_IsNearStartPoint : BTNManager.Precondition
    {
        public Cond_IsNearStartPoint()
        {
            int id = (int)EBTPreCondID.BTPID_IsNearStartPoint;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            float distance = AIActor.distance(_input.mSelf.bevActor.bevActorData.mStartMovePoint, _input.mSelf.getActorPosition());
            // The test is inclusive, so exactly 1.0 counts as near; Cond_IsNotNearStartPoint
            // covers only distances strictly above 1.0.
            if (distance <= 1.0f)
            {
                return true;
            }

            return false;
        }
    }
}
