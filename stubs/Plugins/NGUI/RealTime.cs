// Stand-in for NGUI 3's RealTime: time that ignores Time.timeScale.
using UnityEngine;

public class RealTime
{
    public static float time { get { return Time.unscaledTime; } }

    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
