// Stand-in for NGUI 3's SpringPosition: moves its object toward a target a little each frame, then calls onFinished.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public bool worldSpace = false;
    public bool ignoreTimeScale = false;
    public OnFinished onFinished;

    void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        Vector3 pos = worldSpace ? transform.position : transform.localPosition;
        // Closes the fraction 1 - e^(-strength * delta) of the remaining distance.
        pos = Vector3.Lerp(pos, target, 1f - Mathf.Exp(-strength * delta));
        bool done = (pos - target).sqrMagnitude < 0.01f;
        if (done)
        {
            pos = target;
        }
        if (worldSpace) transform.position = pos;
        else transform.localPosition = pos;

        if (done)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}
