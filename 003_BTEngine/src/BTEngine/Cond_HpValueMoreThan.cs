/*
 * Compares curHp directly with an integer read from mExtraParamer, with no scaling. The instance
 * registers under the negated BTPID_HpValueMoreThan value.
 */
using System;

namespace BTEngine
{
    public class Cond_HpValueMoreThan : BTNManager.Precondition
    {
        public Cond_HpValueMoreThan()
        {
            int id = (int)EBTPreCondID.BTPID_HpValueMoreThan;
            ExtraInfo.Instance.register(-id, this);
        }

        public override bool isTrue(InputParameter _input, OutputParameter _output)
        {
            int hpValue = 0;   // 检查自身hp数值是否大于此数
            if (Int32.TryParse(_input.mExtraParamer, out hpValue) == false)
            {
                // A parameter that does not parse as Int32 makes the condition false.
                return false;
            }

            // The test is strict, so curHp equal to the parameter fails.
            return _input.mSelf.curHp > hpValue;
        }
    }
}
