/*
 * Sets Unity's global time scale, so 0 pauses and 0.5 halves all scaled time, and it stays until
 * changed.
 */
using UnityEngine;
[ExecuteInEditMode]
[CutsceneEventOverrideName("TimeScale")]
[AddComponentMenu("Cutscene/Actions/SetTimeScale")]
public class  Action_SetTimeScale : CutsceneAction 
{

    [CutsceneActionAttribute("SetTimeScale")]
    public void SetTimeScale(float value)
    {

        Time.timeScale = value;

    }
}
