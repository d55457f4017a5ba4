/*
 * Compares the actor's HP ratio, scaled to 0..10000, with an integer threshold read from
 * mExtraParamer. The instance registers under the negated BTPID_HpPercentLessThan value.
 */
using System;

namespace BTEngine
{
    public class Cond_HpPercentLessThan : BTNManager.Precondition
    {
        public Cond_HpPercentLessThan()
        {
            int id = (int)EBTPreCondID.BTPID_HpPercentLessThan;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            int percent = 0;   // 检查自身hp百分比是否小于此数
            if (Int32.TryParse(_input.mExtraParamer, out percent) == false)
            {
                // A parameter that does not parse as Int32, null included, makes the condition
                // fail.
                return false;
            }

            // Example: curHp 300 and maxHp 1000 give 0.3 * 10000 = 3000, so a parameter of 5000
            // passes; the int cast truncates the fraction.
            int myPercent = (int)(( _input.mSelf.curHp * 1f / _input.mSelf.maxHp ) * 10000);
            return myPercent < percent;
        }
    }
}
