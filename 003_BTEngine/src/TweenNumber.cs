/*
 * Counts a label's number from from to to. Each frame it writes the interpolated value, truncated
 * to an integer, through sString.GetString.
 */
using UnityEngine;

//使用前提:text的文字只有一个数字
//在数字上 加减数字的动画，循环播放
public class TweenNumber : UITweener
{
    public UILabel uiLabel;
    public int from;
    public int to;

    public int value
    {
        get
        {
            if (uiLabel != null)
            {
                int sValue;

                // The getter reads the number back from the label, so it logs and returns 0
                // whenever the text is not a plain integer.
                if (int.TryParse(uiLabel.text, out sValue))
                {
                    return sValue;
                }
                else
                {
                    MyDebug.LogError("无法识别UILabel.text: " + uiLabel.text);
                    return 0;
                }
            }
            else
            {
                MyDebug.LogError("UILabel == null");
                return 0;
            }
        }
        set
        {
            if (uiLabel != null)
                uiLabel.text = sString.GetString(value);
        }
    }

    void Start()
    {
        if (uiLabel == null)
        {
            uiLabel = GetComponent<UILabel>();
        }

        if (uiLabel == null)
        {
            MyDebug.Log("无法获取能用的UILabel");
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = (int)Mathf.Lerp((float)from, (float)to, factor);

        // This check also reads the label back, so it fires whenever the written text does not
        // parse to the same integer.
        if (isFinished && (value != to))
        {
            MyDebug.LogError("value != to, value: " + value + "to: " + to);
        }
    }
}
