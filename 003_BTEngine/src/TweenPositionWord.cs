/*
 * Tweens the object's world-space position, not its local position, in a straight line from from
 * to to. The transform is cached on first use.
 */
using UnityEngine;

public class TweenPositionWord : TweenTemplate<Vector3>
{
    private Transform mTransform;

    public override Vector3 value
    {
        get
        {
            if (mTransform == null)
                mTransform = transform;

            return mTransform.position;
        }
        set
        {
            if (mTransform == null)
                mTransform = transform;

            mTransform.position = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Vector3.Lerp(from, to, factor);
    }
}
