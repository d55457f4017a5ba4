/*
 * Animates a UILabel counting from one integer to another, paced so the run lasts between minTime
 * and maxTime seconds, and can show the net change in a second label. PlayValue sets up step and
 * interval, and Update advances the value. Once the target is reached the component's own tweeners
 * play, and selfAniFinished then hides the object and fires the callback.
 */
using UnityEngine;

public class NumrIncTo : MonoBehaviour {

	public int fr;
	public int to;

	public float interval = 0.03f;

	public float minTime = 1f;
	public float maxTime = 1.5f;

	private float step = 1f;
	private float realInterval = 0.03f;

	public enum enIncreaseMode {
		afterbase,
		syncbase,
	}

	public UILabel lblValue;
	public UILabel lblIncreased;
	public enIncreaseMode increaseMode = enIncreaseMode.afterbase;

	public string formatString = "{0}";

	float curtm = 0;
	float curval = 0;
	float curvalIncreased = 0;

	/// <summary>
	/// Smallest start value across overlapping plays, with 0 meaning none; the net change shown is
	/// measured from it.
	/// </summary>
	int incMinFrom = 0;

	VoidDelegate onPlayFinish;

	public void PlayValue(int fromVal, int toVal, VoidDelegate callback) {

		if(fromVal.Equals(toVal)) {
			curval = to = fr = fromVal;
			if(lblValue != null) {
				lblValue.text = string.Format(formatString,  curval);
			}
			if(callback != null) {
				callback();
			}
			return;
		}

		onPlayFinish = callback;

		if(incMinFrom != 0) {
			incMinFrom = Mathf.Min(incMinFrom, fromVal);
		}else {
			incMinFrom = fromVal;
		}

		// Starts from the larger of the new start and the value still displayed, so a replay does
		// not jump the count back down.
		fr = Mathf.Max(fromVal, (int)curval);
		to = toVal;

		int absSub = to-fr;
		realInterval = interval;
		float totalUsedTime = Mathf.Abs(absSub)*interval;

		// Example: 0 to 100 with interval 0.03 would take 3 s, above maxTime 1.5, so realInterval
		// becomes 0.015; with fixedDeltaTime 0.02, step is about 1.33. Going 10 to 20 takes 0.3 s,
		// under minTime, so realInterval is 0.1 and step stays 1.
		if(totalUsedTime < minTime) {
			realInterval = minTime/absSub;
		}else if(totalUsedTime > maxTime) {
			realInterval = maxTime/absSub;
		}

		realInterval = Mathf.Abs(realInterval);

		if(realInterval < Time.fixedDeltaTime) {
			step = Time.fixedDeltaTime/realInterval;
		}else {
			step = 1f;
		}
		
		if(absSub < 0) {
			step = -Mathf.Abs(step);
		}

		curval = fr;
		if(lblIncreased != null) {
			lblIncreased.text = string.Empty;
		}
		if(lblValue != null) {
			lblValue.text = string.Empty;
		}
		this.gameObject.SetActive(true);
		
		// While a previous play's base is held, enabled tweeners are only reset; otherwise all of
		// them play backwards before the count starts.
		if(incMinFrom != 0) {
			PlayLabelTwn(this.gameObject, true, false);
		}else {
			PlayLabelTwn(this.gameObject, false, false);
		}
		
		curvalIncreased = to - fr;
		
		if(lblValue != null) {
			lblValue.text = string.Format(formatString, curval);
		}
	}

	// 返回是否开始播放了...
	private bool PlayLabelTwn(GameObject obj, bool bJustReset = false, bool bForward = true) {
		UITweener[] twners = obj.GetComponents<UITweener>();
		bool bPlayed = false;
		foreach(UITweener twn in twners) {
			if(!bJustReset || !twn.enabled) {
				twn.Play(bForward);
				twn.ResetToBeginning();
			}else {
				twn.ResetToBeginning();
			}
			bPlayed = true;
		}
		return bPlayed;
	}

	/// <summary>
	/// Backward tween finishes, such as the one PlayValue starts, do not end the play; a forward
	/// finish or a call with no object resets state and fires the callback.
	/// </summary>
	public void selfAniFinished(UnityEngine.Object obj = null) {

		if(obj == null || (obj as UITweener).direction == AnimationOrTween.Direction.Forward) {
			incMinFrom = 0;
			curval = 0;
			this.gameObject.SetActive(false);
			if(onPlayFinish != null) {
				onPlayFinish();
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if((int)curval == to) {
			return;
		}

		curtm += Time.deltaTime;
		if(curtm >= realInterval)
		{
			curval += step;

			if(step > 0) {
				curval = Mathf.Min(curval, to);
			} else {
				curval = Mathf.Max(curval, to);
			}

			// In syncbase mode curvalIncreased counts toward zero as the value moves and is
			// clamped there; the sign of to - incMinFrom picks the green plus or the red format.
			if(increaseMode == enIncreaseMode.syncbase) {
				curvalIncreased -= step;

				if(step > 0) {
					if(curvalIncreased < 0) {
						curvalIncreased = 0;
					}
				}else {
					if(curvalIncreased > 0) {
						curvalIncreased = 0;
					}
				}

				int incSub = to - incMinFrom;
				
				if(incSub > 0) {
					lblIncreased.text = string.Format("[00f000]+{0}[-]",Mathf.FloorToInt(curvalIncreased));
				}else {
					lblIncreased.text = string.Format("[f00000]{0}[-]",Mathf.FloorToInt(curvalIncreased));
				}
			}

			curtm = 0;

			int viewVal = (int)curval;

			if((int)curval == to)
			{
				// In afterbase mode the whole net change from incMinFrom is shown only once the
				// target is reached.
				if(lblIncreased != null && increaseMode == enIncreaseMode.afterbase) {
					int sub1 = to - incMinFrom;

					if(sub1 > 0) {
						lblIncreased.text = string.Format("[00f000]+{0}[-]", sub1);
					}else {
						lblIncreased.text = string.Format("[f00000]{0}[-]", sub1);
					}

					PlayLabelTwn(lblIncreased.gameObject);
				}
				lblValue.text = string.Format(formatString, to);
				PlayLabelTwn(lblValue.gameObject);

				// Without tweeners on this object, finishing is done directly here.
				if(!PlayLabelTwn(this.gameObject)) {
					selfAniFinished();
				}
			}
			else
			{
				// Padded to the target's digit count, e.g. a target of 100 shows 7 as "  7".
				lblValue.text = string.Format(formatString, viewVal.ToString().PadLeft(to.ToString().Length));
			}
		}
	}
	
}
