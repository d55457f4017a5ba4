/*
 * Slides two bars, upSprite and buttonSprite, from start to end Y offsets, holds them for showTime
 * seconds, then plays them back and hides the container. PlayCompressEffect calls SetCompress,
 * which sets the tweens and schedules EndTweener. EndTweener swaps each tween's from and to to
 * reverse it, then schedules TweenerFinished after the tween's duration.
 */
using UnityEngine;

[CutsceneEventOverrideName("Set Compress Effect")]
[AddComponentMenu("Cutscene/Events/Set Compress Effect")]
public class Event_SetCompressEffect : CutsceneEvent
{
    public float upStartPositionY;
    public float upEndPositionY;
    public float downStartPositionY;
    public float downEndPositionY;
    private Transform tmpCompressTips;
    public float showTime = 3f;

    public void PlayCompressEffect()
    {
        SetCompress();
    }

    private void SetCompress()
    {
        if (tmpCompressTips == null)
        {
            tmpCompressTips = StoryLinePrefab.instance.GetCompressEffect();
        }
        tmpCompressTips.gameObject.SetActive(true);

        // Only Y is configured and X and Z stay 0. Each point goes through
        // StoryLinePrefab.OffsetToPosition before it is used as a local position.
        Vector3 upstart = new Vector3(0f,upStartPositionY,0f);
        upstart = StoryLinePrefab.OffsetToPosition(upstart);
        Vector3 upend = new Vector3(0f,upEndPositionY,0f);
        upend = StoryLinePrefab.OffsetToPosition(upend);
        Vector3 downstart = new Vector3(0f,downStartPositionY,0f);
        downstart = StoryLinePrefab.OffsetToPosition(downstart);
        Vector3 downend = new Vector3(0f,downEndPositionY,0f);
        downend = StoryLinePrefab.OffsetToPosition(downend);

        Transform tmpup = tmpCompressTips.FindChild("upSprite");
        // Snapping to the start point before the tween keeps the first frame from jumping.
        tmpup.transform.localPosition = upstart;
        TweenPosition upTween = null;
        upTween = tmpup.GetComponent<TweenPosition>();
        if (upTween != null)
        {
            upTween.from = upstart;
            upTween.to = upend;
            upTween.ResetToBeginning();
            upTween.enabled = true;
            upTween.Play(true);
        }

        Transform tmpdown = tmpCompressTips.FindChild("buttonSprite");
        tmpdown.transform.localPosition = downstart;
        // The same variable now holds the lower bar's tween.
        upTween = tmpdown.GetComponent<TweenPosition>();
        if (upTween != null)
        {
            upTween.from = downstart;
            upTween.to = downend;
            upTween.ResetToBeginning();
            upTween.enabled = true;
            upTween.Play(true);
        }

        // Cancelling before scheduling makes a repeated play restart the hold time instead of
        // closing early.
        CancelInvoke("EndTweener");
        Invoke("EndTweener", showTime);
    }

    public void EndTweener()
    {
        if (tmpCompressTips == null)
            return;

        TweenPosition upTween = null;
        upTween = tmpCompressTips.FindChild("upSprite").GetComponent<TweenPosition>();
        if (upTween != null)
        {
            // Swapping ends reverses the slide. A tween that ran upstart to upend now runs upend
            // to upstart, so the bar returns to its start offset.
            Vector3 tmp = upTween.from;
            upTween.from = upTween.to;
            upTween.to = tmp;
            upTween.ResetToBeginning();
            upTween.enabled = true;
            upTween.Play(true);
        }

        upTween = tmpCompressTips.FindChild("buttonSprite").GetComponent<TweenPosition>();
        if (upTween != null)
        {
            Vector3 tmp = upTween.from;
            upTween.from = upTween.to;
            upTween.to = tmp;
            upTween.ResetToBeginning();
            upTween.enabled = true;
            upTween.Play(true);
        }

        // Here upTween is the lower bar's tween, so the hide is timed by its duration. If the
        // lower bar has no tween, this path never hides the container.
        if (upTween != null)
        {
            base.CancelInvoke("TweenerFinished");
            base.Invoke("TweenerFinished", upTween.duration);
        }
    }

    /// <summary>
    /// Only deactivates the container; the cached transform is reused on the next play.
    /// </summary>
    private void TweenerFinished()
    {
        tmpCompressTips.gameObject.SetActive(false);
    }
}
