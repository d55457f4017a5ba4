/*
 * Sets a camera's field of view from a timeline value, falling back to the currently rendering
 * camera when none is assigned; in edit mode OnGUI keeps reapplying the last value on every GUI
 * pass.
 */
using UnityEngine;

[ExecuteInEditMode]
[CutsceneEventOverrideName("CameraFieldOfView")]
[AddComponentMenu("Cutscene/Actions/CameraFieldOfView")]
public class Action_CameraFieldOfView : CutsceneAction
{
	public Camera curCamera = null;
    private float mValue = 0;
	// Use this for initialization
	void Start()
	{
	}

	void OnGUI()
	{
        if (!Application.isPlaying && curCamera != null)
        {
            curCamera.fieldOfView = mValue;
        }

	}

    [CutsceneActionAttribute("SetFieldOfView")]
    public void SetFieldOfView(float value)
    {
        // Scaled by ten, so a curve value of 6 gives a 60 degree view.
        mValue = value * 10f;
        if (curCamera == null)
        {
            // Camera.current is only set while a camera is rendering, so this may stay null and
            // the value is then only stored.
            curCamera = Camera.current;
        }
        if (curCamera != null)
        {
            curCamera.fieldOfView = mValue;
        }

        if (!Application.isPlaying && curCamera != null)
        {
            curCamera.fieldOfView = mValue;
        }
    }
}
