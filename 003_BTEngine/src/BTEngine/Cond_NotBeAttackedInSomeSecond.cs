/*
 * Passes when more than a given number of seconds, parsed from mExtraParamer, have passed since
 * beAttackedTime. The instance registers under the negated BTPID_NotBeAttackedInSomeSecond value.
 */
using UnityEngine;

namespace BTEngine
{
    public class Cond_NotBeAttackedInSomeSecond : BTNManager.Precondition
    {
        public Cond_NotBeAttackedInSomeSecond()
        {
            int id = (int)EBTPreCondID.BTPID_NotBeAttackedInSomeSecond;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            float sec = 0.0f;
            // The parameter is parsed as float, so fractional seconds such as "2.5" work, and an
            // unparsable value gives false.
            if (float.TryParse(_input.mExtraParamer, out sec))
            {
                float real = Time.time - _input.mSelf.beAttackedTime;
                // Example: beAttackedTime 10, Time.time 13.5 and parameter 3 give 3.5 > 3, so it
                // passes.
                return real > sec; 
            }

            return false;
        }
    }
}
