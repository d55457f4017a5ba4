/*
 * Destroys mTarget when fired; once destroyed it compares as null, so repeat calls do nothing.
 */
using UnityEngine;
using System;

[AddComponentMenu("Cutscene/Events/Destroy Object")]
[CutsceneEventOverrideName("Destroy Object")]
public class Event_DestroyObject : CutsceneEvent 
{

    public GameObject mTarget = null;


    public void DestroyObject()
    {
        if (mTarget != null)
        {
            Destroy(mTarget);
        }
    }
}
