/*
 * Animates a life bar between two integer values. It scales the object's x axis to current over
 * maximum life and can also write the value into a label using mLabelFormat.
 */
using UnityEngine;


public class TweenLifebar : TweenTemplate<int>
{
    public enum eLabelType
    {
        curValue = 0,
        curValueAndMaxLife = 1,
    }

    public eLabelType mLabelType = eLabelType.curValue;
    public UILabel mLabel = null;
    public string mLabelFormat;

    public int mMaxLife;


    /// <summary>
    /// The maximum is set first, because every value written during the tween is divided by it.
    /// </summary>
    public void RePlay(int from, int to, int maxLife)
    {
        mMaxLife = maxLife;
        RePlay(from, to);
    }

    public void RePlay(int from, int to)
    {
        Begin(to, from);
    }

    int mCurValue = 0;

    private Transform mTransform = null;

    public override int value
    {
        get
        {
            return mCurValue;
        }
        set
        {
            mCurValue = value;

            if (mTransform == null)
                mTransform = transform;

            // Example: 50 of 200 gives an x scale of 0.25. A maximum of zero or less gives 0
            // instead of dividing.
            float rate = mMaxLife <= 0 ? 0 : ((float)mCurValue / mMaxLife);

            mTransform.localScale = new Vector3(rate, 1, 1);

            if (mLabel != null)
            {
                switch (mLabelType)
                {
                    case eLabelType.curValue:
                        // For curValue the format needs {0}. For curValueAndMaxLife, {0} is the
                        // value and {1} the maximum.
                        mLabel.text = string.Format(mLabelFormat, mCurValue);
                        break;
                    case eLabelType.curValueAndMaxLife:
                        mLabel.text = string.Format(mLabelFormat, mCurValue, mMaxLife);
                        break;
                }
            }

        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = (int)Mathf.Lerp((float)from, (float)to, factor);
    }
}
