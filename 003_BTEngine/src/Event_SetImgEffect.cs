/*
 * Shows a filled sprite whose fill amount tweens from startValue to endValue over duration, then
 * hides it after shoTime seconds. PlayImgEffect calls SetImgEffect. SetImgEffect caches the effect
 * transform, configures the sprite and tween, and schedules PlayEnd.
 */
using UnityEngine;

[CutsceneEventOverrideName("Set ImgEffect")]
[AddComponentMenu("Cutscene/Events/Set ImgEffect")]
public class Event_SetImgEffect : CutsceneEvent
{
    public string spriteName = string.Empty;
    public float duration = 1f;
    public bool isLeft;
    public float startValue;
    public float endValue;
    public float shoTime = 2f;
    public FillDirection fillDir;
    public Vector3 mPosition = Vector3.zero;
    private Transform tmpImgEffect;
    /// <summary>
    /// The members are listed in the same order as UIBasicSprite.FillDirection because the cast
    /// below carries over only the numeric value.
    /// </summary>
    public enum FillDirection
    {
        Horizontal,
        Vertical,
        Radial90,
        Radial180,
        Radial360
    }
    private void SetImgEffect()
    {
        if (tmpImgEffect == null)
        {
            tmpImgEffect = StoryLinePrefab.instance.GetImgEffectList();
            tmpImgEffect.gameObject.SetActive(true);
            tmpImgEffect.localPosition = Vector3.zero;
        }
        UISprite tmpSprite = tmpImgEffect.GetComponent<UISprite>();
        if (tmpSprite != null)
        {
            tmpSprite.spriteName = spriteName;
            // The sprite type is forced to Filled so the fill direction and amount tween have an
            // effect.
            tmpSprite.type = UIBasicSprite.Type.Filled;
            tmpSprite.MakePixelPerfect();
            tmpSprite.fillDirection = (UIBasicSprite.FillDirection)fillDir;
            // invert flips the side the fill starts from.
            tmpSprite.invert = isLeft;
            TweenSpriteAmount upTween = tmpSprite.transform.GetComponent<TweenSpriteAmount>();
            if (upTween != null)
            {
                upTween.from = startValue;
                upTween.to = endValue;
                upTween.duration = duration;
                upTween.ResetToBeginning();
                upTween.Play();
                upTween.enabled = true;
            }
        }
        tmpImgEffect.localPosition = StoryLinePrefab.OffsetToPosition(mPosition);
        // Cancelling first makes a repeated play restart the shoTime countdown.
        CancelInvoke("PlayEnd");
        Invoke("PlayEnd", shoTime);
    }
    public void PlayImgEffect()
    {
        SetImgEffect();
    }

    private void PlayEnd()
    {
        // Only deactivates the effect; the cached transform is kept for the next play.
        tmpImgEffect.gameObject.SetActive(false);
    }
}
