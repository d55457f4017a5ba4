/*
 * Shows a speech-bubble label over a scene object during a cutscene. PlayBubbleTips calls
 * SetBubbleTips. That method sizes the label and its background from the text length and takes the
 * bubble transform from StoryLinePrefab.instance on first use, then keeps it. It can restart a
 * typewriter reveal and arms an alpha fade that starts after mShowTime. Last, it attaches a
 * UILookAtTransform that follows the target object as seen through an enabled story-line camera.
 */
using UnityEngine;
using System.Collections.Generic;

[CutsceneEventOverrideName("Set Buttle Tips")]
[AddComponentMenu("Cutscene/Events/Set Buttle Tips")]
public class Event_SetBubbleTips : CutsceneEvent
{
    public string mText = string.Empty;
    public int charsPerSecond = 20;
    public Vector3 mPosition = Vector3.zero;
    public bool isShowEffect;
    public float fadeInTime;
    public float delayOnPeriod;  
    public float delayOnNewLine;
    public bool isGameObject;
    public Transform mTargetObject;
    public string mTargetObjectName = string.Empty;
    public int mfontSize = 20;
    public float mShowTime;
    public int mfontLenght = 15;
    private Transform tmpbubbleTips;
    public bool isPlayAudioSource;
    public GameObject audioSourceObject;

    private int lineMaxLength = 10;

    public void PlayBubbleTips()
    {
        SetBubbleTips();
    }

    private void SetBubbleTips()
    {
        //算出总共宽度,算出总共高度
        //总字数/换行字数 = 行数 总字数 % 换行 * 字体大小
        int mwidth = mText.Length * 1.0f / lineMaxLength >= 1 ? lineMaxLength * mfontSize : mText.Length % lineMaxLength * mfontSize;
        int mheight = 0;
        // Height is rows times font size, where rows is length divided by lineMaxLength, rounded
        // up. It is used only past one full line: 25 chars gives 3 rows (60) and 20 chars gives 2
        // rows (40). Anything of 10 chars or fewer is one row (20).
        if (mText.Length * 1.0f / lineMaxLength > 1)
        {
            if ((mText.Length % lineMaxLength) == 0)
            {
                mheight = mText.Length / lineMaxLength * mfontSize;
            }
            else
            {
                mheight = (mText.Length / lineMaxLength + 1) * mfontSize;
            }
        }
        else
        {
            mheight = mfontSize;
        }

        // The bubble is fetched and set up only once. Later plays reuse the cached transform and
        // only reposition and refill it.
        if (tmpbubbleTips == null)
        {
            tmpbubbleTips = StoryLinePrefab.instance.GetBubbleTips();
            tmpbubbleTips.parent = StoryLinePrefab.instance.transform;
            tmpbubbleTips.localScale = Vector3.one;
            tmpbubbleTips.gameObject.SetActive(true);
        }

        tmpbubbleTips.position = mPosition;
        UILabel tmpLable = tmpbubbleTips.FindChild("text").GetComponent<UILabel>();
        tmpLable.text = mText;
        tmpLable.width = mwidth;
        tmpLable.height = mheight;
        tmpLable.fontSize = mfontSize;

        if (isShowEffect)
        {
            TypewriterEffect xx = tmpLable.GetComponent<TypewriterEffect>();
            if (xx == null)
            {
                xx = tmpLable.gameObject.AddComponent<TypewriterEffect>();
            }
            xx.charsPerSecond = charsPerSecond;
            xx.fadeInTime = fadeInTime;
            xx.delayOnPeriod = delayOnPeriod;
            xx.delayOnNewLine = delayOnNewLine;
            xx.ResetToBeginning();
        }

        UISprite bgsprite = tmpbubbleTips.FindChild("background").GetComponent<UISprite>();
        // The background is 20 units larger than the label in each dimension, so it frames the
        // text.
        bgsprite.width = mwidth + 20;
        bgsprite.height = mheight + 20;
        TweenAlpha tweener = tmpbubbleTips.GetComponent<TweenAlpha>();
        if (tweener != null)
        {
            // The onFinished list is replaced on each play rather than appended, so repeated plays
            // never stack OnActiveEnd callbacks. The delay keeps the bubble fully opaque for
            // mShowTime before it fades from 1 to 0.
            List<EventDelegate> list = new List<EventDelegate>();
            EventDelegate tmpEvent = new EventDelegate();
            tmpEvent.target = tweener;
            tmpEvent.methodName = "OnActiveEnd";
            list.Add(tmpEvent);
            tweener.onFinished = list;
            tweener.delay = mShowTime;
            tweener.from = 1.0f;
            tweener.to = 0.0f;
            tweener.ResetToBeginning();
            tweener.enabled = true;
            tweener.Play(true);
        }

        GameObject mObject = null;
        // isGameObject selects a lookup by name in the scene. Otherwise the mTargetObject
        // reference set in the inspector is used.
        if (isGameObject)
        {
            mObject = GameObject.Find(mTargetObjectName);
        }
        else
        {
            mObject = mTargetObject.gameObject;
        }

        // With no target, the method returns before the look-at is attached, so the bubble stays
        // at mPosition.
        if (mObject == null)
        {
            Debug.Log(string.Format("bubbleTips not find {0}", mTargetObjectName));
            return;
        }

        UILookAtTransform tmpLookAt = tmpbubbleTips.GetComponent<UILookAtTransform>();
        if (tmpLookAt == null)
        {
            tmpLookAt = tmpbubbleTips.gameObject.AddComponent<UILookAtTransform>();
        }
        Camera tmpLookAtCamera = null;
        // Takes the first enabled camera among objects tagged StoryLineCamera. If none is enabled,
        // the last one checked is used, and if there are no tagged objects the camera stays null.
        GameObject[] pun = GameObject.FindGameObjectsWithTag("StoryLineCamera");
        if(pun!= null && pun.Length>0)
        {
            for(int i=0,max=pun.Length;i<max;i++)
            {
                tmpLookAtCamera = pun[i].GetComponent<Camera>();
                if(tmpLookAtCamera.enabled)
                {
                    break;
                }
            }
        }
        // The bubble follows the target at a fixed offset of 0.6 units on Y.
        tmpLookAt.DoLookAtByTrans(mObject.transform, null, new Vector3(0, 0.6f, 0), tmpLookAtCamera);
    }
}
