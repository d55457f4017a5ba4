/*
 * Keeps this UI object over a fixed 3D point. DoLookAt stores the point and the camera
 * (Camera.main when none is given), places the object once through Camera3DCameraUIPoint and
 * enables the component. Update then repeats that placement every frame.
 */
using UnityEngine;

public class UILookAtPosition : MonoBehaviour {
	private Transform mTransform;
	private Camera mCamera;
	
	public Vector3 mToPosition = Vector3.zero;
	int mCurFrameUpdate = 0;
	protected virtual void Awake()
	{
		mTransform = transform;
	}
	
	void Update()
	{
		mTransform.position = Camera3DCameraUIPoint.Camera3DTOCameraUIPoint(mToPosition,mCamera);
	}

    public void DoLookAt(Vector3 toPosition, Camera _camera = null)
    {
		if(mTransform == null)
			mTransform = transform;
        mToPosition = toPosition;
        if (_camera == null)
        {
            mCamera = Camera.main;
        }
        else
        {
            mCamera = _camera;
        }

		mTransform.position = Camera3DCameraUIPoint.Camera3DTOCameraUIPoint(mToPosition,mCamera);
        enabled = true;
    }
}
