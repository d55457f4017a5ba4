/*
 * Sets the intensity of the Light on the same GameObject from a timeline value; in edit mode OnGUI
 * keeps reapplying the last value.
 */
using UnityEngine;


[AddComponentMenu("Cutscene/Actions/LightStrength")]
[RequireComponent(typeof(Light))][CutsceneEventOverrideName("LightStrength")]
[ExecuteInEditMode]
public class Action_LightStrength : CutsceneAction 
{
    private float mValue = 0;
    private Light curLight = null;

	void Start () 
	{
	
	}

    void OnGUI()
    {
       
        if (!Application.isPlaying && curLight != null)
        {
            curLight.intensity = mValue;
        }

    }

    [CutsceneActionAttribute("SetFieldOfView")]
    public void SetFieldOfView(float value)
    {
        // Scaled by eight, so a curve value of 0.5 gives intensity 4.
        mValue = value * 8f;
        if (curLight == null)
        {
            // RequireComponent means a Light is attached, so this lookup runs once and is then
            // cached.
            curLight = this.gameObject.GetComponent<Light>();
        }
        if (curLight != null)
        {
            curLight.intensity = mValue;
        }

        if (!Application.isPlaying && curLight != null)
        {
            curLight.intensity = mValue;
        }

    }
}
