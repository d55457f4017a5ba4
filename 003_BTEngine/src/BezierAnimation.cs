/*
 * Moves this object along the Curve on mCurveTransform by advancing a parameter dataTime between 0
 * and 1 at speed per second, once, in a loop or back and forth.
 */
using UnityEngine;

public class BezierAnimation : MonoBehaviour {

    public Transform mCurveTransform;
	
    public enum eLoadType
    {
        one,
        loop,
        pingpong,
    }

    public eLoadType mMoveType;

    //记录子元素的cuevr路径
    private Curve mCurve;

    public float speed = 0.1f;

    float dataTime;

    public System.Collections.Generic.List<EventDelegate> onFinished = new System.Collections.Generic.List<EventDelegate>();

    Transform transformChace;
    float isMin = 0f;

    float isMax = 1f;

    bool isAdd = false;

    // Use this for initialization
	void Start () {
        transformChace = transform;
	}

    /// Reset the animation to the beginning and start playing forward.
    /// 重置动画，从头开始播放
	public void ResetAndPlay () {
        dataTime = 0f;
        enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
        if (mCurve == null)
        {
            // The Curve is looked up every frame until found; until then the object does not move.
            mCurve = mCurveTransform.GetComponent<Curve>();

            if (mCurve == null)
            {
                return;
            }
        }

        switch (mMoveType)
        {
            case eLoadType.one:
				// With the default speed 0.1, a pass from 0 to 1 takes 10 seconds.
				dataTime += Time.deltaTime * speed; 
				if (dataTime >= isMax)
				{
					// Returns before the position update, so the object stays at its last point
					// below 1, and onFinished runs once because the component disables itself.
					enabled = false;
						EventDelegate.Execute(onFinished);
					return;
				}
                break;
            case eLoadType.loop:
                dataTime += Time.deltaTime * speed; 
                if (dataTime >= isMax)
                {
                    dataTime = isMin;
                }
                break;
            case eLoadType.pingpong:
				// Bounds are checked before the step, so a frame's value can pass 0 or 1 by up to
				// one step before it is clamped and turned; isAdd starts false, so the first frame
				// at 0 switches it forward.
				if (dataTime >= isMax) { 
					isAdd = false;
					dataTime = isMax;
				} 
				
				if (dataTime <= isMin) { 
					isAdd = true;
					dataTime = isMin;
				} 
				
				if (isAdd == true) { 
					dataTime += Time.deltaTime * speed;
				} else {
					dataTime -= Time.deltaTime * speed;
				} 
                break;
        }

        //计算位置
        transformChace.position = mCurve.GetPosition(dataTime);
	}
}
