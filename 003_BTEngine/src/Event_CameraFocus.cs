/*
 * Points a DepthOfFieldScatter effect on a camera at targetObject for mShowTime seconds: SetFocus
 * finds or adds the effect and schedules PlayEnd, which destroys it.
 */
using UnityEngine;

[AddComponentMenu("Cutscene/Events/CameraFocus")]
[CutsceneEventOverrideName("CameraFocus")]
public class Event_CameraFocus : MonoBehaviour
{


    public Camera curCamera = null;
    public Transform targetObject;
    public DepthOfFieldScatter focus = null;

    private Camera tmpCamera = null;

    public float mShowTime = 2.0f;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    public void SetFocus()
    {
        if (curCamera != null)
        {
            tmpCamera = curCamera;
        }
        else
        {
            tmpCamera = Camera.current;
        }
        if (tmpCamera != null)
        {
            if (focus == null)
            {
                // Looked up by type name; after PlayEnd destroys it the cached field compares as
                // null, so the next call adds a fresh one.
                focus = (DepthOfFieldScatter)tmpCamera.gameObject.GetComponent("DepthOfFieldScatter");
                if (focus == null)
                {
                    focus = (DepthOfFieldScatter)tmpCamera.gameObject.AddComponent("DepthOfFieldScatter");
                }
            }
            focus.focalTransform = targetObject;
            // Cancelling first makes a repeat call restart the timer instead of queueing a second
            // PlayEnd.
            this.CancelInvoke( "PlayEnd" );
            this.Invoke( "PlayEnd", mShowTime);
               
        }

    }

    public void PlayEnd()
    {
        if (focus != null)
        {
            Destroy(focus);
        }
    }

}
