/*
 * Provides small actions on its own GameObject for event lists to call: show, hide, destroy,
 * re-show, and a delayed reset of local position, rotation, scale and UIRect alpha.
 */
using UnityEngine;

public class UIEventDelegate : MonoBehaviour
{
    public void SetGameObjectShow()
    {
        gameObject.SetActive(true);
    }

    public void SetGameObjectHide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 若已显示, 则隐藏后重新显示
    /// </summary>
    public void TryRefreshShow()
    {
        if (gameObject.activeSelf)
        {
            // Turning the object off and on again makes Unity run OnDisable and OnEnable on its
            // components; an inactive object stays hidden.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
    }

    public void SetDestroy()
    {
        // Unity destroys the object at the end of the current frame, not immediately.
        Destroy(gameObject);
    }

    void RestLocalPosition_Rotate_localScale()
    {
        Transform trans = transform;
        trans.localPosition = Vector3.zero;
        trans.localEulerAngles = Vector3.zero;
        trans.localScale = Vector3.one;
    }

    public void DelayRestLocalPosition_Rotate_localScale_UIRectAlpha()
    {
        // Scheduled 0.01s later through TimeManager instead of running immediately; the callback
        // returns -1, like the other single-run callbacks here.
        TimeManager.Begin(0.01f, OnRestLocalPosition_Rotate_localScale_UIRectAlpha);
    }

    float OnRestLocalPosition_Rotate_localScale_UIRectAlpha()
    {
        RestLocalPosition_Rotate_localScale();
        var uiRect = GetComponent<UIRect>();
        if (uiRect != null)
        {
            uiRect.alpha = 1f;
        }
        return -1;
    }
}
