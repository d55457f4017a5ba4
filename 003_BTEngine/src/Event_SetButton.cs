/*
 * Shows a skip-story button during a cutscene. A click on it can start the cutscene named in
 * mLastCutscene through SysOpenCallEvent.PlayEffectCall. PlayButton shows the button one second
 * later through ShowPlayButton. ShowPlayButton caches the button, sets its localized label and
 * offset position, and subscribes to the shared static click event.
 */
using UnityEngine;

[CutsceneEventOverrideName("Set Buttle")]
[AddComponentMenu("Cutscene/Events/Set Buttle")]
public class Event_SetButton : CutsceneEvent
{
    public string mText = "跳过剧情";
    public Vector3 mPosition = new Vector3(0.1f, 0.1f, 0f);

    public string mLastCutscene = string.Empty;
    private Transform tmpButtonTips;

    public void PlayButton()
    {
        // Cancelling first makes a repeated call restart the one-second delay instead of queueing
        // several shows.
        base.CancelInvoke("ShowPlayButton");
        Invoke("ShowPlayButton", 1.0f);
    }

    public void ShowPlayButton()
    {
        if (tmpButtonTips == null)
        {
            tmpButtonTips = StoryLinePrefab.instance.GetButton();
            tmpButtonTips.gameObject.SetActive(true);
            tmpButtonTips.localPosition = Vector3.zero;
        }

        UILabel lb = tmpButtonTips.FindChild("button_skip")
            .GetComponent<UILabel>();
        lb.text = c_init_info.GetValue("cstr_skipStory", "Skip");
        tmpButtonTips.localPosition = StoryLinePrefab.OffsetToPosition(mPosition);
        
        // Removing before adding keeps exactly one subscription however many times the button is
        // shown.
        StoryLinePrefab.OnClickStoryLineEvent -= OnButtonClick;
        StoryLinePrefab.OnClickStoryLineEvent += OnButtonClick;
    }

    private void OnDestroy()
    {
        // The event is static, so without this it would keep calling a destroyed component.
        StoryLinePrefab.OnClickStoryLineEvent -= OnButtonClick;
    }

    public void OnButtonClick(string surStr)
    {
        // All story-line clicks come through one event; only names starting with this prefix are
        // handled here. The handler unsubscribes first, so it reacts once per show.
        if (!surStr.StartsWith("btn_stopStoryLine"))
            return;
        StoryLinePrefab.OnClickStoryLineEvent -= OnButtonClick;
        if (!mLastCutscene.Equals(string.Empty))
        {
            if (SysOpenCallEvent.PlayEffectCall != null)
            {
                SysOpenCallEvent.PlayEffectCall(mLastCutscene);
            }
        }
    }
}
