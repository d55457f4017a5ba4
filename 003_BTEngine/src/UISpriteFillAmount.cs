/*
 * Animates a fill sprite and its label toward a target value. mMinValue is the shown value and
 * mCurValue the target. The setters enable the component, and Update then moves the shown value by
 * mSpdValue each frame until it reaches the target and disables itself. The fill is always the
 * shown value divided by mMaxValue.
 */
using UnityEngine;

public class UISpriteFillAmount : MonoBehaviour 
{
	#region =========================================数据=========================================
	public UILabel mMaxTxt = null;
	public UILabel mMinTxt = null;
	public UISprite mUISprite_FillAmount = null;					// 图片
	
	public	float			mMinValue	= 0;						// mUISprite_FillAmount 的当前值
	public	float			mMaxValue	= 100f;						// mUISprite_FillAmount 的最大值
	public	float			mCurValue	= 50f;						// mUISprite_FillAmount 的终值
	public	float			mSpdValue	= 1f;						// mUISprite_FillAmount 的速度值
	#endregion
	
	#region =========================================成员方法=========================================
	
//	对外调用
	public void SetMaxValue(float _value) // 头显如果经验是0显示为0.0001
	{
		// Zero becomes 0.0001 so the fill division never divides by zero.
		mMaxValue = _value == 0 ? 0.0001f : _value;
		if (mMaxTxt != null) {
			mMaxTxt.text = sString.Parse( (int)mMaxValue );
		}
	}
	
	public void SetCurValue(float _value) // 如果为零 0/10 相当于不用更新；
	{
		if ( gameObject != null )
		{
			mCurValue = _value;
			enabled = true;
		}
	}
	
	public void SetMinValue(float _value)
	{
		mMinValue = _value;
		enabled = true;
		if ( mMinTxt != null )
		{
			mMinTxt.text = sString.Parse( (int)mMinValue ); 
		}
	}
	
	public void SetAllValue(float _value)
	{
		// Shows a full bar with all three values equal and no animation.
		mCurValue = mMinValue = mMaxValue = _value == 0 ? 0.0001f : _value; // 如果为零填0.0001
		if (mUISprite_FillAmount != null)
        {
            mUISprite_FillAmount.fillAmount = 1;
        }
		
		if (mMinTxt != null)
		{
			mMinTxt.text = sString.Parse((int)mMinValue); 
		}
		if ( mMaxTxt != null )
		{
			mMaxTxt.text = sString.Parse( (int)mMaxValue );
		}
		enabled = false;
	}
	
	// 设置为经验不显示动态效果 的情况
	public void SetMinAndCurValue(float _value )
	{
		// Jumps straight to the value and stops any running animation.
		mCurValue = mMinValue = _value;
		enabled = false;
		if ( mMinTxt != null )
		{
			mMinTxt.text = sString.Parse( (int)mMinValue ); 
		}
		if (mUISprite_FillAmount != null)
		{
			mUISprite_FillAmount.fillAmount = mMinValue / mMaxValue;
		}
	}
	
	void Update () // 动态效果
	{
		if( mMinValue < mCurValue )
		{
			// The step is per frame, not per second. Example: shown 10, target 12.5 and speed 1
			// give 11, then 12, then 13, which is clamped to 12.5, and the component disables.
			mMinValue += mSpdValue;
			if ( mMinValue >= mCurValue )
			{
				mMinValue = mCurValue;
				enabled = false;
			}
		}
		else if( mMinValue > mCurValue )
		{
			mMinValue -= mSpdValue;
			if ( mMinValue <= mCurValue )
			{
				mMinValue = mCurValue;
				enabled = false;
			}
		}
		else
		{
			enabled = false;
		}
		
		if (mUISprite_FillAmount != null)
		{
			mUISprite_FillAmount.fillAmount = mMinValue / mMaxValue;
		}
		
		if ( mMinTxt != null )
		{
			mMinTxt.text = sString.Parse( (int)mMinValue ); 
		}
	}
	
	
	
	#endregion
}
