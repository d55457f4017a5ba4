/*
 * Each time the object is enabled, this restarts every active NGUI tween on the object and its
 * children from the beginning and plays it forward.
 */
using UnityEngine;

public class TweenAutoPlayer : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        UITweener[] tweens = GetComponentsInChildren<UITweener>();
        foreach (UITweener t in tweens)
        {
            t.ResetToBeginning();
            t.Play(true);
        }
    }
}
