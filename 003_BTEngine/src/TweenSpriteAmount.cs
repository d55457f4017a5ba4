/*
 * Tweens a UISprite's fillAmount between from and to, using the sprite on this object.
 */
using UnityEngine;

/// <summary>
/// Tween a sprite's fill amount.
/// </summary>

public class TweenSpriteAmount : TweenTemplate<float>
{
    UISprite mSprite = null;

    public override float value
    {
        get
        {
            if (mSprite == null)
                mSprite = GetComponent<UISprite>();

            if (mSprite == null)
                return 0;

            return mSprite.fillAmount;
        }
        set
        {
            if (mSprite == null)
                mSprite = GetComponent<UISprite>();

            if (mSprite == null)
                return;

            mSprite.fillAmount = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}
