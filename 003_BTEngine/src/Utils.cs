/*
 * Converts strings to and from bytes in UTF-8 or code page 936, and splits low bits off an
 * integer. _Float and _Int keep a number as two parts split by a random ratio instead of storing
 * it directly. Each wrapper picks a ratio from 0.2 to 0.7 when built. The setter stores value
 * times ratio and value times the rest. The getter returns their sum only while the first part
 * still holds that ratio of it, and otherwise returns 0. The operators read _value, so the
 * wrappers mix with plain numbers in arithmetic and comparisons.
 */
using UnityEngine;
using System.Text;

public class Utils
{
    static Utils()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    public static string EncodeString(byte[] buffer, int offset, int nLen)
    {
        // nLen counts source bytes, not characters, and the converted UTF-8 bytes may differ in
        // length from the source range.
        byte[] ba1 = Encoding.Convert(Encoding.GetEncoding(936), Encoding.UTF8, buffer, offset, nLen);
        return Encoding.UTF8.GetString(ba1);
    }

    public static byte[] DecodeString(string str)
    {
        // Encodes the string to code page 936 bytes, exactly as StringToBytes does.
        return Encoding.GetEncoding(936).GetBytes(str);
    }

    public static byte[] StringToBytes(string str)
    {
        return Encoding.GetEncoding(936).GetBytes(str);
    }
    
    public static byte[] UniStringToBytes(string str)
    {
        return Encoding.UTF8.GetBytes(str);
    }

    public static string BytesToString(byte[] buffer, int offset, int nLen)
    {
        return Encoding.GetEncoding(936).GetString(buffer, offset, nLen);
    }

    public static string UniBytesToString(byte[] buffer, int offset, int nLen)
    {
        return Encoding.UTF8.GetString(buffer, offset, nLen);
    }

    public static int GetLowBit(ref int num, int bits)
    {
        // Example: num 13 (binary 1101) and bits 2 give high 3 and low 13 - 12 = 1, so num becomes
        // 3 and 1 is returned. Repeated calls peel fields off from the lowest bits upward.
        var high = num >> bits;
        var low = num - (high << bits);
        num = high;
        return low;
    }
}
public class _Float
{
    private float mPartA = 0;
    private float mPartB = 0;
    private float mProportion = 0;
    private float mFeint = 0;

    public _Float()
    {
        // Unity's integer Random.Range excludes its upper bound, so the ratio is one of 0.2 to
        // 0.7.
        mProportion = Random.Range(2, 8) / 10f;
    }

    public _Float(float val)
    {
        mProportion = Random.Range(2, 8) / 10f;
        _value = val;
    }

    public float _value
    {
        get
        {
            // If one part is changed on its own, the ratio drifts and the getter gives 0 instead
            // of the altered sum. A stored 0 makes the ratio 0/0, which is NaN. Comparisons with
            // NaN are false, so 0 is still returned.
            if (Mathf.Abs((mPartA / (mPartA + mPartB)) - mProportion) > 0.0001f)
                return 0;
            return mPartA + mPartB;
        }
        set
        {
            mFeint = value;
            // Example: 10 with ratio 0.3 is stored as parts 3 and 7, and the getter returns their
            // sum.
            mPartA = mFeint * mProportion;
            mPartB = mFeint * (1f - mProportion);
        }
    }

    public static float operator +(float a, _Float b)
    {
        return a + b._value;
    }
    public static float operator +(_Float a, float b)
    {
        return a._value + b;
    }
    public static float operator +(_Float a, _Float b)
    {
        return a._value + b._value;
    }

    public static float operator -(float a, _Float b)
    {
        return a - b._value;
    }
    public static float operator -(_Float a, float b)
    {
        return a._value - b;
    }
    public static float operator -(_Float a, _Float b)
    {
        return a._value - b._value;
    }

    public static float operator *(float a, _Float b)
    {
        a *= b._value;
        return a;
    }
    public static float operator *(_Float a, float b)
    {
        return a._value * b;
    }
    public static float operator *(_Float a, _Float b)
    {
        return a._value * b._value;
    }

    public static float operator /(float a, _Float b)
    {
        return a / b._value;
    }
    public static float operator /(_Float a, float b)
    {
        return a._value / b;
    }
    public static float operator /(_Float a, _Float b)
    {
        return a._value / b._value;
    }


    public static bool operator ==(_Float a, float b)
    {
        // Equality compares the stored values with exact float equality, not references.
        return a._value == b;
    }
    public static bool operator ==(float a, _Float b)
    {
        return a == b._value;
    }
    public static bool operator ==(_Float a, _Float b)
    {
        return a._value == b._value;
    }

    public static bool operator !=(_Float a, float b)
    {
        return !(a._value == b);
    }
    public static bool operator !=(float a, _Float b)
    {
        return !(a == b._value);
    }
    public static bool operator !=(_Float a, _Float b)
    {
        return !(a._value == b._value);
    }

    public static bool operator >=(_Float a, float b)
    {
        return a._value >= b;
    }
    public static bool operator >=(float a, _Float b)
    {
        return a >= b._value;
    }
    public static bool operator >=(_Float a, _Float b)
    {
        return a._value >= b._value;
    }

    public static bool operator <=(_Float a, float b)
    {
        return a._value <= b;
    }
    public static bool operator <=(float a, _Float b)
    {
        return a <= b._value;
    }
    public static bool operator <=(_Float a, _Float b)
    {
        return a._value <= b._value;
    }

}

public class _Int
{
    /// <summary>
    /// The integer is kept in float parts, as in _Float, so the getter rebuilds it from their sum.
    /// </summary>
    private float mPartA = 0;
    private float mPartB = 0;
    private float mProportion = 0;
    private int mFeint = 0;

    public _Int()
    {
        mProportion = Random.Range(2, 8) / 10f;
    }

    public _Int(int val)
    {
        mProportion = Random.Range(2, 8) / 10f;
        _value = val;
    }

    public int _value
    {
        get
        {
            if (Mathf.Abs((mPartA / (mPartA + mPartB)) - mProportion) > 0.0001f)
                return 0;
            // Rounding absorbs float error. For example, 7 with ratio 0.3 splits into about 2.1
            // and 4.9. Their sum can come out just under 7, and a plain cast would give 6.
            return Mathf.RoundToInt(mPartA + mPartB);
        }
        set
        {
            mFeint = value;
            mPartA = mFeint * mProportion;
            mPartB = mFeint * (1f - mProportion);
        }
    }

    public static int operator +(int a, _Int b)
    {
        return a + b._value;
    }
    public static int operator +(_Int a, int b)
    {
        return a._value + b;
    }
    public static int operator +(_Int a, _Int b)
    {
        return a._value + b._value;
    }

    public static int operator -(int a, _Int b)
    {
        return a - b._value;
    }
    public static int operator -(_Int a, int b)
    {
        return a._value - b;
    }
    public static int operator -(_Int a, _Int b)
    {
        return a._value - b._value;
    }

    public static int operator *(int a, _Int b)
    {
        a *= b._value;
        return a;
    }
    public static int operator *(_Int a, int b)
    {
        return a._value * b;
    }
    public static int operator *(_Int a, _Int b)
    {
        return a._value * b._value;
    }

    public static int operator /(int a, _Int b)
    {
        // Division truncates toward zero, and a wrapped divisor of 0 makes these operators throw.
        return a / b._value;
    }
    public static int operator /(_Int a, int b)
    {
        return a._value / b;
    }
    public static int operator /(_Int a, _Int b)
    {
        return a._value / b._value;
    }


    public static bool operator ==(_Int a, int b)
    {
        return a._value == b;
    }
    public static bool operator ==(int a, _Int b)
    {
        return a == b._value;
    }
    public static bool operator ==(_Int a, _Int b)
    {
        return a._value == b._value;
    }

    public static bool operator !=(_Int a, int b)
    {
        return !(a._value == b);
    }
    public static bool operator !=(int a, _Int b)
    {
        return !(a == b._value);
    }
    public static bool operator !=(_Int a, _Int b)
    {
        return !(a._value == b._value);
    }

    public static bool operator >=(_Int a, int b)
    {
        return a._value >= b;
    }
    public static bool operator >=(int a, _Int b)
    {
        return a >= b._value;
    }
    public static bool operator >=(_Int a, _Int b)
    {
        return a._value >= b._value;
    }

    public static bool operator <=(_Int a, int b)
    {
        return a._value <= b;
    }
    public static bool operator <=(int a, _Int b)
    {
        return a <= b._value;
    }
    public static bool operator <=(_Int a, _Int b)
    {
        return a._value <= b._value;
    }

}
