// Stand-in for the cutscene timeline plug-in's event and action bases and their attributes.
using System;
using UnityEngine;

public class CutsceneEvent : MonoBehaviour
{
}

public class CutsceneAction : MonoBehaviour
{
}

public class Action_FollowCurve : CutsceneAction
{
    public Transform target;
}

[AttributeUsage(AttributeTargets.Class)]
public class CutsceneEventOverrideNameAttribute : Attribute
{
    public string name;

    public CutsceneEventOverrideNameAttribute(string name)
    {
        this.name = name;
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class CutsceneActionAttribute : Attribute
{
    public string name;

    public CutsceneActionAttribute(string name)
    {
        this.name = name;
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class CutsceneEventExcludeAttribute : Attribute
{
}
