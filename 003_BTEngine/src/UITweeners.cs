/*
 * Drives every UITweener in mUITweener as one group. When the array is null or empty, it is filled
 * from this GameObject's own UITweener components. Each method loops over the whole set in
 * reverse, so one call starts, reverses, resets, stops or re-values them all together.
 */
using UnityEngine;

public class UITweeners : MonoBehaviour
{
	public UITweener[] mUITweener;

	public void Begins()
	{
		if ( mUITweener == null || mUITweener.Length == 0 ) mUITweener = GetComponents<UITweener>();

		for(int i = mUITweener.Length - 1; i >= 0; --i){
			mUITweener[i].Play(true);
		}
	}

	public void Plays(bool forward)
	{
        if (mUITweener == null || mUITweener.Length == 0) mUITweener = GetComponents<UITweener>();

		for(int i = mUITweener.Length - 1; i >= 0; --i){
			mUITweener[i].Play(forward);
		}	
	}

	/// <summary>
	/// 所有的Tweener重置到开始,启用并且向前执行
	/// </summary>
	public void ResetToPlayForwards()
    {
		if ( mUITweener == null || mUITweener.Length == 0 ) mUITweener = GetComponents<UITweener>();

		for(int i = mUITweener.Length - 1; i >= 0; --i){
            mUITweener[i].ResetToBeginning();
            mUITweener[i].enabled = true;
		}
	}

	public void PlayForwards()
    {
        Plays(true);
	}
	
	public void PlayReverses()
    {
		Plays(false);
	}

    public void Stops()
    {
        if (mUITweener == null || mUITweener.Length == 0) mUITweener = GetComponents<UITweener>();

		for(int i = mUITweener.Length - 1; i >= 0; --i){
			mUITweener[i].enabled = false;
		}
    }

    public void ResetValues()
    {
		if ( mUITweener == null || mUITweener.Length == 0 ) mUITweener = GetComponents<UITweener>();

        for (int i = mUITweener.Length - 1; i >= 0; --i)
        {
            mUITweener[i].ResetValue();
        }
    }

    /// <summary>
    /// Returns the tweener with the largest delay plus duration, which is the one that finishes
    /// last. With 0.2+0.3 against 0.4+0 the first wins, and a tie keeps the earlier one. It reads
    /// the array as it stands and does not fall back to GetComponents like the other methods.
    /// </summary>
    public UITweener timeMaxUITweener
    {
        get
        {
            int len = mUITweener.Length;
            if (len == 0) return null;
            UITweener mu = mUITweener[0];
            for (int i = 1; i < len; ++i)
            {
                if (mu.duration + mu.delay < mUITweener[i].duration + mUITweener[i].delay)
                    mu = mUITweener[i];
            }
            return mu;
        }
    }

}
