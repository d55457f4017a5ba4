/*
 * Compares the actor's HP ratio, scaled to 0..10000, with an integer threshold from mExtraParamer.
 * The instance registers under the negated BTPID_HpPercentMoreThan value.
 */
using System;

namespace BTEngine
{
    public class Cond_HpPercentMoreThan : BTNManager.Precondition
    {
        public Cond_HpPercentMoreThan()
        {
            int id = (int)EBTPreCondID.BTPID_HpPercentMoreThan;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            int percent = 0;   // 检查自身hp百分比是否大于此数
            if (Int32.TryParse(_input.mExtraParamer, out percent) == false)
            {
                // An unparsable or null parameter makes the condition fail.
                return false;
            }

            // Example: curHp 800 and maxHp 1000 give 8000, which passes a parameter of 5000; a
            // ratio of exactly 5000 fails because the test is strict.
            int myPercent = (int)((_input.mSelf.curHp * 1f / _input.mSelf.maxHp) * 10000);
            return myPercent > percent;
        }
    }
}
