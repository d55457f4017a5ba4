/*
 * Passes when the actor, while in AI_State_Follow, stands within 0.5 units of followerActor. The
 * instance registers under the negated BTPID_NearFollower value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_NearFollower : BTNManager.Precondition
    {
        public Cond_NearFollower()
        {
            int id = (int)EBTPreCondID.BTPID_NearFollower;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            // In any other curState the result is false even when the follower is adjacent, and a
            // null followerActor also gives false.
            if (_input.mSelf.followerActor != null && _input.mSelf.curState == AIState.AI_State_Follow)
            {
                Vector3 self = _input.mSelf.getActorPosition();
                Vector3 follower = _input.mSelf.followerActor.getActorPosition();
                var distance = Vector3.Distance(self, follower);
                // The 0.5 limit is inclusive, so 0.5 passes and 0.51 belongs to
                // Cond_NotNearFollower.
                return distance <= 0.5f;
            }

            return false;
        }
    }
}
