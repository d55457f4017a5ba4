/*
 * One-shot timer. BeginTime sets a deadline time seconds after the current Time.time. The first
 * Update past that deadline disables the component and runs onFinish once.
 */
using System.Collections.Generic;
using UnityEngine;


//[计时功能]
//能够计时播放时间的计时器
//*对于特效的计时看起来不错, 但是播放最好还是使用动画机制
public class TweenTime : MonoBehaviour
{

    [HideInInspector]
    public List<EventDelegate> onFinish = new List<EventDelegate>();
    public float time = 0;
    private float endtime = 0;
    private bool isInitBegin = false;
	
    public void BeginTime()
    {
        // Example: time 2 started at Time.time 10 fires on the first frame after 12. Time.time is
        // scaled, so a timeScale of zero holds the timer.
        endtime = time + Time.time;
        enabled = isInitBegin = true;
    }

    void Start()
    {
        //防止初始化激活对象时, 导致调用Update()
        if (!isInitBegin)
            enabled = false;
    }

    void Update()
    {
        if (Time.time > endtime)
        {
            enabled = false;

            if (onFinish.Count > 0)
            {
                EventDelegate.Execute(onFinish);
            }
        }
    }
}
