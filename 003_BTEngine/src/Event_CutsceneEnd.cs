/*
 * Stops the story cutscene given by curStoryLine through StoryLinePrefab when its Play event
 * fires.
 */
using UnityEngine;

[CutsceneEventOverrideName("Cutscene End")]
[AddComponentMenu("Cutscene/Events/CutsceneEnd")]
public class Event_CutsceneEnd : CutsceneEvent
{
    public GameObject curStoryLine;
    public void Play()
    {
        StoryLinePrefab.instance.StopCutscene(curStoryLine);
        
    }
}
