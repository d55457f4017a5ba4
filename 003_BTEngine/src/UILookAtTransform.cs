/*
 * Makes a UI element follow a 3D transform on screen. Refresh converts the target's position plus
 * mOffset through Camera3DCameraUIPoint and writes the result, optionally smoothed with
 * SmoothDamp. DoLookAtByTrans and DoLookAt set the target, offset and camera and refresh at once.
 * Update refreshes every frame and disables the component once the target is null. The visibility
 * callbacks update isRendering and toggle mBecameVisible.
 */
using UnityEngine;

public class UILookAtTransform : MonoBehaviour {
    public Transform mTargetY = null;
    public Transform mTarget = null;
    public Camera mCamera = null;
	private Transform mTransform;
    public bool isSmoothDamp = false;
    public GameObject mBecameVisible = null;
    public Vector3 mOffset = Vector3.zero;
	Vector3 velocity = Vector3.zero;
	public float smoothTime = 0.02f;
	Vector3 prePos = Vector3.zero;
	Vector3 preCameraPos = Vector3.zero;
	Quaternion preCameraQua = Quaternion.identity;

	/// <summary>
	/// Refreshes left that place the element directly, without smoothing, so it snaps into position
	/// after being enabled or retargeted.
	/// </summary>
	int mImmediatelyUpdateCount = 3;
	
	void Awake()
	{
		mTransform = transform;
		isRendering = true;
	}
	
	void Update()
	{
		Refresh();
	}
	
	void Refresh()
	{
		if (mTarget == null)
		{
			enabled = false;
			return;
		}
		Vector3 pos = mTarget.position;
        // Without mTargetY, the last target position and camera pose are cached and unchanged
        // frames are skipped (unless smoothing). With mTargetY, the height comes from it and
        // nothing is cached.
        if (mTargetY == null)
        {
            if (mCamera == null)
            {
                mCamera = Camera.main;
            }
            if (mCamera == null)
                return;
			if(!isSmoothDamp && pos.Equals(prePos) && preCameraPos.Equals(mCamera.transform.position) && preCameraQua.Equals(mCamera.transform.rotation))
				return;
			prePos = pos;
			preCameraPos = mCamera.transform.position;
			preCameraQua = mCamera.transform.rotation;
		}
		else
		{
			pos.y = mTargetY.position.y;
		}
		
		Vector3 uiPos = Camera3DCameraUIPoint.Camera3DTOCameraUIPoint(pos + mOffset,mCamera);

		if (mImmediatelyUpdateCount > 0)
		{
			mImmediatelyUpdateCount--;
		}
		else if(isSmoothDamp)
			uiPos = Vector3.SmoothDamp (mTransform.position, uiPos, ref velocity, smoothTime);
		
		mTransform.position = uiPos;
	}

    public bool isRendering
    {
        get;
        private set;
    }

    void OnBecameVisible()
    {
        isRendering = true;
        if (mBecameVisible != null)
        {
            mBecameVisible.SetActive(true);
        }
		// Clearing prePos forces the next Refresh to recompute unless the target sits exactly at
		// the origin.
		prePos = Vector3.zero;
    }

    void OnBecameInvisible()
    {
        isRendering = false;
        if (mBecameVisible != null)
        {
            mBecameVisible.SetActive(false);
        }
		prePos = Vector3.zero;
    }
	
	void OnEnable()
	{
		if (mTarget == null)
			return;
        // Five snap refreshes after re-enabling, the first one used right here.
        mImmediatelyUpdateCount = 5;
		Refresh();
    }

	public void DoLookAtByTrans(Transform target, Transform targetY, Vector3 offsets, Camera _camera = null)
	{
        if(target == null)
        {
            Debug.Log("class UILookAtTransform not find mTarget Transform");
            return;
        }
        if (mTransform == null)
            mTransform = transform; 
        mTargetY = targetY;
        mTarget = target;
        mOffset = offsets;
        mCamera = _camera;
        if (mCamera == null)
            mCamera = Camera.main;

        Vector3 pos = mTarget.position;
        mImmediatelyUpdateCount = 5;
        Refresh();
        enabled = true;
    }

	public void DoLookAt(Transform target, SkinnedMeshRenderer skinMeshRenderer, Vector3 offsets, Camera _camera = null)
	{
		if(skinMeshRenderer != null)
			offsets.y += skinMeshRenderer.localBounds.extents.x * 2;

		DoLookAtByTrans(target, null, offsets, _camera);
	}
}
