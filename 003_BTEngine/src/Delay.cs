/*
 * Hides its whole object hierarchy on Start, then shows it again after delayTime seconds through
 * Invoke.
 */
using UnityEngine;

/// <summary>
/// 用来控制特效而设定怪物延迟出现
/// </summary>
public class Delay : MonoBehaviour {

    public float delayTime = 1;

	void Start () {

        gameObject.SetActiveRecursively(false);
        Invoke("DelayFunc",delayTime);
	}

    void DelayFunc()
    {
        gameObject.SetActiveRecursively(true);
    }
}
