/*
 * Moves mTrigger every frame so that mGoal lands on mPoint, on the assumption that mGoal moves
 * along with mTrigger. A missing goal or point disables the component, and setting goal turns it
 * back on.
 */
using UnityEngine;

public class UIFollow : MonoBehaviour
{
    public Transform mTrigger;
    public Transform mGoal;
    public Transform mPoint;
    public float mLerpSpd = 0.1f;

    public Transform goal
    {
        get
        {
            return mGoal;
        }
        set
        {
            mGoal = value;
            if (mGoal == null || mPoint == null)
            {
                enabled = false;
                return;
            }
            enabled = true;
            if (mTrigger == null)
            {
                mTrigger = transform;
            }
            // Shifts mTrigger by the gap between goal and point. E.g. trigger (0,0,0), goal
            // (2,0,0) and point (5,0,0) give trigger (3,0,0), and a goal moving with it ends at
            // (5,0,0).
            mTrigger.position = mPoint.position - (mGoal.position - mTrigger.position);
        }
    }

    void Start()
    {
        if (mTrigger == null)
        {
            mTrigger = transform;
        }
    }

    void Update()
    {
        if (mGoal == null || mPoint == null)
        {
            enabled = false;
            return;
        }
        mTrigger.position = mPoint.position - (mGoal.position - mTrigger.position);
    }
}
