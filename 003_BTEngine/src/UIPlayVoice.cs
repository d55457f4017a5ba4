/*
 * Forwards a group index and an audio ID to the static onPlay handler, doing nothing when no
 * handler is set.
 */
using UnityEngine;

public class UIPlayVoice : MonoBehaviour 
{
    public static VoidIntStringDelegate onPlay;

    public string audioID;
    public int groudIndex = -1;

    public void Play()
    {
        if (onPlay != null)
        {
            onPlay(groudIndex, audioID);
        }
    }

    /// <summary>
    /// 提供给Unity事件调用.
    /// </summary>
    public void PlayInAudioID(int groudIndex, string audioID)
    {
        // Uses the parameters, which hide the fields of the same names, so the fields play no part
        // in this call.
        if (onPlay != null)
        {
            onPlay(groudIndex, audioID);
        }
    }
}
