/*
 * Hands this component and a transform to a static handler shared by all instances; without a
 * handler nothing happens.
 */
using UnityEngine;

/// <summary>
/// use for UIButton click show effect
/// </summary>
public class UIPlayEffect : MonoBehaviour 
{
    public static TemplateVoidDelegate<UIPlayEffect, Transform> onPlayPosition;
	public string effectID;

    public void PlayPosition(Transform trans)
    {
        if (onPlayPosition != null)
        {
            onPlayPosition.Invoke(this, trans);
        }
    }
}
