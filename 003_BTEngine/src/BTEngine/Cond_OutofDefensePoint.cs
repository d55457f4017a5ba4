/*
 * Registers under the negated BTPID_OutofDefensePoint value. Every evaluation writes a message
 * through Debug.LogError and returns false without reading the actor.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_OutofDefensePoint : BTNManager.Precondition
    {
        public Cond_OutofDefensePoint()
        {
            int id = (int)EBTPreCondID.BTPID_OutofDefensePoint;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            Debug.LogError("no implement[Cond_OutofDefensePoint]");
            return false;
        }
    }
}
