/*
 * Typewriter effect that reveals mOriginalText on mLabel, one prefix at a time.
 */
using UnityEngine;

public class TweenLabel : UITweener
{
	public string mOriginalText = null;
	public UILabel mLabel;
	
	public void ResetPlayForward( string str )
	{
		mOriginalText = str;
		mLabel.text = "";
		ResetToBeginning();
		enabled = true;
	}	
	
	protected override void OnUpdate (float factor, bool isFinished) 
	{
		// The shown length is the text length times factor, rounded, so "Hello" at factor 0.4
		// shows "He". factor must stay within 0..1, or Substring throws.
		mLabel.text = mOriginalText.Substring(0, Mathf.RoundToInt(mOriginalText.Length * factor));
	}
	
	public override void ResetValue()
	{
		base.ResetValue();
		mOriginalText = mLabel.text;
		mLabel.text = "";
	}
	
	protected override void Reset ()
	{
		base.Reset();
		mLabel = GetComponent<UILabel>();
		if( mLabel != null )
		{
			mOriginalText = mLabel.text;
		}
	}	
}
