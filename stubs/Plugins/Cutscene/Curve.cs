// Stand-in for the cutscene timeline plug-in's Curve: a path through its child transforms, in order.
using UnityEngine;

public class Curve : MonoBehaviour
{
    public Vector3 GetPosition(float t)
    {
        int count = transform.childCount;
        if (count < 2)
        {
            return count == 1 ? transform.GetChild(0).position : transform.position;
        }
        float f = Mathf.Clamp01(t) * (count - 1);
        int i = Mathf.Min((int)f, count - 2);
        return Vector3.Lerp(transform.GetChild(i).position, transform.GetChild(i + 1).position, f - i);
    }
}
