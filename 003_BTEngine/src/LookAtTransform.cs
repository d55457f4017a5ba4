/*
 * Moves this object smoothly after a target plus an offset, optionally taking the height from a
 * second transform. DoLookAtTransform sets the targets, snaps the object to the start point and
 * enables the component; Update disables it once the target becomes null.
 */
using UnityEngine;


public class LookAtTransform : MonoBehaviour 
{
    public Transform target;
    public Transform targetY;
    public Vector3 offset;
    public float smoothTime = 0.02F;
    /// <summary>
    /// Running state for SmoothDamp, carried from frame to frame.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    private Transform mTransform;

    void Awake() 
    {
        mTransform = transform;
    }

    void Update ()
    {
        if (target == null)
        {
            this.enabled = false;
            return;
        }

        Vector3 targetPosition = target.position;
        if (targetY == null)
        {
        }
        else
        {
            targetPosition.y = targetY.position.y;
        }
        mTransform.position = Vector3.SmoothDamp(mTransform.position, targetPosition + offset, ref velocity, smoothTime);
    }


    public bool DoLookAtTransform(Transform target, Transform targetY, Vector3 offset)
    {
        if (target == null)
        {
            return false;
        }
        this.target = target;
        this.targetY = targetY;
        this.offset = offset;

        // mTransform is set only in Awake, so before Awake the snap is skipped and Update smooths
        // from the current position.
        if (mTransform != null)
        {
            mTransform.position = target.position + offset;
        }
       
        this.enabled = true;

        return true;
    }
}
