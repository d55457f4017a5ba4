/*
 * Steps a label through mStringArray as the tween advances, showing one entry at a time.
 */
using UnityEngine;

//[字符串列表]动画
public class TweenString : UITweener
{
    public string[] mStringArray = null;
    public UILabel mLabel;

    public string value
    {
        get
        {
            return mLabel.text;
        }
        set
        {
            mLabel.text = value;
        }
    }

    public void ResetPlayForward(string[] strArray)
    {
        mStringArray = strArray;
        mLabel.text = "";
        ResetToBeginning();
        enabled = true;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Example: 4 strings at factor 0.3 give round(3 × 0.3) = round(0.9), so index 1. An empty
        // array, or a curve outside 0..1, gives an index out of range, and the label is cleared.
        int index=  Mathf.RoundToInt((mStringArray.Length - 1) * factor);

        //保护代码
        if (index < 0 || index >= mStringArray.Length)
        {
            MyDebug.LogErrorFormat("持续播放动画, 发现下标越界index:{0}, 请检查输入的字符串数组内容或动画曲线", index);
            value = "";
            return;
        }

        value = mStringArray[index];
    }

    public override void ResetValue()
    {
        base.ResetValue();
        value = "";
    }

    void Reset()
    {
        mLabel = GetComponent<UILabel>();
    }
}
