/*
 * Starts another effect or cutscene by handing cutsceneName to the SysOpenCallEvent.PlayEffectCall
 * callback; with no callback registered, Play does nothing.
 */
using UnityEngine;

[AddComponentMenu("Cutscene/Events/Play Cutscene")]
[CutsceneEventOverrideName("Play Cutscene")]
public class Event_PlayCutscene : CutsceneEvent
{

    private Cutscene cutscene;

    public string cutsceneName = "Cutscene01";



    private void Start()
    {
        
	}


    public void Play()
    {
        if (SysOpenCallEvent.PlayEffectCall != null)
        {
            SysOpenCallEvent.PlayEffectCall( cutsceneName );
        }
	}
}
