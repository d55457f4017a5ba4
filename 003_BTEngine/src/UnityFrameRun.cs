/*
 * Runs subscribed callbacks every frame from one hidden GameObject, which is created inactive when
 * the class is first used. mCount is a reference count: the first GetFrameCall activates the
 * object so Update fires, and the Release that brings the count back to 0 deactivates it. Each Get
 * must be matched by one Release with the same delegate.
 */
using UnityEngine;

public class UnityFrameRun : MonoBehaviour
{
    private static UnityFrameRun mUnityFrameRun;
    private static GameObject mObj;
    private static VoidDelegate OnCall;
    private static int mCount;

    static UnityFrameRun()
    {
        mCount = 0;
        mObj = new GameObject();
        mUnityFrameRun = mObj.AddComponent<UnityFrameRun>();
        mObj.name = "GetUnityFrameRuning";
        mObj.SetActive(false);
        mObj.transform.parent = GameObject.Find("DontDestroyOnLoad").transform;
    }

    public static void GetFrameCall(VoidDelegate oncall)
    {
        OnCall += oncall;
        if (0 == mCount)
        {
            mObj.SetActive(true);
        }
        ++mCount;
    }

    public static void ReleaseFrameCall(VoidDelegate oncall)
    {
        --mCount;
        if (0 == mCount)
        {
            mObj.SetActive(false);
        }
        OnCall -= oncall;
    }

    void Update()
    {
        OnCall();
    }
}
