/*
 * Moves the object's world position along mCurve as the tween advances, and disables itself if no
 * curve is set.
 */
using UnityEngine;

/// <summary>
/// Tween the object's position along a curve.
/// </summary>

public class TweenCurve : UITweener
{
	public Curve mCurve;
	
	protected override void OnUpdate (float factor, bool isFinished) 
	{
		if( mCurve == null )
		{
			enabled = false;
			return ;
		}
		transform.position = mCurve.GetPosition( factor );
	}
	
	public override void ResetValue()
	{
		base.ResetValue();
		if( mCurve != null )
			transform.position = mCurve.GetPosition(0);
	}
}
