/*
 * Sets the depth of the assigned camera, or of the currently rendering camera if none is assigned;
 * cameras with higher depth draw after lower ones.
 */
using UnityEngine;

[AddComponentMenu("Cutscene/Events/CameraDepth")]
[CutsceneEventOverrideName("CameraDepth")]
public class Event_CameraDepth : MonoBehaviour 
{

	public Camera curCamera = null;
	private ShakeCameraStoryLine shake = null;

    public float depth = 2f;

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}



    public void SetDepth()
    {
        Camera tmpCamera = null;
        if (curCamera != null)
        {
            tmpCamera = curCamera;

        }
        else
        {
            tmpCamera = Camera.current;
        }

        if (tmpCamera != null)
            tmpCamera.depth = depth;

    }

}
