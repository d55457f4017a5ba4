/*
 * Shows cutscene speech bubbles, one per integer key in the static enemeyBubble map.
 * PlayBubbleTips reuses or creates the entry for a key, stores the text, time, position and
 * target, and calls SetBubbleTip. SetBubbleTip sizes the label and background from the text
 * length, fades the bubble out after the show time, and attaches a UILookAtTransform that follows
 * the target entity. ClearBubbleTips hides the bubble and drops its key.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 在剧情过程中设置气泡说话
/// </summary>
public class SetBubbleTips
{

	public static Dictionary<int, SetBubbleTips> enemeyBubble = new Dictionary<int, SetBubbleTips>();
	private Transform mTargetObject;
	private string mText = string.Empty;
	private float mShowTime;
	private Vector3 mPosition = Vector3.zero;
	private int mfontSize = 20;
	private int mfontLenght = 15;
	/// <summary>
	/// Characters per line used for sizing; with font size 20 a full line is 200 units wide.
	/// </summary>
	private int lineMaxLength = 10;
	private Transform tmpbubbleTips;

	public static void PlayBubbleTips(int key, string text, float showTime, Vector3 position, Transform targetObject)
	{
		SetBubbleTips mSetBubbleTips = null;
		if (!enemeyBubble.ContainsKey(key))
		{
			mSetBubbleTips = new SetBubbleTips();
		}
		else
		{
			mSetBubbleTips = enemeyBubble[key];
		}
		mSetBubbleTips.mText = text;
		mSetBubbleTips.mShowTime = showTime;
		mSetBubbleTips.mPosition = position;
		mSetBubbleTips.mTargetObject = targetObject;
		mSetBubbleTips.SetBubbleTip();
		enemeyBubble[key] = mSetBubbleTips;
	}

	public static void ClearBubbleTips(int key)
	{
		SetBubbleTips bubble = null;
		if (enemeyBubble.ContainsKey(key))
		{
			bubble = enemeyBubble[key];
		}
		if (bubble != null)
		{
			// The key is removed even when no panel was ever created for it.
			if (bubble.tmpbubbleTips == null)
			{
				MyDebug.LogWarning("发下时序问题, 剧情使用数据与剧情使用资源清除操作不匹配.. gameunit id: " + key);
			}
			else
			{
				bubble.tmpbubbleTips.gameObject.SetActive(false);
			}

			enemeyBubble.Remove(key);
		}
	}
	
	public void SetBubbleTip()
	{
		// A full line is used for 10 or more characters, otherwise one font size per character: 4
		// characters give 80, 25 give 200.
		int width = (mText.Length * 1f / lineMaxLength) >= 1f ? lineMaxLength * mfontSize : (mText.Length % lineMaxLength) * mfontSize;
		int height = 0;
		// Lines round up: 25 characters give 3 lines (60), exactly 20 give 2 (40), and up to 10
		// give one line (20).
		if ((mText.Length * 1f / lineMaxLength) > 1f)
		{
			if ((mText.Length % lineMaxLength) == 0)
			{
				height = (mText.Length / lineMaxLength) * mfontSize;
			}
			else
			{
				height = (mText.Length / lineMaxLength + 1) * mfontSize;
			}
		}
		else
		{
			height = mfontSize;
		}
		
		//跳出页面
		if (tmpbubbleTips == null)
		{
			// The panel is fetched once per entry and parented under StoryLinePrefab; later plays
			// for the same key reuse it.
			tmpbubbleTips = StoryLinePrefab.instance.GetBubbleTips();
			tmpbubbleTips.transform.parent = StoryLinePrefab.instance.transform;
			tmpbubbleTips.localScale = Vector3.one;
		}
		tmpbubbleTips.gameObject.SetActive(true);
		tmpbubbleTips.position = mPosition;
		//设置文本内容
		UILabel mzLable = tmpbubbleTips.FindChild("text").GetComponent<UILabel>();
		mzLable.text = mText;
		mzLable.width = width;
		mzLable.height = height;
		mzLable.fontSize = mfontSize;

		//设置背景大小
		UISprite mzSprite = tmpbubbleTips.FindChild("background").GetComponent<UISprite>();
		// Adds 20 units of padding, so a 200 by 60 label gets a 220 by 80 background.
		mzSprite.width = width + 20;
		mzSprite.height = height + 20;

		//设置消失时间
		TweenAlpha tweenAlpha = tmpbubbleTips.GetComponent<TweenAlpha>();
		if (tweenAlpha != null)
		{
			// Replacing the finish list on each play drops callbacks from earlier plays; the fade
			// from 1 to 0 starts after mShowTime seconds.
			List<EventDelegate> overEvent = new List<EventDelegate>();
			EventDelegate eventDelegate = new EventDelegate();
			eventDelegate.target = tweenAlpha;
			eventDelegate.methodName = "OnActiveEnd";
			overEvent.Add(eventDelegate);
			tweenAlpha.onFinished = overEvent;
			tweenAlpha.delay = mShowTime;
			tweenAlpha.from = 1f;
			tweenAlpha.to = 0f;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.enabled = true;
			tweenAlpha.Play(true);
		}
		
		//设置位置
		GameObject tmpObject = mTargetObject != null ? mTargetObject.gameObject : null;
		if (tmpObject == null)
		{
			Debug.Log(string.Format("bubbleTips not find mTarget"));
			return;
		}
        UILookAtTransform UILookAtTransform = tmpbubbleTips.GetComponent<UILookAtTransform>();
		if (UILookAtTransform == null)
		{
            UILookAtTransform = tmpbubbleTips.gameObject.AddComponent<UILookAtTransform>();
		}
		Camera cameraUI = null;
		// Stops at the first enabled camera tagged StoryLineCamera; if none is enabled, the last
		// one checked is kept.
		GameObject[] gameObjectArray = GameObject.FindGameObjectsWithTag("StoryLineCamera");
		if (gameObjectArray != null)
		{
			if (gameObjectArray.Length > 0)
			{
				for (int i = 0, max = gameObjectArray.Length; i < max; ++i)
				{
					cameraUI = gameObjectArray[i].GetComponent<Camera>();
					if (cameraUI.enabled)
						break;
				}
			}
		}
        // The target must carry an EntityController, whose character transform and skinned mesh
        // renderer are passed to DoLookAt with mPosition.
        EntityController mEntityController = tmpObject.GetComponent<EntityController>();
        UILookAtTransform.DoLookAt(mEntityController.characterTrans, mEntityController.skinMeshRenderer, mPosition, null);
	}
}
