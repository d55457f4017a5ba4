/*
 * On Awake, reads the saved platform type, which defaults to 1 when none is stored. When the value
 * is 1, it limits screen rotation to the two landscape orientations. Start then disables the
 * component, so the empty Update never runs.
 */
using UnityEngine;

public class LockScreen : MonoBehaviour
{
    
    
    // Use this for initialization
    void Awake()
    {

        int combPlatform = c_savefile.instance.GetInt("c_localverinfoeditor.platformType", 1);
        if (combPlatform == 1)
        {
            Lock();
        }
    }

	void Start () {
        enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
      
	}

    private void Lock()
    {
        //设置屏幕朝向
        if (Input.deviceOrientation != DeviceOrientation.LandscapeLeft
            && Input.deviceOrientation != DeviceOrientation.LandscapeRight)
        {
            if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
            else
            {
                Screen.orientation = ScreenOrientation.LandscapeRight;
            }
        }
        // Auto-rotation stays on but only the landscape directions are allowed, so the device can
        // flip between left and right landscape but never turns to portrait.
        Screen.orientation = ScreenOrientation.AutoRotation;

        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
    }
}
