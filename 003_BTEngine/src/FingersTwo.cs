/*
 * Reports a two-finger pinch each frame: the first frame with exactly two touches stores their
 * distance, and every later frame with two touches passes that start distance and the current one
 * to onFingersTwoEvent.
 */
using UnityEngine;
using RaldaVel;

public class FingersTwo : MonoBehaviour
{
    public VoidDelegate<float,float> onFingersTwoEvent;
    public float startdistance;

    void Awake()
    {
        startdistance = 0;
    }

	void Start ()
    {
       
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Any touch count other than two resets startdistance to 0, so the next pinch measures a
        // fresh start.
        if (Input.touches.Length == 2)//检测是否有两点触摸
        {
            //如果刚触摸且距离为0赋值记录下两指头之间的距离
            if (startdistance == 0)
            {
                startdistance = Vector3.Distance(Input.touches[0].position, Input.touches[1].position);
            }
            else
            {
                //实时计算两指之间的距离
                float distance = Vector3.Distance(Input.touches[0].position, Input.touches[1].position);
                if (onFingersTwoEvent != null)
                {
                    onFingersTwoEvent(startdistance, distance);
                }
            }
        }
        else
            startdistance = 0;
	}

    void OnDestroy()
    {
        onFingersTwoEvent = null;
    }
}
