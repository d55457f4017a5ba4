/*
 * Passes when the actor has moved farther than traceRadius from the point getTraceStartPoint
 * returns. The instance registers under the negated BTPID_OutOfTraceRange value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_OutOfTraceRange : BTNManager.Precondition
    {
        public Cond_OutOfTraceRange()
        {
            int id = (int)EBTPreCondID.BTPID_OutOfTraceRange;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            // The trace point is read only while tracePointValid is set; otherwise the result is
            // false.
            if (_input.mSelf.tracePointValid)
            {
                Vector3 self = _input.mSelf.getActorPosition();
                Vector3 traceStart = _input.mSelf.getTraceStartPoint();
                var distance = Vector3.Distance(self, traceStart);
                // Example: traceRadius 10 at distance 10.0 fails and at 10.1 passes.
                return _input.mSelf.traceRadius < distance;
            }

            return false;
        }
    }
}
