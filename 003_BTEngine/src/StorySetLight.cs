/*
 * Each frame, when isCreateLight is set, keeps the light object's active state matching whether
 * the camera is enabled.
 */
using UnityEngine;

public class StorySetLight : MonoBehaviour
{
	public Camera mCamera;
	public GameObject mLightObject;
	public bool isCreateLight;

	void Start()
	{
	}

	void Update()
	{
		if (isCreateLight && mCamera != null && mLightObject != null)
		{
			if (mLightObject.activeSelf != mCamera.enabled)
			{
				mLightObject.SetActive(mCamera.enabled);
			}
		}
	}
}
