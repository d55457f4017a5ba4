/*
 * Asks the actor for its enemy list through getAllEnemyTargets with 360 and passes when nothing
 * comes back. The instance registers under the negated BTPID_NoEnemyInCurScene value.
 */
using System.Collections.Generic;

namespace BTEngine
{
    public class Cond_NoEnemyInCurScene : BTNManager.Precondition
    {
        public Cond_NoEnemyInCurScene()
        {
            int id = (int)EBTPreCondID.BTPID_NoEnemyInCurScene;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            List<AIActor> targets = _input.mSelf.getAllEnemyTargets(360);
            // A null list and an empty list both count as no enemy.
            if (targets == null || targets.Count == 0) return true;
            return false;
        }
    }
}
