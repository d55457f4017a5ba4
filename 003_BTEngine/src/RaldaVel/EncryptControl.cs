/*
 * Encrypts and decodes bytes by substitution through a 256-entry table built from a serial number.
 * Integers are shifted by an offset derived from a serial number in the same way. Encrypting and
 * decoding must use the same serial number, and the array methods change the data in place.
 */
namespace RaldaVel
{
    /// <summary>
    /// 简易的加密解密控制器
    /// </summary>
    public class EncryptControl
    {
        /// <summary>
        /// 加密用数据
        /// </summary>
        private byte[] mDataKey = new byte[256];
        /// <summary>
        /// 解密用数据
        /// </summary>
        private byte[] mDataValue = new byte[256];

        public EncryptControl(int serialNumber)
        {
            //普通ascii码
            for (int i = 0; i < 256; ++i)
            {
                // Starts as the reversed identity: 0 maps to 255 and 255 maps to 0.
                mDataKey[i] = (byte)(255 - i);
            }
            //通过流水号来进行ascii的字符打乱
            int currNumber = serialNumber;
            // Each pass swaps two entries, so the table stays a permutation for any serial number.
            // A negative number restarts at 256, which keeps index2 in 0..255.
            for (int i = 0; i < 256; ++i)
            {
                if (currNumber < 0) currNumber = 256;
                int index1 = i;
                int index2 = currNumber % 256;

                // When the indices meet, index1 becomes 255 - index2, which always differs because
                // 255 is odd.
                if (index1 == index2)
                    index1 = 255 - index2;
                // Serial 5 traced: index2 5, and 5%4=1 halves it to 2; then index2 2, and /10
                // gives 0; then index2 0, and decrementing gives -1, which resets to 256 on the
                // next pass.
                switch (currNumber % 4)
                {
                    case 0:
                        --currNumber;
                        break;
                    case 1:
                        currNumber >>= 1;
                        break;
                    case 2:
                        currNumber /= 10;
                        break;
                    default:
                        currNumber -= 11;
                        break;
                }
                byte buffer = mDataKey[index1];
                mDataKey[index1] = mDataKey[index2];
                mDataKey[index2] = buffer;
            }
            // 解密法则
            for (int i = 0; i < 256; ++i)
            {
                // Records, for each encrypted value, the byte that produced it.
                mDataValue[mDataKey[i]] = (byte)i;
            }
        }

        /// <summary>
        /// 加密一个字符
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public byte Encrypt(byte value)
        {
            return mDataKey[value];
        }
        /// <summary>
        /// 解密一个字符
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public byte Decode(byte value)
        {
            return mDataValue[value];
        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="value"></param>
        public void Encrypt(byte[] value)
        {
            Encrypt(value, 0, value.Length);
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="value"></param>
        public void Decode(byte[] value)
        {
            Decode(value, 0, value.Length);
        }
        /// <summary>
        /// 进行加密
        /// </summary>
        /// <param name="value"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public void Encrypt(byte[] value, int offset, int count)
        {
            // A range running past the array end logs an error and leaves the data unchanged.
            if (value == null || count + offset > value.Length)
            {
                MyDebug.LogErrorFormat("传入数据越界: offset:{0}, count:{1}", offset, count);
                return;
            }
            //值一对一转换
            for (int i = offset, end = offset + count; i < end; ++i)
            {
                value[i] = mDataKey[value[i]];
            }
        }
        /// <summary>
        /// 进行解密
        /// </summary>
        /// <param name="value"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public void Decode(byte[] value, int offset, int count)
        {
            if (value == null || count + offset > value.Length)
            {
                MyDebug.LogErrorFormat("传入数据越界: offset:{0}, count:{1}", offset, count);
                return;
            }
            //一对一解密
            for (int i = offset, end = offset + count; i < end; ++i)
            {
                value[i] = mDataValue[value[i]];
            }
        }

        /// <summary>
        /// 加密整数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int EncryptInt(int serialNumber, int value)
        {
            int upLimit = 10000;

            int num = serialNumber % upLimit;
            // Shift binds looser than subtraction, so the offset is (10000 - num)*2 + num = 20000
            // - num. Serial 12345 gives num 2345 and offset 17655, so 100 becomes 17755.
            return value + ((upLimit - num << 1) + num);
        }
        /// <summary>
        /// 解密整数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int DecodeInt(int serialNumber, int value)
        {
            int upLimit = 10000;
            int num = serialNumber % upLimit;
            // Subtracts the same offset, which reverses EncryptInt for the same serial number.
            return value - ((upLimit - num << 1) + num);
        }
    }
}
