/*
 * Forces this object's world rotation to zero in LateUpdate each frame, which cancels any parent
 * rotation.
 */
using UnityEngine;

public class ResetRotation : MonoBehaviour
{
    private Transform mTransformCache;

    void Awake()
    {
        mTransformCache = this.transform;
    }
    void Start()
    {

    }
    void LateUpdate()
    {
        mTransformCache.eulerAngles = Vector3.zero;
    }
}
