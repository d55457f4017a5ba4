/*
 * Sets a camera's field of view directly to the whole-degree mValue, unscaled, falling back to the
 * currently rendering camera and caching it for later calls.
 */
using UnityEngine;

[AddComponentMenu("Cutscene/Events/CameraFieldOfView")]
[CutsceneEventOverrideName("CameraFieldOfView")]
public class Event_CameraFieldOfView : CutsceneEvent
{
    public int mValue = 0;
    public Camera curCamera = null;
	// Use this for initialization
	void Start () {
	
	}


    public void SetValue()
    {
        if (curCamera == null)
        {
            curCamera = Camera.current;
        }
		
        if (curCamera != null)
        {
            curCamera.fieldOfView = (float)mValue;
        }
    }
}
