/*
 * Keeps a UI element positioned over a world object. After DoLookAt is called, each LateUpdate
 * maps the target position plus the offset into UI space. Every 0.4 seconds it also shows or hides
 * the sprite, depending on whether the target lies inside the camera's view.
 */
using UnityEngine;

public class UILookAtGameObject : MonoBehaviour
{
    public GameObject mTarget;

    Vector3 mOffset = Vector3.zero;

    private Transform mTransformCache;
    private Transform mTargetTransformCache;

    private Camera mCamera;

    private bool mFlag;

    private UISprite mUISprite;

    private bool mTargetIsVisible;

    private float dataTime;

    private Vector3 mTargetViewPos = Vector3.zero;

    void Start()
    {

        mUISprite = transform.GetComponent<UISprite>();
        mTransformCache = transform;
    }


    void LateUpdate()
    {

        // This flag is set only by DoLookAt, so nothing moves until DoLookAt has been called.
        if (!mFlag) { return; }

        if (mTargetTransformCache == null) { return; }

        if (mTarget == null) { return; }

        mTransformCache.position = Camera3DCameraUIPoint.Camera3DTOCameraUIPoint(mTargetTransformCache.position + mOffset, mCamera);


        dataTime += Time.deltaTime;

        if (mCamera == null) { return; }

        // Throttles the visibility test to about every 0.4 seconds instead of running it every
        // frame.
        if (dataTime > 0.4f)
        {
            mTargetViewPos = mCamera.WorldToViewportPoint(mTarget.transform.position);


            // The target counts as visible when it is in front of the camera, or the camera is
            // orthographic, and it lies strictly inside the 0 to 1 viewport. For example, (0.5,
            // 0.5, 10) is visible and (1.2, 0.5, 10) is not.
            mTargetIsVisible = (mCamera.isOrthoGraphic || mTargetViewPos.z > 0) &&
                     (mTargetViewPos.x > 0 && mTargetViewPos.x < 1) &&
                     (mTargetViewPos.y > 0 && mTargetViewPos.y < 1);

            if (mTargetIsVisible)
            {
                if (mUISprite != null)
                {
                    // Shows or hides the sprite by multiplying white by 1 or 0, which sets the
                    // colour and alpha together.
                    mUISprite.color = Color.white * 1f;
                }
            }
            else {
                if (mUISprite != null)
                {
                    mUISprite.color = Color.white * 0f;
                }
            }

            dataTime = 0;
        }
    }



    public void DoLookAt(GameObject TargetObject, Vector3 offsets, Camera _camera = null)
    {

        mTarget = TargetObject;
        mOffset = offsets;

        if (mTarget != null)
        {
            mTargetTransformCache = mTarget.transform;
        }
        else
        {
            Debug.Log("class UILookAtGameObject not find mTarget GameObject");
        }


        // Falls back to Camera.main when no camera is passed.
        if (_camera == null)
        {
            mCamera = Camera.main;
        }
        else
        {
            mCamera = _camera;
        }

        mFlag = true;

    }

}
