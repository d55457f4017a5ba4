/*
 * Shows a subtitle panel taken from StoryLinePrefab. The label is filled from the
 * c_storyLineSubtitleText entry for idText when one exists, and otherwise from mText and
 * mfontSize. The panel closes after mShowTime seconds through an Invoke timer, or earlier on a
 * click when isClickTrigger is set. Closing hides the panel, may start the cutscene named by
 * mLastStory, and deactivates a linked audio object.
 */
using UnityEngine;

/// <summary>
/// 动画编辑器扩展
/// 设置字幕
/// </summary>
[AddComponentMenu("Cutscene/Events/Set Subtitle Tips")]
[CutsceneEventOverrideNameAttribute("Set Subtitle Tips")]
public class Event_SetSubtitleTips : CutsceneEvent
{
	public int idText = -1;
	public string mText = string.Empty;
	public int mfontSize = 20;
	public float mShowTime = 5f;
	public Vector3 mPosition = Vector3.zero;
	public bool isShowBack = true;
	public bool isShowEffect;
	public float fadeInTime;
	public int charsPerSecond = 20;
	public float delayOnPeriod;
	public float delayOnNewLine;
	public string mBackName = string.Empty;
	public string mLastStory = string.Empty;
	public bool isPlayAudioSource;
	public GameObject audioSourceObject;
	public bool isClickTrigger;

	/// <summary>
	/// Fetched from StoryLinePrefab once and reused on later plays by this component.
	/// </summary>
	private Transform tmpsubtitleTips;
	
	/// <summary>
	/// 显示字幕
	/// </summary>
	public void PlaySubtitleTips()
	{
		SetSubtitleTips();
	}

	private void SetSubtitleTips()
	{
		//加载资源
		if (tmpsubtitleTips == null)
		{
			if (StoryLinePrefab.instance != null)
			{
				tmpsubtitleTips = StoryLinePrefab.instance.GetSubtitleTips();
				tmpsubtitleTips.gameObject.SetActive(true);
				tmpsubtitleTips.localPosition = Vector3.zero;
				tmpsubtitleTips.localScale = Vector3.one;
			}
		}
		//再次判断
		if (tmpsubtitleTips == null)
		{
			return;
		}
		//设置字幕内容
		c_storyLineSubtitleText tmpSubtitleText = c_storyLineSubtitleText.GetThis(idText);
		if (tmpSubtitleText != null)
		{
			// Table values overwrite the serialized fields, so after one play the component keeps
			// the table's text and size.
			mText = tmpSubtitleText.dialogText;
			mfontSize = tmpSubtitleText.dialogSize;
		}
		UILabel mlabel = tmpsubtitleTips.FindChild("Text").GetComponent<UILabel>();
		mlabel.text = mText;
		mlabel.fontSize = mfontSize;
		TypewriterEffect typewriterEffect = mlabel.GetComponent<TypewriterEffect>();
		if (typewriterEffect == null)
		{
			typewriterEffect = mlabel.gameObject.AddComponent<TypewriterEffect>();
		}
		// The typewriter is added on first use and stays disabled unless isShowEffect; without the
		// effect the label is forced to opaque white.
		typewriterEffect.enabled = false;
		if (isShowEffect)
		{
			typewriterEffect.enabled = true;
			typewriterEffect.charsPerSecond = charsPerSecond;
			typewriterEffect.fadeInTime = fadeInTime;
			typewriterEffect.delayOnPeriod = delayOnPeriod;
			typewriterEffect.delayOnNewLine = delayOnNewLine;
			typewriterEffect.ResetToBeginning();
		}
		else
		{
			typewriterEffect.enabled = false;
			mlabel.color = new Color(1f, 1f, 1f, 1f);
		}
		//设置背景图片
		UISprite mSprite = tmpsubtitleTips.FindChild("btn_subtitleTips").GetComponent<UISprite>();
		mSprite.GetComponent<BoxCollider>().enabled = isClickTrigger;
		// Removing before adding keeps at most one handler from this component on the static click
		// event across repeated plays.
		StoryLinePrefab.OnClickStoryLineEvent -= this.OnButtonClick;
		if (isClickTrigger)
		{
			StoryLinePrefab.OnClickStoryLineEvent += this.OnButtonClick;
		}
		if (isShowBack)
		{
			if (!mBackName.Equals(string.Empty))
			{
				mSprite.color = new Color(1f, 1f, 1f, 1f);
				mSprite.spriteName = mBackName;
			}
			else
			{
				// With no sprite name the background is nearly transparent rather than hidden, so
				// its collider can still take clicks.
				mSprite.color = new Color(0f, 0f, 0f, 0.01f);
			}
		}
		else
		{
			mSprite.color = new Color(1f, 1f, 1f, 0.01f);
		}
		//设置时间
		CancelInvoke("OnShowTimeEndClick");
		Invoke("OnShowTimeEndClick", mShowTime);
	}
	
	private void OnShowTimeEndClick()
	{
		CancelInvoke("OnShowTimeEndClick");
		StoryLinePrefab.OnClickStoryLineEvent -= this.OnButtonClick;
		if (tmpsubtitleTips != null)
		{
			tmpsubtitleTips.gameObject.SetActive(false);
		}
		//播放下一个剧情
		if (!mLastStory.Equals(string.Empty))
		{
			StoryLinePrefab.instance.PlayCutscene(mLastStory);
		}
		//如果绑定的有声音，就停止播放
		if (audioSourceObject != null)
		{
			Event_AudioSource mAudio = audioSourceObject.GetComponent<Event_AudioSource>();
			if (mAudio != null)
			{
				mAudio.mGameObject.SetActive(false);
			}
		}
	}

	private void OnButtonClick(string str)
	{
		// Clicks on other story buttons are ignored; only names starting with btn_subtitleTips
		// close the panel early.
		if (!str.StartsWith("btn_subtitleTips"))
		{
			return;
		}
		OnShowTimeEndClick();
		StoryLinePrefab.OnClickStoryLineEvent -= this.OnButtonClick;
	}
}
